/*
 * Exposes POST api/FPSODailyReport/Search and POST api/FPSODailyReport/ProcessAll, and each one
 * starts a background job and answers 202 Accepted without waiting for it. Search runs the
 * Domain.FPSOHelangDailyReport SearchFileService, and ProcessAll runs its ReportExtractionService,
 * each in a fresh DI scope. Failures are only logged.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class FPSODailyReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public FPSODailyReportController(
        IServiceProvider serviceProvider,
        ILogger<FPSODailyReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // A new scope is needed because the request scope is disposed once the response is sent,
        // while the job may still be running. The using inside the task disposes this scope when
        // the job ends or throws.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.FPSOHelangDailyReport.SearchFileService>();

                    // Passing CancellationToken.None means that aborting the HTTP request does not
                    // stop the job.
                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // The task is never awaited, so this log is the only place a failure shows up.
                // That includes GetRequiredService throwing when the type is not registered.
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
                        .GetRequiredService<Domain.FPSOHelangDailyReport.ReportExtractionService>();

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
