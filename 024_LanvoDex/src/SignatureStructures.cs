/*
 * Reads and writes ASN.1 structures for PKCS#7 / CMS signed data, built on the Asn1Element tree
 * type. SignerInfo either reads one signer entry out of a parsed element or assembles a new one
 * from its parts. PkcsSignedData parses a whole signed-data blob into its version, digest
 * algorithms, content, certificates and signer list. It then verifies caller data in two steps: it
 * compares its own digest of the data with the digest stored in the blob, and it has
 * SignedTaldaren decode the raw blob and check the signature. For signing, it builds a new
 * signed-data tree from a PKCS#12 key store and returns it as an attribute or as padded hex.
 */
using LanvoDex.Actions;
using LanvoDex.Security;
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Holds only the two nested types and has no state of its own.
/// </summary>
internal class SignatureStructures
{
    /// <summary>
    /// Treats the wrapped element as one signer entry. The first constructor reads its children by
    /// path. The second starts an empty tree with tag 48 (SEQUENCE) and appends the parts in
    /// signer-entry order.
    /// </summary>
    internal class SignerInfo : Asn1Element
	{
		/// <summary>
		/// Holds the first byte of what GetEncoded returns for the version child, so only a value
		/// from 0 to 255 can be kept.
		/// </summary>
		private int version;

		private Asn1Element issuer;

		private AlgorithmIdentifier digestAlgorithm;

		/// <summary>
		/// Stays null when the parsed entry has no context-tagged attribute block, and is never set
		/// by the building constructor.
		/// </summary>
		private Asn1Element signedAttributes;

		private AlgorithmIdentifier signatureAlgorithm;

		private byte[] signatureBytes;

		private Asn1Element serialNumber;

		[SpecialName]
		public int GetVersion()
		{
			return this.version;
		}

		[SpecialName]
		public Asn1Element GetIssuer()
		{
			return this.issuer;
		}

		[SpecialName]
		public AlgorithmIdentifier GetDigestAlgorithm()
		{
			return this.digestAlgorithm;
		}

		[SpecialName]
		public Asn1Element GetSignedAttributes()
		{
			return this.signedAttributes;
		}

		[SpecialName]
		public AlgorithmIdentifier GetSignatureAlgorithm()
		{
			return this.signatureAlgorithm;
		}

		[SpecialName]
		public byte[] GetSignatureBytes()
		{
			return this.signatureBytes;
		}

		[SpecialName]
		public Asn1Element GetSerialNumber()
		{
			return this.serialNumber;
		}

		/// <summary>
		/// Every path string goes through PdfNamedAction.b with the same key before lookup. If the
		/// child on the "/3" path has a base tag other than 0, it is taken as the signature
		/// algorithm and there are no signed attributes. If its base tag is 0, it is the attribute
		/// block, and the signature algorithm moves to the "/4" path. The signature and serial
		/// always come from "/5" and "/6".
		/// </summary>
		public SignerInfo(Asn1Element source) : base(source)
		{
			int num = 1;
			this.version = base.SelectPath(PdfNamedAction.b("/0", num)).GetEncoded()[0];
			this.issuer = base.SelectPath(PdfNamedAction.b("/1", num));
			this.digestAlgorithm = new AlgorithmIdentifier(base.SelectPath(PdfNamedAction.b("/2", num)));
			Asn1Element element = base.SelectPath(PdfNamedAction.b("/3", num));
			// A base tag of 0 marks the implicit [0] signed-attributes block.
			if (element.GetBaseTag() != 0)
			{
				this.signatureAlgorithm = new AlgorithmIdentifier(element);
				this.signatureBytes = base.SelectPath(PdfNamedAction.b("/5", num)).GetEncoded();
				this.serialNumber = base.SelectPath(PdfNamedAction.b("/6", num));
				return;
			}
			this.signedAttributes = element;
			this.signatureAlgorithm = new AlgorithmIdentifier(base.SelectPath(PdfNamedAction.b("/4", num)));
			this.signatureBytes = base.SelectPath(PdfNamedAction.b("/5", num)).GetEncoded();
			this.serialNumber = base.SelectPath(PdfNamedAction.b("/6", num));
		}

