using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;

namespace Brinotro.Service.CalriRiaor.Domain.LogFiles;

/// <summary>
/// Represents a service that extracts report from Excel.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReportExtractionService"/> class.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="processDataFileBackgroundServiceConfigurations"></param>
    /// <param name="unitOfWork"></param>
    /// <param name="configurations"></param>
    /// <param name="workspaceService"></param>
    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<LogFileConfigurations> configurations,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, configurations.Value, workspaceService)
    {
    }

    /// <inheritdoc />
    protected override Task<string?> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        // This type publishes nothing; returning null reports every file as handled without
        // reading the stream.
        return Task.FromResult((string?)null);
    }
}
