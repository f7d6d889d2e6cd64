using System.Security.Cryptography;

using Thinktecture.IdentityModel.Client;

namespace PrideNex
{
    /// <summary>
    /// Provides a mechanism for generating arbitrary length nonces.
    /// </summary>
    public static class NonceGenerator
    {
        /// <summary>
        /// Generates a cryptographically strong nonce.
        /// </summary>
        /// <param name="numberOfBytes">The number of random bytes to include in the nonce.</param>
        public static string Generate(int numberOfBytes = 36)
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                byte[] bytes = new byte[numberOfBytes];
                rng.GetBytes(bytes);

                return Base64Url.Encode(bytes);
            }
        }
    }
}
