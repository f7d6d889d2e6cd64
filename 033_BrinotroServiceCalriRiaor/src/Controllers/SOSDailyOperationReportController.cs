/*
 * Queues a search job or an extraction job from an HTTP POST and returns 202 Accepted without
 * waiting for it. Each action creates a new DI scope, resolves SearchFileService or
 * ReportExtractionService from it, and awaits ExecuteAsync on a thread-pool thread. Errors are
 * logged and never sent back to the caller.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    public class SOSDailyOperationReportController : ODataControllerBase
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;

        public SOSDailyOperationReportController(IServiceProvider serviceProvider, ILogger<SOSDailyOperationReportController> logger)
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
            // The scope is made outside Task.Run and disposed by the task's using block, so it
            // lives exactly as long as the background job rather than the request.
            var scope = _serviceProvider.CreateScope();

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
                    // Logging is the only error path, because the caller has already received its
                    // 202 and gets no failure status.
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
                        // No token from the request is passed, so closing the connection does not
                        // stop the extraction.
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
