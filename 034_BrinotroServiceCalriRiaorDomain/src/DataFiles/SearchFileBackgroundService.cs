/*
 * Runs a search service of type T in a repeating background loop for the life of the host.
 * ExecuteAsync starts the loop on a separate task and returns at once. Each pass opens a new
 * dependency injection scope, resolves T from it, awaits its ExecuteAsync and then waits the
 * configured number of seconds. Exceptions from a pass are logged and the loop goes on.
 */
using Brinotro.Core.Domain.Loggings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Diagnostics;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class SearchFileBackgroundService<T> : BackgroundService where T : ISearchFileService
    {
        protected readonly SearchFileBackgroundServiceConfigurations _searchFileBackgroundServiceConfigurations;
        protected readonly IServiceProvider _services;
        protected readonly ILogger _logger;

        public SearchFileBackgroundService(
            IServiceProvider services,
            ILogger<SearchFileBackgroundService<T>> logger,
            IOptions<SearchFileBackgroundServiceConfigurations> searchFileBackgroundServiceConfigurations)
        {
            _services = services;
            _logger = logger;
            _searchFileBackgroundServiceConfigurations = searchFileBackgroundServiceConfigurations.Value;
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The loop task is discarded and the method returns a completed task, so host startup
            // is not held up by the loop and the host does not observe the loop's outcome.
            _ = Task.Run(async () =>
            {
                using Activity? activiy = new Activity("ExecuteAsync").Start();

                _logger.LogInformation("Service={Service} Type={Type} Hosted Service running.", this.GetType().Name, typeof(T).Namespace);

                while (!stoppingToken.IsCancellationRequested)
                {
                    try
                    {
                        await DoWorkAsync(stoppingToken);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Service={Service} Type={Type} Hosted Service is running into error.", this.GetType().Name, typeof(T).Namespace);
                    }

                    // The delay sits outside the try, so a cancellation during it throws out of
                    // the loop and ends it; a DelayInSeconds of 0 starts the next pass
                    // immediately.
                    await Task.Delay(TimeSpan.FromSeconds(_searchFileBackgroundServiceConfigurations.DelayInSeconds), stoppingToken);
                }

            });

            return Task.CompletedTask;
        }

        protected async Task DoWorkAsync(CancellationToken stoppingToken)
        {
            using Activity? activiy = new Activity("DoWorkAsync").Start();

            _logger.LogInformation("Service={Service} Type={Type} is working. ", this.GetType().Name, typeof(T).Namespace);

            using IServiceScope scope = _services.CreateScope();
            // A fresh scope per pass gives T and its scoped dependencies new instances each time,
            // and they are disposed when this method returns.
            var facade = scope.ServiceProvider.GetRequiredService<T>();

            await facade.ExecuteAsync(stoppingToken);
        }
    }
}
