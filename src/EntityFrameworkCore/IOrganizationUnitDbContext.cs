/*
 * Declares the EF Core database context contract that exposes sets of employees, vehicles,
 * employee types, departments and department teams, so code can query them through this interface.
 */
using Zalvotia.Ics.OrganizationUnit.Employees;
using Zalvotia.Ics.OrganizationUnit.Vehicles;
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.Departments;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore
{
    /// <summary>
    /// ABP picks this context's connection string by the name held in
    /// OrganizationUnitDbProperties.ConnectionStringName.
    /// </summary>
    [ConnectionStringName(OrganizationUnitDbProperties.ConnectionStringName)]
    public interface IOrganizationUnitDbContext : IEfCoreDbContext
    {
        DbSet<Employee> Employees { get; set; }

        DbSet<Vehicle> Vehicles { get; set; }
        
        DbSet<EmployeeType> EmployeeTypes { get; set; }
        DbSet<Department> Departments { get; set; }
        DbSet<DepartmentTeam> DepartmentTeams { get; set; }
    }
}
