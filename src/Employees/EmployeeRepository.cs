/*
 * Stores Employee entities through EF Core and gives each inserted one a sequential numeric AutoId
 * that is shared by all tenants. InsertAsync calls NewAutoIdAsync, which holds a process-wide
 * semaphore while it reads the last number from a host-level distributed cache. When the cache has
 * no value, it falls back to the highest AutoId in the table across tenants, adds one, and writes
 * the result back for a day. Lookups by tenant and code, by AutoId or by name return the first
 * match, or null.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;
using Volo.Abp.Caching;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.OrganizationUnit.Employees
{
    public class EmployeeRepository : EfCoreRepository<IOrganizationUnitDbContext, Employee, Guid>, IEmployeeRepository
    {
        /// <summary>
        /// It is static, so it serialises numbering across every repository instance in this
        /// process. It does not cover other processes that share the cache.
        /// </summary>
        private static readonly SemaphoreSlim AutoIdLock = new(1, 1);
        private readonly IDistributedCache<EmployeeLastAutoIdCto> _lastAutoIdCache;
        public EmployeeRepository(
            IDbContextProvider<IOrganizationUnitDbContext> dbContextProvider,
            IDistributedCache<EmployeeLastAutoIdCto> lastAutoIdCache
        ) : base(dbContextProvider)
        {

            _lastAutoIdCache = lastAutoIdCache;
        }

        public async override Task<Employee> InsertAsync(
            Employee entity,
            bool autoSave = false,
            CancellationToken cancellationToken = default)
        {
            // The number is assigned before the base insert, so it is set even when autoSave is
            // false and the row is saved later.
            entity.AutoId = await NewAutoIdAsync();
            return await base.InsertAsync(entity, autoSave, cancellationToken);
        }

        public virtual async Task<long> NewAutoIdAsync()
        {
            const string cacheKey = "Max";
            // One number is given at a time, so inserts that run at once don't read the same last number.
            await AutoIdLock.WaitAsync();
            try
            {
                long autoId = 0;
            
                // Switching to the host (null tenant) makes every tenant read and write the same
                // cache entry, so one sequence spans all tenants.
                using(CurrentTenant.Change(null))
                {
                    EmployeeLastAutoIdCto autoIdCto = await _lastAutoIdCache.GetAsync(cacheKey);
                
                    if (autoIdCto != null)
                    {
                        autoId = autoIdCto.AutoId;
                    }
                }

                // Zero means the cache had no entry, for example after its one-day lifetime ran
                // out. In that case the number is rebuilt from the database.
                if (autoId == 0)
                {
                    // The tenant filter is lifted so the maximum covers every tenant's rows. The
                    // nullable cast makes an empty table yield null, which becomes 0, so the first
                    // employee gets 1. With rows holding 7 and 12, the next number is 13.
                    using(DataFilter.Disable<IMultiTenant>())
                    {
                        IQueryable<Employee> query = await GetQueryableAsync();
                        autoId = await AsyncExecuter.MaxAsync(query.Select(x => (long?)x.AutoId)) ?? 0;
                    }
                }

                autoId++;

                using(CurrentTenant.Change(null))
                {
                    // Caching the new value lets the next call skip the database.
                    await _lastAutoIdCache.SetAsync(
                        cacheKey,
                        new EmployeeLastAutoIdCto {AutoId = autoId},
                        new DistributedCacheEntryOptions
                        {
                            AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(1)
                        });
                }
            
                return autoId;
            }
            finally
            {
                // Releasing in finally keeps a failed cache or database call from leaving later
                // inserts waiting forever.
                AutoIdLock.Release();
            }
        }

        public async Task<Employee> GetAsync(Guid? tenantId, string code)
        {
            var query = await GetQueryableAsync();

            // Unlike the other lookups, this one runs synchronously. tenantId is compared as
            // passed, on top of any tenant filter the queryable already applies.
            return query.FirstOrDefault(x => x.TenantId == tenantId && x.Code == code);
        }

        public async Task<Employee> GetAsync(long autoId)
        {
            var query = await GetQueryableAsync();
            return await AsyncExecuter.FirstOrDefaultAsync(query.Where(x => x.AutoId == autoId));
        }

        public async Task<Employee> GetByNameAsync(string name)
        {
            var query = await GetQueryableAsync();
            // Names are not forced to be unique here, so with duplicates the first row the
            // database returns is given.
            return await AsyncExecuter.FirstOrDefaultAsync(query.Where(x => x.Name == name));
        }
    }
}
