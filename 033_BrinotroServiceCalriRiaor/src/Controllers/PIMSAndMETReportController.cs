/*
 * Exposes POST api/PIMSAndMETReport/Search and POST api/PIMSAndMETReport/ProcessAll as triggers
 * for background work. Each call builds a DI scope, runs the Domain.PIMSAndMETReport
 * SearchFileService or ReportExtractionService in Task.Run, and returns 202 Accepted before the
 * work completes. Failures are only logged.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class PIMSAndMETReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public PIMSAndMETReportController(
        IServiceProvider serviceProvider,
        ILogger<PIMSAndMETReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // The scope must outlive the request, whose own scope is disposed after the response. The
        // using inside the lambda disposes this one when the job ends, whether it succeeds or
        // throws.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.PIMSAndMETReport.SearchFileService>();

                    // CancellationToken.None means a client disconnect does not cancel the search.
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
                        .GetRequiredService<Domain.PIMSAndMETReport.ReportExtractionService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // No caller awaits this task, so the log is the only record of a ProcessAll
                // failure.
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        return Accepted();
    }
}
