/*
 * Holds the same names and values as the PIMSAndMETReport constants in a separate class: section
 * headings, stream and station labels, measured quantities and metering system titles. The two
 * copies are independent, so an edit here does not carry over.
 */
namespace Brinotro.Service.CalriRiaor.Domain.RawWellTestReport
{
    public static class Constants
    {
        public const string PIMSAndMet = "PIMS & MET";

        public const string ExportTrunklinePressure = "EXPORT TRUNKLINE PRESSURE";

        public const string DieselTank = "DIESEL TANK";

        public const string Pressure = "Pressure";

        public const string Level = "Level";

        public const string LTR = "LTR";

        public const string Station = "Station"; 

        public const string Stream1 = "Stream 1";

        public const string Stream2 = "Stream 2";

        public const string Stream3 = "Stream 3";

        public const string Gas = "Gas Export Metering System";

        public const string Condensate = "Condensate Export Metering System";

        public const string HelangProduction = "HELANG PRODUCTION";

        public const string DailyTotal = "Daily Totals";
    }
}
