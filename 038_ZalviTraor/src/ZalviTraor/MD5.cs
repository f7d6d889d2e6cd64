// Written from its caller (Program.Main's caller check): the MD5 digest of a text as hex.
using System.Text;

namespace ZalviTraor
{
    class MD5
    {
        public static string EncryptMD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
