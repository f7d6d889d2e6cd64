// Interface held by no folder: what the record writers call to encrypt the bytes of a record before it is written
// to a password-protected workbook stream (the encryption itself is set up from the salt and the password).
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    internal interface IEncryptor
    {
        void SetEncryptionInfo(byte[] salt, string password);

        void Encrypt(DataProvider provider, int offset, int length, long streamPosition);
    }
}
