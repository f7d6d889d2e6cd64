/*
 * Loads an existing PDF from a path, byte array or stream, parses its cross-reference data, checks
 * the password of encrypted files, and then builds the catalog, document information, version and
 * tagged status, in that order, inside Load. Forms, bookmarks, attachments, document information
 * and conformance level are built on first access and cached in fields. The signature helpers find
 * signature fields in the form and read signed byte ranges straight from the source stream held in
 * m_stream. Save either appends an incremental section after the original bytes or reparses the
 * source and writes a full copy. Dispose closes the source stream only for documents built from a
 * path or a byte array.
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
/// Document backed by a parsed source stream; most members read from or write to CrossTable,
/// Catalog and m_stream, so Load must have run before any of them.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Static map from the header version token to an index from 0 to 7. The first GetFileVersion
	/// call builds it, and every instance shares it afterwards.
	/// </summary>
	private static Dictionary<string, int> versionKeys;

	/// <summary>
	/// Set by CheckModified while the catalog is being created.
	/// </summary>
	private bool isModified;

	private PdfPageNumber newPageNumber;

	/// <summary>
	/// Page labels queued by the PageNumber setter; RebuildPageTree pairs entry i with kid i of the
	/// root pages node.
	/// </summary>
	private PdfPageNumberCollection newPageNumbers;

	private bool hasNewPageNumbers;

	private string description;

	private PdfAttachmentCollection attachments;

	private PdfColorSpace colorSpace;

	private bool linearize;

	private PdfFormWidget form;

	private PdfBookmarkCollection bookmark;

	private PdfConformanceLevel conformanceLevel;

	private bool isNew;

	private string fileName;

	/// <summary>
	/// Scratch stream that SaveToFile saves into before it writes to m_stream.
	/// </summary>
	private MemoryStream stream2;

	private string filePassword;

	/// <summary>
	/// The loaded source stream. GetFileVersion, ReadByteRange, WriteOriginalContent and SaveToFile
	/// all read from it, so it must stay open and seekable while the document is in use.
	/// </summary>
	private Stream m_stream;

	private bool isEncryptedFile;

	private bool isDisposed;

	private PdfDocumentInformation documentInformation;

	internal bool IsModified
	{
		get
		{
			return isModified;
		}
		set
		{
			isModified = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return newPageNumber;
		}
		// Each assignment appends to the queue rather than replacing a value, and it sets
		// hasNewPageNumbers so that SaveToWriter rebuilds the labels. The order of assignments
		// therefore decides which kid gets which label.
		set
		{
			if (newPageNumbers == null)
			{
				newPageNumbers = new PdfPageNumberCollection();
			}
			hasNewPageNumbers = true;
			newPageNumbers.Add(value);
		}
	}

	internal string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// The collection is built once. When the catalog has no names dictionary,
			// CreateAttachments makes an empty collection and hooks it into new catalog names;
			// otherwise the existing names are wrapped and registered with the catalog.
			if (attachments == null)
			{
				PdfDictionary names = GetNames();
				if (names == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new PdfAttachmentCollection(names, CrossTable);
					Catalog.Register(attachments);
				}
			}
			return attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Zero is the enum default, meaning nothing was set. Both it and any value other than
			// GrayScale or CMYK read back as RGB.
			if (colorSpace != 0)
			{
				if (colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
				{
					return PdfColorSpace.RGB;
				}
				return colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			// Only GrayScale and CMYK are stored as given. For example, assigning any third value
			// stores RGB.
			if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
			{
				this.colorSpace = value;
			}
			else
			{
				this.colorSpace = PdfColorSpace.RGB;
			}
		}
	}

	public bool IsLinearized
	{
		get
		{
			return linearize;
		}
		set
		{
			linearize = value;
		}
	}

	public override PdfForm Form
	{
		get
		{
			// When the catalog has no form dictionary and the file is not linearized, form stays
			// null. Each later access then retries, and callers such as GetForm create a form
			// themselves.
			if (form == null)
			{
				PdfDictionary acroForm = GetAcroForm();
				if (acroForm != null)
				{
					form = new PdfFormWidget(acroForm, CrossTable);
					Catalog.Register(form);
					// When pages are not yet synchronized, every page widget of the document that
					// owns the form's cross table restores its field dictionary, so the new form
					// and the pages agree.
					if (!PdfPageBase.isSynchronized)
					{
						for (int i = 0; i < (form.CrossTable.Document as PdfFileDocument).Pages.Count; i++)
						{
							PdfPageWidget pdfPageWidget = (form.CrossTable.Document as PdfFileDocument).Pages[i] as PdfPageWidget;
							if (pdfPageWidget != null)
							{
								pdfPageWidget.RestoreFormFieldDict();
							}
						}
					}
				}
				else if (IsLinearized)
				{
					// A linearized file without a form gets an empty form widget, which is stored
					// in the catalog as an indirect reference and registered.
					form = new PdfFormWidget(CrossTable);
					Catalog.SetProperty(PdfNamedAction.b("", 1), new PdfReferenceWrapper(form));
					Catalog.Register(form);
				}
			}
			return form;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (bookmark == null)
			{
				// An existing outline dictionary is wrapped and its tree built at once. Otherwise
				// CreateBookmarks adds an empty collection to the catalog.
				if (Catalog.ContainsKey(PdfNamedAction.b("", 12)))
				{
					PdfDictionary dictionary = PdfReader.Dereference(Catalog[PdfNamedAction.b("", 12)]) as PdfDictionary;
					bookmark = new PdfBookmarkCollection(dictionary, CrossTable);
					bookmark.CreateBookmarkTree();
				}
				else
				{
					bookmark = CreateBookmarks();
				}
			}
			return bookmark;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// Only a level other than None is cached. A document found to have no level is
			// rescanned on every read.
			if (conformanceLevel != PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}
			PdfArray outputIntents = Catalog[PdfNamedAction.b("", 3)] as PdfArray;
			if (outputIntents != null)
			{
				// Non-dictionary entries in the output intents array are skipped. The first intent
				// whose subtype matches sets PDF/A-1b; the second test also requires a document
				// information entry with an expected value before it sets PDF/X-1a.
				for (int i = 0; i < outputIntents.Count; i++)
				{
					PdfDictionary outputIntent = outputIntents[i] as PdfDictionary;
					if (outputIntent == null)
					{
						continue;
					}
					PdfName subtype = outputIntent[PdfNamedAction.b("", 3)] as PdfName;
					if (subtype.Value == PdfNamedAction.b("", 3))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.Value == PdfNamedAction.b("", 3) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 3)))
					{
						PdfString value = DocumentInformation.Dictionary[PdfNamedAction.b("", 3)] as PdfString;
						if (value.Value == PdfNamedAction.b("", 3))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// The XMP check runs when there are no output intents or when an intent claimed
			// PDF/A-1b. If the metadata does not confirm it, the level is reset to None. A PDF/X
			// result skips this check.
			if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.b("", 3);
				string conformanceName = PdfNamedAction.b("", 3);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool flag = false;
				// Only nodes two levels below the xmpmeta element are examined. Each one matches
				// either through its two attributes or through child elements with the same names
				// whose inner text is compared.
				foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
				{
					foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
					{
						XmlAttribute xmlAttribute = xmlNode2.Attributes[partName];
						XmlAttribute xmlAttribute2 = xmlNode2.Attributes[conformanceName];
						if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.b("", 3) && xmlAttribute2.Value == PdfNamedAction.b("", 3))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							flag = true;
							break;
						}
						if (xmlNode2.InnerXml.Contains(PdfNamedAction.b("", 3)) && xmlNode2[partName].InnerText == PdfNamedAction.b("", 3) && xmlNode2[conformanceName].InnerText == PdfNamedAction.b("", 3))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							flag = true;
							break;
						}
					}
					if (flag)
					{
						break;
					}
				}
				if (!flag)
				{
					conformanceLevel = PdfConformanceLevel.None;
				}
			}
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Load normally fills this field already. The trailer is read here only when it did
			// not; if the trailer has no such dictionary, the base class default is used.
			if (documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.Trailer;
				PdfDictionary pdfDictionary = PdfReader.Dereference(trailer[PdfNamedAction.b("", 14)]) as PdfDictionary;
				if (pdfDictionary == null)
				{
					documentInformation = base.DocumentInformation;
				}
				else
				{
					documentInformation = new PdfDocumentInformation(pdfDictionary, Catalog);
				}
			}
			return documentInformation;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncryptedFile;
		}
	}

	/// <summary>
	/// OpenFile's stream is copied into a trimmed memory stream and then disposed. isNew and
	/// fileName are set only after Load succeeds, and SaveToFile later writes back to fileName.
	/// </summary>
	public PdfFileDocument(string fileName)
		: this(OpenFile(fileName), true)
	{
		isNew = true;
		this.fileName = fileName;
	}

	/// <summary>
	/// The password path goes through the stream-and-password constructor. That constructor neither
	/// trims nor copies, so the open file stream itself becomes m_stream. Description keeps the
	/// password.
	/// </summary>
	public PdfFileDocument(string fileName, string password)
		: this(OpenFile(fileName), password)
	{
		isNew = true;
		Description = password;
		this.fileName = fileName;
	}

	/// <summary>
	/// The array is wrapped and then trimmed into a separate memory stream, so the document does
	/// not keep the caller's array as its source.
	/// </summary>
	public PdfFileDocument(byte[] sb)
		: this(CreateStream(sb), true)
	{
		isNew = true;
	}

	public PdfFileDocument(byte[] sb, string password)
		: this(CreateStream(sb), password)
	{
		Description = password;
		isNew = true;
	}

	/// <summary>
	/// The source is copied and trimmed before it may be disposed, so the loaded document never
	/// depends on the original stream.
	/// </summary>
	private PdfFileDocument(Stream stream, bool disposeSource)
	{
		stream2 = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		Stream trimmed = TrimStream(stream);
		if (disposeSource)
		{
			stream.Dispose();
		}
		Load(trimmed);
	}

	/// <summary>
	/// The caller keeps ownership of the stream. isNew stays false, so Dispose leaves the trimmed
	/// copy open.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		stream2 = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		Stream trimmed = TrimStream(stream);
		Load(trimmed);
	}

	/// <summary>
	/// filePassword must be set before Load because InitializeSecurity reads it. The stream is used
	/// as given, without trimming, so it must stay readable and seekable for later signature reads
	/// and saves.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		stream2 = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		filePassword = password;
		Load(stream);
	}

	/// <summary>
	/// The finalizer skips disposal of page render objects but still runs the stream cleanup and
	/// the field clearing in Dispose.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// A read-only file is opened for reading only. Any other file is first opened read/write while
	/// letting others read, and an IOException, such as the file being locked by another process,
	/// falls back to read-only.
	/// </summary>
	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		}
		FileInfo fileInfo = new FileInfo(fileName);
		bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return fileInfo.OpenRead();
		}
		try
		{
			return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return fileInfo.OpenRead();
		}
	}

	private static Stream CreateStream(byte[] sb)
	{
		if (sb == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		return new MemoryStream(sb);
	}

	/// <summary>
	/// The first Save goes to the scratch stream. The second writes into m_stream: either appended
	/// at its end for an incremental update, or from position 0 as a full save.
	/// </summary>
	public void SaveToFile()
	{
		Save(stream2);
		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 0));
		}
		using (PdfWriter writer = new PdfWriter(m_stream))
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.Position = writer.Length;
				SaveToWriter(writer);
			}
			else
			{
				writer.Position = 0L;
				Save(m_stream);
			}
			// Documents loaded from a stream or a byte array have no file name and stop here. Path
			// documents copy all of m_stream back into the existing file.
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Write))
			{
				// The whole stream is read into one buffer, so its length must fit in an int.
				int length = (int)m_stream.Length;
				m_stream.Position = 0L;
				byte[] buffer = new byte[length];
				m_stream.Read(buffer, 0, length);
				fileStream.Write(buffer, 0, length);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing if a form already exists. Otherwise it creates an empty form, stores it in the
	/// catalog as an indirect reference and registers it.
	/// </summary>
	public void CreateFormWidget()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfNamedAction.b("", 3), new PdfReferenceWrapper(form));
			Catalog.Register(form);
		}
	}

	/// <summary>
	/// An empty name throws ArgumentException, a form without fields throws ApplicationException,
	/// and a name with no matching field throws ApplicationException containing the name. Any
	/// failure inside the try, including a bad byte range, is rethrown as ArgumentException.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 11));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 11));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(formWidget, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 11), signatureName));
		}
		PdfDictionary fieldDictionary = signatureField.Dictionary;
		try
		{
			PdfDictionary signatureDictionary;
			// The signature value may be stored as an indirect reference or directly as a
			// dictionary. Both forms are accepted, and a missing dictionary returns false rather
			// than throwing.
			if (fieldDictionary[PdfNamedAction.b("", 11)] is PdfReferenceWrapper)
			{
				signatureDictionary = (fieldDictionary[PdfNamedAction.b("", 11)] as PdfReferenceWrapper).Object as PdfDictionary;
			}
			else
			{
				signatureDictionary = fieldDictionary[PdfNamedAction.b("", 11)] as PdfDictionary;
			}
			if (signatureDictionary == null)
			{
				return false;
			}
			PdfArray byteRange = signatureDictionary[PdfNamedAction.b("", 11)] as PdfArray;
			// A second lookup is tried when the first does not yield an array.
			if (byteRange == null)
			{
				byteRange = signatureDictionary[PdfNamedAction.b("", 11)] as PdfArray;
			}
			byte[] signedData = ReadByteRange(byteRange);
			PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
			PdfDictionary nextDictionary = (nextField != null) ? nextField.Dictionary : null;
			// When the field after this one carries a different name entry, the signature is
			// checked against the bytes covered by that next field's byte range instead of its
			// own.
			if (nextDictionary != null && nextDictionary[PdfNamedAction.b("", 11)] != null && (nextDictionary[PdfNamedAction.b("", 11)] as PdfString).Value != signatureName)
			{
				PdfArray nextByteRange = nextDictionary[PdfNamedAction.b("", 11)] as PdfArray;
				if (nextByteRange == null)
				{
					nextByteRange = nextDictionary[PdfNamedAction.b("", 11)] as PdfArray;
				}
				byte[] nextSignedData = ReadByteRange(nextByteRange);
				return PdfSignatureValidator.Create(signatureDictionary).Verify(nextSignedData);
			}
			return PdfSignatureValidator.Create(signatureDictionary).Verify(signedData);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature field that matches, either by its Signature's name or by a
	/// string entry in its dictionary. Non-signature fields are skipped, and null means no field
	/// matched.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
			{
				return signatureField;
			}
			if (dictionary != null && dictionary[PdfNamedAction.b("", 17)] != null && (dictionary[PdfNamedAction.b("", 17)] as PdfString).Value == signatureName)
			{
				return signatureField;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as any signature field holds an array of dictionaries in which one has
	/// a matching string entry. Failing that, the result depends on whether a catalog dictionary
	/// holds a given key. A form without fields throws.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 16));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 16)))
			{
				continue;
			}
			PdfArray references = PdfReader.Dereference(dictionary[PdfNamedAction.b("", 16)]) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 16)) && (PdfReader.Dereference(reference[PdfNamedAction.b("", 16)]) as PdfString).Value == PdfNamedAction.b("", 16))
				{
					return true;
				}
			}
		}
		PdfDictionary permissions = PdfReader.Dereference(Catalog[PdfNamedAction.b("", 16)]) as PdfDictionary;
		if (permissions == null || !permissions.ContainsKey(PdfNamedAction.b("", 16)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same test as HasSignatures, but removes each matching field from FieldsWidget and
	/// then deletes the key from the catalog dictionary.
	/// </summary>
	internal void RemoveSignatureField()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 7));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 7)))
			{
				continue;
			}
			PdfArray references = PdfReader.Dereference(dictionary[PdfNamedAction.b("", 7)]) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.b("", 7)) && (PdfReader.Dereference(reference[PdfNamedAction.b("", 7)]) as PdfString).Value == PdfNamedAction.b("", 7))
				{
					formWidget.FieldsWidget.Remove(signatureField);
				}
			}
		}
		PdfDictionary permissions = PdfReader.Dereference(Catalog[PdfNamedAction.b("", 7)]) as PdfDictionary;
		if (permissions.ContainsKey(PdfNamedAction.b("", 7)))
		{
			permissions.Remove(PdfNamedAction.b("", 7));
		}
	}

	/// <summary>
	/// For fields [A, B], searching "A" returns B and searching "B" returns B itself, since it is
	/// last. Searching "C" also returns B, because the loop variable keeps the last field cast. The
	/// field after a match comes back null if it is not a signature field.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			bool matches = dictionary != null && dictionary[PdfNamedAction.b("", 16)] != null && (dictionary[PdfNamedAction.b("", 16)] as PdfString).Value == signatureName;
			if (!matches)
			{
				matches = signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			if (i != formWidget.FieldsWidget.Count - 1)
			{
				return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return signatureField;
		}
		return signatureField;
	}

	/// <summary>
	/// Matches fields the same way as FindSignatureField and returns the contents the validator
	/// extracts from the first match. It returns null when nothing matches and wraps any failure in
	/// ArgumentException.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 14));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 14));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			bool matches = dictionary != null && dictionary[PdfNamedAction.b("", 14)] != null && (dictionary[PdfNamedAction.b("", 14)] as PdfString).Value == signatureName;
			if (!matches)
			{
				matches = signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			try
			{
				PdfDictionary signatureDictionary;
				if (dictionary[PdfNamedAction.b("", 14)] is PdfReferenceWrapper)
				{
					signatureDictionary = (dictionary[PdfNamedAction.b("", 14)] as PdfReferenceWrapper).Object as PdfDictionary;
				}
				else
				{
					signatureDictionary = dictionary[PdfNamedAction.b("", 14)] as PdfDictionary;
				}
				return PdfSignatureValidator.Create(signatureDictionary).GetContents();
			}
			catch (Exception)
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 14), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other lookups, this matches only by the dictionary's string entry, never by
	/// Signature.SignatureName. It returns the raw bytes of a string entry in the signature
	/// dictionary.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 4));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 4));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary dictionary = signatureField.Dictionary;
			if (dictionary == null || dictionary[PdfNamedAction.b("", 4)] == null || (dictionary[PdfNamedAction.b("", 4)] as PdfString).Value != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signatureDictionary;
				if (dictionary[PdfNamedAction.b("", 4)] is PdfReferenceWrapper)
				{
					signatureDictionary = (dictionary[PdfNamedAction.b("", 4)] as PdfReferenceWrapper).Object as PdfDictionary;
				}
				else
				{
					signatureDictionary = dictionary[PdfNamedAction.b("", 4)] as PdfDictionary;
				}
				return (signatureDictionary[PdfNamedAction.b("", 4)] as PdfString).Bytes;
			}
			catch (Exception)
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 4), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The byte range holds (start, count) pairs, and a trailing odd element is ignored. For
	/// example, [0, 100, 300, 50] on a 400-byte stream passes validation with a total of 150. The
	/// result is bytes 0 to 99 followed by bytes 300 to 349.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = m_stream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int start = (byteRange[2 * i] as PdfNumber).IntValue;
			int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			// The first pass checks every pair and the running total before anything is allocated.
			// A negative value, a range past the end, or a total above the stream length or
			// int.MaxValue throws InvalidDataException.
			if (start < 0 || count < 0 || (long)start + count > streamLength)
			{
				throw new InvalidDataException();
			}
			total += count;
			if (total > streamLength || total > int.MaxValue)
			{
				throw new InvalidDataException();
			}
		}
		int offset = (int)total;
		byte[] buffer = new byte[offset];
		offset = 0;
		for (int j = 0; j < byteRange.Count / 2; j++)
		{
			ReadAt(buffer, (byteRange[2 * j] as PdfNumber).IntValue, offset, (byteRange[2 * j + 1] as PdfNumber).IntValue);
			offset += (byteRange[2 * j + 1] as PdfNumber).IntValue;
		}
		return buffer;
	}

	/// <summary>
	/// Restores the previous stream position, so reading a signature does not disturb other users
	/// of m_stream. Returns the count actually read.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int index, int count)
	{
		long current = m_stream.Position;
		m_stream.Seek(position, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, index, count);
		m_stream.Seek(current, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection and makes sure the catalog has a names dictionary to hold the
	/// embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.Names.EmbeddedFiles = attachments;
		return attachments;
	}

	/// <summary>
	/// Replaces the cached collection and stores the new empty one in the catalog as an indirect
	/// reference.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmark = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfNamedAction.b("", 16), new PdfReferenceWrapper(bookmark));
		return bookmark;
	}

	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			OnSaving();
			// The incremental path requires all of these: encryption on or off exactly as in the
			// file, an unchanged encryptor for encrypted files, incremental updates enabled, and a
			// header version equal to FileStructure.Version. The original bytes are written first
			// and the new objects appended after them.
			if (Security.Enabled == isEncryptedFile && !(isEncryptedFile && Security.Encryptor.IsChanged()) && FileStructure.IncrementalUpdate && GetFileVersion(false) == FileStructure.Version)
			{
				WriteOriginalContent(writer);
				SaveToWriter(writer);
				return;
			}
			// Otherwise a fresh reader reparses the same source with the same encryption
			// dictionary to write a full copy. The finally block restores the original reader even
			// when writing fails.
			PdfReader crossTable = CrossTable;
			CrossTable = new PdfReader(crossTable.Stream, crossTable.EncryptionDictionary);
			CrossTable.Parse(this);
			try
			{
				SaveToWriter(writer);
			}
			finally
			{
				CrossTable = crossTable;
			}
		}
	}

	internal override void AddFields(PdfDocumentBase doc, PdfPageBase newPage, List<PdfField> fields)
	{
		// A form is created only when there is at least one field to add. Each field is then added
		// to the form against the new page.
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		int i = 0;
		for (int count = fields.Count; i < count; i++)
		{
			Form.Fields.AddField(fields[i], newPage);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> clonedWidgets)
	{
		return Pages.Clone(doc, page, clonedWidgets);
	}

	internal override PdfForm GetForm()
	{
		// Guarantees a form by creating an empty one when Form returned none.
		PdfFormWidget formWidget = Form as PdfFormWidget;
		if (formWidget == null)
		{
			CreateFormWidget();
		}
		return Form;
	}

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
	/// isDisposed makes repeated calls do nothing. Render pages are released only on an explicit
	/// dispose, and m_stream is closed only for path or byte-array documents.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (isDisposed)
		{
			return;
		}
		isDisposed = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase pdfPageBase = Pages[i];
				PdfRenderPage renderPage = pdfPageBase.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		if (isNew && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}
		m_stream = null;
		form = null;
		MPages = null;
		bookmark = null;
	}

	/// <summary>
	/// Sections are cleared before the base close runs, and Dispose follows. InitializeSecurity
	/// uses this on a wrong password before it throws.
	/// </summary>
	public override void Close(bool closeCrossTable)
	{
		m_sections = null;
		base.Close(closeCrossTable);
		Dispose();
	}

	public override object Clone()
	{
		// Shallow copy: the clone shares the source stream, catalog, form and every cached
		// collection with this instance.
		return MemberwiseClone();
	}

	internal void RebuildPageTree()
	{
		// Reuses the existing page labels dictionary or creates one. Either way its number array
		// is replaced, so earlier labels are discarded.
		PdfDictionary pageLabels = Catalog[PdfNamedAction.b("", 10)] as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog[PdfNamedAction.b("", 10)] = pageLabels;
		}
		PdfArray nums = new PdfArray();
		pageLabels[PdfNamedAction.b("", 10)] = nums;
		IPdfPrimitive pagesEntry = Catalog[PdfNamedAction.b("", 10)];
		PdfDictionary pages = CrossTable.GetObject(pagesEntry) as PdfDictionary;
		PdfArray kids = pages[PdfNamedAction.b("", 10)] as PdfArray;
		int pageIndex = 0;
		// For each kid of the root pages node, the start index and then the label are appended,
		// and the index advances by the count of the kid's own array. For example, kids holding 3
		// and 2 entries give [0, label0, 3, label1], and a null queued entry gets a default label.
		for (int i = 0; i < kids.Count; i++)
		{
			PdfPageNumber pageNumber = newPageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			nums.Add(new PdfNumber(pageIndex));
			PdfReferenceWrapper kidReference = kids[i] as PdfReferenceWrapper;
			PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidPages = kid[PdfNamedAction.b("", 10)] as PdfArray;
			pageIndex += kidPages.Count;
			nums.Add(((IPdfWrapper)pageNumber).Element);
		}
	}

	private void Load(Stream stream)
	{
		// The stream must be readable and seekable, because the reader, GetFileVersion and the
		// signature reads all seek within it.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
		}
		m_stream = stream;
		// The order matters: the reader must parse before security is read, security comes before
		// the catalog so encrypted objects can be decrypted, and the catalog comes before document
		// information, which reads Catalog.Metadata.
		SecurityHandler = new PdfSecurityHandler();
		m_sections = new PdfSectionCollection(this);
		PdfReader reader = new PdfReader(stream);
		reader.Parse(this);
		CrossTable = reader;
		isEncryptedFile = InitializeSecurity();
		Catalog = CreateCatalog();
		InitializeDocumentInformation();
		InitializeVersion();
		InitializeTaggedStatus();
	}

	private void InitializeTaggedStatus()
	{
		// Sets TaggedPdf only when the catalog's marking dictionary exists and holds the flag;
		// otherwise the file structure keeps its current value.
		PdfDictionary markInfo = CrossTable.DocumentCatalog[PdfNamedAction.b("", 5)] as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 5)))
		{
			PdfBoolean marked = markInfo[PdfNamedAction.b("", 5)] as PdfBoolean;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	private void InitializeVersion()
	{
		FileStructure.Version = GetFileVersion(true);
	}

	private PdfVersion GetFileVersion(bool updateFileStructure)
	{
		// Returns 1.5 when the first token lacks the expected prefix, when the second token is
		// missing, or when the second token is not in versionKeys.
		PdfVersion result = PdfVersion.Version1_5;
		PdfStreamReader pdfStreamReader = new PdfStreamReader(m_stream);
		pdfStreamReader.Position = 0L;
		string text = pdfStreamReader.ReadToken();
		if (!text.StartsWith(PdfNamedAction.b("", 1)))
		{
			return result;
		}
		text = pdfStreamReader.ReadToken();
		if (text == null)
		{
			return result;
		}
		if (versionKeys == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(PdfNamedAction.b("", 1), 0);
			dictionary.Add(PdfNamedAction.b("", 1), 1);
			dictionary.Add(PdfNamedAction.b("", 1), 2);
			dictionary.Add(PdfNamedAction.b("", 1), 3);
			dictionary.Add(PdfNamedAction.b("", 1), 4);
			dictionary.Add(PdfNamedAction.b("", 1), 5);
			dictionary.Add(PdfNamedAction.b("", 1), 6);
			dictionary.Add(PdfNamedAction.b("", 1), 7);
			versionKeys = dictionary;
		}
		int value;
		if (!versionKeys.TryGetValue(text, out value))
		{
			return result;
		}
		switch (value)
		{
		case 0:
			result = PdfVersion.Version1_0;
			break;
		case 1:
			result = PdfVersion.Version1_1;
			break;
		case 2:
			result = PdfVersion.Version1_2;
			// Index 2 maps to 1.2 and, during loading only, turns incremental updates off, so a
			// later Save writes a full copy.
			if (updateFileStructure)
			{
				FileStructure.IncrementalUpdate = false;
			}
			break;
		case 3:
			result = PdfVersion.Version1_3;
			break;
		case 4:
			result = PdfVersion.Version1_4;
			break;
		case 5:
			result = PdfVersion.Version1_5;
			break;
		case 6:
			result = PdfVersion.Version1_6;
			break;
		case 7:
			result = PdfVersion.Version1_7;
			break;
		}
		return result;
	}

	private CrossReferenceTable CreateCatalog()
	{
		// The parsed catalog is wrapped and re-registered, so references to the original
		// dictionary resolve to the wrapper.
		CrossReferenceTable catalog = new CrossReferenceTable(this, CrossTable.DocumentCatalog);
		PdfObjects.ReregisterReference(CrossTable.DocumentCatalog, catalog);
		CheckModified(catalog);
		return catalog;
	}

	private void CheckModified(PdfDictionary catalog)
	{
		// Each of the two lookups accepts the entry either as an indirect reference or as a direct
		// dictionary, and sets IsModified when either of two keys is present. The second lookup
		// runs only if the first did not already set the flag.
		if (catalog.ContainsKey(PdfNamedAction.b("", 15)))
		{
			if (catalog[PdfNamedAction.b("", 15)] is PdfReferenceWrapper)
			{
				PdfReferenceWrapper wrapper = catalog[PdfNamedAction.b("", 15)] as PdfReferenceWrapper;
				PdfDictionary dictionary = wrapper.Object as PdfDictionary;
				if (dictionary != null && (dictionary.ContainsKey(PdfNamedAction.b("", 15)) || dictionary.ContainsKey(PdfNamedAction.b("", 15))))
				{
					IsModified = true;
				}
			}
			else if (catalog[PdfNamedAction.b("", 15)] is PdfDictionary)
			{
				PdfDictionary dictionary2 = catalog[PdfNamedAction.b("", 15)] as PdfDictionary;
				if (dictionary2.ContainsKey(PdfNamedAction.b("", 15)) || dictionary2.ContainsKey(PdfNamedAction.b("", 15)))
				{
					IsModified = true;
				}
			}
		}
		if (IsModified || !catalog.ContainsKey(PdfNamedAction.b("", 15)))
		{
			return;
		}
		if (catalog[PdfNamedAction.b("", 15)] is PdfReferenceWrapper)
		{
			PdfReferenceWrapper wrapper2 = catalog[PdfNamedAction.b("", 15)] as PdfReferenceWrapper;
			PdfDictionary dictionary3 = wrapper2.Object as PdfDictionary;
			if (dictionary3 != null && (dictionary3.ContainsKey(PdfNamedAction.b("", 15)) || dictionary3.ContainsKey(PdfNamedAction.b("", 15))))
			{
				IsModified = true;
			}
		}
		else if (catalog[PdfNamedAction.b("", 15)] is PdfDictionary)
		{
			PdfDictionary dictionary4 = catalog[PdfNamedAction.b("", 15)] as PdfDictionary;
			if (dictionary4.ContainsKey(PdfNamedAction.b("", 15)) || dictionary4.ContainsKey(PdfNamedAction.b("", 15)))
			{
				IsModified = true;
			}
		}
	}

	private void InitializeDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.Trailer[PdfNamedAction.b("", 4)];
		if (infoEntry != null)
		{
			// A direct value is wrapped in a reference first, so both forms go through the same
			// Dereference call.
			if (infoEntry is PdfReferenceWrapper)
			{
				info = PdfReader.Dereference(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReferenceWrapper wrapper = new PdfReferenceWrapper(infoEntry);
				info = PdfReader.Dereference(wrapper) as PdfDictionary;
			}
		}
		// Only for encrypted files with XMP metadata: each existing information string that
		// differs from a non-empty XMP value is overwritten with that value. The dates are
		// formatted with a fixed format string.
		if (info != null && isEncryptedFile && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;
			if (info.ContainsKey(PdfNamedAction.b("", 4)) && metadata.PDFSchema != null && metadata.PDFSchema.Producer != string.Empty && metadata.PDFSchema.Producer != (info[PdfNamedAction.b("", 4)] as PdfString).Value)
			{
				info[PdfNamedAction.b("", 4)] = new PdfString(metadata.PDFSchema.Producer);
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4)) && metadata.DublinCoreSchema.Creator.Items != null && metadata.DublinCoreSchema.Creator.Items[0] != string.Empty && metadata.DublinCoreSchema.Creator.Items[0] != (info[PdfNamedAction.b("", 4)] as PdfString).Value)
			{
				info[PdfNamedAction.b("", 4)] = new PdfString(metadata.DublinCoreSchema.Creator.Items[0]);
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.Title.DefaultText != string.Empty && metadata.DublinCoreSchema.Title.DefaultText != (info[PdfNamedAction.b("", 4)] as PdfString).Value)
			{
				info[PdfNamedAction.b("", 4)] = new PdfString(metadata.DublinCoreSchema.Title.DefaultText);
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4)) && metadata.BasicSchema != null && metadata.BasicSchema.CreatorTool != string.Empty && metadata.BasicSchema.CreatorTool != (info[PdfNamedAction.b("", 4)] as PdfString).Value)
			{
				info[PdfNamedAction.b("", 4)] = new PdfString(metadata.BasicSchema.CreatorTool);
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4)) && metadata.BasicSchema != null && metadata.BasicSchema.CreateDate.ToString() != string.Empty && metadata.BasicSchema.CreateDate.ToString() != (info[PdfNamedAction.b("", 4)] as PdfString).Value)
			{
				DateTime createDate = metadata.BasicSchema.CreateDate;
				info[PdfNamedAction.b("", 4)] = new PdfString(createDate.ToString(PdfNamedAction.b("", 4)));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 4)) && metadata.BasicSchema != null && metadata.BasicSchema.ModifyDate.ToString() != string.Empty && metadata.BasicSchema.ModifyDate.ToString() != (info[PdfNamedAction.b("", 4)] as PdfString).Value)
			{
				DateTime modifyDate = metadata.BasicSchema.ModifyDate;
				info[PdfNamedAction.b("", 4)] = new PdfString(modifyDate.ToString(PdfNamedAction.b("", 4)));
			}
		}
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			// Re-registering makes references to the raw information dictionary resolve to the
			// wrapper's element.
			PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).Element);
		}
	}

	private bool InitializeSecurity()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.Trailer;
		PdfDictionary encryptDictionary = CrossTable.EncryptionDictionary;
		if (encryptDictionary != null)
		{
			// A missing password is treated as an empty string, so files that open without a user
			// password still load.
			if (filePassword == null)
			{
				filePassword = string.Empty;
			}
			IPdfPrimitive idEntry = trailer[PdfNamedAction.b("", 15)];
			if (idEntry == null)
			{
				throw new PdfDocumentException(PdfNamedAction.b("", 15));
			}
			// The first element of the trailer's ID array takes part in the password check, and a
			// trailer without IDs throws before any check is made.
			PdfArray ids = idEntry as PdfArray;
			PdfString firstId = ids[0] as PdfString;
			encrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 15)))
			{
				encryptor.EncryptMetadata = (encryptDictionary[PdfNamedAction.b("", 15)] as PdfBoolean).Value;
			}
			encryptor.ReadFromDictionary(encryptDictionary);
			// A wrong password closes the document before the exception, so a failed construction
			// does not leave the stream open.
			if (!encryptor.CheckPassword(filePassword, firstId))
			{
				Close(true);
				throw new PdfDocumentException(PdfNamedAction.b("", 15));
			}
			// The encryption dictionary is marked not to be encrypted itself. The encryptor is
			// installed both in Security and in the reader so that later object reads decrypt.
			encryptDictionary.Encrypt = false;
			PdfSecurity pdfSecurity = new PdfSecurity();
			pdfSecurity.Encryptor = encryptor;
			Security = pdfSecurity;
			CrossTable.Encryptor = encryptor;
		}
		return encrypted;
	}

	private PdfDictionary GetAcroForm()
	{
		CrossReferenceTable catalog = Catalog;
		PdfDictionary acroForm = PdfReader.Dereference(catalog[PdfNamedAction.b("", 14)]) as PdfDictionary;
		PdfArray fields = new PdfArray();
		// When the form dictionary is missing or has no field array, the catalog entry is
		// dereferenced again if present; a missing entry yields null.
		if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.b("", 14)))
		{
			fields = acroForm[PdfNamedAction.b("", 14)] as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.b("", 14)) && fields.Count == 0)
		{
			acroForm = PdfReader.Dereference(catalog[PdfNamedAction.b("", 14)]) as PdfDictionary;
		}
		return acroForm;
	}

	private PdfDictionary GetNames()
	{
		CrossReferenceTable catalog = Catalog;
		// Null when the catalog has no names entry, which is how the Attachments getter decides to
		// create a new collection.
		return PdfReader.Dereference(catalog[PdfNamedAction.b("", 0)]) as PdfDictionary;
	}

	private void SaveToWriter(PdfWriter writer)
	{
		writer.Document = this;
		// Labels are rebuilt only when PageNumber was assigned, so a plain save leaves the page
		// labels untouched.
		if (hasNewPageNumbers)
		{
			RebuildPageTree();
		}
		CrossTable.Save(writer);
		SaveInfo = new PdfSaveInfo(writer);
	}

	/// <summary>
	/// Copies the whole source from position 0, so appended objects follow the original bytes
	/// exactly. The length must fit in an int.
	/// </summary>
	private void WriteOriginalContent(PdfWriter writer)
	{
		long length = m_stream.Length;
		byte[] buffer = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Drops trailing zero bytes. For example, 10 bytes ending in 3 zeros give a 7-byte stream. The
	/// new stream is returned with its position at its end.
	/// </summary>
	private Stream TrimStream(Stream source)
	{
		byte[] data = new byte[source.Length];
		source.Position = 0L;
		source.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (last >= 0 && data[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(trimmed, 0, trimmed.Length);
		return memoryStream;
	}
}
