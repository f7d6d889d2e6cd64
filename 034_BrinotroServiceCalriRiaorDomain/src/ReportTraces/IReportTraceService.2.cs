/*
 * Contract for saving and fetching report traces by report type and message identifier, and for
 * hashing data into bytes and comparing two such hashes.
 */
namespace Brinotro.Service.CalriRiaor.Domain.ReportTraces
{
    public interface IReportTraceService
    {
        Task UpsertReportTraceAsync(ReportTrace reportTrace);

        Task<ReportTrace> GetReportTraceAsync(string reportType, string messageIdentifier);

        byte[] GenerateHashContent(object data);

        bool IsHashedMessageSame(byte[] existingMessage, byte[] newMessage);
    }
}
