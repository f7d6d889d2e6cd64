/*
 * Exposes POST api/MusterListAndERTReport/Search and POST api/MusterListAndERTReport/ProcessAll.
 * Each request opens a DI scope, starts a Task.Run job that runs the Domain.MusterListAndERTReport
 * SearchFileService or ReportExtractionService, and returns 202 Accepted before the job ends.
 * Exceptions are caught and logged inside the job.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class MusterListAndERTReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public MusterListAndERTReportController(
        IServiceProvider serviceProvider,
        ILogger<MusterListAndERTReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // The request scope is disposed after the response, so the job needs a scope of its own.
        // The using below disposes it once ExecuteAsync returns or throws.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.MusterListAndERTReport.SearchFileService>();

                    // CancellationToken.None means a client abort does not stop the search.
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
                        .GetRequiredService<Domain.MusterListAndERTReport.ReportExtractionService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Unobserved task: a failure, including a missing service registration, appears
                // only in this log.
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        // The client learns only that the job started, not whether it succeeded.
        return Accepted();
    }
}
