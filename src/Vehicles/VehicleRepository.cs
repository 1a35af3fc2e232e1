/*
 * EF Core repository for Vehicle entities keyed by Guid, which reaches the database through the
 * organization unit context interface and inherits ABP's standard create, read, update, delete and
 * query operations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.Vehicles;

public class VehicleRepository : EfCoreRepository<IOrganizationUnitDbContext, Vehicle, Guid>, IVehicleRepository
{
    public VehicleRepository(IDbContextProvider<IOrganizationUnitDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }
}
