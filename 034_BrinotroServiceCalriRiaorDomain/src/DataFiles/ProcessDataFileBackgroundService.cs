/*
 * Runs a polling loop for the lifetime of the host. Each round resolves the extraction service T
 * in a fresh DI scope and awaits its ExecuteAsync, which returns how many items it handled. A full
 * batch starts the next round at once. A smaller count, or a failed round, makes the loop wait
 * DelayInSeconds first. The loop stops once the stopping token is cancelled.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class ProcessDataFileBackgroundService<T> : BackgroundService where T : IReportExtractionService
    {
        private readonly IServiceProvider _services;

        private readonly ILogger _logger;

        private readonly ProcessDataFileBackgroundServiceConfigurations _processDataFileBackgroundServiceConfigurations;

        public ProcessDataFileBackgroundService(IServiceProvider services,
            ILogger<ProcessDataFileBackgroundService<T>> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations)
        {
            _services = services;
            _logger = logger;
            _processDataFileBackgroundServiceConfigurations = processDataFileBackgroundServiceConfigurations.Value;
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The loop runs on the thread pool and ExecuteAsync returns a completed task straight
            // away, so host startup does not wait on it; the loop's task itself is discarded.
            _ = Task.Run(async () =>
            {
                using var activiy = new Activity(nameof(ExecuteAsync)).Start();

                _logger.LogInformation("Service={Service} Type={Type} Hosted Service running.", this.GetType().Name, typeof(T).Namespace);
                while (!stoppingToken.IsCancellationRequested)
                {
                    // Starting at 0 means a round that throws counts as an empty batch, so a
                    // failure is followed by the delay instead of an immediate retry.
                    int count = 0;
                    try
                    {
                        count = await DoWorkAsync(stoppingToken);
                    }
                    catch (Exception exception)
                    {
                        _logger.LogError(exception, "Service={Service} Type={Type} Hosted Service is running into error.", this.GetType().Name, typeof(T).Namespace);
                    }

                    // With BatchSize 100, a round returning 100 loops again immediately, while one
                    // returning 40 waits before the next round.
                    if (count < _processDataFileBackgroundServiceConfigurations.BatchSize)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(_processDataFileBackgroundServiceConfigurations.DelayInSeconds), stoppingToken);
                    }
                }
            });

            return Task.CompletedTask;
        }

        protected async Task<int> DoWorkAsync(CancellationToken stoppingToken)
        {
            using var activiy = new Activity(nameof(DoWorkAsync)).Start();

            _logger.LogInformation("Service={Service} Type={Type} is working.", this.GetType().Name, typeof(T).Namespace);

            // A new scope each round gives T and its scoped dependencies fresh instances, which
            // are disposed when the round ends.
            using var scope = _services.CreateScope();

            var reportExtractionService = scope.ServiceProvider.GetRequiredService<T>();
            return await reportExtractionService.ExecuteAsync(stoppingToken);
        }
    }
}
