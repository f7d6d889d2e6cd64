/*
 * Adds no behaviour of its own to SearchFileServiceBase. It only binds the PIMS and MET report
 * configuration, together with the unit of work and a typed logger.
 */
using Brinotro.Core.Domain;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.PIMSAndMETReport;

public class SearchFileService : SearchFileServiceBase
{
    /// <summary>
    /// The options Value is read once here, so the base class receives a single configuration
    /// object.
    /// </summary>
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<PIMSAndMETReportConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
