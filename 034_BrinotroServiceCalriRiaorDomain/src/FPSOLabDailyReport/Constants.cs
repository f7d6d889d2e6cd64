/*
 * Holds the sample-point captions of a daily lab report; PWFromMPSepForSalinity2 is a second,
 * longer wording of the salinity sample caption.
 */
namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport
{
    public static class Constants
    {
        public const string CargoTanksSample = "Cargo Tanks Sample";

        public const string InletSep = "Inlet Sep";

        public const string PWFromMPSepForSalinity = "PW from MP Sep for salinity";

        public const string PWFromMPSepForSalinity2 = "Salinity - PW from MP Sep and Cooling Water";
    }
}
