using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.LogFiles;

/// <summary>
/// Represents a service that searching files to process from specified path.
/// </summary>
public class SearchFileService : SearchFileServiceBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SearchFileService"/> class.
    /// </summary>
    /// <param name="unitOfWork"></param>
    /// <param name="logger"></param>
    /// <param name="configurations"></param>
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<LogFileConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
