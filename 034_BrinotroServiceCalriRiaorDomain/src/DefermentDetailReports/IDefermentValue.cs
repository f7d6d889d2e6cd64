/*
 * Describes a deferment record's capacities, losses and period. Every member is a string,
 * including the capacity, loss, month, year and day figures, so any arithmetic needs parsing
 * first.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports
{
    public interface IDefermentValue
    {
        string HLCapacity { get; set; }

        string LYCapacity { get; set; }

        string BUCapacity { get; set; }

        string MonthlyLoss_MMscfd { get; set; }

        string HL_Loss_MMscfd { get; set; }

        string LY_Loss_MMscfd { get; set; }

        string BU_Loss_MMscfd { get; set; }

        string Month { get; set; }

        string Year { get; set; }

        string DurationDay { get; set; }

        string TotalDay { get; set; }
    }
}
