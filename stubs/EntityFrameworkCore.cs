// Stands in for the ABP package Volo.Abp.EntityFrameworkCore, which is not served here.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Data;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.EntityFrameworkCore
{
    public interface IEfCoreDbContext
    {
        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public interface IDbContextProvider<TDbContext>
    {
        Task<TDbContext> GetDbContextAsync();
    }

    /// <summary>
    /// With no unit of work, the context is the one of the caller's service scope.
    /// </summary>
    public class DbContextProvider<TDbContext> : IDbContextProvider<TDbContext> where TDbContext : notnull
    {
        private readonly IServiceProvider _serviceProvider;

        public DbContextProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// ABP's own provider throws when no unit of work is active, but this stub simply returns
        /// the scoped context.
        /// </summary>
        public Task<TDbContext> GetDbContextAsync()
        {
            return Task.FromResult(_serviceProvider.GetRequiredService<TDbContext>());
        }
    }

    /// <summary>
    /// Filters multi-tenant entities to the current tenant and soft-deleted ones out, each filter
    /// lifted while the data filter disables it.
    /// </summary>
    public abstract class AbpDbContext<TDbContext> : DbContext, IEfCoreDbContext where TDbContext : DbContext
    {
        public IServiceProvider ServiceProvider { get; set; } = default!;

        // Read by the query filters each time a query runs.
        protected bool IsMultiTenantFilterEnabled => ServiceProvider.GetRequiredService<IDataFilter>().IsEnabled<IMultiTenant>();
        protected bool IsSoftDeleteFilterEnabled => ServiceProvider.GetRequiredService<IDataFilter>().IsEnabled<ISoftDelete>();
        protected Guid? CurrentTenantId => ServiceProvider.GetRequiredService<ICurrentTenant>().Id;

        /// <summary>
        /// Unlike ABP's AbpDbContext, this stub has no SaveChanges override, so removing a
        /// soft-delete entity deletes its row instead of setting IsDeleted, and no Ids, concurrency
        /// stamps or audit values are filled in.
        /// </summary>
        protected AbpDbContext(DbContextOptions<TDbContext> options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            var configureFilters = typeof(AbpDbContext<TDbContext>).GetMethod(nameof(ConfigureFilters), BindingFlags.Instance | BindingFlags.NonPublic)!;
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                configureFilters.MakeGenericMethod(entityType.ClrType).Invoke(this, new object[] { modelBuilder });
            }
        }

        private void ConfigureFilters<TEntity>(ModelBuilder modelBuilder) where TEntity : class
        {
            if (typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity)))
            {
                modelBuilder.Entity<TEntity>().HasQueryFilter(nameof(ISoftDelete),
                    e => !IsSoftDeleteFilterEnabled || !EF.Property<bool>(e, nameof(ISoftDelete.IsDeleted)));
            }
            if (typeof(IMultiTenant).IsAssignableFrom(typeof(TEntity)))
            {
                modelBuilder.Entity<TEntity>().HasQueryFilter(nameof(IMultiTenant),
                    e => !IsMultiTenantFilterEnabled || EF.Property<Guid?>(e, nameof(IMultiTenant.TenantId)) == CurrentTenantId);
            }
        }
    }

    public class AbpDbContextConfigurationContext
    {
        public string? ConnectionString { get; init; }

        public DbContextOptionsBuilder DbContextOptions { get; init; } = default!;
    }

    public class AbpDbContextOptions
    {
        internal Action<AbpDbContextConfigurationContext>? Configurer { get; private set; }

        /// <summary>
        /// Where the host picks the database provider for the connection string it is given.
        /// </summary>
        public void Configure(Action<AbpDbContextConfigurationContext> action)
        {
            Configurer = action;
        }
    }

    public class AbpDbContextRegistrationOptions
    {
        private readonly IServiceCollection _services;

        public AbpDbContextRegistrationOptions(IServiceCollection services)
        {
            _services = services;
        }

        /// <summary>
        /// Registers the repository as itself and under each of its interfaces.
        /// </summary>
        public void AddRepository<TEntity, TRepository>() where TRepository : class
        {
            _services.AddTransient(AbpEfCoreServiceCollectionExtensions.Create<TRepository>);
            foreach (var repositoryInterface in typeof(TRepository).GetInterfaces())
            {
                _services.AddTransient(repositoryInterface, sp => sp.GetRequiredService<TRepository>());
            }
        }
    }

    public static class AbpEfCoreServiceCollectionExtensions
    {
        public static IServiceCollection AddAbpDbContext<TDbContext>(
            this IServiceCollection services,
            Action<AbpDbContextRegistrationOptions>? optionsBuilder = null)
            where TDbContext : AbpDbContext<TDbContext>
        {
            services.AddTransient(sp =>
            {
                // The connection string that the context's [ConnectionStringName] names, else "Default".
                var configuration = sp.GetRequiredService<IConfiguration>();
                var name = typeof(TDbContext).GetCustomAttribute<ConnectionStringNameAttribute>()?.Name ?? "Default";
                var context = new AbpDbContextConfigurationContext
                {
                    ConnectionString = configuration.GetConnectionString(name) ?? configuration.GetConnectionString("Default"),
                    DbContextOptions = new DbContextOptionsBuilder<TDbContext>()
                };
                sp.GetRequiredService<IOptions<AbpDbContextOptions>>().Value.Configurer?.Invoke(context);
                return (DbContextOptions<TDbContext>)context.DbContextOptions.Options;
            });
            services.AddScoped(Create<TDbContext>);
            foreach (var contextInterface in typeof(TDbContext).GetInterfaces().Where(i => typeof(IEfCoreDbContext).IsAssignableFrom(i)))
            {
                services.AddScoped(contextInterface, sp => sp.GetRequiredService<TDbContext>());
            }
            optionsBuilder?.Invoke(new AbpDbContextRegistrationOptions(services));
            return services;
        }

        /// <summary>
        /// Builds the service and hands it the scope's provider through its ServiceProvider property.
        /// </summary>
        internal static T Create<T>(IServiceProvider serviceProvider) where T : class
        {
            var service = ActivatorUtilities.CreateInstance<T>(serviceProvider);
            typeof(T).GetProperty("ServiceProvider")?.SetValue(service, serviceProvider);
            return service;
        }
    }

    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));
        }
    }
}

namespace Volo.Abp.EntityFrameworkCore.Modeling
{
    public class AbpModelBuilderConfigurationOptions
    {
        public string TablePrefix { get; set; }

        public string? Schema { get; set; }

        public AbpModelBuilderConfigurationOptions(string tablePrefix, string? schema)
        {
            TablePrefix = tablePrefix;
            Schema = schema;
        }
    }

    public static class AbpEntityTypeBuilderExtensions
    {
        /// <summary>
        /// Gives the soft-delete column a database default of false.
        /// </summary>
        public static void ConfigureByConvention(this EntityTypeBuilder b)
        {
            // ABP's version also maps concurrency stamps, extra properties, and audit and tenant
            // columns, but this stub configures only the soft-delete column.
            if (typeof(ISoftDelete).IsAssignableFrom(b.Metadata.ClrType))
            {
                b.Property<bool>(nameof(ISoftDelete.IsDeleted)).HasDefaultValue(false);
            }
        }
    }
}
