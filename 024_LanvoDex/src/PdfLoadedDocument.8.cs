/*
 * Opens an existing PDF from a file path, byte array or stream and exposes lazily built wrappers
 * for its form, attachments, bookmarks, document information and conformance level. Every
 * constructor first copies the source into a memory stream through TrimStream and hands that copy
 * to Load. Load builds the cross table, then reads encryption, creates the catalog, syncs the
 * information dictionary, and reads the file version and tagged flag, in that order, because each
 * later step reads state set by the earlier ones. Saving either appends new objects after a copy
 * of the original bytes or writes the whole document through a temporary cross table. The
 * signature helpers find signature fields through Form and read the signed byte ranges from the
 * loaded stream.
 */
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Security;
using LanvoDex.Bookmarks;
using LanvoDex.Attachments;

internal partial class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// CheckRebuilt sets this to true while Load is creating the catalog.
	/// </summary>
	internal Boolean IsRebuilt {
		get {
			return m_isRebuilt;
		}
		set {
			m_isRebuilt = value;
		}
	}

	/// <summary>
	/// Assigning appends the value to the page-number collection instead of replacing a single
	/// value, and raises the flag that makes WriteDocument call BuildPageLabels; BuildPageLabels
	/// pairs entry n of that collection with top-level page-tree kid n.
	/// </summary>
	public override LanvoDex.PdfPageNumber PageNumber {
		get{
			return m_pageNumber;
		}
		set {
			if (m_pageNumbers == null)
			m_pageNumbers = new LanvoDex.PdfPageNumberCollection();
			m_isPageNumberAdded = true;
			m_pageNumbers.Add (value);
		}
	}

	/// <summary>
	/// Holds the password given to the file-path and byte-array constructors; ReadEncryption checks
	/// m_openPassword, which the stream constructors set.
	/// </summary>
	internal String Password {
		get {
			return m_password;
		}
		set {
			m_password = value;
		}
	}

	///<summary>
	/// Gets the collection of document attachments.
	///</summary>
	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
		get {
			// Built once: an existing attachments dictionary is wrapped and registered with the
			// catalog; otherwise CreateAttachments makes an empty collection and adds it to the
			// catalog's names dictionary.
			if (m_attachments == null)
			{
				PdfDictionary dic = GetAttachmentsDictionary();
				if (dic != null)
				{
					m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(dic, CrossTable);
					Catalog.AddWrapper(m_attachments);
				}
				else
				{
					CreateAttachments();
				}
			}
			return m_attachments;
		}
	}

	public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
		get{
			// Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
			return m_colorSpace;
			else
			return PdfColorSpace.RGB;
		}
		set {
			// The setter applies the same rule, so assigning any other color space stores RGB.
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			m_colorSpace = value;
			else
			m_colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Read by Form when the catalog has no form dictionary, to decide whether to create an empty
	/// form there.
	/// </summary>
	public Boolean IsFormLoaded {
		get {
			return m_isFormLoaded;
		}
		set {
			m_isFormLoaded = value;
		}
	}

	public override LanvoDex.Fields.PdfForm Form {
		get {
			// The result is cached in m_form, so only the first read (or a read after Dispose
			// clears it) does this work.
			if (m_form == null)
			{
				// GetPageTree resolves the catalog's form dictionary, or returns null when the
				// catalog has none.
				PdfDictionary formDictionary = GetPageTree();
				if (formDictionary != null)
				{
					m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
					if (m_form != null)
					{
						Catalog.AddWrapper(m_form);
						// Unless the static SkipFieldLoading flag is set, every page widget loads
						// its annotations here so the new form's fields can be tied to their
						// widgets on the pages.
						if (!LanvoDex.PdfPageBase.SkipFieldLoading)
						{
							// The document is reached through the form's cross table, so the page
							// scan uses the document that owns that table.
							PdfLoadedDocument document = m_form.CrossTable.GetDocument() as PdfLoadedDocument;
							for (int counter = 0; counter < document.Pages.Count; counter++)
							{
								if (document.Pages[counter] is LanvoDex.PdfPageWidget)
								{
									(document.Pages[counter] as LanvoDex.PdfPageWidget).LoadAnnotations();
								}
							}
						}
					}
				}
				else if (IsFormLoaded)
				{
					// With no form dictionary but IsFormLoaded set, an empty form is created and
					// stored in the catalog by reference.
					m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
					Catalog.SetValue(PdfNamedAction.Predefined("", 17), new PdfReference(m_form));
					Catalog.AddWrapper(m_form);
				}
				// As a last resort the page annotations are scanned for fields; m_formFieldsLoaded
				// makes this scan happen at most once, so when it finds nothing, later reads
				// return null without scanning again.
				if (m_form == null && !m_formFieldsLoaded)
				{
					m_formFieldsLoaded = true;
					this.LoadFormFields();
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// Builds the form from page annotations when the catalog has no form dictionary; the form
	/// object is created only once a field is actually recognized.
	/// </summary>
	private void LoadFormFields()
	{
		int counter;
		// This helper widget is used only to turn annotation dictionaries into fields through
		// CreateField; it is never stored.
		LanvoDex.Widget.PdfFormWidget fieldWidget = new LanvoDex.Widget.PdfFormWidget(CrossTable);
		LanvoDex.Fields.PdfField field = null;
		// With SkipFieldLoading set the method returns before scanning and m_form stays null.
		if (LanvoDex.PdfPageBase.SkipFieldLoading)
		{
			return;
		}
		for (counter = 0; counter < Pages.Count; counter++)
		{
			if (!(Pages[counter] is LanvoDex.PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pw = Pages[counter] as PdfPageWidget;
			// Only the terminal annotations of page widgets are tried; pages of any other type are
			// skipped.
			foreach (PdfDictionary ann in pw.TerminalAnnotation)
			{
				field = fieldWidget.FieldsWidget.CreateField(ann);
				if (field != null)
				{
					// The form is created on the first recognized field, so a document with no
					// recognizable fields keeps a null form.
					if (m_form == null)
					{
						m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
						Catalog.AddWrapper(m_form);
					}
					// The annotation dictionary and the field built from it are added side by
					// side, keeping the two collections in step.
					m_form.TerminalFields.Add(ann);
					m_form.FieldsWidget.AddField(field);
				}
			}
		}
	}

	///<summary>
	/// Returns the collection of  bookmarks of this document.
	///</summary>
	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
		get {
			// When the catalog already has an outline entry it is resolved and wrapped, and the
			// first stored bookmark is loaded; otherwise CreateBookmarks adds an empty outline to
			// the catalog.
			if (m_bookmarks == null)
			{
				// Exists if this object contains an loaded document 
				if (Catalog.ContainsKey(PdfNamedAction.Predefined("", 3)))
				{
					PdfDictionary outlineCollection = PdfObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.Predefined("", 3))) as PdfDictionary;
					m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlineCollection, CrossTable);
					m_bookmarks.AddLoadedFirstBookmark();
					return m_bookmarks;
				}
				return m_bookmarks = this.CreateBookmarks();
			}
			return m_bookmarks;
		}
	}

	internal PdfOptimizer Optimizer {
		get {
			// Created on first use and bound to this document.
			if (m_optimizer == null)
			m_optimizer = new PdfOptimizer(this);
			return m_optimizer;
		}
	}

	///<summary>
	/// Get the Confromance Level of the current PDF document.
	///</summary>
	public override LanvoDex.PdfConformanceLevel ConformanceLevel {
		get{
			// Any level other than None is cached and returned directly, whether it was detected
			// earlier or assigned through the setter.
			if (m_conformanceLevel != PdfConformanceLevel.None)
			return m_conformanceLevel;
			PdfArray outputIntents = Catalog.GetItem (PdfNamedAction.Predefined ("", 11)) as PdfArray;
			if (outputIntents != null) {
				int count = outputIntents.GetCount ();
				// Output intents are checked in order: a match on the subtype alone gives Pdf_A1B,
				// and a match that also needs a matching info-dictionary entry gives Pdf_X1A2001;
				// the first match ends the loop.
				for (int i = 0; i < count; i++) {
					PdfDictionary intent = outputIntents.GetItem (i) as PdfDictionary;
					if (intent == null)
					continue;
					PdfName subtype = intent.GetItem (PdfNamedAction.Predefined ("", 11)) as PdfName;
					if (subtype.GetValue () == PdfNamedAction.Predefined ("", 11)) {
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue () == PdfNamedAction.Predefined ("", 11) && DocumentInformation.Dictionary.ContainsKey (PdfNamedAction.Predefined ("", 11))) {
						FontHelper producer = DocumentInformation.Dictionary.GetItem (PdfNamedAction.Predefined ("", 11)) as FontHelper;
						if (producer.GetValue () == PdfNamedAction.Predefined ("", 11)) {
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// With output intents present, any result other than Pdf_A1B, None included, is
			// returned without checking the XMP. A Pdf_A1B from the intents still goes through the
			// XMP scan below and becomes None when that scan finds nothing.
			if (outputIntents != null && m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			return m_conformanceLevel;
			string streamName = PdfNamedAction.Predefined ("", 11);
			string schemaName = PdfNamedAction.Predefined ("", 11);
			// Only the children and grandchildren of the XMP root are examined; deeper nodes are
			// never reached.
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool isFind = false;
			foreach (XmlNode node in xmpmeta.ChildNodes) {
				foreach (XmlNode inner in node.ChildNodes) {
					// The identifying values are first looked for as attributes of each grandchild
					// node.
					XmlAttribute attrstream = inner.Attributes [streamName];
					XmlAttribute attrschema = inner.Attributes [schemaName];
					if (attrstream != null && attrschema != null && attrstream.Value == PdfNamedAction.Predefined ("", 11) && attrschema.Value == PdfNamedAction.Predefined ("", 11)) {
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						isFind = true;
						break;
					}
					// Nodes whose inner XML lacks the marker text are skipped before the costlier
					// element lookups.
					if (!inner.InnerXml.Contains (PdfNamedAction.Predefined ("", 11))) {
						continue;
					}
					// The same values are then looked for as child elements, which can give either
					// Pdf_A1B or Pdf_A1A.
					if (inner [streamName] != null && inner [streamName].InnerText == PdfNamedAction.Predefined ("", 11) && inner [schemaName] != null && inner [schemaName].InnerText == PdfNamedAction.Predefined ("", 11)) {
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						isFind = true;
						break;
					}
					if (inner [streamName] != null && inner [streamName].InnerText == PdfNamedAction.Predefined ("", 11) && inner [schemaName] != null && inner [schemaName].InnerText == PdfNamedAction.Predefined ("", 11)) {
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
						isFind = true;
						break;
					}
				}
				if (isFind)
				break;
			}
			// When nothing matched, the level is reset to None, so the next read runs the whole
			// detection again.
			if (!isFind)
			m_conformanceLevel = PdfConformanceLevel.None;
			return m_conformanceLevel;
		}
		set {
			// Assigning None makes the next read detect the level again; any other value is
			// returned as is until it is replaced.
			m_conformanceLevel = value;
		}
	}

	/// <summary>
	/// Initializes a new instance of the PdfDocument class based on specified file.
	/// </summary>
	/// <param name="fileName">The specified pdf file path.</param>
	public PdfLoadedDocument(String fileName)
		: this(OpenStream(fileName), true)
	{
		// The file stream was already disposed by the chained constructor, since it passes true
		// for disposeSource; m_ownsStream refers to the trimmed in-memory copy, and m_fileName
		// lets SaveToFile write back to the same path.
		m_ownsStream = true;
		m_fileName = fileName;
	}

	/// <summary>
	/// Initializes a new instance of the PdfDocument class based on specified file and password.
	/// </summary>
	/// <param name="fileName">The specified pdf file path.</param>
	/// <param name="password">The specified password.</param>
	public PdfLoadedDocument(String fileName, String password)
		: this(OpenStream(fileName), password)
	{
		m_ownsStream = true;
		// The password is passed to the stream constructor for checking during Load and is also
		// kept in Password.
		Password = password;
		m_fileName = fileName;
	}

	/// <summary>
	/// Initializes a new instance of the PdfDocument class based on specified byte array.
	/// </summary>
	/// <param name="bt">The specified byte array.</param>
	public PdfLoadedDocument(byte[] bt)
		: this(OpenStream(bt), true)
	{
		// The byte array is wrapped by OpenStream and copied by TrimStream, so later changes to
		// the array do not affect the loaded document.
		m_ownsStream = true;
	}

	/// <summary>
	/// Initializes a new instance of the PdfDocument class based on specified byte array and password.
	/// </summary>
	/// <param name="bt">The specified byte array.</param>
	/// <param name="password">The specified password.</param>
	public PdfLoadedDocument(byte[] bt, String password)
		: this(OpenStream(bt), password)
	{
		Password = password;
		m_ownsStream = true;
	}

	internal PdfLoadedDocument(Stream stream, Boolean disposeSource)
	{
		// m_memoryStream is the buffer that SaveToFile writes into when it cannot save
		// incrementally.
		m_memoryStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 10));
		// TrimStream copies the whole source into memory, which is why the source can be disposed
		// right afterward without harming the document.
		Stream fs = this.TrimStream(stream);
		if(disposeSource)
			stream.Dispose();
		Load(fs);
	}

	internal PdfLoadedDocument(Stream stream, String password, Boolean disposeSource) {
		m_memoryStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 6));
		Stream fs = this.TrimStream (stream);
		if (disposeSource)
			stream.Dispose ();
		// The password must be set before Load, because ReadEncryption reads m_openPassword.
		m_openPassword = password;
		Load (fs);
	}

	public PdfLoadedDocument(Stream stream)
	{
		m_memoryStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 18));
		// The caller's stream is copied and left open; m_ownsStream here refers to the copy that
		// Dispose will close.
		Stream fs = this.TrimStream(stream);
		Load(fs);
		// The flag is set only after Load returns, so a failed load throws before ownership is
		// recorded.
		m_ownsStream = true;
	}

	/// <param name="password">The specified password.</param>
	public PdfLoadedDocument(Stream stream, String password)
	{
		m_memoryStream = new MemoryStream();
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 9));
		// A null password is rejected here, whereas on the other paths ReadEncryption treats a
		// null password as empty.
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 9));

		m_openPassword = password;
		Stream fs = this.TrimStream(stream);
		Load(fs);
	}

	~PdfLoadedDocument()
	{
		// Called from the finalizer with false, so page renderers are left alone and only the
		// streams and cached references are released.
		this.Dispose(false);
	}

	private static Stream OpenStream(String name)
	{
		if (name == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 0));
		// A missing file gives ArgumentException and a null name gives ArgumentNullException.
		if (File.Exists(name))
		{
			FileInfo fi = new FileInfo(name);
			Boolean is_read_only = ((fi.Attributes & FileAttributes.ReadOnly) != 0);

			// A read-only file is opened with OpenRead; otherwise a read with FileShare.Read is
			// tried, and an IOException from it falls back to OpenRead.
			if (is_read_only) return fi.OpenRead();
			try { return fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read); }
			catch (IOException) { return fi.OpenRead(); }
		}
		else throw new ArgumentException(PdfNamedAction.Predefined ("", 0), PdfNamedAction.Predefined ("", 0));
	}

	/// <summary>
	/// Reads a file from the specified byte array.
	/// </summary>
	/// <param name="data">The specified byte array.</param>
	/// <returns> A memory stream.</returns>
	private static Stream OpenStream(Byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.Predefined ("", 10));
		// The returned stream wraps the array itself; TrimStream then copies its bytes.
		return new MemoryStream(data);
	}

	public void SaveToFile()
	{
		// Writing starts at position 0, and a stream that cannot be written to gives a
		// PdfException.
		m_stream.Position = 0L;
		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.Predefined ("", 9));
		}
		using (PdfWriter writer = new PdfWriter(m_stream))
		{
			// Same incremental-save test as Save: the security setting must match the loaded
			// encryption state, an encrypted document's encryptor must be unmodified, and
			// incremental update must be on. In that case the document is saved into the loaded
			// stream itself.
			if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && m_stream.CanWrite)
			{
				writer.SetPosition(0L);
				Save(m_stream);
				return;
			}
			// Otherwise a full save goes into m_memoryStream.
			Save(m_memoryStream);
			// Documents opened from bytes or a stream have no file name, so nothing is written to
			// disk.
			if (string.IsNullOrEmpty(m_fileName))
			{
				return;
			}
			// FileMode.Open requires the file to exist; the whole content of m_stream is read into
			// a buffer and written to the file from its start.
			using (FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
			{
				int length = (int)m_stream.Length;
				m_stream.Position = 0L;
				byte[] arrOldFileData = new byte[length];
				m_stream.Read(arrOldFileData, 0, length);
				fileStream.Write(arrOldFileData, 0, length);
				fileStream.Flush();
			}
		}
	}

	public void EnsureForm()
	{
		// Creates an empty form and stores it in the catalog by reference only when none is
		// cached, so repeated calls keep the same form.
		if (m_form == null)
		{
			m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.SetValue(PdfNamedAction.Predefined("", 18), new PdfReference(m_form));
			Catalog.AddWrapper(m_form);
		}
	}

	internal override bool VerifySignature(string signName)
	{
		// A null or empty name gives ArgumentException, and a form with no fields gives
		// ApplicationException; both happen outside the try block, so they reach the caller
		// unchanged.
		if (signName == null || signName == "")
			throw new ArgumentException(PdfNamedAction.Predefined("", 16));
		// Reading Form may load the form and page annotations for the first time.
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Predefined("", 16));
		PdfSignatureFieldWidget field = FindSignatureField(form, signName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.Predefined("", 16), signName));
		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			// The signature value can be a reference or a direct dictionary, and both are resolved
			// to the dictionary.
			if (fieldDictionary.GetItem(PdfNamedAction.Predefined("", 16)) is PdfReference)
				signature = (fieldDictionary.GetItem(PdfNamedAction.Predefined("", 16)) as PdfReference).GetObject() as PdfDictionary;
			else
				signature = fieldDictionary.GetItem(PdfNamedAction.Predefined("", 16)) as PdfDictionary;
			// A field without a signature dictionary counts as unsigned, so the result is false
			// instead of an exception.
			if (signature == null)
				return false;
			PdfArray byteRange = signature.GetItem(PdfNamedAction.Predefined("", 16)) as PdfArray;
			byte[] data = this.ReadByteRanges(byteRange);
			// The bytes covered by the byte ranges are checked against the signature by the
			// decoder that PdfStreamDecoder.Create picks for this dictionary.
			bool isValid = PdfStreamDecoder.Create(signature).Verify(data);
			if (isValid)
			{
				// A valid signature must also cover the file up to its end: for a byte range of 0,
				// 100, 200, 300 the end is 200 + 300 = 500, so a 520-byte stream, with data added
				// after signing, is reported invalid.
				int length = 0;
				if (byteRange.GetCount() >= 2)
				{
					int start = (byteRange.GetItem(byteRange.GetCount() - 2) as PdfNumber).GetIntValue();
					int size = (byteRange.GetItem(byteRange.GetCount() - 1) as PdfNumber).GetIntValue();
					length = start + size;
				}
				if (m_stream.Length != length)
					isValid = false;
			}
			return isValid;
		}
		catch (Exception)
		{
			// Any failure during the check, including byte ranges outside the stream, becomes an
			// ArgumentException that carries the signature name.
			throw new ArgumentException(string.Format(PdfNamedAction.Predefined("", 16), signName));
		}
	}

	internal bool IsSignatureInvalid(string signName)
	{
		// Exceptions from VerifySignature reach the caller here unchanged.
		return !VerifySignature(signName);
	}

	/// <summary>
	/// Returns the first signature field that matches either by its Signature's name or by a text
	/// entry in its dictionary; fields of other types are skipped, and null means no match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signName)
				return field;
			if (dictionary != null && dictionary.GetItem(PdfNamedAction.Predefined("", 18)) != null && (dictionary.GetItem(PdfNamedAction.Predefined("", 18)) as FontHelper).GetValue() == signName)
				return field;
		}
		return null;
	}

	/// <summary>
	/// True when any signature field has a kid whose resolved entry equals the expected value, or
	/// else when the catalog's dictionary holds the expected key; a form with no fields throws
	/// instead of returning false.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Predefined("", 5));
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.Predefined("", 5)))
				continue;
			PdfArray kids = PdfObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.Predefined("", 5))) as PdfArray;
			// Every kid is cast to a dictionary by the foreach, and the entry is resolved before
			// being read as text.
			foreach (PdfDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.Predefined("", 5)) && (PdfObjectResolver.Dereference(kid.GetItem(PdfNamedAction.Predefined("", 5))) as FontHelper).GetValue() == PdfNamedAction.Predefined("", 5))
					return true;
			}
		}
		// This catalog dictionary is checked only after no field kid has matched; when it is
		// missing, the result is false.
		PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.Predefined("", 5))) as PdfDictionary;
		if (permissions == null)
			return false;
		return permissions.ContainsKey(PdfNamedAction.Predefined("", 5));
	}

	/// <summary>
	/// Drops the signature fields whose kids carry the expected entry value, then removes the
	/// matching key from the catalog's dictionary.
	/// </summary>
	internal void RemoveSignature()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Predefined("", 17));
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.Predefined("", 17)))
				continue;
			PdfArray kids = PdfObjectResolver.Dereference(fieldDictionary.GetItem(PdfNamedAction.Predefined("", 17))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.Predefined("", 17)) && (PdfObjectResolver.Dereference(kid.GetItem(PdfNamedAction.Predefined("", 17))) as FontHelper).GetValue() == PdfNamedAction.Predefined("", 17))
					form.FieldsWidget.Remove(field);
			}
		}
		PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetItem(PdfNamedAction.Predefined("", 17))) as PdfDictionary;
		if (permissions.ContainsKey(PdfNamedAction.Predefined("", 17)))
			permissions.Remove(PdfNamedAction.Predefined("", 17));
	}

	/// <summary>
	/// Returns the decoded signed content, or null when no dictionary matches, when its contents
	/// entry is a PDF null, or when decoding throws, because the catch swallows every error.
	/// </summary>
	internal byte[] GetSignedData(string signName)
	{
		PdfDictionary signature = FindSignatureDictionary(signName);
		if (signature == null)
			return null;
		try
		{
			PdfObject contents = signature.GetItem(PdfNamedAction.Predefined("", 13));
			if (contents is PdfNullObject)
				return null;
			return PdfStreamDecoder.Create(signature).GetContent();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Returns the raw bytes of the signature's text entry; unlike GetSignedData, a read failure
	/// becomes an ArgumentException instead of null.
	/// </summary>
	internal byte[] GetSignatureContents(string signName)
	{
		PdfDictionary signature = FindSignatureDictionary(signName);
		if (signature == null)
			return null;
		try
		{
			return (signature.GetItem(PdfNamedAction.Predefined("", 17)) as FontHelper).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.Predefined("", 17), signName));
		}
	}

	/// <summary>
	/// Uses the same name and empty-form checks as VerifySignature, matches a field by a text entry
	/// in its dictionary, and returns its signature dictionary, resolved when it is stored as a
	/// reference.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signName)
	{
		if (signName == null || signName == "")
			throw new ArgumentException(PdfNamedAction.Predefined("", 12));
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.Predefined("", 12));
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.GetItem(PdfNamedAction.Predefined("", 12)) == null)
				continue;
			if ((dictionary.GetItem(PdfNamedAction.Predefined("", 12)) as FontHelper).GetValue() != signName)
				continue;
			if (dictionary.GetItem(PdfNamedAction.Predefined("", 12)) is PdfReference)
				return (dictionary.GetItem(PdfNamedAction.Predefined("", 12)) as PdfReference).GetObject() as PdfDictionary;
			return dictionary.GetItem(PdfNamedAction.Predefined("", 12)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// The byte range is read as (start, size) pairs, and a trailing odd element is ignored. For 0,
	/// 100, 200, 300 in a 600-byte stream the result has 400 bytes: 100 from offset 0, then 300
	/// from offset 200.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		long streamLength = m_stream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
			int size = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
			// Adding start and size as long avoids int overflow; a negative value, a range running
			// past the stream end or a total larger than the stream gives
			// ArgumentOutOfRangeException before any buffer is allocated.
			if (start < 0 || size < 0 || (long)start + size > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
			length += size;
			if (length > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
		}
		byte[] data = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int size = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
			this.ReadAt(data, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, size);
			offset += size;
		}
		return data;
	}

	/// <summary>
	/// Reads at an absolute offset and then restores the previous position, so other readers of
	/// m_stream see no change; it returns the count from a single Read call.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long oldPosition = m_stream.Position;
		m_stream.Seek((long)position, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, offset, count);
		m_stream.Seek(oldPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Adds attachments to document.
	/// </summary>
	public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments()
	{
		// Always replaces the cached collection with a new empty one and adds it to the catalog's
		// names dictionary, which is created first when missing.
		m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.CreateNamesDictionary();
		Catalog.GetNames().Add(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Adds the bookmarks.
	/// </summary>
	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
	{
		// Always makes a new empty outline and stores a reference to it in the catalog, replacing
		// any value under that key.
		m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.SetValue(PdfNamedAction.Predefined("", 16), new PdfReference(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// Saves document into the specified stream.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfObjectResolver crossTable = null;
		using (PdfWriter writer = new PdfWriter(stream))
		{
			// OnSaving runs first, before the save mode is chosen.
			OnSaving();
			// Incremental mode also requires the version in the file to equal
			// FileStructure.Version, so changing the version forces a full rewrite. In that mode
			// the original bytes are copied first and new objects are appended after them.
			if (Security.Enabled == m_isEncrypted && (!m_isEncrypted || !Security.Encryptor.IsModified()) && FileStructure.IncrementalUpdate && this.ReadVersion(false) == FileStructure.Version)
			{
				this.CopySource(writer);
				m_isAppended = true;
				WriteDocument(writer);
			}
			else
			{
				crossTable = CrossTable;
				// A full save writes through a new resolver over the same stream and encryption
				// dictionary; the finally block puts the loaded cross table back even when writing
				// throws.
				this.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetEncryptionDictionary()));
				CrossTable.AttachDocument(this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					this.SetCrossTable(crossTable);
				}
			}
		}
	}

	/// <summary>
	/// Adds the fields.
	/// </summary>
	/// <param name="doc">The document.</param>
	/// <param name="page">The page.</param>
	/// <param name="flist">The flist.</param>
	internal override void AddFields(LanvoDex.PdfDocumentBase doc, LanvoDex.PdfPageBase page, System.Collections.Generic.List<LanvoDex.Fields.PdfField> flist)
	{
		// The form is ensured only when there is at least one field, so an empty list never
		// creates a form.
		if (flist.Count > 0)
		{
			if (Form == null)
			{
				this.EnsureForm();
			}
		}
		for (Int32 i = 0; i < flist.Count; i++)
		{
			LanvoDex.Fields.PdfField field = flist[i];
			Form.Fields.Add(field, page);
		}
	}

	internal override LanvoDex.PdfPageBase ClonePage(PdfDocumentBase doc, LanvoDex.PdfPageBase page, List<PdfArray> annots)
	{
		// Adding the page to this document's page collection produces the copy, together with its
		// annotation arrays.
		return Pages.Add(doc, page, annots);
	}

	public override LanvoDex.PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Load usually fills this already through SynchronizeDocumentInformation; this path
			// covers an unset value, falling back to the base information when the trailer has no
			// such dictionary.
			if (m_documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.GetTrailer();
				PdfDictionary dic = PdfObjectResolver.Dereference(trailer.GetItem(PdfNamedAction.Predefined("", 9))) as PdfDictionary;
				if (dic == null)
					m_documentInformation = base.DocumentInformation;
				else
					m_documentInformation = new PdfDocumentInformation(dic, Catalog);
			}
			return m_documentInformation;
		}
	}

	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		// EnsureForm runs when Form is not a PdfFormWidget, including when it is null; it creates
		// a form only when m_form is null.
		LanvoDex.Widget.PdfFormWidget fieldWidget = Form as LanvoDex.Widget.PdfFormWidget;
		if (fieldWidget == null)
		{
			EnsureForm();
		}
		return Form;
	}

	/// <summary>
	/// perfroms application-defined tasks associated with freeing, 
	/// releasing, or resetting unmanaged resources.
	/// </summary>
	public override void Dispose3()
	{
		// Suppressing finalization stops the finalizer from running Dispose(false) again.
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(Boolean disposing)
	{
		if (m_disposed)
		{
			return;
		}
		// The flag is set first, so a repeated call, or the finalizer after an explicit call, does
		// nothing.
		m_disposed = true;
		// Page renderers are disposed only on an explicit dispose, never from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int counter = 0; counter < Pages.Count; counter++)
			{
				LanvoDex.PdfPageBase page = Pages[counter];
				PdfPageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		// The loaded stream is closed only when it is owned; m_memoryStream is always closed, and
		// the cached form, pages and bookmarks are cleared.
		if (m_ownsStream && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}
		if (m_memoryStream != null)
		{
			m_memoryStream.Close();
			m_memoryStream = null;
		}
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Closes this document and releases all resources associated 
	/// with the document.
	/// </summary>
	/// <param name="disposing">Release unmanaged resource or not.</param>
	public override void Close(bool disposing)
	{
		// Sections are cleared and the base class closes before Dispose releases the streams.
		m_sections = null;
		base.Close(disposing); 
		Dispose();
	}

	/// <summary>
	/// Returns a new object that is a copy of this instance.
	/// </summary>
	/// <returns>Returns the clone of the document.</returns>
	public override Object Clone( )
	{
		// The copy is shallow: it shares the streams, cross table and cached wrappers with this
		// instance, including m_disposed and m_ownsStream.
		return this.MemberwiseClone();
	}

	/// <summary>
	/// Adds the page lable dictionary to Catalog.
	/// </summary>
	internal void BuildPageLabels()
	{
		PdfDictionary labelDic = Catalog.GetItem(PdfNamedAction.Predefined("", 6)) as PdfDictionary;
		if (labelDic == null)
		{
			labelDic = new PdfDictionary();
			Catalog.SetItem(PdfNamedAction.Predefined("", 6), labelDic);
		}
		PdfArray numsArray = new PdfArray();
		// Any existing number array in the label dictionary is replaced by the new one.
		labelDic.SetItem(PdfNamedAction.Predefined("", 6), numsArray);
		PdfObject pagesObject = Catalog.GetItem(PdfNamedAction.Predefined("", 6));
		PdfDictionary pages = CrossTable.GetObject(pagesObject) as PdfDictionary;
		PdfArray kids = pages.GetItem(PdfNamedAction.Predefined("", 6)) as PdfArray;
		int count = 0;
		for (int counter = 0; counter < kids.GetCount(); counter++)
		{
			PdfPageNumber pageLabel = m_pageNumbers[counter];
			if (pageLabel == null)
			{
				pageLabel = new PdfPageNumber();
			}
			numsArray.Add(new PdfNumber(count));
			PdfReference pageReference = kids.GetItem(counter) as PdfReference;
			PdfDictionary pageDic = CrossTable.GetObject(pageReference) as PdfDictionary;
			PdfArray pageKids = pageDic.GetItem(PdfNamedAction.Predefined("", 6)) as PdfArray;
			// Every top-level kid must have its own kids array, because its count moves the
			// starting page index on for the next pair.
			count += pageKids.GetCount();
			numsArray.Add(((IPdfWrapper)pageLabel).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}

	private void Load(Stream stream)
	{
		// The stream must be readable and seekable, since the cross-reference reading and version
		// detection below seek within it.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.Predefined("", 5), PdfNamedAction.Predefined("", 5));
		m_stream = stream;
		PdfDocumentState state = new PdfDocumentState();
		this.SetDocumentState(state);
		m_sections = new LanvoDex.PdfSectionCollection(this);
		PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
		// When the resolver has not loaded the cross-reference data itself, the entries are read
		// separately and merged into it.
		if (!crossTable.GetXrefData().IsLoaded)
		{
			PdfCrossReferenceReader reader = new PdfCrossReferenceReader(stream, crossTable.GetXrefData());
			Dictionary<long, XrefData.XrefEntry> entries = reader.ReadEntries();
			crossTable.GetXrefData().Merge(entries, crossTable);
		}
		this.SetCrossTable(crossTable);
		// Encryption is read before the catalog is built, so the cross table already has its
		// encryptor when catalog objects are read.
		m_isEncrypted = ReadEncryption();
		this.SetCatalog(CreateCatalog());
		// Synchronizing the information dictionary needs the catalog's metadata, and
		// ReadFileVersion needs the catalog's version entry, so both run after SetCatalog.
		SynchronizeDocumentInformation();
		ReadFileVersion();
		ReadTaggedPdf();
	}

	private void ReadTaggedPdf()
	{
		// TaggedPdf is set from a boolean entry in a catalog dictionary and stays unchanged when
		// the dictionary or the entry is absent.
		PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetItem(PdfNamedAction.Predefined("", 18)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.Predefined("", 18)))
		{
			PdfBoolean marked = markInfo.GetItem(PdfNamedAction.Predefined("", 18)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadFileVersion()
	{
		// LoadFile is on only while the version is read, and passing true lets ReadVersion turn
		// incremental update off.
		FileStructure.LoadFile = true;
		FileStructure.Version = this.ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	private LanvoDex.PdfVersion ReadVersion(bool resetIncrementalUpdate)
	{
		// Version1_5 is returned whenever the header lacks the expected prefix, no further line
		// exists, or the text matches no known version.
		LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(m_stream);
		reader.SetPosition(0L);
		string header = reader.ReadLine();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.Predefined("", 15)))
		{
			PdfObject versionObject = Catalog.GetItem(PdfNamedAction.Predefined("", 15));
			if (versionObject is PdfReference)
			{
				versionObject = (versionObject as PdfReference).GetObject();
			}
			catalogVersion = string.Concat(PdfNamedAction.Predefined("", 15), (versionObject as PdfName).GetValue());
		}
		if (!header.StartsWith(PdfNamedAction.Predefined("", 15)))
		{
			return version;
		}
		// The version text compared below is the line read after the one checked for the prefix.
		header = reader.ReadLine();
		if (header == null)
		{
			return version;
		}
		// When the catalog gives a version and the file's text sorts lower by string.Compare, the
		// catalog's text is used, so the higher of the two wins.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_0;
		else if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_1;
		else if (header == PdfNamedAction.Predefined("", 15))
		{
			version = LanvoDex.PdfVersion.Version1_2;
			// Matching Version1_2 also turns incremental update off, but only during the initial
			// read from ReadFileVersion.
			if (resetIncrementalUpdate)
				FileStructure.IncrementalUpdate = false;
		}
		else if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_3;
		else if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_4;
		else if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_5;
		else if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_6;
		else if (header == PdfNamedAction.Predefined("", 15))
			version = LanvoDex.PdfVersion.Version1_7;
		return version;
	}

	private PdfCatalog CreateCatalog()
	{
		// The catalog dictionary is wrapped in a PdfCatalog, and the wrapper replaces it among the
		// tracked objects, so later lookups of the catalog find the wrapper.
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
		PdfObjects.ReplaceObject(CrossTable.GetDocumentCatalog(), catalog);
		CheckRebuilt(catalog);
		return catalog;
	}

	private void CheckRebuilt(PdfDictionary catalog)
	{
		// The catalog entry may be a reference or a direct dictionary, and each form is checked
		// for the entries that mark the document as rebuilt.
		if (catalog.ContainsKey(PdfNamedAction.Predefined("", 2)))
		{
			if (catalog.GetItem(PdfNamedAction.Predefined("", 2)) is PdfReference)
			{
				PdfDictionary first = (catalog.GetItem(PdfNamedAction.Predefined("", 2)) as PdfReference).GetObject() as PdfDictionary;
				if (first != null && first.ContainsKey(PdfNamedAction.Predefined("", 2)))
					IsRebuilt = true;
			}
			else if (catalog.GetItem(PdfNamedAction.Predefined("", 2)) is PdfDictionary)
			{
				PdfDictionary first = catalog.GetItem(PdfNamedAction.Predefined("", 2)) as PdfDictionary;
				if (first.ContainsKey(PdfNamedAction.Predefined("", 2)))
					IsRebuilt = true;
				else if (first.ContainsKey(PdfNamedAction.Predefined("", 2)))
					IsRebuilt = true;
			}
		}
		// The second check runs only when the first has not already set IsRebuilt.
		if (IsRebuilt || !catalog.ContainsKey(PdfNamedAction.Predefined("", 2)))
		{
			return;
		}
		if (catalog.GetItem(PdfNamedAction.Predefined("", 2)) is PdfReference)
		{
			PdfDictionary second = (catalog.GetItem(PdfNamedAction.Predefined("", 2)) as PdfReference).GetObject() as PdfDictionary;
			if (second != null && second.ContainsKey(PdfNamedAction.Predefined("", 2)))
			{
				IsRebuilt = true;
				return;
			}
			if (second != null && second.ContainsKey(PdfNamedAction.Predefined("", 2)))
				IsRebuilt = true;
		}
		else if (catalog.GetItem(PdfNamedAction.Predefined("", 2)) is PdfDictionary)
		{
			PdfDictionary second = catalog.GetItem(PdfNamedAction.Predefined("", 2)) as PdfDictionary;
			if (second.ContainsKey(PdfNamedAction.Predefined("", 2)))
			{
				IsRebuilt = true;
				return;
			}
			if (second.ContainsKey(PdfNamedAction.Predefined("", 2)))
				IsRebuilt = true;
		}
	}

	private void SynchronizeDocumentInformation()
	{
		PdfDictionary info = null;
		PdfObject infoObject = CrossTable.GetTrailer().GetItem(PdfNamedAction.Predefined("", 7));
		if (infoObject != null)
		{
			// A referenced value is resolved; a direct value is wrapped in a new reference and,
			// when it resolves to a dictionary, added to the cross table's objects.
			if (infoObject is PdfReference)
			{
				info = PdfObjectResolver.Dereference(infoObject) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoObject);
				info = PdfObjectResolver.Dereference(reference) as PdfDictionary;
				if (info != null)
					CrossTable.GetObjects().Add(info);
			}
		}
		// Only for encrypted documents with XMP metadata: each info entry present is overwritten
		// by its non-empty XMP counterpart when the two differ; dates are written with a fixed
		// format string.
		if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.Predefined("", 7)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.Predefined("", 7)) as FontHelper).GetValue())
				info.SetItem(PdfNamedAction.Predefined("", 7), new FontHelper(metadata.PDFSchema.GetProducer()));
			if (info.ContainsKey(PdfNamedAction.Predefined("", 7)) && metadata.DublinCoreSchema.GetCreator().GetItems() != null && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetItem(PdfNamedAction.Predefined("", 7)) as FontHelper).GetValue())
				info.SetItem(PdfNamedAction.Predefined("", 7), new FontHelper(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
			if (info.ContainsKey(PdfNamedAction.Predefined("", 7)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(PdfNamedAction.Predefined("", 7)) as FontHelper).GetValue())
				info.SetItem(PdfNamedAction.Predefined("", 7), new FontHelper(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			if (info.ContainsKey(PdfNamedAction.Predefined("", 7)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.Predefined("", 7)) as FontHelper).GetValue())
				info.SetItem(PdfNamedAction.Predefined("", 7), new FontHelper(metadata.BasicSchema.GetCreatorTool()));
			if (info.ContainsKey(PdfNamedAction.Predefined("", 7)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.Predefined("", 7)) as FontHelper).GetValue())
				info.SetItem(PdfNamedAction.Predefined("", 7), new FontHelper(metadata.BasicSchema.GetCreateDate().ToString(PdfNamedAction.Predefined("", 7))));
			if (info.ContainsKey(PdfNamedAction.Predefined("", 7)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.Predefined("", 7)) as FontHelper).GetValue())
				info.SetItem(PdfNamedAction.Predefined("", 7), new FontHelper(metadata.BasicSchema.GetModifyDate().ToString(PdfNamedAction.Predefined("", 7))));
		}
		if (info != null)
		{
			// The info dictionary is wrapped, and the wrapper's element replaces the original
			// among the tracked objects.
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReplaceObject(info, ((IPdfWrapper)m_documentInformation).GetElement());
		}
	}

	private bool ReadEncryption()
	{
		bool isEncrypted = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptionDictionary();
		// A document without an encryption dictionary is treated as unencrypted, and the security
		// settings are left unchanged.
		if (encryptDictionary == null)
		{
			return isEncrypted;
		}
		if (m_openPassword == null)
		{
			m_openPassword = string.Empty;
		}
		// The trailer's ID array is required, and its first element is used for the password
		// check; a missing ID or a wrong password gives PdfDocumentException.
		PdfObject idObject = trailer.GetItem(PdfNamedAction.Predefined("", 12));
		if (idObject == null)
		{
			throw new PdfDocumentException(PdfNamedAction.Predefined("", 12));
		}
		PdfArray ids = idObject as PdfArray;
		FontHelper id = ids.GetItem(0) as FontHelper;
		isEncrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		// The optional boolean entry sets whether the encryptor also handles metadata, and it is
		// read before the rest of the dictionary.
		if (encryptDictionary.ContainsKey(PdfNamedAction.Predefined("", 12)))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.GetItem(PdfNamedAction.Predefined("", 12)) as PdfBoolean).GetValue());
		}
		encryptor.ReadDictionary(encryptDictionary);
		if (!encryptor.CheckPassword(m_openPassword, id))
		{
			throw new PdfDocumentException(PdfNamedAction.Predefined("", 12));
		}
		// After a successful check, the encryptor is installed both in a new PdfSecurity and on
		// the cross table, then enabled.
		encryptDictionary.SetEncrypted(false);
		LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
		security.Encryptor = encryptor;
		this.SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		encryptor.SetEnabled(isEncrypted);
		return isEncrypted;
	}

	internal PdfDictionary GetPageTree()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary formDictionary = PdfObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.Predefined("", 4))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		// The fields array is read from the resolved dictionary; when it is empty and the catalog
		// has the entry, the dictionary is resolved from the catalog once more.
		if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.Predefined("", 4)))
		{
			fields = formDictionary.GetItem(PdfNamedAction.Predefined("", 4)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.Predefined("", 4)) && fields.GetCount() == 0)
		{
			formDictionary = PdfObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.Predefined("", 4))) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		// Returns the resolved catalog entry as a dictionary, or null when it is missing or of
		// another type.
		return PdfObjectResolver.Dereference(catalog.GetItem(PdfNamedAction.Predefined("", 11))) as PdfDictionary;
	}

	private void WriteDocument(PdfWriter writer)
	{
		// Order matters: the writer is bound to this document, page labels are rebuilt when any
		// page number was assigned, objects are saved, and then a cross-reference is built from
		// the writer.
		writer.SetDocument(this);
		if (m_isPageNumberAdded)
		{
			BuildPageLabels();
		}
		CrossTable.Save(writer);
		PdfCrossReference crossReference = new PdfCrossReference(writer);
		this.SetCrossReference(crossReference);
	}

	private void CopySource(PdfWriter writer)
	{
		// The whole original stream is buffered and written first, so an incremental save appends
		// after the unchanged original bytes; the length is cast to int for the read.
		long length = m_stream.Length;
		byte[] data = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	private Stream TrimStream(Stream stream)
	{
		// The whole source is read from position 0 and trailing zero bytes are dropped: a 10-byte
		// stream ending in 3 zeros gives a 7-byte copy.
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
		// The returned stream is a new, writable MemoryStream that is left positioned at its end
		// after the write.
		result.Write(trimmed, 0, trimmed.Length);
		return result;
	}
}
