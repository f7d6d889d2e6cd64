/*
 * Reads a stream of document signatures and turns each one it finds into a DigitalSignature added
 * to the caller's collection. A token reader walks the stream, and nested Read methods fill the
 * current signature held in _signature. For each signature, VerifySignedXml reloads the same
 * stream as an XmlDocument and checks the matching element with SignedXml. ReadSignature then
 * hashes each referenced part of the signed document. It combines those per-reference results with
 * the XML check into one overall result.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

using Reference = System.Security.Cryptography.Xml.Reference;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;
using DigitalSignature = WelriTec.Fields.Shape.DigitalSignature;
using DigitalSignatureType = WelriTec.Fields.Shape.DigitalSignatureType;
using DigitalSignatures = WelriTec.Fields.Shape.DigitalSignatures;

internal class SignatureReader
{
    /// <summary>
    /// Current signature being filled, created by ReadSignature before any nested Read method runs,
    /// since they all write into it.
    /// </summary>
    DigitalSignature _signature;
    /// <summary>
    /// Token reader over the signature stream, shared by every Read method and by each
    /// RelationshipTransform built in ReadTransforms, so all of them advance one common position.
    /// </summary>
    StreamTokenReader _reader;
    readonly RenderOptions _converter;

    private SignatureReader(RenderOptions converter)
    {
        this._converter = converter;
    }

    /// <summary>
    /// Builds a fresh instance per call, so no parsing state is shared between two streams.
    /// </summary>
    internal static void Read(Stream istmDocSignatures, SignedDocument set, DigitalSignatures rgSignatureInfo, RenderOptions converter)
    {
        SignatureReader _this = new SignatureReader(converter);
        _this.Read(istmDocSignatures, set, rgSignatureInfo);
    }

    void Read(Stream istmDocSignatures, SignedDocument set, DigitalSignatures rgSignatureInfo)
    {
        // A null stream leaves rgSignatureInfo untouched.
        if (istmDocSignatures == null) return;

        _reader = new StreamTokenReader(istmDocSignatures);

        // When the first token matches, the stream is treated as holding one signature, checked at
        // index 0 of the XML node list.
        if (_reader.__n670671cd97404156226e5079() == ClipboardData.b("", 5))
        {
            bool res = VerifySignedXml(istmDocSignatures, 0);
            rgSignatureInfo.Add(ReadSignature(set, res));
            return;
        }

        // Running count of matched tokens, so the n-th match is verified against the n-th element
        // found by VerifySignedXml; unmatched tokens are skipped and do not move the count.
        int xmlDsigIndex = 0;

        string str;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 5)))
        {
            if ((str = _reader.__n670671cd97404156226e5079()) != null && str == ClipboardData.b("", 5))
            {
                bool res = VerifySignedXml(istmDocSignatures, xmlDsigIndex++);
                rgSignatureInfo.Add(ReadSignature(set, res));
            }
            else
                Skip();
        }
    }

    static bool VerifySignedXml(Stream istmDocSignatures, int xmlDsigIndex)
    {
        // The position is saved and restored because the whole stream is reloaded from offset 0
        // here, while the token reader over the same stream must carry on afterwards.
        long pos = istmDocSignatures.Position;
        istmDocSignatures.Position = 0;
        XmlDocument document = new XmlDocument();
        // Whitespace is kept so the signed bytes still canonicalize to what was signed, and a null
        // resolver stops any external resource from being fetched during the load.
        document.PreserveWhitespace = true;
        document.XmlResolver = null;
        document.Load(istmDocSignatures);

        XmlNodeList xmldsigsignature = document.GetElementsByTagName(ClipboardData.b("", 9));

        if (xmldsigsignature.Count <= 0)
            return false; //no signatures 

        SignedXml signed_xml = new SignedXml(); 
        signed_xml.LoadXml((XmlElement)xmldsigsignature[xmlDsigIndex]);

        // The index only moves on when a reference is kept, because RemoveAt shifts later items
        // down; with references A kept, B dropped, C kept, i goes 0 to 1, B is removed, C moves to
        // slot 1 and is kept, and i ends at 2.
        for (int i = 0; i < signed_xml.SignedInfo.References.Count;)
        {
            Reference reference = (Reference)signed_xml.SignedInfo.References[i];

            if (reference.Uri.StartsWith(ClipboardData.b("", 9)))
                i++;
            else
                signed_xml.SignedInfo.References.RemoveAt(i);
        }

        istmDocSignatures.Position = pos;

        // With no key argument, CheckSignature uses the key taken from the signature's own
        // KeyInfo, and it checks only the references left in the list.
        return signed_xml.CheckSignature();
    } 

    DigitalSignature ReadSignature(SignedDocument set, bool xmlDsigResult)
    {
        _signature = new DigitalSignature(DigitalSignatureType.XmlDsig);
        _signature.SignedXmlResult = xmlDsigResult;

        string s;
        // Child tokens are read first, so References, certificates and object data are all filled
        // in before the hash checks below.
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 9)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) == null)
                Skip();
            else if (s == ClipboardData.b("", 9))
                ReadReferences();
            else if (s == ClipboardData.b("", 9))
                ReadCertificates();
            else if (s == ClipboardData.b("", 9))
                ReadObject();
            else
                Skip();
        }

        // Overall validity starts from the XML check and is ANDed with each hashed reference, so
        // one mismatch makes it false; with no references it equals xmlDsigResult.
        bool valid = xmlDsigResult;
        SHA1 _sha1 = new SHA1CryptoServiceProvider(); 

        foreach (SignatureReference reference in _signature.References)
        {
            // References for which qqe() is false are not hashed here and simply take the XML
            // check result.
            if (!reference.qqe())
            {
                reference.qqa(xmlDsigResult);
                continue;
            }

            Stream mainStream = set.__n5feceb66ffc86f38d952786c(reference);

            // Transforms run in list order, each taking the previous output stream as its input.
            foreach (RelationshipTransform transform in reference.qqd())
                mainStream = transform.Transform(mainStream);

            mainStream.Position = 0;
            // The stream is rewound before hashing, and the SHA1 digest is compared as Base64
            // text, case-sensitively, with qqc().
            string base64Hash = Convert.ToBase64String(_sha1.ComputeHash(mainStream));

            bool valid_reference = (base64Hash == reference.qqc());
            reference.qqa(valid_reference);
            valid &= valid_reference;
        }

        _signature.dmi(valid);
        return _signature;
    }

    void ReadCertificates()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 4)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) != null && s == ClipboardData.b("", 4))
                ReadCertificate();
            else
                Skip();
        }
    }

    void ReadCertificate()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 8)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) != null && s == ClipboardData.b("", 8))
                _signature.dmi(new X509Certificate2(Encoding.UTF8.GetBytes(_reader.__n76a50887d8f1c2e930175542())));
            else
                Skip();
        }
    }

    void ReadObject()
    {
        // A missing value (null) is handled like the first named case; a value matching no case
        // reads nothing and is not skipped.
        string s = _reader.__nd4735e3a265e16eee03f5971(ClipboardData.b("", 7), null);

        if (s == null)
            ReadObjectContent();
        else if (s == ClipboardData.b("", 7))
            ReadObjectContent();
        else if (s == ClipboardData.b("", 7))
            ReadObjectProperties();
        else if (s == ClipboardData.b("", 7))
            _signature.ImageBytesValid = Convert.FromBase64String(_reader.__n76a50887d8f1c2e930175542());
        else if (s == ClipboardData.b("", 7))
            _signature.ImageBytesInvalid = Convert.FromBase64String(_reader.__n76a50887d8f1c2e930175542());
    }

    void ReadObjectContent()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 14)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) == null)
                Skip();
            else if (s == ClipboardData.b("", 14))
                ReadReferences();
            else if (s == ClipboardData.b("", 14))
                ReadSignatureProperties();
            else
                Skip();
        }
    }

    void ReadObjectProperties()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 19)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) != null && s == ClipboardData.b("", 19))
                ReadSignatureProperties();
            else
                Skip();
        }
    }

    void ReadReferences()
    {
        // The closing name is taken from the current token rather than a fixed constant, so the
        // same method serves both ReadSignature and ReadObjectContent.
        string parent = _reader.__n670671cd97404156226e5079();
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(parent))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) != null && s == ClipboardData.b("", 11))
                _signature.References.Add(ReadReference());
            else
                Skip();
        }
    }

    void ReadSignatureProperties()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 7)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) != null && s == ClipboardData.b("", 7))
                ReadSignatureProperty();
            else
                Skip();
        }
    }

    void ReadSignatureProperty()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 18)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) == null)
                Skip();
            else if (s == ClipboardData.b("", 18))
                ReadSigningTime();
            else if (s == ClipboardData.b("", 18))
                ReadSignatureInfo();
            else if (s == ClipboardData.b("", 18))
                _signature.dmi(ParseDate(_reader.__n76a50887d8f1c2e930175542()));
            else
                Skip();
        }
    }

    void ReadSigningTime()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 18)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) != null && s == ClipboardData.b("", 18))
                _signature.dmi(ParseDate(_reader.__n76a50887d8f1c2e930175542()));
            else
                Skip();
        }
    }

    void ReadSignatureInfo()
    {
        string s;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 19)))
        {
            if ((s = _reader.__n670671cd97404156226e5079()) == null)
                Skip();
            else if (s == ClipboardData.b("", 19))
                _signature.dmj(_reader.__n76a50887d8f1c2e930175542());
            else if (s == ClipboardData.b("", 19))
            {
                string setupId = _reader.__n76a50887d8f1c2e930175542();
                // new Guid throws FormatException if the text passes the TextHelper check but is
                // not a valid GUID; otherwise Guid.Empty is stored.
                _signature.SetupId = TextHelper.__n4fc82b26aecb47d2868c4efb(setupId) ? new Guid(setupId) : Guid.Empty;
            }
            else if (s == ClipboardData.b("", 19))
                _signature.Text = _reader.__n76a50887d8f1c2e930175542();
            else if (s == ClipboardData.b("", 19))
                _signature.Visible = _reader.__n76a50887d8f1c2e930175542() == ClipboardData.b("", 19);
            else if (s == ClipboardData.b("", 19))
            {
                string image = _reader.__n76a50887d8f1c2e930175542();
                _signature.ImageBytes = TextHelper.__n4fc82b26aecb47d2868c4efb(image) ? Convert.FromBase64String(image) : null;
            }
            else
                Skip();
        }
    }

    SignatureReference ReadReference()
    {
        string x;
        // Subject defaults to null and the thumbprint to an empty string when their parts are
        // absent, so SignatureReference is always built with non-null urls.
        string subject = _reader.__nd4735e3a265e16eee03f5971(ClipboardData.b("", 15), null);
        ArrayList urls = new ArrayList();
        string thumbprint = "";

        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 15)))
        {
            if ((x = _reader.__n670671cd97404156226e5079()) == null)
                Skip();
            else if (x == ClipboardData.b("", 15))
                thumbprint = _reader.__n76a50887d8f1c2e930175542();
            else if (x == ClipboardData.b("", 15))
                ReadTransforms(urls);
            else
                Skip();
        }

        return new SignatureReference(subject, urls, thumbprint);
    }

    void ReadTransforms(ArrayList a)
    {
        string bit;
        while (_reader.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 7)))
        {
            // Each RelationshipTransform is built from the shared reader and reads its own content
            // from the current position.
            if ((bit = _reader.__n670671cd97404156226e5079()) != null && bit == ClipboardData.b("", 7))
                a.Add(new RelationshipTransform(_reader));
            else
                Skip();
        }
    }

    /// <summary>
    /// Every loop sends unrecognized tokens here, so unknown content is passed over rather than
    /// breaking the parse.
    /// </summary>
    void Skip()
    {
        _reader.__n19581e27de7ced00ff1ce50b();
    }

    static readonly string[] s_saDateFormats = new string[] {
        ClipboardData.b("", 0),
    ClipboardData.b("", 0),
    ClipboardData.b("", 0) };

    static DateTime ParseDate(string dtLocalizedDateTime)
    {
        // ParseExact accepts the text if it matches any of the three formats under invariant
        // culture and throws FormatException if none match; a parsed offset is converted to UTC.
        return DateTime.ParseExact(dtLocalizedDateTime,
            s_saDateFormats,
            DateTimeFormatInfo.InvariantInfo,
            DateTimeStyles.AdjustToUniversal);
    }
}
