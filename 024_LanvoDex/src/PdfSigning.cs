/*
 * Decodes, checks and builds CMS/PKCS #7 SignedData blobs for PDF signatures, using an Asn1Object
 * tree. Decoding reads the tree one element at a time through Navigate and turns each signer entry
 * into a SignerInfo. Verify hashes the signed bytes and compares the result with the embedded
 * content or a signed attribute. It then gives the stored encoding to the Pkcs SignedTaldaren
 * object for the cryptographic check. Signing builds a new tree: one digest algorithm, the content
 * info, a certificate block and a single SignerInfo. Its RSA PKCS#1 signature uses the first key
 * of a SignatureSource, and the string overloads return the result as hex.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Actions;
using LanvoDex.Security;
using Pkcs = System.Security.Cryptography.Pkcs;

/// <summary>
/// Only holds the two nested types; it has no members of its own.
/// </summary>
internal class PdfSigning
{
    /// <summary>
    /// One signer entry of a SignedData, either read from an existing node or built for a new
    /// signature.
    /// </summary>
    internal class SignerInfo : Asn1Object
    {
        private const string PathVersion = "/0";
        private const string PathIssuer = "/1";
        private const string PathDigestAlgorithm = "/2";
        private const string PathSignedAttributes = "/3";
        private const string PathSignatureAlgorithm = "/4";
        private const string PathSignature = "/5";
        private const string PathUnsignedAttributes = "/6";

        private int version;
        private Asn1Object issuer;
        private Asn1Sequence digestAlgorithm;
        /// <summary>
        /// Stays null when the parsed entry has no signed attributes; Verify uses that to choose
        /// how the digest was signed.
        /// </summary>
        private Asn1Object signedAttributes;
        private Asn1Sequence signatureAlgorithm;
        private byte[] signature;
        private Asn1Object unsignedAttributes;

        public int Version
        {
            get { return version; }
        }

        public Asn1Object Issuer
        {
            get { return issuer; }
        }

        public Asn1Sequence DigestAlgorithm
        {
            get { return digestAlgorithm; }
        }

        public Asn1Object SignedAttributes
        {
            get { return signedAttributes; }
        }

        public Asn1Sequence SignatureAlgorithm
        {
            get { return signatureAlgorithm; }
        }

        public byte[] Signature
        {
            get { return signature; }
        }

        public Asn1Object UnsignedAttributes
        {
            get { return unsignedAttributes; }
        }

        /// <summary>
        /// Reads the children in order through repeated Navigate calls, so each call gives the next
        /// field. The signed attributes are optional and are recognised by the tag number of the
        /// fourth element. Example: a fourth element with tag number 0 is stored as
        /// signedAttributes, and the next two reads give the signature algorithm and the signature.
        /// With any other tag, the fourth element is itself the signature algorithm and
        /// signedAttributes stays null.
        /// </summary>
        public SignerInfo(Asn1Object source) : base(source)
        {
            // Only the first content byte is kept as the version, which holds for the small
            // single-byte CMS version values.
            version = Navigate(PdfNamedAction.b("", 8)).ContentBytes()[0];
            issuer = Navigate(PdfNamedAction.b("", 8));
            digestAlgorithm = new Asn1Sequence(Navigate(PdfNamedAction.b("", 8)));
            Asn1Object next = Navigate(PdfNamedAction.b("", 8));
            if (next.TagNumber() != 0)
            {
                signatureAlgorithm = new Asn1Sequence(next);
                signature = Navigate(PdfNamedAction.b("", 8)).ContentBytes();
                unsignedAttributes = Navigate(PdfNamedAction.b("", 8));
                return;
            }
            signedAttributes = next;
            signatureAlgorithm = new Asn1Sequence(Navigate(PdfNamedAction.b("", 8)));
            signature = Navigate(PdfNamedAction.b("", 8)).ContentBytes();
            unsignedAttributes = Navigate(PdfNamedAction.b("", 8));
        }

        /// <summary>
        /// Builds a signer SEQUENCE (tag 48) with version 1 and no signed or unsigned attributes.
        /// The signature value must therefore be made directly over the content digest, as
        /// CreateSignature does.
        /// </summary>
        public SignerInfo(Asn1Object issuerAndSerial, Asn1Sequence digestAlgorithmId, Asn1Sequence signatureAlgorithmId, byte[] signatureValue)
        {
            Tag = 48;
            AddChild(new Asn1Object(ASN1Tag.INTEGER, new byte[] { 1 }));
            AddChild(issuerAndSerial);
            AddChild((Asn1Object)digestAlgorithmId);
            AddChild((Asn1Object)signatureAlgorithmId);
            // The raw signature bytes go in as an OCTET STRING, which the parsing constructor
            // reads back with ContentBytes.
            AddChild(new Asn1Object(ASN1Tag.OCTET_STRING, signatureValue));
        }
    }

    /// <summary>
    /// A SignedData that either comes from a DER or hex encoding, for Verify, or is built empty for
    /// signing; it is also the ISignatureHandler used for PDF signatures.
    /// </summary>
    internal class SignedData : Asn1Object, ISignatureHandler
    {
        private const string PathVersion = "/1/0/0";
        private const string PathDigestAlgorithms = "/1/0/1";
        private const string PathContentInfo = "/1/0/2";
        private const string PathCertificates = "/1/0/3";
        private const string PathSignerRoot = "/1/0/4";
        private const string PathSignerInfos = "/1/0/5";

        /// <summary>
        /// Keeps the bytes given to Decode so that Verify can decode them again with the Pkcs
        /// object; it stays null when built by the constructor that only takes the detached flag.
        /// </summary>
        private byte[] encodedData;
        /// <summary>
        /// Holds the encoding of the last certificate read by ParseCertificates.
        /// </summary>
        private byte[] certificateBytes;
        /// <summary>
        /// Set by each constructor after Decode; chooses embedded or detached content in Verify and
        /// CreateSignature.
        /// </summary>
        private bool isDetached;
        private int version;
        private Asn1Set digestAlgorithms;
        private Asn1Sequence contentInfo;
        private X509Certificate2Collection certificates;
        private Asn1Object signerRoot;
        private ArrayList signerInfos;

        public bool IsDetached
        {
            get { return isDetached; }
        }

        public int Version
        {
            get { return version; }
        }

        public Asn1Set DigestAlgorithms
        {
            get { return digestAlgorithms; }
        }

        public Asn1Sequence ContentInfo
        {
            get { return contentInfo; }
        }

        public X509Certificate2Collection Certificates
        {
            get { return certificates; }
        }

        public Asn1Object SignerRoot
        {
            get { return signerRoot; }
        }

        public ArrayList SignerInfos
        {
            get { return signerInfos; }
        }

        /// <summary>
        /// Requires a constructed node and throws otherwise. Each child's full encoding becomes one
        /// X509Certificate2, so a node with no children gives an empty collection.
        /// </summary>
        private X509Certificate2Collection ParseCertificates(Asn1Object node)
        {
            if (!node.IsConstructed())
            {
                throw new Exception(PdfNamedAction.b("", 2));
            }
            X509Certificate2Collection collection = new X509Certificate2Collection();
            for (int i = 0; i < node.ChildCount(); i++)
            {
                certificateBytes = node.GetChild(i).Encoded();
                collection.Add(new X509Certificate2(certificateBytes));
            }
            return collection;
        }

        /// <summary>
        /// A null node gives a null list, so a missing signer set leaves signerInfos null and
        /// Verify later returns false through its catch.
        /// </summary>
        private ArrayList ParseSignerInfos(Asn1Object node)
        {
            if (node == null)
            {
                return null;
            }
            if (!node.IsConstructed())
            {
                throw new Exception(PdfNamedAction.b("", 6));
            }
            ArrayList list = new ArrayList();
            for (int i = 0; i < node.ChildCount(); i++)
            {
                list.Add(new SignerInfo(node.GetChild(i)));
            }
            return list;
        }

        /// <summary>
        /// Checks the lengths first, then compares byte by byte; a null array throws, which
        /// Verify's outer catch turns into false.
        /// </summary>
        private bool BytesEqual(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }

        public string SubFilter
        {
            get { return PdfNamedAction.b("", 18); }
        }

        public string Algorithm
        {
            get
            {
                if (!isDetached)
                {
                    return PdfNamedAction.b("", 9);
                }
                return PdfNamedAction.b("", 9);
            }
        }

        /// <summary>
        /// This handler always reports itself as signed.
        /// </summary>
        public bool IsSigned
        {
            get { return true; }
        }

        /// <summary>
        /// ReadFromBytes must fill the tree before any Navigate call, because each later read
        /// depends on it.
        /// </summary>
        private void Decode(byte[] data)
        {
            encodedData = data;
            ReadFromBytes(data);
            version = Navigate(PdfNamedAction.b("", 14)).ContentBytes()[0];
            digestAlgorithms = new Asn1Set(Navigate(PdfNamedAction.b("", 14)));
            contentInfo = new Asn1Sequence(Navigate(PdfNamedAction.b("", 14)));
            // Only two content-type OIDs are accepted; any other content info stops decoding with
            // an exception.
            if (contentInfo.Oid() != PdfNamedAction.b("", 14) && contentInfo.Oid() != PdfNamedAction.b("", 14))
            {
                throw new Exception(PdfNamedAction.b("", 14));
            }
            Asn1Object next = Navigate(PdfNamedAction.b("", 14));
            // The element after the content info is classified by its tag number. Case 0 holds the
            // certificates and is followed by signerRoot. Case 1 is itself signerRoot and means
            // there are no certificates. Any other tag means neither is present.
            switch (next.TagNumber())
            {
                case 0:
                    certificates = ParseCertificates(next);
                    signerRoot = Navigate(PdfNamedAction.b("", 14));
                    signerInfos = ParseSignerInfos(Navigate(PdfNamedAction.b("", 14)));
                    break;
                case 1:
                    certificates = null;
                    signerRoot = next;
                    signerInfos = ParseSignerInfos(Navigate(PdfNamedAction.b("", 14)));
                    break;
                default:
                    certificates = null;
                    signerRoot = null;
                    signerInfos = ParseSignerInfos(Navigate(PdfNamedAction.b("", 14)));
                    break;
            }
            // Drops an element that was read as signerRoot without tag number 1, then reads the
            // signer infos again. Example: certificates under [0] followed directly by the signer
            // SET (tag number 17) fail the check, so signerRoot becomes null.
            if (signerRoot != null && signerRoot.TagNumber() != 1)
            {
                signerRoot = null;
                signerInfos = ParseSignerInfos(Navigate(PdfNamedAction.b("", 14)));
            }
        }

        /// <summary>
        /// Works only on the first SignerInfo and picks the hash from the name of its digest
        /// algorithm, with CustomHashAlgorithm for any other name. The result is true only when the
        /// SignedTaldaren check passes and no digest mismatch was found; any exception gives false.
        /// </summary>
        public bool Verify(byte[] data)
        {
            bool result;
            try
            {
                // A null or empty signerInfos throws here, and the outer catch makes the result
                // false.
                SignerInfo signer = (SignerInfo)signerInfos[0];
                HashAlgorithm hash = null;
                string algorithm = signer.DigestAlgorithm.OidName();
                // The first branch also accepts any algorithm name that begins with the compared
                // string.
                if (algorithm == PdfNamedAction.b("", 1) || algorithm.StartsWith(PdfNamedAction.b("", 1)))
                {
                    hash = SHA256.Create();
                }
                else if (algorithm == PdfNamedAction.b("", 1))
                {
                    hash = SHA384.Create();
                }
                else if (algorithm == PdfNamedAction.b("", 1))
                {
                    hash = SHA512.Create();
                }
                else if (algorithm == PdfNamedAction.b("", 1))
                {
                    hash = MD5.Create();
                }
                else
                {
                    hash = new CustomHashAlgorithm();
                }

                bool digestMismatch = false;
                // With embedded content, the expected digest is the content itself, as written by
                // CreateSignature in non-detached mode.
                if (contentInfo.Value() != null)
                {
                    Asn1Object content = contentInfo.Value().GetChild(0);
                    // Follows first children down to a leaf so that ContentBytes gives the
                    // primitive value and not a wrapper.
                    while (content.ChildCount() > 0)
                    {
                        content = content.GetChild(0);
                    }
                    digestMismatch = !BytesEqual(content.ContentBytes(), hash.ComputeHash(data));
                    if (signer.SignedAttributes == null)
                    {
                        hash.ComputeHash(content.ContentBytes());
                    }
                    else
                    {
                        byte[] signedBytes = signer.SignedAttributes.Encoded();
                        // Signed attributes are stored under the implicit [0] tag. As CMS
                        // requires, they are hashed with a SET tag, so the first byte is replaced
                        // with 49 (0x31).
                        signedBytes[0] = 49;
                        hash.ComputeHash(signedBytes);
                    }
                }
                else if (signerInfos != null && signerInfos[0] != null && ((SignerInfo)signerInfos[0]).SignedAttributes != null)
                {
                    Asn1Object attributes = ((SignerInfo)signerInfos[0]).SignedAttributes;
                    byte[] attributeBytes = attributes.Encoded();
                    attributeBytes[0] = 49;
                    hash.ComputeHash(attributeBytes);
                    // Starts as a mismatch, so a signer with no matching digest attribute fails
                    // verification.
                    digestMismatch = true;
                    for (int i = 0; i < attributes.ChildCount(); i++)
                    {
                        if (OidParser.GetName(attributes.GetChild(i).GetChild(0).ObjectIdentifier()) == PdfNamedAction.b("", 1))
                        {
                            // The attribute value is child 1, a SET whose first element holds the
                            // expected digest; the loop stops at the first matching digest.
                            digestMismatch = !BytesEqual(attributes.GetChild(i).GetChild(1).GetChild(0).ContentBytes(), hash.ComputeHash(data));
                            if (!digestMismatch)
                            {
                                break;
                            }
                        }
                        else if (OidParser.GetName(attributes.GetChild(i).GetChild(0).ObjectIdentifier()) == PdfNamedAction.b("", 1))
                        {
                            // For this second attribute type, each certificate in the attached
                            // chain is wrapped and validated one by one.
                            CertificateChain chain = new CertificateChain(attributes.GetChild(i).GetChild(1));
                            if (chain.Certificates() != null)
                            {
                                for (int j = 0; j < chain.Certificates().ChildCount(); j++)
                                {
                                    SignerCertificate certificate = new SignerCertificate(chain.Certificates().GetChild(j));
                                    certificate.Validate();
                                }
                            }
                        }
                    }
                }

                // For detached signatures, the data is passed in as the content so that the check
                // can be made against it.
                Pkcs.SignedTaldaren taldaren = null;
                if (!isDetached)
                {
                    taldaren = new Pkcs.SignedTaldaren();
                }
                else
                {
                    Pkcs.ContentInfo detachedContent = new Pkcs.ContentInfo(data);
                    taldaren = new Pkcs.SignedTaldaren(detachedContent, true);
                }
                // Needs encodedData, which only the decoding constructors set.
                taldaren.Decode(encodedData);
                try
                {
                    // A CryptographicException becomes false here; other exceptions reach the
                    // outer catch.
                    taldaren.CheckSignature(true);
                    result = !digestMismatch;
                }
                catch (CryptographicException)
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Walks the top-level fields of the first child of the parsed certificate, its
        /// TBSCertificate. The only direct INTEGER there is the serial number, because the X.509
        /// version sits inside an explicit [0]. Of the SEQUENCE fields (tag byte 48), the first is
        /// the signature algorithm and is skipped, and the second is taken as the issuer. Any field
        /// that is not found stays null and is added as null.
        /// </summary>
        private Asn1Object BuildIssuerAndSerial(X509Certificate certificate)
        {
            Asn1Object issuerName = null;
            Asn1Object serialNumber = null;
            Asn1Object parsed = new Asn1Object(certificate.GetRawCertData());
            bool skippedFirst = false;
            for (int i = 0; i < parsed.GetChild(0).ChildCount(); i++)
            {
                Asn1Object field = parsed.GetChild(0).GetChild(i);
                if (field.TagType() == ASN1Tag.INTEGER)
                {
                    serialNumber = field;
                }
                else if (field.TagByte() == 48)
                {
                    if (skippedFirst)
                    {
                        issuerName = field;
                        break;
                    }
                    skippedFirst = true;
                }
            }
            // IssuerAndSerialNumber is a SEQUENCE of the issuer followed by the serial.
            Asn1Object issuerAndSerial = new Asn1Object((byte)48);
            issuerAndSerial.AddChild(issuerName);
            issuerAndSerial.AddChild(serialNumber);
            return issuerAndSerial;
        }

        public SignatureResult Sign(byte[] data, SignatureSource source)
        {
            return CreateSignature(data, source, (SignatureOptions)null, (SignatureExtras)null);
        }

        /// <summary>
        /// Builds version 1 and a digest algorithm set with one entry whose parameters are NULL,
        /// then the content info, the certificates and one signer. The outer SEQUENCE is finally
        /// placed under a [0] wrapper.
        /// </summary>
        private SignatureResult CreateSignature(byte[] data, SignatureSource source, SignatureOptions options, SignatureExtras extras)
        {
            Asn1Object signedData = new Asn1Object((byte)48);
            signedData.AddChild(new Asn1Object(ASN1Tag.INTEGER, new byte[] { 1 }));
            Asn1Set digestAlgorithmSet = new Asn1Set();
            Asn1Sequence digestAlgorithm = new Asn1Sequence(PdfNamedAction.b("", 13), new Asn1Object(ASN1Tag.NULL));
            digestAlgorithmSet.AddChild((Asn1Object)digestAlgorithm);
            signedData.AddChild((Asn1Object)digestAlgorithmSet);
            Asn1Sequence content = null;
            CustomHashAlgorithm hash = new CustomHashAlgorithm();
            // In embedded mode this first digest becomes the content, and the signature covers a
            // hash of it. Example: D1 = H(data) is stored as an OCTET STRING under [0], and the
            // signed digest is H(D1). This matches Verify, which compares the leaf content with
            // H(data).
            byte[] digest = hash.ComputeHash(data);
            if (!IsDetached)
            {
                Asn1Object wrappedDigest = new Asn1Object((byte)160, new Asn1Object(ASN1Tag.OCTET_STRING, digest));
                content = new Asn1Sequence(PdfNamedAction.b("", 13), wrappedDigest);
                digest = hash.ComputeHash(content.Value().GetChild(0).ContentBytes());
            }
            else
            {
                // Detached content info carries only its OID, and the signature is made directly
                // over H(data).
                content = new Asn1Sequence(PdfNamedAction.b("", 13), (Asn1Object)null);
            }
            signedData.AddChild((Asn1Object)content);
            Asn1Object certificateSet = new Asn1Object((byte)49);
            for (int i = 0; i < source.Certificates().Count; i++)
            {
                certificateSet.AddChild(new Asn1Object(source.Certificates()[i].GetRawCertData()));
            }
            // Takes the SET's content bytes and not its encoding, so the certificates sit directly
            // under the constructed [0] tag (160), which is the form Decode reads as case 0.
            Asn1Object certificateBlock = new Asn1Object((byte)160, certificateSet.ContentBytes());
            signedData.AddChild(certificateBlock);
            Asn1Object signerSet = new Asn1Object((byte)49);
            Asn1Sequence signatureAlgorithm = new Asn1Sequence(PdfNamedAction.b("", 13), new Asn1Object(ASN1Tag.NULL));
            // The first key is cast to RSA, so a non-RSA key throws. CreateSignature signs the
            // precomputed digest, so the hash name set on the next line must match the digest's
            // algorithm.
            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter((RSA)source.Keys()[0]);
            formatter.SetHashAlgorithm(PdfNamedAction.b("", 13));
            byte[] signatureValue = formatter.CreateSignature(digest);
            // The signer is named after the first certificate, so that certificate has to belong
            // to the first key.
            SignerInfo signer = new SignerInfo(BuildIssuerAndSerial(source.Certificates()[0]), digestAlgorithm, signatureAlgorithm, signatureValue);
            signerSet.AddChild(signer);
            signedData.AddChild(signerSet);
            Asn1Object wrapper = new Asn1Object((byte)160);
            wrapper.AddChild(signedData);
            SignatureResult signatureResult = new SignatureResult(PdfNamedAction.b("", 13), wrapper);
            return signatureResult;
        }

        /// <summary>
        /// Hex form of the full encoding of the result from CreateSignature.
        /// </summary>
        private string SignToHex(byte[] data, SignatureSource source, SignatureOptions options, SignatureExtras extras)
        {
            return CreateSignature(data, source, options, extras).EncodedHex(0);
        }

        /// <summary>
        /// SignatureSource reads the certificates and keys from the stream with the password; the
        /// three stream overloads differ only in the options and extras they pass on.
        /// </summary>
        public string Sign(byte[] data, Stream certificateStream, string password)
        {
            return SignToHex(data, new SignatureSource(certificateStream, password), (SignatureOptions)null, (SignatureExtras)null);
        }

        public string SignFromStreamWithOptions(byte[] data, Stream certificateStream, string password, SignatureOptions options)
        {
            return SignToHex(data, new SignatureSource(certificateStream, password), options, (SignatureExtras)null);
        }

        public string SignFromStreamFull(byte[] data, Stream certificateStream, string password, SignatureOptions options, SignatureExtras extras)
        {
            return SignToHex(data, new SignatureSource(certificateStream, password), options, extras);
        }

        /// <summary>
        /// Decode does not read isDetached, so setting the flag after decoding still gives Verify
        /// the right mode.
        /// </summary>
        public SignedData(string hex, bool detached)
        {
            Decode(Asn1Object.ToByteArray(hex));
            isDetached = detached;
        }

        public SignedData(byte[] data, bool detached)
        {
            Decode(data);
            isDetached = detached;
        }

        /// <summary>
        /// Nothing is decoded here, so the parsed fields stay null; such an object can sign, but
        /// Verify returns false.
        /// </summary>
        public SignedData(bool detached)
        {
            isDetached = detached;
        }

        /// <summary>
        /// Returns the first decoded certificate, or null when decoding found no certificate block.
        /// </summary>
        public X509Certificate Certificate
        {
            get
            {
                if (Certificates != null && Certificates.Count > 0)
                {
                    return Certificates[0];
                }
                return null;
            }
        }

        public byte[] Signature
        {
            get { return certificateBytes; }
        }
    }
}
