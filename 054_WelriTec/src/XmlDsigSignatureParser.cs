/// <summary>
/// Reads XML digital signatures from a stream and adds one DigitalSignature per signature element
/// to the supplied collection. A forward-only SignatureXmlReader walks the markup through a set of
/// nested dispatch methods, and each of them consumes the children of one element. Those methods
/// share the reader and the signature being built, so they are only valid inside ReadSignature. For
/// each signature, CheckSignedXml loads the whole stream a second time into an XmlDocument,
/// verifies it with SignedXml and then restores the stream position so the reader can continue.
/// After parsing, ReadSignature hashes each package-part reference with SHA-1 after its transforms
/// and compares the result with the stored digest.
/// </summary>
internal class XmlDsigSignatureParser
{
    /// <summary>
    /// The signature under construction; ReadSignature replaces it for each signature, and every
    /// Read helper writes into whichever one is current.
    /// </summary>
    private WelriTec.Fields.Shape.DigitalSignature signature;
    /// <summary>
    /// Shared forward-only cursor; each helper assumes the reader sits on the element it was
    /// dispatched for.
    /// </summary>
    private SignatureXmlReader reader;
    /// <summary>
    /// Exact patterns tried by ParseDateTime; filled once by the static constructor.
    /// </summary>
    private static readonly string[] dateFormats;
    /// <summary>
    /// Instances are created only by ProcessSignatures, so each stream gets fresh reader and
    /// signature fields.
    /// </summary>
    private XmlDsigSignatureParser()
    {
    }
    /// <summary>
    /// A null stream adds nothing to the collection.
    /// </summary>
    internal static void ProcessSignatures(global::System.IO.Stream stream, IPartResolver resolver, global::WelriTec.Fields.Shape.DigitalSignatures signatures)
    {
        new XmlDsigSignatureParser().Parse(stream, resolver, signatures);
        return;
    }
    /// <summary>
    /// Handles two layouts: either the root element is itself a signature, or the root's children
    /// are scanned for signatures. signatureIndex counts the matching children so that
    /// CheckSignedXml verifies the node with the same ordinal in its own DOM.
    /// </summary>
    private void Parse(global::System.IO.Stream stream, IPartResolver resolver, global::WelriTec.Fields.Shape.DigitalSignatures signatures)
    {
        int signatureIndex = 0;
        string elementName;
        bool signedXmlValid;
        if ((stream == null))
        {
            return;
        }
        this.reader = new SignatureXmlReader(stream);
        // A matching first element means a single signature, checked as DOM node 0, and parsing
        // ends after it.
        if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 3)))
        {
            signedXmlValid = XmlDsigSignatureParser.CheckSignedXml(stream, 0);
            signatures.AddSignature(this.ReadSignature(resolver, signedXmlValid));
            return;
        }
        signatureIndex = 0;
        // Children that don't match are skipped whole, so the reader stays on element boundaries.
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 3)))
        {
            elementName = this.reader.ReadNextElement();
            if ((elementName == WelriTec.BookmarkStart.b("", 3)))
            {
                // Post-increment: for children A, Sig, B, Sig, the two signatures are checked with
                // indices 0 and 1.
                signedXmlValid = XmlDsigSignatureParser.CheckSignedXml(stream, signatureIndex++);
                signatures.AddSignature(this.ReadSignature(resolver, signedXmlValid));
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// Works on a separate full load of the stream from position 0. The caller's position is saved
    /// first and restored before verification, so the forward reader resumes where it was.
    /// </summary>
    private static bool CheckSignedXml(global::System.IO.Stream stream, int index)
    {
        global::System.Security.Cryptography.Xml.SignedXml signedXml;
        int referenceIndex;
        global::System.Security.Cryptography.Xml.Reference reference;
        long position = stream.Position;
        stream.Position = 0L;
        global::System.Xml.XmlDocument document = new global::System.Xml.XmlDocument();
        // With no resolver, no external resources are fetched while loading.
        document.XmlResolver = null;
        // Whitespace is kept so the signed content reaches SignedXml as stored; dropping it would
        // change what is digested.
        document.PreserveWhitespace = true;
        document.Load(stream);
        // GetElementsByTagName returns nodes in document order, which is what the ordinal index
        // relies on.
        global::System.Xml.XmlNodeList signatureNodes = document.GetElementsByTagName(WelriTec.BookmarkStart.b("", 18));
        if ((signatureNodes.Count <= 0))
        {
            return false;
        }
        signedXml = new global::System.Security.Cryptography.Xml.SignedXml();
        signedXml.LoadXml(((global::System.Xml.XmlElement)signatureNodes[index]));
        referenceIndex = 0;
        // Keeps only references whose Uri starts with the looked-up prefix. The index advances
        // only on a keep, because RemoveAt shifts the next entry into the current slot. Example:
        // [keep, drop, keep] keeps slot 0, removes slot 1, then keeps the shifted entry at slot 1.
        while ((referenceIndex < signedXml.SignedInfo.References.Count))
        {
            reference = ((global::System.Security.Cryptography.Xml.Reference)signedXml.SignedInfo.References[referenceIndex]);
            if ((reference.Uri.StartsWith(WelriTec.BookmarkStart.b("", 18)) != false))
            {
                referenceIndex++;
            }
            else
            {
                signedXml.SignedInfo.References.RemoveAt(referenceIndex);
            }
        }
        // Restored here because CheckSignature no longer needs the stream.
        stream.Position = position;
        return signedXml.CheckSignature();
    }
    /// <summary>
    /// Builds a new signature, dispatches its children to the helpers, then validates the collected
    /// references. The overall result is signedXmlValid ANDed with every package-part digest match.
    /// Other references just take signedXmlValid as their own flag.
    /// </summary>
    private WelriTec.Fields.Shape.DigitalSignature ReadSignature(IPartResolver resolver, bool signedXmlValid)
    {
        bool allValid;
        global::System.Security.Cryptography.SHA1 sha1;
        global::System.IO.Stream data;
        string elementName;
        string digest;
        bool digestMatches;
        this.signature = new WelriTec.Fields.Shape.DigitalSignature(WelriTec.Fields.Shape.DigitalSignatureType.XmlDsig);
        this.signature.SignedXmlResult = signedXmlValid;
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 3)))
        {
            elementName = this.reader.ReadNextElement();
            if ((elementName == WelriTec.BookmarkStart.b("", 3)))
            {
                this.ReadReferences();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 3)))
            {
                this.ReadKeyInfo();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 3)))
            {
                this.ReadObject();
            }
            else
            {
                this.SkipElement();
            }
        }
        allValid = signedXmlValid;
        // One hasher serves every reference; ComputeHash reads each stream to its end.
        sha1 = new global::System.Security.Cryptography.SHA1CryptoServiceProvider();
        foreach (PathRequest reference in this.signature.References)
        {
            if (!reference.IsPackagePart())
            {
                reference.SetIsValid(signedXmlValid);
                continue;
            }
            // Transforms are chained in the order they were read, and each output feeds the next.
            data = resolver.GetPartStream(reference);
            foreach (ReferenceTransform transform in reference.GetTransforms())
            {
                data = transform.Apply(data);
            }

            // Rewound because the transforms may leave the stream at its end; the final stream
            // must therefore be seekable.
            data.Position = 0L;
            // The comparison is an exact, case-sensitive match against the stored DigestValue
            // text, so any surrounding whitespace in that text fails the match.
            digest = global::System.Convert.ToBase64String(sha1.ComputeHash(data));
            digestMatches = (digest == reference.GetDigestValue());
            reference.SetIsValid(digestMatches);
            // A single mismatch makes the whole signature invalid, but the loop still continues so
            // that every reference gets its own flag.
            allValid = (allValid && digestMatches);
        }
        this.signature.SetIsValid(allValid);
        return this.signature;
    }
    /// <summary>
    /// Only matching children go to ReadX509Data; all others are skipped.
    /// </summary>
    private void ReadKeyInfo()
    {
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 8)))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 8)))
            {
                this.ReadX509Data();
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    private void ReadX509Data()
    {
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 1)))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 1)))
            {
                // The element text is UTF-8 encoded and handed to X509Certificate2, which throws
                // if the bytes are not a readable certificate.
                this.signature.SetCertificate(new global::System.Security.Cryptography.X509Certificates.X509Certificate2(global::System.Text.Encoding.UTF8.GetBytes(this.reader.ReadText())));
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    private void ReadObject()
    {
        // A missing attribute is handled like the first recognised id and goes to
        // ReadPackageObject.
        string objectId = this.reader.GetAttribute(WelriTec.BookmarkStart.b("", 2), null);
        if ((objectId == null))
        {
            this.ReadPackageObject();
            return;
        }
        if ((objectId == WelriTec.BookmarkStart.b("", 2)))
        {
            this.ReadPackageObject();
            return;
        }
        if ((objectId == WelriTec.BookmarkStart.b("", 2)))
        {
            this.ReadOfficeObject();
            return;
        }
        if ((objectId == WelriTec.BookmarkStart.b("", 2)))
        {
            // FromBase64String throws FormatException on text that isn't valid base64.
            this.signature.ImageBytesValid = global::System.Convert.FromBase64String(this.reader.ReadText());
            return;
        }
        if ((objectId == WelriTec.BookmarkStart.b("", 2)))
        {
            this.signature.ImageBytesInvalid = global::System.Convert.FromBase64String(this.reader.ReadText());
        }
        return;
    }
    /// <summary>
    /// References found here go into the same References list as the others, so they are
    /// digest-checked the same way.
    /// </summary>
    private void ReadPackageObject()
    {
        string elementName;
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 13)))
        {
            elementName = this.reader.ReadNextElement();
            if ((elementName == WelriTec.BookmarkStart.b("", 13)))
            {
                this.ReadReferences();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 13)))
            {
                this.ReadSignatureProperties();
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// Only matching children reach ReadSignatureProperties.
    /// </summary>
    private void ReadOfficeObject()
    {
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 5)))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 5)))
            {
                this.ReadSignatureProperties();
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// Takes the element after the one the caller matched as the container, then collects that
    /// container's matching children as references.
    /// </summary>
    private void ReadReferences()
    {
        string parentName = this.reader.ReadNextElement();
        while (this.reader.HasMoreChildren(parentName))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 12)))
            {
                this.signature.References.Add(this.ReadReference());
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// Each matching child is parsed by ReadSignatureProperty; others are skipped.
    /// </summary>
    private void ReadSignatureProperties()
    {
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 15)))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 15)))
            {
                this.ReadSignatureProperty();
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// A signing time can come directly from a child's text or nested through ReadSignatureTime;
    /// both routes call SetSignTime.
    /// </summary>
    private void ReadSignatureProperty()
    {
        string elementName;
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 11)))
        {
            elementName = this.reader.ReadNextElement();
            if ((elementName == WelriTec.BookmarkStart.b("", 11)))
            {
                this.ReadSignatureTime();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 11)))
            {
                this.ReadSignatureInfo();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 11)))
            {
                this.signature.SetSignTime(XmlDsigSignatureParser.ParseDateTime(this.reader.ReadText()));
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    private void ReadSignatureTime()
    {
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 10)))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 10)))
            {
                this.signature.SetSignTime(XmlDsigSignatureParser.ParseDateTime(this.reader.ReadText()));
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    private static global::System.DateTime ParseDateTime(string text)
    {
        // Succeeds if the text matches any one of the three patterns exactly, and throws
        // FormatException otherwise. A value that carries an offset is converted to UTC.
        return global::System.DateTime.ParseExact(text, XmlDsigSignatureParser.dateFormats, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.AdjustToUniversal);
    }
    private void ReadSignatureInfo()
    {
        string setupId;
        string image;
        string elementName;
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 9)))
        {
            elementName = this.reader.ReadNextElement();
            if ((elementName == WelriTec.BookmarkStart.b("", 9)))
            {
                this.signature.SetComments(this.reader.ReadText());
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 9)))
            {
                setupId = this.reader.ReadText();
                // Missing or empty text gives Guid.Empty; non-empty text that isn't in Guid format
                // throws FormatException.
                this.signature.SetupId = (StringHelper.HasValue(setupId) ? new global::System.Guid(setupId) : global::System.Guid.Empty);
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 9)))
            {
                this.signature.Text = this.reader.ReadText();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 9)))
            {
                // True only on an exact, case-sensitive match with the looked-up value; any other
                // text means false.
                this.signature.Visible = (this.reader.ReadText() == WelriTec.BookmarkStart.b("", 9));
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 9)))
            {
                image = this.reader.ReadText();
                // Empty image text gives null, not an empty array.
                byte[] imageBytes = (StringHelper.HasValue(image) ? global::System.Convert.FromBase64String(image) : null);
                this.signature.ImageBytes = imageBytes;
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// The Uri attribute is read before the children are consumed, because the reader only moves
    /// forward. A missing attribute gives a null uri. A missing digest stays "", which can never
    /// equal a 28-character base64 SHA-1 hash, so such a package-part reference always fails.
    /// </summary>
    private PathRequest ReadReference()
    {
        string elementName;
        string uri = this.reader.GetAttribute(WelriTec.BookmarkStart.b("", 14), null);
        global::System.Collections.ArrayList transforms = new global::System.Collections.ArrayList();
        string digestValue = "";
        while ((this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 14)) != false))
        {
            elementName = this.reader.ReadNextElement();
            if ((elementName == WelriTec.BookmarkStart.b("", 14)))
            {
                digestValue = this.reader.ReadText();
            }
            else if ((elementName == WelriTec.BookmarkStart.b("", 14)))
            {
                this.ReadTransforms(transforms);
            }
            else
            {
                this.SkipElement();
            }
        }
        return new PathRequest(uri, transforms, digestValue);
    }
    /// <summary>
    /// Each ReferenceTransform consumes its own element from the reader. List order is the order in
    /// which ReadSignature applies the transforms.
    /// </summary>
    private void ReadTransforms(global::System.Collections.ArrayList transforms)
    {
        while (this.reader.HasMoreChildren(WelriTec.BookmarkStart.b("", 19)))
        {
            if ((this.reader.ReadNextElement() == WelriTec.BookmarkStart.b("", 19)))
            {
                transforms.Add(new ReferenceTransform(this.reader));
            }
            else
            {
                this.SkipElement();
            }
        }
        return;
    }
    /// <summary>
    /// Called by every dispatch loop for unrecognised elements, so the next ReadNextElement starts
    /// past them.
    /// </summary>
    private void SkipElement()
    {
        this.reader.Skip();
        return;
    }
    /// <summary>
    /// Runs before any use of the class, so dateFormats is filled before ParseDateTime is called.
    /// </summary>
    static XmlDsigSignatureParser()
    {
        XmlDsigSignatureParser.dateFormats = new string[3] {WelriTec.BookmarkStart.b("", 11),WelriTec.BookmarkStart.b("", 11),WelriTec.BookmarkStart.b("", 11)};
        return;
    }
}
