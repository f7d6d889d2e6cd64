// Written from its callers (062 PdfSignature, SignatureHandler): the signing certificate of a PDF signature, over X509Certificate2 and the framework's CMS (System.Security).
using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace LanvoDex.Security
{
    /// <summary>
    /// The certificate of a signature: the issuer name the signature dictionary carries (/Name), and the
    /// detached PKCS#7 signature (adbe.pkcs7.detached) over the signed byte ranges.
    /// </summary>
    public class PdfCertificate
    {
        private X509Certificate2 certificate;

        /// <summary>The certificate of an existing signature, from the PKCS#7 bytes of its /Contents.</summary>
        public PdfCertificate(byte[] contents)
        {
            if (contents == null)
            {
                throw new ArgumentNullException("contents");
            }
            SignedCms cms = new SignedCms();
            cms.Decode(TrimPadding(contents));
            if (cms.SignerInfos.Count > 0 && cms.SignerInfos[0].Certificate != null)
            {
                this.certificate = cms.SignerInfos[0].Certificate;
            }
            else if (cms.Certificates.Count > 0)
            {
                this.certificate = cms.Certificates[0];
            }
            else
            {
                throw new ArgumentException("The signature contents hold no certificate.", "contents");
            }
        }

        /// <summary>The issuer of the certificate.</summary>
        public X500DistinguishedName IssuerName
        {
            get { return this.certificate.IssuerName; }
        }

        /// <summary>The length in bytes of a signature made with this certificate (the /Contents placeholder is sized by it).</summary>
        internal uint GetSignatureLength()
        {
            return (uint)this.Sign(new byte[][] { new byte[0] }).Length;
        }

        /// <summary>Signs the byte ranges (in order) with the certificate's private key: a detached PKCS#7 signature.</summary>
        internal byte[] Sign(byte[][] parts)
        {
            int length = 0;
            foreach (byte[] part in parts)
            {
                length += part.Length;
            }
            byte[] data = new byte[length];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                part.CopyTo(data, offset);
                offset += part.Length;
            }
            SignedCms cms = new SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(data), true);
            cms.ComputeSignature(new CmsSigner(this.certificate));
            return cms.Encode();
        }

        /// <summary>The DER value at the start of the /Contents bytes, without the zero padding of the placeholder.</summary>
        private static byte[] TrimPadding(byte[] contents)
        {
            if (contents.Length < 2)
            {
                return contents;
            }
            int length = contents[1];
            int header = 2;
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count && header < contents.Length; i++)
                {
                    length = (length << 8) | contents[header++];
                }
            }
            if (length <= 0 || header + length >= contents.Length)
            {
                return contents;
            }
            byte[] value = new byte[header + length];
            Array.Copy(contents, value, value.Length);
            return value;
        }
    }
}
