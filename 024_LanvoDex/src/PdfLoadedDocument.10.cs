/*
 * Loads a PDF from a path, byte array or stream and exposes its form, bookmarks, attachments,
 * document information, conformance level and signatures. Every constructor copies the input
 * through TrimTrailingZeros and hands the copy to LoadDocument. LoadDocument stores it in oho and
 * builds, in order, the cross-reference resolver, the security state, the catalog, the document
 * information, the file version and the mark info. The views are built lazily and cached in
 * fields, and several of them add entries to the catalog the first time they are read. Save either
 * appends to a copy of the original bytes or writes through a temporary resolver that is restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
    /// <summary>
    /// Returns oid, which CheckCatalogEntries sets during loading when certain catalog entries are
    /// present. It is separate from ohu, the flag that ReleaseResources uses to run only once.
    /// </summary>
    internal bool IsDisposed()
    {
        return oid;
    }

    internal void SetDisposed(bool value)
    {
        oid = value;
    }

    /// <summary>
    /// The getter returns oia, but the setter appends to the oib collection instead. A value that
    /// is set is therefore not what the getter later returns; it is only consumed by
    /// RebuildPageTree when the document is written.
    /// </summary>
    public override PdfPageNumber PageNumber
    {
        get
        {
            return oia;
        }
        set
        {
            if (oib == null)
            {
                oib = new PdfPageNumberCollection();
            }

            // Marks the page numbering as changed, so the next WriteDocument runs RebuildPageTree.
            // This flag is only set here, right after oib is created, so RebuildPageTree can rely
            // on oib being non-null.
            oic = true;
            oib.Add(value);
        }
    }

    internal string FileName()
    {
        return ohz;
    }

    internal void SetFileName(string value)
    {
        ohz = value;
    }

    /// <summary>
    /// Built once and cached in ohy. If the catalog has no matching dictionary, CreateAttachments
    /// makes an empty collection and stores it in ohy itself. Otherwise the existing dictionary is
    /// wrapped and the collection is passed to Catalog.aktd.
    /// </summary>
    public override PdfAttachmentCollection Attachments
    {
        get
        {
            if (ohy == null)
            {
                PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
                if (attachmentsDictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    ohy = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
                    if (ohy != null)
                    {
                        Catalog.aktd(ohy);
                    }
                }
            }

            return ohy;
        }
    }

    /// <summary>
    /// Only RGB, CMYK and GrayScale are kept. The setter stores RGB for any other value and the
    /// getter also falls back to RGB, so the property never returns another member.
    /// </summary>
    public override PdfColorSpace ColorSpace
    {
        get
        {
            if (ohx == PdfColorSpace.RGB || ohx == PdfColorSpace.CMYK || ohx == PdfColorSpace.GrayScale)
            {
                return ohx;
            }

            return PdfColorSpace.RGB;
        }
        set
        {
            if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
            {
                ohx = value;
            }
            else
            {
                ohx = PdfColorSpace.RGB;
            }
        }
    }

    /// <summary>
    /// Read by the Form getter: when the catalog has no form dictionary, a new empty form is
    /// created only while this flag is true.
    /// </summary>
    public bool IsModified()
    {
        return oih;
    }

    public void SetModified(bool value)
    {
        oih = value;
    }

    /// <summary>
    /// Resolution order: return the cached ohq, else wrap the form dictionary found by
    /// GetAcroFormDictionary, else create an empty form when IsModified is set. If all of these
    /// fail, scan the page annotations once through LoadPageFields. A null result is possible and
    /// callers such as AddFields check for it.
    /// </summary>
    public override PdfForm Form
    {
        get
        {
            int key = 16;
            if (ohq != null)
            {
                return ohq;
            }

            PdfDictionary formDictionary = GetAcroFormDictionary();
            if (formDictionary != null)
            {
                ohq = new PdfFormWidget(formDictionary, CrossTable);
                if (ohq != null)
                {
                    Catalog.aktd(ohq);
                    if (!PdfPageBase.cnc)
                    {
                        // Pages are reached through the form's CrossTable.aefg() cast to
                        // PdfLoadedDocument, and the page count is re-read on every pass. Only
                        // pages that are PdfPageWidget get cqv called, and the whole loop is
                        // skipped while PdfPageBase.cnc is set.
                        for (int i = 0; i < (ohq.CrossTable.aefg() as PdfLoadedDocument).Pages.Count; i++)
                        {
                            if ((ohq.CrossTable.aefg() as PdfLoadedDocument).Pages[i] is PdfPageWidget)
                            {
                                ((ohq.CrossTable.aefg() as PdfLoadedDocument).Pages[i] as PdfPageWidget).cqv();
                            }
                        }
                    }
                }
            }
            else if (IsModified())
            {
                // Reached only when the catalog has no form dictionary. The new form's reference
                // is written into the catalog, so a later save includes it.
                ohq = new PdfFormWidget(CrossTable);
                Catalog.jep(PdfNamedAction.b("", key), new PdfReference(ohq));
                Catalog.aktd(ohq);
            }

            // ohr limits the annotation scan to the first read that finds no form. A document
            // without fields therefore does not rescan every page on each Form access, and ohq can
            // stay null.
            if (ohq == null && !ohr)
            {
                ohr = true;
                LoadPageFields();
            }

            return ohq;
        }
    }

    /// <summary>
    /// Builds a form from page annotations when the catalog has none. A local form is used only to
    /// test each terminal annotation with FieldsWidget.atni. The first annotation that yields a
    /// field creates ohq and registers it with the catalog. That annotation and every later match
    /// are added to ohq.TerminalFields, and their fields are passed to ohq.FieldsWidget.atni. The
    /// method returns at once when PdfPageBase.cnc is set, after the local form has been built.
    /// </summary>
    private void LoadPageFields()
    {
        PdfFormWidget form = new PdfFormWidget(CrossTable);
        PdfField field = null;
        if (PdfPageBase.cnc)
        {
            return;
        }

        for (int i = 0; i < Pages.Count; i++)
        {
            if (!(Pages[i] is PdfPageWidget))
            {
                continue;
            }

            PdfPageWidget page = Pages[i] as PdfPageWidget;
            foreach (PdfDictionary annotation in page.TerminalAnnotation)
            {
                field = form.FieldsWidget.atni(annotation);
                if (field == null)
                {
                    continue;
                }

                if (ohq == null)
                {
                    ohq = new PdfFormWidget(CrossTable);
                    Catalog.aktd(ohq);
                }

                ohq.TerminalFields.Add(annotation);
                ohq.FieldsWidget.atni(field);
            }
        }
    }

    /// <summary>
    /// When the catalog holds the entry and nothing is cached, the resolved dictionary is wrapped
    /// and aqwq is called on the collection before caching it. Otherwise CreateBookmarks is used,
    /// which also writes a new reference into the catalog. The first read on a document without
    /// bookmarks therefore changes the catalog.
    /// </summary>
    public override PdfBookmarkCollection Bookmarks
    {
        get
        {
            int key = 3;
            if (Catalog.jes(PdfNamedAction.b("", key)) && ohs == null)
            {
                PdfDictionary outlines = PdfReferenceResolver.aefh(Catalog.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
                ohs = new PdfBookmarkCollection(outlines, CrossTable);
                ohs.aqwq();
                return ohs;
            }

            if (ohs == null)
            {
                ohs = CreateBookmarks();
            }

            return ohs;
        }
    }

    /// <summary>
    /// Created on the first call and then reused, so all callers share one PdfSecurityContext bound
    /// to this document.
    /// </summary>
    internal PdfSecurityContext GetSecurityContext()
    {
        if (oii == null)
        {
            oii = new PdfSecurityContext(this);
        }

        return oii;
    }

    /// <summary>
    /// Any level other than None is cached in oif and returned at once. None is not cached, so a
    /// document that matches nothing repeats the whole scan, output intents and then XMP, on every
    /// get.
    /// </summary>
    public override PdfConformanceLevel ConformanceLevel
    {
        get
        {
            int key = 8;
            if (oif != PdfConformanceLevel.None)
            {
                return oif;
            }

            // Each element of the output-intents array that is a dictionary is checked in order,
            // and the first matching subtype sets oif and stops the loop. Elements that are not
            // dictionaries are skipped.
            PdfArray outputIntents = Catalog.jeh(PdfNamedAction.b("", key)) as PdfArray;
            if (outputIntents != null)
            {
                for (int index = 0; index < outputIntents.akso(); index++)
                {
                    PdfDictionary intent = outputIntents.aksn(index) as PdfDictionary;
                    if (intent == null)
                    {
                        continue;
                    }

                    PdfName subtype = intent.jeh(PdfNamedAction.b("", key)) as PdfName;
                    if (subtype.aaxg() == PdfNamedAction.b("", key))
                    {
                        oif = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }

                    if (subtype.aaxg() == PdfNamedAction.b("", key) && DocumentInformation.Dictionary.jes(PdfNamedAction.b("", key)))
                    {
                        FontNameHelper trapped = DocumentInformation.Dictionary.jeh(PdfNamedAction.b("", key)) as FontNameHelper;
                        if (trapped.ljj() == PdfNamedAction.b("", key))
                        {
                            oif = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }

            // With output intents present and a result other than Pdf_A1B, that result is returned
            // here, and this includes None when nothing matched. Only a missing array or a Pdf_A1B
            // result goes on to the XMP check. There, a Pdf_A1B that is not confirmed is reset to
            // None further down.
            if (!(outputIntents == null || oif == PdfConformanceLevel.Pdf_A1B))
            {
                return oif;
            }

            string partName = PdfNamedAction.b("", key);
            string conformanceName = PdfNamedAction.b("", key);
            XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
            bool found = false;
            // Each child of each top-level XMP node is checked first for a pair of attributes with
            // the expected values. Child elements are checked only when the node's InnerXml
            // contains a marker value. found stops both loops at the first match.
            foreach (XmlNode node in xmpmeta.ChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute partAttribute = child.Attributes[partName];
                    XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
                    if (partAttribute != null && conformanceAttribute != null
                        && partAttribute.Value == PdfNamedAction.b("", key)
                        && conformanceAttribute.Value == PdfNamedAction.b("", key))
                    {
                        oif = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (!child.InnerXml.Contains(PdfNamedAction.b("", key)))
                    {
                        continue;
                    }

                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key)
                        && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key))
                    {
                        oif = PdfConformanceLevel.Pdf_A1B;
                        found = true;
                        break;
                    }

                    if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key)
                        && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key))
                    {
                        oif = PdfConformanceLevel.Pdf_A1A;
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }
            }

            if (found)
            {
                return oif;
            }

            oif = PdfConformanceLevel.None;
            return oif;
        }
        set
        {
            oif = value;
        }
    }

    /// <summary>
    /// The opened file stream is disposed after TrimTrailingZeros copies it, because true is
    /// passed. oht makes ReleaseResources close the in-memory copy later, and oie keeps the path so
    /// SaveToFile can write back.
    /// </summary>
    public PdfLoadedDocument(string A_0)
       : this(OpenFile(A_0), true)
    {
        oht = true;
        oie = A_0;
    }

    /// <summary>
    /// A_1 becomes ohn through the Stream-and-string constructor, which sets it before
    /// LoadDocument. The same string is also stored through SetFileName.
    /// </summary>
    public PdfLoadedDocument(string A_0, string A_1)
       : this(OpenFile(A_0), A_1)
    {
        oht = true;
        SetFileName(A_1);
        oie = A_0;
    }

    /// <summary>
    /// The array is wrapped in a MemoryStream that is disposed once its bytes have been copied. The
    /// loaded document never keeps the caller's array as its stream.
    /// </summary>
    public PdfLoadedDocument(byte[] A_0)
       : this(CreateStream(A_0), true)
    {
        oht = true;
    }

    public PdfLoadedDocument(byte[] A_0, string A_1)
       : this(CreateStream(A_0), A_1)
    {
        SetFileName(A_1);
        oht = true;
    }

    /// <summary>
    /// ohw is a separate empty MemoryStream that SaveToFile uses as the target of a full save. A
    /// null stream throws before any reading. Disposing A_0 when A_1 is true is harmless, because
    /// TrimTrailingZeros has already copied its contents.
    /// </summary>
    internal PdfLoadedDocument(Stream A_0, bool A_1)
    {
        ohw = new MemoryStream();
        int key = 17;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        Stream data = TrimTrailingZeros(A_0);
        if (A_1)
        {
            A_0.Dispose();
        }

        LoadDocument(data);
    }

    internal PdfLoadedDocument(Stream A_0, string A_1, bool A_2)
    {
        ohw = new MemoryStream();
        int key = 16;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        Stream data = TrimTrailingZeros(A_0);
        if (A_2)
        {
            A_0.Dispose();
        }

        // ohn must be set before LoadDocument, because InitializeSecurity reads it while loading
        // and hands it to the encryptor.
        ohn = A_1;
        LoadDocument(data);
    }

    /// <summary>
    /// The caller's stream is only copied and never disposed here. oht is set after loading so that
    /// ReleaseResources closes the internal copy, not the caller's stream.
    /// </summary>
    public PdfLoadedDocument(Stream A_0)
    {
        ohw = new MemoryStream();
        int key = 9;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        Stream data = TrimTrailingZeros(A_0);
        LoadDocument(data);
        oht = true;
    }

    /// <summary>
    /// Both arguments are checked for null. oht is left unset, so ReleaseResources drops oho
    /// without closing it.
    /// </summary>
    public PdfLoadedDocument(Stream A_0, string A_1)
    {
        ohw = new MemoryStream();
        int key = 2;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        ohn = A_1;
        Stream data = TrimTrailingZeros(A_0);
        LoadDocument(data);
    }

    /// <summary>
    /// Passes false, so ReleaseResources skips disposing page renderers and only releases the
    /// stream and the cached views.
    /// </summary>
    ~PdfLoadedDocument()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// A null path throws ArgumentNullException and a path with no file throws ArgumentException.
    /// Read-only files go straight to OpenRead. For other files, an IOException from the
    /// shared-read open is retried once with OpenRead, and any failure of that retry propagates.
    /// </summary>
    private static Stream OpenFile(string path)
    {
        int key = 0;
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        if (!File.Exists(path))
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }

        FileInfo info = new FileInfo(path);
        bool readOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
        if (readOnly)
        {
            return info.OpenRead();
        }

        FileStream stream;
        try
        {
            stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (IOException)
        {
            stream = info.OpenRead();
        }

        return stream;
    }

    private static Stream CreateStream(byte[] data)
    {
        int key = 3;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        return new MemoryStream(data);
    }

    public void SaveToFile()
    {
        int key = 14;
        // The position is reset before the CanWrite check, so the stream is rewound even when a
        // PdfException follows because the stream cannot be written.
        oho.Position = 0L;
        if (!oho.CanWrite)
        {
            throw new PdfException(PdfNamedAction.b("", key));
        }

        using (PdfWriter writer = new PdfWriter(oho))
        {
            // Incremental writing needs the encryption state unchanged since loading
            // (Security.Enabled equal to ohp), and, for encrypted files, amgr false on the
            // encryptor. It also needs IncrementalUpdate left on and a writable oho.
            bool incremental = Security.Enabled == ohp
                && (!ohp || !Security.Encryptor.amgr())
                && FileStructure.IncrementalUpdate
                && oho.CanWrite;
            if (incremental)
            {
                writer.abzm(0L);
                Save(oho);
                return;
            }

            // The full save goes into ohw, and nothing is written to disk when no path was
            // remembered, as with the byte and stream constructors.
            Save(ohw);
            if (string.IsNullOrEmpty(oie))
            {
                return;
            }

            using (FileStream file = new FileStream(oie, FileMode.Open, FileAccess.Write))
            {
                // The cast to int and the single array buffer limit this copy to streams shorter
                // than int.MaxValue bytes. The file is opened with FileMode.Open, so it must
                // already exist.
                int length = (int) oho.Length;
                oho.Position = 0L;
                byte[] buffer = new byte[length];
                oho.Read(buffer, 0, length);
                file.Write(buffer, 0, length);
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Does nothing when a form is already cached. Otherwise it creates an empty form, stores its
    /// reference in the catalog and registers it, so repeated calls add only one form.
    /// </summary>
    public void EnsureForm()
    {
        int key = 8;
        if (ohq == null)
        {
            ohq = new PdfFormWidget(CrossTable);
            Catalog.jep(PdfNamedAction.b("", key), new PdfReference(ohq));
            Catalog.aktd(ohq);
        }
    }

    /// <summary>
    /// Input rules: a null or empty name throws ArgumentException. A form with no fields, or no
    /// signature field with this name, throws ApplicationException. A signature field with no
    /// signature dictionary returns false. Inside the try block every exception, including the
    /// range errors from ReadByteRange, is turned into an ArgumentException that carries the name.
    /// </summary>
    internal override bool VerifySignature(string A_0)
    {
        int key = 7;
        if (A_0 == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        if (A_0 == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        PdfFormWidget form = (PdfFormWidget) Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }

        PdfSignatureFieldWidget field = FindSignatureField(form, A_0);
        if (field == null)
        {
            throw new ApplicationException(string.Format(PdfNamedAction.b("", key), A_0));
        }

        PdfDictionary fieldDictionary = field.Dictionary;
        try
        {
            PdfDictionary signature;
            // The signature entry may be stored directly or through a reference; the reference
            // case is resolved with ahva before the cast.
            if (fieldDictionary.jeh(PdfNamedAction.b("", key)) is PdfReference)
            {
                signature = (fieldDictionary.jeh(PdfNamedAction.b("", key)) as PdfReference).ahva() as PdfDictionary;
            }
            else
            {
                signature = fieldDictionary.jeh(PdfNamedAction.b("", key)) as PdfDictionary;
            }

            if (signature == null)
            {
                return false;
            }

            PdfArray byteRange = signature.jeh(PdfNamedAction.b("", key)) as PdfArray;
            byte[] signedBytes = ReadByteRange(byteRange);
            // The signed bytes are the concatenation of the byte-range segments read from oho, and
            // spr5958.ody(signature) checks them.
            bool valid = spr5958.ody(signature).__nef2d127de37b942baad06145(signedBytes);
            if (valid)
            {
                // A valid signature must also cover the file up to its end. With a byte range [0,
                // 100, 300, 200] the covered length is 300 + 200 = 500. A 500-byte stream passes,
                // but a 600-byte one, for example with data appended after signing, turns the
                // result false.
                int coveredLength = 0;
                if (byteRange.akso() >= 2)
                {
                    int offset = (byteRange.aksn(byteRange.akso() - 2) as PdfNumber).aawu();
                    int length = (byteRange.aksn(byteRange.akso() - 1) as PdfNumber).aawu();
                    coveredLength = offset + length;
                }

                if (oho.Length != coveredLength)
                {
                    valid = false;
                }
            }

            return valid;
        }
        catch (Exception)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), A_0));
        }
    }

    /// <summary>
    /// The plain negation of VerifySignature, so its exceptions for bad names or missing fields
    /// propagate unchanged.
    /// </summary>
    internal bool HasInvalidSignature(string signatureName)
    {
        return !VerifySignature(signatureName);
    }

    /// <summary>
    /// Fields are checked in FieldsWidget order and the first match wins. A field matches either
    /// through its Signature.SignatureName or through the text of an entry in its dictionary.
    /// Fields that are not PdfSignatureFieldWidget are skipped.
    /// </summary>
    private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
    {
        int key = 0;
        PdfSignatureFieldWidget field = null;
        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (field.Signature != null && field.Signature.SignatureName == signatureName)
            {
                return field;
            }

            if (dictionary != null
                && dictionary.jeh(PdfNamedAction.b("", key)) != null
                && (dictionary.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj() == signatureName)
            {
                return field;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true as soon as a signature field's referenced array holds a dictionary whose entry
    /// text equals the expected value. Otherwise it falls back to whether a catalog dictionary
    /// holds a certain entry. A missing catalog dictionary gives false.
    /// </summary>
    internal bool HasSignatures()
    {
        int key = 11;
        PdfFormWidget form = (PdfFormWidget) Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.jes(PdfNamedAction.b("", key)))
            {
                continue;
            }

            PdfArray references = PdfReferenceResolver.aefh(dictionary.jeh(PdfNamedAction.b("", key))) as PdfArray;
            // foreach casts every array element to PdfDictionary, so each element is expected to
            // resolve to a dictionary.
            foreach (PdfDictionary reference in references)
            {
                if (reference.jes(PdfNamedAction.b("", key))
                    && (PdfReferenceResolver.aefh(reference.jeh(PdfNamedAction.b("", key))) as FontNameHelper).ljj() == PdfNamedAction.b("", key))
                {
                    return true;
                }
            }
        }

        PdfDictionary permissions = PdfReferenceResolver.aefh(Catalog.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
        if (permissions == null)
        {
            return false;
        }

        return permissions.jes(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Uses the same matching rule as HasSignatures, but removes the matching field from
    /// FieldsWidget instead of returning. It then removes an entry from the same catalog dictionary
    /// with jet when that entry is present.
    /// </summary>
    internal void RemoveSignatureFields()
    {
        int key = 4;
        PdfFormWidget form = (PdfFormWidget) Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (!dictionary.jes(PdfNamedAction.b("", key)))
            {
                continue;
            }

            PdfArray references = PdfReferenceResolver.aefh(dictionary.jeh(PdfNamedAction.b("", key))) as PdfArray;
            foreach (PdfDictionary reference in references)
            {
                if (reference.jes(PdfNamedAction.b("", key))
                    && (PdfReferenceResolver.aefh(reference.jeh(PdfNamedAction.b("", key))) as FontNameHelper).ljj() == PdfNamedAction.b("", key))
                {
                    form.FieldsWidget.Remove(field);
                }
            }
        }

        PdfDictionary permissions = PdfReferenceResolver.aefh(Catalog.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
        if (permissions.jes(PdfNamedAction.b("", key)))
        {
            permissions.jet(PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Returns null when no signature dictionary matches, when the entry holds PdfNull, or when
    /// reading it throws. Name and form errors from FindSignatureDictionary occur outside the try
    /// block and still propagate.
    /// </summary>
    internal byte[] GetSignatureContents(string signatureName)
    {
        int key = 7;
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature != null)
        {
            try
            {
                IPdfPrimitive contents = signature.jeh(PdfNamedAction.b("", key));
                if (contents is PdfNull)
                {
                    return null;
                }

                return spr5958.ody(signature).__n19581e27de7ced00ff1ce50b();
            }
            catch
            {
                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the raw bytes from ljo of one entry of the signature dictionary. A missing or
    /// wrongly typed entry fails inside the try block and becomes an ArgumentException that names
    /// the signature.
    /// </summary>
    internal byte[] GetSignatureValue(string signatureName)
    {
        int key = 1;
        PdfDictionary signature = FindSignatureDictionary(signatureName);
        if (signature == null)
        {
            return null;
        }

        byte[] value;
        try
        {
            value = (signature.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljo();
        }
        catch
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signatureName));
        }

        return value;
    }

    /// <summary>
    /// Validates the name the same way VerifySignature does, but matches only on the text of the
    /// dictionary entry, not on Signature.SignatureName. The first field whose name matches decides
    /// the result, resolving an indirect entry with ahva. A failed cast there gives null without
    /// searching further.
    /// </summary>
    internal PdfDictionary FindSignatureDictionary(string signatureName)
    {
        int key = 16;
        if (signatureName == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        if (signatureName == "")
        {
            throw new ArgumentException(PdfNamedAction.b("", key));
        }

        PdfFormWidget form = (PdfFormWidget) Form;
        if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
        {
            throw new ApplicationException(PdfNamedAction.b("", key));
        }

        for (int i = 0; i < form.FieldsWidget.Count; i++)
        {
            PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
            if (field == null)
            {
                continue;
            }

            PdfDictionary dictionary = field.Dictionary;
            if (dictionary == null || dictionary.jeh(PdfNamedAction.b("", key)) == null)
            {
                continue;
            }

            if ((dictionary.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj() != signatureName)
            {
                continue;
            }

            if (dictionary.jeh(PdfNamedAction.b("", key)) is PdfReference)
            {
                return (dictionary.jeh(PdfNamedAction.b("", key)) as PdfReference).ahva() as PdfDictionary;
            }

            return dictionary.jeh(PdfNamedAction.b("", key)) as PdfDictionary;
        }

        return null;
    }

    /// <summary>
    /// The array is read as (start, length) pairs, and an odd trailing element is ignored by the
    /// integer division. Every pair must lie inside oho and the running total must not exceed its
    /// length, or InvalidDataException is thrown. Example: [0, 100, 300, 200] on a 600-byte stream
    /// yields a 300-byte buffer holding bytes 0–99 followed by bytes 300–499.
    /// </summary>
    private byte[] ReadByteRange(PdfArray byteRange)
    {
        long streamLength = oho.Length;
        long total = 0;
        for (int i = 0; i < byteRange.akso() / 2; i++)
        {
            int start = (byteRange.aksn(2 * i) as PdfNumber).aawu();
            int length = (byteRange.aksn(2 * i + 1) as PdfNumber).aawu();
            if (start < 0 || length < 0 || (long) start + length > streamLength)
            {
                throw new InvalidDataException();
            }

            total += length;
            if (total > streamLength)
            {
                throw new InvalidDataException();
            }
        }

        byte[] buffer = new byte[total];
        int offset = 0;
        for (int i = 0; i < byteRange.akso() / 2; i++)
        {
            ReadBytes(buffer, (byteRange.aksn(2 * i) as PdfNumber).aawu(), offset, (byteRange.aksn(2 * i + 1) as PdfNumber).aawu());
            offset += (byteRange.aksn(2 * i + 1) as PdfNumber).aawu();
        }

        return buffer;
    }

    /// <summary>
    /// Saves and restores oho.Position around the read, so reading a segment does not move the
    /// stream for other code that uses it.
    /// </summary>
    private int ReadBytes(byte[] buffer, int position, int offset, int count)
    {
        long current = oho.Position;
        oho.Seek(position, SeekOrigin.Begin);
        int read = oho.Read(buffer, offset, count);
        oho.Seek(current, SeekOrigin.Begin);
        return read;
    }

    /// <summary>
    /// Public and unconditional: it replaces any cached collection in ohy with an empty one and
    /// attaches it to the catalog through aktn and aktg().rex.
    /// </summary>
    public PdfAttachmentCollection CreateAttachments()
    {
        ohy = new PdfAttachmentCollection();
        Catalog.aktn();
        Catalog.aktg().rex(ohy);
        return ohy;
    }

    /// <summary>
    /// Always overwrites the catalog entry with a reference to a new empty collection, so any
    /// outline the document already had is no longer referenced from the catalog.
    /// </summary>
    public PdfBookmarkCollection CreateBookmarks()
    {
        int key = 10;
        ohs = new PdfBookmarkCollection();
        Catalog.jep(PdfNamedAction.b("", key), new PdfReference(ohs));
        return ohs;
    }

    /// <summary>
    /// cjv runs before the choice of mode. The incremental conditions match those in SaveToFile,
    /// except that the detected header version must equal FileStructure.Version.
    /// DetectVersion(false) is used here so that this check cannot switch IncrementalUpdate off.
    /// </summary>
    public override void Save(Stream A_0)
    {
        PdfReferenceResolver originalTable = null;
        using (PdfWriter writer = new PdfWriter(A_0))
        {
            cjv();
            bool incremental = Security.Enabled == ohp
                && (!ohp || !Security.Encryptor.amgr())
                && FileStructure.IncrementalUpdate
                && DetectVersion(false) == FileStructure.Version;
            if (incremental)
            {
                // The original bytes are written first, and oig is set before WriteDocument, so
                // the new objects follow the unchanged file.
                CopyOriginalBytes(writer);
                oig = true;
                WriteDocument(writer);
            }
            else
            {
                // For a full rewrite, CrossTable is swapped for a fresh resolver built from the
                // old table's aeff and aefm. The finally block restores the original table even
                // when writing throws, so the document stays usable after the save.
                originalTable = CrossTable;
                this.cjj(new PdfReferenceResolver(originalTable.aeff(), originalTable.aefm()));
                CrossTable.aefh(this);
                try
                {
                    WriteDocument(writer);
                }
                finally
                {
                    this.cjj(originalTable);
                }
            }
        }
    }

    /// <summary>
    /// A form is created only when there is at least one field to add. Each field is passed with
    /// page A_1 to Form.Fields.eso, in list order.
    /// </summary>
    internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
    {
        if (A_2.Count > 0 && Form == null)
        {
            EnsureForm();
        }

        int count = A_2.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = A_2[i];
            Form.Fields.eso(field, A_1);
        }
    }

    /// <summary>
    /// Delegates to Pages.Add, which receives the source document, the page and the array list
    /// unchanged.
    /// </summary>
    internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArray> A_2)
    {
        PdfPageBase page = Pages.Add(A_0, A_1, A_2);
        return page;
    }

    /// <summary>
    /// SyncDocumentInformation usually fills ohv during loading, so the trailer lookup runs only
    /// when it did not. Without a dictionary in the trailer, the base class information is used and
    /// cached.
    /// </summary>
    public override PdfDocumentInformation DocumentInformation
    {
        get
        {
            int key = 9;
            if (ohv != null)
            {
                return ohv;
            }

            PdfDictionary trailer = CrossTable.aefj();
            PdfDictionary info = PdfReferenceResolver.aefh(trailer.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
            if (info == null)
            {
                ohv = base.DocumentInformation;
            }
            else
            {
                ohv = new PdfDocumentInformation(info, Catalog);
            }

            return ohv;
        }
    }

    /// <summary>
    /// Guarantees a form: when Form is null, EnsureForm creates and registers an empty one, and the
    /// second read of Form returns it.
    /// </summary>
    internal override PdfForm GetForm()
    {
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureForm();
        }

        return Form;
    }

    /// <summary>
    /// The finalizer is suppressed only after the release, so a dispose that throws still leaves
    /// the finalizer as a fallback.
    /// </summary>
    public override void Dispose3()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// ohu makes every call after the first a no-op, whether it came from Dispose3, Close or the
    /// finalizer. Page renderers are disposed only on explicit disposal. oho is closed only when
    /// oht was set by the constructor, and it is dropped in every case along with the cached form,
    /// pages and bookmarks.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (ohu)
        {
            return;
        }

        ohu = true;
        if (disposing && Pages.Count > 0)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                PdfPageBase page = Pages[i];
                PdfPageRenderer renderer = page.RenderPage;
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
        }

        if (oht && oho != null)
        {
            oho.Close();
            oho.Dispose();
        }

        oho = null;
        ohq = null;
        MPages = null;
        ohs = null;
    }

    /// <summary>
    /// Clears m_sections, lets the base class close, and then releases this document's own
    /// resources through Dispose3.
    /// </summary>
    public override void Close(bool A_0)
    {
        m_sections = null;
        base.Close(A_0);
        Dispose3();
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares oho, CrossTable and every cached view with
    /// the original. Disposing either one closes the shared stream.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    /// <summary>
    /// Fills a fresh number array in a catalog dictionary, creating the dictionary if it is
    /// missing. For each kid of the pages dictionary it adds the starting page index and then the
    /// primitive of the matching oib entry, or of a new PdfPageNumber when that entry is null. Kids
    /// holding 3 and 2 pages give [0, n0, 3, n1].
    /// </summary>
    internal void RebuildPageTree()
    {
        int key = 5;
        PdfDictionary labels = Catalog.jeh(PdfNamedAction.b("", key)) as PdfDictionary;
        if (labels == null)
        {
            labels = new PdfDictionary();
            Catalog.jeg(PdfNamedAction.b("", key), labels);
        }

        PdfArray numbers = new PdfArray();
        labels.jeg(PdfNamedAction.b("", key), numbers);
        IPdfPrimitive pagesEntry = Catalog.jeh(PdfNamedAction.b("", key));
        PdfDictionary pagesDictionary = CrossTable.aefo(pagesEntry) as PdfDictionary;
        PdfArray kids = pagesDictionary.jeh(PdfNamedAction.b("", key)) as PdfArray;
        int pageIndex = 0;
        for (int i = 0; i < kids.akso(); i++)
        {
            PdfPageNumber pageNumber = oib[i];
            if (pageNumber == null)
            {
                pageNumber = new PdfPageNumber();
            }

            numbers.Add(new PdfNumber(pageIndex));
            PdfReference kidReference = kids.aksn(i) as PdfReference;
            PdfDictionary kid = CrossTable.aefo(kidReference) as PdfDictionary;
            PdfArray kidPages = kid.jeh(PdfNamedAction.b("", key)) as PdfArray;
            pageIndex += kidPages.akso();
            numbers.Add(((IPdfWrapper) pageNumber).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// ohp is set once by InitializeSecurity during loading and records whether the file had an
    /// encryption dictionary that was accepted.
    /// </summary>
    internal override bool IsEncrypted
    {
        get
        {
            return ohp;
        }
    }

    /// <summary>
    /// The stream must be readable and seekable; otherwise an ArgumentException is thrown before
    /// any state changes.
    /// </summary>
    private void LoadDocument(Stream stream)
    {
        int key = 11;
        if (!stream.CanRead)
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }

        if (!stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }

        oho = stream;
        PdfCrossReferenceTable crossReferences = new PdfCrossReferenceTable();
        this.cjj(crossReferences);
        m_sections = new PdfSectionCollection(this);
        PdfReferenceResolver resolver = new PdfReferenceResolver(stream, this);
        // When the resolver's aefe() reports gkx as false, the whole stream is parsed into an
        // object map and handed back with glg before the resolver is installed.
        if (!resolver.aefe().gkx)
        {
            PdfStreamParser parser = new PdfStreamParser(stream, resolver.aefe());
            Dictionary<long, PdfObjectRegistry.ar> objects = parser.gmf();
            resolver.aefe().glg(objects, resolver);
        }

        this.cjj(resolver);
        // Security is initialised before LoadCatalog, so the encryptor handed to CrossTable.aefa
        // is in place when catalog objects are read. LoadFileVersion must follow LoadCatalog,
        // because DetectVersion reads the catalog.
        ohp = InitializeSecurity();
        this.cjj(LoadCatalog());
        SyncDocumentInformation();
        LoadFileVersion();
        LoadMarkInfo();
        if (!Catalog.jes(PdfNamedAction.b("", key)))
        {
            return;
        }

        IPdfPrimitive entry = Catalog.jeh(PdfNamedAction.b("", key));
        // The callback runs only when the catalog entry is a PdfBoolean whose value is true;
        // entries of other types are ignored.
        if (entry is PdfBoolean && (entry as PdfBoolean).yrj())
        {
            OnCatalogFlagSet();
        }
    }

    private void OnCatalogFlagSet()
    {
    }

    /// <summary>
    /// Reads a dictionary from the same aefb() root that LoadCatalog wraps. TaggedPdf changes only
    /// when that dictionary holds the boolean entry, so a missing entry keeps the current default.
    /// </summary>
    private void LoadMarkInfo()
    {
        int key = 15;
        PdfDictionary markInfo = CrossTable.aefb().jeh(PdfNamedAction.b("", key)) as PdfDictionary;
        if (markInfo == null)
        {
            return;
        }

        if (markInfo.jes(PdfNamedAction.b("", key)))
        {
            PdfBoolean marked = markInfo.jeh(PdfNamedAction.b("", key)) as PdfBoolean;
            FileStructure.TaggedPdf = marked.yrj();
        }
    }

    /// <summary>
    /// LoadFile is true only while the version is detected, and DetectVersion(true) may switch
    /// IncrementalUpdate off for one version.
    /// </summary>
    private void LoadFileVersion()
    {
        FileStructure.LoadFile = true;
        FileStructure.Version = DetectVersion(true);
        FileStructure.LoadFile = false;
    }

    /// <summary>
    /// The default is Version1_5. The value from the stream's start is used only when it begins
    /// with the expected prefix. A catalog version entry, resolved when it is indirect, replaces
    /// the header value only when string.Compare puts the header first. The catalog can raise the
    /// result but never lower it, and unrecognised values keep the default.
    /// </summary>
    private PdfVersion DetectVersion(bool updateStructure)
    {
        int key = 3;
        PdfVersion version = PdfVersion.Version1_5;
        PdfFileReader reader = new PdfFileReader(oho);
        reader.abzt(0L);
        string header = reader.abzv();
        string catalogVersion = string.Empty;
        if (Catalog != null && Catalog.jes(PdfNamedAction.b("", key)))
        {
            IPdfPrimitive versionEntry = Catalog.jeh(PdfNamedAction.b("", key));
            if (versionEntry is PdfReference)
            {
                versionEntry = (versionEntry as PdfReference).ahva();
            }

            catalogVersion = PdfNamedAction.b("", key) + (versionEntry as PdfName).aaxg();
        }

        // This return happens before the catalog value is compared, so a stream without the
        // expected start yields Version1_5 whatever the catalog says.
        if (!header.StartsWith(PdfNamedAction.b("", key)))
        {
            return version;
        }

        header = reader.abzv();
        if (header == null)
        {
            return version;
        }

        if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
        {
            header = catalogVersion;
        }

        if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_0;
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_1;
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_2;
            // This branch turns IncrementalUpdate off during loading only. Save calls with false,
            // so the check made during a save leaves the setting alone.
            if (updateStructure)
            {
                FileStructure.IncrementalUpdate = false;
            }
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_3;
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_4;
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_5;
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_6;
        }
        else if (header == PdfNamedAction.b("", key))
        {
            version = PdfVersion.Version1_7;
        }

        return version;
    }

    /// <summary>
    /// The root dictionary from aefb() is wrapped in a PdfObjectTable and linked to it through
    /// PdfObjects.jfi before the entries are checked.
    /// </summary>
    private PdfObjectTable LoadCatalog()
    {
        PdfObjectTable catalog = new PdfObjectTable(this, CrossTable.aefb());
        PdfObjects.jfi(CrossTable.aefb(), catalog);
        PdfDictionary catalogDictionary = catalog;
        if (catalogDictionary != null)
        {
            CheckCatalogEntries(catalogDictionary);
        }

        return catalog;
    }

    /// <summary>
    /// Sets oid through SetDisposed(true) when a catalog entry, stored directly or by reference,
    /// holds certain keys. The second entry is checked only when the first did not already set the
    /// flag.
    /// </summary>
    private void CheckCatalogEntries(PdfDictionary catalog)
    {
        int key = 4;
        if (catalog.jes(PdfNamedAction.b("", key)))
        {
            if (catalog.jeh(PdfNamedAction.b("", key)) is PdfReference)
            {
                PdfReference reference = catalog.jeh(PdfNamedAction.b("", key)) as PdfReference;
                PdfDictionary dictionary = reference.ahva() as PdfDictionary;
                if (dictionary != null && dictionary.jes(PdfNamedAction.b("", key)))
                {
                    SetDisposed(true);
                }
            }
            else if (catalog.jeh(PdfNamedAction.b("", key)) is PdfDictionary)
            {
                PdfDictionary dictionary = catalog.jeh(PdfNamedAction.b("", key)) as PdfDictionary;
                if (dictionary.jes(PdfNamedAction.b("", key)))
                {
                    SetDisposed(true);
                }
                else if (dictionary.jes(PdfNamedAction.b("", key)))
                {
                    SetDisposed(true);
                }
            }
        }

        if (IsDisposed())
        {
            return;
        }

        if (!catalog.jes(PdfNamedAction.b("", key)))
        {
            return;
        }

        if (catalog.jeh(PdfNamedAction.b("", key)) is PdfReference)
        {
            PdfReference reference = catalog.jeh(PdfNamedAction.b("", key)) as PdfReference;
            PdfDictionary dictionary = reference.ahva() as PdfDictionary;
            if (dictionary != null
                && (dictionary.jes(PdfNamedAction.b("", key)) || dictionary.jes(PdfNamedAction.b("", key))))
            {
                SetDisposed(true);
            }
        }
        else if (catalog.jeh(PdfNamedAction.b("", key)) is PdfDictionary)
        {
            PdfDictionary dictionary = catalog.jeh(PdfNamedAction.b("", key)) as PdfDictionary;
            if (dictionary.jes(PdfNamedAction.b("", key)) || dictionary.jes(PdfNamedAction.b("", key)))
            {
                SetDisposed(true);
            }
        }
    }

    /// <summary>
    /// A trailer entry stored directly is wrapped in a new PdfReference and registered through
    /// aefi().jfj. For encrypted documents with XMP metadata, each information entry that exists is
    /// overwritten when the XMP value is non-empty and differs. Dates are written with the format
    /// from PdfNamedAction.b. The resulting dictionary becomes ohv and is linked to its wrapper.
    /// </summary>
    private void SyncDocumentInformation()
    {
        int key = 10;
        PdfDictionary info = null;
        IPdfPrimitive infoEntry = CrossTable.aefj().jeh(PdfNamedAction.b("", key));
        if (infoEntry != null)
        {
            if (infoEntry is PdfReference)
            {
                info = PdfReferenceResolver.aefh(infoEntry) as PdfDictionary;
            }
            else
            {
                PdfReference reference = new PdfReference(infoEntry);
                info = PdfReferenceResolver.aefh(reference) as PdfDictionary;
                if (info != null)
                {
                    CrossTable.aefi().jfj(info);
                }
            }
        }

        if (info != null && ohp && Catalog.aktm() != null)
        {
            XmpMetadata metadata = Catalog.aktm();
            if (info.jes(PdfNamedAction.b("", key))
                && metadata.PDFSchema != null
                && metadata.PDFSchema.ahun() != string.Empty
                && metadata.PDFSchema.ahun() != (info.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj())
            {
                info.jeg(PdfNamedAction.b("", key), new FontNameHelper(metadata.PDFSchema.ahun()));
            }

            if (info.jes(PdfNamedAction.b("", key))
                && metadata.DublinCoreSchema.odo().afxq() != null
                && metadata.DublinCoreSchema.odo().afxq()[0] != string.Empty
                && metadata.DublinCoreSchema.odo().afxq()[0] != (info.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj())
            {
                info.jeg(PdfNamedAction.b("", key), new FontNameHelper(metadata.DublinCoreSchema.odo().afxq()[0]));
            }

            if (info.jes(PdfNamedAction.b("", key))
                && metadata.DublinCoreSchema != null
                && metadata.DublinCoreSchema.odw().akqi() != string.Empty
                && metadata.DublinCoreSchema.odw().akqi() != (info.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj())
            {
                info.jeg(PdfNamedAction.b("", key), new FontNameHelper(metadata.DublinCoreSchema.odw().akqi()));
            }

            if (info.jes(PdfNamedAction.b("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akqb() != string.Empty
                && metadata.BasicSchema.akqb() != (info.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj())
            {
                info.jeg(PdfNamedAction.b("", key), new FontNameHelper(metadata.BasicSchema.akqb()));
            }

            if (info.jes(PdfNamedAction.b("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akqc().ToString() != string.Empty
                && metadata.BasicSchema.akqc().ToString() != (info.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj())
            {
                DateTime creationDate = metadata.BasicSchema.akqc();
                info.jeg(PdfNamedAction.b("", key), new FontNameHelper(creationDate.ToString(PdfNamedAction.b("", key))));
            }

            if (info.jes(PdfNamedAction.b("", key))
                && metadata.BasicSchema != null
                && metadata.BasicSchema.akqe().ToString() != string.Empty
                && metadata.BasicSchema.akqe().ToString() != (info.jeh(PdfNamedAction.b("", key)) as FontNameHelper).ljj())
            {
                DateTime modificationDate = metadata.BasicSchema.akqe();
                info.jeg(PdfNamedAction.b("", key), new FontNameHelper(modificationDate.ToString(PdfNamedAction.b("", key))));
            }
        }

        if (info != null)
        {
            ohv = new PdfDocumentInformation(info, Catalog);
            PdfObjects.jfi(info, ((IPdfWrapper) ohv).__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Without an encryption dictionary this returns false and leaves security untouched. Otherwise
    /// ohn defaults to the empty string, and the trailer must hold an ID array, or
    /// PdfDocumentException is thrown. The first ID element and ohn are passed to amfz, and a false
    /// result throws. On success the encryptor is stored in a new PdfSecurity and handed to
    /// CrossTable.aefa, and true is returned.
    /// </summary>
    private bool InitializeSecurity()
    {
        int key = 15;
        bool encrypted = false;
        PdfDictionary trailer = CrossTable.aefj();
        PdfDictionary encryptDictionary = CrossTable.aefm();
        if (encryptDictionary == null)
        {
            return encrypted;
        }

        if (ohn == null)
        {
            ohn = string.Empty;
        }

        IPdfPrimitive idEntry = trailer.jeh(PdfNamedAction.b("", key));
        if (idEntry == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", key));
        }

        PdfArray ids = idEntry as PdfArray;
        FontNameHelper firstId = ids.aksn(0) as FontNameHelper;
        encrypted = true;
        PdfEncryptor encryptor = new PdfEncryptor();
        if (encryptDictionary != null && encryptDictionary.jes(PdfNamedAction.b("", key)))
        {
            // The optional boolean is passed to amgt before the dictionary overload is called, so
            // it is in place before the dictionary is applied.
            encryptor.amgt((encryptDictionary.jeh(PdfNamedAction.b("", key)) as PdfBoolean).yrj());
        }

        encryptor.amgt(encryptDictionary);
        if (!encryptor.amfz(ohn, firstId))
        {
            throw new PdfDocumentException(PdfNamedAction.b("", key));
        }

        encryptDictionary.jen(false);
        PdfSecurity security = new PdfSecurity();
        security.Encryptor = encryptor;
        this.cjj(security);
        CrossTable.aefa(encryptor);
        return encrypted;
    }

    /// <summary>
    /// Uses the resolved catalog dictionary when its array entry is non-empty. When that array is
    /// empty or the dictionary is missing, fields stays a new empty array, so a second catalog
    /// entry, if present, is resolved and returned instead.
    /// </summary>
    private PdfDictionary GetAcroFormDictionary()
    {
        int key = 7;
        PdfObjectTable catalog = Catalog;
        PdfDictionary form = PdfReferenceResolver.aefh(catalog.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
        PdfArray fields = new PdfArray();
        if (form != null && form.jes(PdfNamedAction.b("", key)))
        {
            fields = form.jeh(PdfNamedAction.b("", key)) as PdfArray;
        }

        if (catalog.jes(PdfNamedAction.b("", key)) && fields.akso() == 0)
        {
            form = PdfReferenceResolver.aefh(catalog.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
        }

        return form;
    }

    /// <summary>
    /// Returns null when the catalog entry is missing or does not resolve to a dictionary, which
    /// makes the Attachments getter create a new collection.
    /// </summary>
    private PdfDictionary GetAttachmentsDictionary()
    {
        int key = 6;
        PdfObjectTable catalog = Catalog;
        PdfDictionary attachments = PdfReferenceResolver.aefh(catalog.jeh(PdfNamedAction.b("", key))) as PdfDictionary;
        return attachments;
    }

    /// <summary>
    /// The writer receives the document first. The page numbering is rebuilt only when PageNumber
    /// was set, CrossTable then writes through aefk, and a PdfCrossTableWriter wrapping the writer
    /// is installed through cjj last.
    /// </summary>
    private void WriteDocument(PdfWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(this);
        if (oic)
        {
            RebuildPageTree();
        }

        CrossTable.aefk(writer);
        PdfCrossTableWriter tableWriter = new PdfCrossTableWriter(writer);
        this.cjj(tableWriter);
    }

    /// <summary>
    /// The whole current stream is buffered and passed to abzl, so the incremental output begins
    /// with the unchanged original file. The int cast limits this to streams shorter than
    /// int.MaxValue bytes.
    /// </summary>
    private void CopyOriginalBytes(PdfWriter writer)
    {
        long length = oho.Length;
        byte[] buffer = new byte[length];
        oho.Position = 0L;
        oho.Read(buffer, 0, (int) length);
        writer.abzl(buffer);
    }

    /// <summary>
    /// Reads the whole stream from position 0 and drops trailing zero bytes. Data ending 0x0A 0x00
    /// 0x00 keeps everything up to the 0x0A. The returned MemoryStream is a private copy left
    /// positioned after its last byte.
    /// </summary>
    private Stream TrimTrailingZeros(Stream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        int last = data.Length - 1;
        while (data[last] == 0)
        {
            last--;
        }

        byte[] trimmed = new byte[last + 1];
        Array.Copy(data, trimmed, last + 1);
        MemoryStream result = new MemoryStream();
        result.Write(trimmed, 0, trimmed.Length);
        return result;
    }
}
