/*
 * Exposes POST api/InstrumentDailyReport/Search and POST api/InstrumentDailyReport/ProcessAll,
 * which run the Domain.InstrumentDailyReport SearchFileService or ReportExtractionService on a
 * background task. Each call returns 202 Accepted immediately. Each job gets its own DI scope, and
 * errors are written to the log rather than returned.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class InstrumentDailyReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public InstrumentDailyReportController(
        IServiceProvider serviceProvider,
        ILogger<InstrumentDailyReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // A separate scope keeps the resolved service alive after the request scope is disposed at
        // the end of the response. The using inside the lambda is what disposes it afterwards.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.InstrumentDailyReport.SearchFileService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Because the task is never awaited, this log entry is the only trace of a failed
                // search.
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
                        .GetRequiredService<Domain.InstrumentDailyReport.ReportExtractionService>();

                    // CancellationToken.None means that extraction runs to completion or failure
                    // regardless of the client connection.
                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        return Accepted();
    }
}
