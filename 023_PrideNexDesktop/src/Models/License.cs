using System;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;

namespace PrideNex.Desktop.Models
{
    internal static class PublicKeyInfo
    {
        private static readonly string publicKeyValue = "<RSAKeyValue><Modulus>wNT9w+9H3H905d/yaVN0W5IyFloRlCn9VCF5ZdA8iX5vqxhL9zw+fZB/rpbJc3tdj0LPskbALzVRcEX/0/gnYMWhqu1zRUijgJLKUI4hxgkGGMdDkKYfzcylFkZfZi6XofoaTvI7aU+/V8RP0iI6XKV16uzijJlCBwMJ9bataCSOc7d5qKky+CU2bCGSncEptba6Gtk6EMbEATJZXVmkTMEVdNcuWV4gMSTWcDTebC67bPBZnT9pZ9kI076lxXGICsESAG76EAsCKULQYrgewAHpqyCqsoi6byTIHobBceh4g0EclXE8Qy4Y6C7HAT56X4Qp20+GOulkyNZZVW6Yo0KSnLBHtp4aHrqX1YDDX6qaJ5j4mUiOaerO31O6rhywMaYsvNdwGMsAg+FKvtI4Pyt1jZIr2k2jYde5WFn+727S1MEQ7UkRs8vDkfZDpbcQwuC8+o+HLtHgAqchFvLP/5UvVXWQgisYMlmxdgPxbU41r/cxPYdGvLYFMepeu1c95FRLePnW5iBNiz5+jDA3E0pyHUVkpFYIaOOFYSpMKhkXFrCMjopZenRtOKzLlsMFrZaL16Es9Bcy49KFHY8Zbt1ttjyk17kJShcUiEJV9/EeeDd3442OA8uCMnhhftPuvbSjE5m9Hothd7rSyRLeImBTbvhQ31nl11aESeKyVE0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public static RSACryptoServiceProvider GetKey()
        {
            var key = new RSACryptoServiceProvider();
            key.FromXmlString(publicKeyValue);
            return key;
        }
    }

    public class License : IEquatable<License>
    {
        public License()
        {
            GenerationTime = DateTime.UtcNow;
            Type = "Subscription";
            Version = "(Subscription)";
        }
        /// <summary>
        /// User of the license.
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Serial number of the license.
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// The product ID for the license.
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// The name of the product.
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// The Version/release of the product this license works for.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The type of license this is.
        /// </summary>
        public string Type { get; set; }

        public string Size { get; set; }

        /// <summary>
        /// When this license was generated.
        /// </summary>
        public DateTime GenerationTime { get; set; }

        public string PublicKey { get; set; }
        public string ProductSignature { get; set; }
        public string SawtoothSignature { get; set; }
        public DateTime Expiration { get; set; }

        /// <summary>
        /// Gets a JSON representation of the license.  This should be kept the same as how the original JSON was
        /// generated.
        /// </summary>
        public string ToJson()
        {
            // maintain the same order as was given in the license
            License newLicense = (License)MemberwiseClone();
            newLicense.PublicKey = null;
            newLicense.ProductSignature = null;
            newLicense.SawtoothSignature = null;

            return JsonConvert.SerializeObject(newLicense, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            });
        }

        public LicenseVerificationInfo Verify()
        {
            var result = new LicenseVerificationInfo();
            try
            {
                System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - Begin verify {ProductID}.");
                // This is the K001 public key, the issuer's key we use to verify the license
                // was signed by the issuer.
                using (var rsaSignatureKey = PublicKeyInfo.GetKey())
                using (var rsaProductKey = new RSACryptoServiceProvider())
                {
                    System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - Got RSA. rsaSignatureKey algorithms = Key Exchange: {rsaSignatureKey.KeyExchangeAlgorithm} - Signature: {rsaSignatureKey.SignatureAlgorithm}." +
                        $" rsaProductKey = Key Exchange: {rsaProductKey.KeyExchangeAlgorithm} - Signature: {rsaProductKey.SignatureAlgorithm}.");

                    rsaProductKey.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(PublicKey)));
                    System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - populated RSA FromXml.");
                    byte[] productSignedBytes = Convert.FromBase64String(ProductSignature);
                    byte[] sawtoothSignedBytes = Convert.FromBase64String(SawtoothSignature);

                    using (var sha1 = SHA1.Create())
                    {
                        byte[] productSignedHash = sha1.ComputeHash(productSignedBytes);

                        System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - Hashed product signature.");

                        // Verify the product signature was signed by the K001 public key
                        if (rsaSignatureKey.VerifyHash(productSignedHash, null, sawtoothSignedBytes))
                        {
                            System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - verified productSignedHash with RSA.");

                            // ok, the product signature was vetted to be from the original issuer of the license.

                            // This is what the entire License looks like when serialized to json before signing.
                            string licenseJsonValue = this.ToJson();

                            var licenseBytes = Encoding.UTF8.GetBytes(licenseJsonValue);
                            var licenseHashBytes = sha1.ComputeHash(licenseBytes);

                            System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - Hashed license bytes.");

                            result.IsValid = rsaProductKey.VerifyHash(licenseHashBytes, null, productSignedBytes);
                            System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - verified licenseHashBytes with RSA. Result = {result.IsValid}.");
                        }
                    }
                }
                System.Diagnostics.Trace.WriteLine($"{DateTime.Now} - End verify {ProductID}.");
            }
            catch(Exception ex)
            {
                result.IsError = true;
                result.IsValid = false;
                result.Error = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Indicates whether the current License is the same as the other (based on JSON being identical).
        /// </summary>
        public bool Equals(License other)
        {
            string licenseJson = ToJson();
            string otherLicenseJson = other.ToJson();
            return string.Compare(licenseJson, otherLicenseJson, false) == 0;
        }
    }
}
