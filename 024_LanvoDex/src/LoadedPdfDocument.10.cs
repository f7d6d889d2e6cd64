/*
 * Opens an existing PDF from a path, byte array or stream and keeps an in-memory copy with its
 * trailing zero bytes trimmed. Initialize parses that copy's cross-reference table, rebuilding it
 * when the parser reports it invalid, and then reads the catalog, document information, version
 * and tagging flag. The form, bookmarks, attachments and document information are built on first
 * access and cached in fields. Save either appends to a copy of the original bytes or writes the
 * whole document through a temporary cross table. Signature helpers find signature fields by name
 * and check signed byte ranges against the loaded stream, and Dispose releases renderers and
 * streams only once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal partial class LoadedPdfDocument : PdfDocumentBase, System.IDisposable
{
	/// <summary>
	/// Returns the flag that CheckCatalogEntries raises while the catalog is being loaded; SetDirty
	/// is the only writer of it in this part.
	/// </summary>
	internal bool GetDirty()
	{
		return m_isDirty;
	}

	internal void SetDirty(bool value)
	{
		m_isDirty = value;
	}

	/// <summary>
	/// Gets pages and TOC information of the PDF document.
	/// </summary>
	public override PdfPageNumber PageNumberInfo()
	{
		return m_pageNumber;
	}

	/// <summary>
	/// The collection is created on the first call. Setting m_hasPageNumbers makes WriteDocument
	/// call BuildPageLabels at save, and that method reads these entries by the index of each
	/// pages-tree kid.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber value)
	{
		if(m_pageNumbers == null)
			m_pageNumbers = new PdfPageNumberCollection();
		m_hasPageNumbers = true;
		m_pageNumbers.Add(value);
	}

	internal string GetPassword()
	{
		return m_password;
	}

	internal void SetPassword(string value)
	{
		m_password = value;
	}

	/// <summary>
	/// Gets PDF attachment collection.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		// The collection is built once and then cached. If the catalog has a names dictionary,
		// that dictionary is wrapped and registered on the catalog. Otherwise CreateAttachments
		// makes an empty collection and attaches it to the catalog's Names, so later calls return
		// the same instance.
		if(m_attachments == null)
		{
			IPdfWriter names = GetNamesDictionary();
			if(names != null)
			{
				m_attachments = new PdfAttachmentCollection(names, CrossTable);
				Catalog.Attachments = m_attachments;
			}
			else
				CreateAttachments();
		}
		return m_attachments;
	}

	/// <summary>
	/// Gets the color space for document.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		// Any stored value other than the three supported ones reads back as RGB, so callers only
		// ever see RGB, CMYK or GrayScale.
		if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
			return m_colorSpace;
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Sets the color space for document.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		// Values other than GrayScale and CMYK are stored as RGB, so the getter's fallback
		// normally applies only to the field's initial value.
		if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
			m_colorSpace = value;
		else
			m_colorSpace = PdfColorSpace.RGB;
	}

	/// <summary>
	/// This flag is separate from m_isEncrypted, which Initialize sets from the security check. It
	/// changes only through SetEncrypted, and LoadForm reads it.
	/// </summary>
	public bool IsEncrypted()
	{
		return m_isEncryptedFlag;
	}

	public void SetEncrypted(bool value)
	{
		m_isEncryptedFlag = value;
	}

	/// <summary>
	/// Gets the document's form.
	/// </summary>
	public override PdfForm LoadForm()
	{
		// A cached form is returned unchanged, so the lookups and page scan below run only until a
		// form exists.
		if (m_form != null)
			return m_form;

		// When the catalog has an acro form dictionary, the form wraps it. When it does not but
		// the encrypted flag is set, an empty form is created and a reference to it is stored in
		// the catalog.
		IPdfWriter acroForm = GetAcroFormDictionary();
		if (acroForm != null)
		{
			m_form = new PdfFormWidget(acroForm, CrossTable);
			Catalog.LoadedForm = m_form;
		}
		else if (IsEncrypted())
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfNamedAction.GetString("", 2), new PdfReferenceHolder((IPdfWrapper)m_form));
			Catalog.LoadedForm = m_form;
		}

		// With no form yet, page annotations are scanned for widget fields. m_fieldsCollected
		// makes this scan run at most once, even when it finds nothing and m_form stays null.
		if (m_form == null && !m_fieldsCollected)
		{
			m_fieldsCollected = true;
			CollectWidgetFields();
		}

		// The appearance flag comes from a boolean entry in the acro form dictionary and is false
		// when that entry is missing or not boolean. A form built by the page scan has no acroForm
		// here, so its flag is not set.
		if (acroForm != null && m_form != null)
		{
			if (acroForm.ContainsKey(PdfNamedAction.GetString("", 2)) && acroForm[PdfNamedAction.GetString("", 2)] is PdfBoolean)
				m_form.SetAppearanceFlag((acroForm[PdfNamedAction.GetString("", 2)] as PdfBoolean).Value);
			else
				m_form.SetAppearanceFlag(false);
		}
		return m_form;
	}

	/// <summary>
	/// widgetForm serves only as a factory for CreateField. The real form is created when the first
	/// recognised field appears, so a document with no widget fields leaves m_form null.
	/// </summary>
	private void CollectWidgetFields()
	{
		PdfFormWidget widgetForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		// The static IgnoreFormFields switch ends the scan before any page is read.
		if (PdfPageBase.IgnoreFormFields)
			return;
		for (int i = 0; i < Pages.Count; i++)
		{
			// Only pages of type PdfPageWidget contribute annotations; other page types are
			// skipped.
			if (!(Pages[i] is PdfPageWidget))
				continue;
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			foreach (IPdfWriter annotation in page.TerminalAnnotation)
			{
				field = widgetForm.FieldsWidget.CreateField(annotation);
				if (field == null)
					continue;
				if (m_form == null)
				{
					m_form = new PdfFormWidget(CrossTable);
					Catalog.LoadedForm = m_form;
				}
				// Both the raw annotation dictionary and the field object built from it are
				// recorded on the form.
				m_form.TerminalFields.Add(annotation);
				m_form.FieldsWidget.AddField(field);
			}
		}
	}

	/// <summary>
	/// Gets PDF bookmarks collection.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		// When the catalog has the outline entry, the collection wraps the dereferenced dictionary
		// and is parsed once. Otherwise an empty collection is created and registered in the
		// catalog. In both cases the result is cached for later calls.
		if(Catalog.ContainsKey(PdfNamedAction.GetString("", 6)) && m_bookmarks == null)
		{
			IPdfWriter outlines = PdfCrossTable.Dereference(Catalog[PdfNamedAction.GetString("", 6)]) as IPdfWriter;
			m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
			m_bookmarks.Parse();
		}
		else if (m_bookmarks == null)
			m_bookmarks = CreateBookmarks();
		return m_bookmarks;
	}

	/// <summary>
	/// Created on first request and reused after that, so every caller shares one context for this
	/// document.
	/// </summary>
	internal PdfReaderContext GetReaderContext()
	{
		if (m_readerContext == null)
			m_readerContext = new PdfReaderContext(this);
		return m_readerContext;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		m_conformanceLevel = value;
	}

	/// <summary>
	/// An explicitly set level wins. Otherwise the level is derived and cached, but a derived None
	/// is not distinguishable from unset, so it is derived again on each call.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (m_conformanceLevel != PdfConformanceLevel.None)
			return m_conformanceLevel;

		// Each output intent dictionary's subtype name is compared with fixed names. One match
		// gives PDF/A-1b, and another, combined with a matching string in the info dictionary,
		// gives PDF/X-1a:2001. The first match ends the loop.
		PdfArray outputIntents = Catalog[PdfNamedAction.GetString("", 9)] as PdfArray;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.Count; i++)
			{
				IPdfWriter intent = outputIntents[i] as IPdfWriter;
				if (intent == null)
					continue;
				PdfName subtype = intent[PdfNamedAction.GetString("", 9)] as PdfName;
				if (subtype.Value == PdfNamedAction.GetString("", 9))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.Value == PdfNamedAction.GetString("", 9) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", 9)))
				{
					PdfString value = DocumentInformation.Dictionary[PdfNamedAction.GetString("", 9)] as PdfString;
					if (value.Value == PdfNamedAction.GetString("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}

		// When there are no output intents, or they gave PDF/A-1b, the XMP packet is scanned.
		// Grandchildren of xmpmeta are tested first for part and conformance attributes, then for
		// child elements with those names. If nothing matches, the level becomes None, so a
		// PDF/A-1b taken from output intents is dropped when the XMP lacks the marker.
		if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
		{
			string partName = PdfNamedAction.GetString("", 9);
			string conformanceName = PdfNamedAction.GetString("", 9);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			foreach (XmlNode node in xmpmeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute partAttribute = child.Attributes[partName];
					XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null
						&& partAttribute.Value == PdfNamedAction.GetString("", 9)
						&& conformanceAttribute.Value == PdfNamedAction.GetString("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (!child.InnerXml.Contains(PdfNamedAction.GetString("", 9)))
						continue;
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.GetString("", 9)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.GetString("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.GetString("", 9)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.GetString("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
				}
				if (found)
					break;
			}
			if (!found)
				m_conformanceLevel = PdfConformanceLevel.None;
		}
		return m_conformanceLevel;
	}

	/// <summary>
	/// The file stream goes to the internal constructor with disposeSource true. The content is
	/// copied into memory before parsing, so the file handle can be released straight away.
	/// </summary>
	public LoadedPdfDocument(string fileName) : this(OpenFile(fileName), true)
	{
		m_closeStream = true;
		m_fileName = fileName;
	}

	/// <summary>
	/// Passes the opened file to the stream-and-password constructor. The password is also kept for
	/// GetPassword, and m_closeStream lets Dispose close the in-memory copy.
	/// </summary>
	public LoadedPdfDocument(string fileName, string password) : this(OpenFile(fileName), password)
	{
		m_closeStream = true;
		SetPassword(password);
		m_fileName = fileName;
	}

	/// <summary>
	/// OpenBytes wraps the array, and the bytes are then copied again by CorrectStream, so later
	/// changes to the caller's array do not affect the document.
	/// </summary>
	public LoadedPdfDocument(byte[] data) : this(OpenBytes(data), true)
	{
		m_closeStream = true;
	}

	public LoadedPdfDocument(byte[] data, string password) : this(OpenBytes(data), password)
	{
		SetPassword(password);
		m_closeStream = true;
	}

	/// <summary>
	/// m_tempStream is created before the null check so that Save has a target on every path. The
	/// source is copied by CorrectStream, can be disposed right after, and Initialize parses only
	/// the copy.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, bool disposeSource)
	{
		m_tempStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 6));
		Stream correctedStream = CorrectStream(stream);
		if (disposeSource)
			stream.Dispose();
		Initialize(correctedStream);
	}

	/// <summary>
	/// Same as the previous constructor, except the password is stored before Initialize, which
	/// passes it by reference to the security check.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, string password, bool disposeSource)
	{
		m_tempStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 4));
		Stream correctedStream = CorrectStream(stream);
		if (disposeSource)
			stream.Dispose();
		m_openPassword = password;
		Initialize(correctedStream);
	}

	/// <summary>
	/// The caller's stream is never disposed here. m_closeStream is set after Initialize, and it
	/// makes Dispose close m_stream, which holds the in-memory copy.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		m_tempStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 0));
		Stream correctedStream = CorrectStream(stream);
		Initialize(correctedStream);
		m_closeStream = true;
	}

	/// <summary>
	/// A null password is rejected as well as a null stream. The password must be stored before
	/// Initialize because the security check reads m_openPassword.
	/// </summary>
	public LoadedPdfDocument(Stream stream, string password)
	{
		m_tempStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 6));
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 6));
		m_openPassword = password;
		Stream correctedStream = CorrectStream(stream);
		Initialize(correctedStream);
	}

	/// <summary>
	/// Releases all resources used by this object.
	/// </summary>
	~LoadedPdfDocument()
	{
		// Runs only when Dispose was not called, because Dispose suppresses finalization. With
		// disposing false, page renderers are skipped, but streams are still closed.
		Dispose(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException. A file
	/// with the read-only attribute is opened with OpenRead. Any other file is opened for reading
	/// with FileShare.Read, and an IOException from that call falls back to OpenRead.
	/// </summary>
	private static Stream OpenFile(string filename)
	{
		if (filename == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", 0));
		if (!System.IO.File.Exists(filename))
			throw new ArgumentException(PdfNamedAction.GetString("", 0), PdfNamedAction.GetString("", 0));

		FileInfo fileInfo = new FileInfo(filename);
		bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
			return fileInfo.OpenRead();

		FileStream read;
		try
		{
			read = fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
		}
		catch (IOException) // if it fails then open using default arguments
		{
			read = fileInfo.OpenRead();
		}
		return read;
	}

	/// <summary>
	/// A null array throws; otherwise the array is wrapped in a MemoryStream without copying.
	/// </summary>
	private static Stream OpenBytes(byte[] stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 8));
		}
		else return new MemoryStream(stream);
	}

	/// <summary>
	/// m_stream is the MemoryStream made by CorrectStream, so CanWrite normally holds and the
	/// exception covers other stream types.
	/// </summary>
	public void SaveToFile()
	{
		m_stream.Position = 0L;
		if (!m_stream.CanWrite)
			throw new PdfException(PdfNamedAction.GetString("", 6));

		using (PdfWriter writer = new PdfWriter(m_stream))
		{
			// This is the incremental path: the security state matches what was loaded, and either
			// the document is unencrypted or its encryptor is unchanged. Incremental update must
			// also be on. The result is written back into m_stream, and the file is not touched.
			if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate && m_stream.CanWrite)
			{
				writer.Position = 0L;
				Save(m_stream);
				return;
			}

			// Otherwise the document is saved into m_tempStream. Only path-based constructors set
			// m_fileName, so documents loaded from bytes or streams stop here.
			Save(m_tempStream);
			if (string.IsNullOrEmpty(m_fileName))
				return;
			// The file is opened for writing at offset zero, and the whole of m_stream is copied
			// into it through a single buffer sized to its length.
			using (FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
			{
				int length = (int)m_stream.Length;
				m_stream.Position = 0L;
				byte[] data = new byte[length];
				m_stream.Read(data, 0, length);
				file.Write(data, 0, length);
				file.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form exists. Otherwise it creates an empty form, stores a reference to
	/// it in the catalog and sets it as the catalog's loaded form.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (m_form != null)
			return;
		m_form = new PdfFormWidget(CrossTable);
		Catalog.SetProperty(PdfNamedAction.GetString("", 18), new PdfReferenceHolder((IPdfWrapper)m_form));
		Catalog.LoadedForm = m_form;
	}

	/// <summary>
	/// An empty name throws ArgumentException, a form with no fields throws ApplicationException,
	/// and a name that matches no signature field throws ApplicationException with the name
	/// inserted. Any exception inside the try is rethrown as ArgumentException, including range
	/// errors from ReadByteRange.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.GetString("", 9));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", 9));

		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.GetString("", 9), signatureName));

		IPdfWriter fieldDictionary = field.Dictionary;
		bool result;
		try
		{
			IPdfWriter signature;
			// The signature dictionary may be stored directly or behind a reference holder. If it
			// is missing, the result is false rather than an exception.
			if (fieldDictionary[PdfNamedAction.GetString("", 9)] is PdfReferenceHolder)
				signature = (fieldDictionary[PdfNamedAction.GetString("", 9)] as PdfReferenceHolder).Object as IPdfWriter;
			else
				signature = fieldDictionary[PdfNamedAction.GetString("", 9)] as IPdfWriter;

			if (signature == null)
			{
				result = false;
			}
			else
			{
				PdfArray byteRange = signature[PdfNamedAction.GetString("", 9)] as PdfArray;
				byte[] signedData = ReadByteRange(byteRange);
				bool isValid = SignatureHelper.Create(signature).Verify(signedData);
				// A cryptographically valid signature also has to reach the end of the file. With
				// byte range [0, 840, 960, 4000] the covered length is 4960, so a 5200-byte
				// stream, which has data added after signing, is reported invalid.
				if (isValid)
				{
					int coveredLength = 0;
					if (byteRange.Count >= 2)
					{
						int offset = (byteRange[byteRange.Count - 2] as PdfIntegerValue).IntValue;
						int length = (byteRange[byteRange.Count - 1] as PdfIntegerValue).IntValue;
						coveredLength = offset + length;
					}
					if (m_stream.Length != coveredLength)
						isValid = false;
				}
				result = isValid;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 9), signatureName));
		}
		return result;
	}

	/// <summary>
	/// Simply negates VerifySignature, so every exception from that method reaches the caller.
	/// </summary>
	internal bool HasInvalidSignature(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Scans the fields in order and returns the first signature field that matches by its
	/// signature's name or by a string entry in its dictionary; returns null when none matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			IPdfWriter dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;
			if (dictionary != null && dictionary[PdfNamedAction.GetString("", 16)] != null
				&& (dictionary[PdfNamedAction.GetString("", 16)] as PdfString).Value == signatureName)
				return field;
		}
		return null;
	}

	/// <summary>
	/// Returns true if any kid of a signature field has a string entry equal to a fixed value.
	/// Otherwise it falls back to whether the acro form dictionary has a certain key, and returns
	/// false when there is no acro form dictionary.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", 3));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			IPdfWriter dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 3)))
				continue;
			PdfArray kids = PdfCrossTable.Dereference(dictionary[PdfNamedAction.GetString("", 3)]) as PdfArray;
			foreach (IPdfWriter kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.GetString("", 3))
					&& (PdfCrossTable.Dereference(kid[PdfNamedAction.GetString("", 3)]) as PdfString).Value == PdfNamedAction.GetString("", 3))
					return true;
			}
		}

		IPdfWriter acroForm = PdfCrossTable.Dereference(Catalog[PdfNamedAction.GetString("", 3)]) as IPdfWriter;
		if (acroForm == null)
			return false;
		return acroForm.ContainsKey(PdfNamedAction.GetString("", 3));
	}

	/// <summary>
	/// A signature field is removed when one of its kids carries a fixed string value. Afterwards
	/// one entry is removed from the acro form dictionary if it is present.
	/// </summary>
	internal void RemoveEmptySignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", 6));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			IPdfWriter dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.GetString("", 6)))
				continue;
			PdfArray kids = PdfCrossTable.Dereference(dictionary[PdfNamedAction.GetString("", 6)]) as PdfArray;
			foreach (IPdfWriter kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.GetString("", 6))
					&& (PdfCrossTable.Dereference(kid[PdfNamedAction.GetString("", 6)]) as PdfString).Value == PdfNamedAction.GetString("", 6))
					form.FieldsWidget.Remove(field);
			}
		}

		IPdfWriter acroForm = PdfCrossTable.Dereference(Catalog[PdfNamedAction.GetString("", 6)]) as IPdfWriter;
		if (acroForm.ContainsKey(PdfNamedAction.GetString("", 6)))
			acroForm.Remove(PdfNamedAction.GetString("", 6));
	}

	/// <summary>
	/// Fields match by a string entry in their dictionary or by their signature's name. On a match,
	/// the following field is returned cast to a signature field, so the result is null when that
	/// field is of another kind. The matched field itself is returned when it is last.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			IPdfWriter dictionary = field.Dictionary;
			bool matches = dictionary != null && dictionary[PdfNamedAction.GetString("", 2)] != null
				&& (dictionary[PdfNamedAction.GetString("", 2)] as PdfString).Value == signatureName;
			if (!matches && field.Signature != null && field.Signature.SignatureName == signatureName)
				matches = true;
			if (matches)
			{
				if (i != form.FieldsWidget.Count - 1)
					return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				return field;
			}
		}
		// When no field matches, this holds the cast of the final field, so the last field is
		// returned if it is a signature field and null otherwise.
		return field;
	}

	/// <summary>
	/// Returns null in every failure case: no signature dictionary, a null-valued entry, or any
	/// exception from SignatureHelper.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		IPdfWriter signature = GetSignatureDictionary(signatureName);
		if (signature == null)
			return null;
		try
		{
			IPdfPrimitive contents = signature[PdfNamedAction.GetString("", 0)];
			if (contents is PdfNullValue)
				return null;
			return SignatureHelper.Create(signature).GetContents();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Unlike GetSignatureContents, a missing or non-string entry is rethrown here as
	/// ArgumentException that includes the signature name.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		IPdfWriter signature = GetSignatureDictionary(signatureName);
		if (signature == null)
			return null;
		byte[] value;
		try
		{
			value = (signature[PdfNamedAction.GetString("", 11)] as PdfString).Bytes;
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.GetString("", 11), signatureName));
		}
		return value;
	}

	/// <summary>
	/// Checks the name and the form's fields the same way VerifySignature does. It returns the
	/// entry of the first field whose dictionary string equals the name, resolved through a
	/// reference holder when needed, or null if no field matches.
	/// </summary>
	internal IPdfWriter GetSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.GetString("", 17));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", 17));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			IPdfWriter dictionary = field.Dictionary;
			if (dictionary == null || dictionary[PdfNamedAction.GetString("", 17)] == null)
				continue;
			if ((dictionary[PdfNamedAction.GetString("", 17)] as PdfString).Value != signatureName)
				continue;
			if (dictionary[PdfNamedAction.GetString("", 17)] is PdfReferenceHolder)
				return (dictionary[PdfNamedAction.GetString("", 17)] as PdfReferenceHolder).Object as IPdfWriter;
			return dictionary[PdfNamedAction.GetString("", 17)] as IPdfWriter;
		}
		return null;
	}

	/// <summary>
	/// The array is read as (start, length) pairs, and an odd trailing element is ignored. The
	/// first pass checks that every segment is non-negative and lies inside the stream, and that
	/// the lengths together do not exceed the stream length.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = m_stream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int start = (byteRange[2 * i] as PdfIntegerValue).IntValue;
			int length = (byteRange[2 * i + 1] as PdfIntegerValue).IntValue;
			if (start < 0 || length < 0 || (long)start + length > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
			total += length;
		}
		if (total > streamLength)
			throw new ArgumentOutOfRangeException("byteRange");

		// The second pass copies each segment into the buffer. For [0, 100, 300, 50] on a 400-byte
		// stream, total is 150: bytes 0 to 99 go to index 0, and bytes 300 to 349 go to index 100.
		byte[] data = new byte[total];
		int offset = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			ReadFromStream(data, (byteRange[2 * i] as PdfIntegerValue).IntValue, offset, (byteRange[2 * i + 1] as PdfIntegerValue).IntValue);
			offset = (byteRange[2 * i + 1] as PdfIntegerValue).IntValue;
		}
		return data;
	}

	/// <summary>
	/// The current position is saved and restored, so reading a segment does not move any reader
	/// that relies on m_stream. The count returned is whatever Stream.Read delivered.
	/// </summary>
	private int ReadFromStream(byte[] buffer, int start, int offset, int count)
	{
		long position = m_stream.Position;
		m_stream.Seek(start, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, offset, count);
		m_stream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Add the attachment.
	/// </summary>
	/// <returns></returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection with an empty one. The catalog's names dictionary is
		// created if it is missing, and the collection becomes its embedded files.
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNamesIfNone();
		Catalog.Names.EmbeddedFiles = m_attachments;
		return m_attachments;
	}

	/// <summary>
	/// Add the Bookmarks.
	/// </summary>
	/// <returns></returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		// Replaces the cached collection and stores a reference to it in the catalog.
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfNamedAction.GetString("", 13), new PdfReferenceHolder((IPdfWrapper)m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// Saves PDF document to specified Stream.
	/// </summary>
	/// <param name="stream">Stream to save document.</param>
	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			// Incremental saving needs, beyond the conditions in SaveToFile, that the header
			// version equals FileStructure.Version. Passing false keeps a 1.2 header from turning
			// IncrementalUpdate off in the middle of a save.
			PrepareSave();
			if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate && GetFileVersion(false) == FileStructure.Version)
			{
				// The original bytes are written first, and WriteDocument then writes its output
				// after them; m_savedIncrementally records that this path was taken.
				CopyOriginalStream(writer);
				m_savedIncrementally = true;
				WriteDocument(writer);
				return;
			}

			// A full save uses a fresh cross table built from the same objects and size. Only
			// trailer entries whose lower-cased key equals a fixed name are copied into it.
			PdfCrossTable crossTable = CrossTable;
			SetCrossTable(new PdfCrossTable(crossTable.Objects, crossTable.Size));
			CrossTable.Document = this;
			if (crossTable.Trailer != null)
			{
				foreach (KeyValuePair<PdfName, IPdfPrimitive> entity in crossTable.Trailer.Items)
				{
					if (entity.Key != null && entity.Key.Value.ToLower() == PdfNamedAction.GetString("", 19))
						CrossTable.Trailer.Items.Add(entity.Key, entity.Value);
				}
			}

			try
			{
				WriteDocument(writer);
			}
			finally
			{
				// The original cross table is restored even if writing throws, so later saves and
				// lookups use the loaded table.
				SetCrossTable(crossTable);
			}
		}
	}

	internal override void AddFields(PdfDocumentBase pdfDoc, PdfPageBase pdfPage, List<PdfField> pdfdic)
	{
		// A form is created only when there is at least one field to add. Each field is then added
		// together with the given page.
		if(pdfdic.Count > 0 && Form == null)
			EnsureFormWidget();
		for(int fieldcount=0;fieldcount<pdfdic.Count;fieldcount++)
		{
			PdfField field = pdfdic[fieldcount];
			Form.Fields.Add(field, pdfPage);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase pdfDoc, PdfPageBase pdfPage, List<PdfArray> ImageReferences)
	{
		PdfPageBase pdfClone=Pages.Clone(pdfDoc, pdfPage, ImageReferences);
		return pdfClone;
	}

	/// <summary>
	/// Gets document's information like author, subject, date of creation, etc..
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		// Resolved from the trailer's info entry on the first call and cached. When the entry is
		// absent, the base class's information object is used instead.
		if (m_documentInformation == null)
		{
			IPdfWriter trailer = CrossTable.Trailer;
			IPdfWriter info = PdfCrossTable.Dereference(trailer[PdfNamedAction.GetString("", 5)]) as IPdfWriter;
			if (info != null)
				m_documentInformation = new PdfDocumentInformation(info, Catalog);
			else
				m_documentInformation = base.DocumentInformation;
		}
		return m_documentInformation;
	}

	internal override PdfForm GetForm()
	{
		PdfFormWidget formWidget = Form as PdfFormWidget;
		// EnsureFormWidget creates a form only when m_form is null.
		if (formWidget == null)
			EnsureFormWidget();
		return Form;
	}

	#region IDisposable Members
	public override void Dispose()
	{
		Dispose(true);
		// Finalization is suppressed because all cleanup has already run.
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose() => Dispose();
	#endregion

	/// <summary>
	/// Dispose and Finalize methods combained in this method. It behaves according
	/// to the value of disposing parameter.
	/// </summary>
	/// <param name="disposing">If it is called from Dispose() this value should be True.
	/// If it is called from Finalize() this value should be False.</param>
	private void Dispose(bool disposing)
	{
		// m_disposed makes every call after the first a no-op, whether it comes from Dispose or
		// from the finalizer.
		if (m_disposed)
			return;
		m_disposed = true;

		// Page renderers are managed objects, so they are disposed only on the Dispose path and
		// never from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PageRenderer renderer = page.RenderPage;
				if (renderer != null)
					renderer.Dispose();
			}
		}

		// m_stream is closed only when a constructor set m_closeStream, but m_tempStream is always
		// closed. All cached references are cleared afterwards.
		if (m_closeStream && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}
		if (m_tempStream != null)
		{
			m_tempStream.Close();
			m_tempStream = null;
		}
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	public override void Close(bool disposing)
	{
		// Sections are cleared before the base close runs, and the method finishes with Dispose,
		// so the document cannot be used after Close.
		m_sections = null;
		base.Close(disposing);
		this.Dispose();
	}

	public override object Clone()
	{
		// Makes a shallow copy that shares streams, the cross table and the cached collections
		// with the original.
		return this.MemberwiseClone();
	}

	internal void BuildPageLabels()
	{
		// Gets or creates the page labels dictionary in the catalog and replaces its number array
		// on every save.
		IPdfWriter pageLabels = Catalog[PdfNamedAction.GetString("", 6)] as IPdfWriter;
		if (pageLabels == null)
		{
			pageLabels = new IPdfWriter();
			Catalog[PdfNamedAction.GetString("", 6)] = pageLabels;
		}

		PdfArray nums = new PdfArray();
		pageLabels[PdfNamedAction.GetString("", 6)] = nums;
		IPdfPrimitive pagesEntry = Catalog[PdfNamedAction.GetString("", 6)];
		IPdfWriter pages = CrossTable.GetObject(pagesEntry) as IPdfWriter;
		PdfArray kids = pages[PdfNamedAction.GetString("", 6)] as PdfArray;

		// For each kid of the root pages node, a start index is added followed by the label of
		// page number entry i, or a default label when that entry is null. With kids holding 3 and
		// 5 pages, the array becomes [0, label0, 3, label1].
		int pageCount = 0;
		for (int i = 0; i < kids.Count; i++)
		{
			PdfPageNumber number = m_pageNumbers[i];
			if (number == null)
				number = new PdfPageNumber();
			nums.Add(new PdfIntegerValue(pageCount));
			PdfReferenceHolder kid = kids[i] as PdfReferenceHolder;
			IPdfWriter kidDictionary = CrossTable.GetObject(kid) as IPdfWriter;
			PdfArray kidPages = kidDictionary[PdfNamedAction.GetString("", 6)] as PdfArray;
			pageCount += kidPages.Count;
			nums.Add(((IPdfWrapper)number).Element);
		}
	}

	/// <summary>
	/// Gets a value indicating whether some enryption is enabled.
	/// </summary>
	internal override bool IsEncryptionActive()
	{
		// Returns the result of the security check made in Initialize, not the flag kept by
		// IsEncrypted.
		return m_isEncrypted;
	}

	private void Initialize(Stream stream)
	{
		// The stream must be readable and seekable. Streams produced by CorrectStream always are.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.GetString("", 0), PdfNamedAction.GetString("", 0));

		m_stream = stream;
		PdfFileHeader header = new PdfFileHeader();
		SetFileHeader(header);
		m_sections = new PdfSectionCollection(this);
		// If the parser reports the cross-reference data as invalid, the objects are read again
		// directly from the stream and the table is rebuilt from them.
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		if (!crossTable.Parser.IsValid)
		{
			PdfCrossReferenceReader reader = new PdfCrossReferenceReader(stream, crossTable.Parser);
			Dictionary<long, PdfObjectEntry> objects = reader.ReadObjects();
			crossTable.Parser.Rebuild(objects, crossTable);
		}

		// The order of these steps matters: the catalog reads CrossTable, ReadDocumentInformation
		// reads Catalog.Metadata and m_isEncrypted, and ReadVersion reads the catalog's version
		// entry.
		SetCrossTable(crossTable);
		m_isEncrypted = Security.IsEncrypted(ref m_openPassword);
		SetCatalog(CreateCatalog());
		ReadDocumentInformation();
		ReadVersion();
		CheckTaggedPdf();
	}

	private void CheckTaggedPdf()
	{
		const string MarkInfoName = "MarkInfo";
		// TaggedPdf follows the Marked boolean in the root's MarkInfo dictionary; without that
		// entry it keeps its current value.
		IPdfWriter markInfo = CrossTable.Root[MarkInfoName] as IPdfWriter;
		if (markInfo != null && markInfo.ContainsKey("Marked"))
		{
			PdfBoolean markNode = markInfo["Marked"] as PdfBoolean;
			FileStructure.TaggedPdf = (markNode.Value);
		}
	}

	private void ReadVersion()
	{
		// LoadFile is true only while the version is read. Passing true lets a 1.2 header turn
		// IncrementalUpdate off.
		FileStructure.LoadFile = true;
		FileStructure.Version = GetFileVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Gets the file version from the file header, taking the catalog's version entry into account.
	/// </summary>
	/// <returns></returns>
	private PdfVersion GetFileVersion(bool HasThrowException)
	{
		// The result defaults to 1.5, which is returned when the first line lacks the expected
		// prefix, when no further line exists, or when the compared line matches none of the eight
		// literal headers below.
		PdfVersion version = PdfVersion.Version1_5;
		PdfTokenReader streamReader = new PdfTokenReader(m_stream);
		streamReader.Position = 0L;
		string line = streamReader.ReadLine();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.GetString("", 11)))
		{
			IPdfPrimitive primitive;
			primitive = Catalog[PdfNamedAction.GetString("", 11)];
			if (primitive is PdfReferenceHolder)
				primitive = (primitive as PdfReferenceHolder).Object;

			catalogVersion = PdfNamedAction.GetString("", 11) + (primitive as PdfName).Value;
		}

		if (!line.StartsWith(PdfNamedAction.GetString("", 11)))
			return version;
		line = streamReader.ReadLine();
		if (line == null)
			return version;
		// When the catalog has a version entry, the prefixed catalog string is used whenever the
		// header line sorts before it, so the later of the two decides.
		if (catalogVersion != string.Empty && string.Compare(line, catalogVersion) < 0)
			line = catalogVersion;

		switch (line)
		{
			case "%PDF-1.0":
				{
					version = PdfVersion.Version1_0;
					break;
				}
			case "%PDF-1.1":
				{
					version = PdfVersion.Version1_1;
					break;
				}
			case "%PDF-1.2":
				{
					version = PdfVersion.Version1_2;
					if (HasThrowException)
						this.FileStructure.IncrementalUpdate = false;
					break;
				}
			case "%PDF-1.3":
				{
					version = PdfVersion.Version1_3;
					break;
				}
			case "%PDF-1.4":
				{
					version = PdfVersion.Version1_4;
					break;
				}
			case "%PDF-1.5":
				{
					version = PdfVersion.Version1_5;
					break;
				}
			case "%PDF-1.6":
				{
					version = PdfVersion.Version1_6;
					break;
				}
			case "%PDF-1.7":
				{
					version = PdfVersion.Version1_7;
					break;
				}
		}
		return version;
	}

	private ObjectRegistry CreateCatalog()
	{
		// The root dictionary is wrapped in a registry and registered again under the root, so
		// later lookups of the root resolve to the wrapper.
		ObjectRegistry catalog = new ObjectRegistry(this, CrossTable.Root);
		PdfObjects.ReregisterReference(CrossTable.Root, catalog);
		CheckCatalogEntries(catalog);
		return catalog;
	}

	private void CheckCatalogEntries(IPdfWriter catalog)
	{
		// Raises the dirty flag when certain catalog entries, stored directly or behind
		// references, contain certain keys. The second block is checked only if the first did not
		// set the flag.
		if (catalog.ContainsKey(PdfNamedAction.GetString("", 2)))
		{
			if (catalog[PdfNamedAction.GetString("", 2)] is PdfReferenceHolder)
			{
				IPdfWriter entry = (catalog[PdfNamedAction.GetString("", 2)] as PdfReferenceHolder).Object as IPdfWriter;
				if (entry != null && entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
			}
			else if (catalog[PdfNamedAction.GetString("", 2)] is IPdfWriter)
			{
				IPdfWriter entry = catalog[PdfNamedAction.GetString("", 2)] as IPdfWriter;
				if (entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
				else if (entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
			}
		}

		if (!GetDirty() && catalog.ContainsKey(PdfNamedAction.GetString("", 2)))
		{
			if (catalog[PdfNamedAction.GetString("", 2)] is PdfReferenceHolder)
			{
				IPdfWriter entry = (catalog[PdfNamedAction.GetString("", 2)] as PdfReferenceHolder).Object as IPdfWriter;
				if (entry != null && entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
				else if (entry != null && entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
			}
			else if (catalog[PdfNamedAction.GetString("", 2)] is IPdfWriter)
			{
				IPdfWriter entry = catalog[PdfNamedAction.GetString("", 2)] as IPdfWriter;
				if (entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
				else if (entry.ContainsKey(PdfNamedAction.GetString("", 2)))
					SetDirty(true);
			}
		}
	}

	private void ReadDocumentInformation()
	{
		IPdfWriter info = null;
		// A referenced info entry is dereferenced. A direct one is wrapped in a holder and the
		// resolved dictionary is added to the cross table's objects.
		IPdfPrimitive infoEntry = CrossTable.Trailer[PdfNamedAction.GetString("", 5)];
		if (infoEntry != null)
		{
			if (infoEntry is PdfReferenceHolder)
			{
				info = PdfCrossTable.Dereference(infoEntry) as IPdfWriter;
			}
			else
			{
				PdfReferenceHolder holder = new PdfReferenceHolder(infoEntry);
				info = PdfCrossTable.Dereference(holder) as IPdfWriter;
				if (info != null)
					CrossTable.PdfObjects.Add(info);
			}
		}

		// For encrypted documents with XMP metadata, each info string that is present is replaced
		// by the matching XMP value when that value is non-empty and different; dates are written
		// with a fixed format.
		if (info != null && m_isEncrypted && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;
			if (info.ContainsKey(PdfNamedAction.GetString("", 5)) && metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info[PdfNamedAction.GetString("", 5)] as PdfString).Value)
				info[PdfNamedAction.GetString("", 5)] = new PdfString(metadata.PDFSchema.GetProducer());

			if (info.ContainsKey(PdfNamedAction.GetString("", 5)) && metadata.DublinCoreSchema.GetCreator().GetValues() != null
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (info[PdfNamedAction.GetString("", 5)] as PdfString).Value)
				info[PdfNamedAction.GetString("", 5)] = new PdfString(metadata.DublinCoreSchema.GetCreator().GetValues()[0]);

			if (info.ContainsKey(PdfNamedAction.GetString("", 5)) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info[PdfNamedAction.GetString("", 5)] as PdfString).Value)
				info[PdfNamedAction.GetString("", 5)] = new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText());

			if (info.ContainsKey(PdfNamedAction.GetString("", 5)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info[PdfNamedAction.GetString("", 5)] as PdfString).Value)
				info[PdfNamedAction.GetString("", 5)] = new PdfString(metadata.BasicSchema.GetCreatorTool());

			if (info.ContainsKey(PdfNamedAction.GetString("", 5)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info[PdfNamedAction.GetString("", 5)] as PdfString).Value)
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info[PdfNamedAction.GetString("", 5)] = new PdfString(createDate.ToString(PdfNamedAction.GetString("", 5)));
			}

			if (info.ContainsKey(PdfNamedAction.GetString("", 5)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info[PdfNamedAction.GetString("", 5)] as PdfString).Value)
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info[PdfNamedAction.GetString("", 5)] = new PdfString(modifyDate.ToString(PdfNamedAction.GetString("", 5)));
			}
		}

		if (info != null)
		{
			// The wrapper is registered again in place of the raw dictionary, so later lookups
			// resolve to the document information element.
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReregisterReference(info, ((IPdfWrapper)m_documentInformation).Element);
		}
	}

	internal IPdfWriter GetAcroFormDictionary()
	{
		ObjectRegistry catalog = Catalog;
		// Resolves the catalog's acro form dictionary, or returns null when the catalog has none.
		// When that dictionary has a fields array with entries, the first resolution is returned.
		IPdfWriter acroForm = PdfCrossTable.Dereference(catalog[PdfNamedAction.GetString("", 7)]) as IPdfWriter;
		PdfArray fields = new PdfArray();
		if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.GetString("", 7)))
			fields = acroForm[PdfNamedAction.GetString("", 7)] as PdfArray;
		if (catalog.ContainsKey(PdfNamedAction.GetString("", 7)) && fields.Count == 0)
			acroForm = PdfCrossTable.Dereference(catalog[PdfNamedAction.GetString("", 7)]) as IPdfWriter;
		return acroForm;
	}

	private IPdfWriter GetNamesDictionary()
	{
		ObjectRegistry catalog = Catalog;
		// Returns null when the catalog has no such entry or it does not resolve to a dictionary.
		return PdfCrossTable.Dereference(catalog[PdfNamedAction.GetString("", 7)]) as IPdfWriter;
	}

	private void WriteDocument(PdfWriter writer)
	{
		writer.Document = this;
		// Page labels are rebuilt only if AddPageNumber was called. The saved event fires after
		// the cross table is written and receives the same writer.
		if (m_hasPageNumbers)
			BuildPageLabels();
		CrossTable.Save(writer);
		DocumentSavedEventArgs args = new DocumentSavedEventArgs(writer);
		OnDocumentSaved(args);
	}

	private void CopyOriginalStream(PdfWriter writer)
	{
		// The whole loaded stream is read from offset zero and written to the output, so an
		// incremental save begins with the unchanged original bytes.
		long length = m_stream.Length;
		byte[] data = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	private Stream CorrectStream(Stream orgStream)
	{
		//transform stream data
		byte[] buffer = new byte[orgStream.Length];
		// The source is read from position zero whatever its current position. Zero bytes are then
		// trimmed from the end, so a 10-byte source ending in three zeros becomes a 7-byte
		// MemoryStream.
		orgStream.Position = 0;
		orgStream.Read(buffer, 0, buffer.Length);
		int index = buffer.Length - 1;
		while (buffer[index] == 0)
		{
			index--;
		}
		byte[] buffer1 = new byte[index + 1];
		System.Array.Copy(buffer, buffer1, index + 1);
		buffer = null;
		MemoryStream newStream = new MemoryStream();
		newStream.Write(buffer1, 0, buffer1.Length);
		buffer1 = null;
		return newStream;
	}
}
