/*
 * Registers one search service type and one report extraction type as scoped under their concrete
 * classes, which is how the controllers resolve them. It also adds a hosted background service
 * generic over each type. The method returns the collection so calls can be chained.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.Extensions.DependencyInjection;

namespace Brinotro.Service.CalriRiaor.Extensions;
public static class CalriRiaorExtensions
{
    public static IServiceCollection AddCalriRiaionService<SearchFileServiceType,
        ReportExtractionServiceType>(this IServiceCollection services)
        where SearchFileServiceType : class, ISearchFileService
        where ReportExtractionServiceType : class, IReportExtractionService
    {
        services.AddScoped<SearchFileServiceType>();
        services.AddHostedService<SearchFileBackgroundService<SearchFileServiceType>>();

        services.AddScoped<ReportExtractionServiceType>();
        services.AddHostedService<ProcessDataFileBackgroundService<ReportExtractionServiceType>>();

        return services;
    }
}
