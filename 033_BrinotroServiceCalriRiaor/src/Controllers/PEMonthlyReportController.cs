/*
 * Exposes POST api/PEMonthlyReport/Search and POST api/PEMonthlyReport/ProcessAll, which start the
 * Domain.PEMonthlyReport SearchFileService or ReportExtractionService in the background. Both
 * reply 202 Accepted without waiting. Each job resolves its service from a dedicated DI scope,
 * disposes that scope when done, and logs any exception.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class PEMonthlyReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public PEMonthlyReportController(
        IServiceProvider serviceProvider,
        ILogger<PEMonthlyReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // A dedicated scope is created because the request's scope ends with the response, while
        // this job may run longer. The using inside the task is what releases it.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.PEMonthlyReport.SearchFileService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // With the task never awaited, errors such as an unregistered service are visible
                // only here.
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
                        .GetRequiredService<Domain.PEMonthlyReport.ReportExtractionService>();

                    // CancellationToken.None means the extraction keeps going even if the calling
                    // request is aborted.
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
