/*
 * Triggers background search and extraction runs through two POST actions. Each call creates its
 * own DI scope, resolves the matching service (SearchFileService or ReportExtractionService), and
 * calls ExecuteAsync in a task that the action does not wait for. The client receives 202 Accepted
 * right away, and failures appear only in the log.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.VendorReport;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    public class VendorReportController : ODataControllerBase
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger _logger;

        public VendorReportController(IServiceProvider serviceProvider, ILogger<VendorReportController> logger)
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
            // Creating the scope on the request thread and passing it into the task transfers
            // ownership, so the task alone disposes it.
            var scope = _serviceProvider.CreateScope();

            Task.Run(async () =>
            {
                try
                {
                    // The using block ends the scope after ExecuteAsync finishes or throws,
                    // releasing the scoped services it resolved.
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
                    // A missing ReportExtractionService registration also lands here, because
                    // GetRequiredService throws inside the try.
                    _logger.LogError(exception, "ProcessAll error.");
                }
            });

            return Accepted();
        }
    }
}
