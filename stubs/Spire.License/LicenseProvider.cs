// Stand-in for the maker's licence component (LicenseProvider); it always answers unlicensed:
// no key, file or setting grants a licence, so the callers' evaluation paths run.
using System;
using System.ComponentModel;

namespace Spire.License
{
    public class LicenseProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>Accepts a key and grants nothing: the stand-in holds no valid key.</summary>
        public static void SetLicenseKey(string key)
        {
        }

        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return GetLicense(type, instance, allowExceptions);
        }

        /// <summary>Never finds a licence: null, or a LicenseException when the caller allows one.</summary>
        public LicenseInfo GetLicense(Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
            {
                throw new LicenseException(type);
            }
            return null;
        }
    }
}
