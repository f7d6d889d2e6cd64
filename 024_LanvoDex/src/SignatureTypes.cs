/*
 * Reads and builds CMS/PKCS#7 signed-data structures. SignatureHandler parses an encoded blob into
 * version, digest algorithms, content info, optional certificates and a list of SignerInfo
 * objects. It keeps the raw bytes so that Verify can pass them to SignedCms after its own digest
 * comparison. Signing runs the other way: Sign loads a PKCS#12 source through Pkcs12Loader, and
 * BuildSignedData hashes the data, signs with the first RSA key and adds a SignerInfo built from
 * the first certificate's issuer and serial. The detached flag decides whether content is embedded
 * when signing and how SignedCms is set up when verifying.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Actions;

internal class SignatureTypes {
  public SignatureTypes() {
  }

  /// <summary>
  /// One signer entry, either read from a parsed element or assembled from parts when signing.
  /// </summary>
  internal class SignerInfo : Asn1Element {
    private int version;
    private Asn1Element signerId;
    private Asn1Sequence issuer;
    private Asn1Element fallbackId;
    private Asn1Sequence attributes;
    private byte[] signature;
    private Asn1Element certificate;

    public int GetVersion() {
      return version;
    }

    public Asn1Element GetSignerId() {
      return signerId;
    }

    public Asn1Sequence GetIssuer() {
      return issuer;
    }

    public Asn1Element GetFallbackId() {
      return fallbackId;
    }

    public Asn1Sequence GetAttributes() {
      return attributes;
    }

    public byte[] GetSignature() {
      return signature;
    }

    public Asn1Element GetCertificate() {
      return certificate;
    }

    /// <summary>
    /// Fields are filled from successive kls calls in a fixed order (version, signer id, issuer,
    /// then attributes, signature and certificate), so the order of these statements decides which
    /// value lands in which field. The version is the first byte of the first value only.
    /// </summary>
    public SignerInfo(Asn1Element element) : base(element) {
      version = kls(PdfNamedAction.b("", 1)).klm()[0];
      signerId = kls(PdfNamedAction.b("", 1));
      issuer = new Asn1Sequence(kls(PdfNamedAction.b("", 1)));
      Asn1Element next = kls(PdfNamedAction.b("", 1));
      // A nonzero klw on the fourth value means it is already the attributes sequence. Otherwise
      // that value is kept as fallbackId, and the attributes come from one more call, which shifts
      // signature and certificate by one position.
      if (next.klw() != 0) {
        attributes = new Asn1Sequence(next);
        signature = kls(PdfNamedAction.b("", 1)).klm();
        certificate = kls(PdfNamedAction.b("", 1));
        return;
      }
      fallbackId = next;
      attributes = new Asn1Sequence(kls(PdfNamedAction.b("", 1)));
      signature = kls(PdfNamedAction.b("", 1)).klm();
      certificate = kls(PdfNamedAction.b("", 1));
    }

    public SignerInfo(Asn1Element signerIdentifier, Asn1Sequence digestAlgorithm, Asn1Sequence signatureAlgorithm, byte[] signatureValue) {
      // 48 is the DER identifier byte for SEQUENCE. The children follow in CMS SignerInfo order:
      // version 1, signer identifier, digest algorithm, signature algorithm and the signature as
      // an OCTET STRING.
      klk = 48;
      kls(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] { 1 }));
      kls(signerIdentifier);
      kls((Asn1Element)digestAlgorithm);
      kls((Asn1Element)signatureAlgorithm);
      kls(new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, signatureValue));
    }
  }

  internal class SignatureHandler : Asn1Element, ISignatureProvider {
    private byte[] rawData;
    /// <summary>
    /// ParseCertificates overwrites this for each certificate, so after parsing it holds the DER
    /// bytes of the last certificate in the list. It stays null when Parse found no certificate
    /// block. GetContentBytes returns it.
    /// </summary>
    private byte[] certificateData;
    /// <summary>
    /// Assigned by every constructor after any parsing. In Verify, true means the signed content is
    /// supplied separately; in BuildSignedData, true means no content is embedded.
    /// </summary>
    private bool detached;
    private int version;
    private Asn1Set digestAlgorithms;
    private Asn1Sequence contentInfo;
    private X509Certificate2Collection certificates;
    private Asn1Element signerInfo;
    private ArrayList signers;

    public bool IsStrict() {
      return detached;
    }

    public int GetVersion() {
      return version;
    }

    public Asn1Set GetDigestAlgorithms() {
      return digestAlgorithms;
    }

    public Asn1Sequence GetContentInfo() {
      return contentInfo;
    }

    public X509Certificate2Collection GetCertificates() {
      return certificates;
    }

    public Asn1Element GetSignerInfo() {
      return signerInfo;
    }

    public ArrayList GetSigners() {
      return signers;
    }

    /// <summary>
    /// Throws when element.klx() is false. Otherwise it turns each child into an X509Certificate2,
    /// and an empty element gives an empty collection.
    /// </summary>
    private X509Certificate2Collection ParseCertificates(Asn1Element element) {
      if (!element.klx()) {
        throw new Exception(PdfNamedAction.b("", 11));
      }
      X509Certificate2Collection result = new X509Certificate2Collection();
      for (int i = 0; i < element.klt(); i++) {
        certificateData = element.klr(i).klp();
        result.Add(new X509Certificate2(certificateData));
      }
      return result;
    }

    /// <summary>
    /// A null element yields null rather than an empty list, which makes Verify fail when it
    /// reaches signers[0].
    /// </summary>
    private ArrayList ParseSigners(Asn1Element element) {
      if (element == null) {
        return null;
      }
      if (!element.klx()) {
        throw new Exception(PdfNamedAction.b("", 16));
      }
      ArrayList result = new ArrayList();
      for (int i = 0; i < element.klt(); i++) {
        result.Add(new SignatureTypes.SignerInfo(element.klr(i)));
      }
      return result;
    }

    /// <summary>
    /// Returns false at the first length or byte difference. A null argument throws, which Verify's
    /// outer catch turns into a false result.
    /// </summary>
    private bool BytesEqual(byte[] first, byte[] second) {
      if (first.Length != second.Length) {
        return false;
      }
      for (int i = 0; i < first.Length; i++) {
        if (first[i] != second[i]) {
          return false;
        }
      }
      return true;
    }

    public string GetFilterName() {
      return PdfNamedAction.b("", 0);
    }

    public string GetSubFilterName() {
      if (!detached) {
        return PdfNamedAction.b("", 16);
      }
      return PdfNamedAction.b("", 16);
    }

    public bool IsSupported() {
      return true;
    }

    /// <summary>
    /// rawData is kept so Verify can give the whole blob to SignedCms.Decode later.
    /// </summary>
    private void Parse(byte[] data) {
      rawData = data;
      kls(data);
      version = kls(PdfNamedAction.b("", 16)).klm()[0];
      digestAlgorithms = new Asn1Set(kls(PdfNamedAction.b("", 16)));
      contentInfo = new Asn1Sequence(kls(PdfNamedAction.b("", 16)));
      // A content type other than the two accepted values aborts parsing with an exception, so the
      // constructor throws.
      if (contentInfo.afnj() != PdfNamedAction.b("", 16) && contentInfo.afnj() != PdfNamedAction.b("", 16)) {
        throw new Exception(PdfNamedAction.b("", 16));
      }
      Asn1Element next = kls(PdfNamedAction.b("", 16));
      // The element after contentInfo decides the layout. With 0 it is the certificate block,
      // followed by signerInfo and the signer set. With 1 it is signerInfo itself. With any other
      // value neither is present, and both stay null.
      switch (next.klw()) {
      case 0:
        certificates = ParseCertificates(next);
        signerInfo = kls(PdfNamedAction.b("", 16));
        signers = ParseSigners(kls(PdfNamedAction.b("", 16)));
        break;
      case 1:
        certificates = null;
        signerInfo = next;
        signers = ParseSigners(kls(PdfNamedAction.b("", 16)));
        break;
      default:
        certificates = null;
        signerInfo = null;
        signers = ParseSigners(kls(PdfNamedAction.b("", 16)));
        break;
      }
      // A signerInfo whose klw is not 1 is dropped, and the signer list is read again from a
      // further call.
      if (signerInfo != null && signerInfo.klw() != 1) {
        signerInfo = null;
        signers = ParseSigners(kls(PdfNamedAction.b("", 16)));
      }
    }

    /// <summary>
    /// Returns true only when SignedCms accepts the signature and the hand-made digest check found
    /// no mismatch. Any exception, such as a null or empty signer list from the bool-only
    /// constructor, gives false.
    /// </summary>
    public bool Verify(byte[] data) {
      bool result;
      try {
        // Only the first signer is checked.
        SignatureTypes.SignerInfo signer = (SignatureTypes.SignerInfo)signers[0];
        HashAlgorithm hash = null;
        // The hash algorithm is chosen from the name read from the first signer's issuer sequence.
        // A name that matches none of the branches falls back to DigestProvider.
        string digestName = signer.GetIssuer().afnk();
        if (digestName == PdfNamedAction.b("", 8) || digestName.StartsWith(PdfNamedAction.b("", 8))) {
          hash = SHA256.Create();
        } else if (digestName == PdfNamedAction.b("", 8)) {
          hash = SHA384.Create();
        } else if (digestName == PdfNamedAction.b("", 8)) {
          hash = SHA512.Create();
        } else if (digestName == PdfNamedAction.b("", 8)) {
          hash = MD5.Create();
        } else {
          hash = new DigestProvider();
        }

        bool digestMismatch = false;
        if (contentInfo.afnl() != null) {
          Asn1Element content = contentInfo.afnl().klr(0);
          // The content is unwrapped by following first children until an element has none. The
          // leaf's bytes must equal the hash of data.
          while (content.klt() > 0L) {
            content = content.klr(0);
          }
          digestMismatch = !BytesEqual(content.klm(), hash.ComputeHash(data));
          if (signer.GetFallbackId() != null) {
            byte[] attributeBytes = signer.GetFallbackId().klp();
            // 49 is the DER SET identifier. It replaces the leading tag byte of the encoded
            // attributes, because CMS hashes signed attributes as a SET rather than under their
            // implicit tag.
            attributeBytes[0] = 49;
            hash.ComputeHash(attributeBytes);
          } else {
            hash.ComputeHash(content.klm());
          }
        } else if (signers != null && signers[0] != null && ((SignatureTypes.SignerInfo)signers[0]).GetFallbackId() != null) {
          Asn1Element signedAttributes = ((SignatureTypes.SignerInfo)signers[0]).GetFallbackId();
          byte[] encoded = signedAttributes.klp();
          encoded[0] = 49;
          hash.ComputeHash(encoded);
          digestMismatch = true;
          // Attributes are scanned in order, and the loop stops at the first matching digest. A
          // later matching attribute can still override an earlier mismatch.
          for (int i = 0; i < signedAttributes.klt(); i++) {
            if (OidCodec.LookupActionName(signedAttributes.klr(i).klr(0).kly()) == PdfNamedAction.b("", 8)) {
              digestMismatch = !BytesEqual(signedAttributes.klr(i).klr(1).klr(0).klm(), hash.ComputeHash(data));
              if (!digestMismatch) {
                break;
              }
            } else if (OidCodec.LookupActionName(signedAttributes.klr(i).klr(0).kly()) == PdfNamedAction.b("", 8)) {
              AttributeList list = new AttributeList(signedAttributes.klr(i).klr(1));
              if (list.abww() != null) {
                for (int j = 0; j < list.abww().klt(); j++) {
                  CertificateSequence sequence = new CertificateSequence(list.abww().klr(j));
                  sequence.HasVersion();
                }
              }
            }
          }
        }

        System.Security.Cryptography.Pkcs.SignedCms cms = null;
        if (!detached) {
          cms = new System.Security.Cryptography.Pkcs.SignedCms();
        } else {
          // In detached mode, data becomes the external content, so SignedCms checks the signature
          // against it instead of content inside rawData.
          System.Security.Cryptography.Pkcs.ContentInfo detachedContent = new System.Security.Cryptography.Pkcs.ContentInfo(data);
          cms = new System.Security.Cryptography.Pkcs.SignedCms(detachedContent, true);
        }
        cms.Decode(rawData);
        try {
          // Passing true checks only the signature and does not validate the certificate chain.
          cms.CheckSignature(true);
          result = !digestMismatch;
        } catch (CryptographicException) {
          result = false;
        }
      } catch (Exception) {
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Walks the children of the certificate's first element, its TBSCertificate. The last INTEGER
    /// seen is taken as the serial. The first SEQUENCE-tagged child is skipped and the second one
    /// is taken as the issuer. For the order version, serial, algorithm, issuer, this gives serial
    /// and issuer.
    /// </summary>
    private Asn1Element BuildIssuerAndSerial(X509Certificate certificate) {
      Asn1Element issuerName = null;
      Asn1Element serialNumber = null;
      Asn1Element parsed = new Asn1Element(certificate.GetRawCertData());
      bool algorithmSkipped = false;
      for (int i = 0; i < parsed.klr(0).klt(); i++) {
        Asn1Element item = parsed.klr(0).klr(i);
        if (item.klv() == LanvoDex.Security.ASN1Tag.INTEGER) {
          serialNumber = item;
        } else if (item.klu() == 48) {
          if (!algorithmSkipped) {
            algorithmSkipped = true;
          } else {
            issuerName = item;
            break;
          }
        }
      }
      // The result is a SEQUENCE of issuer then serial, the issuer-and-serial form of a signer
      // identifier.
      Asn1Element result = new Asn1Element((byte)48);
      result.kls(issuerName);
      result.kls(serialNumber);
      return result;
    }

    public SafeBagNode CreateSignedResult(byte[] data, Pkcs12Loader loader) {
      return BuildSignedData(data, loader, null, null);
    }

    /// <summary>
    /// The version is 1, and a single digest algorithm is listed, the same one used for the signer.
    /// The text and extra arguments are passed down from the Sign overloads.
    /// </summary>
    private SafeBagNode BuildSignedData(byte[] data, Pkcs12Loader loader, TextHolder text, NameValuePair extra) {
      Asn1Element signedData = new Asn1Element((byte)48);
      signedData.kls(new Asn1Element(LanvoDex.Security.ASN1Tag.INTEGER, new byte[] { 1 }));
      Asn1Set algorithms = new Asn1Set();
      Asn1Sequence digestAlgorithm = new Asn1Sequence(PdfNamedAction.b("", 18), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
      algorithms.kls((Asn1Element)digestAlgorithm);
      signedData.kls((Asn1Element)algorithms);
      Asn1Sequence content = null;
      DigestProvider digest = new DigestProvider();
      byte[] hash = digest.ComputeHash(data);
      // Strict mode leaves the content out, so the signature covers the DigestProvider hash of
      // data directly.
      if (IsStrict()) {
        content = new Asn1Sequence(PdfNamedAction.b("", 18), (Asn1Element)null);
      } else {
        // In embedded mode, the hash of data is itself wrapped as an OCTET STRING under context
        // tag [0]. The hash that gets signed is then recomputed from the bytes read back out of
        // that wrapper, which makes it a hash of the hash.
        Asn1Element wrapped = new Asn1Element((byte)160, new Asn1Element(LanvoDex.Security.ASN1Tag.OCTET_STRING, hash));
        content = new Asn1Sequence(PdfNamedAction.b("", 18), wrapped);
        hash = digest.ComputeHash(content.afnl().klr(0).klm());
      }
      signedData.kls((Asn1Element)content);
      Asn1Element certificateSet = new Asn1Element((byte)49);
      // Every certificate from the loader is included, but only the first one identifies the
      // signer.
      for (int i = 0; i < loader.Certificates().Count; i++) {
        certificateSet.kls(new Asn1Element(loader.Certificates()[i].GetRawCertData()));
      }
      Asn1Element certificateList = new Asn1Element((byte)160, certificateSet.klm());
      signedData.kls(certificateList);
      Asn1Element signerSet = new Asn1Element((byte)49);
      Asn1Sequence signatureAlgorithm = new Asn1Sequence(PdfNamedAction.b("", 18), new Asn1Element(LanvoDex.Security.ASN1Tag.NULL));
      // Signs with PKCS#1 v1.5 using the first private key. The cast throws if that key is not an
      // RSA key.
      RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter((RSA)loader.PrivateKeys()[0]);
      formatter.SetHashAlgorithm(PdfNamedAction.b("", 18));
      byte[] signatureValue = formatter.CreateSignature(hash);
      SignatureTypes.SignerInfo signer = new SignatureTypes.SignerInfo(BuildIssuerAndSerial(loader.Certificates()[0]), digestAlgorithm, signatureAlgorithm, signatureValue);
      signerSet.kls(signer);
      signedData.kls(signerSet);
      // The finished signed data is wrapped in a [0] element and labelled with a content type in
      // SafeBagNode.
      Asn1Element wrapper = new Asn1Element((byte)160);
      wrapper.kls(signedData);
      SafeBagNode result = new SafeBagNode(PdfNamedAction.b("", 18), wrapper);
      return result;
    }

    /// <summary>
    /// Builds the structure and returns the string that the result gives for kls(0).
    /// </summary>
    private string SignCore(byte[] data, Pkcs12Loader loader, TextHolder text, NameValuePair extra) {
      return BuildSignedData(data, loader, text, extra).kls(0);
    }

    /// <summary>
    /// Each Sign overload creates a new Pkcs12Loader from the stream and password for that call.
    /// </summary>
    public string Sign(byte[] data, Stream stream, string password) {
      return SignCore(data, new Pkcs12Loader(stream, password), null, null);
    }

    public string SignWithOptions(byte[] data, Stream stream, string password, TextHolder text) {
      return SignCore(data, new Pkcs12Loader(stream, password), text, null);
    }

    public string SignWithExtras(byte[] data, Stream stream, string password, TextHolder text, NameValuePair extra) {
      return SignCore(data, new Pkcs12Loader(stream, password), text, extra);
    }

    /// <summary>
    /// The string is turned into bytes by Asn1Element.kma before parsing. Parse exceptions reach
    /// the caller.
    /// </summary>
    public SignatureHandler(string encoded, bool isDetached) {
      Parse(Asn1Element.kma(encoded));
      detached = isDetached;
    }

    public SignatureHandler(byte[] data, bool isDetached) {
      Parse(data);
      detached = isDetached;
    }

    /// <summary>
    /// Nothing is parsed, so this form is meant for signing. Verify on such an instance returns
    /// false.
    /// </summary>
    public SignatureHandler(bool isDetached) {
      detached = isDetached;
    }

    /// <summary>
    /// Returns null when Parse found no certificate block or the block was empty.
    /// </summary>
    public X509Certificate GetCertificate() {
      X509Certificate2Collection list = GetCertificates();
      if (list != null && list.Count > 0) {
        return list[0];
      }
      return null;
    }

    public byte[] GetContentBytes() {
      return certificateData;
    }
  }
}
