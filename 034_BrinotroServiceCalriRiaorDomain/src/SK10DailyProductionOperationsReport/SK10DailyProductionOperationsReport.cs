/*
 * Holds a daily production operations report's date, file path and injury-free value, all as text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.SK10DailyProductionOperationsReport;

public class SK10DailyProductionOperationsReport
{

    public string Date { get; set; }

    public string FilePath { get; set; }

    public string LossTimeInjuryFree { get; set; }

}
