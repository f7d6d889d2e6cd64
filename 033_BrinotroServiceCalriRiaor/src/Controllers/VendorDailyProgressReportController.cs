/*
 * Lets a client start file searching or report extraction by POST without blocking. Each action
 * opens a new DI scope, resolves SearchFileService or ReportExtractionService from it, and runs
 * the service's ExecuteAsync in a fire-and-forget task. The response is always 202 Accepted, and
 * any exception is logged under "Search error." or "ProcessAll error." respectively.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    public class VendorDailyProgressReportController : ODataControllerBase
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;

        public VendorDailyProgressReportController(IServiceProvider serviceProvider, ILogger<VendorDailyProgressReportController> logger)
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

            // The returned task is discarded. Work continues after the response is sent, and an
            // exception thrown here is seen by nobody unless this catch logs it.
            Task.Run(async () =>
            {
                try
                {
                    using (scope)
                    {
                        var service = scope.ServiceProvider.GetRequiredService<SearchFileService>();
                        // CancellationToken.None means the search cannot be stopped from the
                        // request side once started.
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
            // A new scope per call gives each run its own scoped services. Two concurrent
            // ProcessAll calls therefore do not share scoped instances.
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

            return Accepted();
        }
    }
}
