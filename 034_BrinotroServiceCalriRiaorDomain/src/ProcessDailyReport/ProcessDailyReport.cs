/*
 * Groups a report's file path, date and identifier with two nested reading sets. The nested sets
 * are created up front, so they are not null by default.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport;

public class ProcessDailyReport
{
    public string? FilePath {get;set;}
    /// <summary>
    /// Unlike the nested readings at locations 12 and 13, the date is found at column location 8
    /// and value location 11.
    /// </summary>
    [Column("Date", columnLocation: 8, valueLocation: 11, stringComparingMode: StringComparingMode.Contains)]
    public string? Date {get;set;}
    public string? MessageIdentifier {get;set;}
    public SayboltColour SayboltColour {get;set;} = new SayboltColour();
    public CoolingMediumSampling CoolingMediumSampling {get;set;} = new CoolingMediumSampling();
}
