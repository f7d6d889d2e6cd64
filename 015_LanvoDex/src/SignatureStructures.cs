/// <summary>
/// Reads and writes PKCS#7-shaped SignedData trees built from Asn1Object nodes, and signs or checks
/// data with RSA. SignerInfo either unpacks one signer entry from a parsed node or assembles a new
/// entry from its parts. The data-taking PkcsSignature constructors decode a whole blob into
/// version, digest algorithms, content info, certificates and signer infos, and Verify then uses
/// those fields to check a signature. Signing runs the other way: it hashes the data, signs with
/// the first private key of a PKCS#12 store and wraps the SignedData in a context [0] element. The
/// bool-only constructor decodes nothing, so Verify on such an instance ends in its catch and
/// returns false.
/// </summary>
internal class SignatureStructures {
    /// <summary>
    /// One signer entry. The parsing constructor fills every field, while the building constructor
    /// only adds child nodes, so the getters on a built instance return defaults.
    /// </summary>
    internal class SignerInfo : Asn1Object {
        private int version;

        private Asn1Object issuerAndSerial;

        private AlgorithmIdentifier digestAlgorithm;

        private Asn1Object signedAttributes;

        private AlgorithmIdentifier signatureAlgorithm;

        private byte[] signature;

        private Asn1Object unsignedAttributes;

