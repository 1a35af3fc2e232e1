// Stands in for the ABP package Volo.Abp.Caching, which is not served here.
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Caching;

public interface IDistributedCache<TCacheItem> where TCacheItem : class
{
    Task<TCacheItem?> GetAsync(string key);

    Task SetAsync(string key, TCacheItem value, DistributedCacheEntryOptions options);
}

/// <summary>
/// Keeps items as JSON in the distributed cache, under a key that carries the current tenant when there is one.
/// </summary>
public class DistributedCache<TCacheItem> : IDistributedCache<TCacheItem> where TCacheItem : class
{
    private readonly IDistributedCache _cache;
    private readonly ICurrentTenant _currentTenant;

    public DistributedCache(IDistributedCache cache, ICurrentTenant currentTenant)
    {
        _cache = cache;
        _currentTenant = currentTenant;
    }

    /// <summary>
    /// ABP's distributed cache by default catches and logs a failing read or write and returns null
    /// on a read, but this stub lets the exception reach the caller.
    /// </summary>
    public async Task<TCacheItem?> GetAsync(string key)
    {
        var bytes = await _cache.GetAsync(NormalizeKey(key));
        return bytes == null ? null : JsonSerializer.Deserialize<TCacheItem>(bytes);
    }

    public Task SetAsync(string key, TCacheItem value, DistributedCacheEntryOptions options)
    {
        return _cache.SetAsync(NormalizeKey(key), JsonSerializer.SerializeToUtf8Bytes(value), options);
    }

    private string NormalizeKey(string key)
    {
        var tenant = _currentTenant.Id == null ? "" : $"t:{_currentTenant.Id},";
        return $"{tenant}c:{typeof(TCacheItem).FullName},k:{key}";
    }
}

public class AbpCachingModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddDistributedMemoryCache();
        context.Services.AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>));
    }
}
