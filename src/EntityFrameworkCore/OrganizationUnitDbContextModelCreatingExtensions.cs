/*
 * Maps the organization unit entities onto tables, each named from a shared prefix plus a fixed
 * suffix in a shared schema, with ABP's conventional setup and lookup indexes. Defaults come from
 * OrganizationUnitDbProperties, and an optional callback can change them before any entity is
 * mapped.
 */
using Zalvotia.Ics.OrganizationUnit.Departments;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore.Modeling;
using Volo.Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System;
using Zalvotia.Ics.OrganizationUnit.Vehicles;

namespace Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;

public static class OrganizationUnitDbContextModelCreatingExtensions
{
    public static void ConfigureOrganizationUnit(
        this ModelBuilder builder,
        Action<OrganizationUnitModelBuilderConfigurationOptions>? optionsAction = null)
    {
        Check.NotNull(builder, nameof(builder));

        var options = new OrganizationUnitModelBuilderConfigurationOptions(
            OrganizationUnitDbProperties.DbTablePrefix,
            OrganizationUnitDbProperties.DbSchema
        );

        // Runs before any mapping so its changes reach every table; with a prefix of "App" the
        // employee table becomes "AppEmployees".
        optionsAction?.Invoke(options);

        builder.Entity<Employee>(b =>
        {
            b.ToTable(options.TablePrefix + "Employees", options.Schema);

            // Applies ABP's conventional configuration to the members the entity inherits from ABP
            // base types.
            b.ConfigureByConvention();

            // One single-column index per property; TenantId and IsDeleted are the columns that
            // ABP's multi-tenant and soft-delete filters test.
            b.HasIndex(x => x.TenantId);
            b.HasIndex(x => x.IsDeleted);
            b.HasIndex(x => x.Name);
            b.HasIndex(x => x.Code);
            b.HasIndex(x => x.IdCard);
            b.HasIndex(x => x.Phone);
            b.HasIndex(x => x.DepartmentId);
            b.HasIndex(x => x.TypeId);
        });

        builder.Entity<Vehicle>(b =>
        {
            b.ToTable(options.TablePrefix + "Vehicles", options.Schema);
            b.ConfigureByConvention();
            b.HasIndex(x => x.TenantId);
            b.HasIndex(x => x.IsDeleted);
        });

        builder.Entity<EmployeeType>(b =>
        {
            b.ToTable(options.TablePrefix + "EmployeeTypes", options.Schema);

            b.ConfigureByConvention();

            b.HasIndex(x => x.TenantId);
            b.HasIndex(x => x.IsDeleted);
        });

        builder.Entity<Department>(b =>
        {
            b.ToTable(options.TablePrefix + "Departments", options.Schema);

            b.ConfigureByConvention();

            b.HasIndex(x => x.TenantId);
            b.HasIndex(x => x.IsDeleted);
        });

        // Gets only table and conventional mapping; unlike the other entities it has no tenant or
        // soft-delete index.
        builder.Entity<DepartmentTeam>(b =>
        {
            b.ToTable(options.TablePrefix + "DepartmentTeams", options.Schema);

            b.ConfigureByConvention();
        });
    }
}
