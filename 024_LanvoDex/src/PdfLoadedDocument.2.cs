/*
 * Opens an existing PDF from a file path, a byte array or a stream, and exposes its form,
 * bookmarks, attachments, conformance level and signatures for reading and saving. Every
 * constructor first copies the input into an in-memory stream with trailing zero bytes removed
 * (CheckPdfStream). LoadFile then builds the cross-reference resolver, authenticates, and loads
 * the catalog, version and tagged state. Most document parts are created lazily on first access
 * and cached in fields. Signature checks read raw byte ranges from that in-memory copy. Save
 * either appends changes after the original bytes or rewrites the whole document through a
 * temporary resolver.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Widget;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Fields;

internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Shared by all instances and filled on the first ReadVersion call. It maps header text to an
	/// index from 0 to 7, which the switch in ReadVersion turns into a PdfVersion.
	/// </summary>
	private static Dictionary<string, int> versionHeaders;

	private PdfFormWidget form;
	private bool fieldsLoaded;
	private PdfBookmarkCollection bookmarks;
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string ownerPassword;
	private PdfPageNumber pageNumber;
	private PdfPageNumberCollection pageNumbers;
	private bool hasPageNumbers;
	/// <summary>
	/// Set only to true, by DetectIncrementalUpdate while the catalog loads, or by callers through
	/// IsIncremental.
	/// </summary>
	private bool isIncremental;
	private PdfConformanceLevel conformance;
	private bool isReadOnly;
	private DocumentExtensionInfo extensionInfo;
	/// <summary>
	/// Release closes pdfStream only when this is true.
	/// </summary>
	private bool ownsStream;
	private string filePath;
	/// <summary>
	/// Receives the output of a full save in SaveChanges, and is closed in Release.
	/// </summary>
	private MemoryStream holderStream;
	/// <summary>
	/// The in-memory copy returned by CheckPdfStream. Version reading, signature byte ranges and
	/// incremental appends all read from it.
	/// </summary>
	private Stream pdfStream;
	private string password;
	private bool isEncrypted;
	private bool disposed;
	/// <summary>
	/// Set when Save takes the append path rather than a full rewrite.
	/// </summary>
	private bool savedIncrementally;

	/// <summary>
	/// ReadFile opens the file, and the chained constructor copies it into memory and disposes the
	/// file stream because true is passed. The path is kept so SaveChanges can write back to it.
	/// </summary>
	public PdfLoadedDocument(string fileName)
		: this(ReadFile(fileName), true)
	{
		ownsStream = true;
		filePath = fileName;
	}

	/// <summary>
	/// Same as the path constructor, but the chained constructor stores the password before
	/// LoadFile authenticates. The password is also recorded as OwnerPassword.
	/// </summary>
	public PdfLoadedDocument(string filename,string password)
		: this(ReadFile(filename), password, true)
	{
		ownsStream = true;
		OwnerPassword = password;
		filePath = filename;
	}

	/// <summary>
	/// The buffer is wrapped in a MemoryStream and then copied again by CheckPdfStream.
	/// </summary>
	public PdfLoadedDocument(byte[] fileBuffer)
		: this(ReadFile(fileBuffer), true)
	{
		ownsStream = true;
	}

	/// <summary>
	/// Chains to the public (Stream, string) constructor, which throws when password is null.
	/// </summary>
	public PdfLoadedDocument(byte[] fileBuffer,string password)
		: this(ReadFile(fileBuffer), password)
	{
		OwnerPassword = password;
		ownsStream = true;
	}

	/// <summary>
	/// The input can be disposed right after copying because all later reads use the copy.
	/// </summary>
	internal PdfLoadedDocument(Stream fileStream, bool closeStreamOnDispose)
	{
		holderStream = new MemoryStream();

		if (fileStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));

		Stream stream = CheckPdfStream(fileStream);

		if (closeStreamOnDispose)
			fileStream.Dispose();

		LoadFile(stream);
	}

	/// <summary>
	/// The password is stored before LoadFile so that Security.Authenticate can use it.
	/// </summary>
	internal PdfLoadedDocument(Stream inputStream, string password, bool closeStreamOnDispose)
	{
		holderStream = new MemoryStream();

		if (inputStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));

		Stream stream = CheckPdfStream(inputStream);

		if (closeStreamOnDispose)
			inputStream.Dispose();

		this.password = password;

		LoadFile(stream);
	}

	/// <summary>
	/// The caller's stream is never disposed here. ownsStream refers to the in-memory copy.
	/// </summary>
	public PdfLoadedDocument(Stream fileStream)
	{
		holderStream = new MemoryStream();

		if (fileStream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));

		Stream stream = CheckPdfStream(fileStream);

		LoadFile(stream);
		ownsStream = true;
	}

	/// <summary>
	/// ownsStream stays false in this constructor, so Release leaves pdfStream open unless a
	/// chaining constructor sets the flag.
	/// </summary>
	public PdfLoadedDocument(Stream fileStream,string password)
	{
		holderStream = new MemoryStream();

		if (fileStream == null) 
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		if (password == null) 
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		this.password = password;
		Stream stream1 = CheckPdfStream(fileStream);
		LoadFile(stream1);
	}

	/// <summary>
	/// Passes false so that Release skips the page renderers and only releases streams and cached
	/// references.
	/// </summary>
	~PdfLoadedDocument()
	{
		Release(false);
	}

	internal bool IsIncremental
	{
		get
		{
			return isIncremental;
		}
		set
		{
			isIncremental = value;
		}
	}

	/// <summary>
	/// The setter does not change what the getter returns. It appends to pageNumbers and sets
	/// hasPageNumbers, which makes WriteDocument call RebuildPageTree on the next save.
	/// </summary>
	public override PdfPageNumber CurrentPageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			if (pageNumbers == null)
				pageNumbers = new PdfPageNumberCollection();
			hasPageNumbers = true;
			pageNumbers.Add(value);
		}
	}

	internal string OwnerPassword
	{
		get
		{
			return ownerPassword;
		}
		set
		{
			ownerPassword = value;
		}
	}

	/// <summary>
	/// When the catalog has no names dictionary, CreateAttachments builds an empty collection and
	/// registers it. Otherwise the existing names are wrapped and marked modified so they are
	/// written on save.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary names = GetNamesDictionary();
				if (names == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new PdfAttachmentCollection(names, CrossTable);
					Catalog.SetModify(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only RGB, GrayScale and CMYK are kept. Any other value, whether stored or assigned, reads
	/// back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK)
				return colorSpace;
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
				colorSpace = value;
			else
				colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return isReadOnly;
		}
		set
		{
			isReadOnly = value;
		}
	}

	/// <summary>
	/// Resolution order: an existing form dictionary is wrapped. Otherwise, when IsReadOnly is set,
	/// a new empty form is created and linked from the catalog. Otherwise the fields are recovered
	/// from page annotations.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (form != null)
				return form;

			PdfDictionary formDictionary = GetPagesRoot();
			if (formDictionary != null)
			{
				form = new PdfFormWidget(formDictionary, CrossTable);
				Catalog.SetModify(form);
			}
			else if (IsReadOnly)
			{
				form = new PdfFormWidget(CrossTable);
				Catalog.SetItem(PdfNamedAction.b("", 13), new PdfReferenceHolder(form));
				Catalog.SetModify(form);
			}

			// fieldsLoaded makes the annotation scan run at most once, even when it finds no field
			// and form stays null.
			if (form == null && !fieldsLoaded)
			{
				fieldsLoaded = true;
				LoadFieldsFromAnnotations();
			}

			// NeedAppearances is taken from the form dictionary entry only when that entry is a
			// PdfStream. In every other case it is set to false.
			if (formDictionary != null && form != null)
			{
				if (formDictionary.ContainsKey(PdfNamedAction.b("", 13)) && formDictionary.GetItemWithDefValue(PdfNamedAction.b("", 13)) is PdfStream)
					form.SetNeedAppearances((formDictionary.GetItemWithDefValue(PdfNamedAction.b("", 13)) as PdfStream).Value);
				else
					form.SetNeedAppearances(false);
			}
			return form;
		}
	}

	/// <summary>
	/// loadedForm is scratch, used only to parse annotations into fields. The real form is created
	/// on the first annotation that yields a field, so a document with no parsable field
	/// annotations leaves form null.
	/// </summary>
	private void LoadFieldsFromAnnotations()
	{
		PdfFormWidget loadedForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		// A static switch shared by all pages; when set, no fields are loaded from annotations.
		if (PdfPageBase.SkipFormFields)
			return;

		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			if (page == null)
				continue;

			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = loadedForm.FieldsWidget.CreateField(annotation);
				if (field == null)
					continue;

				if (form == null)
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.SetModify(form);
				}
				// Each parsed annotation is recorded both as a terminal field dictionary and as a
				// field object, keeping the two lists parallel.
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.AddField(field);
			}
		}
	}

	/// <summary>
	/// When the catalog holds the outline entry, the bookmarks are read from it once and cached.
	/// Otherwise a new empty collection is created and linked into the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (Catalog.ContainsKey(PdfNamedAction.b("", 13)) && bookmarks == null)
			{
				PdfDictionary outlines = PdfObjectResolver.Dereference(Catalog.GetItemWithDefValue(PdfNamedAction.b("", 13))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.ReadBookmarks();
				return bookmarks;
			}
			if (bookmarks == null)
				bookmarks = CreateBookmarks();
			return bookmarks;
		}
	}

	/// <summary>
	/// Created once and cached for the life of the document.
	/// </summary>
	internal DocumentExtensionInfo GetExtensionInfo()
	{
		if (extensionInfo == null)
			extensionInfo = new DocumentExtensionInfo(this);
		return extensionInfo;
	}

	/// <summary>
	/// A cached non-None value is returned as is. Otherwise output intents are checked first; they
	/// may be stored directly or by reference, and the first matching subtype decides the level.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (conformance != PdfConformanceLevel.None)
				return conformance;

			IPdfPrimitive outputIntents = Catalog.GetItemWithDefValue(PdfNamedAction.b("", 11));
			if (outputIntents is PdfReferenceHolder)
				outputIntents = (outputIntents as PdfReferenceHolder).Object;
			PdfArray intents = outputIntents as PdfArray;
			if (intents != null)
			{
				for (int i = 0; i < intents.Count; i++)
				{
					PdfDictionary intent = intents[i] as PdfDictionary;
					if (intent == null && intents[i] is PdfReferenceHolder)
						intent = (intents[i] as PdfReferenceHolder).Object as PdfDictionary;
					if (intent == null)
						continue;

					PdfName intentName = intent.GetItemWithDefValue(PdfNamedAction.b("", 11)) as PdfName;
					if (intentName.Value == PdfNamedAction.b("", 11))
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (intentName.Value == PdfNamedAction.b("", 11) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 11)))
					{
						PdfString infoValue = DocumentInformation.Dictionary.GetItemWithDefValue(PdfNamedAction.b("", 11)) as PdfString;
						if (infoValue.Value == PdfNamedAction.b("", 11))
						{
							conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// The non-short-circuit | evaluates both sides. XMP metadata is consulted when there
			// is no intents array or when the intents suggested Pdf_A1B. If no XMP match is found,
			// the level is reset to None, even after an intent match. A Pdf_X1A2001 result from
			// the intents skips this check entirely.
			if (intents == null | conformance == PdfConformanceLevel.Pdf_A1B)
			{
				string idAttName = PdfNamedAction.b("", 11);
				string idElementName = PdfNamedAction.b("", 11);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool isPdfA = false;
				// Walks two levels of the XMP tree. isPdfA carries the inner break out to the
				// outer loop.
				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					foreach (XmlNode childNode in node.ChildNodes)
					{
						// The first test compares the attribute values. The later tests compare
						// child elements with the same names.
						XmlAttribute aboutAttrib = childNode.Attributes[idAttName];
						XmlAttribute resourceAttrib = childNode.Attributes[idElementName];
						if (aboutAttrib != null && resourceAttrib != null
							&& aboutAttrib.Value == PdfNamedAction.b("", 11) && resourceAttrib.Value == PdfNamedAction.b("", 11))
						{
							conformance = PdfConformanceLevel.Pdf_A1B;
							isPdfA = true;
							break;
						}
						// Children whose inner XML lacks the marker string are skipped before the
						// element comparisons.
						if (!childNode.InnerXml.Contains(PdfNamedAction.b("", 11)))
							continue;

						if (childNode[idAttName] != null && childNode[idAttName].InnerText == PdfNamedAction.b("", 11)
							&& childNode[idElementName] != null && childNode[idElementName].InnerText == PdfNamedAction.b("", 11))
						{
							conformance = PdfConformanceLevel.Pdf_A1B;
							isPdfA = true;
							break;
						}
						if (childNode[idAttName] != null && childNode[idAttName].InnerText == PdfNamedAction.b("", 11)
							&& childNode[idElementName] != null && childNode[idElementName].InnerText == PdfNamedAction.b("", 11))
						{
							conformance = PdfConformanceLevel.Pdf_A1A;
							isPdfA = true;
							break;
						}
						if (childNode[idAttName] != null && childNode[idAttName].InnerText == PdfNamedAction.b("", 11)
							&& childNode[idElementName] != null && childNode[idElementName].InnerText == PdfNamedAction.b("", 11))
						{
							conformance = PdfConformanceLevel.Pdf_A2A;
							isPdfA = true;
							break;
						}
					}
					if (isPdfA)
						break;
				}
				if (!isPdfA)
					conformance = PdfConformanceLevel.None;
			}
			return conformance;
		}
		set
		{
			conformance = value;
		}
	}

	/// <summary>
	/// A null name throws ArgumentNullException, and a missing file throws ArgumentException. A
	/// read-only file is opened with OpenRead. Otherwise the file is opened with FileShare.Read,
	/// falling back to OpenRead if that raises an IOException.
	/// </summary>
	private static Stream ReadFile(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		if (!File.Exists(name))
			throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));

		FileInfo file = new FileInfo(name);

		bool isReadOnly = ((file.Attributes & FileAttributes.ReadOnly) != 0);
		if (isReadOnly)
			return file.OpenRead();
		try
		{
			return file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			return file.OpenRead();
		}
	}
	
	/// <summary>
	/// A null buffer throws. Otherwise the buffer is wrapped without copying, and CheckPdfStream
	/// makes the copy.
	/// </summary>
	private static Stream ReadFile(byte[] fileBuffer)
	{
		if (fileBuffer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		MemoryStream inputStream = new MemoryStream(fileBuffer);
		return inputStream;
	}

	/// <summary>
	/// Requires a writable pdfStream. The in-memory copy from CheckPdfStream normally is writable.
	/// The incremental branch uses the same conditions as Save, except for the version comparison,
	/// and writes back into pdfStream itself.
	/// </summary>
	public void SaveChanges()
	{
		pdfStream.Position = 0L;
		if (!pdfStream.CanWrite)
			throw new PdfException(PdfNamedAction.b("", 3));

		using (PdfWriter writer = new PdfWriter(pdfStream))
		{
			if (Security.Enabled == isEncrypted
				&& !(isEncrypted && Security.Encryptor.IsModified())
				&& FileStructure.IncrementalUpdate
				&& pdfStream.CanWrite)
			{
				writer.SetPosition(0L);
				Save(pdfStream);
				return;
			}

			// Full saves go into holderStream. Without a file path the method stops here.
			Save(holderStream);
			if (string.IsNullOrEmpty(filePath))
				return;

			// FileMode.Open requires the file at filePath to still exist. The full contents of
			// pdfStream are written from its start.
			using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write))
			{
				int lens = (int)pdfStream.Length;
				pdfStream.Position = 0;
				byte[] buffer = new byte[lens];
				pdfStream.Read(buffer, 0, lens);
				fs.Write(buffer, 0, lens);
				fs.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists. Otherwise it creates an empty form, links it from
	/// the catalog and marks it modified.
	/// </summary>
	public void EnsureForm()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.SetItem(PdfNamedAction.b("", 1), new PdfReferenceHolder(form));
			Catalog.SetModify(form);
		}
	}

	/// <summary>
	/// An empty or null name throws ArgumentException, and a form with no fields throws
	/// ApplicationException. Any failure while reading or verifying is rethrown as
	/// ArgumentException naming the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 15));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 15));

		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 15), signatureName));

		PdfDictionary dict = field.Dictionary;
		try
		{
			PdfDictionary sigDictionary;
			if (dict.GetItemWithDefValue(PdfNamedAction.b("", 15)) is PdfReferenceHolder)
				sigDictionary = (dict.GetItemWithDefValue(PdfNamedAction.b("", 15)) as PdfReferenceHolder).Object as PdfDictionary;
			else
				sigDictionary = dict.GetItemWithDefValue(PdfNamedAction.b("", 15)) as PdfDictionary;

			if (sigDictionary == null)
				return false;

			// The signature's byte-range array lists (start, length) pairs of the signed bytes.
			PdfArray values = sigDictionary.GetItemWithDefValue(PdfNamedAction.b("", 15)) as PdfArray;
			byte[] buffer = ReadByteRange(values);
			bool isSigned = PdfSignatureVerifier.Create(sigDictionary).Verify(buffer);
			if (isSigned)
			{
				// The signed region must end exactly at the end of the stream. For example, the
				// range [0, 100, 200, 50] ends at 200 + 50 = 250. A stream of 260 bytes then
				// fails, because 10 bytes were added after signing.
				int fileLength = 0;
				if (values.Count >= 2)
				{
					int r = (values[values.Count - 2] as PdfNumber).IntValue;
					int l = (values[values.Count - 1] as PdfNumber).IntValue;
					fileLength = r + l;
				}
				if (pdfStream.Length != fileLength)
				{
					isSigned = false;
				}
			}
			return isSigned;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 15), signatureName));
		}
	}

	/// <summary>
	/// The plain negation of VerifySignature, so it throws in the same cases.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field matching either its Signature's SignatureName or a string
	/// entry in its widget dictionary. Returns null when none match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int fieldsCount = 0; fieldsCount < form.FieldsWidget.Count; fieldsCount++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[fieldsCount] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			PdfDictionary widgetDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;

			if (widgetDictionary == null || widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 17)) == null)
				continue;

			if ((widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 17)) as PdfString).Value == signatureName)
				return field;
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as any signature field's referenced array holds a dictionary whose
	/// string entry equals the fixed value. Otherwise the result depends on whether the catalog's
	/// permission dictionary contains the key. A form without fields throws.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 19));
		}
		for (int fieldsCount = 0; fieldsCount < form.FieldsWidget.Count; fieldsCount++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[fieldsCount] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			PdfDictionary widgetDictionary = field.Dictionary;
			if (!widgetDictionary.ContainsKey(PdfNamedAction.b("", 19)))
				continue;

			PdfArray array = PdfObjectResolver.Dereference(widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 19))) as PdfArray;
			// Each array element is cast directly to PdfDictionary by the foreach.
			foreach (PdfDictionary reference in array)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 19))
					&& (PdfObjectResolver.Dereference(reference.GetItemWithDefValue(PdfNamedAction.b("", 19))) as PdfString).Value == PdfNamedAction.b("", 19))
					return true;
			}
		}

		PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetItemWithDefValue(PdfNamedAction.b("", 19))) as PdfDictionary;
		if (permissions == null)
			return false;
		return permissions.ContainsKey(PdfNamedAction.b("", 19));
	}

	/// <summary>
	/// Walks the same field structure as HasSignatures, but removes matching fields from
	/// FieldsWidget. It then deletes the key from the catalog's permission dictionary when present.
	/// </summary>
	internal void RemoveSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 7));
		}
		for (int fieldsCount = 0; fieldsCount < form.FieldsWidget.Count; fieldsCount++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[fieldsCount] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			PdfDictionary widgetDictionary = field.Dictionary;
			if (!widgetDictionary.ContainsKey(PdfNamedAction.b("", 7)))
				continue;

			PdfArray array = PdfObjectResolver.Dereference(widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 7))) as PdfArray;
			foreach (PdfDictionary reference in array)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 7))
					&& (PdfObjectResolver.Dereference(reference.GetItemWithDefValue(PdfNamedAction.b("", 7))) as PdfString).Value == PdfNamedAction.b("", 7))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}

		PdfDictionary permissions = PdfObjectResolver.Dereference(Catalog.GetItemWithDefValue(PdfNamedAction.b("", 7))) as PdfDictionary;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 7)))
			permissions.Remove(PdfNamedAction.b("", 7));
	}

	/// <summary>
	/// Returns null when no signature is found, when the entry is a SignatureDictionary, or when
	/// reading the data throws.
	/// </summary>
	internal byte[] GetSignatureData(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
			return null;

		try
		{
			IPdfPrimitive value = signature.GetItemWithDefValue(PdfNamedAction.b("", 8));
			if (value is SignatureDictionary)
				return null;
			return PdfSignatureVerifier.Create(signature).GetData();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Returns the raw bytes of the signature's string entry. A missing or differently typed entry
	/// is turned into ArgumentException.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
			return null;

		try
		{
			return (signature.GetItemWithDefValue(PdfNamedAction.b("", 7)) as PdfString).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 7), signatureName));
		}
	}

	/// <summary>
	/// Unlike FindSignatureField, this matches only by the string entry in the widget dictionary.
	/// The signature dictionary may be stored directly or by reference; a value of another type
	/// gives null.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 7));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 7));

		for (int fieldsCount = 0; fieldsCount < formWidget.FieldsWidget.Count; fieldsCount++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[fieldsCount] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			PdfDictionary widgetDictionary = field.Dictionary;
			if (widgetDictionary == null || widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 7)) == null)
				continue;

			if ((widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 7)) as PdfString).Value != signatureName)
				continue;

			if (widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 7)) is PdfReferenceHolder)
				return (widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 7)) as PdfReferenceHolder).Object as PdfDictionary;
			return widgetDictionary.GetItemWithDefValue(PdfNamedAction.b("", 7)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// A validation pass runs before allocation, then a copy pass concatenates the ranges in order.
	/// For example, with [0, 100, 200, 50] on a 300-byte stream, 100 bytes from 0 fill offsets 0–99
	/// and 50 bytes from 200 fill 100–149. With an odd count, the last element is ignored because
	/// of Count / 2.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange) 
	{
		long streamLength = this.pdfStream.Length;
		long total = 0;
		for (int i2 = 0; i2 < byteRange.Count / 2; i2++)
		{
			int start = (byteRange[2 * i2] as PdfNumber).IntValue;
			int length = (byteRange[2 * i2 + 1] as PdfNumber).IntValue;
			if (start < 0 || length < 0 || (long)start + length > streamLength)
				throw new PdfException("Invalid signature byte range.");
			total += length;
		}
		// Each pair can fit inside the stream while overlapping pairs still add up to more than
		// its length. This check bounds the buffer size by the stream length.
		if (total > streamLength)
			throw new PdfException("Invalid signature byte range.");
		int l = (int)total;
		byte[] outArr = new byte[l];
		int n = 0;
		for (int i2 = 0; i2 < byteRange.Count / 2; i2++)
		{
			this.ReadBytes(outArr, (byteRange[2 * i2] as PdfNumber).IntValue, n, (byteRange[2 * i2 + 1] as PdfNumber).IntValue);
			n += (byteRange[2 * i2 + 1] as PdfNumber).IntValue;
		}
		return outArr;
	}
	
	/// <summary>
	/// Saves and restores the stream position so other readers of pdfStream are unaffected. Returns
	/// the byte count that Read reported, which may be less than length.
	/// </summary>
	private int ReadBytes(byte[] bytes, int pos, int offset, int length)
	{
		long idx = this.pdfStream.Position;
		this.pdfStream.Seek(pos, SeekOrigin.Begin);
		int res = this.pdfStream.Read(bytes, offset, length);
		this.pdfStream.Seek(idx, SeekOrigin.Begin);
		return res;
	}

	/// <summary>
	/// Replaces any cached collection and makes sure the catalog has a names dictionary that points
	/// to it.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetAttachments(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces any cached collection and links a new empty outline into the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetItem(PdfNamedAction.b("", 7), new PdfReferenceHolder(bookmarks));
		return bookmarks;
	}

	#region Save
	/// <summary>
	/// A full rewrite is needed when the encryption state changed, the encryptor was modified,
	/// incremental update is off, or the saved version no longer matches the header. Otherwise the
	/// original bytes are copied first and only the changes are written after them.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfWriter xrefWriter = new PdfWriter(stream))
		{
			InitTrailers();

			bool fullSave = Security.Enabled != isEncrypted
				|| (isEncrypted && Security.Encryptor.IsModified())
				|| !FileStructure.IncrementalUpdate
				|| ReadVersion(false) != FileStructure.Version;

			if (!fullSave)
			{
				AppendOriginalData(xrefWriter);
				savedIncrementally = true;
				WriteDocument(xrefWriter);
				return;
			}

			PdfObjectResolver crossTable = CrossTable;
			// The temporary resolver reads the same stream and document. Trailer entries whose key
			// is "permissions", compared case-insensitively, are copied into it.
			base.SetCrossTable(new PdfObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
			CrossTable.SetDocument(this);
			if (crossTable.GetTrailer() != null)
			{
				foreach (KeyValuePair<PdfName, IPdfPrimitive> _keyValue in crossTable.GetTrailer().Items)
				{
					if (null != _keyValue.Key)
					{
						if (_keyValue.Key.Value.ToLower() == "permissions")
						{
							CrossTable.GetTrailer().Items.Add(_keyValue.Key, _keyValue.Value);
						}
					}
				}
			}
			try
			{
				WriteDocument(xrefWriter);
			}
			finally
			{
				// Restores the original resolver even if writing throws, so the loaded document
				// stays usable after a full save.
				base.SetCrossTable(crossTable);
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add. Fields are added in list
	/// order, each tied to the given page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fiedlsToAdd)
	{
		if (fiedlsToAdd.Count > 0)
		{
			if (Form == null)
			{
				EnsureForm();
			}
		}
		int i = 0, fieldsCount = fiedlsToAdd.Count;
		PdfField addFiedl;
		while (i < fieldsCount)
		{
			addFiedl = fiedlsToAdd[i];
			Form.Fields.AddField(addFiedl, page);
			i++;
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase destDoce, PdfPageBase page, List<PdfArray> annots)
	{
		return this.Pages.CloneWithPage(destDoce, page, annots);
	}
	#endregion

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			return base.DocumentInformation;
		}
	}

	/// <summary>
	/// Makes sure a form exists before returning it, so callers never receive a document without
	/// one.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if ((Form as PdfFormWidget) == null)
		{
			EnsureForm();
		}
		return Form;
	}

	#region IDisposable Members
	public override void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}
	#endregion

	void IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// The disposed flag makes repeated calls do nothing. Page renderers are disposed only on an
	/// explicit Dispose. pdfStream is closed only when ownsStream is set, and cached references are
	/// cleared in every case.
	/// </summary>
	private void Release(bool disposing)
	{
		if (disposed)
			return;
		disposed = true;

		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = this.Pages[i];
				PageRenderer renderPage = page.RenderPage;
				if (renderPage != null)
					renderPage.Dispose();
			}
		}
		if (ownsStream && pdfStream != null)
		{
			pdfStream.Close();
			pdfStream.Dispose();
		}
		if (holderStream != null)
		{
			holderStream.Close();
			holderStream = null;
		}
		this.pdfStream = null;
		this.form = null;
		this.MPages = null;
		this.bookmarks = null;
	}

	/// <summary>
	/// Clears the sections before the base close, then disposes, so the document cannot be used
	/// afterwards.
	/// </summary>
	public override void Close(bool clear)
	{
		this.m_sections = null;
		base.Close(clear);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares the stream, form, bookmarks and other cached
	/// objects with this instance.
	/// </summary>
	public override Object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Replaces the catalog's PageLabels number array. For each kid of the page root it pairs the
	/// kid's starting page index with the label stored at the same position in pageNumbers. For
	/// example, kids holding 3 and 2 pages give [0, label0, 3, label1].
	/// </summary>
	internal void RebuildPageTree()
	{
		PdfDictionary pageLabels = this.Catalog.GetItemWithDefValue("PageLabels") as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			this.Catalog.SetProperty("PageLabels", pageLabels);
		}
		PdfArray numbers = new PdfArray();
		pageLabels.SetProperty("Nums", numbers);
		IPdfPrimitive pagesReference = this.Catalog.GetItemWithDefValue(PdfNamedAction.b("", 2));
		PdfDictionary pages = this.CrossTable.GetObject(pagesReference) as PdfDictionary;
		PdfArray kids = pages.GetItemWithDefValue(PdfNamedAction.b("", 2)) as PdfArray;
		int index1 = 0;
		int index2 = 0;
		while (index2 < kids.Count)
		{
			PdfPageNumber pdfPageNumber = this.pageNumbers[index2];
			// A null entry gets a default PdfPageNumber, so every kid still gets a label.
			if (pdfPageNumber == null)
				pdfPageNumber = new PdfPageNumber();
			numbers.Add(new PdfNumber(index1));
			PdfReferenceHolder kidReference = kids[index2] as PdfReferenceHolder;
			PdfDictionary kid = this.CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.GetItemWithDefValue(PdfNamedAction.b("", 2)) as PdfArray;
			index1 += kidPages.Count;
			numbers.Add(((IPdfElement)pdfPageNumber).Element);
			++index2;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}
	
	/// <summary>
	/// The stream must be readable and seekable. If the parsed cross-references are invalid, the
	/// file is scanned for entries and the table is rebuilt. Authentication may update the password
	/// through ref. The catalog must be set before LoadVersion and LoadTaggedState, because both
	/// read it.
	/// </summary>
	private void LoadFile(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
		}

		this.pdfStream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfObjectResolver crossTable = new PdfObjectResolver(stream, this);
		if (!crossTable.GetCrossReferences().IsValid)
		{
			CrossReferenceReader reader = new CrossReferenceReader(stream, crossTable.GetCrossReferences());
			Dictionary<long, CrossReferenceEntry> entries = reader.ReadEntries();
			crossTable.GetCrossReferences().Rebuild(entries, crossTable);
		}

		base.SetCrossTable(crossTable);
		isEncrypted = Security.Authenticate(ref password);
		base.SetCatalog(LoadCatalog());
		LoadVersion();
		LoadTaggedState();
	}

	/// <summary>
	/// Copies the value of the catalog's mark-info entry into FileStructure.TaggedPdf, but only
	/// when that dictionary has the key.
	/// </summary>
	private void LoadTaggedState()
	{
		PdfDictionary markInfo = this.CrossTable.GetCatalog().GetItemWithDefValue(PdfNamedAction.b("", 16)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 16)))
		{
			PdfStream marked = markInfo.GetItemWithDefValue(PdfNamedAction.b("", 16)) as PdfStream;
			this.FileStructure.TaggedPdf = marked.Value;
		}
	}

	/// <summary>
	/// LoadFile is raised only around the assignment, so FileStructure can tell the version came
	/// from the file and not from the caller.
	/// </summary>
	private void LoadVersion()
	{
		this.FileStructure.LoadFile = true;
		this.FileStructure.Version = this.ReadVersion(true);
		this.FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Reads the header line from position 0. If it lacks the marker, the result defaults to
	/// Version1_5. Otherwise the next line is looked up, and it is replaced by the catalog's
	/// version entry when that entry sorts later under string.Compare. Unknown text also yields
	/// Version1_5.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion comparedPDFver = PdfVersion.Version1_5;

		PdfTokenReader pdfStreamReader = new PdfTokenReader(this.pdfStream);
		pdfStreamReader.SetPosition(0L);
		string pdfVersion = pdfStreamReader.ReadLine();
		string verFromCatalog = string.Empty;

		if (this.Catalog != null && this.Catalog.ContainsKey(PdfNamedAction.b("", 13)))
		{
			IPdfPrimitive versionEntry = this.Catalog.GetItemWithDefValue(PdfNamedAction.b("", 13));
			if (versionEntry is PdfReferenceHolder)
				versionEntry = (versionEntry as PdfReferenceHolder).Object;
			verFromCatalog = string.Concat(PdfNamedAction.b("", 13), (versionEntry as PdfName).Value);
		}

		if (!pdfVersion.StartsWith(PdfNamedAction.b("", 13)))
			return comparedPDFver;

		pdfVersion = pdfStreamReader.ReadLine();
		if (pdfVersion == null)
			return comparedPDFver;

		if (verFromCatalog != string.Empty && string.Compare(pdfVersion, verFromCatalog) < 0)
			pdfVersion = verFromCatalog;

		if (versionHeaders == null)
		{
			Dictionary<string, int> headers = new Dictionary<string, int>(8);
			headers.Add(PdfNamedAction.b("", 13), 0);
			headers.Add(PdfNamedAction.b("", 13), 1);
			headers.Add(PdfNamedAction.b("", 13), 2);
			headers.Add(PdfNamedAction.b("", 13), 3);
			headers.Add(PdfNamedAction.b("", 13), 4);
			headers.Add(PdfNamedAction.b("", 13), 5);
			headers.Add(PdfNamedAction.b("", 13), 6);
			headers.Add(PdfNamedAction.b("", 13), 7);
			versionHeaders = headers;
		}

		int versionIndex;
		if (!versionHeaders.TryGetValue(pdfVersion, out versionIndex))
			return comparedPDFver;

		switch (versionIndex)
		{
			case 0:
				comparedPDFver = PdfVersion.Version1_0;
				break;
			case 1:
				comparedPDFver = PdfVersion.Version1_1;
				break;
			case 2:
				comparedPDFver = PdfVersion.Version1_2;
				// Only during loading does this version turn off incremental update. Save's call
				// passes false, so the flag stays unchanged.
				if (loading)
					this.FileStructure.IncrementalUpdate = false;
				break;
			case 3:
				comparedPDFver = PdfVersion.Version1_3;
				break;
			case 4:
				comparedPDFver = PdfVersion.Version1_4;
				break;
			case 5:
				comparedPDFver = PdfVersion.Version1_5;
				break;
			case 6:
				comparedPDFver = PdfVersion.Version1_6;
				break;
			case 7:
				comparedPDFver = PdfVersion.Version1_7;
				break;
		}
		return comparedPDFver;
	}

	/// <summary>
	/// Registering the wrapper in PdfObjects ties the raw catalog dictionary to it.
	/// Incremental-update detection runs before the catalog is returned.
	/// </summary>
	private PdfPageTree LoadCatalog()
	{
		PdfPageTree catalog = new PdfPageTree(this, this.CrossTable.GetCatalog());
		this.PdfObjects.SetReference(this.CrossTable.GetCatalog(), catalog);
		this.DetectIncrementalUpdate(catalog);
		return catalog;
	}

	/// <summary>
	/// Only ever sets IsIncremental to true. It first checks a catalog entry, direct or referenced,
	/// for the marker keys. If that does not apply, it checks the dictionary behind a second
	/// catalog entry for either of two keys.
	/// </summary>
	private void DetectIncrementalUpdate(PdfDictionary catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.b("", 8)))
		{
			if (catalog.GetItemWithDefValue(PdfNamedAction.b("", 8)) is PdfReferenceHolder)
			{
				PdfDictionary permissions = (catalog.GetItemWithDefValue(PdfNamedAction.b("", 8)) as PdfReferenceHolder).Object as PdfDictionary;
				if (permissions != null && permissions.ContainsKey(PdfNamedAction.b("", 8)))
					IsIncremental = true;
			}
			else if (catalog.GetItemWithDefValue(PdfNamedAction.b("", 8)) is PdfDictionary)
			{
				PdfDictionary permissions = catalog.GetItemWithDefValue(PdfNamedAction.b("", 8)) as PdfDictionary;
				if (permissions.ContainsKey(PdfNamedAction.b("", 8)) || permissions.ContainsKey(PdfNamedAction.b("", 8)))
					IsIncremental = true;
			}
		}

		if (IsIncremental || !catalog.ContainsKey(PdfNamedAction.b("", 8)))
			return;

		IPdfPrimitive formEntry = catalog.GetItemWithDefValue(PdfNamedAction.b("", 8));
		PdfDictionary formDictionary;
		if (formEntry is PdfReferenceHolder)
			formDictionary = (formEntry as PdfReferenceHolder).Object as PdfDictionary;
		else
			formDictionary = formEntry as PdfDictionary;

		if (formDictionary != null && (formDictionary.ContainsKey(PdfNamedAction.b("", 8)) || formDictionary.ContainsKey(PdfNamedAction.b("", 8))))
			IsIncremental = true;
	}

	/// <summary>
	/// Returns the dereferenced dictionary from the catalog entry. It returns null when the entry
	/// is missing or not a dictionary, in which case Form falls back to other sources.
	/// </summary>
	internal PdfDictionary GetPagesRoot()
	{
		PdfPageTree catalog = Catalog;
		PdfDictionary root = PdfObjectResolver.Dereference(catalog.GetItemWithDefValue(PdfNamedAction.b("", 12))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (root != null && root.ContainsKey(PdfNamedAction.b("", 12)))
			fields = root.GetItemWithDefValue(PdfNamedAction.b("", 12)) as PdfArray;
		if (catalog.ContainsKey(PdfNamedAction.b("", 12)) && fields.Count == 0)
			root = PdfObjectResolver.Dereference(catalog.GetItemWithDefValue(PdfNamedAction.b("", 12))) as PdfDictionary;
		return root;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfPageTree catalog = Catalog;
		return PdfObjectResolver.Dereference(catalog.GetItemWithDefValue(PdfNamedAction.b("", 0))) as PdfDictionary;
	}

	/// <summary>
	/// Page labels are rebuilt before the cross table is written so they are included. Afterwards
	/// the object table is replaced with one bound to this writer.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.SetDocument(this);
		if (hasPageNumbers)
			RebuildPageTree();
		CrossTable.Save(writer);
		base.SetObjectTable(new PdfObjectTable(writer));
	}

	/// <summary>
	/// Copies every original byte ahead of the new objects, so an incremental save keeps earlier
	/// content, including signed ranges, unchanged.
	/// </summary>
	private void AppendOriginalData(PdfWriter writer)
	{
		long length = pdfStream.Length;
		byte[] data = new byte[length];
		pdfStream.Position = 0L;
		pdfStream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	/// <summary>
	/// Reads the whole input from position 0 and drops trailing zero bytes. For example, a 10-byte
	/// input ending in two zeros becomes an 8-byte copy. The original stream is never kept.
	/// </summary>
	private Stream CheckPdfStream(Stream input)
	{
		byte[] inputBuffer = new byte[input.Length];
		input.Position = 0L;
		input.Read(inputBuffer, 0, inputBuffer.Length);
		int last = inputBuffer.Length - 1;
		while (inputBuffer[last] == 0)
			last--;
		byte[] bufferf = new byte[last + 1];
		Array.Copy(inputBuffer, bufferf, last + 1);
		inputBuffer = null;
		MemoryStream stream = new MemoryStream();
		stream.Write(bufferf, 0, bufferf.Length);
		bufferf = null;
		return stream;
	}
}
