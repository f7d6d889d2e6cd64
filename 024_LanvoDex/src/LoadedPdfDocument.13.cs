/*
 * Loads a PDF from a path, a byte array or a stream by first copying the input into a memory
 * stream without its trailing zero bytes, then parsing the cross-reference data (rebuilding it
 * from object offsets when it did not load), setting up decryption, the catalog, the document
 * information and the version, in that order. The form, attachments, bookmarks, document
 * information and conformance level are built lazily on first request and cached in fields.
 * Signature queries and saving all read the same in-memory copy held in m_stream. Saving either
 * copies the loaded bytes and appends the changes, or rewrites the whole document through a
 * temporary object store.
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

/// <summary>
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	#region properties

	/// <summary>
	/// The flag is set by CheckDocumentActions while the catalog is created, when one of the
	/// checked catalog entries holds one of the looked-up keys.
	/// </summary>
	internal bool GetLoadFlag()
	{
		return m_loadFlag;
	}

	internal void SetLoadFlag(bool value)
	{
		m_loadFlag = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return m_pageNumber;
	}

	/// <summary>
	/// This setter does not change the value GetPageNumber returns; it appends one label per call
	/// to m_pageNumbers and sets m_hasPageNumbers so that WriteDocument calls BuildPageNumberTree
	/// on the next save, where the labels are used by position.
	/// </summary>
	public override void SetPageNumber(PdfPageNumber value)
	{
		if (m_pageNumbers == null)
		{
			m_pageNumbers = new PdfPageNumberCollection();
		}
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
	/// Built once and cached: an existing names dictionary in the catalog is wrapped, otherwise
	/// CreateAttachments makes an empty collection and registers it under newly created catalog
	/// names.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (m_attachments == null)
		{
			ObjectDictionary names = GetNamesDictionary();
			if (names != null)
			{
				m_attachments = new PdfAttachmentCollection(names, CrossTable);
				Catalog.Track(m_attachments);
			}
			else
			{
				CreateAttachments();
			}
		}
		return m_attachments;
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are reported; any other stored value reads as RGB. The setter
	/// applies the same rule, so storing any other value keeps RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (m_colorSpace == PdfColorSpace.RGB
			|| m_colorSpace == PdfColorSpace.CMYK
			|| m_colorSpace == PdfColorSpace.GrayScale)
			return m_colorSpace;

		return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.RGB
			|| value == PdfColorSpace.CMYK
			|| value == PdfColorSpace.GrayScale)
			m_colorSpace = value;
		else
			m_colorSpace = PdfColorSpace.RGB;
	}

	public bool IsStrictMode()
	{
		return m_strictMode;
	}

	public void SetStrictMode(bool value)
	{
		m_strictMode = value;
	}

	/// <summary>
	/// Three routes build the cached form: wrap the AcroForm dictionary from the catalog, create an
	/// empty linked form in strict mode, or fall back to collecting fields from page widget
	/// annotations.
	/// </summary>
	public override PdfForm GetOrCreateForm()
	{
		if (m_form == null)
		{
			ObjectDictionary acroForm = GetAcroFormDictionary();
			if (acroForm != null)
			{
				m_form = new PdfFormWidget(acroForm, CrossTable);
				Catalog.Track(m_form);

				// Page widgets are loaded only when widget loading is not suppressed globally;
				// pages that are not PdfPageWidget are skipped.
				if (!PdfPageBase.SuppressWidgets)
				{
					LoadedPdfDocument document = m_form.CrossTable.GetDocument() as LoadedPdfDocument;
					for (int i = 0; i < document.Pages.Count; i++)
					{
						PdfPageWidget page = document.Pages[i] as PdfPageWidget;
						if (page != null)
							page.LoadWidgets();
					}
				}
			}
			else if (IsStrictMode())
			{
				// Strict mode creates an empty form and stores a reference to it in the catalog,
				// so later calls find it in m_form.
				m_form = new PdfFormWidget(CrossTable);
				Catalog.SetProperty(PdfNamedAction.b("", 4), new ObjectReference((IPdfWrapper)m_form));
				Catalog.Track(m_form);
			}

			// The page scan runs at most once per document: m_formFieldsLoaded stays true even
			// when no field was found, so later calls return null without scanning again.
			if (m_form == null && !m_formFieldsLoaded)
			{
				m_formFieldsLoaded = true;
				LoadFormFieldsFromPages();
			}
		}
		return m_form;
	}

	/// <summary>
	/// Collects the form fields from the widget annotations of the pages.
	/// </summary>
	private void LoadFormFieldsFromPages()
	{
		// A throwaway form parses each terminal annotation into a field; the real form is created
		// only when the first annotation yields a field, so a document with no parseable widgets
		// leaves m_form null. Each accepted annotation goes into TerminalFields and its field into
		// FieldsWidget, in page order.
		PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
		PdfField field = null;

		if (PdfPageBase.SuppressWidgets)
			return;

		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			if (page == null)
				continue;

			foreach (ObjectDictionary annotation in page.TerminalAnnotation)
			{
				field = tempForm.FieldsWidget.Add(annotation);
				if (field == null)
					continue;

				if (m_form == null)
				{
					m_form = new PdfFormWidget(CrossTable);
					Catalog.Track(m_form);
				}
				m_form.TerminalFields.Add(annotation);
				m_form.FieldsWidget.Add(field);
			}
		}
	}

	/// <summary>
	/// Cached after the first call: when the catalog has the entry, its dictionary is dereferenced
	/// and its items loaded; otherwise CreateBookmarks makes an empty collection linked from the
	/// catalog.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (m_bookmarks == null)
		{
			if (Catalog.ContainsKey(PdfNamedAction.b("", 4)))
			{
				ObjectDictionary outlines = ObjectStore.Dereference(Catalog.GetValue(PdfNamedAction.b("", 4))) as ObjectDictionary;
				m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				m_bookmarks.LoadItems();
			}
			else
			{
				m_bookmarks = CreateBookmarks();
			}
		}
		return m_bookmarks;
	}

	internal DocumentHelper GetDocumentHelper()
	{
		if (m_documentHelper == null)
		{
			m_documentHelper = new DocumentHelper(this);
		}
		return m_documentHelper;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		m_conformanceLevel = value;
	}

	/// <summary>
	/// A level set through SetConformanceLevel is returned as is. Otherwise it is detected from the
	/// output intents and then from the XMP metadata and cached; a detected None is checked again
	/// on every call.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (m_conformanceLevel != PdfConformanceLevel.None)
			return m_conformanceLevel;

		// Entries that are not dictionaries are skipped. The first intent whose subtype matches
		// gives PDF/A-1b; an intent with another subtype gives PDF/X-1a:2001 only when the
		// document information also holds a matching string entry.
		ObjectArray outputIntents = Catalog.GetValue(PdfNamedAction.b("", 9)) as ObjectArray;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.Count; i++)
			{
				ObjectDictionary intent = outputIntents[i] as ObjectDictionary;
				if (intent == null)
					continue;

				PdfName subtype = intent.GetValue(PdfNamedAction.b("", 9)) as PdfName;
				if (subtype.Value == PdfNamedAction.b("", 9))
				{
					m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}

				if (subtype.Value == PdfNamedAction.b("", 9)
					&& DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 9)))
				{
					FontUtils value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 9)) as FontUtils;
					if (value.Value == PdfNamedAction.b("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}

		// The XMP pass runs when there is no output intent array or when the intents gave
		// PDF/A-1b, so the metadata can confirm A-1b, change it to A-1a, or reset it to None when
		// nothing matches.
		if (outputIntents == null | m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
		{
			string partName = PdfNamedAction.b("", 9);
			string conformanceName = PdfNamedAction.b("", 9);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;

			// Only two levels are searched: the children of the xmpmeta element and their
			// children. Part and conformance are tried first as attributes, then as child
			// elements.
			foreach (XmlNode node in xmpmeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute part = child.Attributes[partName];
					XmlAttribute conformance = child.Attributes[conformanceName];

					if (part != null && conformance != null
						&& part.Value == PdfNamedAction.b("", 9)
						&& conformance.Value == PdfNamedAction.b("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}

					// The child-element form is checked only when the node's inner XML contains
					// the looked-up text.
					if (!child.InnerXml.Contains(PdfNamedAction.b("", 9)))
						continue;

					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 9)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 9))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}

					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 9)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 9))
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

	#endregion

	#region constructor

	/// <summary>
	/// OpenFile opens the file and the stream constructor copies it into memory; passing true
	/// disposes the file stream after the copy. m_closeStream makes Dispose close the in-memory
	/// copy.
	/// </summary>
	public LoadedPdfDocument(string fileName)
		: this(OpenFile(fileName), true)
	{
		m_closeStream = true;
		m_fileName = fileName;
	}

	public LoadedPdfDocument(string fileName, string password)
		: this(OpenFile(fileName), password)
	{
		m_closeStream = true;
		SetPassword(password);
		m_fileName = fileName;
	}

	/// <summary>
	/// The byte array is wrapped in a memory stream and then copied again by TrimTrailingZeros, so
	/// the caller's array is not the one that is parsed.
	/// </summary>
	public LoadedPdfDocument(byte[] buffer)
		: this(OpenBytes(buffer), true)
	{
		m_closeStream = true;
	}

	public LoadedPdfDocument(byte[] buffer, string password)
		: this(OpenBytes(buffer), password)
	{
		SetPassword(password);
		m_closeStream = true;
	}

	/// <summary>
	/// The input is copied before it is optionally disposed, so Load and all later reads work on
	/// the copy alone.
	/// </summary>
	internal LoadedPdfDocument(Stream pdfStream, bool isAutoDispose)
	{
		m_cacheStream = new MemoryStream();

		if (pdfStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));

		// A null stream throws before any read, and the copy is taken from position 0 whatever the
		// stream's current position is.
		Stream source = TrimTrailingZeros(pdfStream);

		if (isAutoDispose)
		{
			pdfStream.Dispose();
		}

		Load(source);
	}

	internal LoadedPdfDocument(Stream pdfStream, string password, bool isAutoDispose)
	{
		m_cacheStream = new MemoryStream();

		if (pdfStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));

		Stream source = TrimTrailingZeros(pdfStream);

		if (isAutoDispose)
		{
			pdfStream.Dispose();
		}

		// The password must be stored before Load, because InitializeSecurity reads m_openPassword
		// during loading.
		m_openPassword = password;
		Load(source);
	}

	public LoadedPdfDocument(Stream pdfStream)
	{
		m_cacheStream = new MemoryStream();

		if (pdfStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));

		Stream source = TrimTrailingZeros(pdfStream);
		Load(source);
		// The caller's stream is not disposed here. m_closeStream is set only after Load returns,
		// so a failed load leaves it unset.
		m_closeStream = true;
	}

	public LoadedPdfDocument(Stream pdfStream, string password)
	{
		m_cacheStream = new MemoryStream();

		if (pdfStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));

		// A null password is rejected here, while the other constructors let InitializeSecurity
		// turn it into an empty password. This constructor does not set m_closeStream.
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));

		m_openPassword = password;
		Stream source = TrimTrailingZeros(pdfStream);
		Load(source);
	}

	#endregion

	#region destructor

	/// <summary>
	/// Passing false skips the page renderers and leaves only the stream handling and field
	/// clearing in Dispose(bool).
	/// </summary>
	~LoadedPdfDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// A null name throws ArgumentNullException and a missing file throws ArgumentException.
	/// </summary>
	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));

		if (!File.Exists(fileName))
			throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));

		// Read-only files are opened with OpenRead; other files are opened for reading with read
		// sharing, and OpenRead is tried instead when that open throws IOException.
		FileInfo info = new FileInfo(fileName);
		bool readOnly = !((info.Attributes & FileAttributes.ReadOnly) == 0);
		if (readOnly)
			return info.OpenRead();

		try
		{
			return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			return info.OpenRead();
		}
	}

	private static Stream OpenBytes(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 15));

		MemoryStream stream = new MemoryStream(buffer);
		return stream;
	}

	#endregion

	#region method

	/// <summary>
	/// Saves the changes back to the loaded document.
	/// </summary>
	public void SaveIncremental()
	{
		// The stream is rewound and must be writable. When the encryption state matches the loaded
		// state, the encryptor is unchanged and incremental update is allowed, Save writes into
		// m_stream from position 0 and the method returns.
		m_stream.Position = 0;

		if (!m_stream.CanWrite)
			throw new PdfException(PdfNamedAction.b("", 11));

		using (ObjectWriter writer = new ObjectWriter(m_stream))
		{
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.IsModified())
				&& FileStructure.IncrementalUpdate
				&& m_stream.CanWrite)
			{
				writer.Seek(0);
				Save(m_stream);
				return;
			}

			// Otherwise the output goes to m_cacheStream, and when the document came from a file,
			// m_stream is written over that file from its start.
			Save(m_cacheStream);

			if (!string.IsNullOrEmpty(m_fileName))
			{
				using (FileStream stream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
				{
					int n = (int)m_stream.Length;
					m_stream.Position = 0;
					byte[] buffer = new byte[n];
					m_stream.Read(buffer, 0, n);
					stream.Write(buffer, 0, n);
					stream.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when a form exists; otherwise creates an empty form and stores a reference to
	/// it in the catalog.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfNamedAction.b("", 19), new ObjectReference((IPdfWrapper)m_form));
			Catalog.Track(m_form);
		}
	}

	/// <summary>
	/// The name must be non-empty, and a form with no fields throws before any search.
	/// </summary>
	internal override bool VerifySignature(string name)
	{
		if (name == null || name == "")
			throw new ArgumentException(PdfNamedAction.b("", 13));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 13));

		// A missing signature field throws ApplicationException with the name in the message.
		PdfSignatureFieldWidget foundSig = FindSignatureField(form, name);

		if (foundSig == null)
			throw new ApplicationException(string.Format("Signature named '{0}' not found.", name));

		// The signature dictionary may be stored directly or behind a reference; when it is absent
		// the result is false.
		ObjectDictionary field = foundSig.Dictionary;
		bool isVerified;

		try
		{
			ObjectDictionary signature;
			if (field.GetValue(PdfNamedAction.b("", 13)) is ObjectReference)
				signature = (field.GetValue(PdfNamedAction.b("", 13)) as ObjectReference).Object as ObjectDictionary;
			else
				signature = field.GetValue(PdfNamedAction.b("", 13)) as ObjectDictionary;

			// Any exception from reading, verifying or casting inside this block is turned into an
			// ArgumentException carrying the name.
			if (signature == null)
			{
				isVerified = false;
			}
			else
			{
				ObjectArray byteRange = signature.GetValue(PdfNamedAction.b("", 13)) as ObjectArray;
				byte[] content = GetSignedContent(byteRange);
				bool verified = SignatureVerifier.Create(signature).Verify(content);

				if (verified)
				{
					// A cryptographically valid signature also needs the last byte range to end
					// exactly at the end of the document. For example, the range [0, 1000, 3000,
					// 500] ends at 3500, so a 3500-byte document passes and a 3600-byte document,
					// with data appended after signing, returns false.
					int length = 0;
					if (byteRange.Count >= 2)
					{
						int start = (byteRange[byteRange.Count - 2] as PdfNumber).IntValue;
						int count = (byteRange[byteRange.Count - 1] as PdfNumber).IntValue;
						length = start + count;
					}

					if (m_stream.Length != length)
						verified = false;
				}

				isVerified = verified;
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 13), name));
		}

		return isVerified;
	}

	/// <summary>
	/// Shares every check and exception of VerifySignature and negates its result.
	/// </summary>
	internal bool IsSignatureInvalid(string name)
	{
		return !VerifySignature(name);
	}

	/// <summary>
	/// A field matches when its parsed signature carries the name or when its dictionary holds a
	/// string entry equal to the name.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
	{
		PdfSignatureFieldWidget ret = null;

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			ret = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (ret == null)
				continue;

			ObjectDictionary dict = ret.Dictionary;

			if (ret.Signature != null && ret.Signature.SignatureName == name)
				return ret;

			if (dict != null
				&& dict.GetValue(PdfNamedAction.b("", 8)) != null
				&& (dict.GetValue(PdfNamedAction.b("", 8)) as FontUtils).Value == name)
				return ret;
		}

		return ret;
	}

	/// <summary>
	/// Returns true as soon as any kid of a signature field holds an entry whose string value
	/// matches; otherwise the result depends only on whether the AcroForm dictionary holds the
	/// checked key.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 9));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			ObjectDictionary dict = field.Dictionary;
			if (!dict.ContainsKey(PdfNamedAction.b("", 9)))
				continue;

			ObjectArray kids = ObjectStore.Dereference(dict.GetValue(PdfNamedAction.b("", 9))) as ObjectArray;
			foreach (ObjectDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.b("", 9))
					&& (ObjectStore.Dereference(kid.GetValue(PdfNamedAction.b("", 9))) as FontUtils).Value == PdfNamedAction.b("", 9))
					return true;
			}
		}

		// A missing AcroForm dictionary gives false.
		ObjectDictionary acroForm = ObjectStore.Dereference(Catalog.GetValue(PdfNamedAction.b("", 9))) as ObjectDictionary;
		if (acroForm == null || !acroForm.ContainsKey(PdfNamedAction.b("", 9)))
			return false;

		return true;
	}

	/// <summary>
	/// A signature field is removed from FieldsWidget when any of its kids holds the matching
	/// string entry; the same form checks as in HasSignatures run first.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 16));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			ObjectDictionary dict = field.Dictionary;
			if (!dict.ContainsKey(PdfNamedAction.b("", 16)))
				continue;

			ObjectArray kids = ObjectStore.Dereference(dict.GetValue(PdfNamedAction.b("", 16))) as ObjectArray;
			foreach (ObjectDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.b("", 16))
					&& (ObjectStore.Dereference(kid.GetValue(PdfNamedAction.b("", 16))) as FontUtils).Value == PdfNamedAction.b("", 16))
					form.FieldsWidget.Remove(field);
			}
		}

		// Afterwards the key is removed from the AcroForm dictionary when present.
		ObjectDictionary acroForm = ObjectStore.Dereference(Catalog.GetValue(PdfNamedAction.b("", 16))) as ObjectDictionary;
		if (acroForm.ContainsKey(PdfNamedAction.b("", 16)))
			acroForm.Remove(PdfNamedAction.b("", 16));
	}

	/// <summary>
	/// Gets the content of the PKCS#7 object of the signature.
	/// </summary>
	internal byte[] GetSignatureContents(string name)
	{
		// Returns null when no signature dictionary carries the name; a failed read of the entry
		// as a string throws ArgumentException with the name.
		ObjectDictionary signature = FindSignatureDictionary(name);

		if (signature == null)
			return null;

		try
		{
			return (signature.GetValue(PdfNamedAction.b("", 17)) as FontUtils).Bytes;
		}
		catch
		{
			throw new ArgumentException(string.Format("Signature named '{0}' not found.", name));
		}
	}

	/// <summary>
	/// The name must be non-empty. The first signature field whose string entry equals the name
	/// wins, and its dictionary is returned whether it is stored directly or behind a reference;
	/// null means no match.
	/// </summary>
	internal ObjectDictionary FindSignatureDictionary(string name)
	{
		if (name == null || name == "")
			throw new ArgumentException(PdfNamedAction.b("", 11));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 11));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			ObjectDictionary dict = field.Dictionary;
			if (dict == null || dict.GetValue(PdfNamedAction.b("", 11)) == null)
				continue;

			if (!((dict.GetValue(PdfNamedAction.b("", 11)) as FontUtils).Value == name))
				continue;

			// A referenced dictionary is resolved through the reference object; a direct one is
			// cast as is.
			if (dict.GetValue(PdfNamedAction.b("", 11)) is ObjectReference)
				return (dict.GetValue(PdfNamedAction.b("", 11)) as ObjectReference).Object as ObjectDictionary;

			return dict.GetValue(PdfNamedAction.b("", 11)) as ObjectDictionary;
		}

		return null;
	}

	/// <summary>
	/// Reads the signed byte ranges of the document.
	/// </summary>
	private byte[] GetSignedContent(ObjectArray byteRange)
	{
		// The byte range is read as (start, count) pairs; a trailing unpaired number is ignored.
		// Each pair must lie inside the document and the summed counts must not exceed its length,
		// otherwise PdfException is thrown. For example, [0, 100, 200, 50] in a 300-byte document
		// gives a 150-byte buffer.
		long streamLength = m_stream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			long start = (byteRange[2 * i] as PdfNumber).IntValue;
			long count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			if (start < 0 || count < 0 || start + count > streamLength)
				throw new PdfException("The signature byte range lies outside the document.");

			total += count;
			if (total > streamLength)
				throw new PdfException("The signature byte range lies outside the document.");
		}

		int length = (int)total;

		byte[] content = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			ReadAt(content, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
			offset = (byteRange[2 * i + 1] as PdfNumber).IntValue;
		}

		return content;
	}

	/// <summary>
	/// The stream position is restored after the read, so callers sharing m_stream keep their
	/// place; the returned count can be smaller than requested.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long current = m_stream.Position;
		m_stream.Seek(position, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, offset, count);
		m_stream.Seek(current, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection and registers the new one in the catalog's names, created
	/// first by CreateNames.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().AddNamedObject(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Replaces any cached collection and stores a reference to it in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfNamedAction.b("", 17), new ObjectReference((IPdfWrapper)m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// BeginSave runs first on both paths.
	/// </summary>
	public override void Save(Stream stream)
	{
		ObjectStore crossTable = null;

		using (ObjectWriter writer = new ObjectWriter(stream))
		{
			BeginSave();

			// Incremental saving needs an unchanged encryption state, incremental update enabled
			// and a header version that equals FileStructure.Version; ParseVersion(false) leaves
			// IncrementalUpdate untouched. The loaded bytes are copied first, then the objects are
			// written after them.
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.IsModified())
				&& FileStructure.IncrementalUpdate
				&& ParseVersion(false) == FileStructure.Version)
			{
				CopyOriginalContent(writer);
				m_savedIncrementally = true;
				WriteDocument(writer);
			}
			else
			{
				// A full rewrite swaps in a fresh object store over the same source stream and
				// encryption dictionary, and the finally block restores the original store even
				// when writing throws.
				crossTable = CrossTable;
				SetCrossTable(new ObjectStore(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
				CrossTable.SetDocument(this);

				try
				{
					WriteDocument(writer);
				}
				finally
				{
					SetCrossTable(crossTable);
				}
			}
		}
	}

	/// <summary>
	/// A form is created only when there are fields to add and none exists; fields are added in
	/// list order to the given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> lstFields)
	{
		if (lstFields.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}

		for (int i = 0; i < lstFields.Count; i++)
		{
			PdfField field = lstFields[i];
			Form.Fields.Add(field, page);
		}
	}

	/// <summary>
	/// Delegates to the page collection, which adds the clone to this document.
	/// </summary>
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ObjectArray> exclude)
	{
		PdfPageBase clone = Pages.Add(document, page, exclude);

		return clone;
	}

	/// <summary>
	/// Cached after the first call: the trailer entry is dereferenced, and when it is not a
	/// dictionary the base class information is used.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (m_documentInformation == null)
		{
			ObjectDictionary trailer = CrossTable.GetTrailer();
			ObjectDictionary info = ObjectStore.Dereference(trailer.GetValue(PdfNamedAction.b("", 0))) as ObjectDictionary;

			if (info == null)
				m_documentInformation = base.DocumentInformation;
			else
				m_documentInformation = new PdfDocumentInformation(info, Catalog);
		}
		return m_documentInformation;
	}

	/// <summary>
	/// Creates the form when it is missing, so the result comes from Form after EnsureFormWidget.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}

	/// <summary>
	/// Releases all resources used by the document.
	/// </summary>
	public override void Dispose()
	{
		// The finalizer is suppressed because Dispose(true) has already released the stream.
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Runs once: m_disposed makes later calls return at once.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (m_disposed)
			return;

		m_disposed = true;

		// Page renderers are disposed only on an explicit Dispose, not from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				var renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}

		// The stream is closed only when a constructor set m_closeStream, but the reference and
		// the cached objects are cleared in every case.
		if (m_closeStream && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}

		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Sections are cleared before the base close, and Dispose then releases the stream.
	/// </summary>
	public override void Close(bool disposing)
	{
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the stream, object store, catalog and cached
	/// collections with this document.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Writes the page labels of the document into the catalog.
	/// </summary>
	internal void BuildPageNumberTree()
	{
		// The labels dictionary is created in the catalog when missing, and its number array is
		// replaced on every call, so the labels are rebuilt from scratch.
		ObjectDictionary pageLabels = Catalog.GetValue(PdfNamedAction.b("", 14)) as ObjectDictionary;
		if (pageLabels == null)
		{
			pageLabels = new ObjectDictionary();
			Catalog.SetItem(PdfNamedAction.b("", 14), pageLabels);
		}

		// Each kid of the root page tree adds a pair of its first page index and its label. For
		// kids holding 3 and 2 pages the array becomes [0, label0, 3, label1].
		ObjectArray nums = new ObjectArray();
		pageLabels.SetItem(PdfNamedAction.b("", 14), nums);

		IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.b("", 14));
		ObjectDictionary pages = CrossTable.GetObject(pagesReference) as ObjectDictionary;
		ObjectArray kids = pages.GetValue(PdfNamedAction.b("", 14)) as ObjectArray;
		int pageIndex = 0;

		// m_pageNumbers needs an entry for each kid; a null entry is written as a default
		// PdfPageNumber.
		for (int i = 0; i < kids.Count; i++)
		{
			PdfPageNumber label = m_pageNumbers[i];
			if (label == null)
			{
				label = new PdfPageNumber();
			}

			nums.Add(new PdfNumber(pageIndex));
			ObjectReference kid = kids[i] as ObjectReference;
			ObjectDictionary kidDictionary = CrossTable.GetObject(kid) as ObjectDictionary;
			ObjectArray kidPages = kidDictionary.GetValue(PdfNamedAction.b("", 14)) as ObjectArray;
			// The start index grows by the size of each kid's own array, so the indices assume one
			// level of page tree below the root.
			pageIndex += kidPages.Count;
			nums.Add(((IPdfWrapper)label).GetElement());
		}
	}

	/// <summary>
	/// Reflects the result of InitializeSecurity during Load.
	/// </summary>
	internal override bool IsEncrypted()
	{
		return m_isEncrypted;
	}

	#endregion

	#region Init Data function

	/// <summary>
	/// The stream must be readable and seekable, otherwise ArgumentException is thrown before any
	/// state is set.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));

		m_stream = stream;
		FileTrailer trailer = new FileTrailer();
		SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		ObjectStore crossTable = new ObjectStore(stream, this);

		// When the cross-reference data did not load, object offsets are gathered by parsing the
		// stream and the table is rebuilt from them.
		if (!crossTable.GetCrossReference().IsLoaded)
		{
			XRefStreamParser parser = new XRefStreamParser(stream, crossTable.GetCrossReference());
			Dictionary<long, ObjectOffset> offsets = parser.Parse();
			crossTable.GetCrossReference().Rebuild(offsets, crossTable);
		}

		SetCrossTable(crossTable);
		// Security is set up before the catalog is created, so the encryptor is attached to the
		// object store before the catalog dictionary is read. The document information and version
		// steps need the catalog, so they follow it.
		m_isEncrypted = InitializeSecurity();
		SetCatalog(CreateCatalog());
		SyncDocumentInformation();
		InitializeVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// TaggedPdf is set only when the mark-info dictionary exists and holds the key.
	/// </summary>
	private void ReadMarkInfo()
	{
		ObjectDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(PdfNamedAction.b("", 3)) as ObjectDictionary;

		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 3)))
		{
			PdfBoolean marked = markInfo.GetValue(PdfNamedAction.b("", 3)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is parsed; passing true lets a 1.2 header turn off
	/// incremental update.
	/// </summary>
	private void InitializeVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ParseVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The default is 1.5, returned when the first line lacks the expected prefix or no further
	/// line exists. Values outside 1.0 to 1.7 also fall back to 1.5.
	/// </summary>
	private PdfVersion ParseVersion(bool updateStructure)
	{
		PdfVersion version = PdfVersion.Version1_5;
		ObjectReader reader = new ObjectReader(m_stream);
		reader.Seek(0);
		string header = reader.ReadLine();
		string catalogVersion = string.Empty;

		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 11)))
		{
			IPdfPrimitive value = Catalog.GetValue(PdfNamedAction.b("", 11));
			if (value is ObjectReference)
			{
				value = (value as ObjectReference).Object;
			}
			catalogVersion = string.Concat(PdfNamedAction.b("", 11), (value as PdfName).Value);
		}

		// The catalog version string is built from the prefix and the catalog's name value.
		if (!header.StartsWith(PdfNamedAction.b("", 11)))
			return version;

		header = reader.ReadLine();
		if (header == null)
			return version;

		// The catalog version replaces the header when it sorts higher, so a later version
		// declared in the catalog wins.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}

		switch (header)
		{
			case "%PDF-1.0":
				version = PdfVersion.Version1_0;
				break;
			case "%PDF-1.1":
				version = PdfVersion.Version1_1;
				break;
			case "%PDF-1.2":
				version = PdfVersion.Version1_2;
				if (updateStructure)
					FileStructure.IncrementalUpdate = false;
				break;
			case "%PDF-1.3":
				version = PdfVersion.Version1_3;
				break;
			case "%PDF-1.4":
				version = PdfVersion.Version1_4;
				break;
			case "%PDF-1.5":
				version = PdfVersion.Version1_5;
				break;
			case "%PDF-1.6":
				version = PdfVersion.Version1_6;
				break;
			case "%PDF-1.7":
				version = PdfVersion.Version1_7;
				break;
		}

		return version;
	}

	/// <summary>
	/// The tracker replaces the raw catalog dictionary in the object table, so later lookups of
	/// that dictionary yield the tracker, and the document actions are checked once here.
	/// </summary>
	private ObjectTracker CreateCatalog()
	{
		ObjectTracker catalog = new ObjectTracker(this, CrossTable.GetCatalogDictionary());
		PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);

		ObjectDictionary dictionary = catalog;
		if (dictionary != null)
		{
			CheckDocumentActions(dictionary);
		}
		return catalog;
	}

	/// <summary>
	/// The load flag is set when the first checked catalog entry, stored directly or behind a
	/// reference, holds one of the keys; the second entry is examined only when the flag is still
	/// false.
	/// </summary>
	private void CheckDocumentActions(ObjectDictionary catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.b("", 11)))
		{
			if (catalog.GetValue(PdfNamedAction.b("", 11)) is ObjectReference)
			{
				ObjectReference reference = catalog.GetValue(PdfNamedAction.b("", 11)) as ObjectReference;
				ObjectDictionary action = reference.Object as ObjectDictionary;
				if (action != null && action.ContainsKey(PdfNamedAction.b("", 11)))
					SetLoadFlag(true);
			}
			else if (catalog.GetValue(PdfNamedAction.b("", 11)) is ObjectDictionary)
			{
				ObjectDictionary action = catalog.GetValue(PdfNamedAction.b("", 11)) as ObjectDictionary;
				if (action.ContainsKey(PdfNamedAction.b("", 11)))
					SetLoadFlag(true);
				else if (action.ContainsKey(PdfNamedAction.b("", 11)))
					SetLoadFlag(true);
			}
		}

		if (GetLoadFlag() || !catalog.ContainsKey(PdfNamedAction.b("", 11)))
			return;

		if (catalog.GetValue(PdfNamedAction.b("", 11)) is ObjectReference)
		{
			ObjectReference reference = catalog.GetValue(PdfNamedAction.b("", 11)) as ObjectReference;
			ObjectDictionary actions = reference.Object as ObjectDictionary;

			if (actions != null && actions.ContainsKey(PdfNamedAction.b("", 11)))
			{
				SetLoadFlag(true);
				return;
			}

			if (actions != null && actions.ContainsKey(PdfNamedAction.b("", 11)))
				SetLoadFlag(true);
		}
		else if (catalog.GetValue(PdfNamedAction.b("", 11)) is ObjectDictionary)
		{
			ObjectDictionary actions = catalog.GetValue(PdfNamedAction.b("", 11)) as ObjectDictionary;

			if (actions.ContainsKey(PdfNamedAction.b("", 11)))
			{
				SetLoadFlag(true);
				return;
			}

			if (actions.ContainsKey(PdfNamedAction.b("", 11)))
				SetLoadFlag(true);
		}
	}

	/// <summary>
	/// Brings the document information in line with the XMP metadata.
	/// </summary>
	private void SyncDocumentInformation()
	{
		// The information dictionary is taken from the trailer; a direct value is wrapped in a
		// reference and added to the object collection.
		ObjectDictionary info = null;
		IPdfPrimitive value = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 6));

		if (value != null)
		{
			if (value is ObjectReference)
			{
				info = ObjectStore.Dereference(value) as ObjectDictionary;
			}
			else
			{
				ObjectReference reference = new ObjectReference(value);
				info = ObjectStore.Dereference(reference) as ObjectDictionary;
				CrossTable.GetObjectCollection().Add(info);
			}
		}

		// Only encrypted documents with XMP metadata are synced. Each information entry that
		// exists and differs from a non-empty XMP value is overwritten with the XMP value:
		// producer, creator, title, creator tool, creation date and modification date, the dates
		// formatted with the looked-up pattern.
		if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();

			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", 6)) as FontUtils).Value)
			{
				info.SetItem(PdfNamedAction.b("", 6), new FontUtils(metadata.PDFSchema.GetProducer()));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.DublinCoreSchema.GetCreator().GetItems() != null
				&& metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetValue(PdfNamedAction.b("", 6)) as FontUtils).Value)
			{
				info.SetItem(PdfNamedAction.b("", 6), new FontUtils(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetValue(PdfNamedAction.b("", 6)) as FontUtils).Value)
			{
				info.SetItem(PdfNamedAction.b("", 6), new FontUtils(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", 6)) as FontUtils).Value)
			{
				info.SetItem(PdfNamedAction.b("", 6), new FontUtils(metadata.BasicSchema.GetCreatorTool()));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.b("", 6)) as FontUtils).Value)
			{
				DateTime created = metadata.BasicSchema.GetCreateDate();
				info.SetItem(PdfNamedAction.b("", 6), new FontUtils(created.ToString(PdfNamedAction.b("", 6))));
			}

			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.b("", 6)) as FontUtils).Value)
			{
				DateTime modified = metadata.BasicSchema.GetModifyDate();
				info.SetItem(PdfNamedAction.b("", 6), new FontUtils(modified.ToString(PdfNamedAction.b("", 6))));
			}
		}

		// The wrapper replaces the raw dictionary in the object table, so later lookups use the
		// wrapped element.
		if (info != null)
		{
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IPdfWrapper)m_documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Initializes the security of an encrypted document.
	/// </summary>
	private bool InitializeSecurity()
	{
		// Without an encryption dictionary the document is treated as unencrypted and no handler
		// is set.
		bool encrypted = false;
		ObjectDictionary trailer = CrossTable.GetTrailer();
		ObjectDictionary encryptDictionary = CrossTable.GetEncryptDictionary();

		if (encryptDictionary == null)
			return encrypted;

		// A null password becomes empty, so documents that need no open password load without one.
		if (m_openPassword == null)
		{
			m_openPassword = string.Empty;
		}

		// A missing ID entry throws PdfDocumentException; the first element of the ID array is
		// passed to the password check.
		IPdfPrimitive id = trailer.GetValue(PdfNamedAction.b("", 3));
		if (id == null)
			throw new PdfDocumentException(PdfNamedAction.b("", 3));

		ObjectArray ids = id as ObjectArray;
		FontUtils firstId = ids[0] as FontUtils;
		encrypted = true;
		SecurityHandler handler = new SecurityHandler();

		if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 3)))
		{
			handler.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 3)) as PdfBoolean).Value);
		}
		handler.Load(encryptDictionary);

		// A wrong password throws here, before the catalog is read.
		if (!handler.CheckPassword(m_openPassword, firstId))
			throw new PdfDocumentException("Document could not be decrypted.");

		// The encryption dictionary is marked unmodified after loading, and the handler is
		// installed on both the security object and the object store so later reads decrypt.
		encryptDictionary.SetModified(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = handler;
		SetSecurity(security);
		CrossTable.SetEncryptor(handler);

		return encrypted;
	}

	/// <summary>
	/// Returns the dereferenced AcroForm dictionary, or null when the catalog has none.
	/// </summary>
	private ObjectDictionary GetAcroFormDictionary()
	{
		ObjectTracker catalog = Catalog;
		ObjectDictionary acroForm = ObjectStore.Dereference(catalog.GetValue(PdfNamedAction.b("", 4))) as ObjectDictionary;
		ObjectArray fields = new ObjectArray();

		if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 4)))
		{
			fields = acroForm.GetValue(PdfNamedAction.b("", 4)) as ObjectArray;
		}

		if (catalog.ContainsKey(PdfNamedAction.b("", 4)) && fields.Count == 0)
		{
			acroForm = ObjectStore.Dereference(catalog.GetValue(PdfNamedAction.b("", 4))) as ObjectDictionary;
		}

		return acroForm;
	}

	/// <summary>
	/// Null when the catalog holds no names dictionary.
	/// </summary>
	private ObjectDictionary GetNamesDictionary()
	{
		ObjectTracker catalog = Catalog;
		ObjectDictionary names = ObjectStore.Dereference(catalog.GetValue(PdfNamedAction.b("", 14))) as ObjectDictionary;
		return names;
	}

	/// <summary>
	/// The writer must know the document before anything is written.
	/// </summary>
	private void WriteDocument(ObjectWriter writer)
	{
		writer.SetDocument(this);

		// Page labels are built before the object store is saved, so the rebuilt labels are part
		// of the output.
		if (m_hasPageNumbers)
		{
			BuildPageNumberTree();
		}

		CrossTable.Save(writer);
		IncrementalXref xref = new IncrementalXref(writer);
		SetIncrementalXref(xref);
	}

	/// <summary>
	/// The whole loaded document is read in a single call and written first, so the appended
	/// objects follow the original bytes.
	/// </summary>
	private void CopyOriginalContent(ObjectWriter writer)
	{
		long length = m_stream.Length;
		byte[] buffer = new byte[length];
		m_stream.Position = 0;
		m_stream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Copies the stream into memory without its trailing zero bytes.
	/// </summary>
	private Stream TrimTrailingZeros(Stream pdfStream)
	{
		// The whole stream is read from position 0 into one array.
		byte[] document = new byte[pdfStream.Length];
		pdfStream.Position = 0;
		pdfStream.Read(document, 0, document.Length);

		// The scan moves back past trailing zero bytes; for example, 10 bytes ending in three
		// zeros give a 7-byte copy.
		int last = document.Length - 1;
		while (document[last] == 0)
		{
			last--;
		}

		byte[] trimmed = new byte[last + 1];
		Array.Copy(document, trimmed, last + 1);

		// The copy is written into a new memory stream, which becomes m_stream in Load.
		MemoryStream memStream = new MemoryStream();
		memStream.Write(trimmed, 0, trimmed.Length);
		return memStream;
	}

	#endregion
}