        [System.Runtime.CompilerServices.SpecialName]
        public int Version() {
            return version;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Object IssuerAndSerial() {
            return issuerAndSerial;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier DigestAlgorithm() {
            return digestAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Object SignedAttributes() {
            return signedAttributes;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier SignatureAlgorithm() {
            return signatureAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] Signature() {
            return signature;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Object UnsignedAttributes() {
            return unsignedAttributes;
        }

        /// <summary>
        /// Fields are filled from consecutive Navigate calls in signer-entry order, so these calls
        /// are order-dependent and must not be reordered or skipped.
        /// </summary>
        public SignerInfo(Asn1Object source) : base(source) {
            // Only the first body byte is kept, so a version INTEGER encoded as the single byte 1
            // yields 1, and a multi-byte integer yields only its leading byte.
            version = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2)).EncodeBody()[0];
            issuerAndSerial = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2));
            digestAlgorithm = new AlgorithmIdentifier(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2)));
            Asn1Object next = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2));
            // A class-stripped tag of 0 marks the optional context [0] signed-attribute block. Any
            // other tag means that block is absent, so this node is already the signature
            // algorithm and signedAttributes stays null.
            if (next.GetTagWithoutClass() != 0) {
                signatureAlgorithm = new AlgorithmIdentifier(next);
                signature = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2)).EncodeBody();
                unsignedAttributes = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2));
                return;
            }

            // With signed attributes present, the signature algorithm, signature and unsigned
            // attributes each come one step later than in the branch above.
            signedAttributes = next;
            signatureAlgorithm = new AlgorithmIdentifier(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2)));
            signature = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2)).EncodeBody();
            unsignedAttributes = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        /// <summary>
        /// Builds a SEQUENCE (tag 48) holding version INTEGER 1, the issuer-and-serial node, both
        /// algorithm identifiers and the signature as an OCTET STRING. No signed or unsigned
        /// attributes are written.
        /// </summary>
        public SignerInfo(Asn1Object issuerAndSerialNumber, AlgorithmIdentifier digestAlgorithmId, AlgorithmIdentifier signatureAlgorithmId, byte[] signatureBytes) {
            tag = 48;
            AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] {
                1
            }));
            AddChild(issuerAndSerialNumber);
            AddChild((Asn1Object)digestAlgorithmId);
            AddChild((Asn1Object)signatureAlgorithmId);
            AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.OCTET_STRING, signatureBytes));
        }
    }

    internal class PkcsSignature : Asn1Object, ISignatureProvider {
        /// <summary>
        /// Encoded bytes of the last certificate read by ReadCertificates. Each loop pass
        /// overwrites it, so after a three-certificate block it holds the third one.
        /// </summary>
        private byte[] rawCertificate;

        /// <summary>
        /// Set only by the constructors. BuildSignedData reads it to choose between detached
        /// content and embedded content.
        /// </summary>
        private bool isSigner;

        private int version;

        private PdfArray digestAlgorithms;

        private AlgorithmIdentifier contentInfo;

        private System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates;

        private Asn1Object signerInfoNode;

        private System.Collections.ArrayList signerInfos;

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsSigner() {
            return isSigner;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int Version() {
            return version;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PdfArray DigestAlgorithms() {
            return digestAlgorithms;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier ContentInfo() {
            return contentInfo;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Security.Cryptography.X509Certificates.X509Certificate2Collection Certificates() {
            return certificates;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Object SignerInfoNode() {
            return signerInfoNode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.ArrayList SignerInfos() {
            return signerInfos;
        }

        /// <summary>
        /// Turns each child's full encoding into an X509Certificate2. A constructed node with no
        /// children gives an empty collection, and a primitive node throws.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2Collection ReadCertificates(Asn1Object node) {
            System.Security.Cryptography.X509Certificates.X509Certificate2Collection collection = default;
            int index = default;
            if (node.IsConstructed()) {
                collection = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
                index = 0;
                while (index < node.GetChildCount()) {
                    rawCertificate = node.GetChild(index).GetEncoded();
                    collection.Add(new System.Security.Cryptography.X509Certificates.X509Certificate2(rawCertificate));
                    index++;
                }

                return collection;
            }

            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        /// <summary>
        /// A null node gives null rather than an empty list. Each child of a constructed node
        /// becomes a parsed SignerInfo, and a primitive node throws.
        /// </summary>
        private System.Collections.ArrayList ReadSignerInfos(Asn1Object node) {
            System.Collections.ArrayList list = default;
            int index = default;
            if (node == null) {
                return null;
            }

            if (node.IsConstructed()) {
                list = new System.Collections.ArrayList();
                index = 0;
                while (index < node.GetChildCount()) {
                    list.Add(new SignatureStructures.SignerInfo(node.GetChild(index)));
                    index++;
                }
            } else {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }

            return list;
        }

        /// <summary>
        /// Checks the lengths first, then compares byte by byte and stops at the first difference.
        /// For example, {1,2} against {1,3} returns false at index 1, and {1} against {1,0} returns
        /// false on length alone.
        /// </summary>
        private bool BytesEqual(byte[] first, byte[] second) {
            int index = default;
            if (first.Length != second.Length) {
                return false;
            }

            index = 0;
            while (index < first.Length) {
                if (first[index] != second[index]) {
                    return false;
                }

                index++;
            }

            return true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Filter() {
            return LanvoDex.Actions.PdfNamedAction.b("", 2);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string ContentType() {
            if (!isSigner) {
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            }

            return LanvoDex.Actions.PdfNamedAction.b("", 16);
        }

        /// <summary>
        /// Always true, whatever was decoded.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPresent() {
            return true;
        }

        /// <summary>
        /// The top-level steps come from consecutive Navigate calls after TryDecode has loaded the
        /// bytes, so their order fixes which element each field receives.
        /// </summary>
        private void Decode(byte[] data) {
            Asn1Object node = default;
            byte nodeTag = default;
            TryDecode(data);
            version = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)).EncodeBody()[0];
            digestAlgorithms = new PdfArray(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)));
            contentInfo = new AlgorithmIdentifier(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)));
            // The content type must equal one of two accepted identifier strings. Any other value
            // aborts decoding with an exception.
            if (contentInfo.RawOid() != LanvoDex.Actions.PdfNamedAction.b("", 6) && contentInfo.RawOid() != LanvoDex.Actions.PdfNamedAction.b("", 6)) {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }

            node = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6));
            // The class-stripped tag of the element after the content info selects the layout. 0
            // means a certificate block, which is followed by a further node. 1 means no
            // certificates, with this node kept as signerInfoNode. Any other value means neither
            // is present.
            nodeTag = node.GetTagWithoutClass();
            switch (nodeTag) {
            case 0:
                certificates = ReadCertificates(node);
                signerInfoNode = Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6));
                signerInfos = ReadSignerInfos(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)));
                break;
            case 1:
                certificates = null;
                signerInfoNode = node;
                signerInfos = ReadSignerInfos(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)));
                break;
            default:
                certificates = null;
                signerInfoNode = null;
                signerInfos = ReadSignerInfos(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)));
                break;
            }

            // This only changes the tag-0 path, because the tag-1 path already has tag 1 and the
            // default path sets the node to null. After certificates, the following node is kept
            // only if it carries tag 1. Otherwise it is dropped and the signer infos are read from
            // one more Navigate step.
            if (signerInfoNode != null && signerInfoNode.GetTagWithoutClass() != 1) {
                signerInfoNode = null;
                signerInfos = ReadSignerInfos(Navigate(LanvoDex.Actions.PdfNamedAction.b("", 6)));
            }
        }

        public bool Verify(byte[] data) {
            bool result;
            try {
                System.Security.Cryptography.X509Certificates.X509Certificate certificate = null;
                // Every certificate is compared, with no break, so the last one whose rebuilt
                // issuer-and-serial matches the first signer's wins. If none matches, certificate
                // stays null, the next line throws and the catch returns false.
                foreach (System.Security.Cryptography.X509Certificates.X509Certificate candidate in certificates) {
                    if (BytesEqual(BuildIssuerAndSerial(candidate).GetEncoded(), ((SignatureStructures.SignerInfo)signerInfos[0]).IssuerAndSerial().GetEncoded()))
                        certificate = candidate;
                }
                // The certificate's public key bytes are split into two parts, which are used as
                // the RSA modulus and exponent.
                var keyPair = new EncodedKeyPair(certificate.GetPublicKey());
                var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                var keyParameters = default(System.Security.Cryptography.RSAParameters);
                keyParameters.Modulus = keyPair.FirstBytes();
                keyParameters.Exponent = keyPair.SecondBytes();
                rsa.ImportParameters(keyParameters);
                var signer = (SignatureStructures.SignerInfo)signerInfos[0];
                var deformatter = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter(rsa);
                System.Security.Cryptography.HashAlgorithm hasher = null;
                string digestOid = signer.DigestAlgorithm().Oid();
                // The first matching branch picks both the deformatter's hash name and the hasher,
                // and they must agree for VerifySignature to succeed. Only the first test also
                // accepts OIDs that begin with the compared string. Any unmatched OID falls back
                // to Sha1Hasher.
                if (digestOid == LanvoDex.Actions.PdfNamedAction.b("", 0) || digestOid.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 0))) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", 0));
                    hasher = System.Security.Cryptography.SHA256.Create();
                } else if (digestOid == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", 0));
                    hasher = System.Security.Cryptography.SHA384.Create();
                } else if (digestOid == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", 0));
                    hasher = System.Security.Cryptography.SHA512.Create();
                } else if (digestOid == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", 0));
                    hasher = System.Security.Cryptography.MD5.Create();
                } else {
                    deformatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", 0));
                    hasher = new Sha1Hasher();
                }

                // Set to true when the content hash check fails. The final result requires it to
                // be false as well as the RSA check to pass.
                bool mismatch = false;
                byte[] digest;
                // Embedded content case. The code descends through first children to a leaf, whose
                // body must equal the hash of data. The signature then covers either the signed
                // attributes or the hash of that leaf body. This matches BuildSignedData's
                // non-signer output: the leaf holds H(data), and the signed digest is H(H(data)).
                if (contentInfo.Parameters() != null) {
                    Asn1Object content = contentInfo.Parameters().GetChild(0);
                    while (content.GetChildCount() > 0) {
                        content = content.GetChild(0);
                    }

                    mismatch = !BytesEqual(content.EncodeBody(), hasher.ComputeHash(data));
                    if (signer.SignedAttributes() != null) {
                        byte[] encoded = signer.SignedAttributes().GetEncoded();
                        // The signed attributes are hashed as a SET. The leading tag byte, such as
                        // 160 for a context [0] constructed block, is overwritten with 49 before
                        // hashing.
                        encoded[0] = 49;
                        digest = hasher.ComputeHash(encoded);
                    } else {
                        digest = hasher.ComputeHash(content.EncodeBody());
                    }
                } else if (signerInfos != null && signerInfos[0] != null && ((SignatureStructures.SignerInfo)signerInfos[0]).SignedAttributes() != null) {
                    Asn1Object attributes = ((SignatureStructures.SignerInfo)signerInfos[0]).SignedAttributes();
                    byte[] encoded = attributes.GetEncoded();
                    encoded[0] = 49;
                    digest = hasher.ComputeHash(encoded);
                    mismatch = true;
                    int index = 0;
                    while (index < attributes.GetChildCount()) {
                        // Each attribute is read as child 0, an OID, and child 1, its set of
                        // values. The OID is passed through ObjectIdentifiers.lhj before it is
                        // compared.
                        if (ObjectIdentifiers.lhj(attributes.GetChild(index).GetChild(0).GetObjectIdentifier()) == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
                            // The first value of the matching attribute must equal the hash of
                            // data. On equality the loop stops; otherwise later attributes are
                            // still scanned.
                            mismatch = !BytesEqual(attributes.GetChild(index).GetChild(1).GetChild(0).EncodeBody(), hasher.ComputeHash(data));
                            if (!mismatch) {
                                break;
                            }
                        } else if (ObjectIdentifiers.lhj(attributes.GetChild(index).GetChild(0).GetObjectIdentifier()) == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
                            var builder = new Asn1SequenceBuilder(attributes.GetChild(index).GetChild(1));
                            if (builder.SecondElement() != null) {
                                int certificateIndex = 0;
                                while (certificateIndex < builder.SecondElement().GetChildCount()) {
                                    var tbsCertificate = new TbsCertificate(builder.SecondElement().GetChild(certificateIndex));
                                    tbsCertificate.HasUnusedBits();
                                    certificateIndex++;
                                }
                            }
                        }

                        index++;
                    }
                } else {
                    // With no embedded content and no signed attributes, the signature is checked
                    // directly over the hash of data.
                    digest = hasher.ComputeHash(data);
                }

                bool valid = deformatter.VerifySignature(digest, signer.Signature());
                result = !mismatch && valid;
            } catch (System.Exception) {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Walks the children of the certificate's first element. Each INTEGER replaces serial, and
        /// the second SEQUENCE-tagged child (48) is taken as issuer, after which the walk stops.
        /// For children [0] version, INTEGER, SEQUENCE, SEQUENCE, the first SEQUENCE only sets the
        /// flag and the second becomes the issuer.
        /// </summary>
        private Asn1Object BuildIssuerAndSerial(System.Security.Cryptography.X509Certificates.X509Certificate certificate) {
            Asn1Object child = default;
            Asn1Object issuer = null;
            Asn1Object serial = null;
            var parsed = new Asn1Object(certificate.GetRawCertData());
            bool sequenceSeen = false;
            int index = 0;
            while (index < parsed.GetChild(0).GetChildCount()) {
                child = parsed.GetChild(0).GetChild(index);
                if (child.GetTag() == LanvoDex.Security.ASN1Tag.INTEGER) {
                    serial = child;
                } else if (child.GetTagByte() == 48) {
                    if (sequenceSeen) {
                        issuer = child;
                        break;
                    }

                    sequenceSeen = true;
                }

                index++;
            }

            // The issuer comes before the serial, the same order that Verify compares against the
            // signer's stored node.
            Asn1Object result = new Asn1Object(48);
            result.AddChild(issuer);
            result.AddChild(serial);
            return result;
        }

        public EncryptionAlgorithmId Sign(byte[] data, Pkcs12Loader store) {
            return BuildSignedData(data, store, null, null);
        }

        /// <summary>
        /// Builds SignedData as version 1, the digest algorithm set, the content info, the
        /// certificates, then the signer set, which is the order Decode reads back.
        /// </summary>
        private EncryptionAlgorithmId BuildSignedData(byte[] data, Pkcs12Loader store, belsarel01 options, spr5124 extra) {
            var signedData = new Asn1Object(48);
            signedData.AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] {
                1
            }));
            var algorithms = new PdfArray();
            AlgorithmIdentifier content;
            var digestAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", 16), new Asn1Object(LanvoDex.Security.ASN1Tag.NULL));
            algorithms.AddChild(digestAlgorithm);
            signedData.AddChild(algorithms);
            content = null;
            var hasher = new Sha1Hasher();
            byte[] digest = hasher.ComputeHash(data);
            // When isSigner is set, the content info carries no parameters and the signature
            // covers H(data). Otherwise H(data) is embedded in a context [0] element around an
            // OCTET STRING, and the signed digest becomes the hash of that embedded value,
            // H(H(data)).
            if (IsSigner()) {
                content = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", 16), (Asn1Object)null);
            } else {
                Asn1Object wrapped = new Asn1Object(160, new Asn1Object(LanvoDex.Security.ASN1Tag.OCTET_STRING, digest));
                content = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", 16), wrapped);
                digest = hasher.ComputeHash(content.Parameters().GetChild(0).EncodeBody());
            }

            signedData.AddChild(content);
            var certificateSet = new Asn1Object(49);
            int index = 0;
            while (index < store.GetCertificates().Count) {
                certificateSet.AddChild(new Asn1Object(store.GetCertificates()[index].GetRawCertData()));
                index++;
            }

            // The SET's body is re-wrapped under tag 160, so the certificates appear as a context
            // [0] element in place of the SET tag, matching Decode's tag-0 path.
            Asn1Object certificatesNode = new Asn1Object(160, certificateSet.EncodeBody());
            signedData.AddChild(certificatesNode);
            var signerSet = new Asn1Object(49);
            var signatureAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", 16), new Asn1Object(LanvoDex.Security.ASN1Tag.NULL));
            // Takes the first private key and casts it to RSA, so a key of another type throws
            // here. The signer entry below names the first certificate, so that certificate must
            // belong to this key for Verify's issuer-and-serial lookup to find the right public
            // key.
            var formatter = new System.Security.Cryptography.RSAPKCS1SignatureFormatter((System.Security.Cryptography.RSA)store.GetPrivateKeys()[0]);
            formatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", 16));
            byte[] signature = formatter.CreateSignature(digest);
            var signer = new SignatureStructures.SignerInfo(BuildIssuerAndSerial(store.GetCertificates()[0]), digestAlgorithm, signatureAlgorithm, signature);
            signerSet.AddChild(signer);
            signedData.AddChild(signerSet);
            // The finished SignedData is nested inside a context [0] constructed element, which is
            // then paired with a fixed identifier string in the returned object.
            Asn1Object wrapper = new Asn1Object(160);
            wrapper.AddChild(signedData);
            EncryptionAlgorithmId result = new EncryptionAlgorithmId(LanvoDex.Actions.PdfNamedAction.b("", 16), wrapper);
            return result;
        }

        private string SignToStringCore(byte[] data, Pkcs12Loader store, belsarel01 options, spr5124 extra) {
            // Produces the signed structure as a hex string.
            return BuildSignedData(data, store, options, extra).ToHexString(0);
        }

        /// <summary>
        /// Loads certificates and keys from a PKCS#12 stream with the given password before
        /// signing.
        /// </summary>
        public string SignToString(byte[] data, System.IO.Stream keyStream, string password) {
            return SignToStringCore(data, new Pkcs12Loader(keyStream, password), null, null);
        }

        public string SignToStringWithOptions(byte[] data, System.IO.Stream keyStream, string password, belsarel01 options) {
            return SignToStringCore(data, new Pkcs12Loader(keyStream, password), options, null);
        }

        public string SignToStringFull(byte[] data, System.IO.Stream keyStream, string password, belsarel01 options, spr5124 extra) {
            return SignToStringCore(data, new Pkcs12Loader(keyStream, password), options, extra);
        }

        /// <summary>
        /// Converts the hex text to bytes and decodes them. isSigner is assigned after decoding,
        /// and Decode does not read it.
        /// </summary>
        public PkcsSignature(string hex, bool signer) {
            Decode(Asn1Object.StringToBytes(hex));
            isSigner = signer;
        }

        public PkcsSignature(byte[] data, bool signer) {
            Decode(data);
            isSigner = signer;
        }

        /// <summary>
        /// Decodes nothing, which leaves this instance usable for signing, where only isSigner is
        /// read.
        /// </summary>
        public PkcsSignature(bool signer) {
            isSigner = signer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Security.Cryptography.X509Certificates.X509Certificate Certificate() {
            if (Certificates().Count > 0) {
                return Certificates()[0];
            }

            return null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] RawCertificate() {
            return rawCertificate;
        }
    }
}
