/*
 * Opens an existing PDF from a file path, byte array or stream, keeps its bytes in a seekable
 * source stream, and lazily exposes the form, bookmarks, attachments, document information and
 * conformance level read from the catalog. Load builds the trailer, object resolver, security and
 * catalog in a fixed order, then syncs metadata and reads the header version and mark info. The
 * signature helpers search the form's field widgets by name, resolve each field's signature
 * dictionary and read the signed byte ranges straight from the source stream. Save either copies
 * the source bytes and appends an incremental update, or rewrites everything through a temporary
 * resolver. Dispose releases page renderers and closes the source stream only when the document
 * owns it.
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

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by DetectChanges while the catalog is created; nothing in this class resets it.
	/// </summary>
	internal bool IsDirty
	{
		get
		{
			return m_isDirty;
		}
		set
		{
			m_isDirty = value;
		}
	}

	/// <summary>
	/// The getter reads m_pageNumber, while the setter appends each assigned value to the
	/// m_pageNumbers collection and raises the changed flag.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			// This flag is what makes SaveDocument call WritePageLabels, so every assignment leads
			// to page labels being rewritten on the next save.
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}

	internal string Password
	{
		get
		{
			return m_password;
		}
		set
		{
			m_password = value;
		}
	}

	/// <summary>
	/// Built once: an existing attachments dictionary from the catalog is wrapped and registered
	/// with the catalog; otherwise CreateAttachments makes an empty collection and stores it in
	/// m_attachments itself.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (m_attachments == null)
			{
				PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary != null)
				{
					m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
					Catalog.SetAttachments(m_attachments);
				}
				else
				{
					CreateAttachments();
				}
			}
			return m_attachments;
		}
	}

	/// <summary>
	/// Only RGB, GrayScale and CMYK are kept; any other value is stored as RGB, so setting any
	/// other enum member reads back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK)
			{
				return m_colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
			{
				m_colorSpace = value;
				return;
			}
			m_colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsCompressed
	{
		get
		{
			return m_isCompressed;
		}
		set
		{
			m_isCompressed = value;
		}
	}

	/// <summary>
	/// Built on first access. An existing form dictionary is wrapped and every page's widgets are
	/// loaded unless SkipWidgetLoading is set. Without one, an empty form is created only when
	/// IsCompressed is true; otherwise the property stays null, which is why AddFields and GetForm
	/// call EnsureForm.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			int key = 17;
			if (m_form == null)
			{
				PdfDictionary formDictionary = GetAcroFormDictionary();
				if (formDictionary != null)
				{
					m_form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(m_form);
					if (!PdfPageBase.SkipWidgetLoading)
					{
						// The page list is taken from the document that owns the form's cross
						// table and is fetched again on each pass; pages that are not
						// PdfPageWidget are skipped.
						for (int i = 0; i < (m_form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
						{
							PdfPageWidget page = (m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget;
							if (page != null)
							{
								page.LoadWidgets();
							}
						}
					}
				}
				else if (IsCompressed)
				{
					m_form = new PdfFormWidget(CrossTable);
					Catalog.SetEntry(PdfNamedAction.b(string.Empty, key), new PdfReferenceObject(m_form));
					Catalog.SetForm(m_form);
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// Once m_bookmarks is set, both branches are skipped and the cached collection is returned. On
	/// first access an existing catalog entry is dereferenced, wrapped and initialized; otherwise
	/// CreateBookmarks adds a new outline entry to the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			int key = 1;
			if (Catalog.ContainsKey(PdfNamedAction.b(string.Empty, key)) && m_bookmarks == null)
			{
				PdfDictionary outlines = PdfObjectResolver.Dereference(Catalog.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
				m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				m_bookmarks.Initialize();
			}
			else if (m_bookmarks == null)
			{
				m_bookmarks = CreateBookmarks();
			}
			return m_bookmarks;
		}
	}

	/// <summary>
	/// A non-None cached value is returned at once. Otherwise the output-intent array is scanned,
	/// then the XMP metadata is checked when there is no array or the scan gave PDF/A-1b. If the
	/// XMP check finds nothing, the level becomes None, so a PDF/A-1b result from the intents is
	/// kept only when the metadata agrees.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			int key = 10;
			if (m_conformanceLevel != PdfConformanceLevel.None)
			{
				return m_conformanceLevel;
			}
			PdfArray outputIntents = Catalog.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					// Entries that are not dictionaries are skipped rather than failing the scan.
					PdfDictionary outputIntent = outputIntents.GetItem(i) as PdfDictionary;
					if (outputIntent == null)
					{
						continue;
					}
					PdfNameObject subtype = outputIntent.Get(PdfNamedAction.b(string.Empty, key)) as PdfNameObject;
					if (subtype.GetValue() == PdfNamedAction.b(string.Empty, key))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == PdfNamedAction.b(string.Empty, key) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b(string.Empty, key)))
					{
						PdfStringObject trapped = DocumentInformation.Dictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject;
						if (trapped.GetValue() == PdfNamedAction.b(string.Empty, key))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// Worked case: intents give Pdf_A1B, XMP has no matching part and conformance pair, so
			// found stays false and the level ends as None; an X-1a result skips this block and is
			// kept.
			if (outputIntents == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.b(string.Empty, key);
				string conformanceName = PdfNamedAction.b(string.Empty, key);
				XmlElement xmpMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				foreach (XmlNode node in xmpMetadata.ChildNodes)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						// The first test reads the part and conformance values as attributes of
						// the child node; the second reads them as inner text of child elements.
						XmlAttribute partAttribute = child.Attributes[partName];
						XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
						if (partAttribute != null && conformanceAttribute != null
							&& partAttribute.Value == PdfNamedAction.b(string.Empty, key)
							&& conformanceAttribute.Value == PdfNamedAction.b(string.Empty, key))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (child.InnerXml.Contains(PdfNamedAction.b(string.Empty, key))
							&& child[partName].InnerText == PdfNamedAction.b(string.Empty, key)
							&& child[conformanceName].InnerText == PdfNamedAction.b(string.Empty, key))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
					}
					// Ends the outer loop as soon as the inner loop has found a match.
					if (found)
					{
						break;
					}
				}
				if (!found)
				{
					m_conformanceLevel = PdfConformanceLevel.None;
				}
			}
			return m_conformanceLevel;
		}
		set
		{
			m_conformanceLevel = value;
		}
	}

	/// <summary>
	/// The path and byte-array constructors go through the private constructor with disposeSource
	/// set, so the opened stream is copied into memory and then disposed; m_ownsStream makes
	/// Dispose close that in-memory copy.
	/// </summary>
	public PdfFileDocument(string fileName) : this(OpenStream(fileName), true)
	{
		m_ownsStream = true;
		m_fileName = fileName;
	}

	/// <summary>
	/// This overload goes through the (Stream, string) constructor, which loads the opened file
	/// stream itself without copying, so m_stream is the file stream and m_ownsStream makes Dispose
	/// close it.
	/// </summary>
	public PdfFileDocument(string fileName, string password) : this(OpenStream(fileName), password)
	{
		m_ownsStream = true;
		Password = password;
		m_fileName = fileName;
	}

	/// <summary>
	/// MemoryStream wraps the array without copying it, but the private constructor copies it
	/// again, so later changes to the caller's array are not seen.
	/// </summary>
	public PdfFileDocument(byte[] data) : this(OpenStream(data), true)
	{
		m_ownsStream = true;
	}

	public PdfFileDocument(byte[] data, string password) : this(OpenStream(data), password)
	{
		Password = password;
		m_ownsStream = true;
	}

	/// <summary>
	/// m_saveStream is created before anything else because SaveToFile writes into it. The source
	/// is copied before it is disposed, and only the copy is loaded.
	/// </summary>
	private PdfFileDocument(Stream stream, bool disposeSource)
	{
		m_saveStream = new MemoryStream();
		int key = 4;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		Stream copy = CopyToMemory(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		Load(copy);
	}

	/// <summary>
	/// The caller's stream is copied but never disposed, and m_ownsStream stays false, so Dispose
	/// does not close the in-memory copy.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		m_saveStream = new MemoryStream();
		int key = 4;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		Stream copy = CopyToMemory(stream);
		Load(copy);
	}

	/// <summary>
	/// The password must be non-null and is stored before Load because InitializeSecurity reads
	/// m_openPassword during loading. The stream is loaded directly, so it must stay readable and
	/// seekable for the document's lifetime.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		m_saveStream = new MemoryStream();
		int key = 8;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		m_openPassword = password;
		Load(stream);
	}

	/// <summary>
	/// Runs only when Dispose was not called; Dispose(false) skips page renderers but still closes
	/// an owned stream.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// Throws for a null or non-existent path before any stream is opened.
	/// </summary>
	private static Stream OpenStream(string fileName)
	{
		int key = 10;
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, key), PdfNamedAction.b(string.Empty, key));
		}
		FileInfo file = new FileInfo(fileName);
		// Read-only files are opened for reading only, so SaveToFile later fails its CanWrite
		// check for them.
		bool isReadOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return file.OpenRead();
		}
		// Read-write access with FileShare.Read is tried first so the document can be written
		// back; an IOException falls back to a read-only stream.
		try
		{
			return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return file.OpenRead();
		}
	}

	private static Stream OpenStream(byte[] data)
	{
		int key = 7;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, key));
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// Saves into m_saveStream first, then writes into the source stream itself, throwing
	/// PdfException when that stream is not writable. With a file name, the whole source stream is
	/// then written over the file from its start.
	/// </summary>
	public void SaveToFile()
	{
		int key = 6;
		Save(m_saveStream);
		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b(string.Empty, key));
		}
		PdfWriter writer = new PdfWriter(m_stream);
		try
		{
			// An incremental update is appended at the end of the existing bytes; a full save
			// writes the complete document from position 0.
			if (FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				SaveDocument(writer);
			}
			else
			{
				writer.SetPosition(0L);
				Save(m_stream);
			}
			if (string.IsNullOrEmpty(m_fileName))
			{
				return;
			}
			FileStream file = new FileStream(m_fileName, FileMode.Open, FileAccess.Write);
			try
			{
				// The cast to int means the stream length must fit in an int for this copy.
				int length = (int)m_stream.Length;
				m_stream.Position = 0;
				byte[] data = new byte[length];
				m_stream.Read(data, 0, length);
				file.Write(data, 0, length);
				file.Flush();
			}
			finally
			{
				file.Dispose();
			}
		}
		finally
		{
			writer.Dispose();
		}
	}

	/// <summary>
	/// Creates an empty form only when m_form is null and registers it in the catalog by reference,
	/// the same steps as the IsCompressed branch of Form; it reads the field directly and does not
	/// look for an existing form dictionary.
	/// </summary>
	public void EnsureForm()
	{
		int key = 17;
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.SetEntry(PdfNamedAction.b(string.Empty, key), new PdfReferenceObject(m_form));
			Catalog.SetForm(m_form);
		}
	}

	/// <summary>
	/// Rejects a null or empty name and a form with no fields, finds the named signature field,
	/// resolves its signature dictionary (direct or by reference) and reads the bytes its byte
	/// range covers. If the next signature field has a different name entry, the signature is
	/// checked against that field's byte range instead. A missing signature dictionary gives false;
	/// any exception in the try block is rethrown as ArgumentException carrying the name.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		int key = 19;
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, key));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b(string.Empty, key));
			}
		}
		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b(string.Empty, key), signatureName));
		}
		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			if (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) is PdfReferenceObject)
			{
				signature = (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfReferenceObject).GetObject() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			// A second lookup is tried when the first one does not yield an array.
			PdfArray byteRange = signature.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
			if (byteRange == null)
			{
				byteRange = signature.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
			}
			byte[] signedBytes = ReadSignedRange(byteRange);
			// FindNextSignatureField returns the field after the match, or the match itself when
			// it is the last field.
			PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
			PdfDictionary nextDictionary = nextField == null ? null : nextField.Dictionary;
			if (nextDictionary != null && nextDictionary.Get(PdfNamedAction.b(string.Empty, key)) != null
				&& (nextDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue() != signatureName)
			{
				PdfArray nextByteRange = nextDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
				if (nextByteRange == null)
				{
					nextByteRange = nextDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
				}
				byte[] nextSignedBytes = ReadSignedRange(nextByteRange);
				return PdfSignatureHandler.Create(signature).Verify(nextSignedBytes);
			}
			return PdfSignatureHandler.Create(signature).Verify(signedBytes);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, key), signatureName));
		}
	}

	/// <summary>
	/// Non-signature widgets are skipped. A field matches first by its Signature object's name,
	/// then by a string entry in its dictionary; null means no field matched.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		int key = 5;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (fieldDictionary != null && fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) != null
				&& (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any signature field's array holds an entry whose dereferenced string equals a
	/// fixed name; otherwise the result depends only on whether the form dictionary in the catalog
	/// contains a certain key. An empty field list throws ApplicationException rather than
	/// returning false.
	/// </summary>
	internal bool HasSignatures()
	{
		int key = 12;
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b(string.Empty, key));
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.b(string.Empty, key)))
			{
				continue;
			}
			PdfArray references = PdfObjectResolver.Dereference(fieldDictionary.Get(PdfNamedAction.b(string.Empty, key))) as PdfArray;
			// The foreach casts each array item to PdfDictionary, so every item must be a
			// dictionary.
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b(string.Empty, key))
					&& (PdfObjectResolver.Dereference(reference.Get(PdfNamedAction.b(string.Empty, key))) as PdfStringObject).GetValue() == PdfNamedAction.b(string.Empty, key))
				{
					return true;
				}
			}
		}
		PdfDictionary acroForm = PdfObjectResolver.Dereference(Catalog.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
		if (acroForm == null)
		{
			return false;
		}
		if (!acroForm.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes every signature field that passes the same test as HasSignatures, then deletes an
	/// entry from the form dictionary in the catalog when present.
	/// </summary>
	internal void RemoveSignature()
	{
		int key = 15;
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b(string.Empty, key));
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.b(string.Empty, key)))
			{
				continue;
			}
			PdfArray references = PdfObjectResolver.Dereference(fieldDictionary.Get(PdfNamedAction.b(string.Empty, key))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b(string.Empty, key))
					&& (PdfObjectResolver.Dereference(reference.Get(PdfNamedAction.b(string.Empty, key))) as PdfStringObject).GetValue() == PdfNamedAction.b(string.Empty, key))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionary acroForm = PdfObjectResolver.Dereference(Catalog.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
		if (acroForm.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			acroForm.Remove(PdfNamedAction.b(string.Empty, key));
		}
	}

	/// <summary>
	/// Matches by the dictionary's string entry first, then by the Signature object's name. For
	/// fields A, B, C where B matches, the result is C cast to a signature field, which is null if
	/// C is another kind of field. With no match, the result is the last widget's cast.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
	{
		int key = 8;
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) != null
				&& (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			// The match is returned only when it is the last field in the list.
			if (i != form.FieldsWidget.Count - 1)
			{
				return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return field;
		}
		return field;
	}

	/// <summary>
	/// Uses the same name matching as FindNextSignatureField and returns the contents decoded by
	/// the handler for the first matching field. Errors while resolving or decoding become
	/// ArgumentException; no match returns null.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		int key = 18;
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, key));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b(string.Empty, key));
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) != null
				&& (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue() == signatureName;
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
				PdfDictionary signature;
				if (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) is PdfReferenceObject)
				{
					signature = (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfReferenceObject).GetObject() as PdfDictionary;
				}
				else
				{
					signature = fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
				}
				return PdfSignatureHandler.Create(signature).GetContents();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, key), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike GetSignatureContents, a field matches only by the string entry in its dictionary, not
	/// by its Signature object's name. The result is the raw bytes of a string entry in the
	/// signature dictionary.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		int key = 16;
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, key));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b(string.Empty, key));
			}
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) == null)
			{
				continue;
			}
			if ((fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) is PdfReferenceObject)
				{
					signature = (fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfReferenceObject).GetObject() as PdfDictionary;
				}
				else
				{
					signature = fieldDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
				}
				return (signature.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, key), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Treats the array as start/count pairs; an odd trailing item is ignored because the count is
	/// halved. The first pass checks that each pair lies inside the source stream and that the
	/// total fits, which sizes the buffer. Example: on a 400-byte stream, [0, 100, 300, 50] passes
	/// because 100 and 350 are within 400, giving 150 bytes; a pair [350, 100] throws because it
	/// would end at 450.
	/// </summary>
	private byte[] ReadSignedRange(PdfArray byteRange)
	{
		long streamLength = m_stream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetItem(2 * i) as PdfIntegerObject).GetValue();
			int count = (byteRange.GetItem(2 * i + 1) as PdfIntegerObject).GetValue();
			if (start < 0 || count < 0 || (long)start + count > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			length += count;
			if (length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] data = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int count = (byteRange.GetItem(2 * i + 1) as PdfIntegerObject).GetValue();
			if ((long)offset + count > data.Length)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			ReadAt(data, (byteRange.GetItem(2 * i) as PdfIntegerObject).GetValue(), offset, count);
			offset = count;
		}
		return data;
	}

	/// <summary>
	/// Saves and restores m_stream's position so reading a range does not disturb other readers;
	/// the returned count can be smaller than requested.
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
	/// Always replaces any cached collection with an empty one, making sure the catalog has a names
	/// dictionary and registering the collection there as its embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Replaces any cached collection and stores a reference to the new one in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		int key = 8;
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetEntry(PdfNamedAction.b(string.Empty, key), new PdfReferenceObject(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// PrepareForSave runs before either path. The incremental path is taken only when the
	/// encryption state matches the loaded file (and an existing encryptor is unchanged),
	/// incremental update is on, and the header version equals FileStructure.Version. It then
	/// copies the original bytes and appends the changes.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			PrepareForSave();
			// GetFileVersion is called with false so this comparison does not change FileStructure
			// settings.
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& GetFileVersion(false) == FileStructure.Version)
			{
				CopySourceTo(writer);
				SaveDocument(writer);
				return;
			}
			// For a full rewrite, a fresh resolver over the same source stream and encryption
			// dictionary replaces the current one while the document is written.
			PdfObjectResolver crossTable = CrossTable;
			base.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
			CrossTable.SetDocument(this);
			try
			{
				SaveDocument(writer);
			}
			finally
			{
				// The original resolver is restored even if writing throws, so the document keeps
				// its loaded object table.
				base.SetCrossTable(crossTable);
			}
		}
		finally
		{
			writer.Dispose();
		}
	}

	/// <summary>
	/// A form is created only when there are fields to add; an empty list leaves the document
	/// unchanged.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			EnsureForm();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			Form.Fields.Add(fields[i], page);
		}
	}

	/// <summary>
	/// Page import is handled by the page collection, which receives the source document and the
	/// reference arrays.
	/// </summary>
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> references)
	{
		return Pages.Import(document, page, references);
	}

	/// <summary>
	/// Usually already set by SyncInformationWithMetadata during Load. Otherwise the trailer's info
	/// entry is dereferenced, and the base class's information object is used when it is missing or
	/// not a dictionary.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			int key = 14;
			if (m_documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.GetTrailer();
				PdfDictionary info = PdfObjectResolver.Dereference(trailer.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
				if (info == null)
				{
					m_documentInformation = base.DocumentInformation;
				}
				else
				{
					m_documentInformation = new PdfDocumentInformation(info, Catalog);
				}
			}
			return m_documentInformation;
		}
	}

	/// <summary>
	/// Guarantees a form: Form is read first so an existing form dictionary is loaded, and
	/// EnsureForm creates an empty one only when that gives no PdfFormWidget.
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
	/// SuppressFinalize prevents the finalizer from running a second Dispose(false) after this
	/// call.
	/// </summary>
	public override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// m_disposed is set first, so repeated calls do nothing. Page renderers are disposed only on
	/// the explicit path; the owned stream is closed on both paths; the cached stream, form, pages
	/// and bookmarks are then cleared.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (m_disposed)
		{
			return;
		}
		m_disposed = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PdfPageEnumerator renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (m_ownsStream && m_stream != null)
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
	/// Close always ends with Dispose, so a closed document cannot be reused; InitializeSecurity
	/// also calls it before throwing on a wrong password.
	/// </summary>
	public override void Close(bool dispose)
	{
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the source stream, catalog, resolver and
	/// caches; disposing one closes a stream the other still uses when it is owned.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Makes sure the catalog has a page-labels dictionary and replaces its numbers array. For each
	/// kid of the root pages node, it writes that kid's starting page index followed by its label.
	/// Example: kids with 3 and 2 entries give [0, label0, 3, label1]. m_pageNumbers is indexed by
	/// kid position, and a null entry gets a default PdfPageNumber.
	/// </summary>
	internal void WritePageLabels()
	{
		int key = 3;
		PdfDictionary labels = Catalog.Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.SetProperty(PdfNamedAction.b(string.Empty, key), labels);
		}
		PdfArray numbers = new PdfArray();
		labels.SetProperty(PdfNamedAction.b(string.Empty, key), numbers);
		IPdfPrimitive pagesEntry = Catalog.Get(PdfNamedAction.b(string.Empty, key));
		PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			numbers.Add(new PdfIntegerObject(pageIndex));
			PdfReferenceObject kid = kids.GetItem(i) as PdfReferenceObject;
			PdfDictionary kidDictionary = CrossTable.GetObject(kid) as PdfDictionary;
			PdfArray kidPages = kidDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
			// The index advances by the number of items in the kid's own array, so kids are
			// counted as groups rather than single pages.
			pageIndex += kidPages.GetCount();
			numbers.Add(((IPdfWrapper)pageNumber).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}

	/// <summary>
	/// The stream must be readable and seekable. The order matters: the resolver must exist before
	/// security reads its trailer and encryption dictionary, and the encryptor is installed before
	/// the catalog is read.
	/// </summary>
	private void Load(Stream stream)
	{
		int key = 9;
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, key), PdfNamedAction.b(string.Empty, key));
		}
		m_stream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfObjectResolver crossTable = new PdfObjectResolver(stream);
		crossTable.SetDocument(this);
		base.SetCrossTable(crossTable);
		// When the password check fails, the document is closed and loading stops with an
		// exception.
		m_isEncrypted = InitializeSecurity();
		// The catalog must exist before SyncInformationWithMetadata, which reads
		// Catalog.GetMetadata.
		base.SetCatalog(CreateCatalog());
		SyncInformationWithMetadata();
		ReadVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// FileStructure.TaggedPdf is changed only when the catalog has the mark-info dictionary and it
	/// holds the boolean entry.
	/// </summary>
	private void ReadMarkInfo()
	{
		int key = 14;
		PdfDictionary markInfo = CrossTable.GetDocumentCatalog().Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			PdfBooleanObject marked = markInfo.Get(PdfNamedAction.b(string.Empty, key)) as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		FileStructure.Version = GetFileVersion(true);
	}

	/// <summary>
	/// Reads the first two tokens from the start of the source. Version 1.5 is returned when the
	/// first token lacks the expected prefix, the second token is missing, or it is not recognized.
	/// </summary>
	private PdfVersion GetFileVersion(bool updateStructure)
	{
		int key = 8;
		PdfVersion version = PdfVersion.Version1_5;
		PdfTokenReader reader = new PdfTokenReader(m_stream);
		reader.SetPosition(0L);
		string token = reader.GetNextToken();
		if (!token.StartsWith(PdfNamedAction.b(string.Empty, key)))
		{
			return version;
		}
		token = reader.GetNextToken();
		if (token == null)
		{
			return version;
		}
		if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_0;
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_1;
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_2;
			// Only this version turns incremental update off, and only when updateStructure is
			// true, as in ReadVersion during Load.
			if (updateStructure)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_3;
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_4;
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_5;
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_6;
		}
		else if (token == PdfNamedAction.b(string.Empty, key))
		{
			version = PdfVersion.Version1_7;
		}
		return version;
	}

	/// <summary>
	/// DetectChanges runs on the new catalog wrapper, so IsDirty reflects the catalog as loaded.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
		PdfObjects.Reregister(CrossTable.GetDocumentCatalog(), catalog);
		DetectChanges(catalog);
		return catalog;
	}

	/// <summary>
	/// Checks two catalog entries, each of which may be a reference or a direct dictionary, and
	/// marks the document dirty when either contains one of two keys.
	/// </summary>
	private void DetectChanges(PdfDictionary catalog)
	{
		int key = 19;
		if (catalog.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			PdfDictionary entry = null;
			if (catalog.Get(PdfNamedAction.b(string.Empty, key)) is PdfReferenceObject)
			{
				PdfReferenceObject reference = catalog.Get(PdfNamedAction.b(string.Empty, key)) as PdfReferenceObject;
				entry = reference.GetObject() as PdfDictionary;
			}
			else if (catalog.Get(PdfNamedAction.b(string.Empty, key)) is PdfDictionary)
			{
				entry = catalog.Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
			}
			if (entry != null && (entry.ContainsKey(PdfNamedAction.b(string.Empty, key)) || entry.ContainsKey(PdfNamedAction.b(string.Empty, key))))
			{
				IsDirty = true;
			}
		}
		// Skipped once the first check has marked the document dirty.
		if (!IsDirty && catalog.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			PdfDictionary entry = null;
			if (catalog.Get(PdfNamedAction.b(string.Empty, key)) is PdfReferenceObject)
			{
				PdfReferenceObject reference = catalog.Get(PdfNamedAction.b(string.Empty, key)) as PdfReferenceObject;
				entry = reference.GetObject() as PdfDictionary;
			}
			else if (catalog.Get(PdfNamedAction.b(string.Empty, key)) is PdfDictionary)
			{
				entry = catalog.Get(PdfNamedAction.b(string.Empty, key)) as PdfDictionary;
			}
			if (entry != null && (entry.ContainsKey(PdfNamedAction.b(string.Empty, key)) || entry.ContainsKey(PdfNamedAction.b(string.Empty, key))))
			{
				IsDirty = true;
			}
		}
	}

	private void SyncInformationWithMetadata()
	{
		int key = 3;
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.GetTrailer().Get(PdfNamedAction.b(string.Empty, key));
		// A missing info entry leaves info null, so m_documentInformation is not set here and
		// DocumentInformation falls back later.
		if (infoEntry != null)
		{
			if (infoEntry is PdfReferenceObject)
			{
				info = PdfObjectResolver.Dereference(infoEntry) as PdfDictionary;
			}
			else
			{
				// A direct value is wrapped in a reference so it goes through the same
				// dereferencing as an indirect one.
				info = PdfObjectResolver.Dereference(new PdfReferenceObject(infoEntry)) as PdfDictionary;
			}
		}
		// Only for encrypted documents with XMP metadata: each existing info entry whose XMP
		// counterpart (producer, title, creator, creator tool, create and modify dates) is
		// non-empty and differs is overwritten with the XMP value.
		if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.b(string.Empty, key))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue())
			{
				info.SetProperty(PdfNamedAction.b(string.Empty, key), new PdfStringObject(metadata.PDFSchema.GetProducer()));
			}
			// The title comes from the first value of the Dublin Core title list.
			if (info.ContainsKey(PdfNamedAction.b(string.Empty, key))
				&& metadata.DublinCoreSchema.GetTitle().GetValues() != null
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue())
			{
				info.SetProperty(PdfNamedAction.b(string.Empty, key), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.b(string.Empty, key))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetText() != (info.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue())
			{
				info.SetProperty(PdfNamedAction.b(string.Empty, key), new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetText()));
			}
			if (info.ContainsKey(PdfNamedAction.b(string.Empty, key))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue())
			{
				info.SetProperty(PdfNamedAction.b(string.Empty, key), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.b(string.Empty, key))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetProperty(PdfNamedAction.b(string.Empty, key), new PdfStringObject(createDate.ToString(PdfNamedAction.b(string.Empty, key))));
			}
			if (info.ContainsKey(PdfNamedAction.b(string.Empty, key))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.b(string.Empty, key)) as PdfStringObject).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetProperty(PdfNamedAction.b(string.Empty, key), new PdfStringObject(modifyDate.ToString(PdfNamedAction.b(string.Empty, key))));
			}
		}
		// The info dictionary is wrapped and registered with its wrapper's element whether or not
		// the sync above ran.
		if (info != null)
		{
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Reregister(info, ((IPdfWrapper)m_documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Returns false at once when there is no encryption dictionary. Otherwise the trailer must
	/// carry an ID array, whose first string is used with the open password to check access.
	/// </summary>
	private bool InitializeSecurity()
	{
		int key = 18;
		bool isEncrypted = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptionDictionary = CrossTable.GetEncryptionDictionary();
		if (encryptionDictionary == null)
		{
			return isEncrypted;
		}
		// A missing open password is tried as an empty one.
		if (m_openPassword == null)
		{
			m_openPassword = string.Empty;
		}
		IPdfPrimitive idEntry = trailer.Get(PdfNamedAction.b(string.Empty, key));
		if (idEntry == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, key));
		}
		PdfArray ids = idEntry as PdfArray;
		PdfStringObject id = ids.GetItem(0) as PdfStringObject;
		isEncrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptionDictionary.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			encryptor.SetEncryptMetadata((encryptionDictionary.Get(PdfNamedAction.b(string.Empty, key)) as PdfBooleanObject).GetValue());
		}
		encryptor.ReadEncryptionDictionary(encryptionDictionary);
		// A failed check closes the document before throwing, so the stream is released.
		if (!encryptor.CheckPassword(m_openPassword, id))
		{
			Close(true);
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, key));
		}
		// On success the encryptor is installed both in the document's security settings and in
		// the resolver.
		encryptionDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return isEncrypted;
	}

	/// <summary>
	/// Dereferences the form entry from the catalog; when its field array is empty, a second
	/// catalog lookup replaces the result.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		int key = 2;
		PdfCatalog catalog = Catalog;
		PdfDictionary form = PdfObjectResolver.Dereference(catalog.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (form != null && form.ContainsKey(PdfNamedAction.b(string.Empty, key)))
		{
			fields = form.Get(PdfNamedAction.b(string.Empty, key)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.b(string.Empty, key)) && fields.GetCount() == 0)
		{
			form = PdfObjectResolver.Dereference(catalog.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
		}
		return form;
	}

	private PdfDictionary GetAttachmentsDictionary()
	{
		int key = 17;
		PdfCatalog catalog = Catalog;
		return PdfObjectResolver.Dereference(catalog.Get(PdfNamedAction.b(string.Empty, key))) as PdfDictionary;
	}

	/// <summary>
	/// Binds the writer to this document, writes page labels only when page numbers were assigned,
	/// lets the cross table write its objects, then records a new xref section built on the writer.
	/// </summary>
	private void SaveDocument(PdfWriter writer)
	{
		writer.SetDocument(this);
		if (m_pageNumbersChanged)
		{
			WritePageLabels();
		}
		CrossTable.Save(writer);
		PdfXRefSection section = new PdfXRefSection(writer);
		base.SetXRefSection(section);
	}

	/// <summary>
	/// Copies the entire source from position 0 into the writer, leaving m_stream positioned at its
	/// end; the cast means the length must fit in an int.
	/// </summary>
	private void CopySourceTo(PdfWriter writer)
	{
		long length = m_stream.Length;
		byte[] data = new byte[length];
		m_stream.Position = 0;
		m_stream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	/// <summary>
	/// Reads the whole stream from position 0 and drops trailing zero bytes. Example: a 10-byte
	/// stream whose last 3 bytes are zero yields a 7-byte copy. The returned MemoryStream is
	/// positioned at its end after Write.
	/// </summary>
	private Stream CopyToMemory(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (data[last] == 0)
		{
			last = last - 1;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream copy = new MemoryStream();
		copy.Write(trimmed, 0, trimmed.Length);
		return copy;
	}
}
