/*
 * Employee type aggregate keyed by Guid, carrying just a tenant id and a soft-delete flag.
 */
using System;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.OrganizationUnit.Employees;

public class EmployeeType : AggregateRoot<Guid>, IMultiTenant, ISoftDelete
{
    public Guid? TenantId { get; set; }

    public bool IsDeleted { get; set; }
}
