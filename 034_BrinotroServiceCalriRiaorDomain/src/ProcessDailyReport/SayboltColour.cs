/*
 * Maps the two Condy stream colour readings by Contains label match, at column location 12 and
 * value location 13.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport;

public class SayboltColour
{
    [Column("Condy Stream-1", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? CondyStream1 {get;set;}
    [Column("Condy Stream-2", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? CondyStream2 {get;set;}
}
