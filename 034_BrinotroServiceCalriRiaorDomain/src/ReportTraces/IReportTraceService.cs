/*
 * Contract for finding and upserting report traces by report type and message identifier, and for
 * hashing and comparing content.
 */
namespace Brinotro.Service.CalriRiaor.Domain.ReportTraces
{
    public interface IReportTraceService
    {
        Task<ReportTrace?> GetReportTraceAsync(string reportType, string messageIdentifier);

        Task UpsertReportTraceAsync(ReportTrace reportTrace);

        byte[] GenerateHashContent(object data);

        bool IsHashedMessageSame(byte[] existingMessage, byte[] newMessage);
    }
}
