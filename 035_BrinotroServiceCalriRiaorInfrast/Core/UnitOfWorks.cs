// Brinotro.Core.Infrastructure: the EF Core unit of work and generic repository of the program's own framework, written from their callers.
using Brinotro.Core.Domain.UnitOfWorks;
using Microsoft.EntityFrameworkCore;

namespace Brinotro.Core.Infrastructure.UnitOfWorks
{
    /// <summary>Repositories over one DbContext share its single save.</summary>
    public abstract class UnitOfWorkBase : IUnitOfWork
    {
        protected readonly DbContext _dbContext;

        protected UnitOfWorkBase(DbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public IGenericRepository<T> GetRepository<T>() where T : class => new DbGenericRepository<T>(_dbContext);

        public Task<int> SaveAsync() => _dbContext.SaveChangesAsync();
    }

    public class DbGenericRepository<T> : IGenericRepository<T> where T : class
    {
        private readonly DbSet<T> _dbSet;

        public DbGenericRepository(DbContext dbContext)
        {
            _dbSet = dbContext.Set<T>();
        }

        public IQueryable<T> Get() => _dbSet;

        public ValueTask<T?> GetByIdAsync(params object[] keyValues) => _dbSet.FindAsync(keyValues);

        public void Insert(T entity) => _dbSet.Add(entity);

        public void Delete(T entity) => _dbSet.Remove(entity);
    }
}