        /// <summary>
        /// Builds an entry with no signed attributes, so the signature is expected to cover the
        /// digest directly. The version is fixed at 1.
        /// </summary>
        public SignerInfo(Asn1Element issuerAndSerial, AlgorithmIdentifier digestAlgorithm, AlgorithmIdentifier signatureAlgorithm, byte[] signature)
        {
            base.tag = 48;
            base.AddChild(new Asn1Element(ASN1Tag.INTEGER, new byte[1]
            {
                  1
            }));
            base.AddChild(issuerAndSerial);
            base.AddChild(digestAlgorithm);
            base.AddChild(signatureAlgorithm);
            base.AddChild(new Asn1Element(ASN1Tag.OCTET_STRING, signature));
        }
    }
    /// <summary>
    /// Instances come from one of three constructors. Two of them parse bytes and are then used to
    /// verify data. The bool-only one leaves every parsed field null and is used only for signing.
    /// </summary>
    internal class PkcsSignedData : Asn1Element, ISignatureVerifier
    {
        /// <summary>
        /// Kept from Parse so that verification can hand the untouched blob to
        /// SignedTaldaren.Decode.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Overwritten for each certificate in ParseCertificates, so it ends up holding the bytes
        /// of the last certificate parsed, or null when none was parsed.
        /// </summary>
        private byte[] certificateData;

        /// <summary>
        /// Set by the constructors after Parse returns, so parsing never depends on it. It chooses
        /// between the embedded and detached paths in verification, and between embedding and not
        /// embedding content when building.
        /// </summary>
        private bool isDetached;

        private int versionNumber;

        private DigestAlgorithmSet digestAlgorithms;

        private AlgorithmIdentifier contentInfo;

        private X509Certificate2Collection certificates;

        /// <summary>
        /// Non-null only when the element found after the content has base tag 1. Otherwise Parse
        /// sets it to null.
        /// </summary>
        private Asn1Element signerInfo;

        /// <summary>
        /// Holds SignerInfo objects. It is null when the signer-info path returns no element, and
        /// verification then fails through a caught exception.
        /// </summary>
        private ArrayList signerInfoList;

        [SpecialName]
        public bool GetIsDetached()
        {
            return this.isDetached;
        }

        [SpecialName]
        public int GetVersionNumber()
        {
            return this.versionNumber;
        }

        [SpecialName]
        public DigestAlgorithmSet GetDigestAlgorithms()
        {
            return this.digestAlgorithms;
        }

        [SpecialName]
        public AlgorithmIdentifier GetContentInfo()
        {
            return this.contentInfo;
        }

        [SpecialName]
        public X509Certificate2Collection GetCertificates()
        {
            return this.certificates;
        }

        [SpecialName]
        public Asn1Element GetSignerInfo()
        {
            return this.signerInfo;
        }

        [SpecialName]
        public ArrayList GetSignerInfoList()
        {
            return this.signerInfoList;
        }

        /// <summary>
        /// Loads each child of the certificate set into an X509Certificate2 from its re-encoded
        /// bytes. A set with no children gives an empty collection. A primitive element throws.
        /// </summary>
        private X509Certificate2Collection ParseCertificates(Asn1Element element)
        {
            if (!element.IsConstructed())
            {
                throw new Exception(PdfNamedAction.b("/1/0/1", 8));
            }
            X509Certificate2Collection result = new X509Certificate2Collection();
            for (int i = 0; i < element.GetChildCount(); i++)
            {
                this.certificateData = element.GetChild(i).ToBytes();
                result.Add(new X509Certificate2(this.certificateData));
            }
            return result;
        }

