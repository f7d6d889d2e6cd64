/*
 * Holds the heading text of a daily report's sections exactly as written, including numbering such
 * as "2." and capital letters, so any exact comparison with them needs that text character for
 * character.
 */
namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport
{
    public static class Constants
    {
        public const string HSE = "HEALTH, SAFETY & ENVIRONMENT";

        public const string ProductionSection = "2. PRODUCTION SECTION";

        public const string ProductionFigures = "PRODUCTION FIGURES";

        public const string MaintenanceSection = "3. MAINTENANCE SECTION";

        public const string MarineSection = "4. MARINE SECTION";

        public const string LiftingOperation = "LIFTING OPERATION";

        public const string LiftingNo = "LIFTING NO";

        public const string Logistic = "LOGISTIC";
    }
}
