/*
 * Opens an existing PDF from a file path, a byte array or a stream, copies its bytes into an
 * in-memory stream with trailing zero bytes cut off, and then parses cross references, encryption,
 * catalog, document information, version and mark info, in that order. Members such as the form,
 * bookmarks, attachments, document information and conformance level are read from the catalog on
 * first access and cached in fields. The signature helpers find signature fields in the loaded
 * form, read the signed byte ranges back out of the held stream and pass them to SignatureHelper.
 * Saving either appends to a copy of the original bytes or fully rewrites through a temporary
 * cross table that is restored afterwards.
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
/// Represents a PDF document.
/// </summary>
internal class SignableDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Password checked by ReadEncryption during Open; only the stream constructors that take a
	/// password set it, and ReadEncryption turns null into an empty string.
	/// </summary>
	private string m_password;
	/// <summary>
	/// The in-memory copy made by BlankCommentLine and assigned in Open; signature checks, version
	/// detection and incremental saves all read from this stream, not from the caller's stream.
	/// </summary>
	private Stream m_stream;
	private bool m_isEncrypted;
	private PdfFormWidget m_form;
	private bool hasWidget = false;
	private PdfBookmarkCollection m_bookmarks;
	/// <summary>
	/// When true, Dispose closes and disposes m_stream; the constructors set it after Open has run.
	/// </summary>
	private bool m_fileOpenMode;
	private bool m_disposed;
	private PdfDocumentInformation m_documentInformation;
	/// <summary>
	/// Target of the full, non-incremental save in SaveToFile; each constructor creates it before
	/// anything else.
	/// </summary>
	private MemoryStream m_storage;
	private PdfColorSpace m_colorSpace;
	private PdfAttachmentCollection m_attachments;
	private string m_language;
	private PdfPageNumber m_pageNumber;
	private PdfPageNumberCollection m_pageNumberCollection;
	/// <summary>
	/// Set by the PageNumbers setter; WriteDocument calls BuildPages only when it is true.
	/// </summary>
	private bool m_hasPageNumber;
	private bool m_isDirty;
	private string m_filename;
	private PdfConformanceLevel m_conformanceLevel;
	/// <summary>
	/// Set only by the incremental branch of Save.
	/// </summary>
	private bool m_incrementalSaved;
	private bool m_isFlattened;
	private PageTree m_pageTree;

	internal bool IsDirty
	{
		get { return m_isDirty; }
		set { m_isDirty = value; }
	}

	/// <summary>
	/// Add the application-specified page number into the list in file structure.
	/// </summary>
	public override PdfPageNumber PageNumbers
	{
		get { return m_pageNumber; }
		// Each assignment appends one entry instead of replacing the value, and the collection is
		// created on the first call; BuildPages later reads the entries by page-tree index, so the
		// order of assignment decides which label goes with which index.
		set
		{
			if (m_pageNumberCollection == null)
				m_pageNumberCollection = new PdfPageNumberCollection();

			m_hasPageNumber = true;
			m_pageNumberCollection.Add(value);
		}
	}

	internal string Language
	{
		get { return m_language; }
		set { m_language = value; }
	}

	/// <summary>
	/// Gets the PDF attachments.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once: with no names dictionary in the catalog, CreateAttachments makes an
			// empty collection and registers it; otherwise the existing names dictionary is
			// wrapped and handed to the catalog.
			if (m_attachments == null)
			{
				DictionaryObject names = GetNamesDictionary();
				if (names == null)
				{
					CreateAttachments();
				}
				else
				{
					m_attachments = new PdfAttachmentCollection(names, CrossTable);
					if (m_attachments != null)
						Catalog.SetAttachments(m_attachments);
				}
			}
			return m_attachments;
		}
	}

	/// <summary>
	/// Gets or sets the used PDF color space in the document.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only GrayScale and CMYK are kept as they are; any other stored value reads back as
			// RGB.
			if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK)
				return m_colorSpace;
			return PdfColorSpace.RGB;
		}

		set
		{
			// The setter normalises the same way, so assigning any value other than GrayScale or
			// CMYK stores RGB.
			if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
				m_colorSpace = value;
			else
				m_colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsFlattened
	{
		get { return m_isFlattened; }
		set { m_isFlattened = value; }
	}

	/// <summary>
	/// Gets the form object contained in the PDF Document.
	/// </summary>
	/// <returns>Document form.</returns>
	public override PdfForm LoadForm()
	{
		// Returns the cached form if there is one. Otherwise it builds the form from the AcroForm
		// dictionary and, unless widget loading is suppressed, loads widgets on every page. With
		// no AcroForm but IsFlattened set, it registers an empty form. If the form is still null,
		// it scans the page annotations once.
		int key = 13;
		if (m_form != null)
			return m_form;

		DictionaryObject acroForm = GetAcroFormDictionary();
		if (acroForm != null)
		{
			m_form = new PdfFormWidget(acroForm, CrossTable);
			if (m_form != null)
			{
				Catalog.SetForm(m_form);
				if (!PdfPageBase.SuppressWidgetLoading)
				{
					// The pages come from the document that owns the form's cross table rather
					// than from this instance directly.
					SignableDocument document = m_form.CrossTable.GetDocument() as SignableDocument;
					for (int i = 0; i < document.Pages.Count; i++)
					{
						PdfPageWidget pageWidget = document.Pages[i] as PdfPageWidget;
						if (pageWidget != null)
							pageWidget.LoadWidgets();
					}
				}
			}
		}
		else if (IsFlattened)
		{
			m_form = new PdfFormWidget(CrossTable);
			// Registers the new empty form in the catalog under the looked-up key before SetForm,
			// as EnsureForm does.
			Catalog.AddReference(PdfNamedAction.GetString("", key), new ReferenceHolder(m_form));
			Catalog.SetForm(m_form);
		}

		// hasWidget makes the annotation scan run at most once per instance, even when that scan
		// finds no fields and m_form stays null.
		if (m_form == null && !hasWidget)
		{
			hasWidget = true;
			processPageWidgetWithoutForm();
		}

		return m_form;
	}

	private void processPageWidgetWithoutForm()
	{
		// formWidget only serves as a factory for fields; the real form is created lazily below,
		// so a document whose annotations give no field keeps m_form null.
		PdfFormWidget formWidget = new PdfFormWidget(this.CrossTable);

		PdfField field = null;

		// When widget loading is suppressed, the method returns without touching any page.
		if (PdfPageBase.SuppressWidgetLoading)
			return;

		for (int i = 0; i < this.Pages.Count; i++)
		{
			PdfPageWidget pageObj = this.Pages[i] as PdfPageWidget;
			if (pageObj == null)
				continue;

			foreach (DictionaryObject widgetAnnot in pageObj.TerminalAnnotation)
			{
				field = formWidget.FieldsWidget.CreateField(widgetAnnot);
				if (field == null)
					continue;
				if (m_form == null)
				{
					m_form = new PdfFormWidget(this.CrossTable);
					this.Catalog.SetForm(m_form);
				}
				// The annotation dictionary and the field created from it are added together, so
				// TerminalFields and FieldsWidget grow in step.
				m_form.TerminalFields.Add(widgetAnnot);
				m_form.FieldsWidget.Add(field);
			}
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// If the catalog has an outlines entry and nothing is cached yet, the collection is
			// loaded from that dictionary and returned. Otherwise an empty collection is created
			// through CreateBookmarks, which also registers it in the catalog.
			int key = 18;
			if (Catalog.ContainsKey(PdfNamedAction.GetString("", key)) && m_bookmarks == null)
			{
				DictionaryObject outlines = ObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;
				m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				m_bookmarks.Load();
				return m_bookmarks;
			}
			if (m_bookmarks == null)
				m_bookmarks = CreateBookmarks();
			return m_bookmarks;
		}
	}

	internal PageTree GetPageTree()
	{
		// The page tree is created on the first call and reused after that.
		if (m_pageTree == null)
			m_pageTree = new PageTree(this);
		return m_pageTree;
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A result other than None is cached, so it is computed once. None is not cached, so
			// every get on a document with no match scans the output intents and the XMP metadata
			// again.
			int key = 7;
			if (m_conformanceLevel != PdfConformanceLevel.None)
				return m_conformanceLevel;

			ArrayObject outputIntents = Catalog.GetItem(PdfNamedAction.GetString("", key)) as ArrayObject;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					DictionaryObject intent = outputIntents.GetItem(i) as DictionaryObject;
					// Entries of the output-intents array that are not dictionaries are skipped.
					if (intent == null)
						continue;
					NameObject subtype = intent.GetItem(PdfNamedAction.GetString("", key)) as NameObject;
					if (subtype.GetValue() == PdfNamedAction.GetString("", key))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == PdfNamedAction.GetString("", key)
						&& DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
					{
						StringObject version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.GetString("", key)) as StringObject;
						if (version.GetValue() == PdfNamedAction.GetString("", key))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// The XMP scan runs when there are no output intents or when A1B was found from them;
			// if the scan finds no match, the level is reset to None, so an A1B result from the
			// intents is kept only when the XMP agrees.
			if (outputIntents == null | m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.GetString("", key);
				string conformanceName = PdfNamedAction.GetString("", key);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				// Walks two levels of the XMP root's children and first tests attributes, then
				// child elements' text; the found flag ends both loops at the first match.
				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						XmlAttribute part = child.Attributes[partName];
						XmlAttribute conformance = child.Attributes[conformanceName];
						if (part != null && conformance != null
							&& part.Value == PdfNamedAction.GetString("", key)
							&& conformance.Value == PdfNamedAction.GetString("", key))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						// Children whose inner XML lacks the marker string are skipped before the
						// element-text checks.
						if (!child.InnerXml.Contains(PdfNamedAction.GetString("", key)))
							continue;
						if (child[partName] != null && child[partName].InnerText == PdfNamedAction.GetString("", key)
							&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.GetString("", key))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (child[partName] != null && child[partName].InnerText == PdfNamedAction.GetString("", key)
							&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.GetString("", key))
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
		set { m_conformanceLevel = value; }
	}

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="filename">Name of the Pdf file.</param>
	public SignableDocument(string filename)
		: this(LoadFromFile(filename), true)
	{
		// Runs after the chained constructor has already opened the document, so these fields are
		// set last; m_fileOpenMode makes Dispose close the in-memory stream.
		m_fileOpenMode = true;
		m_filename = filename;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="filename">Name of the Pdf file.</param>
	/// <param name="password">To access to the PDF document, this password is used.</param>
	public SignableDocument(string filename, string password)
		: this(LoadFromFile(filename), password)
	{
		m_fileOpenMode = true;
		Language = password;
		m_filename = filename;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="buffer">Byte array.</param>
	public SignableDocument(byte[] buffer)
		: this(LoadFromBytes(buffer), true)
	{
		// The byte array is wrapped by LoadFromBytes and then copied again by BlankCommentLine, so
		// later changes to the caller's array do not affect the loaded document.
		m_fileOpenMode = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="buffer">Byte array.</param>
	/// <param name="password">To access to the PDF document, this password is used.</param>
	public SignableDocument(byte[] buffer, string password)
		: this(LoadFromBytes(buffer), password)
	{
		Language = password;
		m_fileOpenMode = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="stream">Stream.</param>
	/// <param name="closeOnDisposed">Indicates whether the original stream shoud be closed or not.</param>
	internal SignableDocument(Stream stream, bool closeOnDisposed)
	{
		// The storage stream is created before the null check, so it exists even when the
		// constructor throws.
		this.m_storage = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException("stream");

		// The whole source is copied into memory first, so the original can be disposed at once;
		// with closeOnDisposed it is disposed here, not when the document is disposed.
		Stream stream1 = this.BlankCommentLine(stream);
		if (closeOnDisposed)
			stream.Dispose();

		//
		// Open file as random access
		//
		this.Open(stream1);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="stream">Stream.</param>
	/// <param name="password">To access to the PDF document, this password is used.</param>
	/// <param name="closeOnDisposed">Indicates whether the original stream shoud be closed or not.</param>
	internal SignableDocument(Stream stream, string password, bool closeOnDisposed)
	{
		this.m_storage = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException("stream");

		Stream stream1 = this.BlankCommentLine(stream);
		if (closeOnDisposed)
			stream.Dispose();

		// Stored before Open because ReadEncryption, called from Open, checks it.
		this.m_password = password;

		//
		// Open file as random access
		//
		this.Open(stream1);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="stream">Stream.</param>
	public SignableDocument(Stream stream)
	{
		// This overload never disposes the caller's stream; m_fileOpenMode only lets Dispose close
		// the in-memory copy.
		m_storage = new MemoryStream();

		if (stream == null)
			throw new ArgumentNullException("stream");

		Stream instance = BlankCommentLine(stream);

		//
		// Open file as random access
		//
		Open(instance);

		m_fileOpenMode = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SignableDocument"/> class.
	/// </summary>
	/// <param name="stream">Stream.</param>
	/// <param name="password">To access to the PDF document, this password is used.</param>
	public SignableDocument(Stream stream, string password)
	{
		int key = 16;
		m_storage = new MemoryStream();

		if (stream == null)
			throw new ArgumentNullException("stream");

		// A null password throws, but an empty string is accepted and passed on to the password
		// check.
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", key));

		m_password = password;

		Stream instance = BlankCommentLine(stream);

		//
		// Open file as random access
		//
		Open(instance);
	}

	~SignableDocument()
	{
		// The finalizer skips per-page render cleanup but still closes m_stream when
		// m_fileOpenMode is set.
		Dispose(false);
	}

	/// <summary>
	/// Throws for a null name or a missing file. Read-only files are opened with OpenRead; other
	/// files are opened for reading with read sharing, and an IOException from that open makes it
	/// retry once with OpenRead.
	/// </summary>
	private static Stream LoadFromFile(string filename)
	{
		int key = 19;
		if (filename == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", key));

		if (!File.Exists(filename))
			throw new ArgumentException(PdfNamedAction.GetString("", key), PdfNamedAction.GetString("", key));

		FileInfo fileInfo = new FileInfo(filename);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
			return fileInfo.OpenRead();

		Stream result;
		try
		{
			result = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			result = fileInfo.OpenRead();
		}
		return result;
	}

	private static Stream LoadFromBytes(byte[] buffer)
	{
		int key = 0;
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.GetString("", key));
		// MemoryStream wraps the given array; the copy that the document keeps is made later by
		// BlankCommentLine.
		return new MemoryStream(buffer);
	}

	private Stream BlankCommentLine(Stream stream)
	{
		// Reads the entire source from position 0, so the source must support Length and seeking;
		// its current position is ignored.
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		int postion = data.Length - 1;
		// Walks back from the last byte past trailing zero bytes; a 10-byte stream whose last 3
		// bytes are zero gives a 7-byte result.
		while (data[postion] == 0)
		{
			postion--;
		}
		byte[] bytes = new byte[postion + 1];
		Array.Copy(data, bytes, postion + 1);
		data = null;
		// The returned stream is left positioned at its end after the write; readers set their own
		// position before reading.
		MemoryStream result = new MemoryStream();
		result.Write(bytes, 0, bytes.Length);
		bytes = null;
		return result;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Saves back to the loaded stream: incrementally into m_stream when the security state is
	/// unchanged and incremental updates are allowed, otherwise as a full save into m_storage,
	/// followed by a write to the original file when a file name is known.
	/// </summary>
	public void SaveToFile()
	{
		int key = 3;
		m_stream.Position = 0L;
		if (!m_stream.CanWrite)
			throw new PdfException(PdfNamedAction.GetString("", key));

		using (PdfStreamWriter writer = new PdfStreamWriter(m_stream))
		{
			// The incremental path needs the encryption state to match what was loaded, an
			// unchanged encryptor for encrypted files, the FileStructure incremental flag and a
			// writable stream.
			bool incremental = Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& m_stream.CanWrite;
			if (incremental)
			{
				writer.SetPosition(0L);
				Save(m_stream);
				return;
			}

			Save(m_storage);
			if (string.IsNullOrEmpty(m_filename))
				return;

			// Opened with FileMode.Open, so the file named at construction must still exist or
			// this throws.
			using (FileStream fileStream = new FileStream(m_filename, FileMode.Open, FileAccess.Write))
			{
				int length = (int)m_stream.Length;
				m_stream.Position = 0L;
				byte[] data = new byte[length];
				m_stream.Read(data, 0, length);
				fileStream.Write(data, 0, length);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Creates a blank form instance if the document has none.
	/// </summary>
	public void EnsureForm()
	{
		// Does nothing when a form already exists; otherwise it registers an empty form in the
		// catalog and sets it, as LoadForm does for flattened documents.
		int key = 6;
		if (m_form != null)
			return;

		m_form = new PdfFormWidget(this.CrossTable);
		this.Catalog.AddReference(PdfNamedAction.GetString("", key), new ReferenceHolder(m_form));
		this.Catalog.SetForm(m_form);
	}

	/// <summary>
	/// An empty or null name throws ArgumentException, and a form with no fields throws
	/// ApplicationException. The method resolves the signature dictionary, collects the bytes named
	/// by its byte-range array and verifies them through SignatureHelper. A successful check still
	/// fails if the last range does not end exactly at the end of m_stream.
	/// </summary>
	internal override bool VerifySignature(string fieldName)
	{
		int key = 3;
		if (fieldName == null || fieldName == "")
			throw new ArgumentException(PdfNamedAction.GetString("", key));

		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", key));

		PdfSignatureFieldWidget pdfSignature = GetPdfSignatureFieldWidgetWithName(form, fieldName);
		if (pdfSignature == null)
			throw new ApplicationException(string.Format(PdfNamedAction.GetString("", key), fieldName));

		DictionaryObject fieldDictionary = pdfSignature.Dictionary;
		bool result = false;
		try
		{
			DictionaryObject dict;
			ReferenceHolder reference = fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as ReferenceHolder;
			// The signature value may be an indirect reference or a direct dictionary; both forms
			// are handled, and if neither gives a dictionary the method returns false.
			if (reference != null)
				dict = reference.GetObject() as DictionaryObject;
			else
				dict = fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as DictionaryObject;

			if (dict == null)
				return false;

			ArrayObject pdfArray = dict.GetItem(PdfNamedAction.GetString("", key)) as ArrayObject;
			byte[] data = GetSignedData(pdfArray);
			result = SignatureHelper.Create(dict).Verify(data);
			if (result)
			{
				// The last pair is taken as offset and length; for ranges [0 100 300 50] dataSize
				// is 350, so a 350-byte stream passes while a 400-byte one fails, which catches
				// bytes appended after signing.
				int dataSize = 0;
				if (pdfArray.GetCount() >= 2)
				{
					int offset = (pdfArray.GetItem(pdfArray.GetCount() - 2) as NumberObject).IntValue();
					int length = (pdfArray.GetItem(pdfArray.GetCount() - 1) as NumberObject).IntValue();
					dataSize = offset + length;
				}
				if (m_stream.Length != dataSize)
					result = false;
			}
		}
		catch (System.Exception)
		{
			// Any exception raised inside the try, including from SignatureHelper, is rethrown as
			// an ArgumentException carrying the field name.
			throw new ArgumentException(string.Format(PdfNamedAction.GetString("", key), fieldName));
		}
		return result;
	}

	internal bool IsSignatureInvalid(string fieldName)
	{
		// Inverts VerifySignature and passes on its exceptions unchanged.
		return !this.VerifySignature(fieldName);
	}

	/// <summary>
	/// Get PdfSignatureFieldWidget by fieldName
	/// </summary>
	/// <returns>PdfSignatureFieldWidget</returns>
	private PdfSignatureFieldWidget GetPdfSignatureFieldWidgetWithName(PdfFormWidget form, string fieldName)
	{
		int key = 0;
		PdfSignatureFieldWidget result = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			result = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (result == null)
				continue;

			DictionaryObject fieldDictionary = result.Dictionary;
			if (result.Signature != null && result.Signature.SignatureName == fieldName)
				return result;

			if (fieldDictionary != null
				&& fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) != null
				&& (fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue() == fieldName)
				return result;
		}
		return null;
	}

	/// <summary>
	/// Determines whether the document contains signature fields.
	/// </summary>
	internal bool ContainsSignature()
	{
		// Returns true on the first signature field that has a kid whose string entry equals the
		// looked-up value. Failing that, the answer is whether the AcroForm dictionary holds a
		// certain key, and it is false when there is no AcroForm dictionary.
		int key = 8;
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", key));

		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
				continue;

			DictionaryObject fieldDictionary = signatureField.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.GetString("", key)))
				continue;

			ArrayObject kids = ObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.GetString("", key))) as ArrayObject;
			foreach (DictionaryObject kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.GetString("", key))
					&& (ObjectResolver.Dereference(kid.GetItem(PdfNamedAction.GetString("", key))) as StringObject).GetValue() == PdfNamedAction.GetString("", key))
				{
					return true;
				}
			}
		}

		DictionaryObject acroForm = ObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;
		if (acroForm == null)
			return false;
		return acroForm.ContainsKey(PdfNamedAction.GetString("", key));
	}

	/// <summary>
	/// Removes the signature fields that are no longer valid.
	/// </summary>
	internal void ClearInvalidSignatures()
	{
		// Removes from FieldsWidget each signature field that has a kid matching the same test as
		// ContainsSignature, then removes a certain entry from the AcroForm dictionary if it is
		// present.
		int key = 16;
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", key));

		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
				continue;

			DictionaryObject fieldDictionary = signatureField.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.GetString("", key)))
				continue;

			ArrayObject kids = ObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.GetString("", key))) as ArrayObject;
			foreach (DictionaryObject kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.GetString("", key))
					&& (ObjectResolver.Dereference(kid.GetItem(PdfNamedAction.GetString("", key))) as StringObject).GetValue() == PdfNamedAction.GetString("", key))
				{
					form.FieldsWidget.Remove(signatureField);
				}
			}
		}

		DictionaryObject acroForm = ObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;
		if (acroForm.ContainsKey(PdfNamedAction.GetString("", key)))
			acroForm.Remove(PdfNamedAction.GetString("", key));
	}

	/// <summary>
	/// Returns null when the field has no signature dictionary, when its contents entry is a
	/// NullObject, or when reading the contents throws; unlike ReadSignedContents, errors are
	/// absorbed here.
	/// </summary>
	internal byte[] GetSignatureBytes(string fieldName)
	{
		int key = 0;
		DictionaryObject signature = GetSignatureDictionary(fieldName);
		if (signature == null)
			return null;

		byte[] result;
		try
		{
			IPdfObject contents = signature.GetItem(PdfNamedAction.GetString("", key));
			if (contents is NullObject)
				result = null;
			else
				result = SignatureHelper.Create(signature).GetContents();
		}
		catch
		{
			return null;
		}
		return result;
	}

	internal byte[] ReadSignedContents(string fieldName)
	{
		int key = 17;
		DictionaryObject signature = GetSignatureDictionary(fieldName);
		if (signature == null)
			return null;

		byte[] result;
		try
		{
			// Any failure, such as the entry not being a StringObject, becomes an
			// ArgumentException naming the field.
			result = (signature.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.GetString("", key), fieldName));
		}
		return result;
	}

	/// <summary>
	/// Validates the name, then returns the value dictionary of the first signature field whose
	/// string entry equals fieldName, following an indirect reference if there is one. It returns
	/// null when no field matches.
	/// </summary>
	internal DictionaryObject GetSignatureDictionary(string fieldName)
	{
		int key = 11;
		if (fieldName == null || fieldName == "")
			throw new ArgumentException(PdfNamedAction.GetString("", key));

		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.GetString("", key));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
				continue;

			DictionaryObject fieldDictionary = signatureField.Dictionary;
			if (fieldDictionary == null
				|| fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) == null
				|| (fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue() != fieldName)
				continue;

			ReferenceHolder reference = fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as ReferenceHolder;
			if (reference != null)
				return reference.GetObject() as DictionaryObject;
			return fieldDictionary.GetItem(PdfNamedAction.GetString("", key)) as DictionaryObject;
		}
		return null;
	}

	/// <summary>
	/// The byte-range array holds (start, length) pairs; the buffer size is the sum of the lengths,
	/// so [0 100 300 50] gives a 150-byte buffer, and an odd trailing element is ignored by the
	/// division by two.
	/// </summary>
	private byte[] GetSignedData(ArrayObject byteRange)
	{
		int length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			length += (byteRange.GetItem(2 * i + 1) as NumberObject).IntValue();
		}

		byte[] data = new byte[length];
		length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			// Each range is read from its start position in m_stream into the buffer at the
			// current write offset.
			ReadStream(data, (byteRange.GetItem(2 * i) as NumberObject).IntValue(), length, (byteRange.GetItem(2 * i + 1) as NumberObject).IntValue());
			length = (byteRange.GetItem(2 * i + 1) as NumberObject).IntValue();
		}
		return data;
	}

	private int ReadStream(byte[] buffer, int position, int offset, int count)
	{
		// The stream position is saved and restored so that callers sharing m_stream keep their
		// place; the byte count returned is ignored by GetSignedData.
		long current = m_stream.Position;
		m_stream.Seek((long)position, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, offset, count);
		m_stream.Seek(current, SeekOrigin.Begin);
		return read;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection and makes sure the catalog has a names dictionary before
		// registering the new collection as its embedded files.
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		int key = 9;
		// Replaces any cached collection and adds a reference to the new one into the catalog.
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.AddReference(PdfNamedAction.GetString("", key), new ReferenceHolder(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// Saves whole PDF Document to the stream.
	/// </summary>
	/// <param name="stream">Stream.</param>
	public override void Save(Stream stream)
	{
		using (PdfStreamWriter buff = new PdfStreamWriter(stream))
		{
			// PrepareSave runs before the branch, so both save paths write the prepared state.
			PrepareSave();
			// Incremental save needs the same conditions as SaveToFile plus a file version equal
			// to the one read at load; GetFileVersion(false) leaves the incremental flag alone.
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& GetFileVersion(false) == FileStructure.Version)
			{
				// The original bytes are copied to the output first, and WriteDocument then writes
				// after them.
				CopyOriginalContent(buff);
				m_incrementalSaved = true;
				WriteDocument(buff);
				return;
			}

			ObjectResolver crossTable = CrossTable;
			// A full rewrite swaps in a fresh ObjectResolver built from the current objects and
			// encryption dictionary, and ModifyReferences adjusts references against it.
			base.SetCrossTable(new ObjectResolver(crossTable.GetObjectCollection(), crossTable.GetEncryptionDictionary()));
			CrossTable.ModifyReferences(this);
			try
			{
				WriteDocument(buff);
			}
			finally
			{
				// The original cross table is restored in finally, so the document keeps its
				// loaded cross table even if writing fails.
				base.SetCrossTable(crossTable);
			}
		}
	}

	/// <summary>
	/// Add PdfField.
	/// </summary>
	/// <param name="pdfDocument">pdfDocument</param>
	/// <param name="pdfPage">pdfPage</param>
	/// <param name="pdfFields">pdfFields</param>
	internal override void AddFields(PdfDocumentBase pdfDocument, PdfPageBase pdfPage, List<PdfField> pdfFields)
	{
		// An empty list does nothing and does not create a form; otherwise a form is ensured first
		// and each field is added against the given page.
		if (pdfFields.Count > 0)
		{
			if (Form == null)
				EnsureForm();
			int i = 0, count = pdfFields.Count;
			while (i < count)
			{
				PdfField pdfField = pdfFields[i];
				Form.Fields.Add(pdfField, pdfPage);
				i++;
			}
		}
	}

	/// <summary>
	/// Clone page
	/// </summary>
	/// <param name="pdfDocument">pdfDocument</param>
	/// <param name="pdfPage">pdfPage</param>
	/// <param name="newRefList">newRefList</param>
	internal override PdfPageBase ClonePage(PdfDocumentBase pdfDocument, PdfPageBase pdfPage, List<ArrayObject> newRefList)
	{
		PdfPageBase pdfPageBase = Pages.ClonePage(pdfDocument, pdfPage, newRefList);
		return pdfPageBase;
	}

	/// <summary>
	/// Get pdf document infomation
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Usually already set by ReadDocumentInformation during Open. If it is not, the
			// trailer entry is read here, and when it is not a dictionary the base class's default
			// information is used and cached.
			int key = 13;
			if (m_documentInformation == null)
			{
				DictionaryObject trailer = CrossTable.GetTrailer();
				DictionaryObject secondaryDic = ObjectResolver.Dereference(trailer.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;

				if (secondaryDic != null)
				{
					this.m_documentInformation = new PdfDocumentInformation(secondaryDic, Catalog);
				}
				else
				{
					m_documentInformation = base.DocumentInformation;
				}
			}
			return m_documentInformation;
		}
	}

	/// <summary>
	/// Get PdfForm
	/// </summary>
	internal override PdfForm GetForm()
	{
		// Makes sure a form exists before returning it, so a form is created even for documents
		// that had none.
		PdfFormWidget pdfForm = Form as PdfFormWidget;
		if (pdfForm == null)
			EnsureForm();
		return Form;
	}

	#endregion

	#region IDisposable interface

	/// <summary>
	/// Clean up.
	/// </summary>
	public override void Dispose()
	{
		Dispose(true);
		// Suppressing finalization stops the finalizer from running Dispose(false) after a full
		// dispose.
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((LanvoDex.PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// Clean up.
	/// </summary>
	/// <param name="disposeManaged">Is managed ?</param>
	private void Dispose(bool disposeManaged)
	{
		// The flag is set before any cleanup, so a second call or a call from the finalizer does
		// nothing.
		if (m_disposed)
			return;
		m_disposed = true;

		// Per-page render documents are disposed only on the managed path, since the finalizer
		// must not touch other managed objects.
		if (disposeManaged && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				RenderDocument renderDoc = page.RenderPage;

				if (renderDoc != null)
					renderDoc.Dispose();
			}
		}
		if (m_fileOpenMode && m_stream != null)
		{
			this.m_stream.Close();
			this.m_stream.Dispose();
		}
		// References are cleared on both paths, so the form, pages and bookmarks are gone after
		// disposal even when the stream was not closed.
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	#endregion

	#region ICloneable interface

	/// <summary>
	/// Close the document.
	/// </summary>
	/// <param name="closeStream"></param>
	public override void Close(bool closeStream)
	{
		// Clears the sections, lets the base class close, and then disposes; Dispose's guard keeps
		// a later Dispose call harmless.
		m_sections = null;
		base.Close(closeStream);
		Dispose();
	}

	/// <summary>
	/// Clone.
	/// </summary>
	/// <returns></returns>
	public override object Clone()
	{
		// MemberwiseClone is shallow, so the clone shares m_stream, the cross table and the cached
		// members; disposing either instance can close the stream that the other still uses.
		return MemberwiseClone();
	}

	#endregion

	internal void BuildPages()
	{
		// Gets or creates a dictionary in the catalog and puts a fresh array into it, then, for
		// each kid of the page-tree root, adds the kid's starting page index followed by its
		// page-number element. Root kids holding 3 and 2 pages give the entries 0, label, 3,
		// label.
		int key = 9;
		DictionaryObject primitive = Catalog.GetItem(PdfNamedAction.GetString("", key)) as DictionaryObject;
		if (primitive == null)
		{
			primitive = new DictionaryObject();
			Catalog.SetItem(PdfNamedAction.GetString("", key), primitive);
		}

		ArrayObject primitive1 = new ArrayObject();
		primitive.SetItem(PdfNamedAction.GetString("", key), primitive1);
		IPdfObject pagesReference = Catalog.GetItem(PdfNamedAction.GetString("", key));
		DictionaryObject pages = CrossTable.GetObject(pagesReference) as DictionaryObject;
		ArrayObject kids = pages.GetItem(PdfNamedAction.GetString("", key)) as ArrayObject;
		int index = 0;
		for (int j = 0; j < kids.GetCount(); j++)
		{
			PdfPageNumber pageNumber = m_pageNumberCollection[j];
			// A missing entry for a given index falls back to a default PdfPageNumber.
			if (pageNumber == null)
				pageNumber = new PdfPageNumber();
			primitive1.Add(new NumberObject(index));
			ReferenceHolder kidReference = kids.GetItem(j) as ReferenceHolder;
			DictionaryObject kid = CrossTable.GetObject(kidReference) as DictionaryObject;
			ArrayObject pageKids = kid.GetItem(PdfNamedAction.GetString("", key)) as ArrayObject;
			// Each root kid must be a node with its own kids array; its count moves the start
			// index on for the next entry.
			index += pageKids.GetCount();
			primitive1.Add(((IPdfPrimitive)pageNumber).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		get { return m_isEncrypted; }
	}

	/// <summary>
	/// Requires a readable and seekable stream. The order matters: cross references are loaded
	/// before the trailer is read, encryption is read before the catalog so the cross table has its
	/// encryptor, and the version is read after the catalog because GetFileVersion consults it.
	/// </summary>
	private void Open(Stream stream)
	{
		int key = 13;
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.GetString("", key), PdfNamedAction.GetString("", key));

		m_stream = stream;
		TrailerInfo trailerInfo = new TrailerInfo();
		base.SetTrailerInfo(trailerInfo);
		m_sections = new PdfSectionCollection(this);
		ObjectResolver crossTable = new ObjectResolver(stream, this);
		// The reader runs only when the ObjectResolver constructor has not already loaded the
		// cross references.
		if (!crossTable.GetCrossReferences().IsLoaded)
		{
			CrossReferenceReader reader = new CrossReferenceReader(stream, crossTable.GetCrossReferences());
			Dictionary<long, CrossReferenceTable.Entry> entries = reader.Read();
			crossTable.GetCrossReferences().Load(entries, crossTable);
		}

		base.SetCrossTable(crossTable);
		m_isEncrypted = ReadEncryption();
		base.SetCatalog(LoadCatalog());
		ReadDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		int key = 7;
		DictionaryObject markInfo = CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.GetString("", key)) as DictionaryObject;
		// TaggedPdf is changed only when the mark-info dictionary holds the entry; otherwise
		// FileStructure keeps its current value.
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.GetString("", key)))
		{
			BooleanObject marked = markInfo.GetItem(PdfNamedAction.GetString("", key)) as BooleanObject;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		// LoadFile is set only around the version read; passing true lets a version-1.2 file turn
		// off incremental updates.
		FileStructure.LoadFile = true;
		FileStructure.Version = GetFileVersion(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion GetFileVersion(bool checkIncremental)
	{
		int key = 18;
		// Version1_5 is the default returned for a header without the expected prefix, a missing
		// second token or a token that matches no known version.
		PdfVersion version = PdfVersion.Version1_5;
		TokenReader reader = new TokenReader(m_stream);
		reader.SetPosition(0L);
		string header = reader.ReadToken();
		string catalogVersion = string.Empty;

		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.GetString("", key)))
		{
			IPdfObject versionObject = Catalog.GetItem(PdfNamedAction.GetString("", key));
			ReferenceHolder reference = versionObject as ReferenceHolder;
			if (reference != null)
				versionObject = reference.GetObject();
			// When the catalog holds a version name, it is given the same prefix as the header
			// token so the two can be compared as strings.
			catalogVersion = string.Concat(PdfNamedAction.GetString("", key), (versionObject as NameObject).GetValue());
		}

		if (!header.StartsWith(PdfNamedAction.GetString("", key)))
			return version;

		header = reader.ReadToken();
		if (header == null)
			return version;

		// The catalog version replaces the header token when string.Compare ranks it higher, so
		// the greater of the two wins.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
			header = catalogVersion;

		if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_0;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_1;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_2;
			// Only the version-1.2 match with checkIncremental set disables incremental updates.
			if (checkIncremental)
				FileStructure.IncrementalUpdate = false;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_3;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_4;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_5;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_6;
		}
		else if (header == PdfNamedAction.GetString("", key))
		{
			version = PdfVersion.Version1_7;
		}
		return version;
	}

	private CatalogDictionary LoadCatalog()
	{
		CatalogDictionary catalog = new CatalogDictionary(this, CrossTable.GetCatalogDictionary());
		// The raw catalog dictionary is replaced in PdfObjects by its wrapper, so later lookups of
		// that object get the CatalogDictionary.
		PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
		DetectDirtyState(catalog);
		return catalog;
	}

	/// <summary>
	/// Sets IsDirty when a catalog entry, held directly or by reference, contains certain keys. The
	/// second check runs only if the first did not already mark the document dirty.
	/// </summary>
	private void DetectDirtyState(DictionaryObject catalog)
	{
		int key = 0;
		if (catalog.ContainsKey(PdfNamedAction.GetString("", key)))
		{
			ReferenceHolder reference = catalog.GetItem(PdfNamedAction.GetString("", key)) as ReferenceHolder;
			if (reference != null)
			{
				DictionaryObject dictionary = reference.GetObject() as DictionaryObject;
				if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.GetString("", key)))
					IsDirty = true;
			}
			else
			{
				DictionaryObject dictionary = catalog.GetItem(PdfNamedAction.GetString("", key)) as DictionaryObject;
				if (dictionary != null
					&& (dictionary.ContainsKey(PdfNamedAction.GetString("", key)) || dictionary.ContainsKey(PdfNamedAction.GetString("", key))))
					IsDirty = true;
			}
		}

		if (IsDirty || !catalog.ContainsKey(PdfNamedAction.GetString("", key)))
			return;

		ReferenceHolder holder = catalog.GetItem(PdfNamedAction.GetString("", key)) as ReferenceHolder;
		if (holder != null)
		{
			DictionaryObject dictionary = holder.GetObject() as DictionaryObject;
			if (dictionary != null
				&& (dictionary.ContainsKey(PdfNamedAction.GetString("", key)) || dictionary.ContainsKey(PdfNamedAction.GetString("", key))))
				IsDirty = true;
		}
		else
		{
			DictionaryObject dictionary = catalog.GetItem(PdfNamedAction.GetString("", key)) as DictionaryObject;
			if (dictionary != null
				&& (dictionary.ContainsKey(PdfNamedAction.GetString("", key)) || dictionary.ContainsKey(PdfNamedAction.GetString("", key))))
				IsDirty = true;
		}
	}

	private void ReadDocumentInformation()
	{
		int key = 12;
		DictionaryObject info = null;
		// Reads the information entry from the trailer. A direct dictionary is wrapped in a
		// ReferenceHolder and added to the indirect objects so it is handled like an indirect one.
		IPdfObject infoObject = CrossTable.GetTrailer().GetItem(PdfNamedAction.GetString("", key));
		if (infoObject != null)
		{
			if (infoObject is ReferenceHolder)
			{
				info = ObjectResolver.Dereference(infoObject) as DictionaryObject;
			}
			else
			{
				ReferenceHolder reference = new ReferenceHolder(infoObject);
				info = ObjectResolver.Dereference(reference) as DictionaryObject;
				CrossTable.GetIndirectObjects().Add(info);
			}
		}

		// Only for encrypted documents with XMP metadata: each information entry that exists is
		// overwritten with the matching XMP value when that value is non-empty and differs from
		// it.
		if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();

			if (info.ContainsKey(PdfNamedAction.GetString("", key))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.GetString("", key), new StringObject(metadata.PDFSchema.GetProducer()));
			}

			if (info.ContainsKey(PdfNamedAction.GetString("", key))
				&& metadata.DublinCoreSchema.GetTitle().GetValues() != null
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.GetString("", key), new StringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
			}

			if (info.ContainsKey(PdfNamedAction.GetString("", key))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.GetString("", key), new StringObject(metadata.DublinCoreSchema.GetCreator().GetValue()));
			}

			if (info.ContainsKey(PdfNamedAction.GetString("", key))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.GetString("", key), new StringObject(metadata.BasicSchema.GetCreatorTool()));
			}

			if (info.ContainsKey(PdfNamedAction.GetString("", key))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				// Dates are written as strings through DateTime.ToString with the looked-up
				// format, not copied from the XMP text.
				info.SetItem(PdfNamedAction.GetString("", key), new StringObject(createDate.ToString(PdfNamedAction.GetString("", key))));
			}

			if (info.ContainsKey(PdfNamedAction.GetString("", key))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.GetString("", key)) as StringObject).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetItem(PdfNamedAction.GetString("", key), new StringObject(modifyDate.ToString(PdfNamedAction.GetString("", key))));
			}
		}

		if (info != null)
		{
			// The dictionary is wrapped and the wrapper's element replaces it in PdfObjects, so
			// DocumentInformation finds it already set.
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IPdfPrimitive)m_documentInformation).GetElement());
		}
	}

	private bool ReadEncryption()
	{
		int key = 2;
		bool encrypted = false;
		DictionaryObject trailer = CrossTable.GetTrailer();
		DictionaryObject encryptionDictionary = CrossTable.GetEncryptionDictionary();
		// Without an encryption dictionary the document is treated as unencrypted and no security
		// object is set.
		if (encryptionDictionary == null)
			return encrypted;

		if (m_password == null)
			m_password = string.Empty;

		IPdfObject idObject = trailer.GetItem(PdfNamedAction.GetString("", key));
		// An encrypted file must have the trailer ID array; a missing one throws.
		if (idObject == null)
			throw new PdfDocumentException(PdfNamedAction.GetString("", key));

		ArrayObject ids = idObject as ArrayObject;
		// The first element of the ID array is the document ID used for the password check; a
		// wrong password throws a PdfDocumentException.
		StringObject documentId = ids.GetItem(0) as StringObject;
		encrypted = true;
		StandardEncryptor encryptor = new StandardEncryptor();
		if (encryptionDictionary.ContainsKey(PdfNamedAction.GetString("", key)))
			encryptor.SetEncryptMetadata((encryptionDictionary.GetItem(PdfNamedAction.GetString("", key)) as BooleanObject).GetValue());

		encryptor.ReadFrom(encryptionDictionary);
		if (!encryptor.CheckPassword(m_password, documentId))
			throw new PdfDocumentException(PdfNamedAction.GetString("", key));

		// After a successful check, the same encryptor is installed in the document's security and
		// in the cross table.
		encryptionDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	private DictionaryObject GetAcroFormDictionary()
	{
		int key = 14;
		CatalogDictionary catalog = Catalog;
		DictionaryObject acroForm = ObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;
		ArrayObject fields = new ArrayObject();
		// The fields array starts empty, so a missing AcroForm dictionary or missing entry counts
		// as no fields.
		if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.GetString("", key)))
			fields = acroForm.GetItem(PdfNamedAction.GetString("", key)) as ArrayObject;

		// When no fields are listed and the catalog holds the entry, the lookup is done again and
		// its result replaces acroForm.
		if (catalog.ContainsKey(PdfNamedAction.GetString("", key)) && fields.GetCount() == 0)
			acroForm = ObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;

		return acroForm;
	}

	private DictionaryObject GetNamesDictionary()
	{
		int key = 3;
		CatalogDictionary catalog = Catalog;
		DictionaryObject names = ObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.GetString("", key))) as DictionaryObject;
		return names;
	}

	private void WriteDocument(PdfStreamWriter writer)
	{
		writer.SetDocument(this);
		// Page labels are rebuilt into the catalog just before the cross table is written, so they
		// are part of the output.
		if (m_hasPageNumber)
			BuildPages();

		CrossTable.WriteTo(writer);
		PdfWriterContext context = new PdfWriterContext(writer);
		// A writer context is attached after writing has finished.
		base.SetWriterContext(context);
	}

	private void CopyOriginalContent(PdfStreamWriter writer)
	{
		// The entire loaded stream is copied from its start, so the incremental output begins with
		// the exact original bytes.
		long length = m_stream.Length;
		byte[] data = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(data, 0, (int)length);
		writer.Write(data);
	}
}
