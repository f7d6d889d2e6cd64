/*
 * Parses a CryptoAPI signature record from the stream into a DigitalSignature, setting its signing
 * time and certificate, then checks it. The signature bytes are reversed and run through RsaSigner
 * with the certificate's RSA modulus and exponent. The last 16 bytes of the resulting block must
 * equal an MD5 digest of propsAndPara followed by the low and then the high signing-time words.
 * Any exception along the way marks the signature invalid instead of propagating.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using WelriTec.Fields.Shape;
using MD5 = WelriTec.Fields.Shape.MD5;

internal class SignatureReader
{
    private const int CERT_OFFSET = 16;

    private SignatureReader()
    {
    }

    internal static DigitalSignature ReadDigitalSignature(BinaryReader reader, byte[] propsAndPara)
    {
        bool valid;
        DigitalSignature retValue;
        int certLen, cSubDir;
        uint lowDateTime, highDateTime;
        long signTimeFT;
        int cbSign, cbCert, cbVersionFmt;
        int cbSubData;
        byte[] sign, cert;
        X509Certificate2 x509;

        retValue = new DigitalSignature(DigitalSignatureType.CryptoApi);
        try
        {
            certLen = reader.ReadInt32();
            cSubDir = reader.ReadInt32();
            ReadDate(reader);
            highDateTime = reader.ReadUInt32();
            lowDateTime = reader.ReadUInt32();
            // The high word goes into the upper 32 bits: high 0x01D00000 and low 0x00000001 give
            // 0x01D0000000000001.
            signTimeFT = highDateTime;
            signTimeFT <<= 32;
            signTimeFT |= lowDateTime;
            retValue.SetSigningTime(DateTime.FromFileTimeUtc(signTimeFT));
            reader.ReadInt32();
            cbSign = reader.ReadInt32();
            cbCert = reader.ReadInt32();
            reader.ReadInt32();
            cbVersionFmt = reader.ReadInt32();
            cbSubData = reader.ReadInt32();
            reader.ReadInt32(); //	word reserved 
            // Each count is passed as (n + 1) * 2, so a certLen of 5 skips with 12.
            BinaryDocHelper.SkipEntries(reader, (certLen + 1) * 2);
            BinaryDocHelper.SkipEntries(reader, (cSubDir + 1) * 2);
            sign = reader.ReadBytes(cbSign);
            cert = reader.ReadBytes(cbCert);
            reader.ReadBytes(cbVersionFmt);
            reader.ReadBytes(cbSubData);
            // The check comes after every field is consumed, and its throw lands in the catch,
            // giving an invalid result.
            if (cbCert == 0)
                throw new InvalidOperationException();

            x509 = new X509Certificate2(cert);
            retValue.SetCertificate(x509);
            RSACryptoServiceProvider key = (RSACryptoServiceProvider)x509.PublicKey.Key;
            RSAParameters param = key.ExportParameters(false);
            Array.Reverse(sign);
            byte[] signData = RsaSigner.PrepareData(sign);
            Rsa r = new Rsa(param.Modulus, param.Exponent);
            byte[] bBlock = RsaSigner.Open(r, signData);
            // A 2048-bit modulus gives 2048 >> 3 = 256 bytes.
            bBlock = RsaSigner.ConvertByte(bBlock, r.Modulus.BitCount() >> 3);
            byte[] dwVerifier = new byte[16];
            Array.Copy(bBlock, bBlock.Length - 16, dwVerifier, 0, 16);
            MD5 md5Alg = new MD5();
            // The hash order is propsAndPara, then the low word, then the high word, which is the
            // reverse of the order they were read in.
            md5Alg.Update(propsAndPara, propsAndPara.Length);
            md5Alg.Update(BitConverter.GetBytes(lowDateTime), 4);
            md5Alg.Update(BitConverter.GetBytes(highDateTime), 4);
            md5Alg.FinalUpdate();

            valid = HashComparer.AreEqual(dwVerifier, md5Alg.Digest);
        }
        catch (Exception)
        {
            // Stream-end, cast and crypto failures all end here, and any time or certificate set
            // before the failure stays on the result.
            valid = false;
        }

        retValue.SetValid(valid);
        return retValue;
    }

    private static DateTime ReadDate(BinaryReader reader)
    {
        long l_32bits;
        l_32bits = reader.ReadUInt32();
        l_32bits <<= 32;
        l_32bits |= reader.ReadUInt32();
        return DateTime.FromFileTimeUtc(l_32bits);
    }
}
