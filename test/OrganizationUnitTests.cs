/*
 * Integration tests that boot the example host through Start, with an in-memory configuration and
 * a slowed cache, then drive the module through its repositories and model. Helpers insert rows in
 * scopes of their own. The facts cover repository wiring, the choice of connection string, the
 * AutoId sequence shared by all tenants, employee lookups, and table mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;
using Xunit;
using Zalvotia.Ics.OrganizationUnit.Departments;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.Example;
using Zalvotia.Ics.OrganizationUnit.Vehicles;

namespace Zalvotia.Ics.OrganizationUnit.Tests;

/// <summary>
/// Starts the example's module on the example's settings, each test on a database of its own.
/// </summary>
public class OrganizationUnitTests
{
    /// <summary>
    /// Paired by index with Tables, so the entity at each position maps to a prefix plus the name
    /// at the same position.
    /// </summary>
    private static readonly Type[] Entities = { typeof(Employee), typeof(Vehicle), typeof(EmployeeType), typeof(Department), typeof(DepartmentTeam) };
    private static readonly string[] Tables = { "Employees", "Vehicles", "EmployeeTypes", "Departments", "DepartmentTeams" };

    /// <summary>
    /// xUnit makes a new instance for each fact, so each test has its own file, shared by every
    /// Start call within it.
    /// </summary>
    private readonly string _database = NewDatabase();

    private static string NewDatabase() => $"Data Source={Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db")}";

    private IAbpApplicationWithInternalServiceProvider Start(string? organizationUnitConnectionString = null)
    {
        // Default always names this test's file, while OrganizationUnit stays null unless given,
        // and then the context falls back to Default. RemoteCache is what IDistributedCache
        // resolves to, since AddDistributedMemoryCache adds one only when none is registered.
        var application = AbpApplicationFactory.Create<OrganizationUnitExampleModule>(options =>
            options.Services.ReplaceConfiguration(ConfigurationHelper.BuildConfiguration(
                new AbpConfigurationBuilderOptions { BasePath = AppContext.BaseDirectory },
                builder => builder.AddInMemoryCollection(new Dictionary<string, string?>
                {
                    ["ConnectionStrings:Default"] = _database,
                    ["ConnectionStrings:OrganizationUnit"] = organizationUnitConnectionString
                }))).AddSingleton<IDistributedCache, RemoteCache>());
        // Initialize runs OnApplicationInitialization, which creates the tables in this test's
        // file.
        application.Initialize();
        return application;
    }

    /// <summary>
    /// Answers reads after a round trip, as a cache server does, so that calls made at once overlap.
    /// </summary>
    private class RemoteCache : MemoryDistributedCache, IDistributedCache
    {
        public RemoteCache() : base(Options.Create(new MemoryDistributedCacheOptions()))
        {
        }

        /// <summary>
        /// Calling GetAsync by name reaches the inherited MemoryDistributedCache method, not this
        /// explicit re-implementation, so it does not recurse. The value is read before the delay,
        /// so reads begun together all get the same stored value: four inserts that start while the
        /// stored number is 4 all read 4.
        /// </summary>
        async Task<byte[]?> IDistributedCache.GetAsync(string key, CancellationToken token)
        {
            var value = await GetAsync(key, token);
            await Task.Delay(10, token);
            return value;
        }
    }

    /// <summary>
    /// Each insert gets its own scope and so its own DbContext, and the tenant change sits in an
    /// AsyncLocal, so concurrent calls keep their own tenants.
    /// </summary>
    private static async Task<long> InsertEmployeeAsync(IAbpApplication application, Guid? tenantId, string name, string code)
    {
        using var scope = application.ServiceProvider.CreateScope();
        using (scope.ServiceProvider.GetRequiredService<ICurrentTenant>().Change(tenantId))
        {
            var employees = scope.ServiceProvider.GetRequiredService<IEmployeeRepository>();
            // TenantId is set here as well, since EfCoreRepository.InsertAsync and AbpDbContext do
            // not copy the current tenant into it.
            return (await employees.InsertAsync(new Employee { TenantId = tenantId, Name = name, Code = code })).AutoId;
        }
    }

    private static async Task AssertKeptAsync<TRepository, TRepositoryClass, TEntity>(IAbpApplication application, TEntity entity)
        where TRepository : IRepository<TEntity, Guid>
        where TEntity : AggregateRoot<Guid>
    {
        using (var scope = application.ServiceProvider.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<TRepository>();
            Assert.IsType<TRepositoryClass>(repository);
            await repository.InsertAsync(entity);
        }
        // A new scope means a new DbContext, so the row is read back from the database rather than
        // from the first context's tracked entities.
        using (var scope = application.ServiceProvider.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<TRepository>();
            Assert.Single((await repository.WithDetailsAsync()).Where(x => x.Id == entity.Id));
        }
    }

    [Fact]
    public async Task EachRepositoryResolvesToTheModuleClassAndKeepsARecord()
    {
        using var application = Start();
        await AssertKeptAsync<IEmployeeRepository, EmployeeRepository, Employee>(application, new Employee { Name = "Ann", Code = "E1" });
        await AssertKeptAsync<IVehicleRepository, VehicleRepository, Vehicle>(application, new Vehicle());
        await AssertKeptAsync<IEmployeeTypeRepository, EmployeeTypeRepository, EmployeeType>(application, new EmployeeType());
        await AssertKeptAsync<IDepartmentRepository, DepartmentRepository, Department>(application, new Department());
        await AssertKeptAsync<IDepartmentTeamRepository, DepartmentTeamRepository, DepartmentTeam>(application, new DepartmentTeam());
    }

    [Fact]
    public void OrganizationUnitConnectionStringIsUsedOverDefault()
    {
        var organizationUnitDatabase = NewDatabase();
        using var application = Start(organizationUnitDatabase);
        using var scope = application.ServiceProvider.CreateScope();
        var dbContext = scope.ServiceProvider.GetRequiredService<OrganizationUnitDbContext>();
        // With both strings present, the context is built on the OrganizationUnit one.
        Assert.Equal(organizationUnitDatabase, dbContext.Database.GetConnectionString());
    }

    [Fact]
    public async Task EmployeesOfAllTenantsDrawFromOneSequence()
    {
        var tenantA = Guid.NewGuid();
        using var application = Start();
        // Tenant A gets 1, another tenant 2, the host 3, and tenant A again 4, not 2, so all
        // tenants share one sequence.
        Assert.Equal(1, await InsertEmployeeAsync(application, tenantA, "Ann", "A1"));
        Assert.Equal(2, await InsertEmployeeAsync(application, Guid.NewGuid(), "Bob", "B1"));
        Assert.Equal(3, await InsertEmployeeAsync(application, null, "Hal", "H1"));
        Assert.Equal(4, await InsertEmployeeAsync(application, tenantA, "Amy", "A2"));

        // Inserts that run at once, as separate requests do, still draw distinct numbers.
        var concurrent = await Task.WhenAll(Enumerable.Range(0, 4).Select(i => InsertEmployeeAsync(application, null, "Con", $"C{i}")));
        // The four inserts may finish in any order, so the results are sorted before comparing.
        Assert.Equal(new long[] { 5, 6, 7, 8 }, concurrent.Order());
    }

    [Fact]
    public async Task NumberingGoesOnFromTheHighestAutoIdOfAllTenantsOnceTheCacheIsEmpty()
    {
        using (var first = Start())
        {
            await InsertEmployeeAsync(first, Guid.NewGuid(), "Ann", "A1");
            await InsertEmployeeAsync(first, Guid.NewGuid(), "Bob", "B1");
        }
        using var second = Start();
        // This uses the same file but a new, empty RemoteCache. The expected 3 is the highest
        // AutoId of all tenants, 2, plus one, although both stored rows belong to tenants other
        // than the host doing this insert.
        Assert.Equal(3, await InsertEmployeeAsync(second, null, "Hal", "H1"));
    }

    [Fact]
    public async Task EmployeesAreFoundByCodeAutoIdAndName()
    {
        var tenantId = Guid.NewGuid();
        using var application = Start();
        await InsertEmployeeAsync(application, tenantId, "Ann", "E1");
        // Both employees use code E1, with Ann, the first insert, at AutoId 1 and Hal at 2, so a
        // code lookup has to be given the tenant.
        await InsertEmployeeAsync(application, null, "Hal", "E1");

        using var scope = application.ServiceProvider.CreateScope();
        var employees = scope.ServiceProvider.GetRequiredService<IEmployeeRepository>();
        Assert.Equal("Hal", (await employees.GetAsync(null, "E1")).Name);
        using (scope.ServiceProvider.GetRequiredService<ICurrentTenant>().Change(tenantId))
        {
            Assert.Equal("Ann", (await employees.GetAsync(tenantId, "E1")).Name);
            Assert.Null(await employees.GetAsync(tenantId, "E2"));
            Assert.Equal("Ann", (await employees.GetAsync(1L)).Name);
            Assert.Null(await employees.GetAsync(9L));
            Assert.Equal("E1", (await employees.GetByNameAsync("Ann")).Code);
            Assert.Null(await employees.GetByNameAsync("Nobody"));
        }
    }

    [Fact]
    public void DefaultMappingNamesTheTablesAndIndexesEmployee()
    {
        using var application = Start();
        using var scope = application.ServiceProvider.CreateScope();
        var model = scope.ServiceProvider.GetRequiredService<OrganizationUnitDbContext>().Model;
        Assert.Equal(Tables.Select(t => "OrganizationUnit" + t), Entities.Select(e => model.FindEntityType(e)!.GetTableName()));
        // Single throws unless each index covers exactly one property, and sorting both sides
        // compares them as sets of the eight columns.
        Assert.Equal(
            new[] { "TenantId", "IsDeleted", "Name", "Code", "IdCard", "Phone", "DepartmentId", "TypeId" }.Order(),
            model.FindEntityType(typeof(Employee))!.GetIndexes().Select(i => i.Properties.Single().Name).Order());
    }

    [Fact]
    public void CallbackPrefixAndSchemaReachEveryTable()
    {
        // A bare ModelBuilder, with no application or database, is enough to check what
        // ConfigureOrganizationUnit maps.
        var builder = new ModelBuilder();
        builder.ConfigureOrganizationUnit(options =>
        {
            options.TablePrefix = "Ou";
            options.Schema = "hr";
        });
        Assert.Equal(Tables.Select(t => "Ou" + t), Entities.Select(e => builder.Model.FindEntityType(e)!.GetTableName()));
        Assert.All(Entities, e => Assert.Equal("hr", builder.Model.FindEntityType(e)!.GetSchema()));
    }
}
