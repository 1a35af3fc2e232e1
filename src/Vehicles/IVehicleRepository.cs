/*
 * Vehicle repository contract, the generic Guid-keyed repository with nothing added.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.OrganizationUnit.Vehicles;

public interface IVehicleRepository : IRepository<Vehicle, Guid>
{
}
