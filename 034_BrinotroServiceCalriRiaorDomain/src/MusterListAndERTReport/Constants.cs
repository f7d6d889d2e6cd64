/*
 * Holds the captions of a muster list report, written exactly as displayed.
 */
namespace Brinotro.Service.CalriRiaor.Domain.MusterListAndERTReport
{
    public static class Constants
    {
        public const string MusterList = "MusterList";

        public const string JXNippon = "JX Nippon";

        public const string CateringBCSB = "Catering BCSB";

        public const string ContractorsAndVendors = "Contractors / Vendors";

        /// <summary>
        /// The value has two spaces between "LQ" and "personnel", so an exact match needs both
        /// spaces.
        /// </summary>
        public const string LOPersonnelNumber = "No. of LQ  personnel";

        public const string ALQNumber = "No. of ALQ";

        public const string TotalHIPPOB = "TOTAL HIP POB";
    }
}
