/*
 * Opens a PDF from a file path, a byte array or a readable, seekable stream, and keeps that source
 * stream in evq for later reads. Load builds, in order, the object store, the cross table, the
 * security handler, the catalog, the document information, the header version and the tagged flag.
 * Attachments, form, bookmarks, document information and conformance level are created on first
 * access and cached in fields. Save either copies the source bytes and appends an incremental
 * section, or rewrites the whole document through a temporary cross table. Signature helpers find
 * signature fields by a name entry and read signed byte ranges from evq, and ReleaseResources is
 * guarded by evv so a repeated call returns at once.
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

namespace LanvoDex.Reader
{
    internal partial class PdfDocument : PdfDocumentBase, IDisposable
    {
        /// <summary>
        /// Static lookup from the header version token to a case index 0 to 7 for the switch in
        /// ReadVersion. It is built on the first ReadVersion call and then shared by every
        /// instance.
        /// </summary>
        private static Dictionary<string, int> versionHeaders;

        /// <summary>
        /// Returns ewe. InspectCatalog sets it through ᜂ when the catalog entry it checks holds the
        /// key it looks for.
        /// </summary>
        internal bool ᜎ()
        {

            return this.ewe;
        }

        internal void ᜂ(bool A_0)
        {
            this.ewe = A_0;
        }

        public override PdfPageNumber __n8e460346e8391531988bbcb9()
        {
            return this.ewb;
        }

        /// <summary>
        /// Appends A_0 to ewc, creating ewc on first use, and sets ewd so the next WriteDocument
        /// calls ewj to rebuild the page-label entry. ewj reads ewc by page-tree kid index, so the
        /// order of these calls must follow the order of the kids.
        /// </summary>
        public override void ᜀ(PdfPageNumber A_0)
        {
            if (this.ewc == null)
            {
                this.ewc = new PdfPageNumberCollection();
            }
            this.ewd = true;
            this.ewc.Add(A_0);
        }

        /// <summary>
        /// Returns ewa, the password the password constructors store after loading.
        /// </summary>
        internal string ᜌ()
        {

            return this.ewa;
        }

        internal void ᜁ(string A_0)
        {

            this.ewa = A_0;
        }

        /// <summary>
        /// Built on first call from the catalog's attachment dictionary and registered with the
        /// catalog. If that dictionary is absent the result is null and nothing is cached, so the
        /// lookup runs again on the next call.
        /// </summary>
        public override PdfAttachmentCollection ᜏ()
        {

            if (this.evz == null)
            {
                sprᝋ dictionary = this.GetAttachmentDictionary();
                if (dictionary != null)
                {
                    this.evz = new PdfAttachmentCollection(dictionary, this.CrossTable);
                    this.Catalog.ᜀ(this.evz);
                }
            }
            return this.evz;
        }

        /// <summary>
        /// Normalises evy on read: GrayScale and CMYK pass through, and every other stored value
        /// reads as RGB.
        /// </summary>
        public override PdfColorSpace ᜇ()
        {

            if (this.evy != PdfColorSpace.RGB)
            {
                if (this.evy == PdfColorSpace.GrayScale)
                {
                    return PdfColorSpace.GrayScale;
                }
                if (this.evy == PdfColorSpace.CMYK)
                {
                    return PdfColorSpace.CMYK;
                }
            }
            return PdfColorSpace.RGB;
        }

        /// <summary>
        /// Stores only GrayScale or CMYK as given; any other value is stored as RGB, matching the
        /// getter.
        /// </summary>
        public override void ᜀ(PdfColorSpace A_0)
        {

            if (A_0 != PdfColorSpace.RGB)
            {
                if (A_0 == PdfColorSpace.GrayScale)
                {
                    this.evy = PdfColorSpace.GrayScale;
                    return;
                }
                if (A_0 == PdfColorSpace.CMYK)
                {
                    this.evy = PdfColorSpace.CMYK;
                    return;
                }
            }
            this.evy = PdfColorSpace.RGB;
        }

        /// <summary>
        /// Wraps the catalog's form dictionary in a PdfFormWidget on first call and registers it
        /// with the catalog. Returns null when the catalog has no form dictionary; ᜐ creates one in
        /// that case. Unless the static PdfPageBase.pgc is set, pgy is called on each page that is
        /// a PdfPageWidget once the form exists.
        /// </summary>
        public override PdfForm ᜑ()
        {
            if (this.evs == null)
            {
                sprᝋ dictionary = this.GetFormDictionary();
                if (dictionary != null)
                {
                    this.evs = new PdfFormWidget(dictionary, this.CrossTable);
                    this.Catalog.ᜀ(this.evs);
                    if (!PdfPageBase.pgc)
                    {
                        // The pages are reached through the document that owns the form's cross
                        // table, not through this, and the cast and lookup are repeated on every
                        // iteration.
                        for (int i = 0; i < (this.evs.CrossTable.ᜍ() as PdfDocument).Pages.Count; i++)
                        {
                            if ((this.evs.CrossTable.ᜍ() as PdfDocument).Pages[i] is PdfPageWidget)
                            {
                                ((this.evs.CrossTable.ᜍ() as PdfDocument).Pages[i] as PdfPageWidget).pgy();
                            }
                        }
                    }
                }
            }
            return this.evs;
        }

        /// <summary>
        /// When the catalog has the checked entry, it is resolved through sprᾖ.ᜂ to a dictionary
        /// and wrapped, then ᜇ is called on the collection. Otherwise ᜍ creates an empty collection
        /// and writes it into the catalog, so reading bookmarks on a document without them adds a
        /// catalog entry.
        /// </summary>
        public override PdfBookmarkCollection __n72e339a6c48df2d7f70e5ceb()
        {
            if (this.evt == null)
            {
                if (this.Catalog.ᜆ(PdfNamedAction.b("֯", 18)))
                {
                    sprᝋ rcx = sprᾖ.ᜂ(this.Catalog.ᜈ(PdfNamedAction.b("֯", 18))) as sprᝋ;
                    this.evt = new PdfBookmarkCollection(rcx, this.CrossTable);
                    this.evt.ᜇ();
                }
                else
                {
                    this.evt = this.ᜍ();
                }
            }
            return this.evt;
        }

        /// <summary>
        /// An explicit level other than None is returned by ᜋ as it stands, with no detection.
        /// </summary>
        public override void ᜀ(PdfConformanceLevel A_0)
        {
            this.ewg = A_0;
        }

        /// <summary>
        /// Detection runs while ewg is None. It scans an array in the catalog for dictionaries
        /// whose name entry matches: one match gives Pdf_A1B, and another, together with a matching
        /// entry in the information dictionary, gives Pdf_X1A2001. Elements that are not
        /// dictionaries are skipped. A None result is not cached, so detection runs again on the
        /// next call.
        /// </summary>
        public override PdfConformanceLevel ᜋ()
        {
            if (this.ewg != PdfConformanceLevel.None)
            {
                return this.ewg;
            }
            sprↂ rcx2 = this.Catalog.ᜈ(PdfNamedAction.b("֯", 2)) as sprↂ;
            if (rcx2 != null)
            {
                for (int i = 0; i < rcx2.ᜈ(); i++)
                {
                    sprᝋ intent = rcx2.ᜂ(i) as sprᝋ;
                    if (intent == null)
                    {
                        continue;
                    }
                    ti intentType = intent.ᜈ(PdfNamedAction.b("֯", 2)) as ti;
                    if (intentType.ᜅ() == PdfNamedAction.b("֯", 2))
                    {
                        this.ewg = PdfConformanceLevel.Pdf_A1B;
                        break;
                    }
                    if (intentType.ᜅ() == PdfNamedAction.b("֯", 2) && this.DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("֯", 2)))
                    {
                        sprᨶ entry = this.DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("֯", 2)) as sprᨶ;
                        if (entry.ᜆ() == PdfNamedAction.b("֯", 2))
                        {
                            this.ewg = PdfConformanceLevel.Pdf_X1A2001;
                            break;
                        }
                    }
                }
            }
            // The XMP metadata decides when the catalog has no array or when the array gave
            // Pdf_A1B. If the XMP does not confirm, ewg goes back to None. For example, an array
            // match with no matching XMP node returns None. A Pdf_X1A2001 found from the array
            // skips this block and is kept.
            if (rcx2 == null || this.ewg == PdfConformanceLevel.Pdf_A1B)
            {
                string name = PdfNamedAction.b("֯", 2);
                string value = PdfNamedAction.b("֯", 2);
                XmlElement xmpMetadata = this.DocumentInformation.XmpMetadata.Xmpmeta;
                bool flag = false;
                // Only two levels below the xmpmeta element are searched, and flag carries the
                // inner break out to the outer loop.
                foreach (XmlNode xmlNode in xmpMetadata.ChildNodes)
                {
                    foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
                    {
                        XmlAttribute attribute = xmlNode2.Attributes[name];
                        XmlAttribute attribute2 = xmlNode2.Attributes[value];
                        if (attribute != null && attribute2 != null && attribute.Value == PdfNamedAction.b("֯", 2) && attribute2.Value == PdfNamedAction.b("֯", 2))
                        {
                            this.ewg = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                        // This covers values written as child elements instead of attributes. The
                        // XmlNode string indexer returns the first child element with that name.
                        if (xmlNode2.InnerXml.Contains(PdfNamedAction.b("֯", 2)) && xmlNode2[name].InnerText == PdfNamedAction.b("֯", 2) && xmlNode2[value].InnerText == PdfNamedAction.b("֯", 2))
                        {
                            this.ewg = PdfConformanceLevel.Pdf_A1B;
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
                if (!flag)
                {
                    this.ewg = PdfConformanceLevel.None;
                }
            }
            return this.ewg;
        }

        /// <summary>
        /// Opens the path through OpenFile. evu marks the stream as owned, so ReleaseResources
        /// closes it, and ewf keeps the path so ewh can copy the saved bytes back to the file.
        /// </summary>
        public PdfDocument(string A_0) : this(PdfDocument.OpenFile(A_0))
        {
            this.evu = true;
            this.ewf = A_0;
        }

        /// <summary>
        /// The password reaches the chained Stream constructor, which stores it in evp for
        /// InitializeSecurity. It is also kept in ewa through ᜁ after loading.
        /// </summary>
        public PdfDocument(string A_0, string A_1) : this(PdfDocument.OpenFile(A_0), A_1)
        {
            this.evu = true;
            this.ᜁ(A_1);
            this.ewf = A_0;
        }

        /// <summary>
        /// Chains to the one-argument Stream constructor, so trailing zero bytes are trimmed from
        /// the array's copy before loading.
        /// </summary>
        public PdfDocument(byte[] A_0) : this(PdfDocument.OpenBytes(A_0))
        {
            this.evu = true;
        }

        /// <summary>
        /// Chains to the password Stream constructor, which does not trim trailing zeros.
        /// </summary>
        public PdfDocument(byte[] A_0, string A_1) : this(PdfDocument.OpenBytes(A_0), A_1)
        {
            this.ᜁ(A_1);
            this.evu = true;
        }

        /// <summary>
        /// evx is a scratch stream that ewh saves into first. TrimTrailingZeros copies the input
        /// into a new MemoryStream and disposes the caller's stream, so the caller must not use it
        /// afterwards. evu stays false here, so ReleaseResources does not close evq.
        /// </summary>
        public PdfDocument(Stream A_0)
        {
            this.evx = new MemoryStream();
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("֯", 4));
            }
            Stream A_ = this.TrimTrailingZeros(A_0);
            this.Load(A_);
        }

        /// <summary>
        /// evp must be set before Load, because Load calls InitializeSecurity, which tests the
        /// stream against this password. This path does not trim trailing zeros.
        /// </summary>
        public PdfDocument(Stream A_0, string A_1)
        {
            this.evx = new MemoryStream();
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("֯", 3));
            }
            if (A_1 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("֯", 3));
            }
            this.evp = A_1;
            this.Load(A_0);
        }

        /// <summary>
        /// Passes false so page render objects are left alone; only the owned stream is closed and
        /// the fields are cleared.
        /// </summary>
        ~PdfDocument()
        {
            this.ReleaseResources(false);
        }

        /// <summary>
        /// A read-only file is opened for reading only. Otherwise read/write access with
        /// FileShare.Read is tried first, and an IOException falls back to a read-only stream. On
        /// that fallback ewh later fails its CanWrite check. UnauthorizedAccessException is not an
        /// IOException and propagates.
        /// </summary>
        private static Stream OpenFile(string A_0)
        {
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("֯", 15));
            }
            if (!File.Exists(A_0))
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 15), PdfNamedAction.b("֯", 15));
            }
            FileInfo fileInfo = new FileInfo(A_0);
            bool flag = ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0);
            if (flag)
            {
                return fileInfo.OpenRead();
            }
            FileStream result;
            try
            {
                result = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException)
            {
                result = fileInfo.OpenRead();
            }
            return result;
        }

        /// <summary>
        /// Wraps the caller's array directly; a MemoryStream built this way is writable but cannot
        /// grow.
        /// </summary>
        private static Stream OpenBytes(byte[] A_0)
        {
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("֯", 16));
            }
            return new MemoryStream(A_0);
        }

        /// <summary>
        /// Saves into evx first, then writes into the source stream evq, which must be writable. In
        /// the incremental branch, writer.ᜅ() is passed to writer.ᜁ and WriteDocument appends only
        /// the update. Otherwise writer.ᜁ gets 0 and Save rewrites evq from the start.
        /// </summary>
        public void ewh()
        {
            this.Save(this.evx);
            if (!this.evq.CanWrite)
            {
                throw new PdfException(PdfNamedAction.b("֯", 12));
            }
            sprᮬ writer = new sprᮬ(this.evq);
            try
            {
                if (this.FileStructure.IncrementalUpdate)
                {
                    writer.ᜁ(writer.ᜅ());
                    this.WriteDocument(writer);
                }
                else
                {
                    writer.ᜁ(0L);
                    this.Save(this.evq);
                }
                // Documents built from bytes or a stream have no ewf, so the result stays in evq
                // only.
                if (string.IsNullOrEmpty(this.ewf))
                {
                    return;
                }
                // Rewinds evq and copies its whole length into the file at ewf.
                using (FileStream FileStr = new FileStream(this.ewf, FileMode.Open, FileAccess.Write))
                {
                    int CntLen = (int)this.evq.Length;
                    this.evq.Position = 0L;
                    byte[] DataVal = new byte[CntLen];
                    this.evq.Read(DataVal, 0, CntLen);
                    FileStr.Write(DataVal, 0, CntLen);
                    FileStr.Flush();
                }
            }
            finally
            {
                if (writer != null)
                {
                    ((IDisposable)writer).Dispose();
                }
            }
        }

        /// <summary>
        /// Creates an empty form only when none is cached, stores a reference to it in the catalog
        /// and registers it. Calling it again while evs is set does nothing.
        /// </summary>
        public void ᜐ()
        {
            if (this.evs == null)
            {
                this.evs = new PdfFormWidget(this.CrossTable);
                this.Catalog.ᜁ(PdfNamedAction.b("֯", 12), new sprᤱ(this.evs));
                this.Catalog.ᜀ(this.evs);
            }
        }

        /// <summary>
        /// Finds the first signature field whose name entry equals A_0, resolves its value
        /// dictionary (an indirect reference through ᜅ, or a direct dictionary), reads the bytes
        /// its byte-range array covers from evq, and passes them with that dictionary to hr. A null
        /// or empty name throws before any lookup, and a form with no fields throws
        /// ApplicationException.
        /// </summary>
        internal override bool VerifySignature(string A_0)
        {

            if (A_0 == null)
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 14));
            }
            if (A_0 == "")
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 14));
            }
            PdfFormWidget pdfformWidget = (PdfFormWidget)this.Form;
            if (pdfformWidget != null && (pdfformWidget.FieldsWidget == null || pdfformWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.b("֯", 14));
            }
            PdfSignatureFieldWidget pdfsignatureFieldWidget = this.FindSignatureField(pdfformWidget, A_0);
            if (pdfsignatureFieldWidget == null)
            {
                throw new ApplicationException(string.Format(PdfNamedAction.b("֯", 14), A_0));
            }
            sprᝋ rcx = pdfsignatureFieldWidget.Dictionary;
            try
            {
                sprᝋ signature;
                if (rcx.ᜈ(PdfNamedAction.b("֯", 14)) is sprᤱ)
                {
                    signature = (rcx.ᜈ(PdfNamedAction.b("֯", 14)) as sprᤱ).ᜅ() as sprᝋ;
                }
                else
                {
                    signature = rcx.ᜈ(PdfNamedAction.b("֯", 14)) as sprᝋ;
                }
                sprᝋ signatureDictionary = signature;
                // Two lookups are made for the range array, and the second is used when the first
                // is not an array.
                sprↂ byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("֯", 14)) as sprↂ;
                if (byteRange == null)
                {
                    byteRange = signatureDictionary.ᜈ(PdfNamedAction.b("֯", 14)) as sprↂ;
                }
                byte[] data = this.ReadByteRanges(byteRange);
                // When the field after the match has a name entry that differs from A_0, its byte
                // ranges are read and passed to hr instead, still with the matched field's
                // signature dictionary.
                PdfSignatureFieldWidget nextField = this.FindNextSignatureField(pdfformWidget, A_0);
                sprᝋ nextDictionary = nextField.Dictionary;
                if (nextDictionary != null && nextDictionary.ᜈ(PdfNamedAction.b("֯", 14)) != null && (nextDictionary.ᜈ(PdfNamedAction.b("֯", 14)) as sprᨶ).ᜆ() != A_0)
                {
                    byteRange = nextDictionary.ᜈ(PdfNamedAction.b("֯", 14)) as sprↂ;
                    if (byteRange == null)
                    {
                        byteRange = nextDictionary.ᜈ(PdfNamedAction.b("֯", 14)) as sprↂ;
                    }
                    byte[] array = this.ReadByteRanges(byteRange);
                    return hr.ᜀ(signatureDictionary).ᜀ(array);
                }
                return hr.ᜀ(signatureDictionary).ᜀ(data);
            }
            catch
            {
                throw new ArgumentException(string.Format(PdfNamedAction.b("֯", 14), A_0));
            }
        }

        /// <summary>
        /// Scans in field order and returns the first signature field whose name entry equals A_1.
        /// Non-signature fields and fields without the entry are skipped, and the result is null
        /// when nothing matches.
        /// </summary>
        private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget A_0, string A_1)
        {
            for (int i = 0; i < A_0.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget field = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (field == null)
                {
                    continue;
                }
                sprᝋ dictionary = field.Dictionary;
                if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("֯", 13)) == null)
                {
                    continue;
                }
                if ((dictionary.ᜈ(PdfNamedAction.b("֯", 13)) as sprᨶ).ᜆ() == A_1)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the entry right after the matching signature field, cast to a signature field.
        /// For signature fields [A, B, C]: "A" gives B, and "C" is last, so it gives C itself. With
        /// no match, result holds the cast of the last field examined.
        /// </summary>
        private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget A_0, string A_1)
        {
            PdfSignatureFieldWidget result = null;
            for (int i = 0; i < A_0.FieldsWidget.Count; i++)
            {
                result = A_0.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (result == null)
                {
                    continue;
                }
                sprᝋ dictionary = result.Dictionary;
                if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("֯", 7)) == null)
                {
                    continue;
                }
                if ((dictionary.ᜈ(PdfNamedAction.b("֯", 7)) as sprᨶ).ᜆ() == A_1)
                {
                    if (i != A_0.FieldsWidget.Count - 1)
                    {
                        return A_0.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
                    }
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the same name lookup and value-dictionary resolution as VerifySignature, but
        /// inline, and returns the result of calling ᜄ on what hr gives for that dictionary.
        /// Returns null when no signature field matches, and failures inside become
        /// ArgumentException.
        /// </summary>
        internal byte[] ᜄ(string A_0)
        {

            if (A_0 == null)
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 19));
            }
            if (A_0 == "")
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 19));
            }
            PdfFormWidget pdfformWidget = (PdfFormWidget)this.Form;
            if (pdfformWidget != null && (pdfformWidget.FieldsWidget == null || pdfformWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.b("֯", 19));
            }
            for (int i = 0; i < pdfformWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget pdfsignatureFieldWidget = pdfformWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (pdfsignatureFieldWidget == null)
                {
                    continue;
                }
                sprᝋ dictionary = pdfsignatureFieldWidget.Dictionary;
                if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("֯", 19)) == null)
                {
                    continue;
                }
                if ((dictionary.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ() != A_0)
                {
                    continue;
                }
                try
                {
                    sprᝋ signature;
                    if (dictionary.ᜈ(PdfNamedAction.b("֯", 19)) is sprᤱ)
                    {
                        signature = (dictionary.ᜈ(PdfNamedAction.b("֯", 19)) as sprᤱ).ᜅ() as sprᝋ;
                    }
                    else
                    {
                        signature = dictionary.ᜈ(PdfNamedAction.b("֯", 19)) as sprᝋ;
                    }
                    sprᝋ sprᝋ2 = signature;
                    return hr.ᜀ(sprᝋ2).ᜄ();
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.b("֯", 19), A_0));
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as ᜄ, but returns the bytes (through ᜎ) of a string entry in the matched
        /// signature's value dictionary. Returns null when no field matches.
        /// </summary>
        internal byte[] ᜃ(string A_0)
        {

            if (A_0 == null)
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 15));
            }
            if (A_0 == "")
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 15));
            }
            PdfFormWidget pdfformWidget = (PdfFormWidget)this.Form;
            if (pdfformWidget != null && (pdfformWidget.FieldsWidget == null || pdfformWidget.FieldsWidget.Count == 0))
            {
                throw new ApplicationException(PdfNamedAction.b("֯", 15));
            }
            for (int i = 0; i < pdfformWidget.FieldsWidget.Count; i++)
            {
                PdfSignatureFieldWidget pdfsignatureFieldWidget = pdfformWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
                if (pdfsignatureFieldWidget == null)
                {
                    continue;
                }
                sprᝋ dictionary = pdfsignatureFieldWidget.Dictionary;
                if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b("֯", 15)) == null)
                {
                    continue;
                }
                if ((dictionary.ᜈ(PdfNamedAction.b("֯", 15)) as sprᨶ).ᜆ() != A_0)
                {
                    continue;
                }
                try
                {
                    sprᝋ signature;
                    if (dictionary.ᜈ(PdfNamedAction.b("֯", 15)) is sprᤱ)
                    {
                        signature = (dictionary.ᜈ(PdfNamedAction.b("֯", 15)) as sprᤱ).ᜅ() as sprᝋ;
                    }
                    else
                    {
                        signature = dictionary.ᜈ(PdfNamedAction.b("֯", 15)) as sprᝋ;
                    }
                    sprᝋ sprᝋ2 = signature;
                    return (sprᝋ2.ᜈ(PdfNamedAction.b("֯", 15)) as sprᨶ).ᜎ();
                }
                catch
                {
                    throw new ArgumentException(string.Format(PdfNamedAction.b("֯", 15), A_0));
                }
            }
            return null;
        }

        /// <summary>
        /// Treats the array as offset/length pairs; an odd trailing element is dropped by the
        /// integer division. Every pair must be non-negative and lie inside evq, and the running
        /// total must not exceed the stream length. For example, [0, 100, 200, 50] on a 300-byte
        /// stream passes both checks and allocates 150 bytes.
        /// </summary>
        private byte[] ReadByteRanges(sprↂ A_0)
        {

            long streamLength = this.evq.Length;
            long total = 0L;
            for (int i = 0; i < A_0.ᜈ() / 2; i++)
            {
                int offset = (A_0.ᜂ(2 * i) as sprᜯ).ᜀ();
                int length = (A_0.ᜂ(2 * i + 1) as sprᜯ).ᜀ();
                if (offset < 0 || length < 0 || (long)offset + (long)length > streamLength)
                {
                    throw new ArgumentOutOfRangeException("A_0");
                }
                total += length;
                if (total > streamLength)
                {
                    throw new ArgumentOutOfRangeException("A_0");
                }
            }
            int num = (int)total;
            byte[] array = new byte[num];
            num = 0;
            for (int j = 0; j < A_0.ᜈ() / 2; j++)
            {
                int rangeLength = (A_0.ᜂ(2 * j + 1) as sprᜯ).ᜀ();
                // Keeps each copy inside the buffer sized from the validated total.
                if ((long)num + (long)rangeLength > array.Length)
                {
                    throw new ArgumentOutOfRangeException("A_0");
                }
                this.ReadRange(array, (A_0.ᜂ(2 * j) as sprᜯ).ᜀ(), num, rangeLength);
                num = rangeLength;
            }
            return array;
        }

        /// <summary>
        /// Saves and restores evq's position, so the read does not disturb callers that read the
        /// stream sequentially. Stream.Read may return fewer bytes than requested, and that count
        /// is returned.
        /// </summary>
        private int ReadRange(byte[] A_0, int A_1, int A_2, int A_3)
        {

            long position = this.evq.Position;
            this.evq.Seek((long)A_1, SeekOrigin.Begin);
            int result = this.evq.Read(A_0, A_2, A_3);
            this.evq.Seek(position, SeekOrigin.Begin);
            return result;
        }

        /// <summary>
        /// Discards any cached attachments, calls ᜇ on the catalog, then registers a new empty
        /// collection through the catalog's ᜁ() result.
        /// </summary>
        public PdfAttachmentCollection ewi()
        {

            this.evz = new PdfAttachmentCollection();
            this.Catalog.ᜇ();
            this.Catalog.ᜁ().ᜀ(this.evz);
            return this.evz;
        }

        /// <summary>
        /// Replaces the cached bookmarks with a new empty collection and stores a reference to it
        /// in the catalog.
        /// </summary>
        public PdfBookmarkCollection ᜍ()
        {

            this.evt = new PdfBookmarkCollection();
            this.Catalog.ᜁ(PdfNamedAction.b("֯", 14), new sprᤱ(this.evt));
            return this.evt;
        }

        /// <summary>
        /// Calls ᜡ first. The incremental path needs four things: the security state matches the
        /// load-time state evr, the encryptor's mwi() is false when encrypted, IncrementalUpdate is
        /// set, and the header version equals FileStructure.Version. For example, enabling security
        /// on a file loaded unencrypted makes Enabled differ from evr and forces a full rewrite.
        /// </summary>
        public override void Save(Stream A_0)
        {
            sprᾖ crossTable = null;
            sprᮬ writer = new sprᮬ(A_0);
            try
            {
                this.ᜡ();

                if (this.Security.Enabled == this.evr
                    && (!this.evr || !this.Security.Encryptor.mwi())
                    && this.FileStructure.IncrementalUpdate
                    && this.ReadVersion(false) == this.FileStructure.Version)
                {
                    this.WriteOriginalData(writer);
                    this.WriteDocument(writer);
                }
                else
                {
                    // A temporary cross table built from the current one's ᜉ() and ᜇ() is swapped
                    // in for the write. The finally block restores the original even if writing
                    // throws.
                    crossTable = this.CrossTable;
                    base.ᜀ(new sprᾖ(crossTable.ᜉ(), crossTable.ᜇ()));
                    this.CrossTable.ᜂ(this);
                    try
                    {
                        this.WriteDocument(writer);
                    }
                    finally
                    {
                        base.ᜀ(crossTable);
                    }
                }
            }
            finally
            {
                if (writer != null)
                {
                    ((IDisposable)writer).Dispose();
                }
            }
        }

        /// <summary>
        /// An empty list does nothing, not even create a form. Otherwise a form is created through
        /// ᜐ when missing, and each field is added in list order against page A_1.
        /// </summary>
        internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
        {
            if (A_2.Count > 0)
            {
                if (this.Form == null)
                {
                    this.ᜐ();
                }
                for (int i = 0; i < A_2.Count; i++)
                {
                    PdfField field = A_2[i];
                    this.Form.Fields.ᜀ(field, A_1);
                }
            }
        }

        internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<sprↂ> A_2)
        {
            PdfPageBase result = this.Pages.ᜀ(A_0, A_1, A_2);
            return result;
        }

        /// <summary>
        /// Normally already set by SyncDocumentInformation during Load. Otherwise it resolves an
        /// entry of the trailer and falls back to the base class's information when that entry is
        /// not a dictionary.
        /// </summary>
        public override PdfDocumentInformation __nb90eea43b1018d208bd0d121()
        {
            sprᝋ c;
            if (this.evw == null)
            {
                sprᝋ trailer = this.CrossTable.ᜋ();
                c = sprᾖ.ᜂ(trailer.ᜈ(PdfNamedAction.b("֯", 2))) as sprᝋ;
                if (c == null)
                {
                    this.evw = base.DocumentInformation;
                }
                else
                {
                    this.evw = new PdfDocumentInformation(c, this.Catalog);
                }
            }
            return this.evw;
        }

        /// <summary>
        /// Calls ᜐ when Form is not a PdfFormWidget, null included. ᜐ creates a form only when evs
        /// is null.
        /// </summary>
        internal override PdfForm GetForm()
        {

            PdfFormWidget pdfformWidget = this.Form as PdfFormWidget;
            if (pdfformWidget == null)
            {
                this.ᜐ();
            }

            return this.Form;
        }

        /// <summary>
        /// Disposes page render objects through ReleaseResources(true), then suppresses the
        /// finalizer so cleanup does not run twice.
        /// </summary>
        public override void Dispose()
        {

            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// evv is set before any cleanup, so a second call, or the finalizer after Close, returns
        /// at once. Page render objects are disposed only on the Dispose path, and evq is closed
        /// only when evu marks it as owned. The fields are nulled either way.
        /// </summary>
        private void ReleaseResources(bool A_0)
        {

            if (this.evv)
            {
                return;
            }
            this.evv = true;
            if (A_0)
            {
                if (this.Pages.Count > 0)
                {
                    for (int i = 0; i < this.Pages.Count; i++)
                    {
                        PdfPageBase pdfPageBase = this.Pages[i];
                        pv renderPage = pdfPageBase.RenderPage;
                        if (renderPage != null)
                        {
                            renderPage.Dispose();
                        }
                    }
                }
            }
            if (this.evu && this.evq != null)
            {
                this.evq.Close();
                this.evq.Dispose();
            }
            this.evq = null;
            this.evs = null;
            this.MPages = null;
            this.evt = null;
        }

        /// <summary>
        /// Clears the sections, runs the base close, then disposes, so the instance cannot be used
        /// afterwards. InitializeSecurity calls this on a wrong password.
        /// </summary>
        public override void Close(bool A_0)
        {

            this.m_sections = null;
            base.Close(A_0);
            this.Dispose();
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares evq, the catalog and the cross table, so
        /// disposing one affects the other.
        /// </summary>
        public override object Clone()
        {

            return base.MemberwiseClone();
        }

        /// <summary>
        /// Puts a new array into the catalog's page-label dictionary, creating that dictionary if
        /// needed and replacing any earlier array. It then walks the array of the page-tree root
        /// the catalog points to, appending for each kid a start index and that kid's label from
        /// ewc, or a default label when that slot is null.
        /// </summary>
        internal void ewj()
        {
            sprᝋ pageLabels = this.Catalog.ᜈ(PdfNamedAction.b("֯", 14)) as sprᝋ;
            if (pageLabels == null)
            {
                pageLabels = new sprᝋ();
                this.Catalog.ᜀ(PdfNamedAction.b("֯", 14), pageLabels);
            }

            sprↂ BuffRef = new sprↂ();
            pageLabels.ᜀ(PdfNamedAction.b("֯", 14), BuffRef);
            dg CatalogPagesRef = this.Catalog.ᜈ(PdfNamedAction.b("֯", 14));
            sprᝋ sbDict = this.CrossTable.ᜄ(CatalogPagesRef) as sprᝋ;
            sprↂ KidsArr = sbDict.ᜈ(PdfNamedAction.b("֯", 14)) as sprↂ;
            int ValPgCnt = 0;

            for (int a = 0; a < KidsArr.ᜈ(); a++)
            {
                PdfPageNumber ValPgNm = this.ewc[a];
                if (ValPgNm == null)
                {
                    ValPgNm = new PdfPageNumber();
                }
                BuffRef.ᜃ(new sprᜯ(ValPgCnt));
                sprᤱ PageRefer = KidsArr.ᜂ(a) as sprᤱ;
                sprᝋ DictVal = this.CrossTable.ᜄ(PageRefer) as sprᝋ;
                sprↂ DicsVal2 = DictVal.ᜈ(PdfNamedAction.b("֯", 14)) as sprↂ;
                // The start index grows by the element count of an array entry in each kid. For
                // example, kids with 3 and 2 entries give [0, label0, 3, label1].
                ValPgCnt = ValPgCnt + DicsVal2.ᜈ();
                BuffRef.ᜃ(((sprᶱ)ValPgNm).ᜀ());
            }
        }

        /// <summary>
        /// Returns evr, which InitializeSecurity set to true when the file had an encryption
        /// dictionary.
        /// </summary>
        internal override bool __n9ba8e90e2376b82eff7294a5()
        {
            return this.evr;
        }

        /// <summary>
        /// The stream must be readable and seekable, because the cross table and ReadVersion seek
        /// in it. Security is initialised before the catalog is created, so the encryptor is
        /// installed on the cross table before any catalog object is read through it. Document
        /// information needs the catalog for its XMP check.
        /// </summary>
        private void Load(Stream A_0)
        {

            if (!A_0.CanRead)
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 13), PdfNamedAction.b("֯", 13));
            }
            if (!A_0.CanSeek)
            {
                throw new ArgumentException(PdfNamedAction.b("֯", 13), PdfNamedAction.b("֯", 13));
            }
            this.evq = A_0;
            sprᬙ objects = new sprᬙ();
            base.ᜀ(objects);
            this.m_sections = new PdfSectionCollection(this);
            sprᾖ crossTable = new sprᾖ(A_0);
            crossTable.ᜂ(this);
            base.ᜀ(crossTable);
            this.evr = this.InitializeSecurity();
            base.ᜀ(this.CreateCatalog());
            this.SyncDocumentInformation();
            this.ReadFileVersion();
            this.ReadTaggedFlag();
        }

        /// <summary>
        /// Reads a dictionary entry from the object the cross table returns through ᜊ() (the one
        /// CreateCatalog wraps) and copies a boolean from it into TaggedPdf when present.
        /// </summary>
        private void ReadTaggedFlag()
        {
            sprᝋ dictionary = this.CrossTable.ᜊ().ᜈ(PdfNamedAction.b("֯", 8)) as sprᝋ;
            if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("֯", 8)))
            {
                sprᱏ marked = dictionary.ᜈ(PdfNamedAction.b("֯", 8)) as sprᱏ;
                this.FileStructure.TaggedPdf = marked.ᜃ();
            }
        }

        /// <summary>
        /// Passes true, so a header that maps to case 2 also turns off IncrementalUpdate.
        /// </summary>
        private void ReadFileVersion()
        {
            this.FileStructure.Version = this.ReadVersion(true);
        }

        /// <summary>
        /// Moves a reader on evq to offset 0, reads a token and requires the expected prefix, then
        /// reads the next token and looks it up in versionHeaders. A missing prefix, a missing
        /// token or an unknown token all give Version1_5.
        /// </summary>
        private PdfVersion ReadVersion(bool A_0)
        {
            PdfVersion result = PdfVersion.Version1_5;
            sprᮖ reader = new sprᮖ(this.evq);
            reader.ᜀ(0L);
            string text = reader.ᜂ();
            if (!text.StartsWith(PdfNamedAction.b("֯", 17)))
            {
                return result;
            }
            text = reader.ᜂ();
            if (text == null)
            {
                return result;
            }
            if (PdfDocument.versionHeaders == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                dictionary.Add(PdfNamedAction.b("֯", 17), 0);
                dictionary.Add(PdfNamedAction.b("֯", 17), 1);
                dictionary.Add(PdfNamedAction.b("֯", 17), 2);
                dictionary.Add(PdfNamedAction.b("֯", 17), 3);
                dictionary.Add(PdfNamedAction.b("֯", 17), 4);
                dictionary.Add(PdfNamedAction.b("֯", 17), 5);
                dictionary.Add(PdfNamedAction.b("֯", 17), 6);
                dictionary.Add(PdfNamedAction.b("֯", 17), 7);
                PdfDocument.versionHeaders = dictionary;
            }
            int num;
            if (PdfDocument.versionHeaders.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        result = PdfVersion.Version1_0;
                        break;
                    case 1:
                        result = PdfVersion.Version1_1;
                        break;
                    case 2:
                        result = PdfVersion.Version1_2;
                        // Only the load-time call (A_0 true) disables incremental update for a
                        // case-2 header.
                        if (A_0)
                        {
                            this.FileStructure.IncrementalUpdate = false;
                        }
                        break;
                    case 3:
                        result = PdfVersion.Version1_3;
                        break;
                    case 4:
                        result = PdfVersion.Version1_4;
                        break;
                    case 5:
                        result = PdfVersion.Version1_5;
                        break;
                    case 6:
                        result = PdfVersion.Version1_6;
                        break;
                    case 7:
                        result = PdfVersion.Version1_7;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the root dictionary from ᜊ() in the catalog type, records the mapping in
        /// PdfObjects, then lets InspectCatalog set ewe.
        /// </summary>
        private sprₒ CreateCatalog()
        {

            sprₒ catalog = new sprₒ(this, this.CrossTable.ᜊ());
            PdfObjects.ᜀ(this.CrossTable.ᜊ(), catalog);
            this.InspectCatalog(catalog);

            return catalog;
        }

        /// <summary>
        /// Returns when the entry is absent. The entry may be an indirect reference (resolved
        /// through ᜅ) or a direct dictionary, and ewe is set through ᜂ when the resolved dictionary
        /// holds the checked key.
        /// </summary>
        private void InspectCatalog(sprᝋ A_0)
        {

            if (!A_0.ᜆ(PdfNamedAction.b("֯", 9)))
            {
                return;
            }
            if (A_0.ᜈ(PdfNamedAction.b("֯", 9)) is sprᤱ)
            {
                sprᤱ reference = A_0.ᜈ(PdfNamedAction.b("֯", 9)) as sprᤱ;
                sprᝋ target = reference.ᜅ() as sprᝋ;
                if (target != null && target.ᜆ(PdfNamedAction.b("֯", 9)))
                {
                    this.ᜂ(true);
                    return;
                }
                if (target != null && target.ᜆ(PdfNamedAction.b("֯", 9)))
                {
                    this.ᜂ(true);
                }
            }
            else if (A_0.ᜈ(PdfNamedAction.b("֯", 9)) is sprᝋ)
            {
                sprᝋ dictionary = A_0.ᜈ(PdfNamedAction.b("֯", 9)) as sprᝋ;
                if (dictionary.ᜆ(PdfNamedAction.b("֯", 9)))
                {
                    this.ᜂ(true);
                    return;
                }
                if (dictionary.ᜆ(PdfNamedAction.b("֯", 9)))
                {
                    this.ᜂ(true);
                }
            }
        }

        /// <summary>
        /// Resolves the trailer's information entry; a direct value is first wrapped in a new
        /// reference so both forms go through sprᾖ.ᜂ. When the entry is absent, evw stays unset and
        /// the getter falls back.
        /// </summary>
        private void SyncDocumentInformation()
        {
            sprᝋ information = null;
            dg v = this.CrossTable.ᜋ().ᜈ(PdfNamedAction.b("֯", 19));
            if (v != null)
            {
                if (v is sprᤱ)
                {
                    information = sprᾖ.ᜂ(v) as sprᝋ;
                }
                else
                {
                    sprᤱ objSpr = new sprᤱ(v);
                    information = sprᾖ.ᜂ(objSpr) as sprᝋ;
                }
            }
            if (information == null)
            {
                return;
            }
            // Only for encrypted files with catalog XMP, each information entry that already
            // exists is overwritten by a non-empty XMP value that differs from it. Keys are never
            // added.
            if (this.evr && this.Catalog.ᜉ() != null)
            {
                XmpMetadata xmpMetadata = this.Catalog.ᜉ();
                if (information.ᜆ(PdfNamedAction.b("֯", 19)) && xmpMetadata.PDFSchema != null
                    && xmpMetadata.PDFSchema.ᜅ() != string.Empty
                    && xmpMetadata.PDFSchema.ᜅ() != (information.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ())
                {
                    information.ᜀ(PdfNamedAction.b("֯", 19), new sprᨶ(xmpMetadata.PDFSchema.ᜅ()));
                }
                // Uses the first element of a list from the Dublin Core schema.
                if (information.ᜆ(PdfNamedAction.b("֯", 19)) && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ() != null
                    && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
                    && xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (information.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ())
                {
                    information.ᜀ(PdfNamedAction.b("֯", 19), new sprᨶ(xmpMetadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
                }
                if (information.ᜆ(PdfNamedAction.b("֯", 19)) && xmpMetadata.DublinCoreSchema != null
                    && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
                    && xmpMetadata.DublinCoreSchema.ᜂ().ᜀ() != (information.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ())
                {
                    information.ᜀ(PdfNamedAction.b("֯", 19), new sprᨶ(xmpMetadata.DublinCoreSchema.ᜂ().ᜀ()));
                }
                if (information.ᜆ(PdfNamedAction.b("֯", 19)) && xmpMetadata.BasicSchema != null
                    && xmpMetadata.BasicSchema.ᜌ() != string.Empty
                    && xmpMetadata.BasicSchema.ᜌ() != (information.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ())
                {
                    information.ᜀ(PdfNamedAction.b("֯", 19), new sprᨶ(xmpMetadata.BasicSchema.ᜌ()));
                }
                if (information.ᜆ(PdfNamedAction.b("֯", 19)) && xmpMetadata.BasicSchema != null
                    && xmpMetadata.BasicSchema.ᜅ().ToString() != string.Empty
                    && xmpMetadata.BasicSchema.ᜅ().ToString() != (information.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ())
                {
                    string modifyDateKey = PdfNamedAction.b("֯", 19);
                    DateTime modifyDate = xmpMetadata.BasicSchema.ᜅ();
                    // Dates are written as strings formatted with the given format, not as
                    // DateTime objects.
                    information.ᜀ(modifyDateKey, new sprᨶ(modifyDate.ToString(PdfNamedAction.b("֯", 19))));
                }
                if (information.ᜆ(PdfNamedAction.b("֯", 19)) && xmpMetadata.BasicSchema != null
                    && xmpMetadata.BasicSchema.ᜋ().ToString() != string.Empty
                    && xmpMetadata.BasicSchema.ᜋ().ToString() != (information.ᜈ(PdfNamedAction.b("֯", 19)) as sprᨶ).ᜆ())
                {
                    string totalDateFormatStr = PdfNamedAction.b("֯", 19);
                    DateTime basicSchemaTime = xmpMetadata.BasicSchema.ᜋ();
                    information.ᜀ(totalDateFormatStr, new sprᨶ(basicSchemaTime.ToString(PdfNamedAction.b("֯", 19))));
                }
            }
            // The new information object replaces the trailer dictionary, and PdfObjects maps the
            // old dictionary to its element.
            this.evw = new PdfDocumentInformation(information, this.Catalog);
            PdfObjects.ᜀ(information, ((sprᶱ)this.evw).ᜀ());
        }

        /// <summary>
        /// Without an encryption dictionary, returns false and installs no security. Otherwise a
        /// null password becomes empty, so the constructors without a password try the empty one.
        /// The trailer must have the checked entry, whose first array element is passed with the
        /// password to encryptor.ᜀ.
        /// </summary>
        private bool InitializeSecurity()
        {

            bool flag = false;
            sprᝋ trailer = this.CrossTable.ᜋ();
            sprᝋ encrypt = this.CrossTable.ᜇ();
            if (encrypt == null)
            {
                return flag;
            }
            if (this.evp == null)
            {
                this.evp = string.Empty;
            }
            dg id = trailer.ᜈ(PdfNamedAction.b("֯", 3));
            if (id == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("֯", 3));
            }
            sprↂ idArray = id as sprↂ;
            sprᨶ v = idArray.ᜂ(0) as sprᨶ;
            flag = true;
            aeb encryptor = new aeb();
            // An optional boolean entry is passed to the encryptor before the dictionary itself.
            if (encrypt.ᜆ(PdfNamedAction.b("֯", 3)))
            {
                encryptor.ᜁ((encrypt.ᜈ(PdfNamedAction.b("֯", 3)) as sprᱏ).ᜃ());
            }
            encryptor.ᜁ(encrypt);
            // A rejected password closes the document through Close(true) before throwing.
            if (!encryptor.ᜀ(this.evp, v))
            {
                this.Close(true);
                throw new PdfDocumentException(PdfNamedAction.b("֯", 3));
            }
            // On success, the encryptor goes into the security object and the cross table, and
            // true is stored in evr.
            encrypt.ᜃ(false);
            PdfSecurity pdfSecurity = new PdfSecurity();
            pdfSecurity.Encryptor = encryptor;
            base.ᜀ(pdfSecurity);
            this.CrossTable.ᜀ(encryptor);
            return flag;
        }

        /// <summary>
        /// Resolves a catalog entry through sprᾖ.ᜂ; returns null when the entry is absent or not a
        /// dictionary.
        /// </summary>
        private sprᝋ GetFormDictionary()
        {
            sprₒ catalog = this.Catalog;
            return sprᾖ.ᜂ(catalog.ᜈ(PdfNamedAction.b("֯", 3))) as sprᝋ;
        }

        private sprᝋ GetAttachmentDictionary()
        {
            sprₒ catalog = this.Catalog;
            return sprᾖ.ᜂ(catalog.ᜈ(PdfNamedAction.b("֯", 17))) as sprᝋ;
        }

        /// <summary>
        /// Hands the document to the writer, rebuilds page labels when ewd is set (ewd is not
        /// cleared here, so every later save rebuilds them), then has the cross table write through
        /// the writer.
        /// </summary>
        private void WriteDocument(sprᮬ A_0)
        {
            A_0.ᜀ(this);
            if (this.ewd)
            {

                this.ewj();
            }
            this.CrossTable.ᜅ(A_0);
            rx A_ = new rx(A_0);
            base.ᜀ(A_);
        }

        /// <summary>
        /// Copies the whole source stream, held in memory at once, into the writer, so the
        /// incremental section follows the unchanged original bytes.
        /// </summary>
        private void WriteOriginalData(sprᮬ A_0)
        {
            long length = this.evq.Length;
            byte[] array = new byte[length];
            this.evq.Position = 0L;
            this.evq.Read(array, 0, (int)length);
            A_0.ᜀ(array);
        }

        /// <summary>
        /// Reads the whole stream, walks back from the last byte over zeros and copies the rest
        /// into a new MemoryStream. For example, a stream ending in 'F', 0, 0, 0 is cut to end at
        /// 'F'. The input is disposed, and the returned stream's position is left at its end after
        /// Write.
        /// </summary>
        private Stream TrimTrailingZeros(Stream A_0)
        {
            byte[] array = new byte[A_0.Length];
            A_0.Position = 0L;
            A_0.Read(array, 0, array.Length);
            int num = array.Length - 1;
            while (array[num] == 0)
            {
                num--;
            }
            byte[] array2 = new byte[num + 1];
            Array.Copy(array, array2, num + 1);
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(array2, 0, array2.Length);
            A_0.Dispose();
            return memoryStream;
        }
    }
}
