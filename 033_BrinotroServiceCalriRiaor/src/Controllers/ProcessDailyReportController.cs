/*
 * Exposes POST api/ProcessDailyReport/Search and POST api/ProcessDailyReport/ProcessAll, which run
 * the Domain.ProcessDailyReport SearchFileService or ReportExtractionService on a background task.
 * Each returns 202 Accepted at once. Every job resolves its service in a new DI scope, disposes
 * that scope afterwards, and logs rather than returns any error.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class ProcessDailyReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public ProcessDailyReportController(
        IServiceProvider serviceProvider,
        ILogger<ProcessDailyReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // A fresh scope keeps the service usable after the request scope is disposed at the end of
        // the response. The using below frees it once the job is over.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.ProcessDailyReport.SearchFileService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // The task is fire-and-forget, so failures, including a missing registration,
                // surface only in this log.
                _logger.LogError(ex, "Search error.");
            }
        });

        return Accepted();
    }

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
                    IReportExtractionService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.ProcessDailyReport.ReportExtractionService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        // Accepted is returned as soon as the task is queued and carries no outcome of the
        // extraction.
        return Accepted();
    }
}
