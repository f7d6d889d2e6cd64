/*
 * Groups three PDAndRemarksComponent entries, for crude, gas and flare and vent, each created
 * empty; UPDAndRemarks has the same shape.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class PDAndRemarks
    {
        public PDAndRemarksComponent Crude { get; set; } = new PDAndRemarksComponent();

        public PDAndRemarksComponent Gas { get; set; } = new PDAndRemarksComponent();

        public PDAndRemarksComponent FlareAndVent { get; set; } = new PDAndRemarksComponent();
    }
}
