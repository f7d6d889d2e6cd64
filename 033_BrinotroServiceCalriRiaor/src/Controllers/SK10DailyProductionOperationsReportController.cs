/*
 * Exposes two POST actions that each queue a job and answer 202 Accepted immediately. Search runs
 * SearchFileService.ExecuteAsync and ProcessAll runs ReportExtractionService.ExecuteAsync, each
 * inside its own DI scope created per call. The two jobs share no state here, and neither action
 * waits for the other. The only trace of a failure is a logged error.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.SK10DailyProductionOperationsReport;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    public class SK10DailyProductionOperationsReportController : ODataControllerBase
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;

        public SK10DailyProductionOperationsReportController(IServiceProvider serviceProvider, ILogger<SK10DailyProductionOperationsReportController> logger)
        {
            _serviceProvider = serviceProvider;
            _logger = logger;
        }

        /// <summary>
        /// Search file from the configured directory.
        /// </summary>
        [HttpPost("Search")]
        [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
        public IActionResult Search()
        {
            var scope = _serviceProvider.CreateScope();

            // Task.Run is not awaited, so the action returns while the job runs on a thread-pool
            // thread. Exceptions therefore never reach ASP.NET and must be caught inside the task.
            Task.Run(async () =>
            {
                try
                {
                    // Disposal of the scope sits inside the try. If service resolution or
                    // ExecuteAsync fails, the scope is still disposed before the catch logs the
                    // error.
                    using (scope)
                    {
                        var service = scope.ServiceProvider.GetRequiredService<SearchFileService>();
                        await service.ExecuteAsync(CancellationToken.None);
                    }
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, "Search error.");
                }
            });

            return Accepted();
        }

        /// <summary>
        /// Process all files to be extracted.
        /// </summary>
        [HttpPost("ProcessAll")]
        [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
        public IActionResult ProcessAll()
        {
            var scope = _serviceProvider.CreateScope();

            Task.Run(async () =>
            {
                try
                {
                    using (scope)
                    {
                        var service = scope.ServiceProvider.GetRequiredService<ReportExtractionService>();
                        await service.ExecuteAsync(CancellationToken.None);
                    }
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, "ProcessAll error.");
                }
            });

            // Returned as soon as the task is queued, so the 202 means only that the work was
            // started.
            return Accepted();
        }
    }
}
