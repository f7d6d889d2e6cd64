/*
 * Loads an existing PDF from a file path, byte array or stream and exposes lazily built views of
 * its form, attachments, bookmarks, document information and conformance level. Every constructor
 * passes its input through GetInternalStream, which copies it into a new MemoryStream, and Load
 * then reads everything from that copy in a fixed order: cross-reference table (rebuilt by
 * scanning when invalid), encryption and password, catalog, document information, file version and
 * tagged state. Save either appends an incremental update after the original bytes or writes the
 * whole document with a fresh cross table. The signature helpers find signature fields through
 * Form and read signed byte ranges from sourceStream. Dispose releases page content writers and,
 * when toClose is set, the in-memory copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class ObfuscatedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by DetectKeepOpen while the catalog is read; nothing in this class sets it back
	/// to false.
	/// </summary>
	internal bool KeepOpen
	{
		get
		{
			return keepOpen;
		}
		set
		{
			keepOpen = value;
		}
	}

	/// <summary>
	/// The getter and setter use different storage: setting appends the value to indexParser
	/// (created on first use) and flags saveIndex so SaveDocument calls BuildPageTree, while the
	/// getter returns the separate pageNumber field, which the setter leaves unchanged.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			if (indexParser == null)
			{
				indexParser = new PdfPageNumberCollection();
			}
			saveIndex = true;
			indexParser.Add(value);
		} 
	}

	internal string FilePath
	{
		get
		{
			return filePath;
		}
		set
		{
			filePath = value;
		}
	}

	/// <summary>
	/// Built on first access; later reads return the cached collection. With no Names dictionary in
	/// the catalog, CreateAttachments makes an empty collection and registers it as embedded files;
	/// otherwise the existing dictionary is wrapped and applied to the catalog.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
            if (m_attachments == null)
            {
                PdfDictionary attachmentDictionary = GetAttachmentDictionary();
                if (attachmentDictionary == null)
                {
                    CreateAttachments();
                }
                else
                {
                    m_attachments = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
                    Catalog.ApplyAttachments(m_attachments);
                }
            }
            return m_attachments;
		}
	}

	/// <summary>
	/// Any value other than CMYK or GrayScale is stored as RGB, and the getter maps anything else
	/// to RGB as well, so reading yields one of those three.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
				return m_colorSpace;
            else
                return PdfColorSpace.RGB;
		}
		set
		{
            if (value == PdfColorSpace.CMYK)
                m_colorSpace = PdfColorSpace.CMYK;
            else if (value == PdfColorSpace.GrayScale)
                m_colorSpace = PdfColorSpace.GrayScale;
            else
                m_colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Plain flag kept apart from isSecured; Form reads it to decide whether to create an empty
	/// form when the catalog has none.
	/// </summary>
	public bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
		set
		{
			isEncrypted = value;
		}
	}

	/// <summary>
	/// Built on first access and cached. An existing form dictionary is wrapped and applied to the
	/// catalog; when there is none but IsEncrypted is set, an empty form is created and stored
	/// under AcroForm; when both fail, ImportFields gathers fields from page annotations. The
	/// result can still be null when no annotation yields a field.
	/// </summary>
	public override PdfForm Form
	{
         get
         {
             if (m_newdocformWidget == null)
             {
                 PdfDictionary formDictionary = GetFormDictionary();
                 if (formDictionary != null)
                 {
                     m_newdocformWidget = new PdfFormWidget(formDictionary, CrossTable);
                     Catalog.ApplyFormWidget(m_newdocformWidget);
                     // Annotations are refreshed after the form is applied to the catalog, so each
                     // page's widgets are rebuilt against the new form; pages that are not
                     // PdfPageWidget are skipped.
                     if (!PdfPageBase.IgnoreAnnotations)
                     {
                         for (int i = 0; i < (m_newdocformWidget.CrossTable.Document as ObfuscatedPdfDocument).Pages.Count; i++)
                         {
                             PdfPageWidget page = (m_newdocformWidget.CrossTable.Document as ObfuscatedPdfDocument).Pages[i] as PdfPageWidget;
                             if (page != null)
                             {
                                 page.RefreshAnnotations();
                             }
                         }
                     }
                 }
                 else if (IsEncrypted)
                 {
                     m_newdocformWidget = new PdfFormWidget(CrossTable);
                     Catalog.SetProperty("AcroForm", new PdfReferenceHolder(m_newdocformWidget));
                     Catalog.ApplyFormWidget(m_newdocformWidget);
                 }
                 // fieldsImported is set before the scan, so a document with no fields scans its
                 // pages at most once however often Form is read.
                 if (m_newdocformWidget == null && !fieldsImported)
                 {
                     fieldsImported = true;
                     ImportFields();
                 }
             }
             return m_newdocformWidget;
         }
	}

	/// <summary>
	/// Collects the fields of the page annotations into the form.
	/// </summary>
	private void ImportFields()
	{
		// fieldFactory only turns annotation dictionaries into field objects. The real form is
		// created lazily when the first annotation yields a field, so a document without field
		// annotations keeps m_newdocformWidget null.
		PdfFormWidget fieldFactory = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.IgnoreAnnotations)
		{
			// When annotations are ignored, no fields are imported and the form stays null.
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			if (page == null)
			{
				continue;
			}
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = fieldFactory.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (m_newdocformWidget == null)
				{
					m_newdocformWidget = new PdfFormWidget(CrossTable);
					Catalog.ApplyFormWidget(m_newdocformWidget);
				}
				// The annotation dictionary and its field object are added together so
				// TerminalFields and FieldsWidget stay in step, entry for entry.
				m_newdocformWidget.TerminalFields.Add(annotation);
				m_newdocformWidget.FieldsWidget.Add(field);
			}
		}
	}

	/// <summary>
	/// Built on first access: an Outlines entry is dereferenced and its navigation tree built;
	/// without one, CreateBookmarks registers a new empty outline in the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
            if (bookmarkCollection == null)
            {
                if (Catalog.ContainsKey("Outlines"))
                {
					PdfDictionary outlines = PdfCrossTable.Dereference(Catalog["Outlines"]) as PdfDictionary;
                    bookmarkCollection = new PdfBookmarkCollection(outlines, CrossTable);
                    bookmarkCollection.BuildNavigationTree();
                }
                else
                {
                    bookmarkCollection = CreateBookmarks();
                }
            }
            return bookmarkCollection;
		}
	}

	/// <summary>
	/// Created on first access with this document and reused afterwards.
	/// </summary>
	internal PdfXmpHelper XmpHelper
	{
		get
		{
			if (xmpHelper == null)
			{
				xmpHelper = new PdfXmpHelper(this);
			}
			return xmpHelper;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		set
		{
			// A level set here is returned as is, because the getter only runs detection while the
			// stored value is None.
			m_synchro = value;
		}
		get
		{
            if (m_synchro == PdfConformanceLevel.None)
            {
                // First pass: each dictionary in a catalog array is checked, non-dictionaries are
                // skipped, and the first whose subtype (together with a document information entry
                // for the second case) matches sets Pdf_A1B or Pdf_X1A2001 and ends the loop.
                PdfArray outputIntents = Catalog[""] as PdfArray;
                if (outputIntents != null)
                {
                    for (int i = 0; i < outputIntents.Count; i++)
                    {
                        PdfDictionary outputIntent = outputIntents[i] as PdfDictionary;
                        if (outputIntent == null)
                        {
                            continue;
                        }
                        PdfName subtype = outputIntent[""] as PdfName;
                        if (subtype.Value == "")
                        {
                            m_synchro = PdfConformanceLevel.Pdf_A1B;
                            break;
                        }
                        if (subtype.Value == "" && DocumentInformation.Dictionary.ContainsKey(""))
                        {
                            PdfString version = DocumentInformation.Dictionary[""] as PdfString;
                            if (version.Value == "")
                            {
                                m_synchro = PdfConformanceLevel.Pdf_X1A2001;
                                break;
                            }
                        }
                    }
                }
                // Second pass over the XMP metadata runs when the array is missing or the first
                // pass gave Pdf_A1B. It walks two levels of children under the xmpmeta element and
                // compares either a pair of attributes or a pair of child elements.
                if (outputIntents == null || m_synchro == PdfConformanceLevel.Pdf_A1B)
                {
                    string name = "";
                    string name1 = "";
                    XmlElement documentElement = DocumentInformation.XmpMetadata.Xmpmeta;
                    bool temp_canFind = false;

                    IEnumerator ie = documentElement.ChildNodes.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        XmlNode childNode = (XmlNode)ie.Current;
                        foreach (XmlNode node1 in childNode.ChildNodes)
                        {
                            XmlAttribute attribute = node1.Attributes[name];
                            XmlAttribute attribute2 = node1.Attributes[name1];
                            if (attribute != null && attribute2 != null && attribute.Value == "" && attribute2.Value == "")
                            {
                                m_synchro = PdfConformanceLevel.Pdf_A1B;
                                temp_canFind = true;
                                break;
                            }
                            if (node1.InnerXml.Contains(""))
                            {
                                if (node1[name] != null && node1[name].InnerText == "" && node1[name1] != null && node1[name1].InnerText == "")
                                {
                                    m_synchro = PdfConformanceLevel.Pdf_A1B;
                                    temp_canFind = true;
                                    break;
                                }
                                else if (node1[name] != null && node1[name].InnerText == "" && node1[name1] != null && node1[name1].InnerText == "")
                                {
                                    m_synchro = PdfConformanceLevel.Pdf_A1A;
                                    temp_canFind = true;
                                    break;
                                }
                            }
                        }
                        // The inner break leaves only the child loop, so the flag also ends the
                        // outer walk after the first match.
                        if (temp_canFind)
                            break;
                    }

                    // No XMP match resets the level to None, which also drops a Pdf_A1B found by
                    // the first pass.
                    if (!temp_canFind)
                        m_synchro = PdfConformanceLevel.None;
                }
            }
            return m_synchro;
		}
	}

    /// <summary>
    /// OpenFile's stream is passed with closeStream true, so it is disposed once copied; toClose
    /// makes Dispose close the in-memory copy.
    /// </summary>
    public ObfuscatedPdfDocument(string name)
        : this(OpenFile(name), true)
	{
        toClose = true;
        fileName = name;
	}

	/// <summary>
	/// Same as the path constructor, with the password handed on for CheckEncryption during Load.
	/// </summary>
	public ObfuscatedPdfDocument(string name, string password)
        : this(OpenFile(name), password, true)
	{
        toClose = true;
		FilePath = password;
		fileName = name;
	}

	/// <summary>
	/// Initialize document using bytes
	/// </summary>
	/// <param name="bytes">data</param>
    public ObfuscatedPdfDocument(byte[] bytes)
        : this(StreamType(bytes), true)
	{
		this.toClose = true;
	}

    /// <summary>
    /// Chains to the public stream-and-password constructor, so a null password is rejected with
    /// ArgumentNullException.
    /// </summary>
    public ObfuscatedPdfDocument(byte[] bytes, string password)
        : this(StreamType(bytes), password)
	{
        FilePath = password;
        this.toClose = true;
	}

	/// <summary>
	/// Initialize document using stream.
	/// </summary>
	/// <param name="stream">stream with PDF data</param>
	/// <param name="closeStream">if set to <c>true</c> [close stream].</param>
	internal ObfuscatedPdfDocument(Stream stream, bool closeStream)
	{
        data = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream internalStream = GetInternalStream(stream);
        if (closeStream)
        {
			// The caller's stream can be disposed here because Load works only on the copy from
			// GetInternalStream.
			stream.Dispose();
		}
		Load(internalStream);
	}

	/// <summary>
	/// Initialize document using stream.
	/// </summary>
	/// <param name="stream">stream with data</param>
	/// <param name="password">password of the document</param>
	/// <param name="closeStream">if set to <c>true</c> [close stream].</param>
	internal ObfuscatedPdfDocument(Stream stream, string password, bool closeStream)
	{
        data = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream internalStream = GetInternalStream(stream);
        if (closeStream)
        {
			stream.Dispose();
		}
		// The password must be stored before Load, since CheckEncryption reads it during loading.
		this.password = password;
		Load(internalStream);
	}

	/// <summary>
	/// Initialize document using stream
	/// </summary>
	/// <param name="stream">stream with data</param>
	public ObfuscatedPdfDocument(Stream stream)
	{
        data = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Stream internalStream = GetInternalStream(stream);
        Load(internalStream);
        toClose = true;
	}

    /// <summary>
	/// Initialize document using stream
	/// </summary>
	/// <param name="stream">stream with data</param>
	public ObfuscatedPdfDocument(Stream stream, string password)
    {
        data = new MemoryStream();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // A null password is refused here, while the internal constructor lets CheckEncryption
        // turn null into string.Empty.
        if (password == null)
        {
            throw new ArgumentNullException("password");
        }
        this.password = password;
        Stream internalStream = GetInternalStream(stream);
        Load(internalStream);
    }

    /// <summary>
    /// Passes false so the finalizer skips the page content writers and only handles the source
    /// stream and cached references.
    /// </summary>
    ~ObfuscatedPdfDocument()
    {
        Dispose(false);
	}

	/// <summary>
	/// Opens a file for reading; a missing path raises ArgumentException with the path as both
	/// message and parameter name. The chained constructor disposes the returned stream after
	/// copying it.
	/// </summary>
	private static Stream OpenFile(string file)
	{
        if (file == null)
		{
            throw new ArgumentNullException("file");
		}
        Stream result = null;

        if (!File.Exists(file))
        {
            throw new ArgumentException(file, file);
        }

        FileInfo fi = new FileInfo(file);

        bool IsReadonly=(fi.Attributes & FileAttributes.ReadOnly) != 0;

        if (IsReadonly)
        {
            result = fi.OpenRead();
        }
        else
        {
            // A writable file is first opened with read sharing; if that open throws IOException,
            // OpenRead is tried instead.
            try
            {
                result = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                result = fi.OpenRead();
            }
        }
       
        return result;
	}

	/// <summary>
	/// Null input raises ArgumentNullException; otherwise the array is wrapped in a MemoryStream
	/// without copying step of its own here.
	/// </summary>
	private static Stream StreamType(byte[] bytes)
	{
		if (bytes == null)
		{
            throw new ArgumentNullException("bytes");
		}
		MemoryStream result = new MemoryStream(bytes);
		return result;
	}

	/// <summary>
	/// Saves the loaded document.
	/// </summary>
	public void SaveToFile()
	{
        // sourceStream is the writable in-memory copy from GetInternalStream; the CanWrite check
        // throws PdfException for any stream that cannot take the output.
        sourceStream.Position = 0L;
        if (!sourceStream.CanWrite)
        {
            throw new PdfException("");
        }
        using (PdfWriter writer = new PdfWriter(sourceStream))
        {
            // Same incremental test as Save, except that it checks CanWrite instead of comparing
            // file versions; when it passes, the update is written straight into sourceStream.
            if (Security.Enabled == isSecured
                && (!isSecured || !Security.Encryptor.EncryptionChanged)
                && FileStructure.IncrementalUpdate
                && sourceStream.CanWrite)
            {
                writer.Position = 0L;
                Save(sourceStream);
            }
            else
            {
                // Otherwise the full document goes into data, and the bytes of sourceStream are
                // then written into fileName, which only the path constructors set; FileMode.Open
                // requires that file to still exist.
                Save(data);
                if (!string.IsNullOrEmpty(fileName))
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Write))
                    {
                        int int_Length = (int)sourceStream.Length;
                        sourceStream.Position = 0L;
                        byte[] byt = new byte[int_Length];
                        sourceStream.Read(byt, 0, int_Length);
                        fileStream.Write(byt, 0, int_Length);
                        fileStream.Flush();
                    }
                }
            }
        }
	}

	/// <summary>
	/// Creates the form of the document if it doesn't exist.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (m_newdocformWidget == null)
		{
			m_newdocformWidget = new PdfFormWidget(CrossTable);
			Catalog.SetProperty("AcroForm", new PdfReferenceHolder(m_newdocformWidget));
			Catalog.ApplyFormWidget(m_newdocformWidget);
		}
	}

	/// <summary>
	/// Returns whether the named signature verifies over its byte range. A null or empty name
	/// raises ArgumentException, a form without fields or a missing field raises
	/// ApplicationException, and a field without a signature dictionary gives false. Reading Form
	/// here may build the form lazily.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("");
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("");
			}
		}
		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format("", signatureName));
		}
		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			// The signature dictionary may be stored inline or behind a reference holder; both
			// forms are resolved.
			if (fieldDictionary[""] is PdfReferenceHolder)
			{
				signature = (fieldDictionary[""] as PdfReferenceHolder).Object as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary[""] as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature[""] as PdfArray;
			byte[] signedBytes = GetSignedBytes(byteRange);
			bool valid = PdfSignatureVerifier.Create(signature).Verify(signedBytes);
			// A cryptographically valid signature also fails unless the last byte range ends
			// exactly at the stream end. Example: ranges [0, 1000, 3000, 500] cover up to 3500, so
			// a 3600-byte stream with data appended after signing gives false.
			if (valid)
			{
				int coveredLength = 0;
				if (byteRange.Count >= 2)
				{
					int offset = (byteRange[byteRange.Count - 2] as PdfNumber).IntValue;
					int length = (byteRange[byteRange.Count - 1] as PdfNumber).IntValue;
					coveredLength = offset + length;
				}
				if (sourceStream.Length != coveredLength)
				{
					valid = false;
				}
			}
			return valid;
		}
		catch (Exception)
		{
			// Any failure while reading or verifying, including the range checks in
			// GetSignedBytes, is rethrown as ArgumentException.
			throw new ArgumentException(string.Format("", signatureName));
		}
	}

	/// <summary>
	/// Plain negation of VerifySignature, so it throws the same exceptions for bad names, empty
	/// forms and unreadable signatures.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field, in field order, whose signature name or stored string
	/// entry equals the given name, or null.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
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
			if (dictionary != null && dictionary[""] != null && (dictionary[""] as PdfString).Value == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when any signature field has a referenced dictionary whose string entry
	/// matches; otherwise falls back to whether the catalog's form dictionary holds a given key.
	/// Throws ApplicationException when the form has no fields.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("");
			}
		}
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(""))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.Dereference(dictionary[""]) as PdfArray;
			// Each element of the array is cast to PdfDictionary by the foreach, after
			// dereferencing the field's entry.
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey("") && (PdfCrossTable.Dereference(reference[""]) as PdfString).Value == "")
				{
					return true;
				}
			}
		}
		PdfDictionary formDictionary = PdfCrossTable.Dereference(Catalog[""]) as PdfDictionary;
		if (formDictionary == null || !formDictionary.ContainsKey(""))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes signature fields whose referenced dictionaries match the same test as
	/// HasSignatureFields, then deletes an entry from the catalog's form dictionary. Throws
	/// ApplicationException for a form without fields.
	/// </summary>
	internal void RemoveSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("");
			}
		}
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(""))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.Dereference(dictionary[""]) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey("") && (PdfCrossTable.Dereference(reference[""]) as PdfString).Value == "")
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionary formDictionary = PdfCrossTable.Dereference(Catalog[""]) as PdfDictionary;
		if (formDictionary.ContainsKey(""))
		{
			formDictionary.Remove("");
		}
	}

	/// <summary>
	/// Returns the raw bytes of the named signature's contents, or null when no signature
	/// dictionary is found; a missing or non-string entry raises ArgumentException.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		PdfDictionary signature = GetSignatureField(signatureName);
		if (signature == null)
		{
			return null;
		}
		byte[] contents;
		try
		{
			contents = (signature[""] as PdfString).Bytes;
		}
		catch
		{
			throw new ArgumentException(string.Format("", signatureName));
		}
		return contents;
	}

	/// <summary>
	/// Unlike FindSignatureField, matches only on the field's stored string entry, then returns the
	/// signature dictionary, resolving a reference holder if present. Returns null when nothing
	/// matches.
	/// </summary>
	internal PdfDictionary GetSignatureField(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("");
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("");
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary[""] == null)
			{
				continue;
			}
			if ((dictionary[""] as PdfString).Value != signatureName)
			{
				continue;
			}
			if (dictionary[""] is PdfReferenceHolder)
			{
				return (dictionary[""] as PdfReferenceHolder).Object as PdfDictionary;
			}
			return dictionary[""] as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// Reads the bytes covered by the byte range of a signature.
	/// </summary>
	private byte[] GetSignedBytes(PdfArray byteRange)
	{
		// First pass validates every (offset, count) pair before anything is allocated; an odd
		// trailing element is ignored because the loop runs Count / 2 times.
		long streamLength = sourceStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int offset = (byteRange[2 * i] as PdfNumber).IntValue;
			int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			// The test offset > length - count keeps offset + count within the stream without
			// adding two ints, which could overflow.
			if (offset < 0 || count < 0 || (long)offset > streamLength - count)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += count;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		// Second pass copies each range back to back. Example: ranges [0, 100, 200, 50] on a
		// 300-byte stream give 150 bytes: stream bytes 0 to 99 then 200 to 249.
		int length = (int)total;
		byte[] buffer = new byte[length];
		int index = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			ReadBytes(buffer, (byteRange[2 * i] as PdfNumber).IntValue, index, count);
			index += count;
		}
		return buffer;
	}

	/// <summary>
	/// Saves and restores the stream position so reading a range leaves sourceStream where it was;
	/// the count returned by a single Read is ignored by GetSignedBytes.
	/// </summary>
	private int ReadBytes(byte[] buffer, int offset, int index, int count)
	{
		long position = sourceStream.Position;
		sourceStream.Seek((long)offset, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, index, count);
		sourceStream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one and registers it as the catalog's embedded
	/// files, creating the catalog Names entry first.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.Names.SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Replaces any cached outline with an empty one and stores a reference to it in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarkCollection = new PdfBookmarkCollection();
		Catalog.SetProperty("", new PdfReferenceHolder(bookmarkCollection));
		return bookmarkCollection;
	}

	/// <summary>
	/// Save the file.
	/// </summary>
	/// <param name="stream">The stream.</param>
    public override void Save(Stream stream)
    {
        PdfCrossTable crossTable = null;
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // An incremental update is chosen only when security matches the loaded state,
            // encryption is unchanged for secured files, IncrementalUpdate is allowed and the
            // header version equals FileStructure.Version.
            BeginSave();
            if (Security.Enabled == isSecured
                && (!isSecured || !Security.Encryptor.EncryptionChanged)
                && FileStructure.IncrementalUpdate
                && GetFileVersion(false) == FileStructure.Version)
            {
                // The original bytes are copied first so the changed objects and new
                // cross-reference section follow them.
                CopyOriginalData(writer);
                isKeepLoadOpened = true;
                SaveDocument(writer);
            }
            else
            {
                // A full save writes through a fresh cross table that keeps the merging flag and
                // encryption dictionary; the finally block restores the loaded table even when
                // saving fails, so the document stays usable.
                crossTable = CrossTable;
                CrossTable = new PdfCrossTable(crossTable.IsMerging, crossTable.EncryptionDictionary);
                CrossTable.SetDocument(this);
                try
                {
                    SaveDocument(writer);
                }
                finally
                {
                    CrossTable = crossTable;
                }
            }
        }
    }

	/// <summary>
	/// Adding field in the document
	/// </summary>
	/// <param name="document">managed document</param>
	/// <param name="page">page object is added on</param>
	/// <param name="fields">fields</param>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
        // A form is created only when there is at least one field to add and none exists yet.
        if (fields.Count > 0)
        {
            if (Form == null)
            {
                this.EnsureFormWidget();
            }
        }
        int count = fields.Count;
        for (int i = 0; i < count; i++)
        {
            PdfField field = fields[i];
            this.Form.Fields.AddField(field, page);
        }
	}

    /// <summary>
	/// Clones a page in the document.
	/// </summary>
	/// <param name="document">document where the page belongs to</param>
	/// <param name="page">page which needs to be cloned</param>
	/// <param name="array">manages the number of pages cloned</param>
	/// <returns>page that is cloned</returns>
    internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> array)
    {
        // Delegates to the page collection with the target document and the clone-tracking list.
        PdfPageBase a = Pages.ClonePage(document, page, array);
        return a;
    }

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Usually already set by SyncDocumentInformation during Load; otherwise a trailer
			// entry is dereferenced, and when it is not a dictionary the base class supplies the
			// object.
			if (m_documentInformation == null)
			{
                PdfDictionary trailer = CrossTable.Trailer;
                PdfDictionary dictionary = PdfCrossTable.Dereference(trailer[""]) as PdfDictionary;
                if (dictionary == null)
                {
                    m_documentInformation = base.DocumentInformation;
                }
                else
                {
                    m_documentInformation = new PdfDocumentInformation(dictionary, Catalog);
                }
			}
			return m_documentInformation;
		}
	}

	/// <summary>
	/// Gets the Form of the document
	/// </summary>
	/// <returns>form of this document</returns>
	internal override PdfForm GetForm()
	{
        // Ensures a form exists, so the result is never null: EnsureFormWidget fills the cache
        // that Form returns.
        PdfFormWidget form = Form as PdfFormWidget;
        if (form == null)
        {
            EnsureFormWidget();
        }
        return Form;
	}

    /// <summary>
    /// Closes the document.
    /// </summary>
    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region IDisposable Members
    void IDisposable.Dispose()
    {
        Dispose();
    }
    #endregion

	/// <summary>
	/// Disposes the specified explicitly.
	/// </summary>
	/// <param name="explicitly">if set to <c>true</c> [explicitly].</param>
	private void Dispose(bool explicitly)
	{
        // isDisposed makes repeat calls do nothing and is set first, before any step can throw.
        if (!this.isDisposed)
        {
            this.isDisposed = true;
            // Page content writers are released only on explicit disposal, not from the finalizer.
            if (explicitly && Pages.Count > 0)
            {
                for (int i = 0; i < Pages.Count; i++)
                {
                    PdfPageBase page = Pages[i];
                    PdfStreamWriter content = page.RenderPage;
                    if (content != null)
                    {
                        content.Dispose();
                    }
                }
            }
            // The source stream is closed only when toClose is set; the cached references below
            // are cleared either way.
            if (toClose && sourceStream != null)
            {              
                sourceStream.Close();
                sourceStream.Dispose();
            }
            sourceStream = null;
            m_newdocformWidget = null;
            MPages = null;
            bookmarkCollection = null;
        }
    }

	/// <summary>
	/// Clears the sections, lets the base class close, then disposes this document.
	/// </summary>
	public override void Close(bool completely)
	{
		m_sections = null;
		base.Close(completely);
		Dispose();
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>
	/// A new object that is a copy of this instance.
	/// </returns>
	public override object Clone()
	{
		// Shallow copy: the clone shares sourceStream, the cross table and the cached collections
		// with the original, so disposing either one with toClose set closes the shared stream.
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Writes the page labels into the catalog.
	/// </summary>
	internal void BuildPageTree()
	{
        // Creates the page labels dictionary when missing and gives it a new numbers array on
        // every call, so earlier labels are replaced.
        PdfDictionary pageLabels = Catalog["PageLabels"] as PdfDictionary;
        if (pageLabels == null)
        {
            pageLabels = new PdfDictionary();
            Catalog["PageLabels"] = pageLabels;
        }
        PdfArray numbers = new PdfArray();
        pageLabels[""] = numbers;
        IPdfPrimitive pagesReference = Catalog[""];
        PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
        PdfArray kids = pages[""] as PdfArray;
        int pageIndex = 0;
        // For each kid of the root pages node, adds its first page index and then its label
        // (indexParser[i] or a default). Example: kids holding 3 and 2 pages give [0, label0, 3,
        // label1]; labels are matched by kid position, not by page.
        for (int i = 0; i < kids.Count; i++)
        {
            PdfPageNumber label = indexParser[i];
            if (label == null)
            {
                label = new PdfPageNumber();
            }
            numbers.Add(new PdfNumber(pageIndex));
            PdfReferenceHolder kidReference = kids[i] as PdfReferenceHolder;
            PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
            PdfArray kidPages = kid[""] as PdfArray;
            pageIndex += kidPages.Count;
            numbers.Add(((IPdfWrapper)label).Element);
        }
	}

	/// <summary>
	/// Set once by CheckEncryption during Load.
	/// </summary>
	internal override bool IsSecured
	{
		get
		{
			return isSecured;
		}
	}

	/// <summary>
	/// Loads the document from the stream.
	/// </summary>
	private void Load(Stream stream)
	{
		// Requires a readable, seekable stream; the MemoryStream from GetInternalStream meets
		// both.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException("", "");
		}
		sourceStream = stream;
		PdfFileStructure fileStructure = new PdfFileStructure();
		FileStructure = fileStructure;
		m_sections = new PdfSectionCollection(this);
		// When the cross-reference data is invalid, the stream is scanned for objects and the
		// table rebuilt from what is found.
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		if (!crossTable.CrossReference.IsValid)
		{
			PdfObjectScanner scanner = new PdfObjectScanner(stream, crossTable.CrossReference);
			Dictionary<long, PdfCrossReference.ObjectInformation> objects = scanner.Scan();
			crossTable.CrossReference.Rebuild(objects, crossTable);
		}
		// CrossTable must be set before CheckEncryption, which reads its trailer and installs the
		// encryptor on it before the catalog and information objects are read.
		CrossTable = crossTable;
		isSecured = CheckEncryption();
		Catalog = ReadCatalog();
		// Runs after CheckEncryption and ReadCatalog because it reads isSecured and
		// Catalog.Metadata; ReadFileVersion then uses the catalog's Version entry.
		SyncDocumentInformation();
		ReadFileVersion();
		ReadTaggedState();
		if (Catalog.ContainsKey(""))
		{
			PdfBoolean flag = Catalog[""] as PdfBoolean;
			if (flag != null && flag.Value)
			{
				HandleCatalogFlag();
			}
		}
	}

	private void HandleCatalogFlag()
	{
	}

	private void ReadTaggedState()
	{
		// Copies a boolean from a catalog dictionary into FileStructure.TaggedPdf; when either is
		// absent the flag is left unchanged.
		PdfDictionary markInfo = CrossTable.DocumentCatalog[""] as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(""))
		{
			PdfBoolean marked = markInfo[""] as PdfBoolean;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	private void ReadFileVersion()
	{
		// LoadFile is raised only around the version read, and isLoading true lets a version 1.2
		// file switch off incremental updates.
		FileStructure.LoadFile = true;
		FileStructure.Version = GetFileVersion(true);
		FileStructure.LoadFile = false;
	}

    /// <summary>
    /// Gets the file version.
    /// </summary>
    /// <param name="isLoading">if set to <c>true</c> the document is being loaded.</param>
    ///
    /// <returns>
    /// PDF file version
    /// </returns>
    private PdfVersion GetFileVersion(bool isLoading)
    {
        // Version1_5 is returned whenever the header cannot be read or matched.
        PdfVersion version = PdfVersion.Version1_5;
        PdfReader reader = new PdfReader(sourceStream);
        reader.Position = 0L;
        string versionValue = reader.ReadLine();
        string pdfVersion = string.Empty;

        if (Catalog != null && Catalog.ContainsKey("Version"))
        {
            IPdfPrimitive primitive = Catalog["Version"];
            if (primitive is PdfReferenceHolder)
            {
                primitive = (primitive as PdfReferenceHolder).Object;
            }
            // The catalog's Version name is prefixed with Lib.PdfName so it can be compared with
            // the line read from the file.
            pdfVersion = Lib.PdfName + (primitive as PdfName).Value;
        }
        if (!versionValue.StartsWith(""))
        {
            return version;
        }
        versionValue = reader.ReadLine();
        if (versionValue == null)
        {
            return version;
        }
        // When the catalog value compares greater with the culture-sensitive string.Compare, it
        // replaces the value read from the file.
        if (pdfVersion != string.Empty && string.Compare(versionValue, pdfVersion) < 0)
        {
            versionValue = pdfVersion;
        }
        int returnValue;
        Dictionary<string, int> pdfVersions = new Dictionary<string, int>(8);
        pdfVersions.Add(Lib.versionFor_1_0, 0);
        pdfVersions.Add(Lib.versionFor_1_1, 1);
        pdfVersions.Add(Lib.versionFor_1_2, 2);
        pdfVersions.Add(Lib.versionFor_1_3, 3);
        pdfVersions.Add(Lib.versionFor_1_4, 4);
        pdfVersions.Add(Lib.versionFor_1_5, 5);
        pdfVersions.Add(Lib.versionFor_1_6, 6);
        pdfVersions.Add(Lib.versionFor_1_7, 7);
        // Unknown strings keep the Version1_5 default.
        if (pdfVersions.TryGetValue(versionValue, out returnValue))
        {
            switch (returnValue)
            {
                case 0:
                    version = PdfVersion.Version1_0;
                    break;

                case 1:
                    version = PdfVersion.Version1_1;
                    break;

                case 2:
                    version = PdfVersion.Version1_2;
                    // Only version 1.2 during loading turns off IncrementalUpdate, so such files
                    // are always fully rewritten by Save and SaveToFile.
                    if (isLoading)
                    {
                        FileStructure.IncrementalUpdate = false;
                    }
                    break;

                case 3:
                    version = PdfVersion.Version1_3;
                    break;

                case 4:
                    version = PdfVersion.Version1_4;
                    break;

                case 5:
                    version = PdfVersion.Version1_5;
                    break;

                case 6:
                    version = PdfVersion.Version1_6;
                    break;

                case 7:
                    version = PdfVersion.Version1_7;
                    break;
            }
        }

        return version;
    }

	private PdfCatalog ReadCatalog()
	{
		// The raw catalog dictionary is replaced in PdfObjects by its PdfCatalog wrapper, so later
		// lookups of that object get the wrapper.
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
		PdfObjects.Replace(CrossTable.DocumentCatalog, catalog);
		DetectKeepOpen(catalog);
		return catalog;
	}

	/// <summary>
	/// Sets KeepOpen when either of two catalog entries, given inline or behind a reference, holds
	/// certain keys; the second entry is checked only if the first did not set it.
	/// </summary>
	private void DetectKeepOpen(PdfDictionary catalog)
	{
		if (catalog.ContainsKey(""))
		{
			if (catalog[""] is PdfReferenceHolder)
			{
				PdfDictionary dictionary = (catalog[""] as PdfReferenceHolder).Object as PdfDictionary;
				if (dictionary != null && dictionary.ContainsKey(""))
				{
					KeepOpen = true;
				}
			}
			else if (catalog[""] is PdfDictionary)
			{
				PdfDictionary dictionary = catalog[""] as PdfDictionary;
				if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
				{
					KeepOpen = true;
				}
			}
		}
		if (KeepOpen || !catalog.ContainsKey(""))
		{
			return;
		}
		if (catalog[""] is PdfReferenceHolder)
		{
			PdfDictionary dictionary = (catalog[""] as PdfReferenceHolder).Object as PdfDictionary;
			if (dictionary != null && (dictionary.ContainsKey("") || dictionary.ContainsKey("")))
			{
				KeepOpen = true;
			}
		}
		else if (catalog[""] is PdfDictionary)
		{
			PdfDictionary dictionary = catalog[""] as PdfDictionary;
			if (dictionary.ContainsKey("") || dictionary.ContainsKey(""))
			{
				KeepOpen = true;
			}
		}
	}

	/// <summary>
	/// Copies the XMP metadata into the document information dictionary.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary information = null;
		// An information entry that is not a reference is wrapped, dereferenced and added to the
		// cross table's objects so it is written out as its own object.
		IPdfPrimitive infoReference = CrossTable.Trailer[""];
		if (infoReference != null)
		{
			if (infoReference is PdfReferenceHolder)
			{
				information = PdfCrossTable.Dereference(infoReference) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder holder = new PdfReferenceHolder(infoReference);
				information = PdfCrossTable.Dereference(holder) as PdfDictionary;
				CrossTable.ObjectCollection.Add(information);
			}
		}
		// Only for secured documents with XMP metadata: each existing information string is
		// overwritten with the matching XMP value (producer, creator, title, creator tool,
		// creation and modification dates) when that value is non-empty and differs.
		if (information != null && isSecured && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;
			if (information.ContainsKey("") && metadata.PDFSchema != null
				&& metadata.PDFSchema.Producer != string.Empty
				&& metadata.PDFSchema.Producer != (information[""] as PdfString).Value)
			{
				information[""] = new PdfString(metadata.PDFSchema.Producer);
			}
			if (information.ContainsKey("") && metadata.DublinCoreSchema.Creator.Items != null
				&& metadata.DublinCoreSchema.Creator.Items[0] != string.Empty
				&& metadata.DublinCoreSchema.Creator.Items[0] != (information[""] as PdfString).Value)
			{
				information[""] = new PdfString(metadata.DublinCoreSchema.Creator.Items[0]);
			}
			if (information.ContainsKey("") && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.Title.DefaultText != string.Empty
				&& metadata.DublinCoreSchema.Title.DefaultText != (information[""] as PdfString).Value)
			{
				information[""] = new PdfString(metadata.DublinCoreSchema.Title.DefaultText);
			}
			if (information.ContainsKey("") && metadata.BasicSchema != null
				&& metadata.BasicSchema.CreatorTool != string.Empty
				&& metadata.BasicSchema.CreatorTool != (information[""] as PdfString).Value)
			{
				information[""] = new PdfString(metadata.BasicSchema.CreatorTool);
			}
			if (information.ContainsKey("") && metadata.BasicSchema != null
				&& metadata.BasicSchema.CreateDate.ToString() != string.Empty
				&& metadata.BasicSchema.CreateDate.ToString() != (information[""] as PdfString).Value)
			{
				information[""] = new PdfString(metadata.BasicSchema.CreateDate.ToString(""));
			}
			if (information.ContainsKey("") && metadata.BasicSchema != null
				&& metadata.BasicSchema.ModifyDate.ToString() != string.Empty
				&& metadata.BasicSchema.ModifyDate.ToString() != (information[""] as PdfString).Value)
			{
				information[""] = new PdfString(metadata.BasicSchema.ModifyDate.ToString(""));
			}
		}
		if (information != null)
		{
			// The raw dictionary is replaced in PdfObjects by the wrapper's element, so references
			// resolve to the object DocumentInformation returns.
			m_documentInformation = new PdfDocumentInformation(information, Catalog);
			PdfObjects.Replace(information, ((IPdfWrapper)m_documentInformation).Element);
		}
	}

	/// <summary>
	/// Reads the encryption of the document and checks the password.
	/// </summary>
	/// <returns><c>true</c> if the document is encrypted.</returns>
	private bool CheckEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.Trailer;
		PdfDictionary encryptionDictionary = CrossTable.EncryptionDictionary;
		if (encryptionDictionary != null)
		{
			// A null password is replaced by string.Empty before the password check.
			if (password == null)
			{
				password = string.Empty;
			}
			// The trailer's ID array is required, and its first element is passed to
			// CheckPassword; a missing ID or a wrong password raises PdfDocumentException.
			IPdfPrimitive id = trailer[""];
			if (id == null)
			{
				throw new PdfDocumentException("");
			}
			PdfArray idArray = id as PdfArray;
			PdfString firstId = idArray[0] as PdfString;
			encrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			if (encryptionDictionary.ContainsKey(""))
			{
				// The metadata flag is set before ReadFromDictionary reads the rest of the
				// encryption settings.
				encryptor.EncryptMetadata = (encryptionDictionary[""] as PdfBoolean).Value;
			}
			encryptor.ReadFromDictionary(encryptionDictionary);
			if (!encryptor.CheckPassword(password, firstId))
			{
				throw new PdfDocumentException("");
			}
			// Stops the encryption dictionary itself from being encrypted; the encryptor is then
			// shared by Security and the cross table.
			encryptionDictionary.Encrypt = false;
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			Security = security;
			CrossTable.Encryptor = encryptor;
		}
		return encrypted;
	}

	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		// Starts from a catalog entry; when the dictionary has no usable fields array, the form
		// dictionary is re-read from the catalog. Returns null when nothing resolves to a
		// dictionary.
		PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog[""]) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.ContainsKey(""))
		{
			fields = formDictionary[""] as PdfArray;
		}
		if (catalog.ContainsKey("") && fields.Count == 0)
		{
			formDictionary = PdfCrossTable.Dereference(catalog[""]) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetAttachmentDictionary()
	{
		PdfCatalog catalog = Catalog;
		// Returns the catalog's Names dictionary or null, which makes Attachments create a new
		// collection.
		PdfDictionary attachmentDictionary = PdfCrossTable.Dereference(catalog["Names"]) as PdfDictionary;
		return attachmentDictionary;
	}

	private void SaveDocument(PdfWriter writer)
	{
		writer.SetDocument(this);
		// Page labels are rebuilt only after PageNumber has been set.
		if (saveIndex)
		{
			BuildPageTree();
		}
		CrossTable.Save(writer);
		// Records the writer's state after the cross table has been written.
		PdfSaveState state = new PdfSaveState(writer);
		SaveState = state;
	}

	private void CopyOriginalData(PdfWriter writer)
	{
		// Copies the whole source with a single Read into the writer, so the incremental update
		// lands after the original bytes.
		long length = sourceStream.Length;
		byte[] buffer = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Copies the stream without its trailing zero bytes.
	/// </summary>
	private Stream GetInternalStream(Stream stream)
	{
		// Reads the whole stream from position 0, which needs Length and seeking, then drops
		// trailing zero bytes. Example: a 10-byte stream ending in two zeros gives an 8-byte copy.
		byte[] buffer = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(buffer, 0, buffer.Length);
		int lastIndex = buffer.Length - 1;
		while (buffer[lastIndex] == 0)
		{
			lastIndex--;
		}
		byte[] content = new byte[lastIndex + 1];
		Array.Copy(buffer, content, lastIndex + 1);
		// The copy is a growable, writable MemoryStream, which SaveToFile depends on when it
		// writes into sourceStream.
		MemoryStream result = new MemoryStream();
		result.Write(content, 0, content.Length);
		return result;
	}
}
