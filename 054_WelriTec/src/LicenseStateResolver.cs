/*
 * Maps a License to a LicenseState: only a valid ProductLicense whose own state is Licensed counts
 * as Licensed, and every other input, null included, gives Unlicensed.
 */
using System.ComponentModel;


internal class LicenseStateResolver
{
    /// <summary>
    /// 获取产品授权状态
    /// </summary>
    internal static LicenseState GetLicenseState(License license_0)
    {
        // The exact-type comparison rejects subclasses of ProductLicense as well as other License
        // types.
        if (license_0 != null && !(license_0.GetType() != typeof(ProductLicense)) && !((LicenseData)(ProductLicense)(object)license_0).IsInvalid())
        {
            if (((ProductLicense)(object)license_0).GetState() != LicenseState.Licensed)
                return LicenseState.Unlicensed;
            return LicenseState.Licensed;
        }
        return LicenseState.Unlicensed;
    }

    internal static string StatusText = string.Empty;
    internal static string DetailText = string.Empty;
}
