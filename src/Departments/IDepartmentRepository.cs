/*
 * Department repository contract, adding nothing to the generic Guid-keyed repository.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.OrganizationUnit.Departments;

public interface IDepartmentRepository : IRepository<Department, Guid>
{
}
