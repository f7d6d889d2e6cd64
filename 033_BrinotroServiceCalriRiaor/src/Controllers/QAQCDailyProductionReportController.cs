/*
 * Exposes POST api/QAQCDailyProductionReport/Search and POST
 * api/QAQCDailyProductionReport/ProcessAll. Each request creates a DI scope and starts a Task.Run
 * job that runs the Domain.QAQCDailyProductionReport SearchFileService or ReportExtractionService.
 * The request returns 202 Accepted without waiting, and any exception from the job is caught and
 * logged.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class QAQCDailyProductionReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public QAQCDailyProductionReportController(
        IServiceProvider serviceProvider,
        ILogger<QAQCDailyProductionReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // The job gets its own scope because the request scope is disposed after the response,
        // while the service may still be in use. The using inside the task disposes this scope
        // when ExecuteAsync ends or throws.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.QAQCDailyProductionReport.SearchFileService>();

                    // CancellationToken.None means an aborted request does not stop the search.
                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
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
                        .GetRequiredService<Domain.QAQCDailyProductionReport.ReportExtractionService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Since nothing awaits the task, this log is the only place an extraction failure
                // appears.
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        return Accepted();
    }
}
