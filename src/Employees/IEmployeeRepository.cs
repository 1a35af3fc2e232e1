/*
 * Employee repository that adds a new-AutoId call and single lookups by tenant and code, by
 * AutoId, and by name.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.OrganizationUnit.Employees;

public interface IEmployeeRepository : IRepository<Employee, Guid>
{
    Task<long> NewAutoIdAsync();

    Task<Employee> GetAsync(Guid? tenantId, string code);

    Task<Employee> GetAsync(long autoId);

    Task<Employee> GetByNameAsync(string name);
}
