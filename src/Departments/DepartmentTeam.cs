/*
 * Guid-keyed aggregate with no tenant id or soft-delete flag.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.OrganizationUnit.Departments;

public class DepartmentTeam : AggregateRoot<Guid>
{
}
