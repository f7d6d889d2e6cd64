/*
 * Holds the same three PDAndRemarksComponent entries as PDAndRemarks, for crude, gas and flare and
 * vent, each created empty, but as a separate type.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class UPDAndRemarks
    {
        public PDAndRemarksComponent Crude { get; set; } = new PDAndRemarksComponent();

        public PDAndRemarksComponent Gas { get; set; } = new PDAndRemarksComponent();

        public PDAndRemarksComponent FlareAndVent { get; set; } = new PDAndRemarksComponent();
    }
}
