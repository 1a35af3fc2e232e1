/*
 * Example host that builds on the module's EF Core module, points contexts built from
 * AbpDbContextOptions at SQLite with their resolved connection string, and creates
 * OrganizationUnitDbContext's tables at startup.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.Example;

/// <summary>
/// Hosts the module on SQLite and creates its tables when they are missing.
/// </summary>
[DependsOn(typeof(OrganizationUnitEntityFrameworkCoreModule))]
public class OrganizationUnitExampleModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseSqlite(c.ConnectionString)));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        using var scope = context.ServiceProvider.CreateScope();
        // EnsureCreated does nothing to a database that already has tables, so an existing file
        // never gets tables for entities added later.
        scope.ServiceProvider.GetRequiredService<OrganizationUnitDbContext>().Database.EnsureCreated();
    }
}
