// Stands in for the repository of the ABP package Volo.Abp.EntityFrameworkCore, which is not served here.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore;

public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>
    where TDbContext : IEfCoreDbContext
    where TEntity : class
{
    private readonly IDbContextProvider<TDbContext> _dbContextProvider;

    public IServiceProvider ServiceProvider { get; set; } = default!;

    protected ICurrentTenant CurrentTenant => ServiceProvider.GetRequiredService<ICurrentTenant>();

    protected IDataFilter DataFilter => ServiceProvider.GetRequiredService<IDataFilter>();

    protected EfCoreAsyncQueryableExecuter AsyncExecuter { get; } = new();

    public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
    {
        _dbContextProvider = dbContextProvider;
    }

    /// <summary>
    /// With no unit of work around it, the insert is saved when the call ends, whatever autoSave says.
    /// </summary>
    public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        // ABP's repository first gives an entity with an empty Guid Id a new one, but this stub
        // leaves the Id untouched.
        var dbContext = await _dbContextProvider.GetDbContextAsync();
        dbContext.Set<TEntity>().Add(entity);
        await dbContext.SaveChangesAsync(cancellationToken);
        return entity;
    }

    public async Task<IQueryable<TEntity>> GetQueryableAsync()
    {
        return (await _dbContextProvider.GetDbContextAsync()).Set<TEntity>();
    }

    /// <summary>
    /// ABP applies any configured default includes here, but this stub returns the plain set.
    /// </summary>
    public virtual Task<IQueryable<TEntity>> WithDetailsAsync()
    {
        return GetQueryableAsync();
    }
}

public class EfCoreAsyncQueryableExecuter
{
    public Task<T> MaxAsync<T>(IQueryable<T> queryable)
    {
        return queryable.MaxAsync();
    }

    public Task<T?> FirstOrDefaultAsync<T>(IQueryable<T> queryable)
    {
        return queryable.FirstOrDefaultAsync();
    }
}
