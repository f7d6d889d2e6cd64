/*
 * Checks a signature record read from a binary stream against the bytes it signs, and returns a
 * CryptoApi DigitalSignature carrying the signing time, the certificate and a validity flag.
 * ReadSignature reads a header of lengths and a time stamp, then two UTF-16 strings and the blobs.
 * It then takes the RSA public key from the certificate and recovers the signed block. The block's
 * padding is checked with HasBlockTypeOnePadding, and its last 16 bytes are compared with an MD5
 * of the signed data followed by the two time words. Any exception on the way marks the signature
 * invalid instead of escaping.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using WelriTec.Fields.Shape;

internal class DigitalSignatureReader
{
	private const int DigestLength = 16;

    /// <summary>
    /// Fewest 0xFF fill bytes that HasBlockTypeOnePadding accepts between the 01 marker and the 00
    /// separator.
    /// </summary>
    private const int MinimumFillLength = 8;

    /// <summary>
    /// Eighteen-byte table accepted between the separator and the digest; a block that carries it
    /// must have exactly 34 bytes after the separator.
    /// </summary>
    private static readonly byte[] Md5DigestInfoPrefix =
    {
        0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x05, 0x05, 0x00, 0x04, 0x10
    };

    private DigitalSignatureReader()
    {
    }

    internal static DigitalSignature ReadSignature(BinaryReader reader, byte[] signedData)
    {
        var isValid = default(bool);
        var digitalSignature = new DigitalSignature(DigitalSignatureType.CryptoApi);
        try
        {
            var firstStringLength = reader.ReadInt32();
            var secondStringLength = reader.ReadInt32();
            ReadFileTime(reader);
            var timeHigh = reader.ReadUInt32();
            var timeLow = reader.ReadUInt32();
            // The high word is read first and shifted up, so high 1 and low 2 give 4294967298. A
            // high word of 0x80000000 or more makes the long negative, so FromFileTimeUtc throws
            // and the record is marked invalid.
            var fileTime = (long)timeHigh;
            fileTime <<= 32;
            fileTime |= timeLow;
            digitalSignature.ajrt(DateTime.FromFileTimeUtc(fileTime));
            reader.ReadInt32();
            var signatureLength = reader.ReadInt32();
            var certificateLength = reader.ReadInt32();
            reader.ReadInt32();
            var firstBlockLength = reader.ReadInt32();
            var secondBlockLength = reader.ReadInt32();
            reader.ReadInt32();
            // Each string length counts characters without the terminator, so (n + 1) * 2 bytes
            // are passed; a length of 5 gives 12.
            StringCodec2.ReadUnicodeChars(reader, (firstStringLength + 1) * 2);
            StringCodec2.ReadUnicodeChars(reader, (secondStringLength + 1) * 2);
            var signature = reader.ReadBytes(signatureLength);
            var certificateData = reader.ReadBytes(certificateLength);
            reader.ReadBytes(firstBlockLength);
            reader.ReadBytes(secondBlockLength);
            // This is checked only after every length and blob has been consumed, so the reader
            // has already passed the whole record when the exception sends control to the catch.
            if (certificateLength == 0)
            {
                throw new InvalidOperationException();
            }
            var x509Certificate = new X509Certificate2(certificateData);
            digitalSignature.ajrt(x509Certificate);
            // If the certificate's key is not an RSACryptoServiceProvider, this cast throws and
            // the catch reports the signature as invalid.
            var rsaCryptoServiceProvider = (RSACryptoServiceProvider)x509Certificate.PublicKey.Key;
            var rsaParameters = rsaCryptoServiceProvider.ExportParameters(false);
            // The stored signature bytes are put in reverse order before being turned into a
            // number.
            Array.Reverse(signature);
            var signatureValue = CryptoHelper.aelz(signature);
            var rsa = new Rsa(rsaParameters.Modulus, rsaParameters.Exponent);
            var decrypted = CryptoHelper.aelz(rsa, signatureValue);
            // The second argument is the value from zbc() shifted right by three, that is, divided
            // by eight and rounded down.
            var padded = CryptoHelper.aelz(decrypted, rsa.Modulus.zbc() >> 3);
            var digest = new byte[16];
            // The digest is the last 16 bytes of the recovered block; a block shorter than that
            // makes Array.Copy throw, which counts as invalid.
            Array.Copy(padded, padded.Length - 16, digest, 0, 16);
            var md5 = new WelriTec.Fields.Shape.MD5();
            md5.Update(signedData, signedData.Length);
            // The low time word is hashed before the high word, the reverse of the order they were
            // read in, each in BitConverter's machine byte order.
            md5.Update(BitConverter.GetBytes(timeLow), 4);
            md5.Update(BitConverter.GetBytes(timeHigh), 4);
            md5.FinalUpdate();
            var computedDigest = md5.Digest;
            // Both the padding layout and the digest must match for the signature to count as
            // valid.
            isValid = HasBlockTypeOnePadding(padded) && ArrayComparer.ddj(digest, computedDigest);
        }
        catch (Exception)
        {
            isValid = false;
        }
        digitalSignature.ajrt(isValid);
        return digitalSignature;
    }

    /// <summary>
    /// Accepts an optional leading 00, then 01, at least eight 0xFF bytes and a 00 separator. After
    /// that it needs either exactly 16 bytes, or the 18-byte prefix table followed by 16 bytes. For
    /// example, a 26-byte block of 01, eight FF, 00 and then 16 bytes leaves 16 remaining and
    /// passes; with only seven FF bytes it fails.
    /// </summary>
    private static bool HasBlockTypeOnePadding(byte[] block)
    {
        var index = 0;
        if (index < block.Length && block[index] == 0)
        {
            index++;
        }
        if (index >= block.Length || block[index] != 1)
        {
            return false;
        }
        index++;
        var fillStart = index;
        while (index < block.Length && block[index] == 0xFF)
        {
            index++;
        }
        if (index - fillStart < MinimumFillLength || index >= block.Length || block[index] != 0)
        {
            return false;
        }
        index++;
        var remaining = block.Length - index;
        if (remaining == DigestLength)
        {
            return true;
        }
        if (remaining != Md5DigestInfoPrefix.Length + DigestLength)
        {
            return false;
        }
        for (var i = 0; i < Md5DigestInfoPrefix.Length; i++)
        {
            if (block[index + i] != Md5DigestInfoPrefix[i])
            {
                return false;
            }
        }
        return true;
    }

    private static DateTime ReadFileTime(BinaryReader reader)
    {
        long fileTime = reader.ReadUInt32();
        fileTime <<= 32;
        fileTime |= reader.ReadUInt32();
        return DateTime.FromFileTimeUtc(fileTime);
    }
}
