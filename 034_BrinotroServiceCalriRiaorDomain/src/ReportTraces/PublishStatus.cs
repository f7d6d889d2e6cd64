/*
 * Publishing states numbered in order from 0; Pending is the default value.
 */
namespace Brinotro.Service.CalriRiaor.Domain.ReportTraces
{
    public enum PublishStatus
    {
        Pending,

        Processing,

        Failed,

        Completed
    }
}
