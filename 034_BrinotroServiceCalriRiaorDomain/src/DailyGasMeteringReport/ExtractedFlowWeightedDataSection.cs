/*
 * Groups the flow-weighted data of a report: two full ExtractedFlowWeightedData snapshots, one for
 * the current day and one for the previous day, plus daily average, minimum, maximum and C1C4Rate
 * rows. Each row has a Unit, three stream values and a Station value, all kept as unparsed
 * strings.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class ExtractedFlowWeightedDataSection
    {
        /// <summary>
        /// Both snapshots are created on construction, so their fields can be assigned at once;
        /// they are separate instances, so writing to one leaves the other unchanged.
        /// </summary>
        public ExtractedFlowWeightedData CurrentDay { get; set; } = new ExtractedFlowWeightedData();
        public ExtractedFlowWeightedData PreviousDay { get; set; } = new ExtractedFlowWeightedData();

        /// <summary>
        /// These rows belong to the section as a whole rather than to either day, and each keeps
        /// its own Unit, so average, minimum and maximum can carry different unit strings.
        /// </summary>
        public string DailyAverageUnit
        {
            get;
            set;
        }

        public string DailyAverageStream1
        {
            get;
            set;
        }

        public string DailyAverageStream2
        {
            get;
            set;
        }

        public string DailyAverageStream3
        {
            get;
            set;
        }

        public string DailyAverageStation
        {
            get;
            set;
        }

        public string DailyMinimumUnit
        {
            get;
            set;
        }

        public string DailyMinimumStream1
        {
            get;
            set;
        }

        public string DailyMinimumStream2
        {
            get;
            set;
        }

        public string DailyMinimumStream3
        {
            get;
            set;
        }

        public string DailyMinimumStation
        {
            get;
            set;
        }

        public string DailyMaximumUnit
        {
            get;
            set;
        }

        public string DailyMaximumStream1
        {
            get;
            set;
        }

        public string DailyMaximumStream2
        {
            get;
            set;
        }

        public string DailyMaximumStream3
        {
            get;
            set;
        }

        public string DailyMaximumStation
        {
            get;
            set;
        }

        /// <summary>
        /// C1C4Rate uses the same five-field layout as the daily statistics rows above.
        /// </summary>
        public string C1C4RateUnit
        {
            get;
            set;
        }

        public string C1C4RateStream1
        {
            get;
            set;
        }

        public string C1C4RateStream2
        {
            get;
            set;
        }

        public string C1C4RateStream3
        {
            get;
            set;
        }

        public string C1C4RateStation
        {
            get;
            set;
        }
    }
}
