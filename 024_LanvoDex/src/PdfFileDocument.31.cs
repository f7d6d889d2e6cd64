/*
 * Loads an existing PDF from a file path, byte array or stream and exposes its form, attachments,
 * bookmarks, metadata and signatures. Every constructor first copies the input into a memory
 * stream with trailing zero bytes removed. Load then builds the cross-reference resolver,
 * rebuilding an invalid xref table, and authenticates encryption before the catalog and info
 * dictionary are wrapped. Form, attachments and bookmarks are built on first read, either from
 * existing catalog entries or as new empty objects. Save either copies the original bytes and
 * appends an update, or writes through a temporary fresh resolver. Signature checks verify a
 * field's ByteRange against the loaded bytes before handing them to a validator.
 */
using System;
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	#region Fields

	/// <summary>
	/// Read by CheckEncryption during Load, so the stream constructors must assign it before
	/// calling Load; a null value is authenticated as an empty password.
	/// </summary>
	private string encryptionPassword;
	/// <summary>
	/// The trimmed in-memory copy assigned in Load. Saving, version detection and signature
	/// byte-range reads all use it. Dispose closes it only when isExistingDocument is set.
	/// </summary>
	private Stream documentStream;
	private bool encryptionEnabled;
	private PdfFormWidget formWidget;
	/// <summary>
	/// Makes the Form getter run CollectFormFields at most once when no form dictionary exists.
	/// </summary>
	private bool formCreated;
	private PdfBookmarkCollection bookmarks;
	private bool isExistingDocument;
	private bool isDisposed;
	private PdfDocumentInformation documentInformation;
	/// <summary>
	/// Target of the full, non-incremental save performed by SaveToFile.
	/// </summary>
	private MemoryStream outputBuffer = new MemoryStream();
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string password;
	private PdfPageNumber pageNumber;
	private PdfPageNumberCollection pageNumbers;
	/// <summary>
	/// Set by the PageNumber setter; while true, WriteDocument rebuilds the form dictionaries from
	/// pageNumbers before writing.
	/// </summary>
	private bool hasAddedPages;
	/// <summary>
	/// Set by DetectLoadedContent when the catalog holds form fields, XFA, embedded files or
	/// JavaScript.
	/// </summary>
	private bool isLoaded;
	/// <summary>
	/// Assigned only by the path constructors; SaveToFile writes back to disk only when it is
	/// non-empty.
	/// </summary>
	private string filePath;
	private PdfConformanceLevel conformanceLevel;
	private bool isSaved;
	/// <summary>
	/// When true, the Form getter creates a new empty AcroForm for a document that has none.
	/// </summary>
	private bool hasPendingChanges;
	private DocumentStateTracker stateTracker;

	#endregion

	#region Properties

	internal bool IsLoaded()
	{
		return isLoaded;
	}

	internal void SetIsLoaded(bool value)
	{
		isLoaded = value;
	}

	/// <summary>
	/// Gets the page number.
	/// </summary>
	/// <value>The page number.</value>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		// The setter does not change the value returned by the getter. It appends to pageNumbers,
		// which WriteFormDictionaries reads by field index, and it sets hasAddedPages so that
		// saving runs that method.
		set
		{
			if (null == pageNumbers)
				pageNumbers = new PdfPageNumberCollection();

			hasAddedPages = true;
			pageNumbers.Add(value);
		}
	}

	internal string Password()
	{
		return password;
	}

	internal void SetPassword(string value)
	{
		password = value;
	}

	/// <summary>
	///  Gets the Attachment collection.
	/// </summary>
	/// <value></value>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built on first read. With no Names dictionary, CreateAttachments makes an empty
			// collection and registers it in a new Names entry. Otherwise the collection is read
			// from the existing Names dictionary and attached to the catalog.
			if (attachments == null)
			{
				PdfDictionaryObject namesDictionary = GetNamesDictionary();
				if (namesDictionary == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
					if (attachments != null)
						Catalog.SetAttachments(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	///  Gets or sets Document color space.
	/// </summary>
	/// <value></value>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only RGB, CMYK and GrayScale are kept; any other stored or assigned value reads
			// back, and is stored, as RGB.
			if (PdfColorSpace.RGB == colorSpace || PdfColorSpace.CMYK == colorSpace || PdfColorSpace.GrayScale == colorSpace)
			{
				return colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if ((PdfColorSpace.RGB == value) || (PdfColorSpace.CMYK == value) || (PdfColorSpace.GrayScale == value))
			{
				colorSpace = value;
				return;
			}
			colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool HasPendingChanges()
	{
		return hasPendingChanges;
	}

	public void SetHasPendingChanges(bool value)
	{
		hasPendingChanges = value;
	}

	/// <summary>
	///  Gets the Form.
	/// </summary>
	/// <value></value>
	public override PdfForm Form
	{
		get
		{
			// Resolution order: wrap an existing AcroForm and, unless field loading is deferred,
			// have each page widget gather its fields. Otherwise, if changes are pending, create
			// an empty AcroForm in the catalog. Otherwise scan page annotations once through
			// CollectFormFields. The result can still be null.
			if (formWidget == null)
			{
				PdfDictionaryObject acroForm = GetAcroFormDictionary();
				if (acroForm != null)
				{
					formWidget = new PdfFormWidget(acroForm, CrossTable);
					if (formWidget != null)
					{
						Catalog.SetForm(formWidget);
						if (!PdfPageBase.DeferFieldLoading)
						{
							// The page loop runs over the document reached through the form's
							// cross table rather than through this instance directly.
							PdfFileDocument document = formWidget.CrossTable.GetDocument() as PdfFileDocument;
							for (int i = 0; i < document.Pages.Count; i++)
							{
								//get each page field and add to form
								if (document.Pages[i] is PdfPageWidget)
								{
									(document.Pages[i] as PdfPageWidget).GetAllFields();
								}
							}
						}
					}
				}
				else if (HasPendingChanges())
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.SetProperty(PdfName.AcroForm, new PdfReferenceHolder(formWidget));
					Catalog.SetForm(formWidget);
				}

				if (formWidget == null && !formCreated)
				{
					// The flag is set before the scan, so later reads that still find no form
					// return null without scanning the pages again.
					formCreated = true;
					CollectFormFields();
				}
			}
			return formWidget;
		}
	}

	/// <summary>
	///  Gets bookmarks for Pdf document.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// If the catalog has Outlines, the tree is loaded from it. Otherwise CreateBookmarks
			// adds a new Outlines entry, so reading this property on a document without bookmarks
			// changes the catalog.
			if (bookmarks == null)
			{
				if (Catalog.ContainsKey(PdfName.Outlines))
				{
					PdfDictionaryObject outlines = PdfObjectResolver.Resolve(Catalog.GetValue(PdfName.Outlines)) as PdfDictionaryObject;
					bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					bookmarks.LoadElements();
				}
				else
				{
					bookmarks = CreateBookmarks();
				}
			}
			return bookmarks;
		}
	}

	internal DocumentStateTracker GetStateTracker()
	{
		// One tracker is created per document, on the first call.
		if (stateTracker == null)
			stateTracker = new DocumentStateTracker(this);
		return stateTracker;
	}

	/// <summary>
	///  Gets or sets conformance level of Pdf document.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A non-None level is cached in the field, so detection runs only until something is
			// found.
			if (PdfConformanceLevel.None != conformanceLevel)
				return conformanceLevel;

			// Scans dictionaries in the array stored under the catalog's ID key. A GTS_PDFA1
			// subtype gives PDF/A-1b. A GTS_PDFX subtype counts only when the info dictionary's
			// SaveAs string equals the fixed value tested below.
			PdfArrayObject idArray = Catalog.GetValue(PdfName.ID) as PdfArrayObject;
			if (idArray != null)
			{
				for (int i = 0; i < idArray.Count(); i++)
				{
					PdfDictionaryObject intent = idArray.GetElement(i) as PdfDictionaryObject;
					if (intent == null)
						continue;
					PdfNameObject subtype = intent.GetValue(PdfName.S) as PdfNameObject;
					if (subtype.GetName() == PdfName.GTS_PDFA1)
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetName() == PdfName.GTS_PDFX && DocumentInformation.Dictionary.ContainsKey("SaveAs"))
					{
						PdfStringObject saveAs = DocumentInformation.Dictionary.GetValue("SaveAs") as PdfStringObject;
						if (saveAs.Value() == "PDF/X_V_1_3")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// The XMP step runs when there is no array, or when the array suggested PDF/A-1b. In
			// that second case the XMP must confirm it, otherwise the level is reset to None. A
			// PDF/X result from the array skips this step and is kept.
			if (idArray == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partId = "pdfaid:part";
				string conformance = "pdfaid:conformance";
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool correctMeta = false;
				// Checks each grandchild of xmpmeta: first pdfaid:part and pdfaid:conformance
				// attributes, then child elements with those names. Part "1" with "B" gives A1B,
				// and part "1" with "A" gives A1A. A match breaks the inner loop, and correctMeta
				// then breaks the outer one.
				foreach (XmlNode node1 in xmpmeta.ChildNodes)
				{
					foreach (XmlNode node in node1.ChildNodes)
					{
						XmlAttribute partAttr = node.Attributes[partId];
						XmlAttribute conformanceAttr = node.Attributes[conformance];
						if (partAttr != null && conformanceAttr != null && partAttr.Value == "1" && conformanceAttr.Value == "B")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							correctMeta = true;
							break;
						}
						if (node.InnerXml.Contains("pdfaid"))
						{
							if (node[partId] != null && node[partId].InnerText == "1" && node[conformance] != null && node[conformance].InnerText == "B")
							{
								conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								correctMeta = true;
								break;
							}
							if (node[partId] != null && node[partId].InnerText == "1" && node[conformance] != null && node[conformance].InnerText == "A")
							{
								conformanceLevel = PdfConformanceLevel.Pdf_A1A;
								correctMeta = true;
								break;
							}
						}
					}

					if (correctMeta)
						break;
				}

				if (!correctMeta)
					conformanceLevel = PdfConformanceLevel.None;
			}

			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	/// <summary>
	///  Gets the document information.
	/// </summary>
	/// <value></value>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Load normally fills this through LoadDocumentInformation. The fallback reads the
			// trailer's Info entry, or uses the base implementation when that entry does not
			// resolve to a dictionary.
			if (documentInformation == null)
			{
				PdfDictionaryObject trailer = CrossTable.GetTrailer();
				PdfDictionaryObject informationObj = PdfObjectResolver.Resolve(trailer.GetValue(PdfName.Info)) as PdfDictionaryObject;
				documentInformation = informationObj != null ? new PdfDocumentInformation(informationObj, Catalog) : base.DocumentInformation;
			}
			return documentInformation;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return encryptionEnabled;
		}
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the class from a file.
	/// </summary>
	/// <param name="fileName">Name of a PDF document file, to open.</param>
	public PdfFileDocument(string fileName)
		: this(OpenFile(fileName), true)
	{
		// The chained constructor is called with closeStream true, so the file is closed once its
		// bytes are copied into memory.
		isExistingDocument = true;
		filePath = fileName;
	}

	/// <summary>
	/// Initializes a new instance of the class from a file. Allows to load encrypted documents by specifying a password.
	/// </summary>
	/// <param name="fileName">Name of a PDF document file, to open.</param>
	/// <param name="password">Open password for a PDF document.</param>
	public PdfFileDocument(string fileName, string password)
		: this(OpenFile(fileName), password)
	{
		// The flag and path are set only after the chained constructor has finished loading.
		isExistingDocument = true;
		SetPassword(password);
		filePath = fileName;
	}

	/// <summary>
	/// Initializes a new instance of the class from data in a byte array.
	/// </summary>
	/// <param name="data">The PDF data contained in this array.</param>
	public PdfFileDocument(byte[] data)
		: this(OpenFile(data), true)
	{
		isExistingDocument = true;
	}

	/// <summary>
	/// Initializes a new instance of the class from data in a byte array. Allows to load encrypted documents by specifying a password.
	/// </summary>
	/// <param name="data">The PDF data contained in this array.</param>
	/// <param name="password">The password for the pdf document.</param>
	public PdfFileDocument(byte[] data, string password)
		: this(OpenFile(data), password)
	{
		SetPassword(password);
		isExistingDocument = true;
	}

	/// <summary>
	/// Initializes a new instance of the class, from data in a stream.
	/// </summary>
	/// <param name="inputStream">Stream containing a PDF document.</param>
	/// <param name="closeStream">Indicates, whether the stream should be closed, after loading the document.</param>
	internal PdfFileDocument(Stream inputStream, bool closeStream)
	{
		// TrimTrailingZeros copies the data into a new memory stream first, so disposing the
		// caller's stream here does not affect the Load that follows.
		if (inputStream == null)
			throw new ArgumentNullException("stream");
		Stream gs = TrimTrailingZeros(inputStream);
		if (closeStream)
			inputStream.Dispose();
		Load(gs);
	}

	/// <summary>
	/// Initializes a new instance of the class, from data in a stream.
	/// </summary>
	/// <param name="inputStream">Stream containing a PDF document.</param>
	/// <param name="password">The password for the pdf document.</param>
	/// <param name="closeStream">Indicates, whether the stream should be closed, after loading the document.</param>
	internal PdfFileDocument(Stream inputStream, string password, bool closeStream)
	{
		if (inputStream == null)
			throw new ArgumentNullException("stream");
		Stream gs = TrimTrailingZeros(inputStream);
		if (closeStream)
			inputStream.Dispose();
		// Must come before Load, because CheckEncryption consumes the password inside Load.
		encryptionPassword = password;
		Load(gs);
	}

	/// <summary>
	/// Initializes a new instance of the class, from data in a stream.
	/// </summary>
	/// <param name="inputStream">Stream containing a PDF document.</param>
	public PdfFileDocument(Stream inputStream)
	{
		if (inputStream == null)
			throw new ArgumentNullException("stream");
		Stream gs = TrimTrailingZeros(inputStream);
		Load(gs);
		isExistingDocument = true;
	}

	/// <summary>
	/// Initializes a new instance of the class, from data in a stream.
	/// </summary>
	/// <param name="inputStream">Stream containing a PDF document.</param>
	/// <param name="password">The password for the pdf</param>
	public PdfFileDocument(Stream inputStream, string password)
	{
		if (inputStream == null)
			throw new ArgumentNullException("stream");
		// Unlike the other constructors, this one rejects a null password instead of treating it
		// as empty.
		if (password == null)
			throw new ArgumentNullException("password");
		encryptionPassword = password;
		Stream gs = TrimTrailingZeros(inputStream);
		Load(gs);
	}

	/// <summary>
	/// Runs Dispose(false), which skips the page render caches and only releases the stream and
	/// references.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
			throw new ArgumentNullException("fileName");
		if (!File.Exists(fileName))
			throw new ArgumentException("The file does not exist.", "fileName");

		FileInfo fileInf = new FileInfo(fileName);
		// Read-only files are opened with OpenRead directly. Writable files are opened for reading
		// with read sharing, and OpenRead is the fallback if that throws an IOException.
		if ((fileInf.Attributes & FileAttributes.ReadOnly) != 0)
		{
			return fileInf.OpenRead();
		}

		FileStream fs;
		try
		{
			fs = fileInf.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			fs = fileInf.OpenRead();
		}
		return fs;
	}

	private static Stream OpenFile(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		return new MemoryStream(data);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Saves the document back to its source, either as an incremental update or as a complete new document.
	/// </summary>
	public void SaveToFile()
	{
		// documentStream is the memory copy, so CanWrite reflects that stream and not the original
		// file.
		documentStream.Position = 0;
		if (!documentStream.CanWrite)
			throw new PdfException("Cannot update the file.");

		PdfFileWriter pdfWriter = new PdfFileWriter(documentStream);
		try
		{
			// An incremental update needs four things: the encryption on/off state matches the
			// loaded state, any encryptor is unchanged, the file structure allows incremental
			// updates, and the stream is writable. The update is then saved back into
			// documentStream itself.
			bool incrementalUpdate = Security.Enabled == encryptionEnabled
				&& (!encryptionEnabled || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& documentStream.CanWrite;
			if (incrementalUpdate)
			{
				pdfWriter.Seek(0);
				Save(documentStream);
				return;
			}

			// Full save into outputBuffer. For path-opened documents, the bytes of documentStream
			// are then written over the file, which is opened with FileMode.Open and so is written
			// from offset zero without being truncated first.
			Save(outputBuffer);
			if (string.IsNullOrEmpty(filePath))
				return;

			FileStream output = new FileStream(filePath, FileMode.Open, FileAccess.Write);
			try
			{
				//write to output file
				int nLength = (int)documentStream.Length;
				documentStream.Position = 0;
				byte[] buff = new byte[nLength];
				documentStream.Read(buff, 0, nLength);
				output.Write(buff, 0, nLength);
				output.Flush();
			}
			finally
			{
				if (output != null)
					((IDisposable)output).Dispose();
			}
		}
		finally
		{
			if (pdfWriter != null)
				((IDisposable)pdfWriter).Dispose();
		}
	}

	public void EnsureFormWidget()
	{
		// Does nothing when a form already exists; otherwise registers a new empty form both as
		// the AcroForm reference and as the catalog's form.
		if (formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfName.AcroForm, new PdfReferenceHolder(formWidget));
			Catalog.SetForm(formWidget);
		}
	}

	/// <summary>
	/// Collects the widget fields of all pages into the form.
	/// </summary>
	private void CollectFormFields()
	{
		// loadedForm only serves as a lookup for FindField. The real formWidget is created on the
		// first annotation that resolves to a field, so a document with no such annotations keeps
		// a null form.
		PdfFormWidget loadedForm = new PdfFormWidget(CrossTable);
		PdfField widget = null;
		if (PdfPageBase.DeferFieldLoading)
			return;

		//Loop all pages for widget annotations
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
				continue;
			PdfPageWidget pageWidget = Pages[i] as PdfPageWidget;
			foreach (PdfDictionaryObject annotationDictionary in pageWidget.TerminalAnnotation)
			{
				widget = loadedForm.FieldsWidget.FindField(annotationDictionary);
				if (widget == null)
					continue;
				if (formWidget == null)
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.SetForm(formWidget);
				}
				formWidget.TerminalFields.Add(annotationDictionary);
				formWidget.FieldsWidget.Add(widget);
			}
		}
	}

	/// <summary>
	/// Verifies the form field signature.
	/// </summary>
	/// <param name="signatureName">Name of the signature.</param>
	/// <returns>'True' if the signature is valid.</returns>
	internal override bool VerifySignature(string signatureName)
	{
		// Flow: find the named signature field, read its value dictionary, rebuild the signed
		// bytes from ByteRange, validate them, then require the last range to end exactly at the
		// stream's length.
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("The signature name is not specified.");

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
				throw new ApplicationException("Xfa form is not a signature field type!");
		}

		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format("Can not find signature with the specified field name - {0}!", signatureName));

		// The V entry may hold the signature dictionary directly or through a reference; both
		// forms are handled.
		PdfDictionaryObject dict = field.Dictionary;
		try
		{
			PdfDictionaryObject valueDictionary;
			if (dict.GetValue(PdfName.V) is PdfReferenceHolder)
				valueDictionary = (dict.GetValue(PdfName.V) as PdfReferenceHolder).GetObject() as PdfDictionaryObject;
			else
				valueDictionary = dict.GetValue(PdfName.V) as PdfDictionaryObject;

			if (valueDictionary == null)
				return false;

			PdfArrayObject byteRange = valueDictionary.GetValue(PdfName.ByteRange) as PdfArrayObject;
			// ReadByteRange returns null for any malformed range, which gives false here rather
			// than an exception.
			byte[] signedData = ReadByteRange(byteRange);
			if (signedData == null)
				return false;
			bool valid = PdfSignatureValidator.Create(valueDictionary).Verify(signedData);
			if (valid)
			{
				// For example, ByteRange [0 100 200 300] gives 200 + 300 = 500. A 600-byte stream
				// means bytes follow the signed region, so a cryptographically valid signature is
				// still reported as invalid.
				int coveredLength = 0;
				if (byteRange.Count() >= 2)
				{
					int lastOffset = (byteRange.GetElement(byteRange.Count() - 2) as PdfNumberObject).IntValue();
					int lastLength = (byteRange.GetElement(byteRange.Count() - 1) as PdfNumberObject).IntValue();
					coveredLength = lastOffset + lastLength;
				}
				if (documentStream.Length != coveredLength)
					valid = false;
			}
			return valid;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format("Can not find signature with the specified field name - {0}!", signatureName));
		}
	}

	/// <summary>
	/// Determines whether the specified signature is invalid.
	/// </summary>
	/// <param name="signatureName">Name of the signature.</param>
	/// <returns>'True' if the signature is not valid.</returns>
	internal bool HasInvalidSignature(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
	{
		// Returns the first signature field whose signature name or whose T entry equals the name;
		// fields of other types are skipped.
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionaryObject dict = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == name)
				return field;
			if (dict != null && dict.GetValue(PdfName.T) != null && (dict.GetValue(PdfName.T) as PdfStringObject).Value() == name)
				return field;
		}
		return null;
	}

	/// <summary>
	/// Determines whether the document has signatures.
	/// </summary>
	/// <returns>
	/// 	<c>true</c> if the document has signatures; otherwise, <c>false</c>.
	/// </returns>
	internal bool HasAnySignatures()
	{
		// Returns true on the first signature field whose FT array holds a dictionary with FT
		// equal to Sig. Otherwise the result depends only on whether the AcroForm has a SigFlags
		// entry.
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0) //There is a XFA form.
				throw new ApplicationException("Xfa form is not a signature field type!");
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionaryObject dict = field.Dictionary;
			if (dict.ContainsKey(PdfName.FT))
			{
				PdfArrayObject array = PdfObjectResolver.Resolve(dict.GetValue(PdfName.FT)) as PdfArrayObject;
				foreach (PdfDictionaryObject fieldType in array)
				{
					if (fieldType.ContainsKey(PdfName.FT)
						&& (PdfObjectResolver.Resolve(fieldType.GetValue(PdfName.FT)) as PdfStringObject).Value() == PdfName.Sig)
					{
						return true;
					}
				}
			}
		}

		PdfDictionaryObject acroForm = PdfObjectResolver.Resolve(Catalog.GetValue(PdfName.AcroForm)) as PdfDictionaryObject;
		if (acroForm == null)
			return false;
		return acroForm.ContainsKey(PdfName.SigFlags);
	}

	internal void RemoveSignatureField()
	{
		// Uses the same FT-array test as HasAnySignatures to pick the fields removed from
		// FieldsWidget, then drops SigFlags from the AcroForm.
		PdfFormWidget formWidget = (PdfFormWidget)this.Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0) //There is a XFA form.
				throw new ApplicationException("Xfa form is not a signature field type!");
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionaryObject dict = field.Dictionary;
			if (!dict.ContainsKey(PdfName.FT))
				continue;
			PdfArrayObject array = PdfObjectResolver.Resolve(dict.GetValue(PdfName.FT)) as PdfArrayObject;
			foreach (PdfDictionaryObject fieldType in array)
			{
				if (fieldType.ContainsKey(PdfName.FT)
					&& (PdfObjectResolver.Resolve(fieldType.GetValue(PdfName.FT)) as PdfStringObject).Value() == PdfName.Sig)
				{
					formWidget.FieldsWidget.Remove(field);
				}
			}
		}

		PdfDictionaryObject acroForm = PdfObjectResolver.Resolve(Catalog.GetValue(PdfName.AcroForm)) as PdfDictionaryObject;
		if (acroForm.ContainsKey(PdfName.SigFlags))
		{
			acroForm.Remove(PdfName.SigFlags);
		}
	}

	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
	{
		// Matches on T first, then on the signature name. It returns the entry after the match
		// cast to a signature field (null if that entry is of another type), or the match itself
		// when it is last. With no match it returns the last list entry cast, which can be null.
		PdfSignatureFieldWidget sigField = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			sigField = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (sigField == null)
				continue;
			PdfDictionaryObject signatureDictionary = sigField.Dictionary;
			bool found = signatureDictionary != null
				&& signatureDictionary.GetValue(PdfName.T) != null
				&& (signatureDictionary.GetValue(PdfName.T) as PdfStringObject).Value() == name;
			if (!found)
				found = sigField.Signature != null && sigField.Signature.SignatureName == name;
			if (found)
			{
				if (i == form.FieldsWidget.Count - 1)
					return sigField;
				return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
		}
		return sigField;
	}

	internal byte[] GetSignatureContent(string signatureName)
	{
		// Returns null when no signature dictionary matches. If the dictionary has no readable
		// Contents string, an ArgumentException is thrown.
		PdfDictionaryObject signatureDictionary = FindSignatureDictionary(signatureName);
		if (signatureDictionary == null)
			return null;
		byte[] signedData;
		try
		{
			signedData = (signatureDictionary.GetValue(PdfName.Contents) as PdfStringObject).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format("Can not find signature with the specified field name - {0}!", signatureName));
		}
		return signedData;
	}

	/// <summary>
	/// Gets the signature value dictionary of the field with the specified name.
	/// </summary>
	/// <returns>The signature dictionary if it exists, else null.</returns>
	internal PdfDictionaryObject FindSignatureDictionary(string signatureName)
	{
		// Matches on the field's T entry only, unlike FindSignatureField, which also accepts the
		// signature name.
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("The signature name is not specified.");

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0)
				throw new ApplicationException("Xfa form is not a signature field type!");
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionaryObject dict = field.Dictionary;
			if (dict != null && dict.GetValue(PdfName.T) != null && (dict.GetValue(PdfName.T) as PdfStringObject).Value() == signatureName)
			{
				if (dict.GetValue(PdfName.V) is PdfReferenceHolder)
					return (dict.GetValue(PdfName.V) as PdfReferenceHolder).GetObject() as PdfDictionaryObject;
				return dict.GetValue(PdfName.V) as PdfDictionaryObject;
			}
		}
		return null;
	}

	private byte[] ReadByteRange(PdfArrayObject byteRange)
	{
		// Requires an even number of entries, at least two, read as offset/length pairs. Each
		// range must be non-negative and end within the stream. The first must start at 0, and
		// each later one must start past the previous end, with the gap between them being a hex
		// string.
		if (byteRange == null || byteRange.Count() < 2 || byteRange.Count() % 2 != 0)
			return null;

		int rangeCount = byteRange.Count() / 2;
		int[] offsets = new int[rangeCount];
		int[] lengths = new int[rangeCount];
		long streamLength = documentStream.Length;
		long valueSize = 0;
		long previousEnd = 0;

		for (int i = 0; i < rangeCount; i++)
		{
			PdfNumberObject offsetNumber = byteRange.GetElement(2 * i) as PdfNumberObject;
			PdfNumberObject lengthNumber = byteRange.GetElement(2 * i + 1) as PdfNumberObject;
			if (offsetNumber == null || lengthNumber == null)
				return null;
			offsets[i] = offsetNumber.IntValue();
			lengths[i] = lengthNumber.IntValue();
			long end = (long)offsets[i] + lengths[i];
			if (offsets[i] < 0 || lengths[i] < 0 || end > streamLength)
				return null;
			// Example: [0 100 150 50] on a 200-byte stream. Bytes 100 to 149 must start with '<',
			// end with '>' and hold only hex digits or whitespace, and the result is 100 + 50 =
			// 150 bytes.
			if (i == 0 ? offsets[i] != 0 : (offsets[i] <= previousEnd || !IsHexStringGap(previousEnd, offsets[i])))
				return null;
			previousEnd = end;
			valueSize += lengths[i];
		}

		byte[] data = new byte[valueSize];
		int position = 0;

		for (int i = 0; i < rangeCount; i++)
		{
			ReadBytes(data, offsets[i], position, lengths[i]);
			position += lengths[i];
		}
		return data;
	}

	private bool IsHexStringGap(long start, long end)
	{
		// The smallest accepted gap is two bytes, "<>". A short read, wrong delimiters or any
		// other character rejects the gap.
		int gapLength = (int)(end - start);
		if (gapLength < 2)
			return false;
		byte[] gap = new byte[gapLength];
		if (ReadBytes(gap, (int)start, 0, gapLength) != gapLength)
			return false;
		if (gap[0] != '<' || gap[gapLength - 1] != '>')
			return false;
		for (int i = 1; i < gapLength - 1; i++)
		{
			char c = (char)gap[i];
			if (!Uri.IsHexDigit(c) && !char.IsWhiteSpace(c))
				return false;
		}
		return true;
	}

	private int ReadBytes(byte[] buffer, int position, int offset, int count)
	{
		// The stream position is restored afterwards, so readers that rely on documentStream's
		// position are not disturbed by byte-range checks.
		long curPosition = documentStream.Position;
		documentStream.Seek(position, SeekOrigin.Begin);
		int readDataSize = documentStream.Read(buffer, offset, count);
		documentStream.Seek(curPosition, SeekOrigin.Begin);
		return readDataSize;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any existing collection and registers the new empty one in the catalog's Names
		// dictionary.
		attachments = new PdfAttachmentCollection();
		Catalog.Modify();
		Catalog.GetNames().SetAttachments(attachments);
		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		// Links the new empty collection into the catalog as its Outlines entry.
		Catalog.SetProperty(PdfName.Outlines, new PdfReferenceHolder(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// Saves the Pdf document into the stream.
	/// When possible, the original data is copied and only the update is appended.
	/// </summary>
	/// <param name="outStream">Stream to write the Pdf document into.</param>
	public override void Save(Stream outStream)
	{
		PdfObjectResolver originalCrossTable = null;
		PdfFileWriter pdfWriter = new PdfFileWriter(outStream);
		try
		{
			// PreSave runs before the mode is chosen.
			PreSave();
			// Uses the same conditions as SaveToFile, plus a version check: the version read now
			// (without touching the incremental flag) must still equal FileStructure.Version, so a
			// changed version forces a full rewrite.
			bool incrementalUpdate = Security.Enabled == encryptionEnabled
				&& (!encryptionEnabled || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& GetFileVersion(false) == FileStructure.Version;
			if (incrementalUpdate)
			{
				// The original bytes go first, and WriteDocument appends the changes after them.
				CopyOriginalContent(pdfWriter);
				isSaved = true;
				WriteDocument(pdfWriter);
			}
			else
			{
				// A full rewrite uses a temporary resolver over the same stream and encrypt
				// dictionary, bound to this document. The finally block restores the original
				// resolver even if writing fails.
				originalCrossTable = CrossTable;
				SetCrossTable(new PdfObjectResolver(originalCrossTable.GetStream(), originalCrossTable.GetEncryptDictionary()));
				CrossTable.SetDocument(this);
				try
				{
					WriteDocument(pdfWriter);
				}
				finally
				{
					SetCrossTable(originalCrossTable);
				}
			}
		}
		finally
		{
			if (pdfWriter != null)
				((IDisposable)pdfWriter).Dispose();
		}
	}

	/// <summary>
	/// Adds widget fields to the PDF document.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
	{
		// Makes sure a form exists before the first field is added. Each field is then added
		// together with the target page.
		if (list.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}
		for (int i = 0, len = list.Count; i < len; i++)
		{
			PdfField field = list[i];
			Form.Fields.Add(field, page);
		}
	}

	/// <summary>
	/// Clones the page.
	/// </summary>
	/// <param name="doc">The document.</param>
	/// <param name="page">The page.</param>
	/// <param name="page_lst">The page_LST.</param>
	/// <returns></returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArrayObject> page_lst)
	{
		PdfPageBase newPage = Pages.ClonePage(doc, page, page_lst);
		return newPage;
	}

	/// <summary>
	/// Obtains the form.
	/// </summary>
	/// <returns>The Pdf document form</returns>
	internal override PdfForm GetForm()
	{
		// Creates an empty form when none exists, so the result is only null if Form still cannot
		// produce one.
		PdfFormWidget widget = Form as PdfFormWidget;
		if (widget == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}

	/// <summary>
	/// Disposes the document.
	/// </summary>
	public override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// Disposes the resources associated with this PDF document instance.
	/// </summary>
	/// <param name="disposing">if set to <c>true</c> the cached page data will be disposed.</param>
	private void Dispose(bool disposing)
	{
		// The flag is set first, so repeated calls from Dispose, Close or the finalizer do
		// nothing.
		if (isDisposed)
			return;
		isDisposed = true;

		// Page render caches are released only on explicit disposal, never from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			//dispose all cached page data
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PdfPageRenderCache resources = page.RenderPage;
				if (resources != null)
					resources.Dispose();
			}
		}

		// The stream is closed only for documents flagged as existing, but all the references
		// below are dropped in every case.
		if (isExistingDocument && documentStream != null)
		{
			documentStream.Close();
			documentStream.Dispose();
		}
		documentStream = null;
		formWidget = null;
		MPages = null;
		bookmarks = null;
	}

	public override void Close(bool closeStream)
	{
		// Sections are cleared before the base Close, and Dispose follows.
		m_sections = null;
		base.Close(closeStream);
		Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is shallow, so the clone shares the stream, resolver, catalog and
		// collections with this instance.
		return MemberwiseClone();
	}

	internal void WriteFormDictionaries()
	{
		// Ensures the catalog has an AcroForm dictionary, then replaces its Fields entry with a
		// new array that is filled below.
		PdfDictionaryObject acroForm = Catalog.GetValue(PdfName.AcroForm) as PdfDictionaryObject;
		if (acroForm == null)
		{
			acroForm = new PdfDictionaryObject();
			Catalog.SetValue(PdfName.AcroForm, acroForm);
		}

		PdfArrayObject fieldArray = new PdfArrayObject();
		acroForm.SetValue(PdfName.Fields, fieldArray);
		IPdfPrimitive acroFormObj = Catalog.GetValue(PdfName.AcroForm);
		PdfDictionaryObject acroFormDictionary = CrossTable.GetObject(acroFormObj) as PdfDictionaryObject;
		PdfArrayObject fields = acroFormDictionary.GetValue(PdfName.Fields) as PdfArrayObject;
		// For each field, an offset number is written followed by its page-number primitive. The
		// offset accumulates the length of each field's P array: P arrays of 2 and 3 entries give
		// the pairs (0, first) and (2, second).
		int offset = 0;
		for (int i = 0; i < fields.Count(); i++)
		{
			PdfPageNumber copyPageNumber = pageNumbers[i];
			if (copyPageNumber == null)
				copyPageNumber = new PdfPageNumber();

			fieldArray.Add(new PdfNumberObject(offset));
			PdfReferenceHolder fieldReference = fields.GetElement(i) as PdfReferenceHolder;
			PdfDictionaryObject fieldDictionary = CrossTable.GetObject(fieldReference) as PdfDictionaryObject;
			PdfArrayObject pages = fieldDictionary.GetValue(PdfName.P) as PdfArrayObject;
			offset += pages.Count();
			fieldArray.Add(((IPdfElement)copyPageNumber).GetPrimitive());
		}
	}

	#endregion

	#region Loading

	private void Load(Stream stream)
	{
		// The trimmed memory stream passed in by every constructor satisfies both requirements.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException("The stream must be readable and seekable.", "stream");

		documentStream = stream;
		PdfTrailerBuilder fileStructure = new PdfTrailerBuilder();
		SetFileStructure(fileStructure);
		m_sections = new PdfSectionCollection(this);

		// When the xref table read from the file is invalid, its entries are recovered by a
		// cross-reference reader and the table is rebuilt from them.
		PdfObjectResolver crosstable = new PdfObjectResolver(stream, this);
		if (!crosstable.GetXRefTable().IsValid)
		{
			PdfCrossReferenceReader reader = new PdfCrossReferenceReader(stream, crosstable.GetXRefTable());
			Dictionary<long, PdfXRefEntry> entries = reader.ReadEntries();
			crosstable.GetXRefTable().Rebuild(entries, crosstable);
		}

		SetCrossTable(crosstable);
		// Order matters: the encryptor is installed on the resolver before the catalog is wrapped.
		// LoadDocumentInformation needs both encryptionEnabled and the catalog, and LoadFileInfo
		// reads the catalog's Version entry.
		encryptionEnabled = CheckEncryption();
		SetCatalog(CreateCatalog());
		LoadDocumentInformation();
		LoadFileInfo();
		CheckTagged();
	}

	/// <summary>
	/// Checks whether the document is tagged.
	/// </summary>
	private void CheckTagged()
	{
		// TaggedPdf is set from MarkInfo's Marked entry; when there is no entry, the
		// file-structure value is left unchanged.
		PdfDictionaryObject markInfo = CrossTable.GetCatalogDictionary().GetValue(PdfName.MarkInfo) as PdfDictionaryObject;
		if (markInfo != null && markInfo.ContainsKey(PdfName.Marked))
		{
			PdfBooleanObject marked = markInfo.GetValue(PdfName.Marked) as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.Value();
		}
	}

	/// <summary>
	/// Loads the file info.
	/// </summary>
	private void LoadFileInfo()
	{
		// LoadFile is true only while the version is read. Passing true allows a 1.2 file to
		// switch off incremental updates.
		FileStructure.LoadFile = true;
		FileStructure.Version = GetFileVersion(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion GetFileVersion(bool disableIncrementalUpdate)
	{
		// Defaults to 1.5. If the first token does not start with '%', the default is returned.
		// The next token, such as "PDF-1.4", is compared with the catalog Version name prefixed
		// with "PDF-".
		PdfVersion version = PdfVersion.Version1_5;
		PdfLexer reader = new PdfLexer(documentStream);
		reader.SetPosition(0);
		string actualVersion = reader.ReadToken();
		string logicalVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(PdfName.Version))
		{
			IPdfPrimitive versionObj = Catalog.GetValue(PdfName.Version);
			if (versionObj is PdfReferenceHolder)
				versionObj = (versionObj as PdfReferenceHolder).GetObject();
			logicalVersion = "PDF-" + (versionObj as PdfNameObject).GetName();
		}

		if (!actualVersion.StartsWith("%"))
			return version;
		actualVersion = reader.ReadToken();
		if (actualVersion == null)
			return version;

		// A catalog version that sorts higher wins. A header of 1.4 with a catalog Version of 1.7
		// gives "PDF-1.7", which maps to Version1_7. Strings not listed below keep the 1.5
		// default.
		if (logicalVersion != string.Empty && string.Compare(actualVersion, logicalVersion) < 0)
		{
			actualVersion = logicalVersion;
		}

		switch (actualVersion)
		{
			case "PDF-1.0":
				version = PdfVersion.Version1_0;
				break;
			case "PDF-1.1":
				version = PdfVersion.Version1_1;
				break;
			case "PDF-1.2":
				version = PdfVersion.Version1_2;
				if (disableIncrementalUpdate)
				{
					FileStructure.IncrementalUpdate = false;
				}
				break;
			case "PDF-1.3":
				version = PdfVersion.Version1_3;
				break;
			case "PDF-1.4":
				version = PdfVersion.Version1_4;
				break;
			case "PDF-1.5":
				version = PdfVersion.Version1_5;
				break;
			case "PDF-1.6":
				version = PdfVersion.Version1_6;
				break;
			case "PDF-1.7":
				version = PdfVersion.Version1_7;
				break;
		}
		return version;
	}

	private PdfCatalogDictionary CreateCatalog()
	{
		// The wrapper replaces the raw catalog in the object collection, so later references
		// resolve to it. Form and names content is then detected.
		PdfCatalogDictionary catalog = new PdfCatalogDictionary(this, CrossTable.GetCatalogDictionary());
		PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
		PdfDictionaryObject catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			DetectLoadedContent(catalogDictionary);
		}
		return catalog;
	}

	private void DetectLoadedContent(PdfDictionaryObject catalog)
	{
		// A referenced AcroForm counts only with a Fields entry; a direct AcroForm counts with
		// Fields or XFA.
		if (catalog.ContainsKey(PdfName.AcroForm))
		{
			if (catalog.GetValue(PdfName.AcroForm) is PdfReferenceHolder)
			{
				PdfReferenceHolder reference = catalog.GetValue(PdfName.AcroForm) as PdfReferenceHolder;
				PdfDictionaryObject acroForm = reference.GetObject() as PdfDictionaryObject;
				if (acroForm != null && acroForm.ContainsKey(PdfName.Fields))
				{
					SetIsLoaded(true);
				}
			}
			else if (catalog.GetValue(PdfName.AcroForm) is PdfDictionaryObject)
			{
				PdfDictionaryObject acroForm = catalog.GetValue(PdfName.AcroForm) as PdfDictionaryObject;
				if (acroForm.ContainsKey(PdfName.Fields) || acroForm.ContainsKey(PdfName.XFA))
				{
					SetIsLoaded(true);
				}
			}
		}

		// Names are checked only when no form content was found; EmbeddedFiles or JavaScript there
		// also mark the document as loaded.
		if (IsLoaded() || !catalog.ContainsKey(PdfName.Names))
			return;

		if (catalog.GetValue(PdfName.Names) is PdfReferenceHolder)
		{
			PdfReferenceHolder reference = catalog.GetValue(PdfName.Names) as PdfReferenceHolder;
			PdfDictionaryObject names = reference.GetObject() as PdfDictionaryObject;
			if (names != null && (names.ContainsKey(PdfName.EmbeddedFiles) || names.ContainsKey(PdfName.JavaScript)))
			{
				SetIsLoaded(true);
			}
		}
		else if (catalog.GetValue(PdfName.Names) is PdfDictionaryObject)
		{
			PdfDictionaryObject names = catalog.GetValue(PdfName.Names) as PdfDictionaryObject;
			if (names.ContainsKey(PdfName.EmbeddedFiles) || names.ContainsKey(PdfName.JavaScript))
			{
				SetIsLoaded(true);
			}
		}
	}

	/// <summary>
	/// Loads the document information and, for encrypted documents, updates it from the XMP metadata.
	/// </summary>
	private void LoadDocumentInformation()
	{
		PdfDictionaryObject info = null;
		// A direct Info object is wrapped in a reference holder, resolved, and added to the
		// resolver's object cache.
		IPdfPrimitive infoObj = CrossTable.GetTrailer().GetValue(PdfName.Info);
		if (infoObj != null)
		{
			if (infoObj is PdfReferenceHolder)
			{
				info = PdfObjectResolver.Resolve(infoObj) as PdfDictionaryObject;
			}
			else
			{
				PdfReferenceHolder reference = new PdfReferenceHolder(infoObj);
				info = PdfObjectResolver.Resolve(reference) as PdfDictionaryObject;
				CrossTable.GetObjectCache().Add(info);
			}
		}

		// For encrypted documents with XMP metadata, Info entries that are already present are
		// overwritten with differing, non-empty XMP values. These are Producer, Author (first
		// creator), Title, Creator and both dates. Missing keys are never added.
		if (info != null && encryptionEnabled && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();

			if (info.ContainsKey(PdfName.Producer) && metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetValue(PdfName.Producer) as PdfStringObject).Value())
			{
				info.SetValue(PdfName.Producer, new PdfStringObject(metadata.PDFSchema.GetProducer()));
			}

			if (info.ContainsKey(PdfName.Author) && metadata.DublinCoreSchema.GetCreators().GetItems() != null
				&& metadata.DublinCoreSchema.GetCreators().GetItems()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreators().GetItems()[0] != (info.GetValue(PdfName.Author) as PdfStringObject).Value())
			{
				info.SetValue(PdfName.Author, new PdfStringObject(metadata.DublinCoreSchema.GetCreators().GetItems()[0]));
			}

			if (info.ContainsKey(PdfName.Title) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetValue(PdfName.Title) as PdfStringObject).Value())
			{
				info.SetValue(PdfName.Title, new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}

			if (info.ContainsKey(PdfName.Creator) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfName.Creator) as PdfStringObject).Value())
			{
				info.SetValue(PdfName.Creator, new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
			}

			// Dates are compared via DateTime.ToString against the stored string, and rewritten in
			// PdfName.DateFormat when they differ.
			if (info.ContainsKey(PdfName.CreationDate) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfName.CreationDate) as PdfStringObject).Value())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetValue(PdfName.CreationDate, new PdfStringObject(createDate.ToString(PdfName.DateFormat)));
			}

			if (info.ContainsKey(PdfName.ModDate) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfName.ModDate) as PdfStringObject).Value())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetValue(PdfName.ModDate, new PdfStringObject(modifyDate.ToString(PdfName.DateFormat)));
			}
		}

		if (info != null)
		{
			// The wrapper replaces the raw dictionary in the object collection, so saving writes
			// the wrapped version.
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IPdfElement)documentInformation).GetPrimitive());
		}
	}

	/// <summary>
	/// Checks whether the document is encrypted and, if so, opens it with the given password.
	/// </summary>
	/// <returns>True if the document is encrypted.</returns>
	private bool CheckEncryption()
	{
		bool encrypted = false;
		PdfDictionaryObject trailer = CrossTable.GetTrailer();
		PdfDictionaryObject encryptDictionary = CrossTable.GetEncryptDictionary();
		// A document with no encrypt dictionary is treated as unencrypted, and no security object
		// is set.
		if (encryptDictionary == null)
			return encrypted;

		if (encryptionPassword == null)
			encryptionPassword = string.Empty;

		IPdfPrimitive idObj = trailer.GetValue(PdfName.ID);
		// Encrypted documents must carry a trailer ID; its first element is the identifier used in
		// authentication.
		if (idObj == null)
			throw new PdfDocumentException("The document identifier is missing.");

		PdfArrayObject idArray = idObj as PdfArrayObject;
		PdfStringObject documentId = idArray.GetElement(0) as PdfStringObject;
		encrypted = true;
		PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
		// The EncryptMetadata flag is applied before the encryptor loads the dictionary.
		if (encryptDictionary != null && encryptDictionary.ContainsKey(PdfName.EncryptMetadata))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfName.EncryptMetadata) as PdfBooleanObject).Value());
		}
		encryptor.Load(encryptDictionary);
		if (!encryptor.Authenticate(encryptionPassword, documentId))
			throw new PdfDocumentException("Invalid password.");

		// Cleared so that loading alone does not mark the encrypt dictionary as changed. Save
		// compares the installed encryptor through HasChanged.
		encryptDictionary.SetModified(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	private PdfDictionaryObject GetAcroFormDictionary()
	{
		PdfCatalogDictionary catalog = Catalog;
		// Returns the resolved AcroForm, or null when the catalog has none; a form whose Fields
		// array is empty is still returned.
		PdfDictionaryObject acroForm = PdfObjectResolver.Resolve(catalog.GetValue(PdfName.AcroForm)) as PdfDictionaryObject;
		PdfArrayObject fields = new PdfArrayObject();
		if (acroForm != null && acroForm.ContainsKey(PdfName.Fields))
		{
			fields = acroForm.GetValue(PdfName.Fields) as PdfArrayObject;
		}
		if (catalog.ContainsKey(PdfName.AcroForm) && fields.Count() == 0)
		{
			acroForm = PdfObjectResolver.Resolve(catalog.GetValue(PdfName.AcroForm)) as PdfDictionaryObject;
		}
		return acroForm;
	}

	private PdfDictionaryObject GetNamesDictionary()
	{
		PdfCatalogDictionary catalog = Catalog;
		// Null when the catalog has no Names entry or it does not resolve to a dictionary.
		PdfDictionaryObject names = PdfObjectResolver.Resolve(catalog.GetValue(PdfName.Names)) as PdfDictionaryObject;
		return names;
	}

	private void WriteDocument(PdfFileWriter writer)
	{
		writer.SetDocument(this);
		// Form dictionaries are rebuilt only after page numbers were assigned through PageNumber.
		if (hasAddedPages)
		{
			WriteFormDictionaries();
		}
		CrossTable.WriteTo(writer);
		// After writing, the document's catalog is replaced by one bound to this writer.
		PdfWriterCatalog catalog = new PdfWriterCatalog(writer);
		SetCatalog(catalog);
	}

	private void CopyOriginalContent(PdfFileWriter writer)
	{
		// The whole original is read in a single call and written first, so the update is appended
		// after intact source bytes.
		long contentLength = documentStream.Length;
		byte[] bytearr = new byte[contentLength];
		documentStream.Position = 0;
		documentStream.Read(bytearr, 0, (int)contentLength);
		writer.Write(bytearr);
	}

	/// <summary>
	/// Copies the source data into a new stream without the zero bytes that may pad its end.
	/// </summary>
	/// <param name="source">The source stream.</param>
	/// <returns>A memory stream with the trimmed content.</returns>
	private Stream TrimTrailingZeros(Stream source)
	{
		// Reads the whole source from position 0 and steps back over zero bytes from the end. A
		// 10-byte source ending in three zeros gives a 7-byte stream, whose position is left at
		// its end after the write.
		byte[] sourceFilearray = new byte[source.Length];
		source.Position = 0;
		source.Read(sourceFilearray, 0, sourceFilearray.Length);
		int lastIndex = sourceFilearray.Length - 1;
		while (sourceFilearray[lastIndex] == 0)
		{
			lastIndex--;
		}
		byte[] content = new byte[lastIndex + 1];
		Array.Copy(sourceFilearray, content, lastIndex + 1);
		sourceFilearray = null;
		MemoryStream result = new MemoryStream();
		result.Write(content, 0, content.Length);
		content = null;
		return result;
	}

	#endregion
}
