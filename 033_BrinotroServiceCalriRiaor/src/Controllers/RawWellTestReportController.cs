/*
 * Starts two background jobs over HTTP POST. Search resolves a SearchFileService and ProcessAll
 * resolves a ReportExtractionService, each from a fresh DI scope, and then calls the service's
 * ExecuteAsync. Both actions return 202 Accepted at once without waiting, so the caller learns
 * nothing about the outcome and errors reach only the log. Each call starts a separate run, and
 * nothing here stops two runs from overlapping.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.RawWellTestReport;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    public class RawWellTestReportController : ODataControllerBase
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;

        public RawWellTestReportController(IServiceProvider serviceProvider, ILogger<RawWellTestReportController> logger)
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
            // The scope is created here and handed to the background task, which owns it and
            // disposes it. Services from the request's own scope are disposed once the response
            // completes, so they cannot be used after the action has returned.
            var scope = _serviceProvider.CreateScope();

            Task.Run(async () =>
            {
                try
                {
                    using (scope)
                    {
                        var service = scope.ServiceProvider.GetRequiredService<SearchFileService>();
                        // CancellationToken.None keeps the job running after the HTTP request ends
                        // or is aborted.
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

            return Accepted();
        }
    }
}