        /// <summary>
        /// A null element gives a null list rather than an empty one. Each child of a constructed
        /// element becomes one SignerInfo, in order.
        /// </summary>
        private ArrayList ParseSignerInfos(Asn1Element element)
        {
            ArrayList result;
            if (element == null)
            {
                result = null;
            }
            else
            {
                if (!element.IsConstructed())
                {
                    throw new Exception(PdfNamedAction.b("/1/0/1", 0));
                }
                result = new ArrayList();
                for (int i = 0; i < element.GetChildCount(); i++)
                {
                    result.Add(new SignatureStructures.SignerInfo(element.GetChild(i)));
                }
            }
            return result;
        }

        /// <summary>
        /// Rejects on length first and then compares byte by byte. For example, {1,2} and {1,2,3}
        /// fail on length before any byte is read. A null argument throws on .Length.
        /// </summary>
        private bool BytesEqual(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
            {
                return false;
            }
            int num = 0;
            while (num < first.Length)
            {
                if (first[num] != second[num])
                {
                    return false;
                }
                num++;
            }
            return true;
        }

        [SpecialName]
        public string __nef2d127de37b942baad06145()
        {
            return PdfNamedAction.b("", 10);
        }

        [SpecialName]
        public string Reason()
        {
            int key = 10;
            if (!this.isDetached)
            {
                return PdfNamedAction.b("", key);
            }
            return PdfNamedAction.b("", key);
        }

        /// <summary>
        /// Always returns true, whether or not anything was parsed.
        /// </summary>
        [SpecialName]
        public bool IsSigned()
        {
            return true;
        }

        /// <summary>
        /// The order matters: ParseBytes must fill the tree before any SelectPath call. The
        /// content-type identifier must match one of two decoded strings, or parsing throws. The
        /// base tag of the element after the content then decides the layout: 0 means a certificate
        /// set precedes the signer data, 1 means that element is itself taken as signerInfo, and
        /// any other tag means neither is present.
        /// </summary>
        private void Parse(byte[] data)
        {
            int key = 11;
            this.rawData = data;
            base.ParseBytes(data);
            this.versionNumber = base.SelectPath(PdfNamedAction.b("", key)).GetEncoded()[0];
            this.digestAlgorithms = new DigestAlgorithmSet(base.SelectPath(PdfNamedAction.b("", key)));
            this.contentInfo = new AlgorithmIdentifier(base.SelectPath(PdfNamedAction.b("", key)));
            if (this.contentInfo.afnb() != PdfNamedAction.b("", key) && this.contentInfo.afnb() != PdfNamedAction.b("", key))
            {
                throw new Exception(PdfNamedAction.b("", key));
            }
            Asn1Element element = base.SelectPath(PdfNamedAction.b("", key));
            switch (element.GetBaseTag())
            {
                case 0:
                    this.certificates = this.ParseCertificates(element);
                    this.signerInfo = base.SelectPath(PdfNamedAction.b("", key));
                    this.signerInfoList = this.ParseSignerInfos(base.SelectPath(PdfNamedAction.b("", key)));
                    break;
                case 1:
                    this.certificates = null;
                    this.signerInfo = element;
                    this.signerInfoList = this.ParseSignerInfos(base.SelectPath(PdfNamedAction.b("", key)));
                    break;
                default:
                    this.certificates = null;
                    this.signerInfo = null;
                    this.signerInfoList = this.ParseSignerInfos(base.SelectPath(PdfNamedAction.b("", key)));
                    break;
            }
            // A signerInfo kept from the certificate branch without base tag 1 is dropped, and the
            // signer list is read again from the path used when no such element exists.
            if (this.signerInfo != null && this.signerInfo.GetBaseTag() != 1)
            {
                this.signerInfo = null;
                this.signerInfoList = this.ParseSignerInfos(base.SelectPath(PdfNamedAction.b("", key)));
            }
        }

