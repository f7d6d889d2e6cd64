/*
 * Reads XML digital signature content from a stream into DigitalSignature objects and adds them to
 * a DigitalSignatures collection, checking each signature in two ways. Load makes a fresh
 * instance, and Read walks the top-level elements through m_xmlReader. For each signature, Verify
 * reparses the whole stream with SignedXml, while ReadSignature descends through nested Read*
 * methods that all write into the shared m_signature field. After parsing, ReadSignature
 * recomputes SHA-1 digests of the referenced content obtained from the DocumentContext6 and
 * combines them with the SignedXml result. Unexpected or null entries are passed to Fail.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

internal class DigitalSignatureLoader {
    #region Fields

    /// <summary>
    /// The signature currently being built. ReadSignature replaces it for each signature and every
    /// nested reader writes into it, so those readers only make sense while ReadSignature is
    /// running.
    /// </summary>
    private WelriTec.Fields.Shape.DigitalSignature m_signature;
    /// <summary>
    /// Created by Read on the input stream; every Read* method advances through this same reader in
    /// call order.
    /// </summary>
    private PartReader m_xmlReader;
    /// <summary>
    /// The three exact layouts that ConstructDate accepts.
    /// </summary>
    private static readonly string[] m_formats = new string[] {
        WelriTec.BookmarkStart.b("", 18),
        WelriTec.BookmarkStart.b("", 18),
        WelriTec.BookmarkStart.b("", 18)
    };

    #endregion

    #region Constructors

    /// <summary>
    /// Private so callers go through Load, which gives each call its own instance and therefore its
    /// own m_signature and m_xmlReader.
    /// </summary>
    private DigitalSignatureLoader() {
    }

    #endregion

    #region Methods

    internal static void Load(Stream stream, DocumentContext6 context, WelriTec.Fields.Shape.DigitalSignatures signatures) {

        DigitalSignatureLoader instance = new DigitalSignatureLoader();
        instance.Read(stream, context, signatures);
    }

    private void Read(Stream stream, DocumentContext6 context, WelriTec.Fields.Shape.DigitalSignatures signatures) {

        // A null stream adds nothing to signatures.
        if (stream == null)
            return;

        m_xmlReader = new PartReader(stream);
        // If the first string jgq returns already matches, the stream holds a single signature,
        // which is verified as element 0; otherwise the loop below walks the children of a
        // container.
        if (m_xmlReader.jgq() == WelriTec.BookmarkStart.b("", 14)) {

            bool valid = Verify(stream, 0);
            signatures.Add(ReadSignature(context, valid));
            return;
        }

        // index counts signatures in the order they are met, so the Nth one read is checked
        // against the Nth matching element that Verify finds in the reparsed document.
        int index = 0;
        string name;
        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 14))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 14)) {

                bool _currentSignatureIsValid = Verify(stream, index++);
                signatures.Add(ReadSignature(context, _currentSignatureIsValid));
                continue;
            }

            this.Fail();
        }
    }

    /// <summary>
    /// Checks the signature at position index among the matching elements with SignedXml,
    /// separately from the streaming read. The whole stream is reparsed from offset 0 on each call,
    /// so a stream with three signatures is parsed three times, and the stream must be seekable.
    /// </summary>
    private static bool Verify(Stream stream, int index) {
        long savedPosition = stream.Position;
        stream.Position = 0;

        XmlDocument xmldoc = new XmlDocument();
        // With no resolver, no external resources are fetched while the document loads.
        xmldoc.XmlResolver = null;
        // Whitespace is kept because it is part of the signed content; dropping it would change
        // what CheckSignature digests.
        xmldoc.PreserveWhitespace = true;
        xmldoc.Load(stream);

        XmlNodeList signatures = xmldoc.GetElementsByTagName(WelriTec.BookmarkStart.b("", 6));
        // When no element matches, the result is false and SignedXml is never created.
        if (signatures.Count <= 0)
            return false;

        SignedXml signedXml = new SignedXml();
        signedXml.LoadXml((XmlElement)signatures[index]);

        // References whose Uri lacks the expected prefix are removed, so CheckSignature only
        // checks the rest. The i-- revisits the slot that a later item slid into; for example,
        // removing item 1 of 3 rechecks the new item 1.
        for (int i = 0; i < signedXml.SignedInfo.References.Count; i++) {
            Reference reference = (Reference)signedXml.SignedInfo.References[i];
            if (!reference.Uri.StartsWith(WelriTec.BookmarkStart.b("", 6)))
                signedXml.SignedInfo.References.RemoveAt(i--);
        }

        // The stream is shared with m_xmlReader, which was built on it, so its position is put
        // back after the full reparse.
        stream.Position = savedPosition;
        // With no key argument, CheckSignature takes the key from the signature's own KeyInfo.
        return signedXml.CheckSignature();
    }

    private WelriTec.Fields.Shape.DigitalSignature ReadSignature(DocumentContext6 context, bool isCheckSignatureResult) {

        string name;

        m_signature = new WelriTec.Fields.Shape.DigitalSignature(WelriTec.Fields.Shape.DigitalSignatureType.XmlDsig);
        m_signature.SignedXmlResult = isCheckSignatureResult;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 0))) {

            if ((name = m_xmlReader.jgq()) == null) {

                this.Fail();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0)) {

                ReadReferences();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0)) {

                ReadKeyInfo();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0)) {

                ReadObject();
            }
            else {

                this.Fail();
            }
        }

        // This starts from the SignedXml result, so a false from Verify keeps the overall result
        // false whatever the digests show.
        bool isCheckSignatureValid = isCheckSignatureResult;
        SHA1 hash = new SHA1CryptoServiceProvider();

        foreach (ReferenceInfo reference in m_signature.References) {

            // References for which rwv is false are not hashed; they simply take the SignedXml
            // result.
            if (!reference.rwv()) {

                reference.rwr(isCheckSignatureResult);
                continue;
            }

            Stream stream = context.__n5feceb66ffc86f38d952786c(reference);

            // Transforms run in the order ReadTransforms collected them, each taking the previous
            // stream and returning the next one.
            foreach (ReferenceTransform transform in reference.rwu()) {

                stream = transform.mvg(stream);
            }

            // Hashing starts from offset 0 whatever position the last transform left the stream
            // at.
            stream.Position = 0;
            // The digest is always SHA-1, Base64-encoded and compared as text with rwt. One
            // mismatch makes the overall result false; for example, two matching references and
            // one non-matching reference give false.
            string base64 = Convert.ToBase64String(hash.ComputeHash(stream));
            {
                bool match = base64 == reference.rwt();

                reference.rwr(match);
                isCheckSignatureValid &= match;
            }
        }

        m_signature.ajti(isCheckSignatureValid);
        return m_signature;
    }

    private void ReadKeyInfo() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 11))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 11)) {

                ReadX509Data();
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadX509Data() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 7))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 7)) {

                // The element text is passed as UTF-8 bytes without Base64 decoding first, so
                // X509Certificate2 receives it in its textual form.
                m_signature.ajti(new X509Certificate2(Encoding.UTF8.GetBytes(m_xmlReader.jhc())));
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadObject() {

        // A missing attribute gives null, which is handled like the first branch below.
        string id = m_xmlReader.jgr(WelriTec.BookmarkStart.b("", 10), (string)null);

        if (id == null) {

            ReadPackageObject();
            return;
        }

        // An id that matches none of the branches below leaves the element unread here and does
        // not call Fail.
        if (id == WelriTec.BookmarkStart.b("", 10)) {

            ReadPackageObject();
        }
        else if (id == WelriTec.BookmarkStart.b("", 10)) {

            ReadOfficeObject();
        }
        else if (id == WelriTec.BookmarkStart.b("", 10)) {

            // Both images are decoded directly from the element text; text that is not valid
            // Base64 throws FormatException.
            m_signature.ImageBytesValid = Convert.FromBase64String(m_xmlReader.jhc());
        }
        else if (id == WelriTec.BookmarkStart.b("", 10)) {

            m_signature.ImageBytesInvalid = Convert.FromBase64String(m_xmlReader.jhc());
        }
    }

    private void ReadPackageObject() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 6))) {

            if ((name = m_xmlReader.jgq()) == null) {

                this.Fail();
            }
            else if (name == WelriTec.BookmarkStart.b("", 6)) {

                ReadReferences();
            }
            else if (name == WelriTec.BookmarkStart.b("", 6)) {

                ReadSignatureProperties();
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadOfficeObject() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 4))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 4)) {

                ReadSignatureProperties();
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadReferences() {

        string name;
        // The current element's own string is used as the loop's stop value, so the same method
        // serves both of its callers, ReadSignature and ReadPackageObject.
        string element = m_xmlReader.jgq();

        while (m_xmlReader.jgy(element)) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 19)) {

                m_signature.References.Add(ReadReference());
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadSignatureProperties() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 10))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 10)) {

                ReadSignatureProperty();
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadSignatureProperty() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 0))) {

            if ((name = m_xmlReader.jgq()) == null) {

                this.Fail();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0)) {

                ReadSignatureTime();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0)) {

                ReadSignatureInfo();
            }
            else if (name == WelriTec.BookmarkStart.b("", 0)) {

                // This entry is read as a date directly from its text, without the nested loop
                // that ReadSignatureTime uses.
                m_signature.ajti(ConstructDate(m_xmlReader.jhc()));
            }
            else {

                this.Fail();
            }
        }
    }

    private void ReadSignatureTime() {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 3))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 3)) {

                m_signature.ajti(ConstructDate(m_xmlReader.jhc()));
            }
            else {

                this.Fail();
            }
        }
    }

    private static System.DateTime ConstructDate(string content) {

        // Only the three layouts in m_formats are accepted, and any other text throws
        // FormatException. AdjustToUniversal converts a value that carries an offset to UTC.
        return System.DateTime.ParseExact(content, m_formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
    }

    private void ReadSignatureInfo() {

        string name, setupId, image;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 12))) {

            if ((name = m_xmlReader.jgq()) == null) {

                this.Fail();
            }
            else if (name == WelriTec.BookmarkStart.b("", 12)) {

                m_signature.ajtj(m_xmlReader.jhc());
            }
            else if (name == WelriTec.BookmarkStart.b("", 12)) {

                setupId = m_xmlReader.jhc();
                // Empty text gives Guid.Empty; non-empty text that is not a GUID makes the Guid
                // constructor throw FormatException.
                m_signature.SetupId = SupportUtils.HasText(setupId) ? new Guid(setupId) : Guid.Empty;
            }
            else if (name == WelriTec.BookmarkStart.b("", 12)) {

                m_signature.Text = m_xmlReader.jhc();
            }
            else if (name == WelriTec.BookmarkStart.b("", 12)) {

                // Visible is true only when the text equals that one exact string; any other
                // value, including empty text, gives false.
                m_signature.Visible = m_xmlReader.jhc() == WelriTec.BookmarkStart.b("", 12);
            }
            else if (name == WelriTec.BookmarkStart.b("", 12)) {

                image = m_xmlReader.jhc();
                // Empty text leaves ImageBytes null instead of an empty array.
                m_signature.ImageBytes = SupportUtils.HasText(image) ? Convert.FromBase64String(image) : null;
            }
            else {

                this.Fail();
            }
        }
    }

    private ReferenceInfo ReadReference() {

        string name, uri;
        ArrayList references;
        string comments;

        // The attribute stays null when it is absent and is passed to ReferenceInfo as null.
        uri = m_xmlReader.jgr(WelriTec.BookmarkStart.b("", 18), (string)null);
        references = new ArrayList();
        // A reference with no comment child keeps an empty string rather than null.
        comments = "";

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 18))) {

            if ((name = m_xmlReader.jgq()) == null) {

                this.Fail();
            }
            else if (name == WelriTec.BookmarkStart.b("", 18)) {

                comments = m_xmlReader.jhc();
            }
            else if (name == WelriTec.BookmarkStart.b("", 18)) {

                ReadTransforms(references);
            }
            else {

                this.Fail();
            }
        }

        return new ReferenceInfo(uri, references, comments);
    }

    private void ReadTransforms(ArrayList references) {

        string name;

        while (m_xmlReader.jgy(WelriTec.BookmarkStart.b("", 12))) {

            if ((name = m_xmlReader.jgq()) != null && name == WelriTec.BookmarkStart.b("", 12)) {

                // Each transform is added in document order, which is the order in which
                // ReadSignature later applies them.
                references.Add(new ReferenceTransform(m_xmlReader));
            }
            else {

                this.Fail();
            }
        }
    }

    /// <summary>
    /// Every loop in this class sends unexpected or null entries here, so their handling is decided
    /// in this one place.
    /// </summary>
    private void Fail() {

        m_xmlReader.jgy();
    }

    #endregion
}
