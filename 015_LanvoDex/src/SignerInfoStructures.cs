/*
 * Reads and builds PKCS#7/CMS-style signed-data structures on an ASN.1 node tree. SignerInfo holds
 * one signer record: it is either parsed from an existing node by reading children in order, or
 * assembled from issuer-and-serial, algorithms and signature bytes. PkcsSignedData parses an
 * encoded blob, filling the version, digest algorithms, certificates, content and signer list that
 * Verify later reads. It can also build a new structure from a PFX loader in BuildContentInfo,
 * which Sign returns in encoded form. Verify depends on state set by Parse; on an instance made
 * with the bool-only constructor, the null fields throw inside its try block and it returns false.
 */
using LanvoDex.Actions;
using LanvoDex.Security;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class SignerInfoStructures
{
	public SignerInfoStructures()
	{
	}

	/// <summary>
	/// One signer record, kept as an ASN.1 node. The constructors fill its fields and the accessor
	/// methods expose them.
	/// </summary>
	internal class SignerInfo : Asn1Node
	{
		private const string VersionPath = "/0";

		private const string IssuerPath = "/1";

		private const string DigestAlgorithmPath = "/2";

		private const string SignedAttributesPath = "/3";

		private const string SignatureAlgorithmPath = "/4";

		private const string SignatureValuePath = "/5";

		private const string UnsignedAttributesPath = "/6";

		private int version;

		private Asn1Node issuer;

		private AlgorithmIdentifier digestAlgorithm;

		/// <summary>
		/// Optional node with tag number 0, read after the digest algorithm when present. Verify
		/// re-tags and hashes it as the signed attributes.
		/// </summary>
		private Asn1Node content;

		private AlgorithmIdentifier signatureAlgorithm;

		private byte[] signature;

		private Asn1Node certificate;

		[System.Runtime.CompilerServices.SpecialName]
		public int Version()
		{
			return this.version;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Asn1Node Issuer()
		{
			return this.issuer;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public AlgorithmIdentifier DigestAlgorithm()
		{
			return this.digestAlgorithm;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Asn1Node Content()
		{
			return this.content;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public AlgorithmIdentifier SignatureAlgorithm()
		{
			return this.signatureAlgorithm;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public byte[] Signature()
		{
			return this.signature;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Asn1Node Certificate()
		{
			return this.certificate;
		}

		/// <summary>
		/// Reads children one after another from the wrapped node. Whether the optional attribute
		/// node is present decides which node becomes the signature algorithm.
		/// </summary>
		public SignerInfo(Asn1Node node) : base(node)
		{
			int stringKey = 2;
			// Only the first content byte is kept, so an INTEGER encoded as 01 gives version 1.
			this.version = this.GetNode(PdfNamedAction.GetString("", stringKey)).GetValue()[0];
			this.issuer = this.GetNode(PdfNamedAction.GetString("", stringKey));
			this.digestAlgorithm = new AlgorithmIdentifier(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			Asn1Node next = this.GetNode(PdfNamedAction.GetString("", stringKey));
			// A tag number other than 0 means no attribute node is present: this node is already
			// the signature algorithm, and content stays null.
			if (next.GetTagNumber() != 0)
			{
				this.signatureAlgorithm = new AlgorithmIdentifier(next);
				this.signature = this.GetNode(PdfNamedAction.GetString("", stringKey)).GetValue();
				this.certificate = this.GetNode(PdfNamedAction.GetString("", stringKey));
			}
			else
			{
				this.content = next;
				this.signatureAlgorithm = new AlgorithmIdentifier(this.GetNode(PdfNamedAction.GetString("", stringKey)));
				this.signature = this.GetNode(PdfNamedAction.GetString("", stringKey)).GetValue();
				this.certificate = this.GetNode(PdfNamedAction.GetString("", stringKey));
			}
		}

		/// <summary>
		/// Builds a SEQUENCE with version 1, issuer-and-serial, digest algorithm, signature
		/// algorithm and an OCTET STRING signature. No attributes or certificate are added, and the
		/// private fields the accessors return stay unset; only the child nodes hold the values.
		/// </summary>
		public SignerInfo(Asn1Node issuerAndSerialNumber, AlgorithmIdentifier digestAlgorithm, AlgorithmIdentifier signatureAlgorithm, byte[] signature)
		{
			// 48 (0x30) is the universal constructed SEQUENCE tag.
			this.Tag = 48;
			this.AddChild(new Asn1Node(ASN1Tag.INTEGER, new byte[]
			{
				1
			}));
			this.AddChild(issuerAndSerialNumber);
			this.AddChild((Asn1Node)digestAlgorithm);
			this.AddChild((Asn1Node)signatureAlgorithm);
			this.AddChild(new Asn1Node(ASN1Tag.OCTET_STRING, signature));
		}
	}

	/// <summary>
	/// Signed-data container that both verifies parsed signatures and produces new ones through the
	/// ISignatureHandler members.
	/// </summary>
	internal class PkcsSignedData : Asn1Node, ISignatureHandler
	{
		private const string VersionPath = "/1/0/0";

		private const string DigestAlgorithmsPath = "/1/0/1";

		private const string ContentInfoPath = "/1/0/2";

		private const string CertificatesPath = "/1/0/3";

		private const string CrlsPath = "/1/0/4";

		private const string SignerInfosPath = "/1/0/5";

		/// <summary>
		/// ReadCertificates overwrites this with each certificate's encoding in turn, so after
		/// parsing it holds the last certificate read.
		/// </summary>
		private byte[] signatureBytes;

		/// <summary>
		/// Set by the constructors after Parsing. BuildContentInfo reads it to choose between
		/// detached and embedded content.
		/// </summary>
		private bool validateChain;

		private int signerVersion;

		private DigestAlgorithmSet digestAlgorithms;

		private AlgorithmIdentifier digestAlgorithm;

		private X509Certificate2Collection certificates;

		private Asn1Node signedContent;

		/// <summary>
		/// List of SignerInfo objects; Verify only ever uses element 0.
		/// </summary>
		private ArrayList signerInfos;

		[System.Runtime.CompilerServices.SpecialName]
		public bool ValidateChain()
		{
			return this.validateChain;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int SignerVersion()
		{
			return this.signerVersion;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public DigestAlgorithmSet DigestAlgorithms()
		{
			return this.digestAlgorithms;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public AlgorithmIdentifier DigestAlgorithm()
		{
			return this.digestAlgorithm;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public X509Certificate2Collection Certificates()
		{
			return this.certificates;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Asn1Node SignedContent()
		{
			return this.signedContent;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ArrayList SignerInfos()
		{
			return this.signerInfos;
		}

		/// <summary>
		/// Rejects a primitive node with an exception. Each child is re-encoded and loaded as an
		/// X509Certificate2, and a constructed node with no children yields an empty collection.
		/// </summary>
		private X509Certificate2Collection ReadCertificates(Asn1Node node)
		{
			int stringKey = 18;
			if (!node.IsConstructed())
			{
				throw new Exception(PdfNamedAction.GetString("", stringKey));
			}
			X509Certificate2Collection result = new X509Certificate2Collection();
			for (int i = 0; i < node.Count(); i++)
			{
				this.signatureBytes = node.GetChild(i).GetEncoded();
				result.Add(new X509Certificate2(this.signatureBytes));
			}
			return result;
		}

		/// <summary>
		/// A null node yields null and a primitive node throws. Each child goes through the
		/// SignerInfo parse constructor, so a malformed child throws from there.
		/// </summary>
		private ArrayList ReadSignerInfos(Asn1Node node)
		{
			int stringKey = 14;
			if (node == null)
			{
				return null;
			}
			if (!node.IsConstructed())
			{
				throw new Exception(PdfNamedAction.GetString("", stringKey));
			}
			ArrayList result = new ArrayList();
			for (int i = 0; i < node.Count(); i++)
			{
				result.Add(new SignerInfoStructures.SignerInfo(node.GetChild(i)));
			}
			return result;
		}

		/// <summary>
		/// Compares lengths first, then byte by byte: {1,2} against {1,2,3} fails on length alone.
		/// A null argument throws, and inside Verify that becomes a false result.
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

		[System.Runtime.CompilerServices.SpecialName]
		public string SubFilterName()
		{
			int stringKey = 12;
			return PdfNamedAction.GetString("", stringKey);
		}

		string ISignatureHandler.SubFilterName()
		{
			return this.SubFilterName();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string ReasonText()
		{
			int stringKey = 19;
			if (!this.validateChain)
			{
				return PdfNamedAction.GetString("", stringKey);
			}
			return PdfNamedAction.GetString("", stringKey);
		}

		string ISignatureHandler.ReasonText()
		{
			return this.ReasonText();
		}

		/// <summary>
		/// Reports support unconditionally.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool IsSupported()
		{
			return true;
		}

		bool ISignatureHandler.IsSupported()
		{
			return this.IsSupported();
		}

		/// <summary>
		/// Loads the bytes into this node, then reads fields by looked-up paths. The order matters
		/// because the later reads depend on the tag of the node found after the digest algorithm.
		/// </summary>
		private void Parse(byte[] data)
		{
			int stringKey = 19;
			this.Load(data);
			this.signerVersion = this.GetNode(PdfNamedAction.GetString("", stringKey)).GetValue()[0];
			this.digestAlgorithms = new DigestAlgorithmSet(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			this.digestAlgorithm = new AlgorithmIdentifier(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			// Parsing stops with an exception unless the algorithm OID equals one of the two
			// looked-up strings.
			if (this.digestAlgorithm.GetOid() != PdfNamedAction.GetString("", stringKey))
			{
				if (this.digestAlgorithm.GetOid() != PdfNamedAction.GetString("", stringKey))
				{
					throw new Exception(PdfNamedAction.GetString("", stringKey));
				}
			}
			Asn1Node node = this.GetNode(PdfNamedAction.GetString("", stringKey));
			// Tag number 0 means a certificate set is present, followed by content and signers.
			// Tag number 1 means this node is itself the content and no certificates are present.
			// Any other tag means neither is present.
			byte tagNumber = node.GetTagNumber();
			if (tagNumber == 0)
			{
				this.certificates = this.ReadCertificates(node);
				this.signedContent = this.GetNode(PdfNamedAction.GetString("", stringKey));
				this.signerInfos = this.ReadSignerInfos(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			}
			else if (tagNumber == 1)
			{
				this.certificates = null;
				this.signedContent = node;
				this.signerInfos = this.ReadSignerInfos(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			}
			else
			{
				this.certificates = null;
				this.signedContent = null;
				this.signerInfos = this.ReadSignerInfos(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			}
			// Content whose tag number is not 1 is discarded and the signer list is read again.
			if (this.signedContent != null && this.signedContent.GetTagNumber() != 1)
			{
				this.signedContent = null;
				this.signerInfos = this.ReadSignerInfos(this.GetNode(PdfNamedAction.GetString("", stringKey)));
			}
		}

		/// <summary>
		/// Any exception, such as a missing certificate, unknown key data or a malformed attribute,
		/// is caught and reported as false.
		/// </summary>
		public bool Verify(byte[] data)
		{
			int stringKey = 17;
			bool result;
			try
			{
				X509Certificate certificate = null;
				// Keeps the last certificate whose rebuilt issuer-and-serial encoding equals the
				// first signer's. If none matches, certificate stays null and the next line
				// throws.
				foreach (X509Certificate candidate in this.certificates)
				{
					if (this.BytesEqual(this.BuildIssuerAndSerialNumber(candidate).GetEncoded(), ((SignerInfoStructures.SignerInfo)this.signerInfos[0]).Issuer().GetEncoded()))
						certificate = candidate;
				}
				// FirstKey supplies the modulus and SecondKey the exponent of the imported RSA
				// key.
				RsaPublicKey publicKey = new RsaPublicKey(certificate.GetPublicKey());
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				RSAParameters parameters = default(RSAParameters);
				parameters.Modulus = publicKey.FirstKey();
				parameters.Exponent = publicKey.SecondKey();
				rsa.ImportParameters(parameters);
				SignerInfoStructures.SignerInfo signerInfo = (SignerInfoStructures.SignerInfo)this.signerInfos[0];
				RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(rsa);
				HashAlgorithm hashAlgorithm = null;
				// The digest name picks both the deformatter's hash name and the matching
				// HashAlgorithm. Unmatched names fall back to DefaultHashAlgorithm.
				string digestName = signerInfo.DigestAlgorithm().GetName();
				if (digestName == PdfNamedAction.GetString("", stringKey) || digestName.StartsWith(PdfNamedAction.GetString("", stringKey)))
				{
					deformatter.SetHashAlgorithm(PdfNamedAction.GetString("", stringKey));
					hashAlgorithm = SHA256.Create();
				}
				else if (digestName == PdfNamedAction.GetString("", stringKey))
				{
					deformatter.SetHashAlgorithm(PdfNamedAction.GetString("", stringKey));
					hashAlgorithm = SHA384.Create();
				}
				else if (digestName == PdfNamedAction.GetString("", stringKey))
				{
					deformatter.SetHashAlgorithm(PdfNamedAction.GetString("", stringKey));
					hashAlgorithm = SHA512.Create();
				}
				else if (digestName == PdfNamedAction.GetString("", stringKey))
				{
					deformatter.SetHashAlgorithm(PdfNamedAction.GetString("", stringKey));
					hashAlgorithm = MD5.Create();
				}
				else
				{
					deformatter.SetHashAlgorithm(PdfNamedAction.GetString("", stringKey));
					hashAlgorithm = new DefaultHashAlgorithm();
				}
				bool digestMismatch = false;
				byte[] hash;
				// The hash input can come from three places: a content hash nested in the digest
				// algorithm parameters, the first signer's attributes, or the raw data itself.
				if (this.digestAlgorithm.GetParameters() != null)
				{
					// Descends through first children to a leaf; that leaf's value is the stored
					// content hash.
					Asn1Node content = this.digestAlgorithm.GetParameters().GetChild(0);
					while (content.Count() > 0)
					{
						content = content.GetChild(0);
					}
					digestMismatch = !this.BytesEqual(content.GetValue(), hashAlgorithm.ComputeHash(data));
					if (signerInfo.Content() != null)
					{
						byte[] encoded = signerInfo.Content().GetEncoded();
						// Replaces the context tag with 49 (0x31, SET) because the attribute set
						// is hashed with a SET OF tag rather than its implicit [0] tag.
						encoded[0] = 49;
						hash = hashAlgorithm.ComputeHash(encoded);
					}
					else
					{
						hash = hashAlgorithm.ComputeHash(content.GetValue());
					}
				}
				else if (this.signerInfos != null && this.signerInfos[0] != null && ((SignerInfoStructures.SignerInfo)this.signerInfos[0]).Content() != null)
				{
					Asn1Node attributes = ((SignerInfoStructures.SignerInfo)this.signerInfos[0]).Content();
					byte[] encoded = attributes.GetEncoded();
					encoded[0] = 49;
					hash = hashAlgorithm.ComputeHash(encoded);
					// Starts as a mismatch, so verification fails unless a matching digest
					// attribute is found.
					digestMismatch = true;
					for (int i = 0; i < attributes.Count(); i++)
					{
						// In the attribute with this OID, the first value is compared with the
						// hash of data. The loop stops at the first match.
						if (OidDecoder.Decode(attributes.GetChild(i).GetChild(0).GetRawValue()) == PdfNamedAction.GetString("", stringKey))
						{
							digestMismatch = !this.BytesEqual(attributes.GetChild(i).GetChild(1).GetChild(0).GetValue(), hashAlgorithm.ComputeHash(data));
							if (!digestMismatch)
							{
								break;
							}
						}
						else if (OidDecoder.Decode(attributes.GetChild(i).GetChild(0).GetRawValue()) == PdfNamedAction.GetString("", stringKey))
						{
							// Parses each certificate in the attribute and calls HasExtensions on
							// it. The return value does not affect the result, but a parse failure
							// throws and yields false.
							CertificateSet certificateSet = new CertificateSet(attributes.GetChild(i).GetChild(1));
							if (certificateSet.GetCertificates() != null)
							{
								for (int j = 0; j < certificateSet.GetCertificates().Count(); j++)
								{
									CertificateStructure structure = new CertificateStructure(certificateSet.GetCertificates().GetChild(j));
									structure.HasExtensions();
								}
							}
						}
					}
				}
				else
				{
					hash = hashAlgorithm.ComputeHash(data);
				}
				// The signature is always checked; a digest mismatch still forces false even when
				// the check passes.
				bool verified = deformatter.VerifySignature(hash, signerInfo.Signature());
				if (digestMismatch)
				{
					result = false;
				}
				else
				{
					result = verified;
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		bool ISignatureHandler.Verify(byte[] data)
		{
			return this.Verify(data);
		}

		/// <summary>
		/// Walks the TBSCertificate children. INTEGER nodes are taken as the serial number. The
		/// first SEQUENCE (the signature algorithm) is skipped and the second is taken as the
		/// issuer name, for example [0]version, INTEGER, SEQUENCE, SEQUENCE gives issuer at the
		/// fourth child. The result is SEQUENCE{issuer, serial}.
		/// </summary>
		private Asn1Node BuildIssuerAndSerialNumber(X509Certificate certificate)
		{
			Asn1Node issuer = null;
			Asn1Node serialNumber = null;
			Asn1Node certificateNode = new Asn1Node(certificate.GetRawCertData());
			bool algorithmSkipped = false;
			for (int i = 0; i < certificateNode.GetChild(0).Count(); i++)
			{
				Asn1Node node = certificateNode.GetChild(0).GetChild(i);
				if (node.GetTagType() == ASN1Tag.INTEGER)
				{
					serialNumber = node;
				}
				else if (node.GetTag() == 48)
				{
					if (!algorithmSkipped)
					{
						algorithmSkipped = true;
					}
					else
					{
						issuer = node;
						break;
					}
				}
			}
			Asn1Node result = new Asn1Node((byte)48);
			result.AddChild(issuer);
			result.AddChild(serialNumber);
			return result;
		}

		public ContentInfo CreateContentInfo(byte[] data, PfxCertificateLoader loader)
		{
			return this.BuildContentInfo(data, loader, (SigningOptions)null, (SignatureExtras)null);
		}

		/// <summary>
		/// Assembles, in this order: SEQUENCE version 1, a digest set with one algorithm and NULL
		/// parameters, the content info, [0] certificates, and a SET holding one SignerInfo. The
		/// whole structure is wrapped in [0] inside a ContentInfo.
		/// </summary>
		private ContentInfo BuildContentInfo(byte[] data, PfxCertificateLoader loader, SigningOptions options, SignatureExtras extras)
		{
			int stringKey = 0;
			Asn1Node signedData = new Asn1Node((byte)48);
			signedData.AddChild(new Asn1Node(ASN1Tag.INTEGER, new byte[]
			{
				1
			}));
			DigestAlgorithmSet algorithms = new DigestAlgorithmSet();
			AlgorithmIdentifier digest = new AlgorithmIdentifier(PdfNamedAction.GetString("", stringKey), new Asn1Node(ASN1Tag.NULL));
			algorithms.AddChild((Asn1Node)digest);
			signedData.AddChild((Asn1Node)algorithms);
			AlgorithmIdentifier contentInfo = null;
			DefaultHashAlgorithm hashAlgorithm = new DefaultHashAlgorithm();
			byte[] hash = hashAlgorithm.ComputeHash(data);
			// When true, the content info carries no content and the signature covers the data
			// hash directly. When false, the hash is embedded as [0]{OCTET STRING}, and what gets
			// signed is the hash of that hash.
			if (this.ValidateChain())
			{
				contentInfo = new AlgorithmIdentifier(PdfNamedAction.GetString("", stringKey), (Asn1Node)null);
			}
			else
			{
				Asn1Node content = new Asn1Node((byte)160, new Asn1Node(ASN1Tag.OCTET_STRING, hash));
				contentInfo = new AlgorithmIdentifier(PdfNamedAction.GetString("", stringKey), content);
				hash = hashAlgorithm.ComputeHash(contentInfo.GetParameters().GetChild(0).GetValue());
			}
			signedData.AddChild((Asn1Node)contentInfo);
			Asn1Node certificateSet = new Asn1Node((byte)49);
			for (int i = 0; i < loader.Certificates().Count; i++)
			{
				certificateSet.AddChild(new Asn1Node(loader.Certificates()[i].GetRawCertData()));
			}
			// Takes the SET's content bytes under tag 160 ([0] constructed), so the certificate
			// list carries a context tag instead of the SET tag.
			Asn1Node certificatesNode = new Asn1Node((byte)160, certificateSet.GetValue());
			signedData.AddChild(certificatesNode);
			Asn1Node signerInfoSet = new Asn1Node((byte)49);
			AlgorithmIdentifier signatureAlgorithm = new AlgorithmIdentifier(PdfNamedAction.GetString("", stringKey), new Asn1Node(ASN1Tag.NULL));
			// Uses the first private key, which must be RSA or the cast throws. It is expected to
			// pair with certificate 0, which identifies the signer below.
			RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter((RSA)loader.PrivateKeys()[0]);
			formatter.SetHashAlgorithm(PdfNamedAction.GetString("", stringKey));
			byte[] signature = formatter.CreateSignature(hash);
			SignerInfoStructures.SignerInfo signerInfo = new SignerInfoStructures.SignerInfo(this.BuildIssuerAndSerialNumber(loader.Certificates()[0]), digest, signatureAlgorithm, signature);
			signerInfoSet.AddChild(signerInfo);
			signedData.AddChild(signerInfoSet);
			Asn1Node wrapper = new Asn1Node((byte)160);
			wrapper.AddChild(signedData);
			ContentInfo result = new ContentInfo(PdfNamedAction.GetString("", stringKey), wrapper);
			return result;
		}

		/// <summary>
		/// Encodes the built ContentInfo to its string form, passing 0 to GetEncodedString.
		/// </summary>
		private string BuildSignature(byte[] data, PfxCertificateLoader loader, SigningOptions options, SignatureExtras extras)
		{
			return this.BuildContentInfo(data, loader, options, extras).GetEncodedString(0);
		}

		/// <summary>
		/// Each Sign overload loads a PFX from the stream with the password, then builds and
		/// encodes the signed data.
		/// </summary>
		public string Sign(byte[] data, Stream certificateStream, string password)
		{
			return this.BuildSignature(data, new PfxCertificateLoader(certificateStream, password), (SigningOptions)null, (SignatureExtras)null);
		}

		public string Sign(byte[] data, Stream certificateStream, string password, SigningOptions options)
		{
			return this.BuildSignature(data, new PfxCertificateLoader(certificateStream, password), options, (SignatureExtras)null);
		}

		public string Sign(byte[] data, Stream certificateStream, string password, SigningOptions options, SignatureExtras extras)
		{
			return this.BuildSignature(data, new PfxCertificateLoader(certificateStream, password), options, extras);
		}

		/// <summary>
		/// Converts the text with Asn1Node.ToBytes before parsing; validateChain is not used by
		/// Parse.
		/// </summary>
		public PkcsSignedData(string data, bool validateChain)
		{
			this.Parse(Asn1Node.ToBytes(data));
			this.validateChain = validateChain;
		}

		public PkcsSignedData(byte[] data, bool validateChain)
		{
			this.Parse(data);
			this.validateChain = validateChain;
		}

		/// <summary>
		/// Leaves all parsed fields null; use this for signing through Sign or CreateContentInfo.
		/// </summary>
		public PkcsSignedData(bool validateChain)
		{
			this.validateChain = validateChain;
		}

		/// <summary>
		/// Returns the first parsed certificate, or null when the certificate set was absent or
		/// empty.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public X509Certificate Certificate()
		{
			if (this.Certificates() != null && this.Certificates().Count > 0)
			{
				return this.Certificates()[0];
			}
			return null;
		}

		X509Certificate ISignatureHandler.Certificate()
		{
			return this.Certificate();
		}

		/// <summary>
		/// Returns the encoding of the last certificate ReadCertificates loaded, or null if no
		/// certificates were read.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public byte[] SignatureBytes()
		{
			return this.signatureBytes;
		}

		byte[] ISignatureHandler.SignatureBytes()
		{
			return this.SignatureBytes();
		}
	}
}
