using System;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.OrganizationUnit.Employees;

public class Employee : AggregateRoot<Guid>, IMultiTenant, ISoftDelete
{
    public Guid? TenantId { get; set; }

    public bool IsDeleted { get; set; }

    /// <summary>
    /// Running number shared across all tenants, stamped by the repository on insert.
    /// </summary>
    public long AutoId { get; set; }

    public string Name { get; set; } = null!;

    public string Code { get; set; } = null!;

    public string? IdCard { get; set; }

    public string? Phone { get; set; }

    public Guid? DepartmentId { get; set; }

    public Guid? TypeId { get; set; }
}
