// Interface held by no folder: what the record readers call to decrypt the records of a password-protected
// BIFF workbook stream, after the salt, verifier and verifier hash of the FilePass record have been checked
// against the password.
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Security
{
    internal interface IDecryptor
    {
        bool SetDecryptionInfo(byte[] salt, byte[] verifier, byte[] verifierHash, string password);

        void Decrypt(DataProvider provider, int offset, int length, long streamPosition);
    }
}
