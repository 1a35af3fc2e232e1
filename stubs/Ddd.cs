// Stands in for the ABP package Volo.Abp.Ddd.Domain, which is not served here.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Volo.Abp.Domain.Entities
{
    /// <summary>
    /// Unlike ABP's aggregate root, this stub keeps only Id.
    /// </summary>
    public abstract class AggregateRoot<TKey>
    {
        public virtual TKey Id { get; protected set; } = default!;
    }
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : class
    {
        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        Task<IQueryable<TEntity>> GetQueryableAsync();

        Task<IQueryable<TEntity>> WithDetailsAsync();
    }
}
