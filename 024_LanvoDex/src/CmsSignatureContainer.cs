/// <summary>
/// Reads and writes CMS signed-data containers. SignerInfo holds one signer's fields, and
/// CmsSignature parses a whole container, checks it against signed bytes and builds new RSA
/// signatures. Parsing runs from a constructor through Decode, which keeps the raw bytes, reads the
/// header fields, the certificates and the signer list, and turns each signer entry into a
/// SignerInfo. Verify uses the first SignerInfo and the content field to compare digests of the
/// caller's data, then hands the kept raw bytes to SignedCms for the cryptographic check. Signing
/// goes from Sign and the SignStream methods into CreateSignature, which hashes the data, signs the
/// digest with the first key of the SignatureInput and assembles the DER tree with
/// BuildIssuerAndSerial and the second SignerInfo constructor.
/// </summary>
internal class CmsSignatureContainer {
	public CmsSignatureContainer() {
	}

	internal class SignerInfo : Asn1Element {
		private const string VersionPath = "/0";
		private const string IssuerPath = "/1";
		private const string DigestAlgorithmPath = "/2";
		private const string SignedAttributesPath = "/3";
		private const string SignatureAlgorithmPath = "/4";
		private const string SignaturePath = "/5";
		private const string UnsignedAttributesPath = "/6";
		private int version;
		private Asn1Element issuer;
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
		public Asn1Element GetIssuer() {
			return issuer;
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
		/// Reads the signer entry's children in sequence. The version is the first byte of the
		/// first element's value, so an INTEGER 1 gives version 1, and a larger value keeps only
		/// its leading byte.
		/// </summary>
		public SignerInfo(Asn1Element element) : base(element) {
			Asn1Element item;

			int key = 15;
			version = jtx(LanvoDex.Actions.PdfNamedAction.b("/6", key)).jtw()[0];
			issuer = jtx(LanvoDex.Actions.PdfNamedAction.b("/5", key));
			digestAlgorithm = new AlgorithmIdentifier(jtx(LanvoDex.Actions.PdfNamedAction.b("/4", key)));
			item = jtx(LanvoDex.Actions.PdfNamedAction.b("/3", key));
			// The element read here decides the layout. A nonzero juf() means it is taken as the
			// signature algorithm and signedAttributes stays null. Zero means it is the
			// signed-attribute block.
			if (item.juf() != 0) {
				signatureAlgorithm = new AlgorithmIdentifier(item);
				signature = jtx(LanvoDex.Actions.PdfNamedAction.b("/2", key)).jtw();
				unsignedAttributes = jtx(LanvoDex.Actions.PdfNamedAction.b("/1", key));
				return;
			}

			// The element is kept as signedAttributes, which Verify later hashes and searches; the
			// signature algorithm is then built from another element.
			signedAttributes = item;
			signatureAlgorithm = new AlgorithmIdentifier(jtx(LanvoDex.Actions.PdfNamedAction.b("/3", key)));
			signature = jtx(LanvoDex.Actions.PdfNamedAction.b("/2", key)).jtw();
			unsignedAttributes = jtx(LanvoDex.Actions.PdfNamedAction.b("/1", key));
		}

		/// <summary>
		/// Builds a new signer entry for signing. jtu is set to 48, the DER SEQUENCE tag, and the
		/// children are passed to jtx in signer-entry order: version INTEGER 1, issuer and serial,
		/// digest algorithm, signature algorithm, and the raw signature as an OCTET STRING. No
		/// signed attributes are added, so the signature covers the content digest directly.
		/// </summary>
		public SignerInfo(Asn1Element issuerAndSerial, AlgorithmIdentifier digestAlgorithm, AlgorithmIdentifier signatureAlgorithm, byte[] signature) {
			jtu = 48;
			jtx(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[]{1}));
			jtx(issuerAndSerial);
			jtx((Asn1Element)digestAlgorithm);
			jtx((Asn1Element)signatureAlgorithm);
			jtx(new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, signature));
		}
	}

	internal class CmsSignature : Asn1Element, ICertificateSigner {
		private const string VersionPath = "/1/0/0";
		private const string DigestAlgorithmsPath = "/1/0/1";
		private const string ContentInfoPath = "/1/0/2";
		private const string CertificatesPath = "/1/0/3";
		private const string SignerInfoPath = "/1/0/4";
		private const string SignerInfosPath = "/1/0/5";
		/// <summary>
		/// The original encoded bytes from Decode. Verify hands them to SignedCms.Decode, so they
		/// must be the whole container.
		/// </summary>
		private byte[] rawData;
		/// <summary>
		/// Bytes of the last certificate that ReadCertificates read, returned by PublicKey. It
		/// stays null until a non-empty certificate set is read.
		/// </summary>
		private byte[] certificateData;
		/// <summary>
		/// When true, Verify builds SignedCms over the caller's data as detached content, and
		/// CreateSignature leaves the digest out of the content field.
		/// </summary>
		private bool validateSignature;
		private int version;
		private DigestAlgorithmSet digestAlgorithms;
		private AlgorithmIdentifier contentInfo;
		private System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates;
		private Asn1Element signerInfo;
		private System.Collections.ArrayList signerInfos;

		[System.Runtime.CompilerServices.SpecialName]
		public bool GetValidateSignature() {
			return validateSignature;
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
		public System.Security.Cryptography.X509Certificates.X509Certificate2Collection GetCertificates() {
			return certificates;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Asn1Element GetSignerInfo() {
			return signerInfo;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Collections.ArrayList GetSignerInfos() {
			return signerInfos;
		}

		/// <summary>
		/// Turns each child of a certificate set into an X509Certificate2. A false jug() throws,
		/// and an empty set gives an empty collection.
		/// </summary>
		private System.Security.Cryptography.X509Certificates.X509Certificate2Collection ReadCertificates(Asn1Element element) {
			int key = 15;
			if (!element.jug()) {
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("/6", key));
			}

			System.Security.Cryptography.X509Certificates.X509Certificate2Collection collection = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
			for (int index = 0; index < element.juc(); index++) {
				// certificateData is overwritten on each pass, so after the loop it holds the last
				// certificate's bytes.
				certificateData = element.jub(index).jtz();
				collection.Add(new System.Security.Cryptography.X509Certificates.X509Certificate2(certificateData));
			}
			return collection;
		}

		/// <summary>
		/// A null element yields null rather than an empty list, so signerInfos can be null after
		/// Decode. A false jug() throws.
		/// </summary>
		private System.Collections.ArrayList ReadSignerInfos(Asn1Element element) {
			int key = 13;
			if (element == null) {
				return null;
			}

			if (!element.jug()) {
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("/6", key));
			}

			System.Collections.ArrayList list = new System.Collections.ArrayList();
			for (int index = 0; index < element.juc(); index++) {
				list.Add(new CmsSignatureContainer.SignerInfo(element.jub(index)));
			}
			return list;
		}

		/// <summary>
		/// Compares lengths first so the loop never reads past the end of second. A null array
		/// throws, which Verify catches and turns into false.
		/// </summary>
		private bool AreEqual(byte[] first, byte[] second) {
			if (first.Length != second.Length) {
				return false;
			}

			for (int index = 0; index < first.Length; index++) {
				if (first[index] != second[index]) {
					return false;
				}
			}
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetName() {
			int key = 13;
			return LanvoDex.Actions.PdfNamedAction.b("/2", key);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Subject() {
			int key = 18;
			return validateSignature ? LanvoDex.Actions.PdfNamedAction.b("/3", key) : LanvoDex.Actions.PdfNamedAction.b("/3", key);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsValid() {
			return true;
		}

		/// <summary>
		/// rawData is stored first so Verify can decode the exact bytes again; jul then parses the
		/// tree and the header fields are read in order. If the content field's OID is not
		/// accepted, the method throws before any certificates or signers are read.
		/// </summary>
		private void Decode(byte[] data) {
			int key = 8;
			rawData = data;
			jul(data);
			// Only the first value byte is kept: an INTEGER 1 gives 1.
			version = jtx(LanvoDex.Actions.PdfNamedAction.b("/0", key)).jtw()[0];
			digestAlgorithms = new DigestAlgorithmSet(jtx(LanvoDex.Actions.PdfNamedAction.b("/1", key)));
			contentInfo = new AlgorithmIdentifier(jtx(LanvoDex.Actions.PdfNamedAction.b("/1", key)));
			if (contentInfo.RawOid() != LanvoDex.Actions.PdfNamedAction.b("/4", key)
				&& contentInfo.RawOid() != LanvoDex.Actions.PdfNamedAction.b("/4", key)) {
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("/5", key));
			}

			// The tag of this element chooses the layout. Tag 0 means a certificate set is present
			// and signerInfo is read after it. Tag 1 means this element itself is kept as
			// signerInfo. Any other tag leaves both fields null.
			Asn1Element item = jtx(LanvoDex.Actions.PdfNamedAction.b("/1", key));
			byte tag = item.juf();
			switch (tag) {
			case 0:
				certificates = ReadCertificates(item);
				signerInfo = jtx(LanvoDex.Actions.PdfNamedAction.b("/1", key));
				signerInfos = ReadSignerInfos(jtx(LanvoDex.Actions.PdfNamedAction.b("/3", key)));
				break;
			case 1:
				certificates = null;
				signerInfo = item;
				signerInfos = ReadSignerInfos(jtx(LanvoDex.Actions.PdfNamedAction.b("/3", key)));
				break;
			default:
				certificates = null;
				signerInfo = null;
				signerInfos = ReadSignerInfos(jtx(LanvoDex.Actions.PdfNamedAction.b("/3", key)));
				break;
			}

			// A kept signerInfo whose tag is not 1 is dropped, and the signer list is read again
			// from a different element, so signerInfos comes from the last ReadSignerInfos call.
			if (signerInfo != null && signerInfo.juf() != 1) {
				signerInfo = null;
				signerInfos = ReadSignerInfos(jtx(LanvoDex.Actions.PdfNamedAction.b("/2", key)));
			}
		}

		/// <summary>
		/// Checks in two steps: a digest comparison here sets digestMismatch, and SignedCms checks
		/// the signature over rawData. The result is true only when CheckSignature succeeds and no
		/// mismatch was found. Any exception gives false, including one from an empty or null
		/// signerInfos.
		/// </summary>
		public bool Verify(byte[] data) {
			bool digestMismatch = false;
			bool result;

			int key = 9;
			try {
				// Only the first signer is examined; further entries in signerInfos are ignored.
				CmsSignatureContainer.SignerInfo signer = (CmsSignatureContainer.SignerInfo)signerInfos[0];
				System.Security.Cryptography.HashAlgorithm hash = null;
				// The digest OID picks the hash. Matching values choose SHA-256, SHA-384 or
				// SHA-512, and any OID matched by no branch falls back to Sha1Hasher.
				string digestOid = signer.GetDigestAlgorithm().Oid();
				if (digestOid == LanvoDex.Actions.PdfNamedAction.b("/1", key) || digestOid.StartsWith(LanvoDex.Actions.PdfNamedAction.b("/6", key))) {
					hash = System.Security.Cryptography.SHA256.Create();
				} else if (digestOid == LanvoDex.Actions.PdfNamedAction.b("/3", key)) {
					hash = System.Security.Cryptography.SHA384.Create();
				} else if (digestOid == LanvoDex.Actions.PdfNamedAction.b("/4", key)) {
					hash = System.Security.Cryptography.SHA512.Create();
				} else if (digestOid == LanvoDex.Actions.PdfNamedAction.b("/1", key)) {
					hash = System.Security.Cryptography.MD5.Create();
				} else {
					hash = new Sha1Hasher();
				}

				digestMismatch = false;
				// With content parameters, the embedded value is found by descending through first
				// children down to a leaf. For example, [0] { OCTET STRING } stops at the OCTET
				// STRING, whose value is compared with the hash of data.
				if (contentInfo.Parameters() != null) {
					Asn1Element content = contentInfo.Parameters().jub(0);
					while (content.juc() > 0) {
						content = content.jub(0);
					}

					digestMismatch = !AreEqual(content.jtw(), hash.ComputeHash(data));
					if (signer.GetSignedAttributes() == null) {
						hash.ComputeHash(content.jtw());
					} else {
						byte[] encodedAttributes = signer.GetSignedAttributes().jtz();
						// The signed attributes are stored under an implicit [0] tag. Replacing
						// the first byte with 49 (0x31, SET) gives the encoding CMS hashes for
						// signed attributes.
						encodedAttributes[0] = 49;
						hash.ComputeHash(encodedAttributes);
					}
				} else if (signerInfos != null && signerInfos[0] != null && ((CmsSignatureContainer.SignerInfo)signerInfos[0]).GetSignedAttributes() != null) {
					Asn1Element signedAttributes = ((CmsSignatureContainer.SignerInfo)signerInfos[0]).GetSignedAttributes();
					byte[] encodedAttributes = signedAttributes.jtz();
					encodedAttributes[0] = 49;
					hash.ComputeHash(encodedAttributes);
					// Starts as a mismatch, so data is rejected unless an attribute with the
					// expected OID holds a matching digest.
					digestMismatch = true;
					for (int index = 0; index < signedAttributes.juc(); index++) {
						if (OidCodec.lyv(signedAttributes.jub(index).jub(0).juh()) == LanvoDex.Actions.PdfNamedAction.b("/2", key)) {
							// The attribute's value set is its second child. Its first value is
							// compared with the hash of data, and the loop stops at the first
							// match.
							digestMismatch = !AreEqual(signedAttributes.jub(index).jub(1).jub(0).jtw(), hash.ComputeHash(data));
							if (!digestMismatch) {
								break;
							}
						} else if (OidCodec.lyv(signedAttributes.jub(index).jub(0).juh()) == LanvoDex.Actions.PdfNamedAction.b("/2", key)) {
							AttributeSet attributeSet = new AttributeSet(signedAttributes.jub(index).jub(1));
							if (attributeSet.abew() != null) {
								for (int itemIndex = 0; itemIndex < attributeSet.abew().juc(); itemIndex++) {
									ContentItem item = new ContentItem(attributeSet.abew().jub(itemIndex));
									item.alir();
								}
							}
						}
					}
				}

				// When validateSignature is false, the container is decoded with its embedded
				// content. When true, the caller's data is supplied as detached content, so
				// CheckSignature covers those bytes.
				System.Security.Cryptography.Pkcs.SignedCms cms = null;
				if (!validateSignature) {
					cms = new System.Security.Cryptography.Pkcs.SignedCms();
				} else {
					System.Security.Cryptography.Pkcs.ContentInfo detachedContent = new System.Security.Cryptography.Pkcs.ContentInfo(data);
					cms = new System.Security.Cryptography.Pkcs.SignedCms(detachedContent, true);
				}
				cms.Decode(rawData);

				try {
					// Passing true checks only the signature, not the certificate chain. A
					// CryptographicException counts as failure.
					cms.CheckSignature(true);
					result = !digestMismatch;
				} catch (System.Security.Cryptography.CryptographicException) {
					result = false;
				}
			} catch (System.Exception) {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Builds a SEQUENCE of issuer then serial by scanning the children of the certificate's
		/// first element, the to-be-signed part of an X.509 certificate. The serial is the INTEGER
		/// child and the issuer is the second SEQUENCE child, the first being the signature
		/// algorithm. For example, version, serial, algorithm, issuer stops at the issuer.
		/// </summary>
		private Asn1Element BuildIssuerAndSerial(System.Security.Cryptography.X509Certificates.X509Certificate certificate) {
			Asn1Element issuer = null;
			Asn1Element serial = null;
			Asn1Element encoded = new Asn1Element(certificate.GetRawCertData());
			bool sequenceSeen = false;

			for (int index = 0; index < encoded.jub(0).juc(); index++) {
				Asn1Element field = encoded.jub(0).jub(index);
				if (field.jue() == LanvoDex.Security.ASN1Tag.INTEGER) {
					serial = field;
				} else if (field.jud() == 48) {
					// sequenceSeen skips the first SEQUENCE, and the loop breaks at the second, so
					// fields after the issuer are never examined.
					if (sequenceSeen) {
						issuer = field;
						break;
					}
					sequenceSeen = true;
				}
			}

			Asn1Element result = new Asn1Element((byte)48);
			result.jtx(issuer);
			result.jtx(serial);
			return result;
		}

		public DerAlgorithmIdentifier Sign(byte[] data, SignatureInput input) {
			// Signs with no options and no appearance.
			return CreateSignature(data, input, (StringHolder)null, (NameValuePair)null);
		}

		/// <summary>
		/// Assembles the signed-data tree in field order: version 1, the digest algorithm set, the
		/// content field, certificates under [0] (160), then a SET (49) holding one signer entry.
		/// The whole tree is wrapped in [0] and a DerAlgorithmIdentifier, all built with the same
		/// PdfNamedAction.b value as the identifier.
		/// </summary>
		private DerAlgorithmIdentifier CreateSignature(byte[] data, SignatureInput input, StringHolder options, NameValuePair appearance) {
			int key = 6;
			Asn1Element signedData = new Asn1Element((byte)48);
			signedData.jtx(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[]{1}));
			DigestAlgorithmSet digestAlgorithmSet = new DigestAlgorithmSet();
			AlgorithmIdentifier digestAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("/0", key), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
			digestAlgorithmSet.jtx((Asn1Element)digestAlgorithm);
			signedData.jtx((Asn1Element)digestAlgorithmSet);
			AlgorithmIdentifier content = null;
			Sha1Hasher hasher = new Sha1Hasher();
			// The data is hashed once with Sha1Hasher. That digest is signed unless the branch
			// below replaces it.
			byte[] digest = hasher.ComputeHash(data);

			// Without detached mode, the digest is embedded as [0] { OCTET STRING } in the content
			// field and then hashed again from the value read back out of that element, so the
			// signature covers a hash of the embedded bytes.
			if (!GetValidateSignature()) {
				Asn1Element wrappedDigest = new Asn1Element((byte)160, new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, digest));
				content = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("/0", key), wrappedDigest);
				digest = hasher.ComputeHash(content.Parameters().jub(0).jtw());
			} else {
				content = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("/0", key), (Asn1Element)null);
			}

			signedData.jtx((Asn1Element)content);
			Asn1Element certificateSet = new Asn1Element((byte)49);
			// Every certificate from aowb is copied in order. The first one also supplies the
			// issuer and serial below.
			for (int index = 0; index < input.aowb().Count; index++) {
				certificateSet.jtx(new Asn1Element(input.aowb()[index].GetRawCertData()));
			}

			Asn1Element certificatesElement = new Asn1Element((byte)160, certificateSet.jtw());
			signedData.jtx(certificatesElement);
			Asn1Element signerInfoSet = new Asn1Element((byte)49);
			AlgorithmIdentifier signatureAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("/0", key), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
			// Uses the first entry of aowa cast to RSA; a key of any other type makes the cast
			// throw.
			System.Security.Cryptography.RSAPKCS1SignatureFormatter formatter = new System.Security.Cryptography.RSAPKCS1SignatureFormatter((System.Security.Cryptography.RSA)input.aowa()[0]);
			formatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("/0", key));
			// The formatter signs the already computed digest, so digest must come from the hash
			// named just above.
			byte[] signature = formatter.CreateSignature(digest);
			CmsSignatureContainer.SignerInfo signer = new CmsSignatureContainer.SignerInfo(BuildIssuerAndSerial(input.aowb()[0]), digestAlgorithm, signatureAlgorithm, signature);
			signerInfoSet.jtx((Asn1Element)signer);
			signedData.jtx(signerInfoSet);
			Asn1Element wrapper = new Asn1Element((byte)160);
			wrapper.jtx(signedData);
			DerAlgorithmIdentifier result = new DerAlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("/0", key), wrapper);
			return result;
		}

		private string EncodeSignature(byte[] data, SignatureInput input, StringHolder options, NameValuePair appearance) {
			// Builds the container and returns the string that jtx(0) gives for it.
			return CreateSignature(data, input, options, appearance).jtx(0);
		}

		public string SignStream(byte[] data, System.IO.Stream certificateStream, string password) {
			// Each SignStream method builds a SignatureInput from the certificate stream and
			// password; they differ only in the options and appearance they forward.
			return EncodeSignature(data, new SignatureInput(certificateStream, password), (StringHolder)null, (NameValuePair)null);
		}

		public string SignStreamWithOptions(byte[] data, System.IO.Stream certificateStream, string password, StringHolder options) {
			return EncodeSignature(data, new SignatureInput(certificateStream, password), options, (NameValuePair)null);
		}

		public string SignStreamWithAppearance(byte[] data, System.IO.Stream certificateStream, string password, StringHolder options, NameValuePair appearance) {
			return EncodeSignature(data, new SignatureInput(certificateStream, password), options, appearance);
		}

		public CmsSignature(string encoded, bool validate) {
			// The string form is converted with Asn1Element.juj before parsing. validateSignature
			// is set after Decode, which does not read it.
			Decode(Asn1Element.juj(encoded));
			validateSignature = validate;
		}

		public CmsSignature(byte[] encoded, bool validate) {
			Decode(encoded);
			validateSignature = validate;
		}

		public CmsSignature(bool validate) {
			// Creates an instance for signing with nothing decoded. Verify on it returns false,
			// because indexing the null signerInfos throws.
			validateSignature = validate;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Security.Cryptography.X509Certificates.X509Certificate Certificate() {
			// Returns the first certificate of the parsed set, or null when there was no
			// certificate set or it was empty.
			if (GetCertificates() != null && GetCertificates().Count > 0) {
				return GetCertificates()[0];
			}
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public byte[] PublicKey() {
			return certificateData;
		}
	}
}
