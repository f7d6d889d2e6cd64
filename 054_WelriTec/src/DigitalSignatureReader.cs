/*
 * Reads a CryptoApi-style digital signature record from the BinaryReader and checks it against the
 * document bytes. The record holds a fixed header of block lengths and a signing file time,
 * followed by the variable blocks. One block goes through the RSA steps, and its last 16 bytes are
 * compared with an MD5 of the document plus the file time. Any exception during the check is
 * swallowed, so callers always get a DigitalSignature back and only IsVerified tells whether the
 * check passed.
 */
using System;
using System.IO;

using WelriTec.Fields.Shape;

/// <summary>
/// Содержит методы для работы с объектом типа DigitalSignature.
/// </summary>
internal class DigitalSignatureReader
{
    #region Constants

    /// <summary>
    /// Length of an MD5 digest; the tail of the decoded RSA block with this many bytes is what gets
    /// compared.
    /// </summary>
    private const int DigestLength = 16;

    #endregion

    #region Constructors

    private DigitalSignatureReader() { }

    #endregion

    /// <summary>
    /// Декодирует цифровую подпись из потока и проверяет её.
    /// </summary>
    /// <param name="reader">BinaryReader, откуда черпать данные.</param>
    /// <param name="data">Поток документа.</param>
    /// <returns>Декодированную подпись.</returns>
    internal static DigitalSignature ReadDigitalSignature( BinaryReader reader, byte[] data )
    {
        bool validation = default(bool);
        DigitalSignature signature = new DigitalSignature(DigitalSignatureType.CryptoApi);

        try
        {
            int pkcs7Length = reader.ReadInt32();
            int hashAlgorithmLength = reader.ReadInt32();
            ReadTime(reader);
            uint fileTimeHigh = reader.ReadUInt32();
            uint fileTimeLow = reader.ReadUInt32();
            // The two 32-bit halves are joined high first: high 1 and low 2 give 0x100000002
            // file-time units.
            long dateTime = fileTimeHigh;
            dateTime <<= 32;
            dateTime |= fileTimeLow;
            signature.DateSigned = DateTime.FromFileTimeUtc(dateTime);

            reader.ReadInt32();
            int certificateLength = reader.ReadInt32();
            int formBytesLength = reader.ReadInt32();
            reader.ReadInt32();
            int propertiesLength = reader.ReadInt32();
            int propertyStorageLength = reader.ReadInt32();
            reader.ReadInt32();
            StringCodec.ReadUnicodeChars(reader, (pkcs7Length + 1) * 2);
            StringCodec.ReadUnicodeChars(reader, (hashAlgorithmLength + 1) * 2);

            // Blocks are read in header order, so each length must match its block; the array
            // named hash uses certificateLength and the one named certificate uses
            // formBytesLength.
            byte[] hash = reader.ReadBytes(certificateLength);
            byte[] certificate = reader.ReadBytes(formBytesLength);
            reader.ReadBytes(propertiesLength);
            reader.ReadBytes(propertyStorageLength);

            // An empty certificate block throws here, which the catch turns into IsVerified false
            // while DateSigned stays set.
            if (formBytesLength == 0)
            {
                throw new InvalidOperationException(string.Empty);
            }

            System.Security.Cryptography.X509Certificates.X509Certificate2 crt = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate);
            signature.Certificate = crt;
            System.Security.Cryptography.RSACryptoServiceProvider r = (System.Security.Cryptography.RSACryptoServiceProvider)crt.PublicKey.Key;
            System.Security.Cryptography.RSAParameters para = r.ExportParameters(false);
            // The block is reversed in place before it is passed to RsaUtils.
            Array.Reverse(hash);
            byte[] dig = RsaUtils.VerifyPkcs1v15(hash);
            // raw public key in the order of modulus,exponent
            Rsa key = new Rsa(para.Modulus, para.Exponent);
            byte[] sf = RsaUtils.Rsavp1(key, dig);
            // The modulus length shifted right by 3 is passed as the expected block length, for
            // example 1024 gives 128.
            byte[] pdigest = RsaUtils.Emsapkcs1_v15_decode(sf, key.Modulus.Length() >> 3);

            byte[] fullhash = new byte[DigestLength];

            // If the decoded block is shorter than 16 bytes, Array.Copy throws and verification
            // fails.
            Array.Copy(pdigest, pdigest.Length - DigestLength, fullhash, 0, DigestLength);

            MD5 md5 = new MD5();
            // The low half of the file time is hashed before the high half, the reverse of the
            // read order; swapping them changes the digest.
            md5.Update(data, data.Length);
            md5.Update(BitConverter.GetBytes(fileTimeLow), 4);
            md5.Update(BitConverter.GetBytes(fileTimeHigh), 4);
            md5.FinalUpdate();

            validation = ArraySearch.CompareArrays(fullhash, md5.Digest);
        }
        catch (Exception)
        {
            validation = false;
        }

        signature.IsVerified = validation;
        return signature;
    }

    /// <summary>
    /// Читает время из потока.
    /// </summary>
    /// <param name="reader">BinaryReader, откуда черпать данные.</param>
    /// <returns>Интервал UTC.</returns>
    private static DateTime ReadTime( BinaryReader reader )
    {
        Int64 reading = reader.ReadUInt32();
        reading <<= 32;
        reading |= reader.ReadUInt32();

        return DateTime.FromFileTimeUtc(reading);
    }
}
