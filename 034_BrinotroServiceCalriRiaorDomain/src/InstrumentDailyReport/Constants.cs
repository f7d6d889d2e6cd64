/*
 * Holds the captions of an instrument daily report, including two visit wordings, LWPVisit and
 * VisitLayang, and sample volume captions whose "(ml)" unit is part of the text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.InstrumentDailyReport
{
    public static class Constants
    {
        public const string SamplingResult = "Sampling result";

        public const string LWPVisit = "LWP VISIT";

        public const string VisitLayang = "Visit Layang (LWP)";

        public const string LWP = "LWP";

        public const string DCS = "DCS";

        public const string FGS = "FGS";

        public const string ASD = "ASD";

        public const string Communication = "Communication";

        public const string GasContent = "Gas Content (ml)";

        public const string CondyContent = "Condy Content (ml)";
    }
}
