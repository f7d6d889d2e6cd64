/*
 * Exposes POST api/HIPLabReport/Search and POST api/HIPLabReport/ProcessAll, each of which starts
 * a background job and returns 202 Accepted without waiting. Search runs the Domain.HIPLabReports
 * SearchFileService, and ProcessAll runs ReportExtractionServiceGoogle, each resolved in a new DI
 * scope that the job disposes itself.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class HIPLabReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public HIPLabReportController(
        IServiceProvider serviceProvider,
        ILogger<HIPLabReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // The scope is made here, not taken from the request, because the request scope is
        // disposed once Accepted is returned. The using inside the task disposes this one when the
        // job finishes or throws.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.HIPLabReports.SearchFileService>();

                    // CancellationToken.None means an aborted request does not cancel the search.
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
                        .GetRequiredService<Domain.HIPLabReports.ReportExtractionServiceGoogle>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Failures here, including an unregistered ReportExtractionServiceGoogle, are only
                // logged because no one awaits the task.
                _logger.LogError(ex, "ProcessAll error.");
            }
        });

        return Accepted();
    }
}
