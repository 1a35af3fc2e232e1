/*
 * Registers the organization unit DbContext with ABP and binds each entity to its own repository
 * class, so injected repositories for these entities resolve to the EF Core implementations.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Volo.Abp.Caching;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Zalvotia.Ics.OrganizationUnit.Vehicles;
using Zalvotia.Ics.OrganizationUnit.Departments;

namespace Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;

/// <summary>
/// Domain, EF Core and caching modules are declared as dependencies so ABP configures them before
/// this module.
/// </summary>
[DependsOn(
    typeof(OrganizationUnitDomainModule),
    typeof(AbpEntityFrameworkCoreModule)
    )]
[DependsOn(typeof(AbpCachingModule))]
public class OrganizationUnitEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAbpDbContext<OrganizationUnitDbContext>(options =>
        {
            // Each pair maps an entity to the repository type that is injected for it.
            options.AddRepository<Employee, EmployeeRepository>();
            options.AddRepository<Vehicle, VehicleRepository>();
            options.AddRepository<EmployeeType, EmployeeTypeRepository>();
            options.AddRepository<Department, DepartmentRepository>();
            options.AddRepository<DepartmentTeam, DepartmentTeamRepository>();
        });
    }
}
