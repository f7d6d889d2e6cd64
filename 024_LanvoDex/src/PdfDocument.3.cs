/*
 * Loads an existing PDF from a path, byte array or stream and exposes it as a document whose form,
 * bookmarks, attachments, information and page labels are built lazily and cached in fields. Every
 * loading path copies the input into an in-memory stream through TrimStream, and Load stores that
 * copy in fhs. Later work reads from fhs: signature byte ranges, the header version and the
 * original bytes for incremental saves. Save either appends new objects to a copy of those
 * original bytes or rewrites everything through a temporary cross table. The signature helpers
 * find a signature field by its T string or signature name and hand the signed bytes to
 * PdfSignatureValidator. DisposeDocument is guarded by fhx, so only the first dispose or close
 * takes effect.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Spire.License;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Security;
using Microsoft.Win32;

internal partial class PdfDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// ReadPermissions sets fig to true when the catalog's Perms entry holds UR3 or DocMDP, and a
    /// set flag makes ReadPermissions skip its second lookup.
    /// </summary>
    internal bool GetFlag()
    {
        return fig;
    }

    internal void SetFlag(bool value)
    {
        fig = value;
    }

    public override PdfPageNumber GetPageNumber()
    {
        return fid;
    }

    /// <summary>
    /// Creates fie on first use and sets fif, which makes every later WriteDocument call
    /// BuildPageNumbers before the cross table is written.
    /// </summary>
    public override void AddPageNumber(PdfPageNumber pageNumber)
    {
        if (fie == null)
        {
            fie = new PdfPageNumberCollection();
        }

        fif = true;
        fie.Add(pageNumber);
    }

    internal string GetPassword()
    {
        return fic;
    }

    internal void SetPassword(string password)
    {
        fic = password;
    }

    /// <summary>
    /// Returns the cached collection in fib when there is one. Otherwise, with no resolvable Pages
    /// dictionary in the catalog, it falls back to CreateAttachments; with one, it builds the
    /// collection from that dictionary and registers it with the catalog.
    /// </summary>
    public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments()
    {
        if (fib != null)
        {
            return fib;
        }

        PdfDictionary dictionary = GetPagesDictionary();
        if (dictionary == null)
        {
            CreateAttachments();
        }
        else
        {
            fib = new LanvoDex.Attachments.PdfAttachmentCollection(dictionary, CrossTable);
            if (fib != null)
            {
                Catalog.ᜀ(fib);
            }
        }

        return fib;
    }

    public override LanvoDex.Graphics.PdfColorSpace GetColorSpace()
    {
        // Any stored value other than RGB, CMYK or GrayScale reads back as RGB; fia itself is left
        // unchanged.
        if (fia != LanvoDex.Graphics.PdfColorSpace.RGB && fia != LanvoDex.Graphics.PdfColorSpace.CMYK && fia != LanvoDex.Graphics.PdfColorSpace.GrayScale)
        {
            return LanvoDex.Graphics.PdfColorSpace.RGB;
        }

        return fia;
    }

    public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace colorSpace)
    {
        // The same normalisation on the write side: an unsupported colour space is stored as RGB
        // instead of raising an error.
        if (colorSpace != LanvoDex.Graphics.PdfColorSpace.RGB && colorSpace != LanvoDex.Graphics.PdfColorSpace.CMYK && colorSpace != LanvoDex.Graphics.PdfColorSpace.GrayScale)
        {
            fia = LanvoDex.Graphics.PdfColorSpace.RGB;
            return;
        }

        fia = colorSpace;
    }

    public bool GetDirtyFlag()
    {
        return fij;
    }

    public void SetDirtyFlag(bool value)
    {
        fij = value;
    }

    /// <summary>
    /// Caches the form in fhu. When ReadPagesDictionary gives null, a new empty form is created and
    /// registered under AcroForm only if the dirty flag fij is set; otherwise the method returns
    /// null.
    /// </summary>
    public override PdfForm LoadForm()
    {
        if (fhu != null)
        {
            return fhu;
        }

        PdfDictionary formDictionary = ReadPagesDictionary();
        if (formDictionary == null)
        {
            if (GetDirtyFlag())
            {
                fhu = new LanvoDex.Widget.PdfFormWidget(CrossTable);
                Catalog.ᜁ("AcroForm", new PdfReference(fhu));
                Catalog.ᜀ(fhu);
            }

            return fhu;
        }

        fhu = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
        if (fhu == null)
        {
            return fhu;
        }

        Catalog.ᜀ(fhu);
        // When PdfPageBase.qhn is set, the per-page pass below is skipped and the wrapped form is
        // returned at once.
        if (LanvoDex.PdfPageBase.qhn)
        {
            return fhu;
        }

        // The owning document is resolved through the form's cross table on every pass. Only pages
        // that are PdfPageWidget instances get the qiu call, and any other page type is skipped.
        for (int index = 0; index < (fhu.CrossTable.ᜍ() as PdfDocument).Pages.Count; index++)
        {
            if ((fhu.CrossTable.ᜍ() as PdfDocument).Pages[index] is LanvoDex.PdfPageWidget)
            {
                ((fhu.CrossTable.ᜍ() as PdfDocument).Pages[index] as LanvoDex.PdfPageWidget).qiu();
            }
        }

        return fhu;
    }

    /// <summary>
    /// Returns the cached fhv when there is one. If the catalog has an Outlines entry, that entry
    /// is resolved and wrapped; otherwise CreateBookmarks makes an empty collection and points
    /// Outlines at it, so later calls see the new entry.
    /// </summary>
    public override PdfBookmarkCollection GetBookmarks()
    {
        if (fhv != null)
        {
            return fhv;
        }

        if (Catalog.ᜆ("Outlines"))
        {
            PdfDictionary outlines = PdfCrossTable.ᜂ(Catalog.ᜈ("Outlines")) as PdfDictionary;
            fhv = new PdfBookmarkCollection(outlines, CrossTable);
            fhv.ᜈ();
        }
        else
        {
            fhv = CreateBookmarks();
        }

        return fhv;
    }

    /// <summary>
    /// One DocumentWrapper is created on first use and reused for every later call on this
    /// document.
    /// </summary>
    internal DocumentWrapper GetWrapper()
    {
        if (fik == null)
        {
            fik = new DocumentWrapper(this);
        }

        return fik;
    }

    public override void SetConformanceLevel(PdfConformanceLevel conformanceLevel)
    {
        fii = conformanceLevel;
    }

    /// <summary>
    /// A level set through SetConformanceLevel, meaning anything other than None, is returned at
    /// once without reading the file.
    /// </summary>
    public override PdfConformanceLevel ReadConformanceLevel()
    {
        if (fii != LanvoDex.PdfConformanceLevel.None)
        {
            return fii;
        }

        PdfArray intents = Catalog.ᜈ("") as PdfArray;
        if (intents != null)
        {
            for (int index = 0; index < intents.ᜈ(); index++)
            {
                PdfDictionary intent = intents.ᜂ(index) as PdfDictionary;
                if (intent == null)
                {
                    continue;
                }

                PdfName subtype = intent.ᜈ("") as PdfName;
                if (subtype.ᜅ() == "")
                {
                    fii = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                    break;
                }

                if (subtype.ᜅ() == "" && DocumentInformation.Dictionary.ᜆ(""))
                {
                    PdfString version = DocumentInformation.Dictionary.ᜈ("") as PdfString;
                    if (version.ᜆ() == "")
                    {
                        fii = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
                        break;
                    }
                }
            }
        }

        // The XMP check runs when there is no intents array or when the intents gave Pdf_A1B. If
        // nothing in the XMP metadata matches, the level is reset to None, so an A1B result from
        // the intents survives only when the XMP confirms it.
        if (intents == null || fii == LanvoDex.PdfConformanceLevel.Pdf_A1B)
        {
            string partName = "part";
            string conformanceName = "conformance";
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // The found flag is needed to leave the outer loop, because the inner break only ends
            // the scan of the current node's children.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute part = child.Attributes[partName];
                    XmlAttribute conformance = child.Attributes[conformanceName];
                    // The first form of match uses part and conformance attributes on the child
                    // element, with values "1" and "B".
                    if (part != null && conformance != null && part.Value == "1" && conformance.Value == "B")
                    {
                        fii = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    // The second form of match uses child elements named part and conformance. It
                    // applies only when the child's inner XML mentions pdfaid, and it compares
                    // their inner text with "1" and "B".
                    if (child.InnerXml.Contains("pdfaid") && child[partName].InnerText == "1" && child[conformanceName].InnerText == "B")
                    {
                        fii = LanvoDex.PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }
            }

            if (!found)
            {
                fii = LanvoDex.PdfConformanceLevel.None;
            }
        }

        return fii;
    }

    /// <summary>
    /// OpenFile opens the file and the private constructor copies it and disposes it, so no file
    /// handle is kept after loading. fhw marks fhs as owned, so disposal closes it, and fih keeps
    /// the path that SaveToFile writes back to.
    /// </summary>
    public PdfDocument(string fileName) : this(OpenFile(fileName), true)
    {
        fhw = true;
        fih = fileName;
    }

    /// <summary>
    /// Chains to the Stream and password constructor, which stores the password in fhr before Load
    /// so that ReadSecurity can use it. SetPassword also keeps the same password in fic.
    /// </summary>
    public PdfDocument(string fileName, string password) : this(OpenFile(fileName), password)
    {
        fhw = true;
        SetPassword(password);
        fih = fileName;
    }

    /// <summary>
    /// The byte array is wrapped by CreateStream and then copied again by TrimStream, so the
    /// caller's array is not read from after loading.
    /// </summary>
    public PdfDocument(byte[] data) : this(CreateStream(data), true)
    {
        fhw = true;
    }

    public PdfDocument(byte[] data, string password) : this(CreateStream(data), password)
    {
        SetPassword(password);
        fhw = true;
    }

    /// <summary>
    /// fhz is created before the null check and serves as the scratch target of the first Save in
    /// SaveToFile. The source is copied by TrimStream before it is disposed, so disposing the
    /// source cannot affect the loaded data.
    /// </summary>
    private PdfDocument(Stream stream, bool disposeSource)
    {
        fhz = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("ms");
        }

        Stream trimmed = TrimStream(stream);
        if (disposeSource)
        {
            stream.Dispose();
        }

        Load(trimmed);
    }

    /// <summary>
    /// The caller's stream is copied and never disposed here. fhw is set after Load so that only
    /// the in-memory copy is closed when the document is disposed.
    /// </summary>
    public PdfDocument(Stream stream)
    {
        fhz = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("Stream");
        }

        Stream trimmed = TrimStream(stream);
        Load(trimmed);
        fhw = true;
    }

    /// <summary>
    /// fhr must hold the password before Load runs, because ReadSecurity reads it while the
    /// encryption handler is being set up. This constructor leaves fhw unset; the file and
    /// byte-array overloads that chain here set it afterwards.
    /// </summary>
    public PdfDocument(Stream stream, string password)
    {
        fhz = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("Stream");
        }

        if (password == null)
        {
            throw new ArgumentNullException("Stream");
        }

        fhr = password;
        Stream trimmed = TrimStream(stream);
        Load(trimmed);
    }

    /// <summary>
    /// Takes the non-disposing path: page renderers are left alone, but an owned fhs is still
    /// closed and cached references are cleared.
    /// </summary>
    protected override void ReleaseResources()
    {
        DisposeDocument(false);
    }

    /// <summary>
    /// A null name raises ArgumentNullException and a missing file raises ArgumentException. A file
    /// marked read-only is opened for reading only. Any other file is first opened read-write while
    /// allowing others to read, and an IOException, such as a sharing conflict, falls back to a
    /// read-only open.
    /// </summary>
    private static Stream OpenFile(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }

        if (!File.Exists(fileName))
        {
            throw new ArgumentException("fileName", "fileName");
        }

        FileInfo fileInfo = new FileInfo(fileName);
        bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return fileInfo.OpenRead();
        }

        Stream stream;
        try
        {
            stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
            stream = fileInfo.OpenRead();
        }

        return stream;
    }

    /// <summary>
    /// MemoryStream wraps the given array rather than copying it, but TrimStream copies its content
    /// out anyway.
    /// </summary>
    private static Stream CreateStream(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        MemoryStream stream = new MemoryStream(data);
        return stream;
    }

    /// <summary>
    /// Saves the whole document into the scratch stream fhz first, then checks that fhs can be
    /// written. fhs is the MemoryStream made by TrimStream.
    /// </summary>
    public void SaveToFile()
    {
        Save(fhz);
        if (!fhs.CanWrite)
        {
            throw new PdfException("File cannot be saved!");
        }

        PdfStreamWriter writer = new PdfStreamWriter(fhs);
        try
        {
            // With incremental update, only the WriteDocument output goes through the writer on
            // fhs. Otherwise the writer is given 0 and a full Save is run against fhs.
            if (FileStructure.IncrementalUpdate)
            {
                writer.ᜁ(writer.ᜅ());
                WriteDocument(writer);
            }
            else
            {
                writer.ᜁ(0L);
                Save(fhs);
            }

            // Applies only to documents loaded from a path. The whole of fhs is read from position
            // 0 and written into that file, which FileMode.Open requires to still exist. The int
            // cast limits the copied length to what an int can hold.
            if (!string.IsNullOrEmpty(fih))
            {
                FileStream fileStream = new FileStream(fih, FileMode.Open, FileAccess.Write);
                try
                {
                    int length = (int)fhs.Length;
                    fhs.Position = 0;
                    byte[] buffer = new byte[length];
                    fhs.Read(buffer, 0, length);
                    fileStream.Write(buffer, 0, length);
                    fileStream.Flush();
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                }
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// Creates an empty form and registers it under AcroForm only while fhu is null, so repeated
    /// calls change nothing.
    /// </summary>
    public void EnsureForm()
    {
        if (fhu == null)
        {
            fhu = new LanvoDex.Widget.PdfFormWidget(CrossTable);
            Catalog.ᜁ("AcroForm", new PdfReference(fhu));
            Catalog.ᜀ(fhu);
        }
    }

    /// <summary>
    /// VerifySignature and ValidateSignature both go through CheckSignature and differ only in the
    /// strict flag passed on to PdfSignatureValidator.
    /// </summary>
    internal override bool VerifySignature(string signatureName)
    {
        return CheckSignature(signatureName, false);
    }

    internal bool ValidateSignature(string signatureName)
    {
        return CheckSignature(signatureName, true);
    }

    /// <summary>
    /// A null or empty name raises ArgumentException. A form without fields, or with no field
    /// matching the name, raises ApplicationException. Every exception raised inside the try block,
    /// including one from the validator, is turned into ArgumentException with the signature name
    /// in the message.
    /// </summary>
    internal bool CheckSignature(string signatureName, bool strict)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("signatureName");
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("Document does not contain signatures.");
        }

        LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
        if (field == null)
        {
            throw new ApplicationException(string.Format("Document does not contain {0} signature.", signatureName));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signatureDictionary;
            // The V entry may be an indirect reference or a direct dictionary, and both forms are
            // resolved to the signature dictionary. A missing or non-dictionary V gives false
            // rather than an exception.
            if (fieldDictionary.ᜈ("V") is PdfReference)
            {
                signatureDictionary = (fieldDictionary.ᜈ("V") as PdfReference).ᜅ() as PdfDictionary;
            }
            else
            {
                signatureDictionary = fieldDictionary.ᜈ("V") as PdfDictionary;
            }

            if (signatureDictionary == null)
            {
                return false;
            }

            // The ByteRange array is preferred, and Contents is tried only when ByteRange is
            // absent or not an array.
            PdfArray byteRange = signatureDictionary.ᜈ("ByteRange") as PdfArray;
            if (byteRange == null)
            {
                byteRange = signatureDictionary.ᜈ("Contents") as PdfArray;
            }

            byte[] signedData = ReadByteRange(byteRange);
            // FindNextSignatureField returns the field after the matched one, or the matched one
            // itself when it is last in the list.
            LanvoDex.Widget.PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
            PdfDictionary nextDictionary;
            if (nextField == null)
            {
                nextDictionary = null;
            }
            else
            {
                nextDictionary = nextField.Dictionary;
            }

            // When that field has a T string that differs from the requested name, the byte range
            // is read from that field's own dictionary. That data is validated against the
            // requested field's signature dictionary in place of signedData.
            if (nextDictionary != null && nextDictionary.ᜈ("T") != null && (nextDictionary.ᜈ("T") as PdfString).ᜆ() != signatureName)
            {
                byteRange = nextDictionary.ᜈ("ByteRange") as PdfArray;
                if (byteRange == null)
                {
                    byteRange = nextDictionary.ᜈ("Contents") as PdfArray;
                }

                byte[] nextData = ReadByteRange(byteRange);
                return PdfSignatureValidator.ᜀ(signatureDictionary, strict).ᜀ(nextData);
            }

            return PdfSignatureValidator.ᜀ(signatureDictionary, strict).ᜀ(signedData);
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format("{0} signature could not be verified.", signatureName));
        }
    }

    /// <summary>
    /// Skips fields that are not signature fields. A field matches when its Signature.SignatureName
    /// equals the name, checked first, or when its T string does. The first match is returned, and
    /// null when nothing matches.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
    {
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }

            if (dictionary != null && dictionary.ᜈ("T") != null)
            {
                if ((dictionary.ᜈ("T") as PdfString).ᜆ() == signatureName)
                {
                    return field;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Throws when the form has no fields. It returns true early when a signature field's V array
    /// holds a dictionary whose Fields entry resolves to the string incremental_numbering.
    /// Otherwise the result is true only if the catalog's AcroForm dictionary exists and has a
    /// Fields entry.
    /// </summary>
    internal bool HasSignatures()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("Document does not contain signatures.");
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            // Signature fields without a V entry are skipped before V is resolved as an array.
            if (!fieldDictionary.ᜆ("V"))
            {
                continue;
            }

            PdfArray values = PdfCrossTable.ᜂ(fieldDictionary.ᜈ("V")) as PdfArray;
            IEnumerator enumerator = values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PdfDictionary value = (PdfDictionary)enumerator.Current;
                    if (value.ᜆ("Fields"))
                    {
                        if ((PdfCrossTable.ᜂ(value.ᜈ("Fields")) as PdfString).ᜆ() == "incremental_numbering")
                        {
                            return true;
                        }
                    }
                }
            }
            finally
            {
                // The enumerator is disposed in the finally block whether the scan ends normally,
                // returns early or throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        PdfDictionary acroForm = PdfCrossTable.ᜂ(Catalog.ᜈ("AcroForm")) as PdfDictionary;
        if (acroForm == null)
        {
            return false;
        }

        if (!acroForm.ᜆ("Fields"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same scan as HasSignatures, but removes every signature field that has an
    /// incremental_numbering entry from FieldsWidget instead of returning. Afterwards the Fields
    /// entry is dropped from the catalog's AcroForm dictionary when it is present.
    /// </summary>
    internal void RemoveSignatures()
    {
        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("Document does not contain signatures.");
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            if (!fieldDictionary.ᜆ("V"))
            {
                continue;
            }

            PdfArray values = PdfCrossTable.ᜂ(fieldDictionary.ᜈ("V")) as PdfArray;
            IEnumerator enumerator = values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PdfDictionary value = (PdfDictionary)enumerator.Current;
                    if (value.ᜆ("Fields"))
                    {
                        if ((PdfCrossTable.ᜂ(value.ᜈ("Fields")) as PdfString).ᜆ() == "incremental_numbering")
                        {
                            form.FieldsWidget.Remove(field);
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        PdfDictionary acroForm = PdfCrossTable.ᜂ(Catalog.ᜈ("AcroForm")) as PdfDictionary;
        if (acroForm.ᜆ("Fields"))
        {
            acroForm.ᜇ("Fields");
        }
    }

    /// <summary>
    /// A field matches by T string first and by SignatureName second. The widget after the match is
    /// returned, which is null if that widget is not a signature field, and the match itself is
    /// returned when it is last. For signature fields [A, B], the name A gives B and the name B
    /// gives B.
    /// </summary>
    private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
    {
        LanvoDex.Widget.PdfSignatureFieldWidget field = null;
        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            bool matches = dictionary != null && dictionary.ᜈ("T") != null && (dictionary.ᜈ("T") as PdfString).ᜆ() == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }

            if (matches)
            {
                if (index == form.FieldsWidget.Count - 1)
                {
                    return field;
                }

                return form.FieldsWidget[index + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
            }
        }

        // When no field matches, the last value assigned to field is returned: the final widget
        // cast to a signature field, or null if it is not one. For [A, B] and the name C this
        // returns B.
        return field;
    }

    /// <summary>
    /// Uses the same name checks as above, but it does not stop at the first matching field that
    /// fails. An exception while reading a matching field is swallowed and the search moves on to
    /// later fields, so the result is null when every match fails or none exists.
    /// </summary>
    internal byte[] GetSignatureData(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("signatureName");
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("Document does not contain signatures.");
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary fieldDictionary = field.Dictionary;
            bool matches = fieldDictionary != null && fieldDictionary.ᜈ("T") != null && (fieldDictionary.ᜈ("T") as PdfString).ᜆ() == signatureName;
            if (!matches)
            {
                matches = field.Signature != null && field.Signature.SignatureName == signatureName;
            }

            if (!matches)
            {
                continue;
            }

            try
            {
                PdfDictionary signatureDictionary;
                if (fieldDictionary.ᜈ("V") is PdfReference)
                {
                    signatureDictionary = (fieldDictionary.ᜈ("V") as PdfReference).ᜅ() as PdfDictionary;
                }
                else
                {
                    signatureDictionary = fieldDictionary.ᜈ("V") as PdfDictionary;
                }

                IPdfPrimitive contents = signatureDictionary.ᜈ("Contents");
                // A Contents entry that is PdfNull means the field holds no signature bytes, and
                // null is returned without calling the validator.
                if (contents is PdfNull)
                {
                    return null;
                }

                return PdfSignatureValidator.ᜀ(signatureDictionary).ᜄ();
            }
            catch
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the bytes of the Contents string of the first field whose V entry compares equal to
    /// the name. A failure while reading that field becomes ArgumentException, and null is returned
    /// when no field compares equal.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        if (signatureName == null || signatureName == "")
        {
            throw new ArgumentException("signatureName");
        }

        LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
        if (form == null || form.FieldsWidget == null || form.FieldsWidget.Count == 0)
        {
            throw new ApplicationException("Document does not contain signatures.");
        }

        for (int index = 0; index < form.FieldsWidget.Count; index++)
        {
            LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[index] as LanvoDex.Widget.PdfSignatureFieldWidget;
            if (field != null)
            {
                PdfDictionary fieldDictionary = field.Dictionary;
                if (fieldDictionary != null && fieldDictionary.ᜈ("V") != null)
                {
                    if ((fieldDictionary.ᜈ("V") as PdfString).ᜆ() == signatureName)
                    {
                        try
                        {
                            PdfDictionary signatureDictionary;
                            if (fieldDictionary.ᜈ("V") is PdfReference)
                            {
                                signatureDictionary = (fieldDictionary.ᜈ("V") as PdfReference).ᜅ() as PdfDictionary;
                            }
                            else
                            {
                                signatureDictionary = fieldDictionary.ᜈ("V") as PdfDictionary;
                            }

                            return (signatureDictionary.ᜈ("Contents") as PdfString).ᜎ();
                        }
                        catch
                        {
                            throw new ArgumentException(string.Format("{0} could not be signed.", signatureName));
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The array holds (start, count) pairs, and an odd trailing element is ignored by the integer
    /// division. Each pair must lie inside fhs, and the total of the counts must not exceed fhs's
    /// length. Writing the test as start &gt; length - count avoids overflow from adding start and
    /// count.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = fhs.Length;
        long length = 0;
        for (int index = 0; index < byteRange.ᜈ() / 2; index++)
        {
            long start = (byteRange.ᜂ(2 * index) as PdfNumber).ᜀ();
            long count = (byteRange.ᜂ(2 * index + 1) as PdfNumber).ᜀ();
            // Example with fhs length 300 and ranges [0, 100, 200, 50]: 0 > 200 and 200 > 250 are
            // both false, so both pairs pass. Their total of 150 is within 300.
            if (start < 0 || count < 0 || start > streamLength - count)
            {
                throw new PdfException("Invalid signature byte range.");
            }

            length += count;
            if (length > streamLength)
            {
                throw new PdfException("Invalid signature byte range.");
            }
        }

        // The buffer is sized to the total of all counts found in the first pass.
        byte[] buffer = new byte[(int)length];
        int offset = 0;
        for (int index = 0; index < byteRange.ᜈ() / 2; index++)
        {
            ReadBytes(buffer, (byteRange.ᜂ(2 * index) as PdfNumber).ᜀ(), offset, (byteRange.ᜂ(2 * index + 1) as PdfNumber).ᜀ());
            offset = (byteRange.ᜂ(2 * index + 1) as PdfNumber).ᜀ();
        }

        return buffer;
    }

    /// <summary>
    /// Saves and restores fhs's position around the read, so other code reading fhs is not
    /// disturbed. It returns the number of bytes actually read, which Stream.Read may make smaller
    /// than count.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        long savedPosition = fhs.Position;
        fhs.Seek(position, SeekOrigin.Begin);
        int read = fhs.Read(buffer, offset, count);
        fhs.Seek(savedPosition, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Replaces any cached collection in fib with a new empty one and registers it with the catalog
    /// before returning it.
    /// </summary>
    public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
    {
        fib = new LanvoDex.Attachments.PdfAttachmentCollection();
        Catalog.ᜇ();
        Catalog.ᜁ().ᜀ(fib);
        return fib;
    }

    /// <summary>
    /// The new empty collection is cached in fhv and placed under the catalog's Outlines key as a
    /// reference.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        fhv = new PdfBookmarkCollection();
        Catalog.ᜁ("Outlines", new PdfReference(fhv));
        return fhv;
    }

    /// <summary>
    /// Rebuilds the file in any of these cases: the encryption state differs from what was found at
    /// load time; the document was loaded encrypted and the encryptor's nss() is true; incremental
    /// update is off; or the header version no longer matches FileStructure.Version. Otherwise the
    /// original bytes are copied and only new content is appended.
    /// </summary>
    public override void Save(Stream stream)
    {
        PdfCrossTable savedCrossTable = null;
        PdfStreamWriter writer = new PdfStreamWriter(stream);
        try
        {
            ᜦ();
            // ReadVersion is called with false so that comparing versions never changes
            // FileStructure.IncrementalUpdate, which the version 1.2 branch would otherwise do.
            bool rebuild = Security.Enabled != fht
                || (fht && Security.Encryptor.nss())
                || !FileStructure.IncrementalUpdate
                || ReadVersion(false) != FileStructure.Version;
            if (!rebuild)
            {
                CopyOriginal(writer);
                WriteDocument(writer);
                return;
            }

            // A full rewrite temporarily swaps in a new cross table built from the current one.
            // The finally block restores the saved table, so the document keeps its loaded table
            // even when writing fails.
            savedCrossTable = CrossTable;
            base.ᜀ(new PdfCrossTable(savedCrossTable.ᜉ(), savedCrossTable.ᜇ()));
            CrossTable.ᜂ(this);
            try
            {
                WriteDocument(writer);
            }
            finally
            {
                base.ᜀ(savedCrossTable);
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add and no form exists yet. Each
    /// field is then added together with the page it belongs to.
    /// </summary>
    internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
    {
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                EnsureForm();
            }

            for (int index = 0; index < fields.Count; index++)
            {
                PdfField field = fields[index];
                Form.Fields.ᜀ(field, page);
            }
        }
    }

    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fields)
    {
        PdfPageBase clonedPage = Pages.ᜀ(document, page, fields);
        return clonedPage;
    }

    /// <summary>
    /// Returns the cached fhy when there is one. Otherwise it reads Info from the trailer, and when
    /// Info does not resolve to a dictionary it falls back to the base class's document
    /// information.
    /// </summary>
    public override PdfDocumentInformation GetDocumentInfo()
    {
        if (fhy != null)
        {
            return fhy;
        }

        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary information = PdfCrossTable.ᜂ(trailer.ᜈ("Info")) as PdfDictionary;
        if (information == null)
        {
            fhy = base.DocumentInformation;
        }
        else
        {
            fhy = new PdfDocumentInformation(information, Catalog);
        }

        return fhy;
    }

    /// <summary>
    /// Unlike LoadForm, which can return null, this calls EnsureForm whenever Form is not a
    /// PdfFormWidget. EnsureForm acts only while fhu is null.
    /// </summary>
    internal override PdfForm GetForm()
    {
        LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }

        return Form;
    }

    /// <summary>
    /// Both public and explicit interface disposal run the full disposing path once and then
    /// suppress finalisation.
    /// </summary>
    public override void Dispose()
    {
        DisposeDocument(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// fhx makes disposal happen only once, and later calls return at once. Page renderers are
    /// released only on the disposing path. fhs is closed only when fhw marks it as owned, but the
    /// references to fhs, the form, the pages and the bookmarks are cleared in every case.
    /// </summary>
    private void DisposeDocument(bool disposing)
    {
        if (fhx)
        {
            return;
        }

        fhx = true;
        if (disposing)
        {
            if (Pages.Count > 0)
            {
                for (int index = 0; index < Pages.Count; index++)
                {
                    PdfPageBase page = Pages[index];
                    PdfPageRenderer renderer = page.RenderPage;
                    if (renderer != null)
                    {
                        renderer.Dispose();
                    }

                    page = null;
                }
            }
        }

        if (fhw)
        {
            if (fhs != null)
            {
                fhs.Close();
                fhs.Dispose();
            }
        }

        fhs = null;
        fhu = null;
        MPages = null;
        fhv = null;
    }

    /// <summary>
    /// Clears the sections and closes the base, then always disposes, even when dispose is false.
    /// </summary>
    public override void Close(bool dispose)
    {
        m_sections = null;
        base.Close(dispose);
        Dispose();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares fhs, the cross table and the cached
    /// wrappers. Disposing either copy closes an owned fhs for both.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Runs only from WriteDocument after AddPageNumber has set fif, and AddPageNumber creates fie
    /// before setting it. It creates PageLabels when the catalog has none and replaces its Nums
    /// array with a new one on every call.
    /// </summary>
    internal void BuildPageNumbers()
    {
        PdfDictionary pageLabels = Catalog.ᜈ("PageLabels") as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog.ᜀ("PageLabels", (IPdfPrimitive)pageLabels);
        }

        PdfArray numbers = new PdfArray();
        pageLabels.ᜀ("Nums", (IPdfPrimitive)numbers);
        IPdfPrimitive pagesEntry = Catalog.ᜈ("Pages");
        PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
        PdfArray kids = pages.ᜈ("Kids") as PdfArray;
        int pageIndex = 0;
        // For each kid of the root Pages node, a start index is added, followed by the label from
        // fie at the same position; a null label becomes a default PdfPageNumber. The index then
        // grows by the size of the kid's Count entry, so kids of sizes 3 and 2 give Nums [0,
        // label0, 3, label1].
        for (int index = 0; index < kids.ᜈ(); index++)
        {
            LanvoDex.PdfPageNumber pageNumber = fie[index];
            if (pageNumber == null)
            {
                pageNumber = new LanvoDex.PdfPageNumber();
            }

            numbers.ᜃ(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.ᜂ(index) as PdfReference;
            PdfDictionary kid = CrossTable.ᜄ((IPdfPrimitive)kidReference) as PdfDictionary;
            PdfArray kidPages = kid.ᜈ("Count") as PdfArray;
            pageIndex += kidPages.ᜈ();
            numbers.ᜃ(((IPdfWrapper)pageNumber).ᜀ());
        }
    }

    /// <summary>
    /// fht is set once by ReadSecurity during Load and is not changed afterwards in this file.
    /// </summary>
    internal override bool IsEncrypted()
    {
        return fht;
    }

    /// <summary>
    /// Requires a readable, seekable stream, which the MemoryStream from TrimStream always is. fhs
    /// is stored first because the cross table, ReadVersion and the signature readers all read from
    /// it.
    /// </summary>
    private void Load(Stream stream)
    {
        if (!stream.CanRead || !stream.CanSeek)
        {
            throw new ArgumentException("Not readable data stream.", "sourceStream");
        }

        fhs = stream;
        PdfTrailer trailer = new PdfTrailer();
        base.ᜀ(trailer);
        m_sections = new PdfSectionCollection(this);
        PdfCrossTable crossTable = new PdfCrossTable(stream, this);
        // When the cross table's ᜍ flag is false, entries are collected with PdfObjectReader and
        // handed to the cross table before it is installed.
        if (!crossTable.ᜌ().ᜍ)
        {
            Dictionary<long, PdfXRefTable.PdfXRefEntry> entries = new PdfObjectReader(stream, crossTable.ᜌ()).ᜀ();
            crossTable.ᜌ().ᜀ(entries, crossTable);
        }

        base.ᜀ(crossTable);
        // Security is read before the catalog and the document information.
        // ReadDocumentInformation uses fht together with the catalog's metadata, so that order
        // must be kept.
        fht = ReadSecurity();
        base.ᜀ(ReadCatalog());
        ReadDocumentInformation();
        ReadFileVersion();
        ReadTaggedFlag();
        if (Catalog.ᜆ("DSS"))
        {
            IPdfPrimitive entry = Catalog.ᜈ("DSS");
            if (entry is PdfBooleanValue && (entry as PdfBooleanValue).ᜃ())
            {
                HandleCatalogFlag();
            }
        }
    }

    private void HandleCatalogFlag()
    {
    }

    /// <summary>
    /// Copies the DocMDP entry of the Root dictionary into FileStructure.TaggedPdf, and only does
    /// so when that entry is present.
    /// </summary>
    private void ReadTaggedFlag()
    {
        PdfDictionary root = CrossTable.ᜊ().ᜈ("Root") as PdfDictionary;
        if (root != null && root.ᜆ("DocMDP"))
        {
            PdfBooleanValue tagged = root.ᜈ("DocMDP") as PdfBooleanValue;
            FileStructure.TaggedPdf = tagged.ᜃ();
        }
    }

    private void ReadFileVersion()
    {
        FileStructure.Version = ReadVersion(true);
    }

    /// <summary>
    /// Defaults to version 1.5. It reads the first token from the start of fhs, and when that token
    /// starts with %PDF- the token read after it is matched against the known header strings. An
    /// unrecognised token keeps 1.5.
    /// </summary>
    private PdfVersion ReadVersion(bool updateStructure)
    {
        PdfVersion version = LanvoDex.PdfVersion.Version1_5;
        PdfStreamReader reader = new PdfStreamReader(fhs);
        reader.ᜁ(0L);
        string token = reader.ᜂ();
        if (token.StartsWith("%PDF-"))
        {
            token = reader.ᜂ();
            if (token != null)
            {
                switch (token)
                {
                    case "%PDF-1.0":
                        version = LanvoDex.PdfVersion.Version1_0;
                        break;
                    case "%PDF-1.1":
                        version = LanvoDex.PdfVersion.Version1_1;
                        break;
                    case "%PDF-1.2":
                        version = LanvoDex.PdfVersion.Version1_2;
                        // Only a 1.2 header, and only when updateStructure is true, turns off
                        // incremental update, which forces later saves to rewrite the whole file.
                        if (updateStructure)
                        {
                            FileStructure.IncrementalUpdate = false;
                        }

                        break;
                    case "%PDF-1.3":
                        version = LanvoDex.PdfVersion.Version1_3;
                        break;
                    case "%PDF-1.4":
                        version = LanvoDex.PdfVersion.Version1_4;
                        break;
                    case "%PDF-1.5":
                        version = LanvoDex.PdfVersion.Version1_5;
                        break;
                    case "%PDF-1.6":
                        version = LanvoDex.PdfVersion.Version1_6;
                        break;
                    case "%PDF-1.7":
                        version = LanvoDex.PdfVersion.Version1_7;
                        break;
                }
            }
        }

        return version;
    }

    /// <summary>
    /// Builds the catalog wrapper and registers it with PdfObjects against the cross table's
    /// dictionary, then scans that dictionary for permission entries before returning it.
    /// </summary>
    private PdfCatalog ReadCatalog()
    {
        PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜊ());
        PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            ReadPermissions(catalogDictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Perms may be an indirect reference or a direct dictionary. In either form, the presence of
    /// UR3 or DocMDP sets the flag read by GetFlag, and a set flag skips the rest of the method.
    /// </summary>
    private void ReadPermissions(PdfDictionary catalog)
    {
        if (catalog.ᜆ("Perms"))
        {
            if (catalog.ᜈ("Perms") is PdfReference)
            {
                PdfReference reference = catalog.ᜈ("Perms") as PdfReference;
                PdfDictionary permissions = reference.ᜅ() as PdfDictionary;
                if (permissions != null && permissions.ᜆ("UR3"))
                {
                    SetFlag(true);
                }
                else if (permissions != null && permissions.ᜆ("DocMDP"))
                {
                    SetFlag(true);
                }
            }
            else if (catalog.ᜈ("Perms") is PdfDictionary)
            {
                PdfDictionary permissions = catalog.ᜈ("Perms") as PdfDictionary;
                if (permissions.ᜆ("UR3"))
                {
                    SetFlag(true);
                }
                else if (permissions.ᜆ("DocMDP"))
                {
                    SetFlag(true);
                }
            }
        }

        if (GetFlag())
        {
            return;
        }

        if (!catalog.ᜆ(""))
        {
            return;
        }

        if (catalog.ᜈ("") is PdfReference)
        {
            PdfReference reference = catalog.ᜈ("") as PdfReference;
            PdfDictionary entry = reference.ᜅ() as PdfDictionary;
            if (entry != null && entry.ᜆ(""))
            {
                SetFlag(true);
                return;
            }

            if (entry != null && entry.ᜆ(""))
            {
                SetFlag(true);
            }
        }
        else if (catalog.ᜈ("") is PdfDictionary)
        {
            PdfDictionary entry = catalog.ᜈ("") as PdfDictionary;
            if (entry.ᜆ(""))
            {
                SetFlag(true);
                return;
            }

            if (entry.ᜆ(""))
            {
                SetFlag(true);
            }
        }
    }

    /// <summary>
    /// Info may be indirect or direct. A direct value is wrapped in a PdfReference before it is
    /// resolved, so both forms go through the same resolution.
    /// </summary>
    private void ReadDocumentInformation()
    {
        PdfDictionary information = null;
        IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ("Info");
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                information = PdfCrossTable.ᜂ(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                information = PdfCrossTable.ᜂ(reference) as PdfDictionary;
            }
        }

        // Applies only to encrypted documents that carry XMP metadata. Producer, format, Author,
        // Creator and the two dates are overwritten only when they already exist in Info and the
        // XMP value is non-empty and different; entries missing from Info are never added.
        if (information != null && fht && Catalog.ᜊ() != null)
        {
            LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜊ();
            if (information.ᜆ("Producer") && metadata.PDFSchema != null)
            {
                if (metadata.PDFSchema.ᜅ() != string.Empty && metadata.PDFSchema.ᜅ() != (information.ᜈ("Producer") as PdfString).ᜆ())
                {
                    information.ᜀ("Producer", new PdfString(metadata.PDFSchema.ᜅ()));
                }
            }

            if (information.ᜆ("format") && metadata.DublinCoreSchema.ᜍ().ᜄ() != null)
            {
                if (metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ("format") as PdfString).ᜆ())
                {
                    information.ᜀ("format", new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
                }
            }

            if (information.ᜆ("Author") && metadata.DublinCoreSchema != null)
            {
                if (metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && metadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ("Author") as PdfString).ᜆ())
                {
                    information.ᜀ("Author", new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
                }
            }

            if (information.ᜆ("Creator") && metadata.BasicSchema != null)
            {
                if (metadata.BasicSchema.ᜌ() != string.Empty && metadata.BasicSchema.ᜌ() != (information.ᜈ("Creator") as PdfString).ᜆ())
                {
                    information.ᜀ("Creator", new PdfString(metadata.BasicSchema.ᜌ()));
                }
            }

            if (information.ᜆ("ModDate") && metadata.BasicSchema != null)
            {
                DateTime modifiedDate = metadata.BasicSchema.ᜅ();
                if (modifiedDate.ToString() != string.Empty && modifiedDate.ToString() != (information.ᜈ("ModDate") as PdfString).ᜆ())
                {
                    // Dates taken from XMP are written back in the PDF date form D:yyyyMMddHHmmss.
                    information.ᜀ("ModDate", new PdfString(metadata.BasicSchema.ᜅ().ToString("D:yyyyMMddHHmmss")));
                }
            }

            if (information.ᜆ("CreationDate") && metadata.BasicSchema != null)
            {
                DateTime creationDate = metadata.BasicSchema.ᜋ();
                if (creationDate.ToString() != string.Empty && creationDate.ToString() != (information.ᜈ("CreationDate") as PdfString).ᜆ())
                {
                    information.ᜀ("CreationDate", new PdfString(metadata.BasicSchema.ᜋ().ToString("D:yyyyMMddHHmmss")));
                }
            }
        }

        // The information wrapper is cached in fhy, and PdfObjects is told that the raw Info
        // dictionary corresponds to the wrapper's own dictionary.
        if (information != null)
        {
            fhy = new PdfDocumentInformation(information, Catalog);
            PdfObjects.ᜀ(information, ((IPdfWrapper)fhy).ᜀ());
        }
    }

    /// <summary>
    /// Returns false when the cross table has no encrypt dictionary. A null password is treated as
    /// an empty string. A trailer without ID raises PdfDocumentException, and the first ID element
    /// is passed to the handler together with the password.
    /// </summary>
    private bool ReadSecurity()
    {
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.ᜋ();
        PdfDictionary encryptDictionary = CrossTable.ᜇ();
        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (fhr == null)
        {
            fhr = string.Empty;
        }

        IPdfPrimitive idEntry = trailer.ᜈ("ID");
        if (idEntry == null)
        {
            throw new PdfDocumentException("Error! PDF document requires a password.");
        }

        PdfArray ids = idEntry as PdfArray;
        PdfString firstId = ids.ᜂ(0) as PdfString;
        encrypted = true;
        PdfEncryptionHandler handler = new PdfEncryptionHandler();
        if (encryptDictionary.ᜆ("ID"))
        {
            handler.ᜁ((encryptDictionary.ᜈ("ID") as PdfBooleanValue).ᜃ());
        }

        handler.ᜁ(encryptDictionary);
        // When the handler rejects the password, the document is closed and disposed before the
        // exception is thrown, so a failed constructor leaves nothing open.
        if (!handler.ᜀ(fhr, firstId))
        {
            Close(true);
            throw new PdfDocumentException("Error! PDF document requires a password.");
        }

        // After a successful check, a new PdfSecurity holding the handler replaces the base
        // security, and the same handler is given to the cross table.
        encryptDictionary.ᜃ(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = handler;
        base.ᜀ(security);
        CrossTable.ᜀ(handler);
        return encrypted;
    }

    /// <summary>
    /// Resolves the catalog's Pages entry, and LoadForm uses the result as the source of the form
    /// widget. The result is null when the catalog has no Pages entry that resolves to a
    /// dictionary.
    /// </summary>
    private PdfDictionary ReadPagesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary pages = PdfCrossTable.ᜂ(catalog.ᜈ("Pages")) as PdfDictionary;
        PdfArray kids = new PdfArray();
        if (pages != null && pages.ᜆ("Kids"))
        {
            kids = pages.ᜈ("Kids") as PdfArray;
        }

        if (catalog.ᜆ("Pages") && kids.ᜈ() == 0)
        {
            pages = PdfCrossTable.ᜂ(catalog.ᜈ("Pages")) as PdfDictionary;
        }

        return pages;
    }

    /// <summary>
    /// Resolves the catalog's Pages entry without any further checks; GetAttachments uses the
    /// result.
    /// </summary>
    private PdfDictionary GetPagesDictionary()
    {
        PdfCatalog catalog = Catalog;
        PdfDictionary pages = PdfCrossTable.ᜂ(catalog.ᜈ("Pages")) as PdfDictionary;
        return pages;
    }

    /// <summary>
    /// Page labels are rebuilt just before the cross table writes its objects, so Nums reflects the
    /// labels added so far. The trailer writer is created last and handed to the base class.
    /// </summary>
    private void WriteDocument(PdfStreamWriter writer)
    {
        writer.ᜀ(this);
        if (fif)
        {
            BuildPageNumbers();
        }

        CrossTable.ᜅ(writer);
        PdfTrailerWriter trailerWriter = new PdfTrailerWriter(writer);
        base.ᜀ(trailerWriter);
    }

    /// <summary>
    /// Writes the whole of fhs, read from position 0, to the writer, which leaves fhs positioned at
    /// its end. The int cast limits the copied length.
    /// </summary>
    private void CopyOriginal(PdfStreamWriter writer)
    {
        long length = fhs.Length;
        byte[] buffer = new byte[length];
        fhs.Position = 0L;
        fhs.Read(buffer, 0, (int)length);
        writer.ᜀ(buffer);
    }

    /// <summary>
    /// Reads the whole source from position 0, so the source must be seekable and report its
    /// Length. Trailing zero bytes are dropped; for example, ten bytes ending in three zeros keep
    /// the first seven. The returned MemoryStream is positioned at its end, and later readers such
    /// as ReadVersion seek on their own.
    /// </summary>
    private Stream TrimStream(Stream source)
    {
        byte[] buffer = new byte[source.Length];
        source.Position = 0L;
        source.Read(buffer, 0, buffer.Length);
        int last = buffer.Length - 1;
        while (buffer[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(buffer, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        buffer = null;
        trimmed = null;
        return result;
    }
}
