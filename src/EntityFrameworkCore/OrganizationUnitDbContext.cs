/*
 * Entity Framework Core context for the organization unit data, with sets for employees, vehicles,
 * employee types, departments and department teams; their table mappings come from
 * ConfigureOrganizationUnit during model creation.
 */
using Zalvotia.Ics.OrganizationUnit.Departments;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Zalvotia.Ics.OrganizationUnit.Vehicles;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;

/// <summary>
/// ABP resolves the connection string by this name, falling back to the default connection string
/// when none is set under that name.
/// </summary>
[ConnectionStringName(OrganizationUnitDbProperties.ConnectionStringName)]
public class OrganizationUnitDbContext :
    AbpDbContext<OrganizationUnitDbContext>,
    IOrganizationUnitDbContext
{
    public DbSet<Employee> Employees { get; set; }
    public DbSet<Vehicle> Vehicles { get; set; }
    public DbSet<EmployeeType> EmployeeTypes { get; set; }
    public DbSet<Department> Departments { get; set; }
    public DbSet<DepartmentTeam> DepartmentTeams { get; set; }

    public OrganizationUnitDbContext(DbContextOptions<OrganizationUnitDbContext> options)
        : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        builder.ConfigureOrganizationUnit();
    }
}
