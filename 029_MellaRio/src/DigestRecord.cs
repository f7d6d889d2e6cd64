/*
 * Fills the payload of a type-47 record in one of three layouts, and each method replaces both
 * Data and the length. WriteDigest stores a 16-byte salt, verifier and verifier hash.
 * WriteCodePage stores two 16-bit values derived from a password string. WritePageRecord builds a
 * variable-length layout whose size depends on the salt, the hash and the provider name.
 */
using System;
using System.Text;

internal class DigestRecord : PacketBase
{
    public DigestRecord()
    {
        SetRecordType(47);
    }

    internal void WriteDigest(DigestSource A_0)
    {
        // Three 16-byte fields at offsets 6, 22 and 38 follow three 16-bit words of 1. Each source
        // array needs at least 16 bytes, or Array.Copy throws.
        SetLength(54);
        Data = new byte[54];
        Data[0] = 1;
        Data[2] = 1;
        Data[4] = 1;
        Array.Copy(A_0.GetSalt(), 0, Data, 6, 16);
        Array.Copy(A_0.EncryptedVerifier, 0, Data, 22, 16);
        Array.Copy(A_0.EncryptedVerifierHash, 0, Data, 38, 16);
    }

    internal void WriteCodePage(string A_0)
    {
        // Bytes 0–1 stay zero, the check word goes to bytes 2–3 and the hash to bytes 4–5.
        SetLength(6);
        Data = new byte[GetLength()];
        Array.Copy(BitConverter.GetBytes(PasswordProtector.ComputeCheckWord(A_0)), 0, Data, 2, 2);
        Array.Copy(BitConverter.GetBytes(PasswordProtector.ComputeHash(A_0)), 0, Data, 4, 2);
    }

    internal void WritePageRecord(NumberFormatWriter A_0)
    {
        // The total is 18 + 2 × salt length + hash length for the salt section (10 fixed bytes
        // plus two 4-byte length fields). Added to that is num for the provider section: 36 fixed
        // bytes plus the UTF-16 name with its 2-byte terminator.
        SetLength((short)(18 + A_0.Salt.Length * 2 + A_0.EncryptedVerifierHash.Length));
        int num = 36 + A_0.ProviderName.Length * 2 + 2;
        SetLength((short)(GetLength() + num));
        Data = new byte[GetLength()];
        Data[0] = 1;
        Data[2] = 2;
        Data[4] = 2;
        Data[6] = 4;
        int num2 = 10;
        // Offset 10 records the size of the provider block that follows this field, num − 4 bytes.
        Array.Copy(BitConverter.GetBytes(num - 4), 0, Data, num2, 4);
        num2 += 4;
        Data[num2] = 4;
        num2 += 8;
        Array.Copy(BitConverter.GetBytes(26625), 0, Data, num2, 4);
        num2 += 4;
        Array.Copy(BitConverter.GetBytes(32772), 0, Data, num2, 4);
        num2 += 4;
        Array.Copy(BitConverter.GetBytes(A_0.KeySize), 0, Data, num2, 4);
        num2 += 4;
        Array.Copy(BitConverter.GetBytes(A_0.ProviderType), 0, Data, num2, 4);
        num2 += 12;
        byte[] bytes = Encoding.Unicode.GetBytes(A_0.ProviderName);
        Array.Copy(bytes, 0, Data, num2, bytes.Length);
        // Skipping two extra bytes leaves the name's zero terminator in place.
        num2 += bytes.Length + 2;
        Array.Copy(BitConverter.GetBytes(A_0.Salt.Length), 0, Data, num2, 4);
        num2 += 4;
        Array.Copy(A_0.Salt, 0, Data, num2, A_0.Salt.Length);
        num2 += A_0.Salt.Length;
        // The encrypted verifier is copied using the salt's length, so it must be at least that
        // long.
        Array.Copy(A_0.EncryptedVerifier, 0, Data, num2, A_0.Salt.Length);
        num2 += A_0.Salt.Length;
        Array.Copy(BitConverter.GetBytes(A_0.EncryptedVerifierHash.Length), 0, Data, num2, 4);
        num2 += 4;
        Array.Copy(A_0.EncryptedVerifierHash, 0, Data, num2, A_0.EncryptedVerifierHash.Length);
    }
}
