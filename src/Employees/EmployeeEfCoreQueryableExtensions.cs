/*
 * Adds an IncludeDetails extension for Employee queries that returns the given queryable as is,
 * whatever the include flag, so calls can be chained.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.Employees;

public static class EmployeeEfCoreQueryableExtensions
{
    public static IQueryable<Employee> IncludeDetails(this IQueryable<Employee> queryable, bool include = true)
    {
        return queryable;
    }
}
