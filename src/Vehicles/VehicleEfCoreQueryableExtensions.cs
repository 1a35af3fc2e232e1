/*
 * Adds an IncludeDetails extension for Vehicle queries that returns the given queryable as is,
 * whatever the include flag, so calls can be chained.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.Vehicles;

public static class VehicleEfCoreQueryableExtensions
{
    public static IQueryable<Vehicle> IncludeDetails(this IQueryable<Vehicle> queryable, bool include = true)
    {
        return queryable;
    }
}
