/*
 * Loads an existing PDF from a file path, byte array or stream into a private in-memory copy and
 * rebuilds the document model from it. SetOpenedStream does this in a fixed order: cross table,
 * security, catalog, document information, file version and tagged state. Later members depend on
 * state it sets. Form, bookmarks, attachments, document information and conformance level are
 * built lazily on first access and cached in fields. Signature members look fields up by name and
 * read the signed bytes back out of the same in-memory copy. Save either appends new content after
 * the original bytes or rewrites everything through a temporary cross table.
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

internal class PdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Read by InitializeSecurity when an encrypt dictionary exists; it must be assigned before
	/// SetOpenedStream runs, and a null value is replaced by an empty string there.
	/// </summary>
	private string password;
	/// <summary>
	/// The trimmed in-memory copy made by OpenStream; GetRevision, ReadByteRange, BytesArray,
	/// CopyOriginalStream and SaveToFilePath all read or write it.
	/// </summary>
	private Stream documentStream;
	/// <summary>
	/// True only when the trailer had an encrypt dictionary and the password check passed; saving
	/// compares it with Security.Enabled to decide whether the original bytes can be kept.
	/// </summary>
	private bool securityEnabled;
	private PdfFormWidget formWidget;
	/// <summary>
	/// Set before PopulateFormFields runs, so the annotation scan in the Form getter happens at
	/// most once per document.
	/// </summary>
	private bool formFieldsLoaded;
	private PdfBookmarkCollection bookmarks;
	/// <summary>
	/// Dispose closes documentStream only when this is true; the file, byte-array and single-stream
	/// public constructors set it, while the internal constructors and the stream-plus-password
	/// constructor leave it false.
	/// </summary>
	private bool openedFromFileName;
	private bool disposed;
	private PdfDocumentInformation documentInformation;
	/// <summary>
	/// Created by every constructor before anything else; SaveToFilePath writes the full rewrite
	/// here when the document cannot be updated in place.
	/// </summary>
	private MemoryStream filteredStream;
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string documentId;
	private PdfPageNumber pageNumber;
	private PdfPageNumberCollection pageNumberCollection;
	/// <summary>
	/// Tells WriteContent that page labels must be rebuilt from pageNumberCollection; it is only
	/// set after that collection exists.
	/// </summary>
	private bool pageNumberAdded;
	private bool isModified;
	private string saveFileName;
	/// <summary>
	/// Cached result of the ConformanceLevel getter; None means the catalog and metadata are
	/// scanned again on the next read.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;
	private bool savedIncrementally;
	private bool isLoaded;
	private PdfDocumentHelper documentHelper;

	#region Properties

	internal bool IsModified
	{
		get
		{
			return this.isModified;
		}
		set
		{
			this.isModified = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return this.pageNumber;
		}
		// Each assignment appends to pageNumberCollection instead of replacing a value, so
		// assigning twice adds two label entries, consumed in order by RebuildPageReferences at
		// save time.
		set
		{
			if (this.pageNumberCollection == null)
			{
				this.pageNumberCollection = new PdfPageNumberCollection();
			}
			this.pageNumberAdded = true;
			this.pageNumberCollection.Add(value);
		}
	}

	internal string DocumentId
	{
		get
		{
			return this.documentId;
		}
		set
		{
			this.documentId = value;
		}
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// When the catalog has no attachments dictionary, CreateAttachments builds an empty
			// collection and registers it in the names tree. Otherwise the existing dictionary is
			// wrapped and handed to the catalog.
			if (this.attachments == null)
			{
				PdfObjectDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary == null)
				{
					CreateAttachments();
				}
				else
				{
					this.attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
					Catalog.SetAttachments(this.attachments);
				}
			}

			return this.attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB, and
			// the setter stores RGB for any other input, so both directions agree.
			switch (this.colorSpace)
			{
				case PdfColorSpace.RGB:
				case PdfColorSpace.CMYK:
				case PdfColorSpace.GrayScale:
					return this.colorSpace;

				default:
					return PdfColorSpace.RGB;
			}
		}
		set
		{
			switch (value)
			{
				case PdfColorSpace.RGB:
				case PdfColorSpace.CMYK:
				case PdfColorSpace.GrayScale:
					this.colorSpace = value;
					break;

				default:
					this.colorSpace = PdfColorSpace.RGB;
					break;
			}
		}
	}

	public bool IsLoaded
	{
		get
		{
			return this.isLoaded;
		}
		set
		{
			this.isLoaded = value;
		}
	}

	public override PdfForm Form
	{
		get
		{
			// There are three ways to build the form. An existing form dictionary is wrapped. A
			// loaded document without one gets an empty widget whose reference is written into the
			// catalog. Otherwise the form is assembled from page annotations. The result can still
			// be null.
			if (this.formWidget == null)
			{
				PdfObjectDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					this.formWidget = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(this.formWidget);
					// Widgets are loaded on every PdfPageWidget page of the document that owns the
					// form's cross table, unless widget loading is globally suppressed.
					if (!PdfPageBase.SuppressWidgetLoading)
					{
						PdfDocument document = this.formWidget.CrossTable.GetDocument() as PdfDocument;
						for (var i = 0; i < document.Pages.Count; i++)
						{
							if (document.Pages[i] is PdfPageWidget)
							{
								(document.Pages[i] as PdfPageWidget).LoadWidgets();
							}
						}
					}
				}
				else if (IsLoaded)
				{
					this.formWidget = new PdfFormWidget(CrossTable);
					Catalog.SetItem(PdfNamedAction.b("", 5), (IPdfPrimitive)new PdfReferenceObject((IPdfWrapper)this.formWidget));
					Catalog.SetForm(this.formWidget);
				}

				// Reached only when neither branch above produced a widget. The flag makes the
				// annotation scan a one-time fallback, so a later read returns null without
				// rescanning.
				if (this.formWidget == null && !this.formFieldsLoaded)
				{
					this.formFieldsLoaded = true;
					PopulateFormFields();
				}
			}

			return this.formWidget;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (this.bookmarks == null)
			{
				// An existing outline entry in the catalog is dereferenced and initialized from
				// the file; without one, CreateBookmarks makes an empty collection and links it
				// into the catalog.
				if (Catalog.ContainsKey(PdfNamedAction.b("", 17)))
				{
					PdfObjectDictionary outlines = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 17))) as PdfObjectDictionary;
					this.bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					this.bookmarks.Initialize();
				}
				else
				{
					this.bookmarks = CreateBookmarks();
				}
			}

			return this.bookmarks;
		}
	}

	internal PdfDocumentHelper GetDocumentHelper
	{
		get
		{
			// One helper instance is created on first use and shared afterwards.
			if (this.documentHelper == null)
			{
				this.documentHelper = new PdfDocumentHelper(this);
			}
			return this.documentHelper;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A level found or assigned earlier is returned without rescanning.
			if (this.conformanceLevel != PdfConformanceLevel.None)
			{
				return this.conformanceLevel;
			}

			PdfArrayObject outputIntents = Catalog.GetValue(PdfNamedAction.b("", 7)) as PdfArrayObject;
			if (outputIntents != null)
			{
				for (var i = 0; i < outputIntents.GetCount(); i++)
				{
					// Non-dictionary entries in the output-intent array are skipped. The first
					// intent whose subtype matches yields Pdf_A1B. The second test also requires a
					// matching document-information entry and yields Pdf_X1A2001.
					PdfObjectDictionary intent = outputIntents.GetItem(i) as PdfObjectDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfNameObject subtype = intent.GetValue(PdfNamedAction.b("", 7)) as PdfNameObject;
					if (subtype.GetValue() == PdfNamedAction.b("", 7))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == PdfNamedAction.b("", 7) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 7)))
					{
						PdfStringObject value = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 7)) as PdfStringObject;
						if (value.GetValue() == PdfNamedAction.b("", 7))
						{
							this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// When output intents exist, any result other than Pdf_A1B (including None) is
			// returned here without consulting XMP. A Pdf_A1B result still goes through the XMP
			// scan below and becomes None if that scan finds no match.
			if (outputIntents != null && this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return this.conformanceLevel;
			}

			string partName = PdfNamedAction.b("", 7);
			string conformanceName = PdfNamedAction.b("", 7);
			XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Only two levels of the XMP tree are searched. The part and conformance pair is
			// matched first as attributes on the child, then as child elements, and the first
			// match ends both loops.
			foreach (XmlNode node in xmpMeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute partAttribute = child.Attributes[partName];
					XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null
						&& partAttribute.Value == PdfNamedAction.b("", 7)
						&& conformanceAttribute.Value == PdfNamedAction.b("", 7))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					// Children whose inner XML lacks the marker substring are skipped before the
					// element-based checks.
					if (!child.InnerXml.Contains(PdfNamedAction.b("", 7)))
					{
						continue;
					}
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 7)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 7))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.b("", 7)
						&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.b("", 7))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}

			if (!found)
			{
				this.conformanceLevel = PdfConformanceLevel.None;
			}
			return this.conformanceLevel;
		}
		set
		{
			this.conformanceLevel = value;
		}
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Normally SyncDocumentInformation has already filled this during loading. Otherwise
			// the trailer's Info entry is dereferenced, and a missing or non-dictionary entry
			// falls back to the base class's information object.
			if (this.documentInformation == null)
			{
				PdfObjectDictionary trailer = CrossTable.GetTrailer();
				PdfObjectDictionary info = PdfCrossTable.Dereference(trailer.GetValue("Info")) as PdfObjectDictionary;
				if (info == null)
				{
					this.documentInformation = base.DocumentInformation;
				}
				else
				{
					this.documentInformation = new PdfDocumentInformation(info, Catalog);
				}
			}
			return this.documentInformation;
		}
	}

	internal override bool IsSecurityEnabled
	{
		get
		{
			return this.securityEnabled;
		}
	}

	#endregion
	#region .ctor 

	/// <summary>
	/// The file stream is chained with preserveStream set to true, so it is disposed once its bytes
	/// are copied. The path is kept for SaveToFilePath.
	/// </summary>
	public PdfDocument(string fileName)
		: this(OpenFileStream(fileName), true)
	{
		this.openedFromFileName = true;
		this.saveFileName = fileName;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor; the password is also kept as
	/// DocumentId, and the path is kept for SaveToFilePath.
	/// </summary>
	public PdfDocument(string filename, string password)
		: this(OpenFileStream(filename), password)
	{
		this.openedFromFileName = true;
		this.DocumentId = password;
		this.saveFileName = filename;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream that is disposed once OpenStream has copied it.
	/// </summary>
	public PdfDocument(byte[] data)
		: this(OpenDataStream(data), true)
	{
		this.openedFromFileName = true;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which rejects a null password.
	/// </summary>
	public PdfDocument(byte[] data, string password)
		: this(OpenDataStream(data), password)
	{
		this.DocumentId = password;
		this.openedFromFileName = true;
	}

	/// <summary>
	/// filteredStream is created before the null check, so it exists even when construction throws.
	/// When preserveStream is true the caller's stream is disposed after OpenStream copies it; the
	/// document only keeps the copy.
	/// </summary>
	internal PdfDocument(System.IO.Stream stream, bool preserveStream)
	{
		this.filteredStream = new MemoryStream();
		if (stream == null)
		{
			throw (new ArgumentNullException("stream"));
		}
		System.IO.Stream openedStream = OpenStream(stream);
		if (preserveStream == true)
		{
			stream.Dispose();
		}
		SetOpenedStream(openedStream);
	}

	internal PdfDocument(System.IO.Stream stream, string password, bool preserveStream)
	{
		this.filteredStream = new MemoryStream();
		if (stream == null)
		{
			throw (new ArgumentNullException("Stream"));
		}
		System.IO.Stream openedStream = OpenStream(stream);
		if (preserveStream == true)
		{
			stream.Dispose();
		}
		// Must be assigned before SetOpenedStream, because InitializeSecurity reads it while the
		// cross table is being set up.
		this.password = password;
		SetOpenedStream(openedStream);
	}

	/// <summary>
	/// The caller's stream is copied but not disposed here; openedFromFileName is set so Dispose
	/// closes the internal copy.
	/// </summary>
	public PdfDocument(System.IO.Stream stream)
	{
		this.filteredStream = new MemoryStream();
		if (stream == null)
		{
			throw (new ArgumentNullException("stream"));
		}
		System.IO.Stream openedStream = OpenStream(stream);
		SetOpenedStream(openedStream);
		this.openedFromFileName = true;
	}

	public PdfDocument(System.IO.Stream stream, string password)
	{
		this.filteredStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (password == null)
		{
			throw new ArgumentNullException("stream");
		}
		// Assigned before the stream is parsed, since InitializeSecurity checks this password
		// against the encrypt dictionary during SetOpenedStream.
		this.password = password;
		System.IO.Stream openedStream = OpenStream(stream);
		SetOpenedStream(openedStream);
	}

	#endregion

	~PdfDocument()
	{
		// The finalizer path passes false, so page render resources are left alone and only the
		// owned stream and references are released.
		Dispose(false);
	}

	private static System.IO.Stream OpenFileStream(string fileName)
	{
		FileInfo info;
		bool isReadOnly;
		// A null path throws ArgumentNullException and a path that does not exist throws
		// ArgumentException. A file with the read-only attribute goes straight to OpenRead. Any
		// other file is opened for reading with read sharing, retried with OpenRead on
		// IOException. Every path returns a read-only stream.
		if (fileName == null)
		{
			throw new ArgumentNullException("'fileName' in 'PdfDocument'.");
		}
		if (File.Exists(fileName) == false)
		{
			throw new ArgumentException("File not found!", "fileName");
		}
		info = new FileInfo(fileName);
		isReadOnly = !((info.Attributes & FileAttributes.ReadOnly) == 0);
		if (!isReadOnly)
		{
			try
			{
				return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return info.OpenRead();
			}
		}
		else
		{
			return info.OpenRead();
		}
	}

	private static System.IO.Stream OpenDataStream(byte[] data)
	{
		if (data == null)
		{
			throw (new ArgumentNullException("data"));
		}
		return new MemoryStream(data);
	}

	public void SaveToFilePath()
	{
		// The copy is rewound before anything is written. A non-writable copy throws PdfException.
		this.documentStream.Position = 0L;
		if (!this.documentStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 10));
		}
		using (PdfStreamWriter writer = new PdfStreamWriter(this.documentStream))
		{
			// In-place update needs the same encryption state as at load time. An encrypted
			// document also needs an unchanged encryptor. Incremental update must be enabled and
			// the stream writable.
			bool canUpdateInPlace = Security.Enabled == this.securityEnabled
				&& (!this.securityEnabled || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& this.documentStream.CanWrite;
			if (canUpdateInPlace)
			{
				writer.SetPosition(0L);
				Save(this.documentStream);
				return;
			}

			// Otherwise the full rewrite goes to filteredStream. Documents opened from a byte
			// array or stream have no saveFileName and stop here.
			Save((System.IO.Stream)this.filteredStream);
			if (string.IsNullOrEmpty(this.saveFileName))
			{
				return;
			}
			// FileMode.Open requires the remembered file to still exist and does not truncate it;
			// documentStream's bytes are written over its start.
			using (FileStream fileStream = new FileStream(this.saveFileName, FileMode.Open, FileAccess.Write))
			{
				int length = (int)this.documentStream.Length;
				this.documentStream.Position = 0L;
				var buffer = new byte[length];
				this.documentStream.Read(buffer, 0, length);
				fileStream.Write(buffer, 0, length);
				fileStream.Flush();
			}
		}
	}

	public void CreateFormWidget()
	{
		// Does nothing when a form already exists. Otherwise it stores a reference in the catalog
		// and registers the widget as the catalog's form.
		if (this.formWidget == null)
		{
			this.formWidget = new PdfFormWidget(CrossTable);
			Catalog.SetItem(PdfNamedAction.b("", 0), (IPdfPrimitive)new PdfReferenceObject((IPdfWrapper)this.formWidget));
			Catalog.SetForm(this.formWidget);
		}
	}

	private void PopulateFormFields()
	{
		// The temporary form is used only as a field factory. When widget loading is suppressed,
		// the method returns and formWidget stays null.
		var tempForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.SuppressWidgetLoading)
		{
			return;
		}
		for (var counter = 0; counter < Pages.Count; counter++)
		{
			if (!(Pages[counter] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget page = Pages[counter] as PdfPageWidget;
			foreach (PdfObjectDictionary annotation in page.TerminalAnnotation)
			{
				// Annotations that do not produce a field are skipped. The first real field
				// creates and registers formWidget, so pages without fields never create a form.
				field = tempForm.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (this.formWidget == null)
				{
					this.formWidget = new PdfFormWidget(CrossTable);
					Catalog.SetForm(this.formWidget);
				}
				this.formWidget.TerminalFields.Add(annotation);
				this.formWidget.FieldsWidget.AddField(field);
			}
		}
	}

	internal override bool VerifySignature(string name)
	{
		// Non-strict mode; VerifySignatureStrict passes true so the validator checks every
		// signature.
		return VerifySignatureInternal(name, false);
	}

	internal bool VerifySignatureStrict(string name)
	{
		return VerifySignatureInternal(name, true);
	}

	internal bool VerifySignatureInternal(string name, bool verifyAllSignatures)
	{
		// A null or empty name throws ArgumentException. A form with no fields throws
		// ApplicationException, and so does a name with no matching signature field; both are
		// thrown before the try block, so they reach the caller unchanged.
		if (name == null || name == "")
		{
			throw new ArgumentException("name cannot null!");
		}
		PdfFormWidget pdfForm = (PdfFormWidget)Form;
		if (pdfForm != null)
		{
			if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("No fields are embedded into the current document!");
			}
		}

		PdfSignatureFieldWidget signatureWidget = FindSignatureField(pdfForm, name);
		if (signatureWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 14), name));
		}
		PdfObjectDictionary dictionary = signatureWidget.Dictionary;
		try
		{
			PdfObjectDictionary signature;
			// The field's V value may be a direct dictionary or a reference to one; if neither
			// yields a dictionary, the field is unsigned and the result is false.
			if (dictionary.GetValue("V") is PdfReferenceObject)
			{
				signature = (dictionary.GetValue("V") as PdfReferenceObject).GetObject() as PdfObjectDictionary;
			}
			else
			{
				signature = dictionary.GetValue("V") as PdfObjectDictionary;
			}
			if (signature == null)
			{
				return false;
			}

			PdfArrayObject byteRange = signature.GetValue(PdfNamedAction.b("", 14)) as PdfArrayObject;
			if (byteRange == null)
			{
				byteRange = signature.GetValue(PdfNamedAction.b("", 14)) as PdfArrayObject;
			}
			byte[] signedContent = ReadByteRange(byteRange);

			// When the following signature field has a name entry that differs from this name, its
			// byte range is verified with this signature's validator instead of this field's own
			// range.
			PdfSignatureFieldWidget nextWidget = FindNextSignatureField(pdfForm, name);
			PdfObjectDictionary nextDictionary = nextWidget != null ? nextWidget.Dictionary : null;
			if (nextDictionary != null
				&& nextDictionary.GetValue(PdfNamedAction.b("", 14)) != null
				&& (nextDictionary.GetValue(PdfNamedAction.b("", 14)) as PdfStringObject).GetValue() != name)
			{
				byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 14)) as PdfArrayObject;
				if (byteRange == null)
				{
					byteRange = nextDictionary.GetValue(PdfNamedAction.b("", 14)) as PdfArrayObject;
				}
				if (byteRange != null)
				{
					byte[] nextContent = ReadByteRange(byteRange);
					return PdfSignatureValidator.Create(signature, verifyAllSignatures).Verify(nextContent);
				}
			}

			return PdfSignatureValidator.Create(signature, verifyAllSignatures).Verify(signedContent);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), name));
		}
	}

	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string name)
	{
		// Fields are searched in collection order. For each signature field the signature's name
		// is compared before the field's T entry, and the first match wins.
		for (var counter = 0; counter < formWidget.FieldsWidget.Count; counter++)
		{
			var signatureWidget = formWidget.FieldsWidget[counter] as PdfSignatureFieldWidget;
			if (signatureWidget == null)
			{
				continue;
			}
			PdfObjectDictionary dictionary = signatureWidget.Dictionary;
			if (signatureWidget.Signature != null && signatureWidget.Signature.SignatureName == name)
			{
				return signatureWidget;
			}
			if (dictionary != null && dictionary.GetValue("T") != null && (dictionary.GetValue("T") as PdfStringObject).GetValue() == name)
			{
				return signatureWidget;
			}
		}
		return null;
	}

	internal bool HasSignatureFields()
	{
		PdfFormWidget pdfForm = (PdfFormWidget)Form;
		if (pdfForm != null)
		{
			if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 17));
			}
		}

		// Returns true at the first signature field that has a kid whose entry matches. Otherwise
		// the answer depends only on whether the catalog's form dictionary contains the key; a
		// missing form dictionary gives false.
		for (var counter = 0; counter < pdfForm.FieldsWidget.Count; counter++)
		{
			PdfSignatureFieldWidget signatureWidget = pdfForm.FieldsWidget[counter] as PdfSignatureFieldWidget;
			if (signatureWidget == null)
			{
				continue;
			}
			PdfObjectDictionary dictionary = signatureWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 17)))
			{
				continue;
			}
			PdfArrayObject kids = PdfCrossTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", 17))) as PdfArrayObject;
			foreach (PdfObjectDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.b("", 17))
					&& (PdfCrossTable.Dereference(kid.GetValue(PdfNamedAction.b("", 17))) as PdfStringObject).GetValue() == PdfNamedAction.b("", 17))
				{
					return true;
				}
			}
		}

		PdfObjectDictionary formDictionary = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 17))) as PdfObjectDictionary;
		if (formDictionary == null || !formDictionary.ContainsKey(PdfNamedAction.b("", 17)))
		{
			return false;
		}
		return true;
	}

	internal void RemoveSignatureField()
	{
		PdfFormWidget pdfForm = (PdfFormWidget)Form;
		if (pdfForm != null)
		{
			if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 10));
			}
		}

		// Signature fields with a matching kid are removed from the field collection. Afterwards
		// the key is removed from the catalog's form dictionary when present.
		for (var counter = 0; counter < pdfForm.FieldsWidget.Count; counter++)
		{
			PdfSignatureFieldWidget signatureField = pdfForm.FieldsWidget[counter] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfObjectDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 10)))
			{
				continue;
			}
			PdfArrayObject kids = PdfCrossTable.Dereference(dictionary.GetValue(PdfNamedAction.b("", 10))) as PdfArrayObject;
			foreach (PdfObjectDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.b("", 10))
					&& (PdfCrossTable.Dereference(kid.GetValue(PdfNamedAction.b("", 10))) as PdfStringObject).GetValue() == PdfNamedAction.b("", 10))
				{
					pdfForm.FieldsWidget.Remove(signatureField);
				}
			}
		}

		PdfObjectDictionary formDictionary = PdfCrossTable.Dereference(Catalog.GetValue(PdfNamedAction.b("", 10))) as PdfObjectDictionary;
		if (formDictionary.ContainsKey(PdfNamedAction.b("", 10)))
		{
			formDictionary.Remove(PdfNamedAction.b("", 10));
		}
	}

	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string name)
	{
		PdfSignatureFieldWidget signatureWidget = null;
		for (var counter = 0; counter < formWidget.FieldsWidget.Count; counter++)
		{
			signatureWidget = formWidget.FieldsWidget[counter] as PdfSignatureFieldWidget;
			if (signatureWidget == null)
			{
				continue;
			}
			PdfObjectDictionary dictionary = signatureWidget.Dictionary;
			// Matching is tried on the dictionary entry first and then on the signature name.
			bool matches = dictionary != null
				&& dictionary.GetValue(PdfNamedAction.b("", 15)) != null
				&& (dictionary.GetValue(PdfNamedAction.b("", 15)) as PdfStringObject).GetValue() == name;
			if (!matches)
			{
				matches = signatureWidget.Signature != null && signatureWidget.Signature.SignatureName == name;
			}
			if (matches)
			{
				// Returns the field after the match cast to a signature widget, which is null when
				// that field is not a signature field. A match in last position returns itself.
				// With no match, the result is the cast of the last field examined, which is null
				// when that field is not a signature field.
				if (counter != formWidget.FieldsWidget.Count - 1)
				{
					return formWidget.FieldsWidget[counter + 1] as PdfSignatureFieldWidget;
				}
				return signatureWidget;
			}
		}
		return signatureWidget;
	}

	internal byte[] GetSignatureContents(string signatureName)
	{
		// A null or empty name throws ArgumentException, and a form with no fields throws
		// ApplicationException.
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 9));
		}
		PdfFormWidget pdfForm = (PdfFormWidget)Form;
		if (pdfForm != null)
		{
			if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
			{
				throw new ApplicationException(PdfNamedAction.b("", 9));
			}
		}

		for (var counter = 0; counter < pdfForm.FieldsWidget.Count; counter++)
		{
			PdfSignatureFieldWidget signatureWidget = pdfForm.FieldsWidget[counter] as PdfSignatureFieldWidget;
			if (signatureWidget == null)
			{
				continue;
			}
			PdfObjectDictionary dictionary = signatureWidget.Dictionary;
			bool matches = dictionary != null
				&& dictionary.GetValue(PdfNamedAction.b("", 9)) != null
				&& (dictionary.GetValue(PdfNamedAction.b("", 9)) as PdfStringObject).GetValue() == signatureName;
			if (!matches)
			{
				matches = signatureWidget.Signature != null && signatureWidget.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			// A failure while reading one matching field is swallowed and the search continues
			// with the next field. No readable match returns null.
			try
			{
				PdfObjectDictionary signature;
				if (dictionary.GetValue(PdfNamedAction.b("", 9)) is PdfReferenceObject)
				{
					signature = (dictionary.GetValue(PdfNamedAction.b("", 9)) as PdfReferenceObject).GetObject() as PdfObjectDictionary;
				}
				else
				{
					signature = dictionary.GetValue(PdfNamedAction.b("", 9)) as PdfObjectDictionary;
				}
				IPdfPrimitive contents = signature.GetValue(PdfNamedAction.b("", 9));
				// Contents stored as a stream object gives null instead of validator output.
				if (contents is PdfStreamObject)
				{
					return null;
				}
				return PdfSignatureValidator.Create(signature).GetContents();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	internal byte[] GetSignatureHash(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("signature Name cannot null!");
		}
		PdfFormWidget pdfForm = (PdfFormWidget)Form;
		if (pdfForm != null)
		{
			if (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0)
			{
				throw new ApplicationException("No fields are embedded into the current document!");
			}
		}

		for (var counter = 0; counter < pdfForm.FieldsWidget.Count; counter++)
		{
			PdfSignatureFieldWidget signatureWidget = pdfForm.FieldsWidget[counter] as PdfSignatureFieldWidget;
			if (signatureWidget == null)
			{
				continue;
			}
			PdfObjectDictionary dictionary = signatureWidget.Dictionary;
			// Unlike GetSignatureContents, matching here uses only the field's T entry. The result
			// is the raw bytes of the Contents string in the V dictionary, null when no field
			// matches, and ArgumentException when reading fails.
			if (dictionary == null || dictionary.GetValue("T") == null)
			{
				continue;
			}
			if ((dictionary.GetValue("T") as PdfStringObject).GetValue() != signatureName)
			{
				continue;
			}
			try
			{
				PdfObjectDictionary fieldsDic;
				if (dictionary.GetValue("V") is PdfReferenceObject)
				{
					fieldsDic = (dictionary.GetValue("V") as PdfReferenceObject).GetObject() as PdfObjectDictionary;
				}
				else
				{
					fieldsDic = dictionary.GetValue("V") as PdfObjectDictionary;
				}
				return (fieldsDic.GetValue("Contents") as PdfStringObject).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format("Fail to get sign content along the name {0}!", signatureName));
			}
		}
		return null;
	}

	private byte[] ReadByteRange(PdfArrayObject fieldsArray)
	{
		// The array holds offset and length pairs, and a trailing odd item is ignored. Each pair
		// must lie inside the stream, and the total must not exceed the stream length. Example:
		// [0, 100, 200, 50] on a 300-byte stream passes, allocating 150 bytes.
		long streamLength = this.documentStream.Length;
		long total = 0;
		for (var counter = 0; counter < fieldsArray.GetCount() / 2; counter++)
		{
			int start = (fieldsArray.GetItem(2 * counter) as PdfNumberObject).GetIntValue();
			int count = (fieldsArray.GetItem(2 * counter + 1) as PdfNumberObject).GetIntValue();
			if (start < 0 || count < 0 || (long)start + count > streamLength)
			{
				throw new ArgumentException("Invalid byte range.");
			}
			total += count;
		}
		if (total > streamLength)
		{
			throw new ArgumentException("Invalid byte range.");
		}
		byte[] rangeArray = new byte[(int)total];
		int initial = 0;
		// Copying runs after all pairs are validated. In the example, the first pair fills buffer
		// bytes 0 to 99, then initial becomes 100 and the second pair fills bytes 100 to 149.
		for (var counter = 0; counter < fieldsArray.GetCount() / 2; counter++)
		{
			int count = (fieldsArray.GetItem(2 * counter + 1) as PdfNumberObject).GetIntValue();
			if ((long)initial + count > rangeArray.Length)
			{
				throw new ArgumentException("Invalid byte range.");
			}
			BytesArray(rangeArray, (fieldsArray.GetItem(2 * counter) as PdfNumberObject).GetIntValue(), initial, count);
			initial = count;
		}
		return rangeArray;
	}

	private int BytesArray(byte[] byteArray, int initial, int readCount, int leftRange)
	{
		// Seeks to stream offset initial and reads leftRange bytes into byteArray at index
		// readCount. It restores the previous position so other readers of documentStream are
		// unaffected, and returns the count from that single Read.
		var initialPosition = this.documentStream.Position;
		this.documentStream.Seek((long)initial, System.IO.SeekOrigin.Begin);
		var numberOfBytes = this.documentStream.Read(byteArray, readCount, leftRange);
		this.documentStream.Seek(initialPosition, System.IO.SeekOrigin.Begin);
		return numberOfBytes;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection; the catalog's names dictionary is created if needed and
		// pointed at the new embedded-files collection.
		this.attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(this.attachments);
		return this.attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		// Replaces any cached collection and links it into the catalog by reference.
		this.bookmarks = new PdfBookmarkCollection();
		Catalog.SetItem(PdfNamedAction.b("", 18), (IPdfPrimitive)new PdfReferenceObject((IPdfWrapper)this.bookmarks));
		return this.bookmarks;
	}

	public override void Save(System.IO.Stream outputStream)
	{
		using (PdfStreamWriter writer = new PdfStreamWriter(outputStream))
		{
			// PrepareSave runs before the mode check, so its changes are part of either output.
			PrepareSave();
			// Appending also requires the header revision, re-read from documentStream now, to
			// equal FileStructure.Version. Changing the version after loading therefore forces a
			// full rewrite.
			bool canAppend = Security.Enabled == this.securityEnabled
				&& (!this.securityEnabled || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& this.GetRevision(false) == FileStructure.Version;
			if (canAppend)
			{
				// The original bytes go first so the incremental section written by WriteContent
				// follows them.
				CopyOriginalStream(writer);
				this.savedIncrementally = true;
				WriteContent(writer);
				return;
			}

			// A full rewrite uses a fresh cross table over the same stream and encrypt dictionary.
			// The finally block restores the original table even when writing throws, so the
			// document keeps resolving objects as before.
			PdfCrossTable crossTable = CrossTable;
			base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
			CrossTable.SetDocument((PdfDocumentBase)this);
			try
			{
				WriteContent(writer);
			}
			finally
			{
				base.SetCrossTable(crossTable);
			}
		}
	}

	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, System.Collections.Generic.List<PdfField> fields)
	{
		// A form widget is created only when there are fields to add and no form exists; each
		// field is then added to the form together with its page.
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		int endIndex = fields.Count;
		for (int startIndex = 0; startIndex < endIndex; startIndex++)
		{
			PdfField field = fields[startIndex];
			Form.Fields.AddField(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, System.Collections.Generic.List<PdfArrayObject> logicalStrucRef)
	{
		// Delegates to the page collection's import; logicalStrucRef is passed through unchanged.
		PdfPageBase clonedPage = this.Pages.Import(doc, page, logicalStrucRef);
		return clonedPage;
	}

	internal override PdfForm GetForm()
	{
		// A null or non-widget form is replaced through CreateFormWidget, so the result is always
		// the widget-backed form.
		if (!(Form is PdfFormWidget))
		{
			CreateFormWidget();
		}
		return Form;
	}

	#region Members of IDisposable
	public override void Dispose()
	{
		Dispose(true);
		// The explicit path suppresses the finalizer, since Dispose(true) has already released
		// everything.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Routes through the virtual override, so both disposal entry points reach the same code.
	/// </summary>
	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}
	#endregion

	private void Dispose(bool disposing)
	{
		// The flag is set before any release work, so repeated calls and the finalizer after an
		// explicit call do nothing.
		if (this.disposed)
		{
			return;
		}
		this.disposed = true;
		// Page render resources are released only on explicit disposal.
		if (disposing && Pages.Count > 0)
		{
			for (var index = 0; index < Pages.Count; ++index)
			{
				PdfPageBase page = Pages[index];
				PdfRenderResource renderPage = page.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}

		if (this.openedFromFileName && this.documentStream != null)
		{
			this.documentStream.Close();
			this.documentStream.Dispose();
		}

		// References are cleared whether or not the stream was closed, so the document is unusable
		// after disposal.
		this.documentStream = null;
		this.formWidget = null;
		this.MPages = null;
		this.bookmarks = null;
	}

	public override void Close(bool completing)
	{
		// Sections are dropped before the base close runs; Dispose then releases the stream and
		// pages.
		m_sections = null;
		base.Close(completing);
		Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is shallow, so the clone shares documentStream, the cross table and
		// every cached collection with this instance.
		return this.MemberwiseClone();
	}

	internal void RebuildPageReferences()
	{
		// Creates the PageLabels dictionary when missing and always replaces its Nums array,
		// discarding labels read from the file.
		PdfObjectDictionary pageLabels = Catalog.GetValue("PageLabels") as PdfObjectDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfObjectDictionary();
			Catalog.SetValue("PageLabels", (IPdfPrimitive)pageLabels);
		}
		PdfArrayObject nums = new PdfArrayObject();
		pageLabels.SetValue("Nums", (IPdfPrimitive)nums);
		IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.b("", 19));
		PdfObjectDictionary pages = CrossTable.GetObject(pagesReference) as PdfObjectDictionary;
		PdfArrayObject kids = pages.GetValue(PdfNamedAction.b("", 19)) as PdfArrayObject;
		int length = 0;
		// For each child of the root pages node, the array gets a pair: the child's starting page
		// index, then its label. Example: children with 3 and 2 pages give [0, label0, 3, label1].
		// Missing labels fall back to a default PdfPageNumber.
		for (int counter = 0; counter < kids.GetCount(); counter++)
		{
			// pageNumberCollection is non-null here because this method only runs when
			// pageNumberAdded is set, and the PageNumber setter creates the collection first.
			PdfPageNumber number = this.pageNumberCollection[counter];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			nums.Add((IPdfPrimitive)new PdfNumberObject(length));
			PdfReferenceObject kidReference = kids.GetItem(counter) as PdfReferenceObject;
			PdfObjectDictionary kid = CrossTable.GetObject((IPdfPrimitive)kidReference) as PdfObjectDictionary;
			PdfArrayObject kidPages = kid.GetValue(PdfNamedAction.b("", 19)) as PdfArrayObject;
			length += kidPages.GetCount();
			nums.Add(((IPdfWrapper)number).GetElement());
		}
	}

	private void SetOpenedStream(System.IO.Stream stream)
	{
		// The copy must be readable and seekable, because parsing, signature ranges and version
		// detection all seek within it.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
		}
		this.documentStream = stream;
		PdfTrailerObject trailer = new PdfTrailerObject();
		base.SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, (PdfDocumentBase)this);
		// When the cross-reference data is not valid, entries are rebuilt by reading the object
		// streams and merged into the table before it is installed.
		if (!crossTable.GetCrossReference().IsValid)
		{
			PdfObjectStreamReader reader = new PdfObjectStreamReader(stream, crossTable.GetCrossReference());
			Dictionary<long, PdfObjectEntry> entries = reader.ReadEntries();
			crossTable.GetCrossReference().Merge(entries, crossTable);
		}

		base.SetCrossTable(crossTable);
		// The order matters. Security needs the installed cross table's trailer and encrypt
		// dictionary. Document information, version detection and tagged-state loading each read
		// the catalog created after it.
		this.securityEnabled = InitializeSecurity();
		base.SetCatalog(CreateCatalog());
		SyncDocumentInformation();
		LoadFileVersion();
		LoadTaggedState();
		// The handler runs only when the catalog entry is a boolean whose value is true.
		if (Catalog.ContainsKey(PdfNamedAction.b("", 7)))
		{
			IPdfPrimitive flag = Catalog.GetValue(PdfNamedAction.b("", 7));
			if (flag is PdfBooleanObject && (flag as PdfBooleanObject).GetValue())
			{
				ApplyCatalogFlag();
			}
		}
	}

	private void ApplyCatalogFlag()
	{
	}

	private void LoadTaggedState()
	{
		// The tagged flag is copied into FileStructure only when the catalog's mark-info
		// dictionary has the entry; otherwise FileStructure keeps its value.
		PdfObjectDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.b("", 7)) as PdfObjectDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 7)))
		{
			PdfBooleanObject marked = markInfo.GetValue(PdfNamedAction.b("", 7)) as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void LoadFileVersion()
	{
		// LoadFile is true only while the loaded version is stored, and GetRevision is called in
		// loading mode so it can change FileStructure.
		FileStructure.LoadFile = true;
		FileStructure.Version = this.GetRevision(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion GetRevision(bool isLoading)
	{
		// Version1_5 is the default. It is returned when the header lacks the expected prefix,
		// when no second token follows, or when the token matches no known version.
		PdfVersion version = PdfVersion.Version1_5;
		PdfStreamScanner scanner = new PdfStreamScanner(this.documentStream);
		scanner.SetPosition(0L);
		string header = scanner.ReadToken();
		string catalogVersion = string.Empty;
		// The catalog's version entry, direct or referenced, is turned into a token comparable
		// with the header's.
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 19)))
		{
			IPdfPrimitive versionObject = Catalog.GetValue(PdfNamedAction.b("", 19));
			if (versionObject is PdfReferenceObject)
			{
				versionObject = (versionObject as PdfReferenceObject).GetObject();
			}
			catalogVersion = string.Concat(PdfNamedAction.b("", 19), (versionObject as PdfNameObject).GetValue());
		}

		if (!header.StartsWith(PdfNamedAction.b("", 19)))
		{
			return version;
		}
		header = scanner.ReadToken();
		if (header == null)
		{
			return version;
		}
		// The catalog version replaces the header token when it compares greater under
		// string.Compare, so the later of the two is used.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (header == null)
		{
			return version;
		}

		if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_0;
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_1;
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_2;
			// Only during loading, a version 1.2 document turns incremental update off, which
			// forces later saves to rewrite the whole file.
			if (isLoading)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_3;
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_4;
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_5;
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_6;
		}
		else if (header == PdfNamedAction.b("", 19))
		{
			version = PdfVersion.Version1_7;
		}
		return version;
	}

	private PdfCrossReferenceTable CreateCatalog()
	{
		// The wrapper replaces the raw catalog dictionary in the object list, so references
		// resolved later reach the wrapper. It is then checked for entries that mark the document
		// as modified.
		PdfCrossReferenceTable catalog = new PdfCrossReferenceTable(this, CrossTable.GetDocumentCatalog());
		PdfObjects.ReplaceObject((IPdfPrimitive)CrossTable.GetDocumentCatalog(), (IPdfPrimitive)catalog);
		DetectModifications(catalog);
		return catalog;
	}

	private void DetectModifications(PdfObjectDictionary catalog)
	{
		// The catalog entry may be a reference or a direct dictionary, and each form is checked
		// for its keys. The second check runs only when the first has not already set IsModified.
		if (catalog.ContainsKey(PdfNamedAction.b("", 4)))
		{
			if (catalog.GetValue(PdfNamedAction.b("", 4)) is PdfReferenceObject)
			{
				PdfReferenceObject reference = catalog.GetValue(PdfNamedAction.b("", 4)) as PdfReferenceObject;
				PdfObjectDictionary dictionary = reference.GetObject() as PdfObjectDictionary;
				if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 4)))
				{
					IsModified = true;
				}
			}
			else if (catalog.GetValue(PdfNamedAction.b("", 4)) is PdfObjectDictionary)
			{
				PdfObjectDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 4)) as PdfObjectDictionary;
				if (dictionary.ContainsKey(PdfNamedAction.b("", 4)) || dictionary.ContainsKey(PdfNamedAction.b("", 4)))
				{
					IsModified = true;
				}
			}
		}

		if (IsModified || !catalog.ContainsKey(PdfNamedAction.b("", 4)))
		{
			return;
		}

		if (catalog.GetValue(PdfNamedAction.b("", 4)) is PdfReferenceObject)
		{
			PdfReferenceObject reference = catalog.GetValue(PdfNamedAction.b("", 4)) as PdfReferenceObject;
			PdfObjectDictionary dictionary = reference.GetObject() as PdfObjectDictionary;
			if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 4)) || dictionary.ContainsKey(PdfNamedAction.b("", 4))))
			{
				IsModified = true;
			}
		}
		else if (catalog.GetValue(PdfNamedAction.b("", 4)) is PdfObjectDictionary)
		{
			PdfObjectDictionary dictionary = catalog.GetValue(PdfNamedAction.b("", 4)) as PdfObjectDictionary;
			if (dictionary.ContainsKey(PdfNamedAction.b("", 4)) || dictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				IsModified = true;
			}
		}
	}

	private void SyncDocumentInformation()
	{
		PdfObjectDictionary info = null;
		IPdfPrimitive infoObject = CrossTable.GetTrailer().GetValue(PdfNamedAction.b("", 4));
		// A referenced Info entry is dereferenced. A direct one is wrapped in a new reference,
		// dereferenced and added to the object collection.
		if (infoObject != null)
		{
			if (infoObject is PdfReferenceObject)
			{
				info = PdfCrossTable.Dereference(infoObject) as PdfObjectDictionary;
			}
			else
			{
				PdfReferenceObject reference = new PdfReferenceObject(infoObject);
				info = PdfCrossTable.Dereference((IPdfPrimitive)reference) as PdfObjectDictionary;
				CrossTable.GetObjectCollection().Add(info);
			}
		}

		// Runs only for encrypted documents with XMP metadata. Each document-information entry
		// that exists is overwritten with the matching XMP value when that value is non-empty and
		// differs.
		if (info != null && this.securityEnabled && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.b("", 4))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.b("", 4)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfStringObject(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4))
				&& metadata.DublinCoreSchema.GetTitle().GetValues() != null
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetValues()[0] != (info.GetValue(PdfNamedAction.b("", 4)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetValues()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetCreator().GetValue() != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValue() != (info.GetValue(PdfNamedAction.b("", 4)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetValue()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.b("", 4)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.b("", 4)) as PdfStringObject).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				// Dates are written with the format string from the named action table instead of
				// the DateTime default, although the comparison above uses the default ToString.
				info.SetValue(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfStringObject(createDate.ToString(PdfNamedAction.b("", 4))));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.b("", 4)) as PdfStringObject).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetValue(PdfNamedAction.b("", 4), (IPdfPrimitive)new PdfStringObject(modifyDate.ToString(PdfNamedAction.b("", 4))));
			}
		}

		// The wrapper replaces the raw info dictionary in the object list, so later saves write
		// the wrapped information.
		if (info != null)
		{
			this.documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReplaceObject((IPdfPrimitive)info, ((IPdfWrapper)this.documentInformation).GetElement());
		}
	}

	private bool InitializeSecurity()
	{
		bool encrypted = false;
		PdfObjectDictionary trailer = CrossTable.GetTrailer();
		PdfObjectDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
		// No encrypt dictionary means the document is not encrypted, and no password is checked.
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		// A null password becomes empty, so a document whose password check accepts an empty
		// string opens without one.
		if (this.password == null)
		{
			this.password = string.Empty;
		}

		// The trailer's ID array is required; its first element is passed to the password check,
		// and a missing ID throws PdfDocumentException.
		IPdfPrimitive id = trailer.GetValue(PdfNamedAction.b("", 2));
		if (id == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 2));
		}
		PdfArrayObject idArray = id as PdfArrayObject;
		PdfStringObject firstId = idArray.GetItem(0) as PdfStringObject;
		encrypted = true;
		PdfStandardEncryptor encryptor = new PdfStandardEncryptor();
		// The optional boolean is applied to the encryptor before ReadDictionary reads the rest of
		// the encrypt dictionary.
		if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 2)))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.GetValue(PdfNamedAction.b("", 2)) as PdfBooleanObject).GetValue());
		}
		encryptor.ReadDictionary(encryptDictionary);
		// A password that fails the check throws PdfDocumentException; nothing after this point
		// runs for a wrong password.
		if (!encryptor.CheckPassword(this.password, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 2));
		}

		// After a successful check the encrypt dictionary is marked as not encrypted. The
		// encryptor is then installed both on the document's security and on the cross table.
		encryptDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	private PdfObjectDictionary GetFormDictionary()
	{
		PdfCrossReferenceTable catalog = Catalog;
		// Null when the catalog has no form entry or it does not resolve to a dictionary; the Form
		// getter treats null as no form.
		PdfObjectDictionary formDictionary = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 0))) as PdfObjectDictionary;
		PdfArrayObject fields = new PdfArrayObject();
		if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 0)))
		{
			fields = formDictionary.GetValue(PdfNamedAction.b("", 0)) as PdfArrayObject;
		}
		if (catalog.ContainsKey(PdfNamedAction.b("", 0)) && fields.GetCount() == 0)
		{
			formDictionary = PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 0))) as PdfObjectDictionary;
		}
		return formDictionary;
	}

	private PdfObjectDictionary GetAttachmentsDictionary()
	{
		PdfCrossReferenceTable catalog = Catalog;
		// Null when the catalog has no such entry; the Attachments getter then creates a fresh
		// collection.
		return PdfCrossTable.Dereference(catalog.GetValue(PdfNamedAction.b("", 2))) as PdfObjectDictionary;
	}

	private void WriteContent(PdfStreamWriter writer)
	{
		// The writer is bound to this document, and page labels are rebuilt before the cross table
		// is saved, so the new labels are written. The incremental writer is installed only after
		// the save.
		writer.SetDocument((PdfDocumentBase)this);
		if (this.pageNumberAdded)
		{
			RebuildPageReferences();
		}
		CrossTable.Save(writer);
		PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(writer);
		base.SetIncrementalWriter(incrementalWriter);
	}

	private void CopyOriginalStream(PdfStreamWriter writer)
	{
		// The whole original stream is read with one Read from position zero and written out
		// unchanged.
		long length = this.documentStream.Length;
		byte[] buffer = new byte[length];
		this.documentStream.Position = 0L;
		this.documentStream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	private System.IO.Stream OpenStream(System.IO.Stream stream)
	{
		// Reads the whole input from position zero with one Read. Trailing zero bytes are dropped.
		// Example: 10 bytes whose last two are zero leave 8 bytes in the copy.
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		int lastIndex = data.Length - 1;
		while (data[lastIndex] == 0)
		{
			lastIndex--;
		}
		byte[] trimmed = new byte[lastIndex + 1];
		Array.Copy(data, trimmed, lastIndex + 1);
		// The copy is an expandable MemoryStream, which is why documentStream is writable and
		// SaveToFilePath can update it in place.
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		return result;
	}
}
