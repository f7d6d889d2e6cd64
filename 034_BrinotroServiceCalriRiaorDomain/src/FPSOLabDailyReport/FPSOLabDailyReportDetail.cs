/*
 * One dated lab entry made of a message identifier with no attribute, the Date cell, an API
 * reading object created up front and a cargo tank list that starts empty.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class FPSOLabDailyReportDetail
{

    public string MessageIdentifier { get; set; }


    [Column("Date", 1, 2, 0, StringComparingMode.Contains)]
    public string Date { get; set; }
    public FPSOCrudeAPIReading FPSOCrudeAPIReading { get; set; } = new FPSOCrudeAPIReading();

    public List<CargoTank> CargoTanks { get; set; } = new List<CargoTank>();

}
