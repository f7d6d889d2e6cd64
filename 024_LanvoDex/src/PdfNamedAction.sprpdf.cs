/*
 * Parses a signed-data structure into its version, digest algorithms, content info, certificates,
 * revocation data and signer entries, checks it against supplied content, and builds new
 * RSA-signed structures from a certificate source. SignerIdentifier either reads one signer entry
 * from an element or assembles one for signing. SignatureValidator's Load fills its fields in a
 * fixed order and keeps the raw input bytes. VerifySignedContent first compares digests itself,
 * then decodes those raw bytes with SignedCms for the signature check. BuildSignedData is the
 * single building path behind CreateSignedData and the three string-returning signing methods, and
 * the strict flag selects detached content both when verifying and when building.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
/// <summary>
/// Groups the signer-entry type and the signed-data validator and builder as nested types; it holds
/// no state of its own.
/// </summary>
internal class PkcsSignatures
{
    /// <summary>
    /// One signer entry, either read from an existing element or assembled for signing; the
    /// accessors return the fields exactly as the read constructor filled them.
    /// </summary>
    internal class SignerIdentifier : Asn1Element
    {
        private const string VersionPath = "/0";
        private const string IssuerPath = "/1";
        private const string DigestAlgorithmPath = "/2";
        private const string AttributesPath = "/3";
        private const string AlgorithmPath = "/4";
        private const string ValuePath = "/5";
        private const string ExtraPath = "/6";

        /// <summary>
        /// Only the first byte of the first element's ᜎ() bytes is kept, so an encoded value of 1
        /// gives 1 here.
        /// </summary>
        private int version;
        private Asn1Element issuer;
        private AlgorithmIdentifier digestAlgorithm;
        /// <summary>
        /// Stays null when the fourth element's ᜍ() is not 0; VerifySignedContent tests this null
        /// to choose how it hashes.
        /// </summary>
        private Asn1Element signedAttributes;
        private AlgorithmIdentifier signatureAlgorithm;
        private byte[] signatureValue;
        private Asn1Element unsignedAttributes;

        [System.Runtime.CompilerServices.SpecialName]
        public int Version()
        {
            return version;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element Issuer()
        {
            return issuer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier IssuerName()
        {
            // Returns the digest algorithm read from the third element; VerifySignedContent reads
            // its name to pick the hash function.
            return digestAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element Content()
        {
            // Returns the signed-attribute block, or null when the entry has none.
            return signedAttributes;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier SignatureAlgorithm()
        {
            return signatureAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] SignatureValue()
        {
            return signatureValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element Attributes()
        {
            // Returns whatever element was read after the signature value.
            return unsignedAttributes;
        }
        
        public SignerIdentifier(Asn1Element A_0) : base(A_0)
        {
            // num has the same value for every lookup below; the fields are filled strictly in the
            // order version, issuer, digest algorithm, then the optional attribute block.
            int num = 0;
            Asn1Element element;
            version = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)).ᜎ()[0];
            issuer = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num));
            digestAlgorithm = new AlgorithmIdentifier(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
            element = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num));
            // The fourth element decides the layout: when its ᜍ() is 0 it is the signed-attribute
            // block and three more reads follow; otherwise it already is the signature algorithm,
            // only two more reads follow and signedAttributes stays null.
            if (element.ᜍ() == 0)
            {
                signedAttributes = element;
                signatureAlgorithm = new AlgorithmIdentifier(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
                signatureValue = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)).ᜎ();
                unsignedAttributes = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            else
            {
                signatureAlgorithm = new AlgorithmIdentifier(element);
                signatureValue = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)).ᜎ();
                unsignedAttributes = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
        }
        
        /// <summary>
        /// Assembles a new entry for signing by appending, in order, an INTEGER holding 1, the
        /// issuer-and-serial element A_0, the digest algorithm A_1, the signature algorithm A_2 and
        /// an OCTET_STRING holding the signature bytes A_3; no signed attributes are added.
        /// </summary>
        public SignerIdentifier(Asn1Element A_0, AlgorithmIdentifier A_1, AlgorithmIdentifier A_2, byte[] A_3)
        {
            // The private fields are never assigned on this path, so the accessors return null or
            // 0 on an entry built this way.
            this.hkp = 48;
            this.ᜂ(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[1] { 1 }));
            this.ᜂ(A_0);
            this.ᜂ(A_1);
            this.ᜂ(A_2);
            this.ᜂ(new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, A_3));
        }
    }
    /// <summary>
    /// Holds one parsed signed-data structure and the strict flag, verifies it against content, and
    /// can also build new signed data.
    /// </summary>
    internal class SignatureValidator : Asn1Element, ISerializer
    {
        private const string VersionPath = "/1/0/0";
        private const string DigestAlgorithmsPath = "/1/0/1";
        private const string ContentInfoPath = "/1/0/2";
        private const string CertificatesPath = "/1/0/3";
        private const string RevocationPath = "/1/0/4";
        private const string SignerInfosPath = "/1/0/5";

        /// <summary>
        /// The exact bytes given to Load; VerifySignedContent decodes them again with SignedCms, so
        /// the signature check works on the input rather than on the parsed fields.
        /// </summary>
        private byte[] rawData;
        /// <summary>
        /// Set by ParseCertificates to each certificate in turn, so it ends with the last one;
        /// GetSignedContent returns it, and it stays null when no certificate set was read.
        /// </summary>
        private byte[] lastCertificateData;

        /// <summary>
        /// When verifying, true hands the content to SignedCms separately; when building, true
        /// leaves the content element without a payload.
        /// </summary>
        private bool strict;

        private int version;

        private sprᾂ digestAlgorithms;

        private AlgorithmIdentifier contentInfo;

        /// <summary>
        /// Null unless the element read after the content info has ᜍ() equal to 0.
        /// </summary>
        private X509Certificate2Collection certificates;

        /// <summary>
        /// Kept only when its ᜍ() is 1; Load clears any other value.
        /// </summary>
        private Asn1Element revocationData;

        /// <summary>
        /// SignerIdentifier entries in input order; VerifySignedContent looks only at the first.
        /// </summary>
        private ArrayList signerInfos;

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsStrict() => strict;

        [System.Runtime.CompilerServices.SpecialName]
        public int DigestVersion() => version;

        [System.Runtime.CompilerServices.SpecialName]
        public sprᾂ SignerSet()
        {
            return digestAlgorithms;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public AlgorithmIdentifier Description()
        {
            return contentInfo;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public X509Certificate2Collection Certificates()
        {
            return certificates;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public Asn1Element ContentInfo()
        {
            return revocationData;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public ArrayList SignerInfos()
        {
            return signerInfos;
        }

        /// <summary>
        /// Throws unless A_0.hkt() is true, then turns each child's ᜐ() bytes into an
        /// X509Certificate2; with no children the collection is empty. Bytes that are not a
        /// certificate make the X509Certificate2 constructor throw, which ends Load.
        /// </summary>
        private X509Certificate2Collection ParseCertificates(Asn1Element A_0)
        {
            int num = 7;
            if (!A_0.hkt())
            {
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            X509Certificate2Collection collection = new X509Certificate2Collection();
            for (int i = 0; i < A_0.ᜌ(); i++)
            {
                lastCertificateData = A_0.ᜁ(i).ᜐ();
                collection.Add(new X509Certificate2(lastCertificateData));
            }
            return collection;
        }

        /// <summary>
        /// A null element gives a null list rather than an empty one; otherwise each child becomes
        /// a SignerIdentifier in order, and a child that fails to parse ends Load with its
        /// exception.
        /// </summary>
        private ArrayList ParseSignerInfos(Asn1Element A_0)
        {
            int num = 8;
            if (A_0 == null)
            {
                return null;
            }
            if (!A_0.hkt())
            {
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < A_0.ᜌ(); i++)
            {
                arrayList.Add(new PkcsSignatures.SignerIdentifier(A_0.ᜁ(i)));
            }
            return arrayList;
        }

        /// <summary>
        /// Compares lengths first, then byte by byte, returning at the first difference; for
        /// {1,2,3} and {1,2,4} it returns false at index 2. Neither array may be null.
        /// </summary>
        private bool BytesEqual(byte[] A_0, byte[] A_1)
        {
            if (A_0.Length != A_1.Length)
            {
                return false;
            }
            for (int i = 0; i < A_0.Length; i++)
            {
                if (A_0[i] != A_1[i])
                {
                    return false;
                }
            }
            return true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string DescribeHashAlgorithm()
        {
            int num = 18;
            return LanvoDex.Actions.PdfNamedAction.b("", num);
        }

        /// <summary>
        /// The interface's DigestVersion is answered by DescribeHashAlgorithm, not by the version
        /// accessor.
        /// </summary>
        string ISerializer.DigestVersion() => this.DescribeHashAlgorithm();

        [System.Runtime.CompilerServices.SpecialName]
        public string Payload()
        {
            int num = 15;
            if (!strict)
            {
                return LanvoDex.Actions.PdfNamedAction.b("", num);
            }
            return LanvoDex.Actions.PdfNamedAction.b("", num);
        }

        string ISerializer.Description() => this.Payload();

        [System.Runtime.CompilerServices.SpecialName]
        public bool CheckValid()
        {
            return true;
        }
        
        bool ISerializer.CheckValid() => this.CheckValid();

        /// <summary>
        /// Reads the fields in a fixed order; a content info with an unaccepted name throws before
        /// certificates or signers are read, leaving them unset.
        /// </summary>
        private void Load(byte[] A_0)
        {
            int num = 1;
            rawData = A_0;
            ᜃ(A_0);
            version = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)).ᜎ()[0];
            digestAlgorithms = new sprᾂ(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
            contentInfo = new AlgorithmIdentifier(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
            // Either of two content-type names is accepted; any other throws.
            if (contentInfo.ᜂ() != LanvoDex.Actions.PdfNamedAction.b("", num) && contentInfo.ᜂ() != LanvoDex.Actions.PdfNamedAction.b("", num))
            {
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            Asn1Element element = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num));
            // The value picks the layout: 0 means a certificate set followed by revocation data
            // and signers, 1 means revocation data without certificates, and anything else means
            // signers are read next with neither.
            byte tag = element.ᜍ();
            switch (tag)
            {
                case 0:
                    certificates = ParseCertificates(element);
                    revocationData = ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num));
                    signerInfos = ParseSignerInfos(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
                    break;
                case 1:
                    certificates = null;
                    revocationData = element;
                    signerInfos = ParseSignerInfos(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
                    break;
                default:
                    certificates = null;
                    revocationData = null;
                    signerInfos = ParseSignerInfos(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
                    break;
            }
            // After case 0 the element taken as revocation data may not have ᜍ() equal to 1; it is
            // then dropped and the signer infos are read again, so signerInfos holds the result of
            // that last read.
            if (revocationData != null && revocationData.ᜍ() != 1)
            {
                revocationData = null;
                signerInfos = ParseSignerInfos(ᜂ(LanvoDex.Actions.PdfNamedAction.b("", num)));
            }
        }
        
        /// <summary>
        /// Returns true only when SignedCms accepts the signature and the digest comparison found
        /// no mismatch; any exception, including a missing signer list or a failed decode, gives
        /// false.
        /// </summary>
        public bool VerifySignedContent(byte[] A_0)
        {
            bool flag = false;
            bool result;
            int num = 15;
            try
            {
                // Only the first signer is checked; a null or empty list throws here and the outer
                // catch returns false, which is what an instance from the flag-only constructor
                // gets.
                PkcsSignatures.SignerIdentifier signer = (PkcsSignatures.SignerIdentifier)signerInfos[0];
                HashAlgorithm hashAlgorithm = null;
                // The hash function follows the name of the signer's digest algorithm: one exact
                // name or any name with a given prefix selects SHA256, three other names select
                // SHA384, SHA512 or MD5, and any other name falls back to DigestHasher.
                string text = signer.IssuerName().ᜁ();
                if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
                {
                    hashAlgorithm = SHA256.Create();
                }
                else if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", num)))
                {
                    hashAlgorithm = SHA256.Create();
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
                {
                    hashAlgorithm = SHA384.Create();
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
                {
                    hashAlgorithm = SHA512.Create();
                }
                else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
                {
                    hashAlgorithm = MD5.Create();
                }
                else
                {
                    hashAlgorithm = new DigestHasher();
                }

                // flag marks a digest mismatch; it stays false when neither branch below runs,
                // leaving the result to SignedCms alone.
                flag = false;
                if (contentInfo.ᜀ() != null)
                {
                    // Descends through first children until an element with no children is
                    // reached; its bytes are the embedded digest, compared with the hash of A_0.
                    Asn1Element content = contentInfo.ᜀ().ᜁ(0);
                    while (content.ᜌ() > 0)
                    {
                        content = content.ᜁ(0);
                    }
                    flag = !BytesEqual(content.ᜎ(), hashAlgorithm.ComputeHash(A_0));
                    if (signer.Content() == null)
                    {
                        hashAlgorithm.ComputeHash(content.ᜎ());
                    }
                    else
                    {
                        byte[] array = signer.Content().ᜐ();
                        array[0] = 49;
                        hashAlgorithm.ComputeHash(array);
                    }
                }
                else if (signerInfos != null && signerInfos[0] != null && ((PkcsSignatures.SignerIdentifier)signerInfos[0]).Content() != null)
                {
                    Asn1Element attributes = ((PkcsSignatures.SignerIdentifier)signerInfos[0]).Content();
                    byte[] array2 = attributes.ᜐ();
                    array2[0] = 49;
                    hashAlgorithm.ComputeHash(array2);
                    // In this path a mismatch is assumed until an attribute with the first
                    // matching name carries a digest equal to the hash of A_0, so with no such
                    // attribute the result is false.
                    flag = true;
                    for (int i = 0; i < attributes.ᜌ(); i++)
                    {
                        // Each attribute's first child gives its name; for the matching name the
                        // digest sits in the first child of its second child, and the loop stops
                        // at the first equal digest.
                        if (oo.ᜀ(attributes.ᜁ(i).ᜁ(0).ᜏ()) == LanvoDex.Actions.PdfNamedAction.b("", num))
                        {
                            flag = !BytesEqual(attributes.ᜁ(i).ᜁ(1).ᜁ(0).ᜎ(), hashAlgorithm.ComputeHash(A_0));
                            if (!flag)
                            {
                                break;
                            }
                        }
                        else if (oo.ᜀ(attributes.ᜁ(i).ᜁ(0).ᜏ()) == LanvoDex.Actions.PdfNamedAction.b("", num))
                        {
                            // An attribute with the second name is parsed as an AttributeSet and
                            // ᜄ() is called on each entry; flag is not changed here, though an
                            // exception from these calls makes the method return false.
                            AttributeSet attributeSet = new AttributeSet(attributes.ᜁ(i).ᜁ(1));
                            if (attributeSet.ᜂ() != null)
                            {
                                for (int j = 0; j < attributeSet.ᜂ().ᜌ(); j++)
                                {
                                    SignedAttribute signedAttribute = new SignedAttribute(attributeSet.ᜂ().ᜁ(j));
                                    signedAttribute.ᜄ();
                                }
                            }
                        }
                    }
                }

                System.Security.Cryptography.Pkcs.SignedCms signedCms = null;
                // Non-strict decodes rawData with its embedded content; strict wraps A_0 as
                // detached content, so SignedCms checks the signature over exactly the supplied
                // bytes.
                if (!strict)
                {
                    signedCms = new System.Security.Cryptography.Pkcs.SignedCms();
                }
                else
                {
                    System.Security.Cryptography.Pkcs.ContentInfo contentInfoData = new System.Security.Cryptography.Pkcs.ContentInfo(A_0);
                    signedCms = new System.Security.Cryptography.Pkcs.SignedCms(contentInfoData, true);
                }
                signedCms.Decode(rawData);
                try
                {
                    // Passing true checks only the signature, not the certificate chain; a failed
                    // check throws CryptographicException and gives false.
                    signedCms.CheckSignature(true);
                    result = !flag;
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
        /// Validate forwards unchanged to VerifySignedContent.
        /// </summary>
        bool ISerializer.Validate(byte[] A_0) => this.VerifySignedContent(A_0);

        /// <summary>
        /// Scans the children of the certificate's first element: each INTEGER met is kept as the
        /// serial number, the first child whose ᜑ() is 48 is passed over and the second is taken as
        /// the issuer, ending the scan. The result holds issuer then serial, the form passed to
        /// SignerIdentifier as A_0.
        /// </summary>
        private Asn1Element BuildIssuerAndSerial(X509Certificate A_0)
        {
            Asn1Element issuer = null;
            Asn1Element serialNumber = null;
            Asn1Element certificate = new Asn1Element(A_0.GetRawCertData());
            bool algorithmSkipped = false;
            for (int i = 0; i < certificate.ᜁ(0).ᜌ(); i++)
            {
                Asn1Element field = certificate.ᜁ(0).ᜁ(i);
                if (field.hks() == LanvoDex.Security.ASN1Tag.INTEGER)
                {
                    serialNumber = field;
                }
                else if (field.ᜑ() == 48)
                {
                    if (!algorithmSkipped)
                    {
                        algorithmSkipped = true;
                    }
                    else
                    {
                        issuer = field;
                        break;
                    }
                }
            }
            Asn1Element result = new Asn1Element((byte)48);
            result.ᜂ(issuer);
            result.ᜂ(serialNumber);
            return result;
        }

        /// <summary>
        /// Passes null for both optional arguments of BuildSignedData.
        /// </summary>
        public sprោ CreateSignedData(byte[] A_0, CertificateSource A_1)
        {
            return this.BuildSignedData(A_0, A_1, null, null);
        }

        /// <summary>
        /// Appends to signedData in order: version 1, a set with one digest algorithm, the content
        /// info, the certificate block and the signer set; the whole is wrapped in one outer
        /// element and returned together with a name string.
        /// </summary>
        private sprោ BuildSignedData(byte[] A_0, CertificateSource A_1, TextHolder2 A_2, sprᷝ A_3)
        {
            int num = 9;
            Asn1Element signedData = new Asn1Element((byte)48);
            signedData.ᜂ(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] { 1 }));
            sprᾂ algorithms = new sprᾂ();
            AlgorithmIdentifier digestAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", num), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
            algorithms.ᜂ(digestAlgorithm);
            signedData.ᜂ(algorithms);
            AlgorithmIdentifier content = null;
            // The content is hashed with DigestHasher; this digest, or in non-strict mode the
            // second one below, is what gets signed.
            DigestHasher hasher = new DigestHasher();
            byte[] digest = hasher.ComputeHash(A_0);
            // Non-strict embeds the first digest as an OCTET_STRING inside the content, then
            // hashes the bytes read back from that content, so a digest of the digest is signed;
            // strict leaves the content empty and signs the first digest directly.
            if (!IsStrict())
            {
                Asn1Element wrapped = new Asn1Element((byte)160, new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, digest));
                content = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", num), wrapped);
                digest = hasher.ComputeHash(content.ᜀ().ᜁ(0).ᜎ());
            }
            else
            {
                content = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", num), (Asn1Element)null);
            }
            signedData.ᜂ(content);
            Asn1Element certificateSet = new Asn1Element((byte)49);
            // Every certificate from A_1.ᜂ() goes into the set in order, but the signer entry uses
            // only the first, so that one has to match the key taken from A_1.ᜁ()[0].
            for (int i = 0; i < A_1.ᜂ().Count; i++)
            {
                certificateSet.ᜂ(new Asn1Element(A_1.ᜂ()[i].GetRawCertData()));
            }
            Asn1Element certificatesElement = new Asn1Element((byte)160, certificateSet.ᜎ());
            signedData.ᜂ(certificatesElement);
            Asn1Element signerSet = new Asn1Element((byte)49);
            AlgorithmIdentifier signatureAlgorithm = new AlgorithmIdentifier(LanvoDex.Actions.PdfNamedAction.b("", num), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
            // The first key is cast to RSA; a key of any other type throws InvalidCastException.
            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter((RSA)A_1.ᜁ()[0]);
            formatter.SetHashAlgorithm(LanvoDex.Actions.PdfNamedAction.b("", num));
            byte[] signature = formatter.CreateSignature(digest);
            PkcsSignatures.SignerIdentifier signer = new PkcsSignatures.SignerIdentifier(BuildIssuerAndSerial(A_1.ᜂ()[0]), digestAlgorithm, signatureAlgorithm, signature);
            signerSet.ᜂ(signer);
            signedData.ᜂ(signerSet);
            Asn1Element wrapper = new Asn1Element((byte)160);
            wrapper.ᜂ(signedData);
            return new sprោ(LanvoDex.Actions.PdfNamedAction.b("", num), wrapper);
        }

        /// <summary>
        /// Returns ᜂ(0) of the built result.
        /// </summary>
        private string SignToString(byte[] A_0, CertificateSource A_1, TextHolder2 A_2, sprᷝ A_3)
        {
            return this.BuildSignedData(A_0, A_1, A_2, A_3).ᜂ(0);
        }

        /// <summary>
        /// This and the two methods after it differ only in which extra arguments they pass on;
        /// each builds a CertificateSource from the stream and the string.
        /// </summary>
        public string Serialize(byte[] A_0, Stream A_1, string A_2)
        {
            return SignToString(A_0, new CertificateSource(A_1, A_2), null, null);
        }

        public string SignStreamWithPolicy(byte[] A_0, Stream A_1, string A_2, TextHolder2 A_3)
        {
            return SignToString(A_0, new CertificateSource(A_1, A_2), A_3, null);
        }

        public string SignStreamWithOptions(byte[] A_0, Stream A_1, string A_2, TextHolder2 A_3, sprᷝ A_4)
        {
            return SignToString(A_0, new CertificateSource(A_1, A_2), A_3, A_4);
        }

        /// <summary>
        /// Load runs before strict is set; Load does not read strict, so this order does not change
        /// parsing.
        /// </summary>
        public SignatureValidator(string A_0, bool A_1)
        {
            // The string is first turned into bytes by Asn1Element.ᜀ, then parsed as in the
            // byte-array constructor.
            this.Load(Asn1Element.ᜀ(A_0));
            this.strict = A_1;
        }
        
        public SignatureValidator(byte[] A_0, bool A_1)
        {
            this.Load(A_0);
            this.strict = A_1;
        }
        
        /// <summary>
        /// Leaves every parsed field unset, so VerifySignedContent returns false on such an
        /// instance; it can still build signed data.
        /// </summary>
        public SignatureValidator(bool A_0)
        {
            this.strict = A_0;
        }
        
        /// <summary>
        /// Returns the first certificate; call it only after a Load that found a certificate set,
        /// since certificates is null otherwise.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public X509Certificate GetSignerCertificate()
        {
            if (Certificates().Count > 0)
            {
                return Certificates()[0];
            }
            return null;
        }
        X509Certificate ISerializer.GetSignerCertificate() => this.GetSignerCertificate();
        
        /// <summary>
        /// Returns the bytes of the last certificate parsed, not any signed content; null when no
        /// certificate set was read.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public byte[] GetSignedContent()
        {
            return lastCertificateData;
        }

        byte[] ISerializer.Payload() => this.GetSignedContent();
    }
}
