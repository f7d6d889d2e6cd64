/*
 * Reads a signature record from a binary stream and checks it against the signed project data.
 * ReadSignature reads the header counts, two timestamps and length-prefixed blobs in stream order.
 * It builds an X509 certificate from one blob and RSA-decrypts the other with that certificate's
 * public key. The last 16 bytes of the result are compared with an MD5 of the project data plus
 * the hash timestamp, and HasSignaturePadding checks the block layout. Any exception while reading
 * or checking gives a result marked invalid instead of propagating.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using WelriTec.Fields.Shape;
using System.IO;
using System.Security.Cryptography;

/// <summary>
///Digital signature verification.
/// </summary>
internal class DigitalSignatureReader
    {
        private const int DigestLength = 16;

        /// <summary>
        /// Compared byte for byte in HasSignaturePadding when the padded block has room for more
        /// than the bare digest.
        /// </summary>
        private static readonly byte[] Md5DigestInfoPrefix =
        {
            0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x05, 0x05, 0x00, 0x04, 0x10
        };

        private DigitalSignatureReader()
        {
        }

        /// <summary>
        /// Verifies the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="projectData">The project data.</param>
        /// <returns></returns>
        internal static DigitalSignature ReadSignature(BinaryReader reader, byte[] projectData)
        {
            var digsig = new DigitalSignature(DigitalSignatureType.CryptoApi);
            bool verified;
            try
            {
                int cbSignature = reader.ReadInt32();
                int cbSigningCertificate = reader.ReadInt32();
                // The returned date is discarded; the call only moves the reader past its eight
                // bytes.
                ReadDate(reader);
                uint hashDateHigh = reader.ReadUInt32();
                uint hashDateLow = reader.ReadUInt32();
                // The high word is shifted up and OR-ed with the low word, e.g. high 0x1 and low
                // 0x2 give 0x100000002 as a file time.
                long hashDate = hashDateHigh;
                hashDate <<= 32;
                hashDate |= hashDateLow;
                digsig.SignedAt = DateTime.FromFileTimeUtc(hashDate);
                reader.ReadInt32();
                int publicKeyLength = reader.ReadInt32();
                int provNameLength = reader.ReadInt32();
                reader.ReadInt32();
                int reserved3Length = reader.ReadInt32();
                int reserved4Length = reader.ReadInt32();
                reader.ReadInt32();
                // The length argument is (count + 1) * 2, so a count of 10 passes 22.
                StringCodec.ReadUnicodeString(reader, (cbSignature + 1) * 2);
                StringCodec.ReadUnicodeString(reader, (cbSigningCertificate + 1) * 2);

                // The count stored in publicKeyLength sizes the signature blob, and provNameLength
                // sizes the certificate blob.
                byte[] signature = reader.ReadBytes(publicKeyLength);
                byte[] encodedCertificate = reader.ReadBytes(provNameLength);
                reader.ReadBytes(reserved3Length);
                reader.ReadBytes(reserved4Length);

                // An empty certificate blob throws here, and the catch turns that into an invalid
                // result.
                if (provNameLength == 0)
                    throw new InvalidOperationException();

                // Verify the MD5 signature bytes.
                var certificate = new X509Certificate2(encodedCertificate);
                digsig.Certificate = certificate;
                // A key of another type makes the cast throw, which also ends as invalid.
                RSACryptoServiceProvider rsa = ((RSACryptoServiceProvider)certificate.PublicKey.Key);
                var parms = rsa.ExportParameters(false);
                Array.Reverse(signature);
                byte[] cryptedMd5 = RsaHelper.Normalize(signature);

                var rsaPub = new Rsa(parms.Modulus, parms.Exponent);
                var decryptedMd5Bytes = RsaHelper.PublicDecrypt(rsaPub, cryptedMd5); //Decrypted hash
                // Padding to the modulus byte length keeps the digest at the end of the block, so
                // the copy below takes the last 16 bytes.
                var decryptedMd5 = RsaHelper.FitToLength(decryptedMd5Bytes, rsaPub.Modulus.BitLength() / 8);
                var messageDigest = new byte[16];
                Array.Copy(decryptedMd5, decryptedMd5.Length - DigestLength, messageDigest, 0, DigestLength);

                var md5 = new MD5();
                md5.Update(projectData, projectData.Length); // The project data.
                // The low word is hashed before the high word, the reverse of the read order.
                md5.Update(BitConverter.GetBytes(hashDateLow), 4);
                md5.Update(BitConverter.GetBytes(hashDateHigh), 4);
                md5.FinalUpdate();
                verified = HasSignaturePadding(decryptedMd5)
                    && ByteArrayHelper.AreEqual(messageDigest, md5.Digest);
            }
            catch (Exception)
            {
                // SignedAt and Certificate keep whatever was set before the failure.
                verified = false;
            }

            digsig.IsValid = verified;
            return digsig;
        }

        // Checks the PKCS #1 v1.5 signature block layout: 00 01 FF..FF 00 [DigestInfo] digest.
        private static bool HasSignaturePadding(byte[] block)
        {
            // The minimum is 11 + 16 = 27 bytes.
            if (block == null || block.Length < 11 + DigestLength || block[0] != 0x00 || block[1] != 0x01)
                return false;

            int i = 2;
            while (i < block.Length && block[i] == 0xFF)
                i++;
            // i - 2 counts the 0xFF bytes, and fewer than eight is rejected.
            if (i - 2 < 8 || i >= block.Length || block[i] != 0x00)
                return false;

            // For a 128-byte block with 91 fill bytes, start is 94 and remaining is 34, which is
            // 18 prefix bytes plus 16 digest bytes.
            int start = i + 1;
            int remaining = block.Length - start;
            if (remaining == DigestLength)
                return true;
            if (remaining != Md5DigestInfoPrefix.Length + DigestLength)
                return false;

            for (int j = 0; j < Md5DigestInfoPrefix.Length; j++)
            {
                if (block[start + j] != Md5DigestInfoPrefix[j])
                    return false;
            }
            return true;
        }

        // NOTE: The date isn't stored in the usual way.
        private static DateTime ReadDate(BinaryReader reader)
        {
            long date = reader.ReadUInt32();
            date <<= 32;
            date |= reader.ReadUInt32();
            return DateTime.FromFileTimeUtc(date);
        }
    }
