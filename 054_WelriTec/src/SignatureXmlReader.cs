/*
 * Reads XML digital signatures from a stream, builds one DigitalSignature for each Signature
 * element and adds it to the supplied collection. The stream holds either a single Signature root
 * or a container whose Signature children are read one after another. For each signature,
 * VerifySignedXml loads the whole stream into an XmlDocument and checks the signature with
 * SignedXml, keeping only references whose URI starts with "#". A ContentReader kept in a field
 * then walks the same element, sending SignedInfo, KeyInfo and Object children to nested readers
 * that fill the shared _signatureDocument field. ReadSignature then recomputes SHA-1 digests for
 * some references and combines them with the SignedXml result.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using WelriTec.Fields.Shape;

internal class SignatureXmlReader
{
    /// <summary>
    /// The signature being built. ReadSignature replaces it for each Signature element, and every
    /// nested Read method writes into it, so those methods only make sense during a ReadSignature
    /// call.
    /// </summary>
    private DigitalSignature _signatureDocument;
    /// <summary>
    /// A single forward cursor over the stream, created in ReadSignatures. Every reading method
    /// advances it, so the order of calls follows document order.
    /// </summary>
    private ContentReader currentXmlReader;
    /// <summary>
    /// Exact formats accepted by ParseDate, filled by the static constructor.
    /// </summary>
    private static readonly string[] dateTimeFormats;

    /// <summary>
    /// Instances are made only by ProcessSignatures, one per stream, because the reading state
    /// lives in instance fields.
    /// </summary>
    private SignatureXmlReader()
    {
    }

    internal static void ProcessSignatures(Stream stream, ContentSource loadOptions, DigitalSignatures digitalSignatures)
    {
        SignatureXmlReader signatureReader = new SignatureXmlReader();
        signatureReader.ReadSignatures(stream, loadOptions, digitalSignatures);
    }

    private void ReadSignatures(Stream stream, ContentSource loadOptions, DigitalSignatures digitalSignatures)
    {
        // Counts the Signature elements already verified, so that VerifySignedXml picks the
        // matching element from GetElementsByTagName, which lists elements in document order. For
        // example, the third signature read uses index 2.
        int signatureIndex = 0;

        if (stream != null)
        {
            this.currentXmlReader = new ContentReader(stream);
            // When the root itself is a Signature, it is the only one: it is verified at index 0,
            // read, and the method returns.
            if (this.currentXmlReader.GetLocalName() == "Signature")
            {
                bool isSingleSignatureValid = VerifySignedXml(stream, 0);
                digitalSignatures.Add(ReadSignature(loadOptions, isSingleSignatureValid));
                return;
            }

            while (this.currentXmlReader.MoveToNextChild("Signature"))
            {
                if (this.currentXmlReader.GetLocalName() == "Signature")
                {
                    // The post-increment passes the current count before raising it, so the first
                    // signature found uses 0, the next one 1, and so on.
                    var isValidSignature = VerifySignedXml(stream, signatureIndex++);
                    digitalSignatures.Add(ReadSignature(loadOptions, isValidSignature));
                }
                else
                    this.SkipElement();
            }
        }
    }

    private static bool VerifySignedXml(Stream stream, int xmlDigitalSignatureIndex)
    {
        // The caller's position is saved and restored after the full-document load, so the stream
        // is left where it was.
        long streamPosition = stream.Position;
        stream.Position = 0;

        XmlDocument signatureDocument = new XmlDocument();
        // Canonicalization covers whitespace, so dropping it would change the digests and make
        // valid signatures fail.
        signatureDocument.PreserveWhitespace = true;
        // With no resolver, Load fetches no external DTDs or entities.
        signatureDocument.XmlResolver = null;

        signatureDocument.Load(stream);
        // Finds elements named Signature at any depth, in document order.
        var nodeList = signatureDocument.GetElementsByTagName("Signature");
        if (nodeList.Count <= 0)
            return false;

        System.Security.Cryptography.Xml.SignedXml signedXml = new System.Security.Cryptography.Xml.SignedXml();
        signedXml.LoadXml((XmlElement)nodeList[xmlDigitalSignatureIndex]);

        int referenceIndex = 0;
        // Removes each reference whose URI does not start with "#", so CheckSignature only checks
        // same-document references. The index advances only when a reference is kept, because
        // RemoveAt shifts the later items down. For example, URIs "#a", "/x.xml", "#b" leave "#a"
        // and "#b".
        while (referenceIndex < signedXml.SignedInfo.References.Count)
        {
            System.Security.Cryptography.Xml.Reference currentReference = (System.Security.Cryptography.Xml.Reference)signedXml.SignedInfo.References[referenceIndex];

            if (currentReference.Uri.StartsWith("#"))
            {
                referenceIndex++;
            }
            else
                signedXml.SignedInfo.References.RemoveAt(referenceIndex);
        }
        stream.Position = streamPosition;

        // Checks the signature with the key SignedXml takes from the signature's own KeyInfo.
        return signedXml.CheckSignature();
    }

    private DigitalSignature ReadSignature(ContentSource loadOptions, bool validationResult)
    {
        _signatureDocument = new DigitalSignature(DigitalSignatureType.XmlDsig);
        _signatureDocument.SignedXmlResult = validationResult;

        // Walks the children of the current Signature element. Anything other than SignedInfo,
        // KeyInfo or Object is skipped.
        while (this.currentXmlReader.MoveToNextChild("Signature"))
        {
            string elementName = this.currentXmlReader.GetLocalName();
            if (elementName == "SignedInfo")
                this.ReadReferences();
            else if (elementName == "KeyInfo")
                this.ReadKeyInfo();
            else if (elementName == "Object")
                this.ReadObject();
            else
                this.SkipElement();
        }

        // Starts from the SignedXml result and is ANDed with each recomputed digest, so a single
        // mismatch marks the whole signature invalid.
        bool tempValidationResult = validationResult;

        System.Security.Cryptography.SHA1 sha1 =
            new System.Security.Cryptography.SHA1CryptoServiceProvider();

        foreach (object _currentReference in _signatureDocument.References)
        {
            ListEntry2 currentDigitalSignatureReference = (ListEntry2)_currentReference;

            // References for which HasNoPrefix is false only take the SignedXml result. The others
            // have their digest recomputed below.
            if (!currentDigitalSignatureReference.HasNoPrefix())
            {
                currentDigitalSignatureReference.IsEnabled(validationResult);
            }
            else
            {
                // The content comes from the ContentSource for this reference. Each transform
                // receives the previous transform's output, in the order the transforms were read.
                System.IO.Stream transformInfo =
                         loadOptions.GetStream(currentDigitalSignatureReference);

                foreach (SignatureReference currentSignatureReferenceTransform in currentDigitalSignatureReference.Items())
                {
                    transformInfo = currentSignatureReferenceTransform.Transform(transformInfo);
                }

                // Rewinds the result so that ComputeHash hashes it from the start.
                transformInfo.Position = 0;

                // The Base64 text of the SHA-1 hash is compared with Target as an exact,
                // case-sensitive string.
                string computedDigestValue =
                    Convert.ToBase64String(sha1.ComputeHash(transformInfo));

                bool digestsAreEqual = (computedDigestValue == currentDigitalSignatureReference.Target());
                currentDigitalSignatureReference.IsEnabled(digestsAreEqual);
                tempValidationResult &= digestsAreEqual;
            }
        }

        _signatureDocument.SetValid(tempValidationResult);
        return _signatureDocument;
    }

    private void ReadKeyInfo()
    {
        while (this.currentXmlReader.MoveToNextChild("KeyInfo"))
        {
            if (this.currentXmlReader.GetLocalName() == "X509Data")
                this.ReadX509Data();
            else
                this.SkipElement();
        }
    }

    private void ReadX509Data()
    {
        while (this.currentXmlReader.MoveToNextChild("X509Data"))
        {
            if (this.currentXmlReader.GetLocalName() == "X509Certificate")
            {
                string certBase64Representation = this.currentXmlReader.ReadElementText();
                // The element text is passed as UTF-8 bytes to X509Certificate2. Each
                // X509Certificate element replaces the previous one, so the last one wins.
                _signatureDocument.SetCertificate(new X509Certificate2(Encoding.UTF8.GetBytes(certBase64Representation)));
            }
            else
                this.SkipElement();
        }
    }

    private void ReadObject()
    {
        // An Object without an Id is read as a package object. Ids other than the four listed fall
        // through with no action.
        string objectId = this.currentXmlReader.GetAttribute("Id", null);
        if (objectId == null)
        {
            this.ReadPackageObject();
            return;
        }

        switch (objectId)
        {
            case "idPackageObject":
                this.ReadPackageObject();
                break;
            case "idOfficeObject":
                this.ReadOfficeObject();
                break;
            case "idValidSigLnImg":
                // The signature-line images are stored as decoded Base64 bytes. Invalid Base64
                // throws FormatException.
                byte[] _imageBytesValid = Convert.FromBase64String(this.currentXmlReader.ReadElementText());
                _signatureDocument.ImageBytesValid = _imageBytesValid;
                break;
            case "idInvalidSigLnImg":
                byte[] _imageBytesInvalid = Convert.FromBase64String(this.currentXmlReader.ReadElementText());
                _signatureDocument.ImageBytesInvalid = _imageBytesInvalid;
                break;
        }
    }

    private void ReadPackageObject()
    {
        while (this.currentXmlReader.MoveToNextChild("Object"))
        {
            string elementName = this.currentXmlReader.GetLocalName();
            // References in a Manifest go into the same References list as those in SignedInfo, so
            // the digest check in ReadSignature covers both.
            if (elementName == "Manifest")
                this.ReadReferences();
            else if (elementName == "SignatureProperties")
                this.ReadSignatureProperties();
            else
                this.SkipElement();
        }
    }

    private void ReadOfficeObject()
    {
        while (this.currentXmlReader.MoveToNextChild("Object"))
        {
            if (this.currentXmlReader.GetLocalName() == "SignatureProperties")
                this.ReadSignatureProperties();
            else
                this.SkipElement();
        }
    }

    private void ReadSignatureProperties()
    {
        while (this.currentXmlReader.MoveToNextChild("SignatureProperties"))
        {
            if (this.currentXmlReader.GetLocalName() == "SignatureProperty")
                this.ReadSignatureProperty();
            else
                this.SkipElement();
        }
    }

    private void ReadSignatureProperty()
    {
        while (this.currentXmlReader.MoveToNextChild("SignatureProperty"))
        {
            string elementName = this.currentXmlReader.GetLocalName();
            if (elementName == "SigningTime")
                this.ReadSigningTime();
            else if (elementName == "Product")
                this.ReadSignatureInfo(_signatureDocument);
            else if (elementName == "Date")
            {
                // A Date element here is parsed with the same formats as SigningTime/Value, and
                // the one read last sets the sign time.
                var date = ParseDate(this.currentXmlReader.ReadElementText());
                _signatureDocument.SetSignTime(date);
            }
            else
                this.SkipElement();
        }
    }

    private void ReadSigningTime()
    {
        while (this.currentXmlReader.MoveToNextChild("SigningTime"))
        {
            if (this.currentXmlReader.GetLocalName() == "Value")
            {
                var date = ParseDate(this.currentXmlReader.ReadElementText());
                _signatureDocument.SetSignTime(date);
            }
            else
                this.SkipElement();
        }
    }

    private static DateTime ParseDate(string value)
    {
        // The value must match one of dateTimeFormats exactly, otherwise FormatException is
        // thrown. The result is adjusted to UTC.
        return DateTime.ParseExact(value, dateTimeFormats,
            CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal);
    }

    private void ReadSignatureInfo(DigitalSignature _digitalSignature)
    {
        while (this.currentXmlReader.MoveToNextChild("Product"))
        {
            switch (this.currentXmlReader.GetLocalName())
            {
                case "SignatureText":
                    _digitalSignature.SetSignatureText(this.currentXmlReader.ReadElementText());
                    break;
                case "OwnerId":
                    string _digitalSignatureSetupId = this.currentXmlReader.ReadElementText();
                    Guid _settupId;
                    // Null or empty text gives Guid.Empty. Non-empty text that is not a valid GUID
                    // makes the Guid constructor throw FormatException.
                    if (CommonHelper.IsNotNullOrEmpty(_digitalSignatureSetupId))
                    {
                        _settupId = new Guid(_digitalSignatureSetupId);
                    }
                    else
                    {
                        _settupId = Guid.Empty;
                    }

                    _digitalSignature.SetupId = _settupId;
                    break;
                case "Comments":
                    string _digitalSignatureComment = this.currentXmlReader.ReadElementText();
                    _digitalSignature.Text = _digitalSignatureComment;
                    break;
                case "Visible":
                    string _isVisible = this.currentXmlReader.ReadElementText();
                    // Only the exact lowercase text "true" sets Visible. "True" or "1" gives
                    // false.
                    _digitalSignature.Visible = _isVisible == "true";
                    break;
                case "SignatureImage":
                    string signatureBase64ImageBytes = this.currentXmlReader.ReadElementText();
                    // Empty text stores null instead of an empty array.
                    byte[] imageBytes = CommonHelper.IsNotNullOrEmpty(signatureBase64ImageBytes)
                        ? Convert.FromBase64String(signatureBase64ImageBytes)
                        : null;
                    _digitalSignature.ImageBytes = imageBytes;
                    break;
                default:
                    this.SkipElement();
                    break;
            }
        }
    }

    private void ReadReferences()
    {
        // The parent name is captured first, so this loop serves both SignedInfo and Manifest.
        string parentName = this.currentXmlReader.GetLocalName();
        while (this.currentXmlReader.MoveToNextChild(parentName))
        {
            if (this.currentXmlReader.GetLocalName() == "Reference")
                _signatureDocument.References.Add(this.ReadReference());
            else
                this.SkipElement();
        }
    }

    private ListEntry2 ReadReference()
    {
        string referenceUri = this.currentXmlReader.GetAttribute("URI", null);
        System.Collections.ArrayList transforms = new System.Collections.ArrayList();
        // Stays empty if there is no DigestValue. The digest check then fails, because the Base64
        // form of a 20-byte SHA-1 hash is always 28 characters.
        string digestValueString = "";

        while (this.currentXmlReader.MoveToNextChild("Reference"))
        {
            string elementName = this.currentXmlReader.GetLocalName();
            if (elementName == "DigestValue")
                digestValueString = this.currentXmlReader.ReadElementText();
            else if (elementName == "Transforms")
                this.ReadTransforms(transforms);
            else
                this.SkipElement();
        }

        // The URI is null when the attribute is absent.
        return new ListEntry2(referenceUri, transforms, digestValueString);
    }

    private void ReadTransforms(System.Collections.ArrayList transforms)
    {
        while (this.currentXmlReader.MoveToNextChild("Transforms"))
        {
            if (this.currentXmlReader.GetLocalName() == "Transform")
                transforms.Add(new SignatureReference(this.currentXmlReader));
            else
                this.SkipElement();
        }
    }

    private void SkipElement()
    {
        // Moves the shared reader past the current element and its subtree, so the caller's
        // MoveToNextChild loop continues at the next sibling.
        this.currentXmlReader.Skip();
    }

    static SignatureXmlReader()
    {
        // Formats are tried against the whole input, which must match one of them.
        dateTimeFormats = new string[]
            { "Y-M-d", "yyyy-MM-dd", "yyyy-MM-ddZ" };
    }
}
