/*
 * Stores and checks a name and key pair in the current user's registry. An entry is text shifted
 * by a fixed character offset, holding the name and key joined by the marker "@%&". IsValidEntry
 * shifts the entry back, splits it at the marker and passes both halves to CheckKey. CheckKey
 * decrypts the key with Rijndael in CBC mode, using a key derived by PasswordDeriveBytes, and
 * accepts only when the plaintext equals the name. SetRegistryValue stores the pair only after
 * CheckKey accepts it, and ReadRegistryValue rebuilds a shifted entry from the stored values. Each
 * public method swallows exceptions, so callers see false, an empty string or no change.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.IO;

abstract class RegistryHelper
{
    internal static bool initialized = true;
    internal static string registryRoot = string.Empty;
    internal static string registryPrefix = string.Empty;

    public static bool IsValidEntry(string registeredValue)
    {
        string str = "";
        string regkey = "";
        int num1 = -1;

        try
        {
            if (registeredValue != null)
            {
                // Stored text is shifted up by 8 per character, so shifting back by 8 restores it:
                // 'I' (73) becomes 'A' (65).
                string entry = ShiftTextBack(registeredValue);
                num1 = entry.IndexOf("@%&");
                // Without the marker, IndexOf returns -1 and the entry is rejected. The name is
                // the text before the first marker and the key is everything after its three
                // characters, so "bob@%&XYZ" gives "bob" and "XYZ".
                if (entry.Length > 0 && num1 >= 0)
                {
                    regkey = entry.Substring(0, num1);
                    str = entry.Substring(num1 + 3);

                    return CheckKey(regkey, str);
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    public static void SetRegistryValue(string userName, string regKey)
    {
        RegistryKey key = null;

        try
        {
            // The pair is validated first, so an invalid pair never reaches the registry.
            if (CheckKey(userName, regKey))
            {
                // CreateSubKey opens the subkey under HKEY_CURRENT_USER if it exists and creates
                // it otherwise.
                key = Registry.CurrentUser.CreateSubKey("Software\\Meltelin");
                if (key != null)
                {
                    // The pair is written only when the key and the name are both nonempty,
                    // otherwise the registry is left unchanged.
                    if (regKey.Length > 0)
                    {
                        if (userName.Length > 0)
                        {
                            key.SetValue("321Syntax", regKey);
                            key.SetValue("321SSS", userName);
                        }
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    public static string GetNameFromEntry(string registeredValue)
    {
        string str = null;

        int num1 = -1;

        try
        {
            // Null input throws inside ShiftTextBack, and the catch returns an empty string.
            string regkey = ShiftTextBack(registeredValue);
            num1 = regkey.IndexOf("@%&");

            if (regkey.Length <= 0 || num1 < 0)
                return string.Empty;

            str = regkey.Substring(0, num1);
            return str;
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
    }

    public static string ReadRegistryValue(RegistryKey key, string flag)
    {
        string registeredValue = "";
        string userName = "";
        RegistryKey subKey;
        try
        {
            subKey = Registry.CurrentUser.OpenSubKey("Software\\Meltelin");
            if (subKey == null)
            {
                return string.Empty;
            }

            // A missing value makes GetValue return null, so ToString throws and the catch returns
            // an empty string.
            registeredValue = subKey.GetValue("321Syntax").ToString();

            userName = subKey.GetValue("321SSS").ToString();

            // The marker is shifted along with the name and key, and IsValidEntry's shift back
            // restores it, with the name first as that method expects.
            return UnshiftText(userName + "@%&" + registeredValue);
        }
        catch (System.Exception)
        {
        }

        return string.Empty;
    }

    internal static string DecryptString(string cryptoText, string password, string salt, string hashAlgorithm, int iterations, string initialVector, int keySize)
    {
        byte[] buffer1 = Encoding.ASCII.GetBytes(initialVector);
        byte[] buffer2 = Encoding.ASCII.GetBytes(salt);
        byte[] buffer3 = Convert.FromBase64String(cryptoText);
        // Password and salt are stretched with the named hash over the given iterations, and
        // keySize / 8 bytes are taken, so 128 bits gives a 16-byte key.
        PasswordDeriveBytes bytes1 = new PasswordDeriveBytes(password, buffer2, hashAlgorithm, iterations);
        byte[] buffer4 = bytes1.GetBytes(keySize / 8);
        RijndaelManaged managed1 = new RijndaelManaged();
        managed1.Mode = CipherMode.CBC;
        ICryptoTransform transform1 = managed1.CreateDecryptor(buffer4, buffer1);
        MemoryStream stream1 = new MemoryStream(buffer3);
        CryptoStream stream2 = new CryptoStream(stream1, transform1, CryptoStreamMode.Read);
        byte[] buffer5 = new byte[buffer3.Length];
        int num2 = stream2.Read(buffer5, 0, buffer5.Length);
        stream1.Close();
        stream2.Close();
        // Only the num2 bytes reported by Read are decoded as UTF-8, not the whole buffer sized to
        // the ciphertext.
        string string1 = Encoding.UTF8.GetString(buffer5, 0, num2);
        return string1;
    }

    internal static string UnshiftText(string inString)
    {
        string temp = "";

        for (int i = 0; i < inString.Length; i++)
        {
            // Each character rises by 8 code units (10 - 2), and char arithmetic wraps, so
            // ShiftTextBack always undoes this.
            temp += (char)(inString[i] + 10 - 2);
        }
        return temp;
    }

    internal static string ShiftTextBack(string inString)
    {
        string temp = "";

        for (int i = 0; i < inString.Length; ++i)
        {
            temp += (char)(inString[i] - 10 + 2);
        }
        return temp;
    }

    internal static bool CheckKey(string regkey, string userKey)
    {

        string str = string.Empty;
        try
        {
            // A blank or whitespace-only name is rejected before any decryption.
            if (regkey.Trim().Length <= 0)
            {
                return false;
            }
            {
                string hashAlgorithm = "";
                string password = "";
                string salt = "";
                int iterations = 2;
                string initialVector = "";
                int keySize = 128;

                hashAlgorithm = "MD5";
                password = "UPPERLOWER";
                salt = "PASSWORD";
                iterations = 2;
                initialVector = "89LKHQ8YOCXDLSER87BNR789";
                keySize = 128;
                // The key must be Base64 ciphertext. A decoding or padding failure throws, and the
                // catch returns false.
                str = DecryptString(userKey, password, salt, hashAlgorithm, iterations, initialVector, keySize);
            }

            // The decrypted key must equal the name exactly, with case and spaces significant.
            if (str == regkey)
            {
                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }

    internal static string BuildKey(string regkey, string inputKey)
    {
        string hashAlgorithm = "MD5";
        string password = "UPPERLOWER";
        string salt = "PASSWORD";
        int iterations = 2;
        string initialVector = "89LKHQ8YOCXDLSER87BNR789";
        int keySize = 128;

        // A blank name yields an empty string.
        if (regkey.Trim().Length <= 0)
        {
            return string.Empty;
        }

        string key = regkey + "@%&" + inputKey;

        return DecryptString(key, password, salt, hashAlgorithm, iterations, initialVector, keySize);
    }
}
