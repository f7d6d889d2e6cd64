/*
 * Reads and builds CMS SignedData structures on top of a generic Asn1Node tree. SignerInfo either
 * maps the children of a decoded signer node onto fields by position, or assembles a new signer
 * node from its parts. CmsSignedData.Load decodes a blob, works out which optional certificate and
 * CRL blocks are present from their tag numbers, and turns the signer set into SignerInfo objects.
 * Verify first checks the embedded digests itself and then passes the raw bytes to SignedCms for
 * the cryptographic check. The signing methods build a new ContentInfo2 tree, hashing with
 * Sha1HashAlgorithm and signing with an RSA PKCS#1 formatter.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Actions;
using LanvoDex.Security;

internal class SignatureTypes
{
    #region SignerInfo
    internal class SignerInfo : Asn1Node
    {
        #region Fields
        /// <summary>
        /// Each constant is a child path handed to GetChild, in the order the constructor reads
        /// them; when signed attributes are absent, the constructor reads each later field from the
        /// path one position earlier.
        /// </summary>
        private const string VERSION = "/0";

        private const string SID = "/1";

        private const string DIGEST_ALGORITHM = "/2";

        private const string SIGNED_ATTRIBUTES = "/3";

        private const string SIGNATURE_ALGORITHM = "/4";

        private const string SIGNATURE = "/5";

        private const string UNSIGNED_ATTRIBUTES = "/6";
        #endregion

        #region Properties
        /// <summary>
        /// Version
        /// </summary>
        public int Version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// Version
        /// </summary>
        private int m_Version;

        /// <summary>
        /// Sid
        /// </summary>
        public Asn1Node Sid
        {
            get { return m_Sid; }
        }

        /// <summary>
        /// Sid
        /// </summary>
        private Asn1Node m_Sid;

        /// <summary>
        /// DigestAlgorithm
        /// </summary>
        public AlgorithmIdentifier DigestAlgorithm
        {
            get { return m_DigestAlgorithm; }
        }

        /// <summary>
        /// DigestAlgorithm
        /// </summary>
        private AlgorithmIdentifier m_DigestAlgorithm;

        /// <summary>
        /// SignedAttributes
        /// </summary>
        public Asn1Node SignedAttributes
        {
            get { return m_SignedAttributes; }
        }

        /// <summary>
        /// SignedAttributes
        /// </summary>
        private Asn1Node m_SignedAttributes;

        /// <summary>
        /// SignatureAlgorithm
        /// </summary>
        public AlgorithmIdentifier SignatureAlgorithm
        {
            get { return m_SignatureAlgorithm; }
        }

        /// <summary>
        /// SignatureAlgorithm
        /// </summary>
        private AlgorithmIdentifier m_SignatureAlgorithm;

        /// <summary>
        /// Signature
        /// </summary>
        public byte[] Signature
        {
            get { return m_Signature; }
        }

        /// <summary>
        /// Signature
        /// </summary>
        private byte[] m_Signature;

        /// <summary>
        /// UnsignedAttributes
        /// </summary>
        public Asn1Node UnsignedAttributes
        {
            get { return m_UnsignedAttributes; }
        }

        /// <summary>
        /// UnsignedAttributes
        /// </summary>
        private Asn1Node m_UnsignedAttributes;
        #endregion

        #region Constructors
        public SignerInfo(Asn1Node value)
            : base(value)
        {
            Asn1Node node;
            // Only the first content byte of the INTEGER is read, which covers the small version
            // numbers CMS signers carry.
            m_Version = GetChild(VERSION).GetValue()[0];
            m_Sid = GetChild(SID);
            m_DigestAlgorithm = new AlgorithmIdentifier(GetChild(DIGEST_ALGORITHM));
            node = GetChild(SIGNED_ATTRIBUTES);
            // Signed attributes are the optional context tag 0 at the fourth position. Any other
            // tag number means they are absent and every later field sits one slot earlier. For
            // example, a signer with five children (version, sid, digest, signature algorithm,
            // signature) has a SEQUENCE at "/3", so the signature comes from "/4" and
            // m_SignedAttributes stays null.
            if (node.TagNumber != 0)
            {
                m_SignatureAlgorithm = new AlgorithmIdentifier(node);
                m_Signature = GetChild(SIGNATURE_ALGORITHM).GetValue();
                m_UnsignedAttributes = GetChild(SIGNATURE);
                return;
            }
            // With signed attributes present, the remaining fields are at their full positions,
            // and the unsigned attributes come from the seventh child.
            m_SignedAttributes = node;
            m_SignatureAlgorithm = new AlgorithmIdentifier(GetChild(SIGNATURE_ALGORITHM));
            m_Signature = GetChild(SIGNATURE).GetValue();
            m_UnsignedAttributes = GetChild(UNSIGNED_ATTRIBUTES);
        }

        /// <summary>
        /// Builds a signer with version 1 and no signed or unsigned attributes, so when it is
        /// parsed back it takes the shifted branch of the other constructor.
        /// </summary>
        public SignerInfo(Asn1Node sid, AlgorithmIdentifier digestAlgorithm, AlgorithmIdentifier signatureAlgorithm, byte[] signature)
        {
            // 0x30 is the constructed universal SEQUENCE tag byte.
            Type = 0x30;
            Add(new Asn1Node(ASN1Tag.INTEGER, new byte[] { 0x01 })); // version
            Add(sid);
            Add(digestAlgorithm);
            Add(signatureAlgorithm);
            Add(new Asn1Node(ASN1Tag.OCTET_STRING, signature));
        }
        #endregion
    }
    #endregion

    #region CmsSignedData
    internal class CmsSignedData : Asn1Node, ISignedData
    {
        #region Fields
        /// <summary>
        /// The paths start with "/1/0" because the whole input is a ContentInfo: its second child
        /// is the explicit 0 wrapper, and that wrapper's first child is the SignedData sequence, as
        /// CreateSignedData also builds it.
        /// </summary>
        private const string VERSION = "/1/0/0";

        private const string DIGEST_ALGORITHMS = "/1/0/1";

        private const string ENCAP_CONTENT_INFO = "/1/0/2";

        private const string CERTIFICATES = "/1/0/3";

        private const string CRLS = "/1/0/4";

        private const string SIGNER_INFOS = "/1/0/5";

        /// <summary>
        /// Raw bytes given to Load, later handed to SignedCms.Decode in Verify; this stays null
        /// when the object comes from the detached-only constructor.
        /// </summary>
        private byte[] m_Data;

        /// <summary>
        /// Ends up holding the encoding of the last certificate that GetCertificates read.
        /// </summary>
        private byte[] m_CertificateData;
        #endregion

        #region Properties
        /// <summary>
        /// Detached
        /// </summary>
        public bool Detached
        {
            get { return m_Detached; }
        }

        /// <summary>
        /// Detached
        /// </summary>
        private bool m_Detached;

        /// <summary>
        /// Version
        /// </summary>
        public int Version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// Version
        /// </summary>
        private int m_Version;

        /// <summary>
        /// DigestAlgorithms
        /// </summary>
        public DigestAlgorithmSet DigestAlgorithms
        {
            get { return m_DigestAlgorithms; }
        }

        /// <summary>
        /// DigestAlgorithms
        /// </summary>
        private DigestAlgorithmSet m_DigestAlgorithms;

        /// <summary>
        /// EncapContentInfo
        /// </summary>
        public AlgorithmIdentifier EncapContentInfo
        {
            get { return m_EncapContentInfo; }
        }

        /// <summary>
        /// EncapContentInfo
        /// </summary>
        private AlgorithmIdentifier m_EncapContentInfo;

        /// <summary>
        /// X509Certificate2Collection
        /// </summary>
        public X509Certificate2Collection Certificates
        {
            get { return m_Certificates; }
        }

        /// <summary>
        /// X509Certificate2Collection
        /// </summary>
        private X509Certificate2Collection m_Certificates;

        /// <summary>
        /// Crls
        /// </summary>
        public Asn1Node Crls
        {
            get { return m_Crls; }
        }

        /// <summary>
        /// Crls
        /// </summary>
        private Asn1Node m_Crls;

        /// <summary>
        /// SignerInfos
        /// </summary>
        public ArrayList SignerInfos
        {
            get { return m_SignerInfos; }
        }

        /// <summary>
        /// SignerInfos
        /// </summary>
        private ArrayList m_SignerInfos;

        /// <summary>
        /// Filter
        /// </summary>
        public string Filter
        {
            get { return PdfNamedAction.b("", 5); }
        }

        /// <summary>
        /// SignatureOid
        /// </summary>
        public string SignatureOid
        {
            get
            {
                if (!m_Detached)
                {
                    return PdfNamedAction.b("", 0);
                }
                return PdfNamedAction.b("", 0);
            }
        }

        /// <summary>
        /// IsSignedData
        /// </summary>
        public bool IsSignedData
        {
            get { return true; }
        }

        /// <summary>
        /// Certificate
        /// </summary>
        public X509Certificate Certificate
        {
            get
            {
                // This is null both when Load found no certificate block and when the block was
                // empty.
                if (Certificates != null && Certificates.Count > 0)
                {
                    return Certificates[0];
                }
                return null;
            }
        }

        /// <summary>
        /// CertificateData
        /// </summary>
        public byte[] CertificateData
        {
            get { return m_CertificateData; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The node must be constructed, or an exception is thrown. Each child is re-encoded with
        /// GetBytes and loaded as an X509Certificate2, and m_CertificateData is overwritten on each
        /// pass.
        /// </summary>
        private X509Certificate2Collection GetCertificates(Asn1Node value)
        {
            X509Certificate2Collection collection = null;
            if (!value.IsConstructed)
            {
                throw new Exception("IssuerAndSerial.GetCertificates");
            }
            collection = new X509Certificate2Collection();
            for (int i = 0; i < value.Count; i++)
            {
                m_CertificateData = value.GetChild(i).GetBytes();
                collection.Add(new X509Certificate2(m_CertificateData));
            }
            return collection;
        }

        private ArrayList GetSignerInfos(Asn1Node value)
        {
            ArrayList collection = null;
            // A null node gives a null list rather than an empty one. Each child goes through the
            // SignerInfo constructor, so a malformed signer throws out of this method.
            if (value == null)
            {
                return null;
            }
            if (!value.IsConstructed)
            {
                throw new Exception(PdfNamedAction.b("", 18));
            }
            collection = new ArrayList();
            for (int i = 0; i < value.Count; i++)
            {
                collection.Add(new SignerInfo(value.GetChild(i)));
            }
            return collection;
        }

        /// <summary>
        /// Compares byte for byte. Different lengths fail at once, and two empty arrays count as
        /// equal.
        /// </summary>
        private bool VerifyBytes(byte[] signature, byte[] data)
        {
            if (signature.Length != data.Length)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (signature[i] != data[i])
                {
                    return false;
                }
            }
            return true;
        }

        private void Load(byte[] data)
        {
            Asn1Node node;
            m_Data = data;
            // Decode must fill this node's children from the bytes before any of the GetChild path
            // lookups below.
            Decode(data);
            m_Version = GetChild(VERSION).GetValue()[0];
            m_DigestAlgorithms = new DigestAlgorithmSet(GetChild(DIGEST_ALGORITHMS));
            m_EncapContentInfo = new AlgorithmIdentifier(GetChild(ENCAP_CONTENT_INFO));

            // The encapsulated content type OID must match one of the accepted values, or loading
            // stops with an exception.
            if (m_EncapContentInfo.Oid != PdfNamedAction.b("", 18) && m_EncapContentInfo.Oid != PdfNamedAction.b("", 18))
            {
                throw new Exception(PdfNamedAction.b("", 18));
            }

            node = GetChild(CERTIFICATES);
            // The fourth SignedData child is optional certificates (tag 0), optional CRLs (tag 1)
            // or, when both are missing, the signer set itself. Each case reads the signer set
            // from the next position that can hold it.
            switch (node.TagNumber)
            {
                case 0:
                    m_Certificates = GetCertificates(node);
                    m_Crls = GetChild(CRLS);
                    m_SignerInfos = GetSignerInfos(GetChild(SIGNER_INFOS));
                    break;
                case 1:
                    m_Certificates = null;
                    m_Crls = node;
                    m_SignerInfos = GetSignerInfos(GetChild(CRLS));
                    break;
                default:
                    m_Certificates = null;
                    m_Crls = null;
                    m_SignerInfos = GetSignerInfos(GetChild(CERTIFICATES));
                    break;
            }

            // If both certificates and CRLs were assumed present but the slot after the
            // certificates is not tag 1, that slot was really the signer set. For example, with
            // version, digests, content, tag 0 certificates and signers, the CRLS path holds a
            // SET, so m_Crls is dropped and signers are reread from that path.
            if (m_Crls != null && m_Crls.TagNumber != 1)
            {
                m_Crls = null;
                m_SignerInfos = GetSignerInfos(GetChild(CRLS));
            }
        }

        /// <summary>
        /// Produces an IssuerAndSerialNumber sequence by re-parsing the certificate DER and
        /// scanning the children of its first child, the TBSCertificate.
        /// </summary>
        private Asn1Node GetIssuerAndSerialNumber(X509Certificate certificate)
        {
            Asn1Node issuer = null;
            Asn1Node serialNumber = null;
            Asn1Node certificateNode = new Asn1Node(certificate.GetRawCertData());
            bool sequenceFound = false;
            for (int i = 0; i < certificateNode.GetChild(0).Count; i++)
            {
                Asn1Node node = certificateNode.GetChild(0).GetChild(i);
                // The version is wrapped in an explicit context tag, so the serial number is the
                // INTEGER met at this level.
                if (node.TagType == ASN1Tag.INTEGER)
                {
                    serialNumber = node;
                }
                else if (node.TagByte == 0x30)
                {
                    // The first SEQUENCE met is the signature AlgorithmIdentifier, and the second
                    // is the issuer Name, where the scan stops.
                    if (!sequenceFound)
                    {
                        sequenceFound = true;
                    }
                    else
                    {
                        issuer = node;
                        break;
                    }
                }
            }
            // The issuer comes first and then the serial, the order that IssuerAndSerialNumber
            // requires.
            Asn1Node result = new Asn1Node((byte)0x30);
            result.Add(issuer);
            result.Add(serialNumber);
            return result;
        }

        /// <summary>
        /// Assembles version, the digest algorithm set, the encapsulated content info, the
        /// certificates and the signer set in SignedData order, then wraps the result in an
        /// explicit 0 tag inside a ContentInfo2.
        /// </summary>
        private ContentInfo2 CreateSignedData(byte[] data, SigningCredentials credentials, SigningOptions options, TimestampOptions timestamp)
        {
            Asn1Node signedData = new Asn1Node((byte)0x30);
            signedData.Add(new Asn1Node(ASN1Tag.INTEGER, new byte[] { 0x01 })); // version

            DigestAlgorithmSet digestAlgorithms = new DigestAlgorithmSet();
            AlgorithmIdentifier digestAlgorithm = new AlgorithmIdentifier(PdfNamedAction.b("", 5), new Asn1Node(ASN1Tag.NULL));
            digestAlgorithms.Add(digestAlgorithm);
            signedData.Add(digestAlgorithms);

            AlgorithmIdentifier contentInfo = null;
            Sha1HashAlgorithm sha1 = new Sha1HashAlgorithm();
            // The SHA-1 hash of the data is what gets signed when the signature is detached.
            byte[] hash = sha1.ComputeHash(data);
            if (Detached)
            {
                contentInfo = new AlgorithmIdentifier(PdfNamedAction.b("", 5), (Asn1Node)null);
            }
            else
            {
                // When the signature is not detached, the embedded content is an OCTET STRING
                // holding the hash rather than the data. The hash that gets signed is then
                // recomputed over that embedded value, so the signature covers SHA-1(SHA-1(data)).
                Asn1Node content = new Asn1Node((byte)0xA0, new Asn1Node(ASN1Tag.OCTET_STRING, hash));
                contentInfo = new AlgorithmIdentifier(PdfNamedAction.b("", 5), content);
                hash = sha1.ComputeHash(contentInfo.Parameters.GetChild(0).GetValue());
            }
            signedData.Add(contentInfo);

            // Certificates are collected in a SET (0x31). Only its content bytes go into the
            // 0-tagged node, so that tag replaces the SET tag implicitly.
            Asn1Node certificates = new Asn1Node((byte)0x31);
            for (int i = 0; i < credentials.Certificates.Count; i++)
            {
                certificates.Add(new Asn1Node(credentials.Certificates[i].GetRawCertData()));
            }
            signedData.Add(new Asn1Node((byte)0xA0, certificates.GetValue()));

            Asn1Node signerInfos = new Asn1Node((byte)0x31);
            AlgorithmIdentifier signatureAlgorithm = new AlgorithmIdentifier(PdfNamedAction.b("", 5), new Asn1Node(ASN1Tag.NULL));
            // The first key must be an RSA key, or the cast throws. CreateSignature signs the hash
            // computed above directly, so its length must fit the hash algorithm named on the
            // formatter.
            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter((RSA)credentials.Keys[0]);
            formatter.SetHashAlgorithm(PdfNamedAction.b("", 5));
            byte[] signature = formatter.CreateSignature(hash);
            // The signer is identified from the first certificate, so the first certificate and
            // the first key have to belong together.
            SignerInfo signerInfo = new SignerInfo(GetIssuerAndSerialNumber(credentials.Certificates[0]), digestAlgorithm, signatureAlgorithm, signature);
            signerInfos.Add(signerInfo);
            signedData.Add(signerInfos);

            // The explicit 0 wrapper around SignedData is what the "/1/0" paths in Load expect to
            // find.
            Asn1Node content0 = new Asn1Node((byte)0xA0);
            content0.Add(signedData);
            return new ContentInfo2(PdfNamedAction.b("", 5), content0);
        }

        private string SignToString(byte[] data, SigningCredentials credentials, SigningOptions options, TimestampOptions timestamp)
        {
            // Returns the built tree in the string form produced by ContentInfo2.GetString.
            return CreateSignedData(data, credentials, options, timestamp).GetString(0);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Runs in two stages. The digest checks below may set invalid, and then SignedCms checks
        /// the signature. The result is true only when CheckSignature passes and invalid is still
        /// false. Any exception, including a null or empty signer list, yields false.
        /// </summary>
        public bool Verify(byte[] data)
        {
            bool result;
            try
            {
                SignerInfo signerInfo = (SignerInfo)m_SignerInfos[0];
                HashAlgorithm hash = null;
                // The hash is chosen from the first signer's digest algorithm name, and any name
                // that matches no branch falls back to Sha1HashAlgorithm.
                string digestName = signerInfo.DigestAlgorithm.Name;
                if (digestName == PdfNamedAction.b("", 15) || digestName.StartsWith(PdfNamedAction.b("", 15)))
                {
                    hash = SHA256.Create();
                }
                else if (digestName == PdfNamedAction.b("", 15))
                {
                    hash = SHA384.Create();
                }
                else if (digestName == PdfNamedAction.b("", 15))
                {
                    hash = SHA512.Create();
                }
                else if (digestName == PdfNamedAction.b("", 15))
                {
                    hash = MD5.Create();
                }
                else
                {
                    hash = new Sha1HashAlgorithm();
                }

                bool invalid = false;
                // Embedded content is present. The code descends through first children down to a
                // leaf and compares its bytes with the hash of the caller's data, which matches
                // what CreateSignedData embeds.
                if (m_EncapContentInfo.Parameters != null)
                {
                    Asn1Node content = m_EncapContentInfo.Parameters.GetChild(0);
                    while (content.Count > 0)
                    {
                        content = content.GetChild(0);
                    }
                    invalid = !VerifyBytes(content.GetValue(), hash.ComputeHash(data));
                    if (signerInfo.SignedAttributes != null)
                    {
                        byte[] attributes = signerInfo.SignedAttributes.GetBytes();
                        // Signed attributes are stored under the implicit context tag 0. Switching
                        // the first byte to the SET tag 0x31 gives the DER form over which CMS
                        // computes attribute signatures.
                        attributes[0] = 0x31;
                        hash.ComputeHash(attributes);
                    }
                    else
                    {
                        hash.ComputeHash(content.GetValue());
                    }
                }
                else if (m_SignerInfos != null && m_SignerInfos[0] != null && ((SignerInfo)m_SignerInfos[0]).SignedAttributes != null)
                {
                    Asn1Node signedAttributes = ((SignerInfo)m_SignerInfos[0]).SignedAttributes;
                    byte[] attributes = signedAttributes.GetBytes();
                    attributes[0] = 0x31;
                    hash.ComputeHash(attributes);
                    invalid = true;
                    for (int i = 0; i < signedAttributes.Count; i++)
                    {
                        if (Asn1Oid.Decode(signedAttributes.GetChild(i).GetChild(0).GetContent()) == PdfNamedAction.b("", 15))
                        {
                            // For each attribute, child 0 is its type OID and child 1 is the value
                            // SET, whose first element is compared.
                            invalid = !VerifyBytes(signedAttributes.GetChild(i).GetChild(1).GetChild(0).GetValue(), hash.ComputeHash(data));
                            if (!invalid)
                            {
                                break;
                            }
                        }
                        else if (Asn1Oid.Decode(signedAttributes.GetChild(i).GetChild(0).GetContent()) == PdfNamedAction.b("", 15))
                        {
                            AttributeSet attributeSet = new AttributeSet(signedAttributes.GetChild(i).GetChild(1));
                            if (attributeSet.Attributes != null)
                            {
                                for (int j = 0; j < attributeSet.Attributes.Count; j++)
                                {
                                    Attribute attribute = new Attribute(attributeSet.Attributes.GetChild(j));
                                    attribute.Parse();
                                }
                            }
                        }
                    }
                }

                System.Security.Cryptography.Pkcs.SignedCms signedCms = null;
                // For attached signatures, SignedCms takes the content from m_Data. For detached
                // ones, the caller's data is wrapped in a ContentInfo, and the true argument marks
                // it as detached content.
                if (!m_Detached)
                {
                    signedCms = new System.Security.Cryptography.Pkcs.SignedCms();
                }
                else
                {
                    System.Security.Cryptography.Pkcs.ContentInfo contentInfo = new System.Security.Cryptography.Pkcs.ContentInfo(data);
                    signedCms = new System.Security.Cryptography.Pkcs.SignedCms(contentInfo, true);
                }
                signedCms.Decode(m_Data);
                try
                {
                    // The true argument makes SignedCms check only the signatures and not build
                    // the certificate chain.
                    signedCms.CheckSignature(true);
                    result = !invalid;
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
        /// Builds the structure without any options or timestamp.
        /// </summary>
        public ContentInfo2 Sign(byte[] data, SigningCredentials credentials)
        {
            return CreateSignedData(data, credentials, null, null);
        }

        public string SignStream(byte[] data, Stream certificate, string password)
        {
            // The credentials are built from the certificate stream and its password before
            // signing.
            return SignToString(data, new SigningCredentials(certificate, password), null, null);
        }

        public string SignStreamWithOptions(byte[] data, Stream certificate, string password, SigningOptions options)
        {
            return SignToString(data, new SigningCredentials(certificate, password), options, null);
        }

        public string SignStreamWithTimestamp(byte[] data, Stream certificate, string password, SigningOptions options, TimestampOptions timestamp)
        {
            return SignToString(data, new SigningCredentials(certificate, password), options, timestamp);
        }
        #endregion

        #region Constructors
        public CmsSignedData(string data, bool detached)
        {
            // The string is turned into bytes by Asn1Node.DecodeString before loading. m_Detached
            // is set after Load, which does not read it.
            Load(Asn1Node.DecodeString(data));
            m_Detached = detached;
        }

        public CmsSignedData(byte[] data, bool detached)
        {
            Load(data);
            m_Detached = detached;
        }

        /// <summary>
        /// Nothing is loaded here, so this object is for signing. Verify on it returns false
        /// because m_SignerInfos and m_Data are null.
        /// </summary>
        public CmsSignedData(bool detached)
        {
            m_Detached = detached;
        }
        #endregion
    }
    #endregion
}
