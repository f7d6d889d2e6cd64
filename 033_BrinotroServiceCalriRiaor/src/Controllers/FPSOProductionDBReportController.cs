/*
 * Exposes POST api/FPSOProductionDBReport/Search and POST api/FPSOProductionDBReport/ProcessAll as
 * fire-and-forget triggers. Each request creates a DI scope, hands it to a Task.Run job that runs
 * the Domain.FPSOProductionDBReport SearchFileService or ReportExtractionService, and returns 202
 * Accepted before that job finishes. Errors are logged and never reach the caller.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class FPSOProductionDBReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public FPSOProductionDBReportController(
        IServiceProvider serviceProvider,
        ILogger<FPSOProductionDBReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // A fresh scope is required because the request's own scope is disposed after the
        // response, while the background job still uses its services. The using below releases
        // this scope when the job ends.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.FPSOProductionDBReport.SearchFileService>();

                    // CancellationToken.None keeps the job running even if the client disconnects.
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
                        .GetRequiredService<Domain.FPSOProductionDBReport.ReportExtractionService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // The task is not awaited, so this catch is the only place a ProcessAll failure is
                // recorded.
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        return Accepted();
    }
}
