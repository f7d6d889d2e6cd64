/*
 * Highlight, volume impact and downtime category text for one entry. PDAndRemarks and
 * UPDAndRemarks each hold three of these, so a label change here affects all six.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class PDAndRemarksComponent
    {

        [Column("Highlight", 2, 5)]
        public string Highlight { get; set; }

        [Column("Volume Impact", 2, 5)]
        public string VolumeImpact { get; set; }

        [Column("Downtime Category", 2, 5)]
        public string DowntimeCategory { get; set; }
    }
}
