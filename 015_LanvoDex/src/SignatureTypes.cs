/// <summary>
/// Reads, checks and builds signed-data structures shaped like CMS/PKCS #7 SignedData, all held as
/// Asn1Element trees. SignerInfo turns one signer entry into typed fields, or builds a new entry
/// from an issuer, two algorithm identifiers and signature bytes. PkcsSignedData decodes a whole
/// structure through Load, which runs in the byte and hex constructors and fills the certificate,
/// content and signer fields that Verify then reads. Verify checks only the first signer, using the
/// certificate whose issuer-and-serial encoding matches it. CreateSignedData builds a new tree from
/// a CertificateLoader, and the public Sign methods wrap it.
/// </summary>
internal class SignatureTypes {
    public SignatureTypes() {
    }
    /// <summary>
    /// One signer entry. The parsing constructor fills every field from its child elements, and the
    /// building constructor only appends children, leaving the typed fields unset.
    /// </summary>
    internal class SignerInfo : Asn1Element {
        private const string ChildPath0 = "/0";
        private const string ChildPath1 = "/1";
        private const string ChildPath2 = "/2";
        private const string ChildPath3 = "/3";
        private const string ChildPath4 = "/4";
        private const string ChildPath5 = "/5";
        private const string ChildPath6 = "/6";
        private int version;
        private Asn1Element issuerName;
        private AlgorithmIdentifier digestAlgorithm;
        private Asn1Element signedAttributes;
        private AlgorithmIdentifier signatureAlgorithm;
        private byte[] signature;
        private Asn1Element unsignedAttributes;
        [System.Runtime.CompilerServices.SpecialName]
        public int GetVersion() {
            return version;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element GetIssuerName() {
            return issuerName;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier GetDigestAlgorithm() {
            return digestAlgorithm;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element GetSignedAttributes() {
            return signedAttributes;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier GetSignatureAlgorithm() {
            return signatureAlgorithm;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public byte[] GetSignature() {
            return signature;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element GetUnsignedAttributes() {
            return unsignedAttributes;
        }
        /// <summary>
        /// Signed attributes are optional, so the element after the digest algorithm decides which
        /// of two layouts is read. When it is absent, signedAttributes stays null, which is what
        /// Verify's attribute branch checks for.
        /// </summary>
        public SignerInfo(Asn1Element element) : base(element) {
            Asn1Element next;
            // Only the first content byte is kept, so an INTEGER with content {0x01} gives version
            // 1.
            version = GetByPath("").EncodeContent()[0];
            issuerName = GetByPath("");
            digestAlgorithm = new AlgorithmIdentifier(GetByPath(""));
            next = GetByPath("");
            // A tag number other than 0 means this element is already the signature algorithm, so
            // no signed attributes are present. Tag number 0 means it holds the signed attributes
            // and the signature algorithm follows.
            if (next.GetTagWithoutClass() != 0) {
                signatureAlgorithm = new AlgorithmIdentifier(next);
                signature = GetByPath("").EncodeContent();
                unsignedAttributes = GetByPath("");
                return;
            }
            signedAttributes = next;
            signatureAlgorithm = new AlgorithmIdentifier(GetByPath(""));
            signature = GetByPath("").EncodeContent();
            unsignedAttributes = GetByPath("");
        }
        /// <summary>
        /// Writes a SEQUENCE (tag 48) in signer-info order: version, issuer, digest algorithm,
        /// signature algorithm, signature. No signed attributes are written. The typed getters stay
        /// at their defaults on an object built this way.
        /// </summary>
        public SignerInfo(Asn1Element issuer, AlgorithmIdentifier digestAlgorithmId, AlgorithmIdentifier signatureAlgorithmId, byte[] signatureBytes) {
            tag = 48;
            // The version is always written as the single content byte 1, whatever the issuer
            // form.
            AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[]{1}));
            AddChild(issuer);
            AddChild((Asn1Element)digestAlgorithmId);
            AddChild((Asn1Element)signatureAlgorithmId);
            AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, signatureBytes));
        }
    }
    /// <summary>
    /// Parsed or freshly built signed data. Objects made with the bool-only constructor never run
    /// Load, so certificates and signerInfos stay null until signing. Verify on such an object ends
    /// in the catch and returns false.
    /// </summary>
    internal class PkcsSignedData : Asn1Element, ISignatureHandler {
        private const string SignedDataPath0 = "/1/0/0";
        private const string SignedDataPath1 = "/1/0/1";
        private const string SignedDataPath2 = "/1/0/2";
        private const string SignedDataPath3 = "/1/0/3";
        private const string SignedDataPath4 = "/1/0/4";
        private const string SignedDataPath5 = "/1/0/5";
        /// <summary>
        /// Left holding the encoding of the last certificate that ReadCertificates read.
        /// GetCertificateBytes returns it, and it stays null when no certificates were read.
        /// </summary>
        private byte[] certificateBytes;
        /// <summary>
        /// Set after Load has run. It affects only the status text and whether CreateSignedData
        /// embeds the digest, not how input is parsed.
        /// </summary>
        private bool isDetached;
        private int version;
        private DigestAlgorithmSet digestAlgorithms;
        private AlgorithmIdentifier contentInfo;
        private System.Security.Cryptography.X509Certificates.X509CertificateCollection certificates;
        private Asn1Element encapContent;
        private System.Collections.ArrayList signerInfos;
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetIsDetached() {
            return isDetached;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int GetVersion() {
            return version;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public DigestAlgorithmSet GetDigestAlgorithms() {
            return digestAlgorithms;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier GetContentInfo() {
            return contentInfo;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Security.Cryptography.X509Certificates.X509CertificateCollection GetCertificates() {
            return certificates;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element GetEncapContent() {
            return encapContent;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.ArrayList GetSignerInfos() {
            return signerInfos;
        }
        /// <summary>
        /// Each child's full encoding, tag included, is parsed as one X.509 certificate. An empty
        /// set gives an empty collection. A primitive element is rejected.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509CertificateCollection ReadCertificates(Asn1Element element) {
            if (!element.IsConstructed()) {
                throw new System.Exception("");
            }
            System.Security.Cryptography.X509Certificates.X509CertificateCollection collection = new System.Security.Cryptography.X509Certificates.X509CertificateCollection();
            for (int index = 0;index < element.GetChildCount();index++) {
                certificateBytes = element.GetChild(index).GetEncoded();
                collection.Add(new System.Security.Cryptography.X509Certificates.X509Certificate(certificateBytes));
            }
            return collection;
        }
        /// <summary>
        /// A null element gives null rather than an empty list. Each child becomes a SignerInfo, so
        /// a malformed child throws from its constructor.
        /// </summary>
        private System.Collections.ArrayList ReadSignerInfos(Asn1Element element) {
            if (element == null) {
                return null;
            }
            if (!element.IsConstructed()) {
                throw new System.Exception("");
            }
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            for (int index = 0;index < element.GetChildCount();index++) {
                list.Add((object)new SignatureTypes.SignerInfo(element.GetChild(index)));
            }
            return list;
        }
        /// <summary>
        /// Compares length first and then byte by byte. A null argument throws on .Length, which
        /// Verify's catch turns into false.
        /// </summary>
        private bool BytesEqual(byte[] first, byte[] second) {
            if (first.Length != second.Length) {
                return false;
            }
            for (int index = 0;index < first.Length;index++) {
                if (first[index] != second[index]) {
                    return false;
                }
            }
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetName() {
            return "";
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetStatusText() {
            if (isDetached) {
                return "";
            }
            return "";
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool CanSign() {
            return true;
        }
        /// <summary>
        /// Decodes into this element first, because every GetByPath call afterwards reads from the
        /// tree that DecodeBytes builds.
        /// </summary>
        private void Load(byte[] data) {
            DecodeBytes(data);
            version = GetByPath("").EncodeContent()[0];
            digestAlgorithms = new DigestAlgorithmSet(GetByPath(""));
            contentInfo = new AlgorithmIdentifier(GetByPath(""));
            // Input whose content type identifier is not the single accepted value is rejected
            // before any other field is read.
            if (contentInfo.GetObjectId() != "") {
                throw new System.Exception("");
            }
            Asn1Element element = GetByPath("");
            byte tagValue = element.GetTagWithoutClass();
            // The tag number of the element after the content info picks the layout. Tag 0 holds
            // certificates. Tag 1 is itself taken as encapsulated content. Any other tag means
            // neither is present.
            switch (tagValue) {
            case 0:
                certificates = ReadCertificates(element);
                encapContent = GetByPath("");
                signerInfos = ReadSignerInfos(GetByPath(""));
                break;
            case 1:
                certificates = null;
                encapContent = element;
                signerInfos = ReadSignerInfos(GetByPath(""));
                break;
            default:
                certificates = null;
                encapContent = null;
                signerInfos = ReadSignerInfos(GetByPath(""));
                break;
            }
            // Encapsulated content is kept only when its tag number is 1. Otherwise it is dropped
            // and the signer list is read again from another position.
            if (encapContent != null && encapContent.GetTagWithoutClass() != 1) {
                encapContent = null;
                signerInfos = ReadSignerInfos(GetByPath(""));
            }
        }
        /// <summary>
        /// Returns true only when every step succeeds and the RSA check passes. Any exception, such
        /// as no matching certificate, null certificates or an empty signer list, gives false.
        /// </summary>
        public bool Verify(byte[] data) {
            bool result;
            try {
                System.Security.Cryptography.X509Certificates.X509Certificate certificate = null;
                // The loop does not stop at the first match, so when several certificates match,
                // the last one is used. When none match, certificate stays null and the
                // GetPublicKey call below throws.
                foreach (System.Security.Cryptography.X509Certificates.X509Certificate candidate in certificates) {
                    if (BytesEqual(GetIssuerAndSerial(candidate).GetEncoded(), ((SignatureTypes.SignerInfo)signerInfos[0]).GetIssuerName().GetEncoded()))
                        certificate = candidate;
                }
                // The RSA key is rebuilt from the modulus and exponent taken from the
                // certificate's public key bytes.
                RsaPublicKey publicKey = new RsaPublicKey(certificate.GetPublicKey());
                System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                System.Security.Cryptography.RSAParameters parameters = default(System.Security.Cryptography.RSAParameters);
                parameters.Modulus = publicKey.GetModulus();
                parameters.Exponent = publicKey.GetExponent();
                rsa.ImportParameters(parameters);
                SignatureTypes.SignerInfo signerInfo = (SignatureTypes.SignerInfo)signerInfos[0];
                System.Security.Cryptography.RSAPKCS1SignatureDeformatter deformatter = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter((System.Security.Cryptography.AsymmetricAlgorithm)rsa);
                deformatter.SetHashAlgorithm("");
                Sha1Hasher hasher = new Sha1Hasher();
                byte[] hash;
                bool digestMismatch = false;
                // Embedded content holds the digest of data. The signature covers the hash of
                // those embedded bytes, matching how CreateSignedData signs non-detached data. If
                // the embedded bytes differ from the hash of data, the result is false.
                if (contentInfo.GetValue() != null) {
                    hash = hasher.ComputeHash(contentInfo.GetValue().GetChild(0).EncodeContent());
                    digestMismatch = !BytesEqual(contentInfo.GetValue().GetChild(0).EncodeContent(), hasher.ComputeHash(data));
                } else if (signerInfos != null && signerInfos[0] != null && ((SignatureTypes.SignerInfo)signerInfos[0]).GetSignedAttributes() != null) {
                    // With signed attributes, the signature covers the attributes rather than the
                    // data.
                    Asn1Element attributes = ((SignatureTypes.SignerInfo)signerInfos[0]).GetSignedAttributes();
                    byte[] encoded = attributes.GetEncoded();
                    // The first byte is replaced with 49 (the SET tag) before hashing, as CMS
                    // requires for signed attributes whose stored encoding uses the [0] tag.
                    encoded[0] = 49;
                    hash = hasher.ComputeHash(encoded);
                    // Starts as a mismatch, so verification fails unless one attribute carries a
                    // digest equal to the hash of data.
                    digestMismatch = true;
                    for (int index = 0;index < attributes.GetChildCount();index++) {
                        if (OidDecoder.GetName(attributes.GetChild(index).GetChild(0).DecodeObjectIdentifier()) == "") {
                            // The attribute's first value is compared with the hash of data. The
                            // loop stops at the first match.
                            digestMismatch = !BytesEqual(attributes.GetChild(index).GetChild(1).GetChild(0).EncodeContent(), hasher.ComputeHash(data));
                            if (!digestMismatch) {
                                break;
                            }
                        } else if (OidDecoder.GetName(attributes.GetChild(index).GetChild(0).DecodeObjectIdentifier()) == "") {
                            // Each value of this attribute is parsed as a TbsCertificate. A parse
                            // failure throws and so gives false, but a successful parse does not
                            // change digestMismatch.
                            AttributeList values = new AttributeList(attributes.GetChild(index).GetChild(1));
                            if (values.GetValues() != null) {
                                for (int valueIndex = 0;valueIndex < values.GetValues().GetChildCount();valueIndex++) {
                                    TbsCertificate tbsCertificate = new TbsCertificate(values.GetValues().GetChild(valueIndex));
                                    tbsCertificate.HasHeaderValue();
                                }
                            }
                        }
                    }
                } else {
                    // Neither embedded content nor signed attributes: the signature must cover the
                    // hash of data directly.
                    hash = hasher.ComputeHash(data);
                }
                if (digestMismatch) {
                    result = false;
                } else {
                    result = deformatter.VerifySignature(hash, signerInfo.GetSignature());
                }
            } catch {
                // Every exception in parsing, key import or hashing ends here, so Verify reports
                // failure instead of throwing.
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Walks the TBS part of the certificate. INTEGER children are taken as the serial, the
        /// first SEQUENCE (tag 48) is skipped, and the second SEQUENCE is taken as the issuer name.
        /// The result is SEQUENCE(issuer, serial), which Verify compares byte for byte with a
        /// signer's issuer field.
        /// </summary>
        private Asn1Element GetIssuerAndSerial(System.Security.Cryptography.X509Certificates.X509Certificate certificate) {
            Asn1Element issuer = null;
            Asn1Element serial = null;
            Asn1Element parsed = new Asn1Element(certificate.GetRawCertData());
            bool algorithmSeen = false;
            for (int index = 0;index < parsed.GetChild(0).GetChildCount();index++) {
                Asn1Element child = parsed.GetChild(0).GetChild(index);
                // An INTEGER seen later replaces an earlier one, so the last INTEGER before the
                // issuer is the one kept.
                if (child.GetTagKind() == LanvoDex.Security.ASN1Tag.INTEGER) {
                    serial = child;
                    continue;
                }
                // Only SEQUENCE children count toward the issuer search, so context-tagged parts
                // of the certificate are passed over.
                if (child.GetTagByte() != 48) {
                    continue;
                }
                // The first SEQUENCE is skipped as the signature algorithm, so the issuer is the
                // second one.
                if (!algorithmSeen) {
                    algorithmSeen = true;
                    continue;
                }
                issuer = child;
                break;
            }
            Asn1Element result = new Asn1Element(48);
            result.AddChild(issuer);
            result.AddChild(serial);
            return result;
        }
        /// <summary>
        /// Signs without signing or timestamp options.
        /// </summary>
        public ObjectNode Sign(byte[] data, CertificateLoader loader) {
            return CreateSignedData(data, loader, null, null);
        }
        /// <summary>
        /// Assembles version 1, a one-entry digest algorithm set, the content info, a [0]
        /// certificate list, and a set holding one signer, all wrapped in [0] inside an ObjectNode.
        /// The first private key signs, and the first certificate supplies the issuer and serial.
        /// </summary>
        private ObjectNode CreateSignedData(byte[] data, CertificateLoader loader, SigningOptions options, TimestampOptions timestampOptions) {
            Asn1Element signedData = new Asn1Element(48);
            signedData.AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[]{1}));
            DigestAlgorithmSet digestSet = new DigestAlgorithmSet();
            // The parameters are an ASN.1 NULL. The same identifier object is reused as the
            // signer's digest algorithm.
            AlgorithmIdentifier digestAlgorithm = new AlgorithmIdentifier("", new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
            digestSet.AddChild((Asn1Element)digestAlgorithm);
            signedData.AddChild((Asn1Element)digestSet);
            AlgorithmIdentifier content = null;
            Sha1Hasher hasher = new Sha1Hasher();
            byte[] hash = hasher.ComputeHash(data);
            // When not detached, the hash of data is embedded inside [0] (tag 160). The hash of
            // those embedded bytes is then signed, so the signed value is hash(hash(data)), the
            // same chain Verify follows.
            if (!GetIsDetached()) {
                Asn1Element wrapped = new Asn1Element(160, new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, hash));
                content = new AlgorithmIdentifier("", wrapped);
                hash = hasher.ComputeHash(content.GetValue().GetChild(0).EncodeContent());
            } else {
                // When detached, the content info carries no value, so Verify later hashes the
                // data itself.
                content = new AlgorithmIdentifier("", null);
            }
            signedData.AddChild((Asn1Element)content);
            // Every certificate from the loader goes into a SET, in loader order.
            Asn1Element certificateSet = new Asn1Element(49);
            for (int index = 0;index < loader.Certificates2().Count;index++) {
                certificateSet.AddChild(new Asn1Element(loader.Certificates2()[index].GetRawCertData()));
            }
            // Only the SET's content bytes are placed under [0], so the SET tag is replaced by the
            // context tag.
            Asn1Element certificateList = new Asn1Element(160, certificateSet.EncodeContent());
            signedData.AddChild(certificateList);
            Asn1Element signerSet = new Asn1Element(49);
            AlgorithmIdentifier signatureAlgorithm = new AlgorithmIdentifier("", new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
            // The first private key must be an RSA key, or the cast throws.
            System.Security.Cryptography.RSAPKCS1SignatureFormatter formatter = new System.Security.Cryptography.RSAPKCS1SignatureFormatter((System.Security.Cryptography.AsymmetricAlgorithm)(System.Security.Cryptography.RSA)loader.PrivateKeys2()[0]);
            formatter.SetHashAlgorithm("");
            byte[] signature = formatter.CreateSignature(hash);
            // The signer names the first loader certificate, which should match the first private
            // key for Verify to succeed.
            SignatureTypes.SignerInfo signerInfo = new SignatureTypes.SignerInfo(GetIssuerAndSerial(loader.Certificates2()[0]), digestAlgorithm, signatureAlgorithm, signature);
            signerSet.AddChild((Asn1Element)signerInfo);
            signedData.AddChild(signerSet);
            // The outer [0] holds the signed-data SEQUENCE, and ObjectNode pairs it with a fixed
            // identifier string.
            Asn1Element wrapper = new Asn1Element(160);
            wrapper.AddChild(signedData);
            ObjectNode node = new ObjectNode("", wrapper);
            return node;
        }
        private string SignToHex(byte[] data, CertificateLoader loader, SigningOptions options, TimestampOptions timestampOptions) {
            // Builds the structure and returns it as hex text from GetHexPadded(0).
            return CreateSignedData(data, loader, options, timestampOptions).GetHexPadded(0);
        }
        /// <summary>
        /// Reads the certificates and keys from the stream with the password, then signs without
        /// options.
        /// </summary>
        public string SignData(byte[] data, System.IO.Stream certificateStream, string password) {
            return SignToHex(data, new CertificateLoader(certificateStream, password), null, null);
        }
        public string SignWithOptions(byte[] data, System.IO.Stream certificateStream, string password, SigningOptions options) {
            return SignToHex(data, new CertificateLoader(certificateStream, password), options, null);
        }
        public string SignWithTimestamp(byte[] data, System.IO.Stream certificateStream, string password, SigningOptions options, TimestampOptions timestampOptions) {
            return SignToHex(data, new CertificateLoader(certificateStream, password), options, timestampOptions);
        }
        /// <summary>
        /// Takes the structure as hex text, converts it to bytes and loads it.
        /// </summary>
        public PkcsSignedData(string hexData, bool detached) {
            Load(Asn1Element.StringToBytes(hexData));
            isDetached = detached;
        }
        public PkcsSignedData(byte[] data, bool detached) {
            Load(data);
            isDetached = detached;
        }
        /// <summary>
        /// Loads nothing, so this object can sign but has no parsed certificates or signers to
        /// verify against.
        /// </summary>
        public PkcsSignedData(bool detached) {
            isDetached = detached;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public System.Security.Cryptography.X509Certificates.X509Certificate GetCertificate() {
            if (GetCertificates().Count > 0) {
                return GetCertificates()[0];
            }
            return null;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public byte[] GetCertificateBytes() {
            return certificateBytes;
        }
    }
}
