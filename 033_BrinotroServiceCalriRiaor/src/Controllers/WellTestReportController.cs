/*
 * Runs the file search or report extraction job in the background when asked by POST. Search and
 * ProcessAll each create a DI scope, resolve SearchFileService or ReportExtractionService, and
 * await ExecuteAsync inside Task.Run with no cancellation. The action replies 202 Accepted before
 * the job ends, so its success or failure is visible only in the log.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.WellTestReport;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    public class WellTestReportController : ODataControllerBase
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;

        public WellTestReportController(IServiceProvider serviceProvider, ILogger<WellTestReportController> logger)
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

            // Not awaited: the action returns immediately, and the task keeps the scope alive
            // until the job completes.
            Task.Run(async () =>
            {
                try
                {
                    using (scope)
                    {
                        var service = scope.ServiceProvider.GetRequiredService<SearchFileService>();
                        await service.ExecuteAsync(CancellationToken.None);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception from resolving or running the service is caught here, so a
                    // failed search never surfaces as an unobserved task error.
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
                        // Passing CancellationToken.None lets extraction finish even if the client
                        // disconnects.
                        await service.ExecuteAsync(CancellationToken.None);
                    }
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, "ProcessAll error.");
                }
            });

            // Sent without waiting for the queued job, so the status says nothing about whether
            // extraction succeeded.
            return Accepted();
        }
    }
}
