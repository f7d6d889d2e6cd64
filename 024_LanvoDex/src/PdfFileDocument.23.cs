/*
 * Loads an existing PDF from a file path, a byte array or a stream by copying it into an in-memory
 * stream with its trailing zero bytes cut off. Load then sets up the cross-reference table,
 * security, catalog, document information, version and tagged state, in that order. The form,
 * bookmarks, attachments, document information and conformance level are built on first access and
 * cached in fields. Saving either copies the original bytes and appends the document after them,
 * or rewrites it through a fresh cross-reference resolver. Signature methods find signature fields
 * in the form, read the signed byte ranges from the loaded stream and pass them to a signature
 * handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using Window = LanvoDex.Constants.Window;

internal class PdfFileDocument : LanvoDex.PdfDocumentBase, IDisposable {
	
	/// <summary>
	/// Password given to a constructor; InitializeSecurity turns null into an empty string and uses
	/// it to open an encrypted file.
	/// </summary>
	private string m_openPassword;
	/// <summary>
	/// Trimmed in-memory copy set by Load; ReadByteRange, ReadAt, ReadVersion, CopyOriginal and
	/// SaveToFile all read through it.
	/// </summary>
	private Stream m_stream;
	/// <summary>
	/// Result of InitializeSecurity, compared with Security.Enabled when deciding whether a save
	/// may be incremental.
	/// </summary>
	private bool m_isEncrypted;
	private LanvoDex.Widget.PdfFormWidget m_form;
	/// <summary>
	/// Ensures LoadFormFromAnnotations runs at most once, even when it finds no fields and m_form
	/// stays null.
	/// </summary>
	private bool m_formLoaded;
	private LanvoDex.Bookmarks.PdfBookmarkCollection m_bookmarks;
	/// <summary>
	/// When true, Dispose closes and disposes m_stream; the constructors that make their own copy
	/// set it.
	/// </summary>
	private bool m_closeStream;
	private bool m_disposed;
	private LanvoDex.PdfDocumentInformation m_documentInformation;
	/// <summary>
	/// Target of the non-incremental branch of SaveToFile; Dispose closes it and sets it to null.
	/// </summary>
	private MemoryStream m_saveStream = new MemoryStream();
	private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
	private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
	private string m_password;
	private LanvoDex.PdfPageNumber m_pageNumber;
	private LanvoDex.PdfPageNumberCollection m_pageNumbers;
	/// <summary>
	/// Set by the PageNumber setter; WriteDocument rebuilds the page labels only when it is true.
	/// </summary>
	private bool m_pageNumbersChanged;
	private bool m_isModified;
	private string m_filePath;
	private LanvoDex.PdfConformanceLevel m_conformanceLevel;
	/// <summary>
	/// Set to true by Save when it takes the incremental branch.
	/// </summary>
	private bool m_savedIncrementally;
	/// <summary>
	/// Backs IsFlagSet; when true, Form creates an empty form if the document has none.
	/// </summary>
	private bool m_flag;
	private ObjectCollection m_objectCache;
	
	internal bool IsModified {
		get {
			return m_isModified;
		}
		set {
			m_isModified = value;
		}
	}
	
	/// <summary>
	/// Each assignment appends to m_pageNumbers instead of replacing a value. BuildPageNumbers
	/// later reads the entries by position, so the nth value set is paired with the nth kid of the
	/// pages root.
	/// </summary>
	public override LanvoDex.PdfPageNumber PageNumber {
		get {
			return m_pageNumber;
		}
		set {
			if (m_pageNumbers == null) {
				m_pageNumbers = new LanvoDex.PdfPageNumberCollection();
			}
			
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}
	
	internal string Password {
		get {
			return m_password;
		}
		set {
			m_password = value;
		}
	}
	
	/// <summary>
	/// Built once on first read. A names dictionary in the catalog is wrapped and handed to the
	/// catalog; without one, CreateAttachments supplies an empty collection.
	/// </summary>
	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments {
		get {
			if (m_attachments == null) {
				PdfDictionary fileNames = GetNamesDictionary();
				if (fileNames != null) {
					m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(fileNames, CrossTable);
					if (m_attachments != null) {
						Catalog.aluw(m_attachments);
					}
				}
				else {
					CreateAttachments();
				}
			}
			return m_attachments;
		}
	}
	
	/// <summary>
	/// Both accessors map any value other than RGB, CMYK or GrayScale to RGB, so the getter only
	/// ever returns one of those three.
	/// </summary>
	public override LanvoDex.Graphics.PdfColorSpace ColorSpace {
		get {
			if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.RGB) {
				return m_colorSpace;
			} else if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK) {
				return m_colorSpace;
			} else if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale) {
				return m_colorSpace;
			} else {
				return LanvoDex.Graphics.PdfColorSpace.RGB;
			}
		}
		set {
			if (value == LanvoDex.Graphics.PdfColorSpace.RGB)
				m_colorSpace = value;
			else if (value == LanvoDex.Graphics.PdfColorSpace.CMYK)
				m_colorSpace = value;
			else if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale)
				m_colorSpace = value;
			else
				m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
		}
	}
	
	public bool IsFlagSet {
		get {
			return m_flag;
		}
		set {
			m_flag = value;
		}
	}
	
	/// <summary>
	/// Resolution order: wrap the catalog dictionary from GetPagesNode; if there is none and
	/// IsFlagSet is true, create an empty form and point the AcroForm entry at it; if still none,
	/// try once to build the form from page annotations. A null result is not retried unless
	/// IsFlagSet is true.
	/// </summary>
	public override LanvoDex.Fields.PdfForm Form {
		get {
			if (m_form == null) {
				PdfDictionary formDictionary = GetPagesNode();
				if (formDictionary != null) {
					m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
					if (m_form != null) {
						Catalog.aluw(m_form);
						// Unless PdfPageBase.akq is set, aok is called on every widget page of the
						// document reached through the form's cross table.
						if (!LanvoDex.PdfPageBase.akq) {
							for (int i = 0; i < (m_form.CrossTable.afjp() as PdfFileDocument).Pages.Count; i++) {
								if ((m_form.CrossTable.afjp() as PdfFileDocument).Pages[i] is LanvoDex.PdfPageWidget) {
									((m_form.CrossTable.afjp() as PdfFileDocument).Pages[i] as LanvoDex.PdfPageWidget).aok();
								}
							}
						}
					}
				}
				else if (IsFlagSet) {
					m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
					Catalog.SetEntry(Window.AcroForm, new PdfReference(m_form));
					Catalog.aluw(m_form);
				}
				
				if (m_form == null && !m_formLoaded) {
					m_formLoaded = true;
					LoadFormFromAnnotations();
				}
			}
			return m_form;
		}
	}
	
	/// <summary>
	/// A scratch form offers each terminal annotation of every widget page to FieldsWidget.cfa. The
	/// first annotation that yields a field creates and registers m_form, and each later match is
	/// added to it, both as a terminal annotation and as a field. When no annotation yields a
	/// field, m_form stays null.
	/// </summary>
	private void LoadFormFromAnnotations() {
		LanvoDex.Widget.PdfFormWidget form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
		LanvoDex.Fields.PdfField field = null;
		
		if (LanvoDex.PdfPageBase.akq) {
			return;
		}
		
		for (int i = 0; i < Pages.Count; i++) {
			if (!(Pages[i] is LanvoDex.PdfPageWidget)) {
				continue;
			}
			
			LanvoDex.PdfPageWidget page = Pages[i] as LanvoDex.PdfPageWidget;
			foreach (PdfDictionary annotation in page.TerminalAnnotation) {
				field = form.FieldsWidget.cfa(annotation);
				if (field != null) {
					if (m_form == null) {
						m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
						Catalog.aluw(m_form);
					}
					m_form.TerminalFields.Add(annotation);
					m_form.FieldsWidget.cfa(field);
				}
			}
		}
	}
	
	/// <summary>
	/// An Outline entry in the catalog is resolved and wrapped, and vv is called on the wrapper.
	/// Otherwise CreateBookmarks makes an empty collection and also writes a new Outline entry.
	/// Either result is cached.
	/// </summary>
	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks {
		get {
			if (Catalog.ContainsName(Window.Outline) && m_bookmarks == null) {
				PdfDictionary item = OperandResolver.afjq(Catalog.GetEntry(Window.Outline)) as PdfDictionary;
				m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(item, CrossTable);
				m_bookmarks.vv();
			}
			else if (m_bookmarks == null) {
				m_bookmarks = CreateBookmarks();
			}
			return m_bookmarks;
		}
	}
	
	internal ObjectCollection ObjectCache {
		get {
			if (m_objectCache == null) {
				m_objectCache = new ObjectCollection(this);
			}
			return m_objectCache;
		}
	}
	
	/// <summary>
	/// An explicitly set level other than None is returned as is. Otherwise the output intents
	/// array is checked first and the XMP metadata second.
	/// </summary>
	public override LanvoDex.PdfConformanceLevel ConformanceLevel {
		set {
			m_conformanceLevel = value;
		}
		get {
			if (m_conformanceLevel != LanvoDex.PdfConformanceLevel.None) {
				return m_conformanceLevel;
			}
			
			PdfArray outputIntents = Catalog.GetEntry(PdfNamedAction.b("", 2)) as PdfArray;
			if (outputIntents != null) {
				for (int i = 0; i < outputIntents.Count; i++) {
					PdfDictionary intent = outputIntents.aluf(i) as PdfDictionary;
					if (intent == null) {
						continue;
					}
					
					PdfName subtype = intent.GetEntry(PdfNamedAction.b("", 2)) as PdfName;
					if (subtype.acay() == PdfNamedAction.b("", 2)) {
						m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						break;
					}
					
					if (subtype.acay() == PdfNamedAction.b("", 2) && DocumentInformation.Dictionary.ContainsName(Window.PdfxId)) {
						PdfString pdfxVersion = DocumentInformation.Dictionary.GetEntry(Window.PdfxId) as PdfString;
						if (pdfxVersion.mhs() == Window.PdfxVersion) {
							m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			
			// With output intents present, any result other than Pdf_A1B (including None) is
			// returned without looking at the XMP metadata.
			if (outputIntents != null && m_conformanceLevel != LanvoDex.PdfConformanceLevel.Pdf_A1B) {
				return m_conformanceLevel;
			}
			
			string PdfaIdSchemaUri = Window.PDFAIdSchemaUri;
			string PdfaIdSchemaUri1 = Window.PDFAIdSchemaUri1;
			XmlElement xmpMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
			bool isFindPdfA = false;
			
			// Walks two levels of XMP children. Each node is tested by its attributes first and
			// then by its child elements, and the search stops at the first match.
			foreach (XmlNode RDF in xmpMetadata.ChildNodes) {
				foreach (XmlNode seq in RDF.ChildNodes) {
					XmlAttribute VersionAttribute = seq.Attributes[PdfaIdSchemaUri];
					XmlAttribute ConformanceAttribute = seq.Attributes[PdfaIdSchemaUri1];
					
					if (VersionAttribute != null && ConformanceAttribute != null
						&& VersionAttribute.Value == PdfNamedAction.b("", 2)
						&& ConformanceAttribute.Value == PdfNamedAction.b("", 2)) {
						m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						isFindPdfA = true;
						break;
					}
					
					if (!seq.InnerXml.Contains(Window.XmlExtension)) {
						continue;
					}
					
					if (seq[PdfaIdSchemaUri] != null && seq[PdfaIdSchemaUri].InnerText == PdfNamedAction.b("", 2)
						&& seq[PdfaIdSchemaUri1] != null && seq[PdfaIdSchemaUri1].InnerText == PdfNamedAction.b("", 2)) {
						m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1B;
						isFindPdfA = true;
						break;
					}
					
					if (seq[PdfaIdSchemaUri] != null && seq[PdfaIdSchemaUri].InnerText == PdfNamedAction.b("", 2)
						&& seq[PdfaIdSchemaUri1] != null && seq[PdfaIdSchemaUri1].InnerText == PdfNamedAction.b("", 2)) {
						m_conformanceLevel = LanvoDex.PdfConformanceLevel.Pdf_A1A;
						isFindPdfA = true;
						break;
					}
				}
				if (isFindPdfA) break;
			}
			
			// Nothing found stores None, so the next read repeats the whole scan.
			if (isFindPdfA == false) {
				m_conformanceLevel = LanvoDex.PdfConformanceLevel.None;
			}
			return m_conformanceLevel;
		}
	}
	
	/// <summary>
	/// The FileStream from OpenFile is disposed right after TrimStream copies it, so the file is
	/// not kept open while the document is in use.
	/// </summary>
	public PdfFileDocument(string filename) : this(OpenFile(filename), true) {
		m_closeStream = true;
		m_filePath = filename;
	}
	
	/// <summary>
	/// Chains to the internal stream-and-password constructor with disposal enabled, so the
	/// password is stored before Load runs.
	/// </summary>
	public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password, true) {
		m_closeStream = true;
		Password = password;
		m_filePath = filename;
	}
	
	/// <summary>
	/// The temporary MemoryStream over the array is disposed once the trimmed copy exists.
	/// </summary>
	public PdfFileDocument(byte[] bytes) : this(CreateStream(bytes), true) {
		m_closeStream = true;
	}
	
	/// <summary>
	/// Chains to the public stream-and-password constructor, so a null password throws
	/// ArgumentNullException.
	/// </summary>
	public PdfFileDocument(byte[] bytes, string password) : this(CreateStream(bytes), password) {
		Password = password;
		m_closeStream = true;
	}
	
	/// <summary>
	/// A null stream throws before anything is read. The caller's stream is disposed only when
	/// disposeStream is true, and only after TrimStream has copied it.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool disposeStream) {
		Stream fs;
		
		if (stream != null) {
			fs = this.TrimStream(stream);
			if (disposeStream) {
				stream.Dispose();
			}
		}
		else {
			throw new ArgumentNullException("stream");
		}
		
		Load(fs);
	}
	
	internal PdfFileDocument(Stream stream, string password, bool disposeStream) {
		Stream fs;
		
		if (stream != null) {
			fs = this.TrimStream(stream);
			if (disposeStream) {
				stream.Dispose();
			}
		}
		else {
			throw new ArgumentNullException("stream");
		}
		
		m_openPassword = password;
		Load(fs);
	}
	
	/// <summary>
	/// The caller's stream is neither disposed nor closed; m_closeStream only affects the trimmed
	/// copy.
	/// </summary>
	public PdfFileDocument(Stream stream) {
		Stream fs;
		
		if (stream == null)
			throw new ArgumentNullException("stream");

		fs = this.TrimStream(stream);
		
		Load(fs);
		m_closeStream = true;
	}
	
	/// <summary>
	/// Unlike the internal overload, a null password is rejected. The password is stored before
	/// Load, because InitializeSecurity reads it there. m_closeStream stays false.
	/// </summary>
	public PdfFileDocument(Stream stream, string password) {
		Stream fs;

		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		
		if (password == null)
		{
			throw new ArgumentNullException("password");
		}
		
		m_openPassword = password;
		fs = this.TrimStream(stream);
		Load(fs);
	}
	
	/// <summary>
	/// Dispose(false) skips disposing the pages' render objects but still releases the streams.
	/// </summary>
	~PdfFileDocument() {
		this.Dispose(false);
	}
	
	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException. Every
	/// branch opens the file for reading only. A non-read-only file is first opened with
	/// FileShare.Read, and an IOException falls back to OpenRead.
	/// </summary>
	private static Stream OpenFile(string path) {
		FileInfo fileInfo;
		bool isReadOnly;
		FileStream fileStream;
		
		if (path == null) {
			throw new ArgumentNullException("path");
		}
		
		if (!File.Exists(path)) {
			throw new ArgumentException("path", "path");
		}
		
		fileInfo = new FileInfo(path);
		isReadOnly = ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0);
		
		if (isReadOnly) {
			fileStream = fileInfo.OpenRead();
			return fileStream;
		}
		
		try {
			fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException) {
			fileStream = fileInfo.OpenRead();
		}
		return fileStream;
	}
	
	/// <summary>
	/// MemoryStream(byte[]) wraps the caller's array without copying it; the array is copied later
	/// by TrimStream.
	/// </summary>
	private static Stream CreateStream(byte[] bytes) {
		if (bytes != null) {
			MemoryStream stream;
			stream = new MemoryStream(bytes);
			return stream;
		}
		else {
			throw new ArgumentNullException("bytes");
		}
	}
	
	/// <summary>
	/// Writes into m_stream when the same conditions as Save allow an incremental update and the
	/// stream is writable. Otherwise it saves into m_saveStream.
	/// </summary>
	public void SaveToFile() {
		m_stream.Position = 0;
		
		// Throws before any writer is created when m_stream cannot be written.
		if (!m_stream.CanWrite) {
			throw new LanvoDex.Exceptions.PdfException(PdfNamedAction.b("", 0));
		}
		
		using (PdfWriter2 writer = new PdfWriter2(m_stream)) {
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.anim())
				&& FileStructure.IncrementalUpdate
				&& m_stream.CanWrite) {
				writer.addd(0L);
				this.Save(m_stream);
				return;
			}
			
			this.Save((Stream)m_saveStream);
			// Only documents opened from a path have a file to write back to; documents from byte
			// arrays or streams skip this step.
			if (!string.IsNullOrEmpty(m_filePath)) {
				using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write)) {
					int length = (int)m_stream.Length;
					m_stream.Position = 0;
					byte[] data = new byte[length];
					m_stream.Read(data, 0, length);
					file.Write(data, 0, length);
					file.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Reads m_form directly rather than Form, so it does not start lazy loading. It is a no-op
	/// once a form is cached.
	/// </summary>
	public void EnsureForm()
	{
		if (m_form == null)
		{
			m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.SetEntry(Window.AcroForm, new PdfReference(m_form));
			Catalog.aluw(m_form);
		}
	}
	
	/// <summary>
	/// Null and empty names and a form without fields throw. A name that matches no field throws
	/// ApplicationException. The field's signature dictionary is taken from its V1 entry, either
	/// directly or through a reference; if it is missing, the result is false.
	/// </summary>
	internal override bool VerifySignature(string signatureName) {
		if (signatureName == null) {
			throw new ArgumentException(Window.VerifySignature2);
		}
		
		if (signatureName == "") {
			throw new ArgumentException(PdfNamedAction.b("", 14));
		}
		
		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
			throw new ApplicationException(Window.VerifySignature1);
		}
		
		LanvoDex.Widget.PdfSignatureFieldWidget field = this.FindSignatureField(form, signatureName);
		if (field == null) {
			throw new ApplicationException(string.Format(Window.VerifySignature3, signatureName));
		}
		
		PdfDictionary fieldDictionary = field.Dictionary;
		try {
			PdfDictionary signature;
			if (fieldDictionary.GetEntry(Window.V1) is PdfReference) {
				signature = (fieldDictionary.GetEntry(Window.V1) as PdfReference).aivy() as PdfDictionary;
			}
			else {
				signature = fieldDictionary.GetEntry(Window.V1) as PdfDictionary;
			}
			
			if (signature == null) {
				return false;
			}
			
			PdfArray byteRange = signature.GetEntry(Window.BYTERANGE) as PdfArray;
			byte[] signedData = this.ReadByteRange(byteRange);
			// The handler checks the bytes covered by the byte ranges, not the whole file.
			bool isValid = SignatureHandlerFactory.pcf(signature).__nef2d127de37b942baad06145(signedData);
			
			if (isValid) {
				// A valid signature must also cover the file up to its end. For example, ByteRange
				// [0 100 200 300] ends at 200+300=500: a 500-byte stream stays valid, while a
				// 600-byte stream with bytes appended after signing gives false.
				int offsetSignatureEnd = 0;
				if (byteRange.Count >= 2) {
					int offset = (byteRange.aluf(byteRange.Count - 2) as PdfNumber).acam();
					int length = (byteRange.aluf(byteRange.Count - 1) as PdfNumber).acam();
					offsetSignatureEnd = offset + length;
				}
				
				if (m_stream.Length != offsetSignatureEnd) {
					isValid = false;
				}
			}
			return isValid;
		}
		catch (Exception) {
			throw new ArgumentException(string.Format(Window.VerifySignature4, signatureName));
		}
	}
	
	/// <summary>
	/// Plain negation, so the exceptions of VerifySignature still propagate.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName) {
		return !VerifySignature(signatureName);
	}
	
	/// <summary>
	/// Returns the first signature field, in form order, whose signature name or dictionary string
	/// entry equals the name. Other field types are skipped, and null means no match.
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName) {
		PdfDictionary fieldDictionary = null;
		LanvoDex.Widget.PdfSignatureFieldWidget field = null;
		
		for (int i = 0; i < form.FieldsWidget.Count; i++) {
			field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null) {
				continue;
			}
			
			fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName) {
				return field;
			}
			
			if (fieldDictionary != null && fieldDictionary.GetEntry(PdfNamedAction.b("", 8)) != null
				&& (fieldDictionary.GetEntry(PdfNamedAction.b("", 8)) as PdfString).mhs() == signatureName) {
				return field;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// True when a kid of a signature field has a V string equal to the constant compared below.
	/// Failing that, the result depends only on whether the resolved AcroForm dictionary has a
	/// SigFlags entry; a missing AcroForm gives false.
	/// </summary>
	internal bool HasSignatures() {
		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
		
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
			throw new ApplicationException(Window.HasSignature);
		}
		
		LanvoDex.Widget.PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++) {
			field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null) {
				continue;
			}
			
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsName(Window.Kids)) {
				continue;
			}
			
			PdfArray kids = OperandResolver.afjq(fieldDictionary.GetEntry(Window.Kids)) as PdfArray;
			foreach (PdfDictionary kid in kids) {
				if (kid.ContainsName(Window.V)) {
					if ((OperandResolver.afjq(kid.GetEntry(Window.V)) as PdfString).mhs() == PdfNamedAction.b("", 2)) {
						return true;
					}
				}
			}
		}
		
		PdfDictionary acroForm = OperandResolver.afjq(Catalog.GetEntry(Window.AcroForm)) as PdfDictionary;
		if (acroForm == null) {
			return false;
		}
		
		if (!acroForm.ContainsName(Window.SigFlags)) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Iterates from the last field down, so removing a field does not shift the indices still to
	/// be visited. SigFlags is then removed from the AcroForm.
	/// </summary>
	internal void RemoveSignatureFields() {
		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
		
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
			throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		
		LanvoDex.Widget.PdfSignatureFieldWidget field = null;
		for (int i = form.FieldsWidget.Count - 1; i >= 0; i--) {
			field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null) {
				continue;
			}
			
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsName(Window.Kids)) {
				continue;
			}
			
			PdfArray kids = OperandResolver.afjq(fieldDictionary.GetEntry(Window.Kids)) as PdfArray;
			foreach (PdfDictionary kid in kids) {
				if (kid.ContainsName(Window.V)) {
					if ((OperandResolver.afjq(kid.GetEntry(Window.V)) as PdfString).mhs() == PdfNamedAction.b("", 18)) {
						form.FieldsWidget.Remove(field);
					}
				}
			}
		}
		
		PdfDictionary acroForm = OperandResolver.afjq(Catalog.GetEntry(Window.AcroForm)) as PdfDictionary;
		if (acroForm.ContainsName(Window.SigFlags)) {
			acroForm.RemoveName(Window.SigFlags);
		}
	}
	
	/// <summary>
	/// Returns null when no signature dictionary matches, when the entry is a PdfPrimitiveWrapper,
	/// or when the handler throws; exceptions are swallowed here.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName) {
		byte[] result = null;
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null) {
			return null;
		}
		
		try {
			PdfObject contents = signature.GetEntry(PdfNamedAction.b("", 12));
			if (contents is PdfPrimitiveWrapper) {
				result = null;
			}
			else {
				result = SignatureHandlerFactory.pcf(signature).__n19581e27de7ced00ff1ce50b();
			}
		}
		catch {
			return null;
		}
		return result;
	}
	
	/// <summary>
	/// Unlike GetSignatureBytes, a missing or unreadable entry throws ArgumentException naming the
	/// signature instead of returning null.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName) {
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		byte[] value;
		
		if (signature == null) {
			return null;
		}
		
		try {
			value = (signature.GetEntry(PdfNamedAction.b("", 17)) as PdfString).mhz();
		}
		catch {
			throw new ArgumentException(string.Format(Window.VerifySignature5, signatureName));
		}
		return value;
	}
	
	/// <summary>
	/// Applies the same argument and empty-form checks as VerifySignature. It scans signature
	/// fields in order and returns a dictionary for the first field whose string entry equals the
	/// name, or null when none does.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName) {
		if (signatureName == null) {
			throw new ArgumentException(Window.VerifySignature2);
		}
		
		if (signatureName == "") {
			throw new ArgumentException(PdfNamedAction.b("", 4));
		}
		
		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0)) {
			throw new ApplicationException(Window.VerifySignature7);
		}
		
		for (int i = 0; i < form.FieldsWidget.Count; i++) {
			LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null) {
				continue;
			}
			
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary.GetEntry(PdfNamedAction.b("", 4)) == null) {
				continue;
			}
			
			if ((fieldDictionary.GetEntry(PdfNamedAction.b("", 4)) as PdfString).mhs() != signatureName) {
				continue;
			}
			
			// A referenced entry is resolved through aivy; any other entry is cast directly,
			// giving null when it is not a dictionary.
			if (fieldDictionary.GetEntry(PdfNamedAction.b("", 4)) is PdfReference) {
				return (fieldDictionary.GetEntry(PdfNamedAction.b("", 4)) as PdfReference).aivy() as PdfDictionary;
			}
			return fieldDictionary.GetEntry(PdfNamedAction.b("", 4)) as PdfDictionary;
		}
		
		return null;
	}
	
	/// <summary>
	/// ByteRange holds offset and length pairs. The first pass checks that each pair lies inside
	/// the stream and that the running total never exceeds the stream length, which bounds the
	/// buffer size. The second pass copies the ranges back to back. For example, [0 100 200 300] on
	/// a 600-byte stream gives 400 bytes: bytes 0-99 at index 0 and bytes 200-499 at index 100. An
	/// odd trailing element is ignored because Count / 2 truncates.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange) {
		long total = 0;
		long streamLength = m_stream.Length;
		
		for (int i = 0; i < byteRange.Count / 2; i++) {
			int offset = (byteRange.aluf(2 * i) as PdfNumber).acam();
			int size = (byteRange.aluf(2 * i + 1) as PdfNumber).acam();
			if (offset < 0 || size < 0 || (long)offset + size > streamLength) {
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += size;
			if (total > streamLength) {
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		
		byte[] data = new byte[total];
		int index = 0;
		for (int i = 0; i < byteRange.Count / 2; i++) {
			int size = (byteRange.aluf(2 * i + 1) as PdfNumber).acam();
			this.ReadAt(data, (byteRange.aluf(2 * i) as PdfNumber).acam(), index, size);
			index += size;
		}
		return data;
	}
	
	/// <summary>
	/// Restores the stream position afterwards, so other readers of m_stream keep their place. It
	/// returns the count from a single Read call.
	/// </summary>
	private int ReadAt(byte[] buffer, int offset, int index, int size) {
		long position = m_stream.Position;
		m_stream.Seek(offset, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, index, size);
		m_stream.Seek(position, SeekOrigin.Begin);
		return read;
	}
	
	/// <summary>
	/// Replaces any cached collection with a new empty one and hands it to the catalog through alvg
	/// and aluz().shy.
	/// </summary>
	public LanvoDex.Attachments.PdfAttachmentCollection CreateAttachments() {
		m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.alvg();
		Catalog.aluz().shy(m_attachments);
		return m_attachments;
	}
	
	/// <summary>
	/// Overwrites the catalog's Outline entry with a reference to the new empty collection.
	/// </summary>
	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks() {
		m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
		Catalog.SetEntry(Window.Outline, new PdfReference(m_bookmarks));
		return m_bookmarks;
	}
	
	/// <summary>
	/// ahm runs before either branch. The incremental branch requires the security state at load
	/// time, no anim() on an encrypted file, IncrementalUpdate, and an unchanged header version. It
	/// copies the original bytes and appends the document after them. Otherwise a new resolver
	/// built from the current table's parts is installed for the write.
	/// </summary>
	public override void Save(Stream stream) {
		OperandResolver crossTable = null;
		using (PdfWriter2 pdfSpecification = new PdfWriter2(stream)) {
			ahm();
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.anim())
				&& FileStructure.IncrementalUpdate
				&& this.ReadVersion(false) == FileStructure.Version) {
				this.CopyOriginal(pdfSpecification);
				m_savedIncrementally = true;
				this.WriteDocument(pdfSpecification);
			}
			else {
				crossTable = CrossTable;
				this.agy(new OperandResolver(crossTable.afjo(), crossTable.afjv()));
				CrossTable.afjq(this);
				try {
					this.WriteDocument(pdfSpecification);
				}
				finally {
					this.agy(crossTable);
				}
			}
		}
	}
	
	/// <summary>
	/// A form is created only when there are fields to add. Each field is then added to the form
	/// together with the target page.
	/// </summary>
	internal override void AddFields(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<LanvoDex.Fields.PdfField> formFields) {
		int i = 0;
		int count = 0;
		if (formFields.Count > 0 && Form == null) {
			this.EnsureForm();
		}
		for (i = 0, count = formFields.Count; i < count; i++) {
			LanvoDex.Fields.PdfField field = formFields[i];
			Form.Fields.cfn(field, page);
		}
	}
	
	internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase document, LanvoDex.PdfPageBase page, List<PdfArray> resources) {
		LanvoDex.PdfPageBase loadedPage = this.Pages.Add(document, page, resources);
		return loadedPage;
	}
	
	/// <summary>
	/// Usually already set by SyncDocumentInformation during Load. Otherwise it is resolved from
	/// the trailer, and when that entry is missing or is not a dictionary the base implementation's
	/// object is used.
	/// </summary>
	public override LanvoDex.PdfDocumentInformation DocumentInformation {
		get {
			if (m_documentInformation == null) {
				PdfDictionary trailer = CrossTable.afjs();
				PdfDictionary item = OperandResolver.afjq(trailer.GetEntry(PdfNamedAction.b("", 1))) as PdfDictionary;
				
				if (item == null) {
					m_documentInformation = base.DocumentInformation;
				}
				else {
					m_documentInformation = new LanvoDex.PdfDocumentInformation(item, Catalog);
				}
			}
			return m_documentInformation;
		}
	}
	
	/// <summary>
	/// Because EnsureForm fills m_form when Form is null, the returned form is never null.
	/// </summary>
	internal override LanvoDex.Fields.PdfForm GetForm()
	{
		LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
		if (form == null)
		{
			this.EnsureForm();
		}
		return Form;
	}

	public override void Dispose2()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	
	/// <summary>
	/// m_disposed is set first, so repeated calls, or the finalizer after an explicit dispose, do
	/// nothing. Render pages are disposed only on explicit disposal. m_stream is closed only when
	/// this object made it, while m_saveStream is always closed.
	/// </summary>
	private void Dispose(bool disposing) {
		if (m_disposed) {
			return;
		}
		
		m_disposed = true;
		
		if (disposing && Pages.Count > 0) {
			for (int i = 0; i < Pages.Count; i++) {
				LanvoDex.PdfPageBase page = Pages[i];
				PdfPage renderPage = page.RenderPage;
				if (renderPage != null) {
					renderPage.Dispose();
				}
			}
		}
		
		if (m_closeStream && m_stream != null) {
			m_stream.Close();
			m_stream.Dispose();
		}
		
		if (m_saveStream != null)
		{
			m_saveStream.Close();
			m_saveStream = null;
		}
		
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}
	
	/// <summary>
	/// Clears the sections before the base close, then disposes the document.
	/// </summary>
	public override void Close(bool closeStream) {
		m_sections = null;
		base.Close(closeStream);
		this.Dispose();
	}
	
	/// <summary>
	/// MemberwiseClone is shallow: the clone shares the stream, form and caches, so disposing
	/// either one closes the stream both use.
	/// </summary>
	public override object Clone() {
		return this.MemberwiseClone();
	}
	
	/// <summary>
	/// Makes sure the catalog has the page-labels dictionary and gives it a fresh numbers array. It
	/// then writes one starting index and one label source for each kid of the pages root. For
	/// example, kids with 3 and 5 pages give [0, label0, 3, label1]. A null label becomes a default
	/// PdfPageNumber.
	/// </summary>
	internal void BuildPageNumbers() {
		PdfDictionary pageLabels = Catalog.GetEntry(Window.TPageNumbers) as PdfDictionary;
		if (pageLabels == null) {
			pageLabels = new PdfDictionary();
			Catalog.kcx(Window.TPageNumbers, pageLabels);
		}
		
		PdfArray numbers = new PdfArray();
		pageLabels.kcx(PdfNamedAction.b("", 19), numbers);
		
		PdfObject pagesEntry = Catalog.GetEntry(PdfNamedAction.b("", 19));
		PdfDictionary pages = CrossTable.afju(pagesEntry) as PdfDictionary;
		PdfArray kids = pages.GetEntry(PdfNamedAction.b("", 19)) as PdfArray;
		
		int pageIndex = 0;
		for (int i = 0; i < kids.Count; i++) {
			LanvoDex.PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null) {
				pageNumber = new LanvoDex.PdfPageNumber();
			}
			
			numbers.Add(new PdfNumber(pageIndex));
			PdfReference kidReference = kids.aluf(i) as PdfReference;
			PdfDictionary kid = CrossTable.afju(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.GetEntry(PdfNamedAction.b("", 19)) as PdfArray;
			pageIndex += kidPages.Count;
			numbers.Add(((IValueHolder)pageNumber).Source);
		}
	}
	
	internal override bool IsEncrypted {
		get {
			return m_isEncrypted;
		}
	}
	
	/// <summary>
	/// Rejects streams that cannot both read and seek. When afjn().hjn is false, the
	/// cross-reference offsets are rebuilt by PdfCrossReferenceParser before the table is
	/// installed. Security comes next, so its encryptor is given to the cross table before the
	/// catalog is created. SyncDocumentInformation needs both the catalog and m_isEncrypted, so it
	/// follows them.
	/// </summary>
	private void Load(Stream stream) {
		if (!stream.CanRead || !stream.CanSeek) {
			throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
		}
		
		m_stream = stream;
		PdfStreamState state = new PdfStreamState();
		this.agy(state);
		m_sections = new LanvoDex.PdfSectionCollection(this);
		OperandResolver crossTable = new OperandResolver(stream, this);
		
		if (!crossTable.afjn().hjn) {
			PdfCrossReferenceParser parser = new PdfCrossReferenceParser(stream, crossTable.afjn());
			Dictionary<long, spr7100.aw> offsets = parser.hkv();
			crossTable.afjn().hjw(offsets, crossTable);
		}
		
		this.agy(crossTable);
		m_isEncrypted = this.InitializeSecurity();
		this.agy(this.CreateCatalog());
		this.SyncDocumentInformation();
		this.LoadFileVersion();
		this.LoadTaggedState();
		
		if (Catalog.ContainsName(PdfNamedAction.b("", 13))) {
			PdfObject entry = Catalog.GetEntry(PdfNamedAction.b("", 13));
			if (entry is PdfBoolean && (entry as PdfBoolean).zvb()) {
				this.OnCatalogFlagSet();
			}
		}
	}
	
	private void OnCatalogFlagSet() {
	}
	
	/// <summary>
	/// Copies the boolean into FileStructure.TaggedPdf only when the dictionary and its entry
	/// exist; otherwise TaggedPdf keeps its value.
	/// </summary>
	private void LoadTaggedState() {
		PdfDictionary markInfo = CrossTable.afjk().GetEntry(PdfNamedAction.b("", 13)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsName(PdfNamedAction.b("", 13))) {
			PdfBoolean marked = markInfo.GetEntry(PdfNamedAction.b("", 13)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.zvb();
		}
	}
	
	/// <summary>
	/// FileStructure.LoadFile is true only while the version is read at load time and is reset
	/// right after.
	/// </summary>
	private void LoadFileVersion() {
		FileStructure.LoadFile = true;
		FileStructure.Version = this.ReadVersion(true);
		FileStructure.LoadFile = false;
	}
	
	/// <summary>
	/// Defaults to 1.5, which is also the result for a first token that does not start with
	/// Window.Version, a missing second token, or an unknown value. A catalog version name replaces
	/// the header when the header compares lower under string.Compare. Only loading lets a Version2
	/// header turn off IncrementalUpdate; Save passes false so its comparison changes nothing.
	/// </summary>
	private LanvoDex.PdfVersion ReadVersion(bool loading)
	{
		LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
		PdfTokenReader parser = new PdfTokenReader(m_stream);
		parser.addl(0L);
		string para = parser.addp();
		string para1 = string.Empty;
		
		if (Catalog != null && Catalog.ContainsName(Window.Version))
		{
			PdfObject pdfVersionName = Catalog.GetEntry(Window.Version);
			if (pdfVersionName is PdfReference)
			{
				pdfVersionName = (pdfVersionName as PdfReference).aivy();
			}
			para1 = string.Concat(Window.Version, (pdfVersionName as PdfName).acay());
		}
		
		if (!para.StartsWith(Window.Version))
		{
			return version;
		}
		
		para = parser.addp();
		if (para == null)
		{
			return version;
		}
		
		if (para1 != string.Empty && string.Compare(para, para1) < 0)
		{
			para = para1;
		}
		
		switch (para)
		{
			case Window.Version0:
				version = LanvoDex.PdfVersion.Version1_0;
				break;
				
			case Window.Version1:
				version = LanvoDex.PdfVersion.Version1_1;
				break;
				
			case Window.Version2:
				version = LanvoDex.PdfVersion.Version1_2;
				if (loading)
				{
					FileStructure.IncrementalUpdate = false;
				}
				break;
				
			case Window.Version3:
				version = LanvoDex.PdfVersion.Version1_3;
				break;
				
			case Window.Version4:
				version = LanvoDex.PdfVersion.Version1_4;
				break;
				
			case Window.Version5:
				version = LanvoDex.PdfVersion.Version1_5;
				break;
				
			case Window.Version6:
				version = LanvoDex.PdfVersion.Version1_6;
				break;
				
			case Window.Version7:
				version = LanvoDex.PdfVersion.Version1_7;
				break;
		}
		return version;
	}
	
	/// <summary>
	/// Wraps the catalog dictionary from afjk, passes both to PdfObjects.kdz, and checks the
	/// catalog for modification markers before returning it.
	/// </summary>
	private PdfCatalogReference CreateCatalog()
	{
		PdfCatalogReference catalog = new PdfCatalogReference(this, CrossTable.afjk());
		PdfObjects.kdz(CrossTable.afjk(), catalog);
		
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			this.DetectModifications(catalogDictionary);
		}
		return catalog;
	}
	
	/// <summary>
	/// Sets IsModified when a dictionary under the catalog entry, given directly or through a
	/// reference, contains the name tested below. The second block runs only when the first has not
	/// already set the flag.
	/// </summary>
	private void DetectModifications(PdfDictionary catalog) {
		if (catalog.ContainsName(PdfNamedAction.b("", 16))) {
			if (catalog.GetEntry(PdfNamedAction.b("", 16)) is PdfReference) {
				PdfReference reference = catalog.GetEntry(PdfNamedAction.b("", 16)) as PdfReference;
				PdfDictionary dictionary = reference.aivy() as PdfDictionary;
				if (dictionary != null && dictionary.ContainsName(PdfNamedAction.b("", 16))) {
					IsModified = true;
				}
			}
			else if (catalog.GetEntry(PdfNamedAction.b("", 16)) is PdfDictionary) {
				PdfDictionary dictionary = catalog.GetEntry(PdfNamedAction.b("", 16)) as PdfDictionary;
				if (dictionary.ContainsName(PdfNamedAction.b("", 16))) {
					IsModified = true;
				}
				else if (dictionary.ContainsName(PdfNamedAction.b("", 16))) {
					IsModified = true;
				}
			}
		}
		
		if (IsModified || !catalog.ContainsName(PdfNamedAction.b("", 16))) {
			return;
		}
		
		if (catalog.GetEntry(PdfNamedAction.b("", 16)) is PdfReference) {
			PdfReference reference = catalog.GetEntry(PdfNamedAction.b("", 16)) as PdfReference;
			PdfDictionary dictionary = reference.aivy() as PdfDictionary;
			if (dictionary != null && dictionary.ContainsName(PdfNamedAction.b("", 16))) {
				IsModified = true;
			}
			else if (dictionary != null && dictionary.ContainsName(PdfNamedAction.b("", 16))) {
				IsModified = true;
			}
		}
		else if (catalog.GetEntry(PdfNamedAction.b("", 16)) is PdfDictionary) {
			PdfDictionary dictionary = catalog.GetEntry(PdfNamedAction.b("", 16)) as PdfDictionary;
			if (dictionary.ContainsName(PdfNamedAction.b("", 16))) {
				IsModified = true;
			}
			else if (dictionary.ContainsName(PdfNamedAction.b("", 16))) {
				IsModified = true;
			}
		}
	}
	
	/// <summary>
	/// Resolves the trailer's info entry; a direct dictionary is wrapped in a new reference and
	/// passed to afjr().kea. For encrypted files with XMP metadata, each info value that differs
	/// from a non-empty XMP value is overwritten by it. Dates are written through DateTime.ToString
	/// with a format string.
	/// </summary>
	private void SyncDocumentInformation() {
		PdfDictionary info = null;
		PdfObject infoEntry = CrossTable.afjs().GetEntry(PdfNamedAction.b("", 3));
		
		if (infoEntry != null) {
			if (infoEntry is PdfReference) {
				info = OperandResolver.afjq(infoEntry) as PdfDictionary;
			}
			else {
				PdfReference reference = new PdfReference(infoEntry);
				info = OperandResolver.afjq(reference) as PdfDictionary;
				if (info != null) {
					CrossTable.afjr().kea(info);
				}
			}
		}
		
		if (info != null && m_isEncrypted && Catalog.alvf() != null) {
			LanvoDex.Xmp.XmpMetadata metadata = Catalog.alvf();
			
			if (info.ContainsName(PdfNamedAction.b("", 3)) && metadata.PDFSchema != null
				&& metadata.PDFSchema.aivl() != string.Empty
				&& metadata.PDFSchema.aivl() != (info.GetEntry(PdfNamedAction.b("", 3)) as PdfString).mhs()) {
				info.kcx(PdfNamedAction.b("", 3), new PdfString(metadata.PDFSchema.aivl()));
			}
			
			if (info.ContainsName(PdfNamedAction.b("", 3)) && metadata.DublinCoreSchema.pbv().agyq() != null
				&& metadata.DublinCoreSchema.pbv().agyq()[0] != string.Empty
				&& metadata.DublinCoreSchema.pbv().agyq()[0] != (info.GetEntry(PdfNamedAction.b("", 3)) as PdfString).mhs()) {
				info.kcx(PdfNamedAction.b("", 3), new PdfString(metadata.DublinCoreSchema.pbv().agyq()[0]));
			}
			
			if (info.ContainsName(PdfNamedAction.b("", 3)) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.pcd().alrz() != string.Empty
				&& metadata.DublinCoreSchema.pcd().alrz() != (info.GetEntry(PdfNamedAction.b("", 3)) as PdfString).mhs()) {
				info.kcx(PdfNamedAction.b("", 3), new PdfString(metadata.DublinCoreSchema.pcd().alrz()));
			}
			
			if (info.ContainsName(PdfNamedAction.b("", 3)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.alrs() != string.Empty
				&& metadata.BasicSchema.alrs() != (info.GetEntry(PdfNamedAction.b("", 3)) as PdfString).mhs()) {
				info.kcx(PdfNamedAction.b("", 3), new PdfString(metadata.BasicSchema.alrs()));
			}
			
			if (info.ContainsName(PdfNamedAction.b("", 3)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.alrq().ToString() != string.Empty
				&& metadata.BasicSchema.alrq().ToString() != (info.GetEntry(PdfNamedAction.b("", 3)) as PdfString).mhs()) {
				DateTime createDate = metadata.BasicSchema.alrq();
				info.kcx(PdfNamedAction.b("", 3), new PdfString(createDate.ToString(PdfNamedAction.b("", 3))));
			}
			
			if (info.ContainsName(PdfNamedAction.b("", 3)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.alru().ToString() != string.Empty
				&& metadata.BasicSchema.alru().ToString() != (info.GetEntry(PdfNamedAction.b("", 3)) as PdfString).mhs()) {
				DateTime modifyDate = metadata.BasicSchema.alru();
				info.kcx(PdfNamedAction.b("", 3), new PdfString(modifyDate.ToString(PdfNamedAction.b("", 3))));
			}
		}
		
		// Without an info dictionary, m_documentInformation stays null and the DocumentInformation
		// getter resolves it later.
		if (info != null) {
			m_documentInformation = new LanvoDex.PdfDocumentInformation(info, Catalog);
			PdfObjects.kdz(info, ((IValueHolder)m_documentInformation).Source);
		}
	}
	
	/// <summary>
	/// Without an encryption dictionary, it returns false and leaves security untouched. A null
	/// password is tried as an empty string. A trailer without an ID entry, or a password that
	/// fails against the first ID element, throws PdfDocumentException. On success, the encryptor
	/// is installed both as the document's security and in the cross table.
	/// </summary>
	private bool InitializeSecurity() {
		bool isEncrypted = false;
		PdfDictionary trailer = CrossTable.afjs();
		PdfDictionary encrypt = CrossTable.afjv();
		
		if (encrypt == null) {
			return isEncrypted;
		}
		
		if (m_openPassword == null) {
			m_openPassword = string.Empty;
		}
		
		PdfObject idEntry = trailer.GetEntry(PdfNamedAction.b("", 15));
		if (idEntry == null) {
			throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 15));
		}
		
		PdfArray ids = idEntry as PdfArray;
		PdfString documentId = ids.aluf(0) as PdfString;
		isEncrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		
		if (encrypt != null && encrypt.ContainsName(PdfNamedAction.b("", 15))) {
			encryptor.anht((encrypt.GetEntry(PdfNamedAction.b("", 15)) as PdfBoolean).zvb());
		}
		
		encryptor.anht(encrypt);
		if (!encryptor.anht(m_openPassword, documentId)) {
			throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 15));
		}
		
		encrypt.IsDirect = false;
		LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
		security.Encryptor = encryptor;
		this.agy(security);
		CrossTable.afjj(encryptor);
		return isEncrypted;
	}
	
	/// <summary>
	/// Resolves the catalog entry to a dictionary, or null when it is missing or is not a
	/// dictionary. It is resolved again when the nested array is empty.
	/// </summary>
	internal PdfDictionary GetPagesNode() {
		PdfCatalogReference catalog = Catalog;
		PdfDictionary node = OperandResolver.afjq(catalog.GetEntry(PdfNamedAction.b("", 5))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		
		if (node != null && node.ContainsName(PdfNamedAction.b("", 5))) {
			fields = node.GetEntry(PdfNamedAction.b("", 5)) as PdfArray;
		}
		
		if (catalog.ContainsName(PdfNamedAction.b("", 5)) && fields.Count == 0) {
			node = OperandResolver.afjq(catalog.GetEntry(PdfNamedAction.b("", 5))) as PdfDictionary;
		}
		return node;
	}
	
	private PdfDictionary GetNamesDictionary() {
		PdfCatalogReference catalog = Catalog;
		PdfDictionary names = OperandResolver.afjq(catalog.GetEntry(PdfNamedAction.b("", 5))) as PdfDictionary;
		return names;
	}
	
	/// <summary>
	/// Page labels are rebuilt before CrossTable.afjw writes the objects. A PdfXrefWriter is
	/// installed afterwards.
	/// </summary>
	private void WriteDocument(PdfWriter2 writer) {
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (m_pageNumbersChanged) {
			this.BuildPageNumbers();
		}
		
		CrossTable.afjw(writer);
		PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
		this.agy(xrefWriter);
	}
	
	/// <summary>
	/// Reads the whole loaded stream from position 0 into one buffer and writes it out unchanged,
	/// ahead of the appended document.
	/// </summary>
	private void CopyOriginal(PdfWriter2 writer)
	{
		long length = m_stream.Length;
		byte[] target = new byte[length];
		m_stream.Position = 0;
		m_stream.Read(target, 0, (int)length);
		writer.addd(target);
	}
	
	/// <summary>
	/// Reads the whole input from position 0 and walks back from the last byte past every zero
	/// byte. The remainder is copied into a new MemoryStream. For example, a 10-byte input ending
	/// in 3 zero bytes yields a 7-byte stream.
	/// </summary>
	private Stream TrimStream(Stream stream) {
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		
		int last = data.Length - 1;
		
		while (data[last] == 0)
		{
			last--;
		}
		
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		data = null;
		
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		
		trimmed = null;
		
		return result;
	}
}
