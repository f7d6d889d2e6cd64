/*
 * Pairs a file path with its detail rows, starting with an empty list rather than null.
 */
namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class SOSDailyOperationReport
    {
        public string? FilePath { get; set; }
        public ICollection<SOSDailyOperationReportDetail> SOSDailyOperationReportDetails { get; set; } = new List<SOSDailyOperationReportDetail>();
    }
}
