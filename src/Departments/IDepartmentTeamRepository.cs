/*
 * Department team repository contract, the generic Guid-keyed repository unextended.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.OrganizationUnit.Departments;

public interface IDepartmentTeamRepository : IRepository<DepartmentTeam, Guid>
{
}