        /// <summary>
        /// Works only on the first signer. Any exception, including a null or empty signer list,
        /// makes it return false.
        /// </summary>
        public bool __nef2d127de37b942baad06145(byte[] data)
        {
            int key = 10;
            try
            {
                SignatureStructures.SignerInfo signer = (SignatureStructures.SignerInfo)this.signerInfoList[0];
                HashAlgorithm hashAlgorithm;
                string oid = signer.GetDigestAlgorithm().afnc();
                // The digest identifier chooses the hash: SHA-256 for an exact or prefix match,
                // then SHA-384, SHA-512 and MD5. Anything else falls back to PdfHashAlgorithm.
                if (oid == PdfNamedAction.b("/1/0/2", key) || oid.StartsWith(PdfNamedAction.b("", key)))
                {
                    hashAlgorithm = SHA256.Create();
                }
                else if (oid == PdfNamedAction.b("/1/0/5", key))
                {
                    hashAlgorithm = SHA384.Create();
                }
                else if (oid == PdfNamedAction.b("/1/0/4", key))
                {
                    hashAlgorithm = SHA512.Create();
                }
                else if (oid == PdfNamedAction.b("", key))
                {
                    hashAlgorithm = MD5.Create();
                }
                else
                {
                    hashAlgorithm = new PdfHashAlgorithm();
                }

                bool mismatch = false;
                // When content is embedded, the innermost first-child element is followed down to
                // a leaf. That leaf's encoding must equal the hash of the caller's data.
                if (this.contentInfo.afnd() != null)
                {
                    Asn1Element content = this.contentInfo.afnd().GetChild(0);
                    while (content.GetChildCount() > 0)
                    {
                        content = content.GetChild(0);
                    }
                    mismatch = !this.BytesEqual(content.GetEncoded(), hashAlgorithm.ComputeHash(data));
                    if (signer.GetSignedAttributes() == null)
                    {
                        hashAlgorithm.ComputeHash(content.GetEncoded());
                    }
                    else
                    {
                        byte[] attributeBytes = signer.GetSignedAttributes().ToBytes();
                        // Signed attributes are stored under an implicit [0] tag but are digested
                        // as a SET. Rewriting the first byte to 49 (0x31) gives that form.
                        attributeBytes[0] = 49;
                        hashAlgorithm.ComputeHash(attributeBytes);
                    }
                }
                else if (this.signerInfoList != null && this.signerInfoList[0] != null && ((SignatureStructures.SignerInfo)this.signerInfoList[0]).GetSignedAttributes() != null)
                {
                    Asn1Element attributes = ((SignatureStructures.SignerInfo)this.signerInfoList[0]).GetSignedAttributes();
                    byte[] buffer = attributes.ToBytes();
                    // Same tag rewrite as for embedded content, done on a copy from ToBytes.
                    buffer[0] = 49;
                    hashAlgorithm.ComputeHash(buffer);
                    // Starts as a mismatch, so unless an attribute with the matching name holds
                    // the data's hash, the result stays false.
                    mismatch = true;
                    for (int i = 0; i < attributes.GetChildCount(); i++)
                    {
                        // The attribute's identifier is turned into a name and compared with a
                        // decoded string. Its value's first child is then compared with the data
                        // hash, and the first match ends the search.
                        if (ObjectIdentifierCodec.LookupName(attributes.GetChild(i).GetChild(0).DecodeObjectIdentifier()) == PdfNamedAction.b("/1/0/3", key))
                        {
                            mismatch = !this.BytesEqual(attributes.GetChild(i).GetChild(1).GetChild(0).GetEncoded(), hashAlgorithm.ComputeHash(data));
                            if (!mismatch)
                            {
                                break;
                            }
                        }
                        else if (ObjectIdentifierCodec.LookupName(attributes.GetChild(i).GetChild(0).DecodeObjectIdentifier()) == PdfNamedAction.b("/1/0/1", key))
                        {
                            Asn1Sequence sequence = new Asn1Sequence(attributes.GetChild(i).GetChild(1));
                            if (sequence.Second() != null)
                            {
                                for (int n = 0; n < sequence.Second().GetChildCount(); n++)
                                {
                                    new TbsCertificate(sequence.Second().GetChild(n)).HasExtensions();
                                }
                            }
                        }
                    }
                }

                SignedTaldaren signedTaldaren;
                // In embedded mode SignedTaldaren needs no content. In detached mode the caller's
                // data is supplied as content and the true flag is passed.
                if (!this.isDetached)
                {
                    signedTaldaren = new SignedTaldaren();
                }
                else
                {
                    ContentInfo taldarenContent = new ContentInfo(data);
                    signedTaldaren = new SignedTaldaren(taldarenContent, true);
                }
                signedTaldaren.Decode(this.rawData);
                try
                {
                    // A CryptographicException from this check turns into false. Otherwise the
                    // digest comparison above decides the result.
                    signedTaldaren.CheckSignature(true);
                    return !mismatch;
                }
                catch (CryptographicException)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Walks the children of the certificate's first element. Each INTEGER it meets is recorded
        /// as the serial. The first SEQUENCE is skipped and the second is taken as the issuer,
        /// which ends the walk. The result is a SEQUENCE of issuer, then serial, in the order a
        /// signer entry expects.
        /// </summary>
        private Asn1Element BuildIssuerAndSerialNumber(X509Certificate certificate)
        {
            Asn1Element issuer = null;
            Asn1Element serialNumber = null;
            Asn1Element certificateElement = new Asn1Element(certificate.GetRawCertData());
            bool sequenceSkipped = false;
            for (int i = 0; i < certificateElement.GetChild(0).GetChildCount(); i++)
            {
                Asn1Element field = certificateElement.GetChild(0).GetChild(i);
                if (field.GetTagType() == ASN1Tag.INTEGER)
                {
                    serialNumber = field;
                }
                else if (field.GetTag() == 48)
                {
                    if (sequenceSkipped)
                    {
                        issuer = field;
                        break;
                    }
                    sequenceSkipped = true;
                }
            }
            Asn1Element result = new Asn1Element(48);
            result.AddChild(issuer);
            result.AddChild(serialNumber);
            return result;
        }

        /// <summary>
        /// Signs with no options or format, and returns the wrapped structure rather than hex.
        /// </summary>
        public AsnAttribute SignData(byte[] data, Pkcs12Reader reader)
        {
            return this.BuildSignedData(data, reader, null, null);
        }

        /// <summary>
        /// Builds SEQUENCE(version 1, digest set, content, [0] certificates, SET of one signer),
        /// then wraps it in a [0] (160) element under an AsnAttribute. All three identifier strings
        /// are decoded with key 5, and the same string names both the digest algorithm and the
        /// formatter's hash.
        /// </summary>
        private AsnAttribute BuildSignedData(byte[] data, Pkcs12Reader reader, SignatureOptions options, SignatureFormat format)
        {
            Asn1Element signedData = new Asn1Element(48);
            signedData.AddChild(new Asn1Element(ASN1Tag.INTEGER, new byte[1]
            {
                  1
            }));
            DigestAlgorithmSet digestAlgorithmSet = new DigestAlgorithmSet();
            AlgorithmIdentifier digestAlgorithm = new AlgorithmIdentifier(PdfNamedAction.b("/1/0/2", 5), new Asn1Element(ASN1Tag.NULL));
            digestAlgorithmSet.AddChild(digestAlgorithm);
            signedData.AddChild(digestAlgorithmSet);
            AlgorithmIdentifier content = null;
            PdfHashAlgorithm hashAlgorithm = new PdfHashAlgorithm();
            // In embedded mode this first hash goes into the content as an OCTET STRING. The value
            // that is signed is then the hash of that OCTET STRING's encoding. In detached mode
            // the hash of the data is signed directly.
            byte[] array = hashAlgorithm.ComputeHash(data);
            if (!this.GetIsDetached())
            {
                Asn1Element contentValue = new Asn1Element(160, new Asn1Element(ASN1Tag.OCTET_STRING, array));
                content = new AlgorithmIdentifier(PdfNamedAction.b("/1/0/2", 5), contentValue);
                array = hashAlgorithm.ComputeHash(content.afnd().GetChild(0).GetEncoded());
            }
            else
            {
                content = new AlgorithmIdentifier(PdfNamedAction.b("/1/0/2", 5), null);
            }
            signedData.AddChild(content);
            Asn1Element certificateSet = new Asn1Element(49);
            // Every certificate from the reader is included. The first one is also taken as the
            // signer for the issuer and serial.
            for (int i = 0; i < reader.Certificates().Count; i++)
            {
                certificateSet.AddChild(new Asn1Element(reader.Certificates()[i].GetRawCertData()));
            }
            Asn1Element taggedCertificates = new Asn1Element(160, certificateSet.GetEncoded());
            signedData.AddChild(taggedCertificates);
            Asn1Element signerInfos = new Asn1Element(49);
            AlgorithmIdentifier signatureAlgorithm = new AlgorithmIdentifier(PdfNamedAction.b("/1/0/1", 5), new Asn1Element(ASN1Tag.NULL));
            // Uses the reader's first private key, cast to RSA. A non-RSA key throws
            // InvalidCastException here.
            RSAPKCS1SignatureFormatter rSAPKCS1SignatureFormatter = new RSAPKCS1SignatureFormatter((RSA)reader.PrivateKeys()[0]);
            rSAPKCS1SignatureFormatter.SetHashAlgorithm(PdfNamedAction.b("/1/0/2", 5));
            byte[] bytes = rSAPKCS1SignatureFormatter.CreateSignature(array);
            SignatureStructures.SignerInfo signer = new SignatureStructures.SignerInfo(this.BuildIssuerAndSerialNumber(reader.Certificates()[0]), digestAlgorithm, signatureAlgorithm, bytes);
            signerInfos.AddChild(signer);
            signedData.AddChild(signerInfos);
            Asn1Element wrapper = new Asn1Element(160);
            wrapper.AddChild(signedData);
            AsnAttribute attribute = new AsnAttribute(PdfNamedAction.b("/1/0/1", 5), wrapper);
            return attribute;
        }

        /// <summary>
        /// All three public hex signing methods end here, so they share one tree layout.
        /// </summary>
        private string CreateSignatureHex(byte[] data, Pkcs12Reader reader, SignatureOptions options, SignatureFormat format)
        {
            return this.BuildSignedData(data, reader, options, format).GetHexPadded(0);
        }

        /// <summary>
        /// Opens a new Pkcs12Reader over the stream and password on every call, so the stream must
        /// still be readable when this is called.
        /// </summary>
        public string __nef2d127de37b942baad06145(byte[] data, Stream keyStream, string password)
        {
            return this.CreateSignatureHex(data, new Pkcs12Reader(keyStream, password), null, null);
        }

        public string SignStreamWithOptions(byte[] data, Stream keyStream, string password, SignatureOptions options)
        {
            return this.CreateSignatureHex(data, new Pkcs12Reader(keyStream, password), options, null);
        }

        public string SignStreamWithFormat(byte[] data, Stream keyStream, string password, SignatureOptions options, SignatureFormat format)
        {
            return this.CreateSignatureHex(data, new Pkcs12Reader(keyStream, password), options, format);
        }

        /// <summary>
        /// The hex text is turned into bytes before Parse, so malformed input fails there, before
        /// isDetached is set.
        /// </summary>
        public PkcsSignedData(string hex, bool detached)
        {
            this.Parse(Asn1Element.StringToBytes(hex));
            this.isDetached = detached;
        }

        public PkcsSignedData(byte[] data, bool detached)
        {
            this.Parse(data);
            this.isDetached = detached;
        }

        /// <summary>
        /// Leaves the parse results null. Verifying with such an instance returns false through the
        /// caught exception from the empty signer list.
        /// </summary>
        public PkcsSignedData(bool detached)
        {
            this.isDetached = detached;
        }

        /// <summary>
        /// Returns the first parsed certificate, or null when there is no collection or it is
        /// empty.
        /// </summary>
        [SpecialName]
        public X509Certificate Certificate()
        {
            if (this.GetCertificates() != null && this.GetCertificates().Count > 0)
            {
                return this.GetCertificates()[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the certificateData field, which holds the encoding of the last certificate
        /// parsed, or null.
        /// </summary>
        [SpecialName]
        public byte[] Signature()
        {
            return this.certificateData;
        }
    }
}
