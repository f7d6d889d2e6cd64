using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Cryptography;
using Microsoft.Win32;


namespace Spire.Designer.License
{

	internal abstract class LicenseUtil
	{
		internal static bool licenseEnabled = true;

		public static bool ValidateLicenseKey(string licenseKey)
		{
			string t = default(string);
			string textKey = "", textName = "";
			int sPos = -1;
			bool bret;
			if (licenseKey == null)
				return false;

			try
			{
				t = UnshiftChars(licenseKey);
				sPos = t.IndexOf("#$$");
				if (sPos >= 0 && t.Length > 0)
				{
					textName = t.Substring(0, sPos);
					textKey = t.Substring(sPos + 3);
					bret = VerifyKey(textName, textKey);
				}
				else
				{
					bret = false;
				}
			}
			catch (Exception)
			{
				bret = false;
			}
			return bret;
		}

		public static void SaveRegistration(string userName, string userKey)
		{
			RegistryKey sKey = null;
			try
			{
				if (VerifyKey(userName, userKey))
				{
					sKey = Registry.CurrentUser.CreateSubKey(LicenseConstants.RegistryPath);
					if (sKey != null && userKey.Length > 0 && userName.Length > 0)
					{
						sKey.SetValue(LicenseConstants.RegKeyValue, userKey);
						sKey.SetValue(LicenseConstants.RegNameValue, userName);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public static string ExtractRegName(string licenseKey)
		{
			string result;
			try
			{
				string t = UnshiftChars(licenseKey);
				int sPos = t.IndexOf("#$$");
				if (t.Length <= 0 || sPos < 0)
				{
					return string.Empty;
				}
				result = t.Substring(0, sPos);
			}
			catch (Exception)
			{
				result = string.Empty;
			}
			return result;
		}


		public static string ReadStoredKey(RegistryKey _Key, string name)
		{
			string textKey = string.Empty;
			string userName, userKey;
			RegistryKey sKey;
			try
			{
				sKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(LicenseConstants.RegistryPath);
				if (sKey != null)
				{
					userName = sKey.GetValue(LicenseConstants.RegNameValue).ToString();
					userKey = sKey.GetValue(LicenseConstants.RegKeyValue).ToString();
					textKey = ShiftChars(userKey + LicenseConstants.RegNameValue + userName);
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
			return textKey;
		}



		/// <summary>
		/// Decoding
		/// </summary>
		/// <param name="cipherText">Text to be decrypted</param>
		/// <param name="passPhrase">Password phrase to decrypt (must match the one used to encrypt)</param>
		/// <param name="saltValue">Salt value to decrypt (must match the one used to encrypt)</param>
		/// <param name="hashAlgorithm">Hash algorithm to decrypt (must match the one used to encrypt)</param>
		/// <param name="passwordIterations">Password iteration to decrypt (must match the one used to encrypt)</param>
		/// <param name="initVector">Initialization vector to decrypt (must match the one used to encrypt)</param>
		/// <param name="cipherLength">Key length to decrypt (must match the one used to encrypt)</param>
		/// <returns>Plain text</returns>
		internal static string DecryptAes(string cipherText,
									  string passPhrase,
									  string saltValue,
									  string hashAlgorithm,
									  int passwordIterations,
									  string initVector,
									  int cipherLength)
		{
			// Convert strings defining encryption key characteristics into byte
			// arrays. Let us assume that strings only contain ASCII codes.
			// If strings include Unicode characters, use Unicode, UTF7, or UTF8
			// encoding.
			byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
			byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);

			// Convert our ciphertext into a byte array.
			byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

			// First, we must create a password, from which the key will be 
			// derived. This password will be generated from the specified 
			// passphrase and salt value. The password will be created using
			// the specified hash algorithm. Password creation can be done in
			// several iterations.
			PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase,
																   saltValueBytes,
																   hashAlgorithm,
																   passwordIterations);

			// Use the password to generate pseudo-random bytes for the encryption
			// key. Specify the size of the key in bytes (instead of bits).
			byte[] keyBytes = password.GetBytes(cipherLength / 8);

			// Create uninitialized Rijndael encryption object.
			RijndaelManaged symmetricKey = new RijndaelManaged();

			// It is reasonable to set encryption mode to Cipher Block Chaining
			// (CBC). Use default options for other symmetric key parameters.
			symmetricKey.Mode = CipherMode.CBC;

			// Generate decryptor from the existing key bytes and initialization 
			// vector. Key size will be defined based on the number of the key 
			// bytes.
			ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

			// Define memory stream which will be used to hold encrypted data.
			MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

			// Define cryptographic stream which will be used to read decrypted data.
			CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

			// Since at this point we don't know what the size of decrypted data
			// will be, allocate the buffer long enough to hold ciphertext;
			// plaintext is never longer than ciphertext.
			byte[] plainTextBytes = new byte[cipherTextBytes.Length];

			// Start decrypting.
			int decryptedByteCount = cryptoStream.Read(plainTextBytes,
													   0,
													   plainTextBytes.Length);

			// Close both streams.
			memoryStream.Close();
			cryptoStream.Close();

			// Convert decrypted data into a string. 
			// Let us assume that the original plaintext string was UTF8-encoded.
			string plainText = System.Text.Encoding.UTF8.GetString(plainTextBytes,
																	0,
																	decryptedByteCount);

			// Return decrypted string.   
			return plainText;
		}


		internal static string ShiftChars(string text)
		{
			string result = "";
			for (int l = 0; ; l++)
			{
				if (l >= text.Length)
					return result;
				result += (char)(text[l] + 10 - 2);
			}
		}

		internal static string UnshiftChars(string text)
		{
            string result = "";
			for (int j = 0; ; j++)
			{
				if (j >= text.Length)
					return result;
				result += (char)(text[j] - 10 + 2);
			}
		}

		internal static bool VerifyKey(string name, string key)
		{
            string text = default(string), salt = "SALT_PLACEHOLDER", vector = "INIT_VECTOR_PLACEHOLDER";
            int hashPower = 2;
            string hashAlgorithm = "HASH_ALGORITHM_PLACEHOLDER";
            int keySize = 128;
            if (name.Trim().Length <= 0)
			{
				return false;
			}
			text = DecryptAes(key, "PASS_PHRASE_PLACEHOLDER", salt, hashAlgorithm, hashPower, vector, keySize);
			for (int i = 0; i < 100; i++)
			{
				if (text == name)
				{
					return true;
				}
			}
			return false;
		}

		internal static string DecryptLicenseText(string text, string suffix)
		{
			string strCrypt = "SALT_PLACEHOLDER", strKey = "PASS_PHRASE_PLACEHOLDER", strVector = "INIT_VECTOR_PLACEHOLDER";
			string hashAlgorithm = "HASH_ALGORITHM_PLACEHOLDER";
			int hashPower = 2;
			int keySize = 128;
			if (text.Trim().Length > 0)
			{
				string str = DecryptAes(text + "Spire.Licensev1.1" + suffix, strKey, strCrypt, hashAlgorithm, hashPower, strVector, keySize);
				return str;
			}
			return string.Empty;
		}
	}
}
