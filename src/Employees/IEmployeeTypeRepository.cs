/*
 * Employee type repository contract, the generic Guid-keyed repository unextended.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.OrganizationUnit.Employees;

public interface IEmployeeTypeRepository : IRepository<EmployeeType, Guid>
{
}
