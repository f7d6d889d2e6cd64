/*
 * Decrypts a license key built into this assembly and hands it to Spire.License.LicenseProvider,
 * remembering whether that worked. CheckLicense runs VerifyLicense at most once: its result is
 * cached in licenseValid until that field is reset. ApplyLicenseKey builds the encrypted text from
 * FragmentStore and decrypts it with DES. The DES key and IV come from the SHA-1 hash of the
 * assembly's public key, so the key only decrypts correctly in an assembly signed with the
 * matching key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

internal class LicenseManager
{
    [System.Runtime.CompilerServices.SpecialName]
    public static string GetLicenseKey()
    {
        return licenseKey;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static void SetLicenseKey(string Value)
    {
        licenseKey = Value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static string GetLicenseOwner()
    {
        return licenseOwner;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static void SetLicenseOwner(string Value)
    {
        licenseOwner = Value;
    }
    /// <summary>
    /// The first call triggers verification; later calls return the cached result without redoing
    /// the work.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static bool CheckLicense()
    {
        if (!licenseValid.HasValue)
        {
            VerifyLicense();
        }
        if (!licenseValid.HasValue)
        {
            return false;
        }
        return licenseValid.Value;
    }
    /// <summary>
    /// Any exception in decoding, decrypting or applying the key is turned into a cached false, so
    /// callers never see it.
    /// </summary>
    internal static void VerifyLicense()
    {
        try
        {
            ApplyLicenseKey();
        }
        catch (Exception)
        {
            licenseValid = false;
        }
    }
    private static void ApplyLicenseKey()
    {
        // The SHA-1 hash is 20 bytes, so bytes 2 to 9 make the DES key and bytes 10 to 17 make the
        // IV, and both copies stay in range.
        byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
        using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
        {
            publicKey = sha1.ComputeHash(publicKey);
        }
        string keyText = GetEncryptedKey();
        byte[] keyBytes = Convert.FromBase64String(keyText);
        GetLicenseKey();
        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            byte[] desKey = new byte[8];
            byte[] desIV = new byte[8];
            Array.Copy(publicKey, 2, desKey, 0, 8);
            Array.Copy(publicKey, 10, desIV, 0, 8);
            des.Key = desKey;
            des.IV = desIV;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(keyBytes, 0, keyBytes.Length);
                }
                keyBytes = memoryStream.ToArray();
            }
            // The decrypted bytes are Base64-encoded again, and that encoded text is what the
            // license provider receives.
            keyText = Convert.ToBase64String(keyBytes);
            licenseValid = true;
        }
        Spire.License.LicenseProvider.SetLicenseKey(keyText);
    }
    private static string GetEncryptedKey()
    {
        int num = 0;
        // The FragmentStore instance is the only format argument, so its ToString supplies
        // whatever the format string inserts.
        return string.Format(Module.a("", num), (object)new LicenseManager.FragmentStore());
    }
    private static string licenseKey = null;
    private static string licenseOwner = null;
    /// <summary>
    /// Null means not yet checked; true or false is the cached outcome.
    /// </summary>
    private static bool? licenseValid = null;
    private class FragmentStore
    {
        /// <summary>
        /// Each fragment is one digit d, then d digits giving a list position, then the text. For
        /// example, "12xy" inserts "xy" at index 2. A position larger than the list's current count
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public override string ToString()
        {
            List<string> list = new List<string>();
            FieldInfo[] fields = GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
            // Fields are visited from last to first, so each fragment's position must already be
            // valid at the moment it is inserted.
            for (int i = fields.Length - 1; i >= 0; i--)
            {
                FieldInfo fieldInfo = fields[i];
                if (fieldInfo.FieldType != typeof(byte[]))
                {
                    continue;
                }
                object value = fieldInfo.GetValue(null);
                if (value == null || !(value is byte[]))
                {
                    continue;
                }
                byte[] bytes = fieldInfo.GetValue(null) as byte[];
                string fragment = Encoding.ASCII.GetString(bytes);
                int digits = Convert.ToInt32(fragment.Substring(0, 1));
                int position = Convert.ToInt32(fragment.Substring(1, digits));
                string item = fragment.Substring(digits + 1);
                list.Insert(position, item);
            }
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string part in list)
            {
                stringBuilder.Append(part);
            }
            return stringBuilder.ToString();
        }
        private static byte[] keyFragment;
        static FragmentStore()
        {
            keyFragment = Encoding.ASCII.GetBytes("10ENCRYPTED_LICENSE_KEY_PLACEHOLDER");
        }
    }
}
