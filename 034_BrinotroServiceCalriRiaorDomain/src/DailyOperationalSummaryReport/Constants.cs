/*
 * Holds the section and field captions of a daily operational summary report, written as display
 * text with spaces and slashes, such as "Flare/Vent" and "UPD/Remarks".
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public static class Constants
    {
        public const string HSE = "Health, Safety and Environment";

        public const string FlareAndVent = "Flare/Vent";

        public const string Production = "Production";

        public const string InjectionAndLift = "Injection and Lift";

        public const string DailyActivites = "Daily Activities";

        public const string POB = "POB";

        public const string Logistics = "Logistics";

        public const string Crude = "Crude";

        public const string Gas = "Gas";

        public const string Condensate = "Condensate";

        public const string Vessel = "Vessel";

        public const string UPDAndRemarks = "UPD/Remarks";

        public const string PDAndRemarks = "PD/Remarks";

        public const string Utilities = "Utilities";

        /// <summary>
        /// The values keep their spaces and capitals exactly as written, so "No of Flights" does
        /// not equal "No. of Flights" in an exact comparison.
        /// </summary>
        public const string NoOfFlights = "No of Flights";

        public const string ContactPerson = "Contact Person";
    }
}
