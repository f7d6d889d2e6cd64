/*
 * Holds two captions of a daily process report, spaced as displayed.
 */
namespace Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport
{
    public static class Constants
    {
        public const string CoolingMediumSampling = "Cooling Medium Sampling";

        public const string SayboltColor = "Saybolt Color";
    }
}
