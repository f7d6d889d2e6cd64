/*
 * Starts a file search or a report extraction in the background and replies 202 Accepted at once.
 * ProcessAll here resolves ReportExtractionServiceExcel rather than ReportExtractionService. Each
 * job runs in its own scope, and its errors are only logged.
 */
using Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Routing.Controllers;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class DailyGasMeteringReportController : ODataControllerBase
{
    /// <summary>
    /// Used to open a new scope per job, so the job's services outlive the request scope.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;
    public DailyGasMeteringReportController(IServiceProvider serviceProvider,
        ILogger<DailyGasMeteringReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }
    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // The scope belongs to the job from this point. The using block disposes it once
        // ExecuteAsync completes or throws.
        var scope = _serviceProvider.CreateScope();
        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    // Looked up by concrete class, which matches how AddCalriRiaionService
                    // registers it. A missing registration throws here and ends up in the log.
                    ISearchFileService fileService = scope.ServiceProvider.GetRequiredService<SearchFileService>();
                    await fileService.ExecuteAsync(CancellationToken.None);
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
                    // Uses the Excel variant of the extraction service. That class must be
                    // registered under its own type for this lookup to succeed.
                    IReportExtractionService fileService = scope.ServiceProvider.GetRequiredService<ReportExtractionServiceExcel>();
                    await fileService.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ProcessAll error.");
            }
        });
        // The job is not awaited, so this response says nothing about whether it succeeded.
        return Accepted();
    }

}
