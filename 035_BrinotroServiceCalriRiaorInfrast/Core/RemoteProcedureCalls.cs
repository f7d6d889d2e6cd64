// Brinotro.Core.Infrastructure: RPC over RabbitMQ of the program's own framework, written from its callers.
// A request message { Method, Path, Body } on the service queue runs through the service's own HTTP pipeline;
// the { StatusCode, Body } answer goes to the message's ReplyTo queue with its CorrelationId.
using System.Text;
using Brinotro.Core.Domain.ServicePipelines;
using Brinotro.Core.Infrastructure.MessageQueue.MessageQueues;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace Brinotro.Core.Infrastructure.RemoteProcedureCalls
{
    public class RPCServerOptions
    {
        public string QueueName { get; private set; } = "";

        public RPCServerOptions WithQueueName(string queueName)
        {
            QueueName = queueName;
            return this;
        }
    }

    /// <summary>Runs a request through the pipeline that UseRPCServer hands in.</summary>
    public class ServicePipeline : IServicePipeline
    {
        private readonly IServiceScopeFactory _scopeFactory;

        public ServicePipeline(IServiceScopeFactory scopeFactory)
        {
            _scopeFactory = scopeFactory;
        }

        public RequestDelegate? RequestDelegate { get; set; }

        public async Task<ServiceResponse> SendAsync(ServiceRequest request, CancellationToken cancellationToken = default)
        {
            using var scope = _scopeFactory.CreateScope();
            var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider, RequestAborted = cancellationToken };
            var queryIndex = request.Path.IndexOf('?');
            context.Request.Method = request.Method;
            context.Request.Scheme = "http";
            context.Request.Host = new HostString("localhost");
            context.Request.Path = queryIndex < 0 ? request.Path : request.Path[..queryIndex];
            context.Request.QueryString = queryIndex < 0 ? QueryString.Empty : new QueryString(request.Path[queryIndex..]);
            if (request.Body is not null)
            {
                var body = Encoding.UTF8.GetBytes(request.Body);
                context.Request.Body = new MemoryStream(body);
                context.Request.ContentLength = body.Length;
                context.Request.ContentType = "application/json";
            }
            using var responseBody = new MemoryStream();
            context.Response.Body = responseBody;
            await RequestDelegate!(context);
            return new ServiceResponse { StatusCode = context.Response.StatusCode, Body = Encoding.UTF8.GetString(responseBody.ToArray()) };
        }
    }

    /// <summary>Consumes the service queue and answers each request through the service pipeline.</summary>
    public class RPCServer
    {
        private readonly RabbitMQConnection _connection;
        private readonly IServicePipeline _servicePipeline;
        private readonly RPCServerOptions _options;
        private readonly ILogger<RPCServer> _logger;

        public RPCServer(RabbitMQConnection connection, IServicePipeline servicePipeline, RPCServerOptions options, ILogger<RPCServer> logger)
        {
            _connection = connection;
            _servicePipeline = servicePipeline;
            _options = options;
            _logger = logger;
        }

        public async Task<IChannel> StartAsync(CancellationToken cancellationToken = default)
        {
            var connection = await _connection.GetAsync(cancellationToken);
            var channel = await connection.CreateChannelAsync(cancellationToken: cancellationToken);
            await channel.QueueDeclareAsync(_options.QueueName, durable: true, exclusive: false, autoDelete: false, cancellationToken: cancellationToken);
            var consumer = new AsyncEventingBasicConsumer(channel);
            consumer.ReceivedAsync += async (_, message) =>
            {
                ServiceResponse response;
                try
                {
                    var request = JsonConvert.DeserializeObject<ServiceRequest>(Encoding.UTF8.GetString(message.Body.Span))!;
                    response = await _servicePipeline.SendAsync(request, cancellationToken);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "RPC request failed. Queue={Queue}", _options.QueueName);
                    response = new ServiceResponse { StatusCode = StatusCodes.Status500InternalServerError, Body = ex.Message };
                }
                if (!string.IsNullOrEmpty(message.BasicProperties.ReplyTo))
                {
                    var properties = new BasicProperties { CorrelationId = message.BasicProperties.CorrelationId, ContentType = "application/json" };
                    await channel.BasicPublishAsync("", message.BasicProperties.ReplyTo, false, properties, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(response)));
                }
                await channel.BasicAckAsync(message.DeliveryTag, false);
            };
            await channel.BasicConsumeAsync(_options.QueueName, false, consumer, cancellationToken);
            _logger.LogInformation("RPC server listening. Queue={Queue}", _options.QueueName);
            return channel;
        }
    }

    /// <summary>Sends an HTTP request as an RPC message to the queue named by the request's host and waits for the answer.</summary>
    public class RPCHttpClientHandler : HttpMessageHandler
    {
        private readonly RabbitMQConnection _connection;

        public RPCHttpClientHandler(RabbitMQConnection connection)
        {
            _connection = connection;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var connection = await _connection.GetAsync(cancellationToken);
            await using var channel = await connection.CreateChannelAsync(cancellationToken: cancellationToken);
            var replyQueue = (await channel.QueueDeclareAsync(cancellationToken: cancellationToken)).QueueName;
            var correlationId = Guid.NewGuid().ToString();
            var answer = new TaskCompletionSource<ServiceResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
            var consumer = new AsyncEventingBasicConsumer(channel);
            consumer.ReceivedAsync += (_, message) =>
            {
                if (message.BasicProperties.CorrelationId == correlationId)
                {
                    answer.TrySetResult(JsonConvert.DeserializeObject<ServiceResponse>(Encoding.UTF8.GetString(message.Body.Span))!);
                }
                return Task.CompletedTask;
            };
            await channel.BasicConsumeAsync(replyQueue, true, consumer, cancellationToken);
            var serviceRequest = new ServiceRequest
            {
                Method = request.Method.Method,
                Path = request.RequestUri!.PathAndQuery,
                Body = request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken)
            };
            var properties = new BasicProperties { CorrelationId = correlationId, ReplyTo = replyQueue, ContentType = "application/json" };
            await channel.BasicPublishAsync("", request.RequestUri.Host, false, properties, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(serviceRequest)), cancellationToken);
            var response = await answer.Task.WaitAsync(cancellationToken);
            return new HttpResponseMessage((System.Net.HttpStatusCode)response.StatusCode)
            {
                RequestMessage = request,
                Content = new StringContent(response.Body ?? "", Encoding.UTF8, "application/json")
            };
        }
    }

    public static class RemoteProcedureCallExtensions
    {
        public static IServiceCollection AddRPCServer(this IServiceCollection services, Action<RPCServerOptions> configure)
        {
            var options = new RPCServerOptions();
            configure(options);
            return services
                .AddSingleton(options)
                .AddSingleton<IServicePipeline, ServicePipeline>()
                .AddSingleton<RPCServer>();
        }

        /// <summary>Hands the application's whole pipeline to the service pipeline and starts consuming the queue.</summary>
        public static IApplicationBuilder UseRPCServer(this IApplicationBuilder builder, IServicePipeline servicePipeline)
        {
            ((ServicePipeline)servicePipeline).RequestDelegate = builder.Build();
            var services = builder.ApplicationServices;
            var logger = services.GetRequiredService<ILogger<RPCServer>>();
            var stopping = services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;
            _ = Task.Run(async () =>
            {
                try
                {
                    var channel = await services.GetRequiredService<RPCServer>().StartAsync(stopping);
                    stopping.Register(() => channel.Dispose());
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "RPC server could not start.");
                }
            });
            return builder;
        }
    }
}
