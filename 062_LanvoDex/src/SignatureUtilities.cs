using System;

internal class SignatureUtilities {
    public SignatureUtilities() {
    }

    internal class SignerInfo : Asn1Element {
        private const string Path0 = "/0";
        private const string Path1 = "/1";
        private const string Path2 = "/2";
        private const string Path3 = "/3";
        private const string Path4 = "/4";
        private const string Path5 = "/5";
        private const string Path6 = "/6";
        private int version;

        private Asn1Element issuer;

        private AlgorithmIdentifier algorithm;

        private Asn1Element content;

        private AlgorithmIdentifier digestAlgorithm;

        private byte[] signature;

        private Asn1Element attributes;

        public int Version() {
            return this.version;
        }

        public Asn1Element Issuer() {
            return this.issuer;
        }

        public AlgorithmIdentifier Algorithm() {
            return this.algorithm;
        }

        public Asn1Element Content() {
            return this.content;
        }

        public AlgorithmIdentifier DigestAlgorithm() {
            return this.digestAlgorithm;
        }

        public byte[] Signature() {
            return this.signature;
        }

        public Asn1Element Attributes() {
            return this.attributes;
        }

        public SignerInfo(Asn1Element element)
            : base(element) {
            Asn1Element next;

            var key = 13;
            this.version = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                .GetContentBytes()[0];
            this.issuer = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            this.algorithm = new AlgorithmIdentifier(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
            next = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            if (next.GetTagNumberByte() != 0) {
                this.digestAlgorithm = new AlgorithmIdentifier(next);
                this.signature = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                    .GetContentBytes();
                this.attributes = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            } else {
                this.content = next;
                this.digestAlgorithm = new AlgorithmIdentifier(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
                this.signature = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                    .GetContentBytes();
                this.attributes = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            }
        }

        public SignerInfo(Asn1Element issuerAndSerial, AlgorithmIdentifier digestAlgorithm, AlgorithmIdentifier signatureAlgorithm, byte[] signature) {
            this.tag = 48;
            AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] {1}));
            AddChild(issuerAndSerial);
            AddChild(digestAlgorithm);
            AddChild(signatureAlgorithm);
            AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, signature));
        }
    }

    internal class SignedData : Asn1Element, IPayloadCodec {
        private const string SignedDataPath0 = "/1/0/0";
        private const string SignedDataPath1 = "/1/0/1";
        private const string SignedDataPath2 = "/1/0/2";
        private const string SignedDataPath3 = "/1/0/3";
        private const string SignedDataPath4 = "/1/0/4";
        private const string SignedDataPath5 = "/1/0/5";
        private byte[] certificateData;
        private bool detached;

        private int version;

        private Asn1Set digestAlgorithms;

        private AlgorithmIdentifier contentType;

        private System.Security.Cryptography.X509Certificates.X509CertificateCollection certificates;

        private Asn1Element signerInfo;

        private System.Collections.ArrayList signers;

        public bool IsDetached() {
            return this.detached;
        }

        public int Name() {
            return this.version;
        }

        public Asn1Set DigestAlgorithms() {
            return this.digestAlgorithms;
        }

        public AlgorithmIdentifier Version() {
            return this.contentType;
        }

        public System.Security.Cryptography.X509Certificates.X509CertificateCollection Certificates() {
            return this.certificates;
        }

        public Asn1Element SignerInfo() {
            return this.signerInfo;
        }

        public System.Collections.ArrayList Signers() {
            return this.signers;
        }

        private System.Security.Cryptography.X509Certificates.X509CertificateCollection ParseCertificates(Asn1Element element) {
            if (!element.IsConstructed())
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));

            var collection = new System.Security.Cryptography.X509Certificates.X509CertificateCollection();
            for (int index = 0; index < element.ChildCount(); index++) {
                this.certificateData = element.GetChild(index)
                    .ToByteArray();
                collection.Add(new System.Security.Cryptography.X509Certificates.X509Certificate(this.certificateData));
            }

            return collection;
        }

        private System.Collections.ArrayList ParseSigners(Asn1Element element) {
            if (element == null)
                return null;

            if (!element.IsConstructed())
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));

            var list = new System.Collections.ArrayList();
            for (int index = 0; index < element.ChildCount(); index++)
                list.Add(new SignatureUtilities.SignerInfo(element.GetChild(index)));

            return list;
        }

        private bool BytesEqual(byte[] first, byte[] second) {
            if (first.Length != second.Length)
                return false;

            for (int index = 0; index < first.Length; index++) {
                if (first[index] != second[index])
                    return false;
            }

            return true;
        }

        public string HashAlgorithmName() {
            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
        }

        string IPayloadCodec.Name() {
            return this.HashAlgorithmName();
        }

        public string Payload() {
            if (!this.detached) {
                return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
            }

            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
        }

        string IPayloadCodec.Version() {
            return this.Payload();
        }

        public bool SupportsVerification() {
            return true;
        }

