/*
 * Vehicle aggregate keyed by Guid, holding only a tenant id and a soft-delete flag.
 */
using System;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.OrganizationUnit.Vehicles;

public class Vehicle : AggregateRoot<Guid>, IMultiTenant, ISoftDelete
{
    public Guid? TenantId { get; set; }

    public bool IsDeleted { get; set; }
}
