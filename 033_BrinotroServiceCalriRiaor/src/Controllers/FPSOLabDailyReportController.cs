/*
 * Exposes POST api/FPSOLabDailyReport/Search and POST api/FPSOLabDailyReport/ProcessAll, which
 * start the Domain.FPSOLabDailyReport SearchFileService or ReportExtractionService on a background
 * task. Both answer 202 Accepted straight away. Each job resolves its service from its own DI
 * scope and logs any failure instead of returning it.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Brinotro.Service.CalriRiaor.Controllers;

public class FPSOLabDailyReportController : ODataControllerBase
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public FPSOLabDailyReportController(
        IServiceProvider serviceProvider,
        ILogger<FPSOLabDailyReportController> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    [HttpPost("Search")]
    [ProducesResponseType(typeof(void), StatusCodes.Status202Accepted)]
    public IActionResult Search()
    {
        // The scope is created outside the request's lifetime so that the service outlives the
        // request. The using inside the lambda then owns it and disposes it whether ExecuteAsync
        // completes or throws.
        var scope = _serviceProvider.CreateScope();

        Task.Run(async () =>
        {
            try
            {
                using (scope)
                {
                    ISearchFileService svc = scope.ServiceProvider
                        .GetRequiredService<Domain.FPSOLabDailyReport.SearchFileService>();

                    await svc.ExecuteAsync(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                // Nothing awaits the task, so an exception here, such as a missing registration,
                // is seen only in this log.
                _logger.LogError(ex, "Search error.");
            }
        });

        // 202 only says that the job was queued; the client gets no result and no completion
        // signal.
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
                        .GetRequiredService<Domain.FPSOLabDailyReport.ReportExtractionService>();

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
