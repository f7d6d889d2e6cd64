/*
 * Builds a signature tagged CryptoApi from a binary record and checks it against the signed bytes.
 * The record holds Int32 length fields, a timestamp, two UTF-16 names and then the signature and
 * certificate blobs. The signed digest is recovered with the certificate's RSA public key and
 * compared with an MD5 over the data plus the timestamp. Any failure yields an unverified
 * signature instead of an exception.
 */
using WelriTec.Fields.Shape;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Text;

// ReSharper disable CheckNamespace

internal class DigitalSignatureReader
{
    /// <summary>
    /// Byte length of an MD5 digest; the last 16 bytes of the decrypted block are taken as the
    /// digest.
    /// </summary>
    private const int DigestLength = 0x10;

    /// <summary>
    /// Private so the type is used only through its static method.
    /// </summary>
    private DigitalSignatureReader()
    { }

    internal static DigitalSignature ReadDigitalSignature(System.IO.BinaryReader reader, byte[] data)
    {
        bool verified;
        DigitalSignature signature;
        int signerLength;
        int issuerLength;
        uint timeHigh;
        uint timeLow;
        long fileTime;
        int signatureLength;
        int certificateLength;
        int extraLength1;
        int extraLength2;
        byte[] signatureBytes;
        byte[] certificateBytes;
        System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;
        System.Security.Cryptography.RSACryptoServiceProvider key;
        System.Security.Cryptography.RSAParameters parameters;
        byte[] encrypted;
        Rsa rsa;
        byte[] decrypted;
        byte[] padded;
        byte[] digest;
        MD5 md;

        int stringKey = 12;

        signature = new DigitalSignature(DigitalSignatureType.CryptoApi);

        try
        {
            signerLength = reader.ReadInt32();
            issuerLength = reader.ReadInt32();

            // Consumes eight bytes and discards the returned time; the timestamp that is used is
            // the next eight bytes.
            ReadFileTime(reader);

            timeHigh = reader.ReadUInt32();
            timeLow = reader.ReadUInt32();
            // The high word goes in the upper 32 bits, so high 1 and low 2 give 0x100000002 ticks
            // of 100 ns since 1601 UTC. A negative result makes FromFileTimeUtc throw, which ends
            // as an unverified signature.
            fileTime = timeHigh;
            fileTime = fileTime << 0x20;
            fileTime = fileTime | timeLow;

            signature.ajum(DateTime.FromFileTimeUtc(fileTime));

            // Unused header field, read only to advance the stream.
            reader.ReadInt32();

            signatureLength = reader.ReadInt32();
            certificateLength = reader.ReadInt32();

            reader.ReadInt32();

            extraLength1 = reader.ReadInt32();
            extraLength2 = reader.ReadInt32();
            reader.ReadInt32();
            // The returned values are discarded; each call covers (length + 1) * 2 bytes, so a
            // length of 10 covers 22 bytes.
            StringCodec2.urn(reader, ((signerLength + 1) * 2));
            StringCodec2.urn(reader, ((issuerLength + 1) * 2));

            signatureBytes = reader.ReadBytes(signatureLength);
            certificateBytes = reader.ReadBytes(certificateLength);
            reader.ReadBytes(extraLength1);
            reader.ReadBytes(extraLength2);

            // With no certificate there is no key to check against; the throw lands in the catch
            // and marks the signature unverified.
            if (certificateLength == 0)
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", stringKey));
            }

            certificate = new X509Certificate2(certificateBytes);

            signature.ajum(certificate);

            // The cast throws if the key is not an RSACryptoServiceProvider, which also ends as
            // unverified.
            key = (System.Security.Cryptography.RSACryptoServiceProvider)certificate.PublicKey.Key;
            parameters = key.ExportParameters(false);

            // Byte order is reversed before the RSA step, so the last stored byte becomes the
            // first.
            Array.Reverse(signatureBytes);

            encrypted = RsaHelper.aenw(signatureBytes);

            rsa = new Rsa(parameters.Modulus, parameters.Exponent);

            decrypted = RsaHelper.aenw(rsa, encrypted);

            // The block is sized to rsa.Modulus.zcy() >> 3, that is that count divided by 8, and
            // the digest sits at its end.
            padded = RsaHelper.aenw(decrypted, rsa.Modulus.zcy() >> 3);

            digest = new byte[DigestLength];

            Array.Copy(padded, padded.Length - DigestLength, digest, 0, DigestLength);

            // The expected digest covers the data, then the timestamp's low word, then its high
            // word, each as four BitConverter bytes.
            md = new MD5();
            md.Update(data, data.Length);
            md.Update(BitConverter.GetBytes(timeLow), 4);
            md.Update(BitConverter.GetBytes(timeHigh), 4);

            md.FinalUpdate();

            verified = CryptoUtil.den(digest, md.Digest);
        }
        catch (Exception)
        {
            verified = false;
        }

        // Reached on every path, so the result always carries a verification flag.
        signature.ajum(verified);
        return signature;
    }

    private static DateTime ReadFileTime(System.IO.BinaryReader reader)
    {
        long fileTime;

        fileTime = reader.ReadUInt32();

        fileTime <<= 0x20;

        fileTime |= reader.ReadUInt32();

        return DateTime.FromFileTimeUtc(fileTime);
    }
}
