// Brinotro.Core.Domain: the unit of work and the generic services of the program's own framework, written from their callers.
using Brinotro.Core.Domain.ErrorCodes;
using Brinotro.Core.Domain.Exceptions;
using Brinotro.Core.Domain.UnitOfWorks;
using Microsoft.Extensions.DependencyInjection;

namespace Brinotro.Core.Domain.UnitOfWorks
{
    public interface IGenericRepository<T> where T : class
    {
        IQueryable<T> Get();

        ValueTask<T?> GetByIdAsync(params object[] keyValues);

        void Insert(T entity);

        void Delete(T entity);
    }

    public interface IUnitOfWork
    {
        IGenericRepository<T> GetRepository<T>() where T : class;

        Task<int> SaveAsync();
    }

    public static class GenericServiceExtensions
    {
        public static IServiceCollection AddGenericService(this IServiceCollection services)
            => services.AddScoped(typeof(Brinotro.Core.Domain.Services.IGenericService<>), typeof(Brinotro.Core.Domain.Services.GenericService<>));
    }
}

namespace Brinotro.Core.Domain.Services
{
    public interface IGenericService<T> where T : class
    {
        IQueryable<T> Get();

        Task<T?> GetByIdAsync(params object[] keyValues);

        Task<T> InsertAsync(T entity);

        Task<T> UpdateAsync(T entity);

        Task DeleteAsync(params object[] keyValues);
    }

    /// <summary>CRUD over the repository of T in the scoped unit of work; a missing key answers 404.</summary>
    public class GenericService<T> : Brinotro.Core.Domain.OData.Services.IGenericService<T> where T : class
    {
        private readonly IUnitOfWork _unitOfWork;

        public GenericService(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public IQueryable<T> Get() => _unitOfWork.GetRepository<T>().Get();

        public async Task<T?> GetByIdAsync(params object[] keyValues) => await _unitOfWork.GetRepository<T>().GetByIdAsync(keyValues);

        public async Task<T> InsertAsync(T entity)
        {
            _unitOfWork.GetRepository<T>().Insert(entity);
            await _unitOfWork.SaveAsync();
            return entity;
        }

        public async Task<T> UpdateAsync(T entity)
        {
            await _unitOfWork.SaveAsync();
            return entity;
        }

        public async Task DeleteAsync(params object[] keyValues)
        {
            var entity = await GetByIdAsync(keyValues)
                ?? throw new BrinotroException("Status404NotFound", 404, default(BrinotroErrorCode));
            _unitOfWork.GetRepository<T>().Delete(entity);
            await _unitOfWork.SaveAsync();
        }
    }

}

namespace Brinotro.Core.Domain.OData.Services
{
    /// <summary>The generic service as the OData controllers ask for it.</summary>
    public interface IGenericService<T> : Brinotro.Core.Domain.Services.IGenericService<T> where T : class
    {
    }
}

namespace Brinotro.Core.Domain.OData.Extensions
{
    public static class ODataGenericServiceExtensions
    {
        public static IServiceCollection AddODataGenericService(this IServiceCollection services)
            => services.AddScoped(typeof(Brinotro.Core.Domain.OData.Services.IGenericService<>), typeof(Brinotro.Core.Domain.Services.GenericService<>));
    }
}