#if LANVODEX_062_UNNAMED_DECLS // IPayloadCodec declares no SupportsVerification; nothing calls it through the interface
        bool IPayloadCodec.SupportsVerification() {
            return this.SupportsVerification();
        }
#endif

        private void Load(byte[] data) {
            Asn1Element element;
            byte tagNumber;

            var key = 19;
            this.Decode(data);
            this.version = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                .GetContentBytes()[0];
            this.digestAlgorithms = new Asn1Set(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
            this.contentType = new AlgorithmIdentifier(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
            if (this.contentType.Oid() != LanvoDex.Actions.PdfNamedAction.DecryptString("", key)
                && this.contentType.Oid() != LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));

            element = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            tagNumber = element.GetTagNumberByte();
            switch (tagNumber) {
                case 0:
                    this.certificates = this.ParseCertificates(element);
                    this.signerInfo = FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                    this.signers = this.ParseSigners(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
                    break;

                case 1:
                    this.certificates = null;
                    this.signerInfo = element;
                    this.signers = this.ParseSigners(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
                    break;

                default:
                    this.certificates = null;
                    this.signerInfo = null;
                    this.signers = this.ParseSigners(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
                    break;
            }

            if (this.signerInfo != null && this.signerInfo.GetTagNumberByte() != 1) {
                this.signerInfo = null;
                this.signers = this.ParseSigners(FindByPath(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)));
            }
        }

        public bool UnescapeBytes(byte[] data) {
            bool result;

            var key = 16;
            try {
                System.Security.Cryptography.X509Certificates.X509Certificate certificate = null;
                foreach (System.Security.Cryptography.X509Certificates.X509Certificate candidate in this.certificates) {
                    if (this.BytesEqual(this.BuildIssuerAndSerial(candidate).ToByteArray(), ((SignatureUtilities.SignerInfo)this.signers[0]).Issuer().ToByteArray()))
                        certificate = candidate;
                }
                var publicKey = new PdfFileId(certificate.GetPublicKey());
                var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                var parameters = default(System.Security.Cryptography.RSAParameters);
                parameters.Modulus = publicKey.FirstValue();
                parameters.Exponent = publicKey.SecondValue();
                rsa.ImportParameters(parameters);
                var signer = (SignatureUtilities.SignerInfo)this.signers[0];
                var deformatter = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter(rsa);
                System.Security.Cryptography.HashAlgorithm hashAlgorithm = null;

                if (signer.Algorithm().OidName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                    hashAlgorithm = System.Security.Cryptography.SHA256.Create();
                } else if (signer.Algorithm().OidName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                    hashAlgorithm = System.Security.Cryptography.SHA384.Create();
                } else if (signer.Algorithm().OidName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                    hashAlgorithm = System.Security.Cryptography.SHA512.Create();
                } else if (signer.Algorithm().OidName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                    hashAlgorithm = System.Security.Cryptography.MD5.Create();
                } else {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
                    hashAlgorithm = new Sha1Hasher();
                }

                byte[] hash;
                bool mismatch = false;
                if (this.contentType.Parameters() != null) {
                    hash = hashAlgorithm.ComputeHash(this.contentType.Parameters()
                        .GetChild(0)
                        .GetContentBytes());
                    mismatch = !this.BytesEqual(this.contentType.Parameters()
                        .GetChild(0)
                        .GetContentBytes(), hashAlgorithm.ComputeHash(data));
                } else if (this.signers == null
                    || this.signers[0] == null
                    || ((SignatureUtilities.SignerInfo)this.signers[0]).Content() == null) {
                    hash = hashAlgorithm.ComputeHash(data);
                } else {
                    Asn1Element signedAttributes = ((SignatureUtilities.SignerInfo)this.signers[0]).Content();
                    byte[] encoded = signedAttributes.ToByteArray();
                    encoded[0] = 49;
                    hash = hashAlgorithm.ComputeHash(encoded);
                    mismatch = true;
                    for (int index = 0; index < signedAttributes.ChildCount(); index++) {
                        if (ObjectIdentifiers.GetOidName(signedAttributes.GetChild(index)
                                .GetChild(0)
                                .GetObjectIdentifier()) == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) {
                            mismatch = !this.BytesEqual(signedAttributes.GetChild(index)
                                .GetChild(1)
                                .GetChild(0)
                                .GetContentBytes(), hashAlgorithm.ComputeHash(data));
                            if (!mismatch)
                                break;
                        } else if (ObjectIdentifiers.GetOidName(signedAttributes.GetChild(index)
                                .GetChild(0)
                                .GetObjectIdentifier()) == LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) {
                            var attribute = new Asn1Attribute(signedAttributes.GetChild(index)
                                .GetChild(1));
                            if (attribute.Values() != null) {
                                for (int valueIndex = 0; valueIndex < attribute.Values().ChildCount(); valueIndex++) {
                                    var entry = new AttributeEntry(attribute.Values().GetChild(valueIndex));
                                    entry.Parse();
                                }
                            }
                        }
                    }
                }

                if (mismatch)
                    result = false;
                else
                    result = deformatter.VerifySignature(hash, signer.Signature());
            } catch {
                result = false;
            }

            return result;
        }

        bool IPayloadCodec.FormatHex(byte[] data) {
            return this.UnescapeBytes(data);
        }

        private Asn1Element BuildIssuerAndSerial(System.Security.Cryptography.X509Certificates.X509Certificate certificate) {
            Asn1Element issuer = null;
            Asn1Element serial = null;
            var certificateElement = new Asn1Element(certificate.GetRawCertData());
            bool sequenceSeen = false;

            for (int index = 0; index < certificateElement.GetChild(0).ChildCount(); index++) {
                Asn1Element field = certificateElement.GetChild(0)
                    .GetChild(index);
                if (field.GetTagType() == LanvoDex.Security.ASN1Tag.INTEGER) {
                    serial = field;
                } else if (field.GetTagByte() == 48) {
                    if (sequenceSeen) {
                        issuer = field;
                        break;
                    }

                    sequenceSeen = true;
                }
            }

            var result = new Asn1Element(48);
            result.AddChild(issuer);
            result.AddChild(serial);
            return result;
        }

        public ContentInfo Sign(byte[] data, PfxCertificateReader reader) {
            return this.BuildSignedData(data, reader, null, null);
        }

        private ContentInfo BuildSignedData(byte[] data, PfxCertificateReader reader, SignerText text, StringPair2 pair) {
            var key = 3;
            var signedData = new Asn1Element(48);
            signedData.AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] {1}));
            var digestAlgorithmSet = new Asn1Set();
            var digestAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
            digestAlgorithmSet.AddChild(digestAlgorithm);
            signedData.AddChild(digestAlgorithmSet);
            AlgorithmIdentifier contentInfo = null;
            var hasher = new Sha1Hasher();
            byte[] hash = hasher.ComputeHash(data);
            if (!this.IsDetached()) {
                var content = new Asn1Element(160, new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, hash));
                contentInfo = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), content);
                hash = hasher.ComputeHash(contentInfo.Parameters()
                    .GetChild(0)
                    .GetContentBytes());
            } else {
                contentInfo = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), (Asn1Element)null);
            }

            signedData.AddChild(contentInfo);
            var certificateSet = new Asn1Element(49);
            for (int index = 0; index < reader.Certificates().Count; index++)
                certificateSet.AddChild(new Asn1Element(reader.Certificates()[index].GetRawCertData()));

            var certificatesElement = new Asn1Element(160, certificateSet.GetContentBytes());
            signedData.AddChild(certificatesElement);
            var signerInfos = new Asn1Element(49);
            var signatureAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
            var formatter = new System.Security.Cryptography.RSAPKCS1SignatureFormatter((System.Security.Cryptography.RSA)reader.PrivateKeys()[0]);
            formatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
            byte[] signature = formatter.CreateSignature(hash);
            var signer = new SignatureUtilities.SignerInfo(this.BuildIssuerAndSerial(reader.Certificates()[0]), digestAlgorithm, signatureAlgorithm, signature);
            signerInfos.AddChild(signer);
            signedData.AddChild(signerInfos);
            var wrapper = new Asn1Element(160);
            wrapper.AddChild(signedData);
            return new ContentInfo(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), wrapper);
        }

        private string SignToHex(byte[] data, PfxCertificateReader reader, SignerText text, StringPair2 pair) {
            return this.BuildSignedData(data, reader, text, pair).ToHexString(0);
        }

        public string Encode(byte[] data, System.IO.Stream stream, string password) {
            return this.SignToHex(data, new PfxCertificateReader(stream, password), null, null);
        }

        public string Sign(byte[] data, System.IO.Stream stream, string password, SignerText text) {
            return this.SignToHex(data, new PfxCertificateReader(stream, password), text, null);
        }

        public string Sign(byte[] data, System.IO.Stream stream, string password, SignerText text, StringPair2 pair) {
            return this.SignToHex(data, new PfxCertificateReader(stream, password), text, pair);
        }

        public SignedData(string data, bool detached) {
            this.Load(Asn1Element.StringToBytes(data));
            this.detached = detached;
        }

        public SignedData(byte[] data, bool detached) {
            this.Load(data);
            this.detached = detached;
        }

        public SignedData(bool detached) {
            this.detached = detached;
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate LeadCertificate() {
            if (this.Certificates().Count > 0) {
                return this.Certificates()[0];
            }

            return null;
        }

#if LANVODEX_062_UNNAMED_DECLS // IPayloadCodec declares no LeadCertificate; nothing calls it through the interface
        System.Security.Cryptography.X509Certificates.X509Certificate IPayloadCodec.LeadCertificate() {
            return this.LeadCertificate();
        }
#endif

        public byte[] CertificateData() {
            return this.certificateData;
        }

        byte[] IPayloadCodec.Payload() {
            return this.CertificateData();
        }
    }
}
