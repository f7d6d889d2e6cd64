// Brinotro.Core.Infrastructure: the RabbitMQ message queue client of the program's own framework, written from its callers.
using System.Text;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Core.Infrastructure.MessageQueue.MessageQueues;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using RabbitMQ.Client;

namespace Brinotro.Core.Infrastructure.MessageQueue.MessageQueues
{
    public class RabbitMQMessageQueueClientConfigurations
    {
        public string HostName { get; set; } = "127.0.0.1";

        public int Port { get; set; } = 5672;

        public string UserName { get; set; } = "guest";

        public string Password { get; set; } = "guest";

        public string VirtualHost { get; set; } = "/";
    }

    /// <summary>One connection to the broker for the whole service, opened on first use.</summary>
    public class RabbitMQConnection : IAsyncDisposable
    {
        private readonly RabbitMQMessageQueueClientConfigurations _configurations;
        private readonly SemaphoreSlim _lock = new(1, 1);
        private IConnection? _connection;

        public RabbitMQConnection(IOptions<RabbitMQMessageQueueClientConfigurations> configurations)
        {
            _configurations = configurations.Value;
        }

        public async Task<IConnection> GetAsync(CancellationToken cancellationToken = default)
        {
            await _lock.WaitAsync(cancellationToken);
            try
            {
                if (_connection is not { IsOpen: true })
                {
                    var factory = new ConnectionFactory
                    {
                        HostName = _configurations.HostName,
                        Port = _configurations.Port,
                        UserName = _configurations.UserName,
                        Password = _configurations.Password,
                        VirtualHost = _configurations.VirtualHost
                    };
                    _connection = await factory.CreateConnectionAsync(cancellationToken);
                }
                return _connection;
            }
            finally
            {
                _lock.Release();
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (_connection is not null)
            {
                await _connection.DisposeAsync();
            }
        }
    }

    /// <summary>Publishes T as JSON to a durable topic exchange.</summary>
    public class RabbitMQMessageQueueClient<T> : IMessageQueueClient<T>
    {
        private readonly RabbitMQConnection _connection;

        public RabbitMQMessageQueueClient(RabbitMQConnection connection)
        {
            _connection = connection;
        }

        public async Task PublishAsync(T message, string exchangeName, string routingKey, CancellationToken cancellationToken = default)
        {
            var connection = await _connection.GetAsync(cancellationToken);
            await using var channel = await connection.CreateChannelAsync(cancellationToken: cancellationToken);
            await channel.ExchangeDeclareAsync(exchangeName, ExchangeType.Topic, durable: true, cancellationToken: cancellationToken);
            var properties = new BasicProperties
            {
                ContentType = "application/json",
                DeliveryMode = DeliveryModes.Persistent,
                Type = typeof(T).Name
            };
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
            await channel.BasicPublishAsync(exchangeName, routingKey, false, properties, body, cancellationToken);
        }
    }
}

namespace Brinotro.Core.Infrastructure.MessageQueue.Extensions
{
    public static class MessageQueueExtensions
    {
        public static IServiceCollection AddRabbitMQClient(this IServiceCollection services)
            => services
                .AddSingleton<RabbitMQConnection>()
                .AddScoped(typeof(IMessageQueueClient<>), typeof(RabbitMQMessageQueueClient<>));
    }
}
