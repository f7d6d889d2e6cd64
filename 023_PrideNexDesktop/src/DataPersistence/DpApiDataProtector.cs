using System.Security.Cryptography;
using System.Text;

namespace PrideNex.Desktop.DataPersistence
{
    /// <summary>
    /// Provides an implementation of IProtectData using the built in Windows DPAPI ProtectedData methods.  
    /// This ensures data is encrypted using keys that are unique to the application and the current user logged
    /// into Windows.
    /// </summary>
    /// <remarks>
    /// Based on this answer: http://stackoverflow.com/a/10415407 on StackOverflow.  It has been slightly adapted.
    /// </remarks>
    public class DpApiDataProtector : IProtectData
    {
        private readonly byte[] entropy;

        public DpApiDataProtector()
        {
            string entropyGuid = "c3668a3c-9603-4420-9ff0-5e1941c3252a";
            byte[] entropyUtf8Bytes = Encoding.UTF8.GetBytes(entropyGuid);

            using (var sha256 = SHA256.Create())
            {
                entropy = sha256.ComputeHash(entropyUtf8Bytes);
            }

        }

        /// <summary>
        /// Protects the specified plain data.
        /// </summary>
        /// <param name="plainData">The plain data.</param>
        public byte[] Protect(byte[] plainData)
        {
            return ProtectedData.Protect(plainData, entropy, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Unprotects the specified protected data.
        /// </summary>
        /// <param name="protectedData">The protected data.</param>
        public byte[] Unprotect(byte[] protectedData)
        {
            return ProtectedData.Unprotect(protectedData, entropy, DataProtectionScope.CurrentUser);
        }
    }
}
