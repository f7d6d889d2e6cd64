// Brinotro.Core.Domain: the domain part of the program's own framework, written from its callers.
namespace Brinotro.Core.Domain.Entities
{
    /// <summary>Marks an entity stored in PostgreSQL (row version through xmin).</summary>
    public interface IPosgresEntitiy
    {
    }
}

namespace Brinotro.Core.Domain.ErrorCodes
{
    public enum BrinotroErrorCode
    {
        None
    }
}

namespace Brinotro.Core.Domain.Exceptions
{
    using Brinotro.Core.Domain.ErrorCodes;

    /// <summary>An error that answers with its HTTP status code and error code.</summary>
    public class BrinotroException : Exception
    {
        public BrinotroException(string message, int statusCode, BrinotroErrorCode errorCode) : base(message)
        {
            StatusCode = statusCode;
            ErrorCode = errorCode;
        }

        public int StatusCode { get; }

        public BrinotroErrorCode ErrorCode { get; }
    }
}

// Namespaces the files name in their usings; nothing of them is used.
namespace Brinotro.Core.Domain.Loggings { }
namespace Brinotro.Core.Domain.Fakers { }
namespace Brinotro.Core.Tenancies { }

namespace Brinotro.Core.Domain.MessageQueues
{
    /// <summary>Publishes messages of type T to an exchange with a routing key.</summary>
    public interface IMessageQueueClient<T>
    {
        Task PublishAsync(T message, string exchangeName, string routingKey, CancellationToken cancellationToken = default);
    }
}

namespace Brinotro.Core.Domain.Extensions
{
    using Microsoft.Extensions.Configuration;

    public static class ConfigurationExtensions
    {
        /// <summary>Binds the section named like the type of obj onto obj and returns it.</summary>
        public static T BindObject<T>(this IConfiguration configuration, T obj)
        {
            configuration.GetSection(typeof(T).Name).Bind(obj);
            return obj;
        }
    }
}
