/*
 * Settings object with one boolean flag, IsRequiredCheckContent.
 */
namespace Brinotro.Service.CalriRiaor.Domain.ReportTraces
{
    public class ReportTraceConfigurations
    {
        public bool IsRequiredCheckContent { get; set; }
    }
}
