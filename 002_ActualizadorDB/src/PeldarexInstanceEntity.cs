/*
 * Holds one contract's database connection data and converts it to and from a single string of
 * four parts joined by "&&&". It also carries an AES helper for protecting those parts. The
 * handler fills the entity by assigning that combined string to Instancia, which splits it into
 * the four fields. It then replaces each field with its decrypted value and checks DatosOk
 * afterwards. PeldarexCrypto derives the same key and IV on every call, so Decrypt reverses
 * Encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ActualizadorDB
{
    public class PeldarexInstanceEntity
    {
        public string Contrato { get; set; }
        public string Descripcion { get; set; }
        public string DataSource { get; set; }
        public string InitialCatalog { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// The getter joins DataSource, InitialCatalog, User and Password in that order; null
        /// fields become empty text, so four nulls give
        /// "&amp;&amp;&amp;&amp;&amp;&amp;&amp;&amp;&amp;".
        /// </summary>
        public string Instancia
        {
            get { return DataSource + "&&&" + InitialCatalog + "&&&" + User + "&&&" + Password; }
            set
            {
                var lista = value?.Split(new[] { "&&&" }, StringSplitOptions.None);

                if (lista?.Length == 4)
                {
                    DataSource = lista[0];
                    InitialCatalog = lista[1];
                    User = lista[2];
                    Password = lista[3];
                }
                else
                {
                    // Any part count other than four blanks all four fields instead of keeping a
                    // partial assignment; a null value lands here too.
                    DataSource = InitialCatalog = User = Password = string.Empty;
                }
            }
        }

        /// <summary>
        /// True only when contract, description, data source, user and password are non-empty and
        /// the joined string splits back into exactly four parts; InitialCatalog alone may be
        /// empty. Since the getter never returns an empty string, the Instancia checks fail only
        /// when a field itself contains "&amp;&amp;&amp;".
        /// </summary>
        public bool DatosOk()
        {
            return
              !string.IsNullOrEmpty(Contrato) &&
              !string.IsNullOrEmpty(Descripcion) &&
              !string.IsNullOrEmpty(Instancia) && Instancia.Split(new[] { "&&&" }, StringSplitOptions.None).Length == 4 &&
              !string.IsNullOrEmpty(DataSource) &&
              !string.IsNullOrEmpty(User) &&
              !string.IsNullOrEmpty(Password);
        }
    }

    #region Encriptacion

    internal static class PeldarexCrypto
    {
        private const string EncryptionKey = "YOUR_ENCRYPTION_KEY";
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("YOUR_SALT_VALUE");

        public static string Encrypt(string clearText)
        {
            if (clearText == null)
                return null;

            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            using (Aes encryptor = Aes.Create())
            {
                // The first 32 derived bytes become the key and the next 16 the IV, so the order
                // of these two GetBytes calls decides both values.
                var pdb = new Rfc2898DeriveBytes(EncryptionKey, Salt);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream writes the final padded block into ms before
                        // ToArray reads it.
                        cs.Close();
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText)
        {
            if (cipherText == null)
                return null;

            // Spaces are turned back into '+', so Base64 text whose '+' signs became spaces still
            // decodes; malformed Base64 throws instead of returning null.
            cipherText = cipherText.Replace(" ", "+");
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(EncryptionKey, Salt);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    return Encoding.Unicode.GetString(ms.ToArray());
                }
            }
        }
    }
    #endregion
}
