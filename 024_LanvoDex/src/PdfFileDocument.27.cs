/*
 * Opens an existing PDF from a path, byte array or stream and exposes lazily built form, bookmark,
 * attachment, conformance and document-information views over its catalog. Every constructor ends
 * in Load, which works on an in-memory copy of the input with trailing zero bytes removed. Load
 * builds the object resolver, decrypts when an encryption dictionary is present, wraps the
 * catalog, syncs the information dictionary, and reads the version and tagging flags, in that
 * order. Saving either appends an incremental update after the original bytes or rewrites
 * everything through a temporary resolver. Signature helpers read signed byte ranges back out of
 * the same in-memory copy.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable {
	#region Fields
	/// <summary>
	/// Handed to the encryptor in Decrypt. The password constructors set it before Load, and
	/// Decrypt replaces a null value with an empty string.
	/// </summary>
	private string userPasswordToDecrypt;
	/// <summary>
	/// The in-memory copy made by TrimTrailingZeros, not the caller's stream. Saving, version
	/// reading and signature byte-range reads all seek within it.
	/// </summary>
	private Stream sourceStream;
	/// <summary>
	/// True only after Decrypt found an encryption dictionary and the password was accepted. Save
	/// and SaveToFile compare it with Security.Enabled before allowing an incremental write.
	/// </summary>
	private bool wasEncrypted;
	/// <summary>
	/// Cached form built by ResolveForm, EnsureFormWidget or MergePageWidgetFields. It stays null
	/// until one of them succeeds and is cleared again on dispose.
	/// </summary>
	private PdfFormWidget form;
	/// <summary>
	/// Ensures the page-widget scan in ResolveForm runs at most once, even when that scan finds
	/// nothing.
	/// </summary>
	private bool formFieldsMerged;
	private PdfBookmarkCollection bookmarks;
	/// <summary>
	/// Set by every public constructor except the stream-and-password one. DisposeCore closes
	/// sourceStream only when this is true.
	/// </summary>
	private bool withDocumentOpenedInOneCall;
	private bool disposed;
	private PdfDocumentInformation documentInformation;
	/// <summary>
	/// Output target for the non-incremental branch of SaveToFile.
	/// </summary>
	private MemoryStream saveBuffer = new MemoryStream();
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string filePath;
	private PdfPageNumber pageNumber;
	/// <summary>
	/// Page numbers in the order SetPageNumber received them. BuildPageTree reads them by index,
	/// one per kid of the root page node.
	/// </summary>
	private PdfPageNumberCollection pdfAPageNumbers;
	/// <summary>
	/// When true, WriteDocument rebuilds the page-label numbering before objects are written.
	/// </summary>
	private bool hasPageNumbers;
	/// <summary>
	/// Set by CheckUsageRights when the catalog carries the entries it looks for. Nothing in this
	/// class resets it to false.
	/// </summary>
	private bool cachedFlag;
	private string inputFileName;
	/// <summary>
	/// None means nothing has been set or detected yet, so GetConformanceLevel searches the
	/// document again on each call.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;
	private bool savedIncrementally;
	private bool isEncrypted;
	private PageTreeCache pageTreeCache;
	/// <summary>
	/// Created in Load and dropped in Close.
	/// </summary>
	private PdfSectionCollection m_sections;
	#endregion

	#region Properties
	internal bool GetCachedFlag() {
		return cachedFlag;
	}

	internal void SetCachedFlag(bool value) {
		cachedFlag = value;
	}

	public override PdfPageNumber GetPageNumber() {
		return pageNumber;
	}

	/// <summary>
	/// Appends rather than replaces, so calls must follow the order of the root page kids. The
	/// first call creates the collection and turns on label writing at save time.
	/// </summary>
	public override void SetPageNumber(PdfPageNumber value) {
		if (pdfAPageNumbers == null)
			pdfAPageNumbers = new PdfPageNumberCollection();
		hasPageNumbers = true;
		pdfAPageNumbers.Add(value);
	}

	internal string GetFilePath() {
		return filePath;
	}

	internal void SetFilePath(string value) {
		filePath = value;
	}

	/// <summary>
	/// Cached after the first call. Without a names dictionary, CreateAttachments builds an empty
	/// collection and registers it in the catalog. Otherwise the collection wraps the existing
	/// names dictionary and is registered through Catalog.akqc.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments() {
		if (attachments == null) {
			PdfDictionary names = GetNamesDictionary();
			if (names == null) {
				CreateAttachments();
			}
			else {
				attachments = new PdfAttachmentCollection(names, CrossTable);
				if (attachments != null)
					Catalog.akqc(attachments);
			}
		}
		return attachments;
	}

	/// <summary>
	/// Any stored value other than RGB, CMYK or GrayScale reads back as RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace() {
		if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
			return colorSpace;
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Unsupported values are stored as RGB, so only these three values ever reach the field
	/// through this setter.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value) {
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			colorSpace = value;
		else
			colorSpace = PdfColorSpace.RGB;
	}

	public bool IsEncrypted() {
		return isEncrypted;
	}

	public void SetEncrypted(bool value) {
		isEncrypted = value;
	}

	/// <summary>
	/// Lookup order is the cached form, then the form dictionary from the catalog, then, for
	/// encrypted files only, a new empty form registered in the catalog. The last resort is a
	/// one-time scan of page widget annotations.
	/// </summary>
	public override PdfForm ResolveForm() {
		int key = 11;
		if (form != null)
			return form;

		PdfDictionary acroForm = GetAcroFormDictionary();
		if (acroForm != null) {
			form = new PdfFormWidget(acroForm, CrossTable);
			if (form != null) {
				Catalog.akqc(form);
				if (!PdfPageBase.cnl) {
					// Pages come from the document returned by CrossTable.aech() rather than from
					// this instance's Pages, and are fetched again on every iteration. cre runs
					// only on PdfPageWidget pages.
					for (int i = 0; i < (CrossTable.aech() as PdfFileDocument).Pages.Count; i++) {
						if ((CrossTable.aech() as PdfFileDocument).Pages[i] is PdfPageWidget)
							((CrossTable.aech() as PdfFileDocument).Pages[i] as PdfPageWidget).cre();
					}
				}
			}
		}
		else if (IsEncrypted()) {
			// An encrypted file without a form dictionary gets an empty form, stored by reference
			// in the catalog and registered through akqc.
			form = new PdfFormWidget(CrossTable);
			Catalog.jca(PdfNamedAction.b("", key), (IPdfObject)new PdfReference((PdfObjectBase)form));
			Catalog.akqc(form);
		}

		// The merge runs once at most. If it finds no field-producing annotation, this and later
		// calls return null.
		if (form == null && !formFieldsMerged) {
			formFieldsMerged = true;
			MergePageWidgetFields();
		}
		return form;
	}

	/// <summary>
	/// A throwaway form is used only to test each terminal annotation through FieldsWidget.atjr.
	/// The first annotation that yields a field creates and registers the real form. Each matching
	/// annotation then goes into its terminal fields, and its field into FieldsWidget. The method
	/// does nothing when PdfPageBase.cnl is set.
	/// </summary>
	private void MergePageWidgetFields() {
		PdfFormWidget widgetForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.cnl)
			return;

		for (int i = 0; i < Pages.Count; i++) {
			if (!(Pages[i] is PdfPageWidget))
				continue;
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			foreach (PdfDictionary annotation in page.TerminalAnnotation) {
				field = widgetForm.FieldsWidget.atjr(annotation);
				if (field == null)
					continue;
				if (form == null) {
					form = new PdfFormWidget(CrossTable);
					Catalog.akqc(form);
				}
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.atjr(field);
			}
		}
	}

	/// <summary>
	/// Cached after the first call. When the catalog has the entry, the resolved dictionary is
	/// wrapped and aqtn is run on it. Otherwise CreateBookmarks makes an empty collection and
	/// stores a reference to it in the catalog.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks() {
		int key = 8;
		if (bookmarks == null) {
			if (Catalog.jcd(PdfNamedAction.b("", key))) {
				PdfDictionary outlines = PdfObjectResolver.aeci(Catalog.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.aqtn();
			}
			else {
				bookmarks = CreateBookmarks();
			}
		}
		return bookmarks;
	}

	/// <summary>
	/// Created on first request with this document as owner, then reused.
	/// </summary>
	internal PageTreeCache GetPageTreeCache() {
		if (pageTreeCache == null)
			pageTreeCache = new PageTreeCache(this);
		return pageTreeCache;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value) {
		conformanceLevel = value;
	}

	/// <summary>
	/// A level that was set or detected earlier is returned at once. Otherwise the catalog's
	/// output-intent array is scanned first: a subtype match gives Pdf_A1B, and a second subtype
	/// combined with a matching information-dictionary string gives Pdf_X1A2001. Only when there
	/// are no intents, or the result is Pdf_A1B, does the XMP search run, and that search decides
	/// the final value.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel() {
		int key = 7;
		if (conformanceLevel != PdfConformanceLevel.None)
			return conformanceLevel;

		PdfArray outputIntents = Catalog.jbs(PdfNamedAction.b("", key)) as PdfArray;
		if (outputIntents != null) {
			for (int i = 0; i < outputIntents.akpn(); i++) {
				PdfDictionary intent = outputIntents.akpm(i) as PdfDictionary;
				if (intent == null)
					continue;
				PdfName subtype = intent.jbs(PdfNamedAction.b("", key)) as PdfName;
				if (subtype.aaus() == PdfNamedAction.b("", key)) {
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.aaus() == PdfNamedAction.b("", key) && DocumentInformation.Dictionary.jcd(PdfNamedAction.b("", key))) {
					FontNameChecker value = DocumentInformation.Dictionary.jbs(PdfNamedAction.b("", key)) as FontNameChecker;
					if (value.lgv() == PdfNamedAction.b("", key)) {
						conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}

		// A Pdf_A1B found in the intents still goes through the XMP search below. That search may
		// change it to Pdf_A1A or reset it to None.
		if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			return conformanceLevel;

		string partName = PdfNamedAction.b("", key);
		string conformanceName = PdfNamedAction.b("", key);
		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// Only nodes two levels below the xmpmeta element are examined. On each node the attribute
		// form is tested before the child-element form.
		foreach (XmlNode node in xmpmeta.ChildNodes) {
			foreach (XmlNode child in node.ChildNodes) {
				XmlAttribute partAttribute = child.Attributes[partName];
				XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
				if (partAttribute != null && conformanceAttribute != null
					&& partAttribute.Value == PdfNamedAction.b("", key)
					&& conformanceAttribute.Value == PdfNamedAction.b("", key)) {
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				// Child-element tests run only on nodes whose inner XML contains the marker
				// string. Other nodes are skipped without indexing their children.
				if (!child.InnerXml.Contains(PdfNamedAction.b("", key)))
					continue;
				if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key)
					&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key)) {
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", key)
					&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", key)) {
					conformanceLevel = PdfConformanceLevel.Pdf_A1A;
					found = true;
					break;
				}
			}
			if (found)
				break;
		}

		// With no match the cached value falls back to None, so the next call repeats the whole
		// search.
		if (!found)
			conformanceLevel = PdfConformanceLevel.None;
		return conformanceLevel;
	}
	#endregion

	#region File-Related Constructors
	/// <summary>
	/// InternalCreate opens the file and closeStream is true, so the file handle is released once
	/// its bytes are copied into memory. The path is kept so SaveToFile can write back to it.
	/// </summary>
	public PdfFileDocument(string file)
		: this(InternalCreate(file), true) {
		withDocumentOpenedInOneCall = true;
		inputFileName = file;
	}

	/// <summary>
	/// Same as the path constructor, except the password reaches Decrypt through the internal
	/// stream-and-password constructor.
	/// </summary>
	public PdfFileDocument(string file, string password)
		: this(InternalCreate(file), password, true) {
		withDocumentOpenedInOneCall = true;
		SetFilePath(password);
		inputFileName = file;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream, which is disposed after copying. No file name is
	/// recorded, so SaveToFile never writes to disk for this instance.
	/// </summary>
	public PdfFileDocument(byte[] data)
		: this(InternalCreate(data), true) {
		withDocumentOpenedInOneCall = true;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, so a null password throws
	/// ArgumentNullException there. The wrapping stream is not disposed.
	/// </summary>
	public PdfFileDocument(byte[] data, string password)
		: this(InternalCreate(data), password) {
		SetFilePath(password);
		withDocumentOpenedInOneCall = true;
	}

	/// <summary>
	/// A null stream throws ArgumentNullException. The contents are copied before the caller's
	/// stream is optionally disposed, and Load works only on the copy.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool closeStream) {
		int key = 9;
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		Stream pdfStream = TrimTrailingZeros(stream);
		if (closeStream)
			stream.Dispose();
		Load(pdfStream);
	}

	/// <summary>
	/// The password is stored before Load so Decrypt can use it.
	/// </summary>
	internal PdfFileDocument(Stream stream, string password, bool closeStream) {
		int key = 8;
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		Stream pdfStream = TrimTrailingZeros(stream);
		if (closeStream)
			stream.Dispose();
		userPasswordToDecrypt = password;
		Load(pdfStream);
	}

	/// <summary>
	/// The caller's stream is read but never closed here. Setting the one-call flag means Dispose
	/// closes only the in-memory copy.
	/// </summary>
	public PdfFileDocument(Stream stream) {
		int key = 14;
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		Stream pdfStream = TrimTrailingZeros(stream);
		Load(pdfStream);
		withDocumentOpenedInOneCall = true;
	}

	/// <summary>
	/// Both arguments must be non-null. The one-call flag stays false, so Dispose leaves the
	/// in-memory copy open.
	/// </summary>
	public PdfFileDocument(Stream stream, string password) {
		int key = 14;
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		if (password == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		userPasswordToDecrypt = password;
		Stream pdfStream = TrimTrailingZeros(stream);
		Load(pdfStream);
	}
	#endregion

	#region Destructor
	/// <summary>
	/// Passes false, so page renderers are skipped, but the source stream may still be closed.
	/// </summary>
	~PdfFileDocument() {
		DisposeCore(false);
	}
	#endregion

	#region Static Methods
	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException.
	/// Read-only files go straight to OpenRead. Other files first try an open with FileShare.Read
	/// and fall back to OpenRead on IOException.
	/// </summary>
	private static Stream InternalCreate(string file) {
		int key = 16;
		if (file == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		if (!File.Exists(file))
			throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));

		FileInfo info = new FileInfo(file);
		bool readOnly = !((info.Attributes & FileAttributes.ReadOnly) == 0);
		if (readOnly)
			return info.OpenRead();

		try {
			return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		} catch (IOException) {
			return info.OpenRead();
		}
	}

	/// <summary>
	/// A null array throws ArgumentNullException.
	/// </summary>
	private static Stream InternalCreate(byte[] data) {
		int key = 0;
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", key));

		MemoryStream stream = new MemoryStream(data);
		return stream;
	}
	#endregion

	#region Construct/save methods
	/// <summary>
	/// Throws PdfException when sourceStream is not writable. The incremental case applies when the
	/// security state is unchanged since load, the encryptor check passes, and IncrementalUpdate is
	/// on. In that case the update goes into sourceStream and the method returns without touching
	/// inputFileName. Otherwise the document is saved into saveBuffer. Then, if a path is known,
	/// the current contents of sourceStream are copied over the file opened with FileMode.Open.
	/// </summary>
	public void SaveToFile() {
		int key = 17;
		sourceStream.Position = 0L;
		if (!sourceStream.CanWrite)
			throw new PdfException(PdfNamedAction.b("", key));

		using (PdfWriter writer = new PdfWriter(sourceStream)) {
			bool incremental = Security.Enabled == wasEncrypted
				&& (!wasEncrypted || !Security.Encryptor.amdq())
				&& FileStructure.IncrementalUpdate
				&& sourceStream.CanWrite;
			if (incremental) {
				writer.abwy(0L);
				Save(sourceStream);
				return;
			}

			Save((Stream)saveBuffer);
			if (string.IsNullOrEmpty(inputFileName))
				return;

			using (FileStream file = new FileStream(inputFileName, FileMode.Open, FileAccess.Write)) {
				int length = (int)sourceStream.Length;
				sourceStream.Position = 0L;
				byte[] data = new byte[length];
				sourceStream.Read(data, 0, length);
				file.Write(data, 0, length);
				file.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists. Otherwise it creates an empty form, stores a
	/// reference to it in the catalog and registers it through akqc.
	/// </summary>
	public void EnsureFormWidget() {
		int key = 13;
		if (form != null)
			return;
		form = new PdfFormWidget(CrossTable);
		Catalog.jca(PdfNamedAction.b("", key), (IPdfObject)new PdfReference((PdfObjectBase)form));
		Catalog.akqc(form);
	}

	/// <summary>
	/// An empty or null name throws ArgumentException. A form with no fields, or no field matching
	/// the name, throws ApplicationException. A missing signature dictionary returns false. The
	/// signed bytes must pass the spr5959.obl check, and the file must end exactly where the last
	/// byte range ends. Any failure inside the try block is rethrown as ArgumentException carrying
	/// the name.
	/// </summary>
	internal override bool VerifySignature(string signatureName) {
		int key = 17;
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", key));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", key));

		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.b("", key), signatureName));

		PdfDictionary fieldDictionary = field.Dictionary;
		try {
			PdfDictionary signature;
			if (fieldDictionary.jbs(PdfNamedAction.b("", key)) is PdfReference)
				signature = (fieldDictionary.jbs(PdfNamedAction.b("", key)) as PdfReference).ahsb() as PdfDictionary;
			else
				signature = fieldDictionary.jbs(PdfNamedAction.b("", key)) as PdfDictionary;
			if (signature == null)
				return false;

			PdfArray byteRange = signature.jbs(PdfNamedAction.b("", key)) as PdfArray;
			byte[] signedBytes = ReadSignedBytes(byteRange);
			bool valid = spr5959.obl(signature).__nef2d127de37b942baad06145(signedBytes);
			if (valid) {
				int coveredLength = 0;
				// Only the final start/length pair counts here. For ranges [0, 840, 960, 240] the
				// coverage is 960 + 240 = 1200. A 1200-byte source passes, but a 1300-byte source
				// with data appended after signing returns false.
				if (byteRange.akpn() >= 2) {
					int start = (byteRange.akpm(byteRange.akpn() - 2) as PdfNumber).aaug();
					int length = (byteRange.akpm(byteRange.akpn() - 1) as PdfNumber).aaug();
					coveredLength = start + length;
				}
				if (sourceStream.Length != coveredLength)
					valid = false;
			}
			return valid;
		} catch (Exception) {
			throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signatureName));
		}
	}

	/// <summary>
	/// Exceptions from VerifySignature pass through unchanged.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName) {
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// The first match wins. A field matches by its Signature.SignatureName, or else by the string
	/// entry in its own dictionary. Entries that are not PdfSignatureFieldWidget are skipped.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName) {
		int key = 5;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;
			if (fieldDictionary != null && fieldDictionary.jbs(PdfNamedAction.b("", key)) != null
				&& (fieldDictionary.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv() == signatureName)
				return field;
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as a signature field's resolved array holds a dictionary whose string
	/// entry matches. Otherwise the result depends only on whether the resolved catalog dictionary
	/// contains the tested entry, and it is false when that dictionary is absent. A form with no
	/// fields throws ApplicationException.
	/// </summary>
	internal bool HasSignatures() {
		int key = 13;
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", key));

		for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.jcd(PdfNamedAction.b("", key)))
				continue;
			PdfArray references = PdfObjectResolver.aeci(fieldDictionary.jbs(PdfNamedAction.b("", key))) as PdfArray;
			foreach (PdfDictionary reference in references) {
				if (reference.jcd(PdfNamedAction.b("", key))
					&& (PdfObjectResolver.aeci(reference.jbs(PdfNamedAction.b("", key))) as FontNameChecker).lgv() == PdfNamedAction.b("", key))
					return true;
			}
		}

		PdfDictionary permissions = PdfObjectResolver.aeci(Catalog.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
		if (permissions == null)
			return false;
		return permissions.jcd(PdfNamedAction.b("", key));
	}

	/// <summary>
	/// Uses the same test as HasSignatures, but removes each matching field from FieldsWidget
	/// instead of returning. Afterwards the tested entry is removed from the catalog dictionary
	/// when present.
	/// </summary>
	internal void RemoveSignatureFields() {
		int key = 5;
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", key));

		for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (!fieldDictionary.jcd(PdfNamedAction.b("", key)))
				continue;
			PdfArray references = PdfObjectResolver.aeci(fieldDictionary.jbs(PdfNamedAction.b("", key))) as PdfArray;
			foreach (PdfDictionary reference in references) {
				if (reference.jcd(PdfNamedAction.b("", key))
					&& (PdfObjectResolver.aeci(reference.jbs(PdfNamedAction.b("", key))) as FontNameChecker).lgv() == PdfNamedAction.b("", key))
					formWidget.FieldsWidget.Remove(field);
			}
		}

		PdfDictionary permissions = PdfObjectResolver.aeci(Catalog.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
		if (permissions != null && permissions.jcd(PdfNamedAction.b("", key)))
			permissions.jce(PdfNamedAction.b("", key));
	}

	/// <summary>
	/// Returns null when no signature dictionary matches. If the entry is missing or is not a
	/// string, the error becomes ArgumentException carrying the name.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName) {
		int key = 16;
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
			return null;
		try {
			return (signature.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lha();
		} catch {
			throw new ArgumentException(string.Format(PdfNamedAction.b("", key), signatureName));
		}
	}

	/// <summary>
	/// Unlike FindSignatureField, this matches only on the string entry of the field dictionary. It
	/// resolves the value when it is an indirect reference, and returns null when no field matches.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName) {
		int key = 1;
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", key));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", key));

		for (int i = 0; i < formWidget.FieldsWidget.Count; i++) {
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary.jbs(PdfNamedAction.b("", key)) == null)
				continue;
			if ((fieldDictionary.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv() != signatureName)
				continue;
			if (fieldDictionary.jbs(PdfNamedAction.b("", key)) is PdfReference)
				return (fieldDictionary.jbs(PdfNamedAction.b("", key)) as PdfReference).ahsb() as PdfDictionary;
			return fieldDictionary.jbs(PdfNamedAction.b("", key)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// Works in two passes. The first checks that every start/length pair lies within the source
	/// stream and that the running total stays within its length. The second allocates once and
	/// copies the ranges back to back. For [0, 840, 960, 240] on 1200 bytes the buffer holds 1080
	/// bytes, skipping 840–959. A trailing odd element is ignored.
	/// </summary>
	private byte[] ReadSignedBytes(PdfArray byteRange) {
		long streamLength = sourceStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.akpn() / 2; i++) {
			int start = (byteRange.akpm(2 * i) as PdfNumber).aaug();
			int length = (byteRange.akpm(2 * i + 1) as PdfNumber).aaug();
			if (start < 0 || length < 0 || (long)start + length > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
			total += length;
			if (total > streamLength)
				throw new ArgumentOutOfRangeException("byteRange");
		}

		byte[] buffer = new byte[(int)total];
		int offset = 0;
		for (int i = 0; i < byteRange.akpn() / 2; i++) {
			ReadBytesAt(buffer, (byteRange.akpm(2 * i) as PdfNumber).aaug(), offset, (byteRange.akpm(2 * i + 1) as PdfNumber).aaug());
			offset += (byteRange.akpm(2 * i + 1) as PdfNumber).aaug();
		}
		return buffer;
	}

	/// <summary>
	/// The stream position is restored after the read, so reads at other offsets do not disturb
	/// later sequential reads.
	/// </summary>
	private int ReadBytesAt(byte[] buffer, int position, int offset, int count) {
		long savedPosition = sourceStream.Position;
		sourceStream.Seek((long)position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(savedPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection. Catalog.akqm runs before the collection is registered
	/// through akqf().rce.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments() {
		attachments = new PdfAttachmentCollection();
		Catalog.akqm();
		Catalog.akqf().rce(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces the cached collection and points the catalog entry at the new one through a
	/// reference.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks() {
		int key = 5;
		bookmarks = new PdfBookmarkCollection();
		Catalog.jca(PdfNamedAction.b("", key), (IPdfObject)new PdfReference((PdfObjectBase)bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// cke runs first. The incremental path needs an unchanged security state, IncrementalUpdate
	/// on, and a header version equal to FileStructure.Version. It then copies the original bytes
	/// and writes the document after them. ReadFileVersion(false) here never changes
	/// IncrementalUpdate. The full path swaps in a new resolver seeded from the current one's
	/// aecg() and aecn(), and the finally block restores the old resolver even if writing throws.
	/// </summary>
	public override void Save(Stream stream) {
		PdfObjectResolver previousCrossTable = null;
		using (PdfWriter writer = new PdfWriter(stream)) {
			cke();
			bool incremental = Security.Enabled == wasEncrypted
				&& (!wasEncrypted || !Security.Encryptor.amdq())
				&& FileStructure.IncrementalUpdate
				&& ReadFileVersion(false) == FileStructure.Version;
			if (incremental) {
				AppendOriginalBytes(writer);
				savedIncrementally = true;
				WriteDocument(writer);
				return;
			}

			previousCrossTable = CrossTable;
			this.cjs(new PdfObjectResolver(previousCrossTable.aecg(), previousCrossTable.aecn()));
			CrossTable.aeci(this);
			try {
				WriteDocument(writer);
			} finally {
				this.cjs(previousCrossTable);
			}
		}
	}

	/// <summary>
	/// An empty list adds nothing and creates no form. Otherwise a form is created first if
	/// missing, and each field is added together with its page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields) {
		if (fields.Count > 0 && Form == null)
			EnsureFormWidget();

		int count = fields.Count;
		for (int i = 0; i < count; i++) {
			PdfField field = fields[i];
			Form.Fields.erw(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays) {
		PdfPageBase clone = Pages.Add(document, page, arrays);
		return clone;
	}

	/// <summary>
	/// Cached. SyncDocumentInformation may already have set it during Load. The trailer entry is
	/// resolved, and when it is absent the base class's information object is used.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation() {
		int key = 15;
		if (documentInformation == null) {
			PdfDictionary trailer = CrossTable.aeck();
			PdfDictionary info = PdfObjectResolver.aeci(trailer.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
			if (info == null)
				documentInformation = base.DocumentInformation;
			else
				documentInformation = new PdfDocumentInformation(info, Catalog);
		}
		return documentInformation;
	}

	/// <summary>
	/// Always attempts to create a form before returning, so callers do not receive null because
	/// the document lacked one.
	/// </summary>
	internal override PdfForm GetForm() {
		PdfFormWidget formWidget = Form as PdfFormWidget;
		if (formWidget == null)
			EnsureFormWidget();
		return Form;
	}

	public override void Dispose3() {
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeated calls harmless. Page renderers are disposed only on
	/// explicit dispose, because a finalizer must not touch other managed objects. References are
	/// cleared in both cases.
	/// </summary>
	private void DisposeCore(bool disposing) {
		if (disposed)
			return;
		disposed = true;

		if (disposing && Pages.Count > 0) {
			for (int i = 0; i < Pages.Count; i++) {
				PdfPageBase page = Pages[i];
				PdfPageRenderer renderer = page.RenderPage;
				if (renderer != null)
					renderer.Dispose();
			}
		}

		if (withDocumentOpenedInOneCall && sourceStream != null) {
			sourceStream.Close();
			sourceStream.Dispose();
		}

		sourceStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Sections are dropped before the base close, and Dispose runs last.
	/// </summary>
	public override void Close(bool value) {
		m_sections = null;
		base.Close(value);
		Dispose();
	}

	/// <summary>
	/// A shallow copy, so the clone shares the source stream, resolver, form and other references
	/// with this instance.
	/// </summary>
	public override object Clone() {
		return MemberwiseClone();
	}

	/// <summary>
	/// Gets or creates the page-labels dictionary and installs a fresh number array in it. For each
	/// root kid it adds that kid's starting page index and its label object, using a default
	/// PdfPageNumber when the label is null. The index advances by the size of each kid's own kids
	/// array, so kids with 3 and 5 children give [0, label0, 3, label1].
	/// </summary>
	internal void BuildPageTree() {
		int key = 10;
		PdfDictionary pageLabels = Catalog.jbs(PdfNamedAction.b("", key)) as PdfDictionary;
		if (pageLabels == null) {
			pageLabels = new PdfDictionary();
			Catalog.jbr(PdfNamedAction.b("", key), (IPdfObject)pageLabels);
		}

		PdfArray nums = new PdfArray();
		pageLabels.jbr(PdfNamedAction.b("", key), (IPdfObject)nums);
		IPdfObject pagesObject = Catalog.jbs(PdfNamedAction.b("", key));
		PdfDictionary pages = CrossTable.aecp(pagesObject) as PdfDictionary;
		PdfArray kids = pages.jbs(PdfNamedAction.b("", key)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.akpn(); i++) {
			PdfPageNumber number = pdfAPageNumbers[i];
			if (number == null)
				number = new PdfPageNumber();
			nums.Add((IPdfObject)new PdfNumber(pageIndex));
			PdfReference kidReference = kids.akpm(i) as PdfReference;
			PdfDictionary kid = CrossTable.aecp((IPdfObject)kidReference) as PdfDictionary;
			PdfArray kidKids = kid.jbs(PdfNamedAction.b("", key)) as PdfArray;
			pageIndex += kidKids.akpn();
			nums.Add(((PdfObjectBase)number).__n6b86b273ff34fce19d6b804e());
		}
	}

	internal override bool GetEncryptionState() {
		return wasEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. When resolver.aecf().gii is false, entries
	/// recovered by PdfStreamFilter are fed back through gir before the resolver is installed.
	/// Decrypt runs before LoadCatalog so the encryptor is already on CrossTable when the catalog
	/// is read.
	/// </summary>
	private void Load(Stream stream) {
		int key = 8;
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));

		sourceStream = stream;
		PdfReaderContext context = new PdfReaderContext();
		this.cjs(context);
		m_sections = new PdfSectionCollection(this);
		PdfObjectResolver resolver = new PdfObjectResolver(stream, this);
		if (!resolver.aecf().gii) {
			PdfStreamFilter filter = new PdfStreamFilter(stream, resolver.aecf());
			Dictionary<long, XrefTable.ar> entries = filter.gjq();
			resolver.aecf().gir(entries, resolver);
		}

		this.cjs(resolver);
		wasEncrypted = Decrypt();
		this.cjs(LoadCatalog());
		SyncDocumentInformation();
		LoadFileVersion();
		LoadTaggedFlag();
	}

	/// <summary>
	/// TaggedPdf is changed only when the entry exists. Otherwise the current value stays.
	/// </summary>
	private void LoadTaggedFlag() {
		int key = 16;
		PdfDictionary markInfo = CrossTable.aecc().jbs(PdfNamedAction.b("", key)) as PdfDictionary;
		if (markInfo != null && markInfo.jcd(PdfNamedAction.b("", key))) {
			PdfBoolean marked = markInfo.jbs(PdfNamedAction.b("", key)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.yov();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is read. Reading with loading true lets a Version1_2
	/// file switch off incremental updates.
	/// </summary>
	private void LoadFileVersion() {
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadFileVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to Version1_5 in three cases: the first value read lacks the expected prefix, no
	/// second value follows, or the text is not in the table. The second value is the version text,
	/// and the catalog's version replaces it when it compares greater.
	/// </summary>
	private PdfVersion ReadFileVersion(bool loading) {
		int key = 12;
		PdfVersion version = PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(sourceStream);
		reader.abxf(0L);
		string header = reader.abxh();
		string catalogVersion = string.Empty;

		if (Catalog != null && Catalog.jcd(PdfNamedAction.b("", key))) {
			IPdfObject versionObject = Catalog.jbs(PdfNamedAction.b("", key));
			if (versionObject is PdfReference)
				versionObject = (versionObject as PdfReference).ahsb();
			catalogVersion = string.Concat(PdfNamedAction.b("", key), (versionObject as PdfName).aaus());
		}

		if (!header.StartsWith(PdfNamedAction.b("", key)))
			return version;
		header = reader.abxh();
		if (header == null)
			return version;
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
			header = catalogVersion;

		// Built on first use and kept in a static cache. It maps eight strings to 0–7, matching
		// the switch below.
		if (NameIndexCache.aoux == null) {
			Dictionary<string, int> versions = new Dictionary<string, int>(8);
			versions.Add(PdfNamedAction.b("", key), 0);
			versions.Add(PdfNamedAction.b("", key), 1);
			versions.Add(PdfNamedAction.b("", key), 2);
			versions.Add(PdfNamedAction.b("", key), 3);
			versions.Add(PdfNamedAction.b("", key), 4);
			versions.Add(PdfNamedAction.b("", key), 5);
			versions.Add(PdfNamedAction.b("", key), 6);
			versions.Add(PdfNamedAction.b("", key), 7);
			NameIndexCache.aoux = versions;
		}

		int index;
		if (!NameIndexCache.aoux.TryGetValue(header, out index))
			return version;

		switch (index) {
			case 0:
				version = PdfVersion.Version1_0;
				break;
			case 1:
				version = PdfVersion.Version1_1;
				break;
			case 2:
				version = PdfVersion.Version1_2;
				// Only while loading, and only for this version, incremental saving is turned off
				// for the rest of the document's life.
				if (loading)
					FileStructure.IncrementalUpdate = false;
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
		return version;
	}

	/// <summary>
	/// Wraps the resolver's catalog dictionary in a PdfSecurityHandler, registers the pair with
	/// PdfObjects.jct, and checks the usage-rights entries before returning.
	/// </summary>
	private PdfSecurityHandler LoadCatalog() {
		PdfSecurityHandler catalog = new PdfSecurityHandler(this, CrossTable.aecc());
		PdfObjects.jct((IPdfObject)CrossTable.aecc(), (IPdfObject)catalog);
		if (catalog != null)
			CheckUsageRights(catalog);
		return catalog;
	}

	/// <summary>
	/// Checks the first catalog entry, resolving it when indirect. Only if that leaves the flag
	/// unset is a second entry checked the same way. Either check can only set the flag to true.
	/// </summary>
	private void CheckUsageRights(PdfDictionary catalog) {
		int key = 11;
		if (catalog.jcd(PdfNamedAction.b("", key))) {
			if (catalog.jbs(PdfNamedAction.b("", key)) is PdfReference) {
				PdfReference reference = catalog.jbs(PdfNamedAction.b("", key)) as PdfReference;
				PdfDictionary referenced = reference.ahsb() as PdfDictionary;
				if (referenced != null && referenced.jcd(PdfNamedAction.b("", key)))
					SetCachedFlag(true);
			}
			else if (catalog.jbs(PdfNamedAction.b("", key)) is PdfDictionary) {
				PdfDictionary direct = catalog.jbs(PdfNamedAction.b("", key)) as PdfDictionary;
				if (direct.jcd(PdfNamedAction.b("", key)) || direct.jcd(PdfNamedAction.b("", key)))
					SetCachedFlag(true);
			}
		}

		if (GetCachedFlag() || !catalog.jcd(PdfNamedAction.b("", key)))
			return;

		if (catalog.jbs(PdfNamedAction.b("", key)) is PdfReference) {
			PdfReference permissionsReference = catalog.jbs(PdfNamedAction.b("", key)) as PdfReference;
			PdfDictionary permissions = permissionsReference.ahsb() as PdfDictionary;
			if (permissions != null && (permissions.jcd(PdfNamedAction.b("", key)) || permissions.jcd(PdfNamedAction.b("", key))))
				SetCachedFlag(true);
		}
		else if (catalog.jbs(PdfNamedAction.b("", key)) is PdfDictionary) {
			PdfDictionary permissions = catalog.jbs(PdfNamedAction.b("", key)) as PdfDictionary;
			if (permissions.jcd(PdfNamedAction.b("", key)) || permissions.jcd(PdfNamedAction.b("", key)))
				SetCachedFlag(true);
		}
	}

	/// <summary>
	/// A direct trailer value gets a new reference and is registered through CrossTable.aecj().jcu.
	/// For encrypted files with XMP metadata, each existing string entry that differs from a
	/// non-empty XMP value is overwritten with that value, and dates are formatted with a format
	/// string first. The result is wrapped as documentInformation and registered.
	/// </summary>
	private void SyncDocumentInformation() {
		int key = 1;
		PdfDictionary info = null;
		IPdfObject infoObject = CrossTable.aeck().jbs(PdfNamedAction.b("", key));
		if (infoObject != null) {
			if (infoObject is PdfReference) {
				info = PdfObjectResolver.aeci(infoObject) as PdfDictionary;
			}
			else {
				PdfReference reference = new PdfReference(infoObject);
				info = PdfObjectResolver.aeci((IPdfObject)reference) as PdfDictionary;
				if (info != null)
					CrossTable.aecj().jcu(info);
			}
		}

		if (info != null && wasEncrypted && Catalog.akql() != null) {
			XmpMetadata metadata = Catalog.akql();

			if (info.jcd(PdfNamedAction.b("", key)) && metadata.PDFSchema != null
				&& metadata.PDFSchema.ahro() != string.Empty
				&& metadata.PDFSchema.ahro() != (info.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv())
				info.jbr(PdfNamedAction.b("", key), (IPdfObject)new FontNameChecker(metadata.PDFSchema.ahro()));

			if (info.jcd(PdfNamedAction.b("", key)) && metadata.DublinCoreSchema.oba().afut() != null
				&& metadata.DublinCoreSchema.oba().afut()[0] != string.Empty
				&& metadata.DublinCoreSchema.oba().afut()[0] != (info.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv())
				info.jbr(PdfNamedAction.b("", key), (IPdfObject)new FontNameChecker(metadata.DublinCoreSchema.oba().afut()[0]));

			if (info.jcd(PdfNamedAction.b("", key)) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.obi().aknh() != string.Empty
				&& metadata.DublinCoreSchema.obi().aknh() != (info.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv())
				info.jbr(PdfNamedAction.b("", key), (IPdfObject)new FontNameChecker(metadata.DublinCoreSchema.obi().aknh()));

			if (info.jcd(PdfNamedAction.b("", key)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.akna() != string.Empty
				&& metadata.BasicSchema.akna() != (info.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv())
				info.jbr(PdfNamedAction.b("", key), (IPdfObject)new FontNameChecker(metadata.BasicSchema.akna()));

			if (info.jcd(PdfNamedAction.b("", key)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.aknb().ToString() != string.Empty
				&& metadata.BasicSchema.aknb().ToString() != (info.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv()) {
				DateTime creationDate = metadata.BasicSchema.aknb();
				info.jbr(PdfNamedAction.b("", key), (IPdfObject)new FontNameChecker(creationDate.ToString(PdfNamedAction.b("", key))));
			}

			if (info.jcd(PdfNamedAction.b("", key)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.aknd().ToString() != string.Empty
				&& metadata.BasicSchema.aknd().ToString() != (info.jbs(PdfNamedAction.b("", key)) as FontNameChecker).lgv()) {
				DateTime modificationDate = metadata.BasicSchema.aknd();
				info.jbr(PdfNamedAction.b("", key), (IPdfObject)new FontNameChecker(modificationDate.ToString(PdfNamedAction.b("", key))));
			}
		}

		if (info != null) {
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.jct((IPdfObject)info, ((PdfObjectBase)documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// With no encryption dictionary it returns false and installs nothing. A missing ID array, or
	/// a password rejected against the first ID, throws PdfDocumentException. On success the
	/// encryptor goes into a new PdfSecurity and also onto CrossTable.
	/// </summary>
	private bool Decrypt() {
		int key = 0;
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.aeck();
		PdfDictionary encryptDictionary = CrossTable.aecn();
		if (encryptDictionary == null)
			return encrypted;

		if (userPasswordToDecrypt == null)
			userPasswordToDecrypt = string.Empty;

		IPdfObject ids = trailer.jbs(PdfNamedAction.b("", key));
		if (ids == null)
			throw new PdfDocumentException(PdfNamedAction.b("", key));

		PdfArray idArray = ids as PdfArray;
		FontNameChecker firstId = idArray.akpm(0) as FontNameChecker;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptDictionary.jcd(PdfNamedAction.b("", key)))
			encryptor.amds((encryptDictionary.jbs(PdfNamedAction.b("", key)) as PdfBoolean).yov());
		encryptor.amds(encryptDictionary);
		if (!encryptor.amcy(userPasswordToDecrypt, firstId))
			throw new PdfDocumentException(PdfNamedAction.b("", key));

		encryptDictionary.jby(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		this.cjs(security);
		CrossTable.aecb(encryptor);
		return encrypted;
	}

	/// <summary>
	/// When the first resolved dictionary has no non-empty array entry and the catalog holds the
	/// second entry, the second entry's resolved dictionary is returned instead.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary() {
		int key = 15;
		PdfSecurityHandler catalog = Catalog;
		PdfDictionary acroForm = PdfObjectResolver.aeci(catalog.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (acroForm != null && acroForm.jcd(PdfNamedAction.b("", key)))
			fields = acroForm.jbs(PdfNamedAction.b("", key)) as PdfArray;
		if (catalog.jcd(PdfNamedAction.b("", key)) && fields.akpn() == 0)
			acroForm = PdfObjectResolver.aeci(catalog.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
		return acroForm;
	}

	/// <summary>
	/// Returns null when the catalog has no such entry or it does not resolve to a dictionary.
	/// </summary>
	private PdfDictionary GetNamesDictionary() {
		int key = 16;
		PdfSecurityHandler catalog = Catalog;
		PdfDictionary names = PdfObjectResolver.aeci(catalog.jbs(PdfNamedAction.b("", key))) as PdfDictionary;
		return names;
	}

	/// <summary>
	/// Page labels are rebuilt before CrossTable writes objects so that the new number array is
	/// included. A PdfXrefWriter over the same writer is installed afterwards.
	/// </summary>
	private void WriteDocument(PdfWriter writer) {
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (hasPageNumbers)
			BuildPageTree();
		CrossTable.aecl(writer);
		PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
		this.cjs(xrefWriter);
	}

	/// <summary>
	/// Copies the whole source so the incremental section lands after the unchanged original bytes.
	/// </summary>
	private void AppendOriginalBytes(PdfWriter writer) {
		long length = sourceStream.Length;
		byte[] data = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(data, 0, (int)length);
		writer.abwx(data);
	}

	/// <summary>
	/// Reads the whole input from position 0 and steps back past trailing zero bytes. It returns a
	/// new MemoryStream with the rest, so a file ending in "%%EOF" followed by three zero bytes
	/// loses those three bytes. The input must support Length and Position.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream) {
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (data[last] == 0)
			last--;

		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		data = null;
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
	#endregion
}
