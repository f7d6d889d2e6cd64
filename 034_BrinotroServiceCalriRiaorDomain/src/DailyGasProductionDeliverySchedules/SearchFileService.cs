/*
 * Binds the shared search-file logic to the delivery schedule settings, reading
 * configurations.Value once at construction and passing it with the unit of work and logger to
 * SearchFileServiceBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

public class SearchFileService(
    IUnitOfWork unitOfWork,
    ILogger<SearchFileService> logger,
    IOptions<DailyGasProductionDeliveryScheduleConfigurations> configurations)
    : SearchFileServiceBase(unitOfWork, logger, configurations.Value);
