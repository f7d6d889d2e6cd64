/*
 * Wraps a PDF read from a file, byte array or stream and exposes its form, bookmarks, attachments,
 * metadata, conformance level and signatures, building most of them lazily from the catalog on
 * first access. Every constructor ends in Load, which keeps the source stream in fileStream and
 * installs an ObjectReader as CrossTable. It then checks encryption against the supplied password,
 * wraps the catalog, and reads document information, header version and mark info, in that order.
 * Save either appends an incremental update after a copy of the original bytes or rewrites the
 * whole document through a fresh reader. Signature checks read signed byte ranges straight from
 * fileStream, so the stream must stay open until disposal.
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

internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Password checked in CheckEncryption; set only by the stream-and-password constructor before
	/// Load, and replaced by an empty string when the file is encrypted but no password was given.
	/// </summary>
	private string encryptionPassword;
	/// <summary>
	/// Source stream kept after Load; GetVersion, ReadByteRange and CopyOriginalContent reread it,
	/// and Dispose closes it only when fromFile is set.
	/// </summary>
	private Stream fileStream;
	/// <summary>
	/// Result of CheckEncryption; Save compares it with Security.Enabled to decide whether an
	/// incremental save is possible.
	/// </summary>
	private bool isEncrypted;
	private PdfFormWidget form;
	private PdfBookmarkCollection bookmarks;
	/// <summary>
	/// Set by the filename and byte array constructors; only then does Dispose close fileStream, so
	/// a document built directly from a stream leaves fileStream open at disposal.
	/// </summary>
	private bool fromFile;
	private bool isDisposed;
	private PdfDocumentInformation documentInformation;
	/// <summary>
	/// Scratch target that SaveToFile serializes into before writing to fileStream.
	/// </summary>
	private MemoryStream memoryStream = new MemoryStream();
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string password;
	private PdfPageNumber currentPageNumber;
	/// <summary>
	/// Page number entries collected through CurrentPageNumber; BuildPageNumberTree reads them by
	/// position, one per kid of the page tree root.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;
	/// <summary>
	/// Set once any page number is assigned; SaveDocument then rebuilds the page label tree before
	/// the cross table is written.
	/// </summary>
	private bool pageNumbersDirty;
	/// <summary>
	/// Raised by ReadCatalogFlags when a catalog entry holds either of two flag keys, and exposed
	/// through Disposing.
	/// </summary>
	private bool disposing;
	/// <summary>
	/// Set only by the filename constructors; when present, SaveToFile also copies the saved stream
	/// back to this path.
	/// </summary>
	private string filePath;
	/// <summary>
	/// Cached result of ConformanceLevel; None means no level has been assigned or detected yet, so
	/// the getter scans again.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;

	internal bool Disposing
	{
		get
		{
			return disposing;
		}
		set
		{
			disposing = value;
		}
	}

	public override PdfPageNumber CurrentPageNumber
	{
		get
		{
			return currentPageNumber;
		}
		set
		{
			// Each assignment appends to pageNumbers rather than replacing a value, so the order
			// of assignments decides which page-tree kid each entry labels in BuildPageNumberTree.
			if (pageNumbers == null)
				pageNumbers = new PdfPageNumberCollection();
			pageNumbersDirty = true;
			pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Holds the password given to the filename or byte array constructors, assigned after loading;
	/// the check made during Load uses encryptionPassword instead.
	/// </summary>
	internal string Password
	{
		get
		{
			return password;
		}
		set
		{
			password = value;
		}
	}

	/// <summary>
	/// Gets the attachments of the document.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once from the catalog's attachments dictionary and registered with the
			// catalog; when the catalog has none the property returns null and a later call
			// repeats the lookup.
			if (attachments == null)
			{
				PdfDictionaryObject dict = GetAttachmentsDictionary();
				if (dict != null)
				{
					attachments = new PdfAttachmentCollection(dict, CrossTable);
					Catalog.SetAttachments(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Gets or sets the default color space.
	/// </summary>
	/// <value>The color space.</value>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only RGB, CMYK and GrayScale are kept; any other stored value reads back as RGB.
			if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
				return colorSpace;
			else
				return PdfColorSpace.RGB;
		}
		set
		{
			// An unsupported value is stored as RGB rather than rejected.
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
				colorSpace = value;
			else
				colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Gets the information about PDF form
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			// Created once from the catalog's AcroForm dictionary; when none exists the property
			// stays null, and EnsureForm or GetForm are the ways to add one.
			if (form == null)
			{
				PdfDictionaryObject dict = GetFormDictionary();
				if (dict != null)
				{
					form = new PdfFormWidget(dict, CrossTable);
					Catalog.SetForm(form);
					// Unless the shared is_form_flatten flag is set, every page of the document
					// that owns the form's cross table resets its form widgets; pages that are not
					// PdfPageWidget are skipped.
					if (!PdfPageBase.is_form_flatten)
					{
						for (int i = 0; i < (form.CrossTable.Document as LoadedPdfDocument).Pages.Count; i++)
						{
							PdfPageWidget page = (form.CrossTable.Document as LoadedPdfDocument).Pages[i] as PdfPageWidget;
							if (page != null)
								page.ResetFormWidgets();
						}
					}
				}
			}
			return form;
		}
	}

	/// <summary>
	/// Gets bookmarks collection.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// An existing Outlines entry is wrapped and linked to its parent nodes; otherwise
			// CreateBookmarks writes a new empty outline into the catalog, so merely reading this
			// property can modify the document.
			if (Catalog.ContainsKey("Outlines") && bookmarks == null)
			{
				PdfDictionaryObject bookmarkDic = ObjectReader.Dereference(Catalog.Get("Outlines")) as PdfDictionaryObject;
				bookmarks = new PdfBookmarkCollection(bookmarkDic, CrossTable);
				bookmarks.SetParentNode();
			}
			else if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	/// <summary>
	/// Gets or sets conformance level.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A level other than None, whether assigned or found earlier, is returned without
			// rescanning.
			if (conformanceLevel != PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}

			// First pass over output intents: a GTS_PDFA1 condition identifier gives PDF/A-1b, and
			// a second condition identifier combined with a matching version string in the
			// document information gives PDF/X-1a:2001.
			PdfArray outputIntents = Catalog.Get("OutputIntents") as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.Count; i++)
				{
					PdfDictionaryObject subDictionary = outputIntents[i] as PdfDictionaryObject;
					if (subDictionary == null)
						continue;

					PdfNameObject outputConditionIdentifier = subDictionary.Get("OutputConditionIdentifier") as PdfNameObject;
					if (outputConditionIdentifier.Value == "GTS_PDFA1")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}

					if (outputConditionIdentifier.Value == "UNREADABLE_PDFX_CONDITION"
						&& DocumentInformation.Dictionary.ContainsKey("UNREADABLE_PDFX_VERSION_KEY"))
					{
						PdfStringObject versionString = DocumentInformation.Dictionary.Get("UNREADABLE_PDFX_VERSION_KEY") as PdfStringObject;
						if (versionString.Value == "UNREADABLE_PDFX_VERSION")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// When output intents exist and produced anything other than PDF/A-1b, including None,
			// that result is returned without consulting XMP; a PDF/A-1b from the intents is kept
			// only if the XMP pass below also finds the identification schema.
			if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
				return conformanceLevel;

			const string PrefixAttr = "prefix";
			const string SchemaAttr = "schema";
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool isXML = false;
			// Second pass over the grandchildren of the xmpmeta element: a match is found through
			// prefix and schema attributes naming the pdfaid schema, or through child elements
			// called prefix and schema with the expected text, and the first match ends both loops
			// with PDF/A-1b.
			foreach (XmlNode node in xmpmeta.ChildNodes)
			{
				foreach (XmlNode childNode in node.ChildNodes)
				{
					XmlAttribute prefixXmlNode = childNode.Attributes[PrefixAttr];
					XmlAttribute schemaXmlNode = childNode.Attributes[SchemaAttr];
					if (prefixXmlNode != null && schemaXmlNode != null
						&& prefixXmlNode.Value == "pdfaid"
						&& schemaXmlNode.Value == "http://www.aiim.org/pdfa/ns/id/")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						isXML = true;
						break;
					}

					if (childNode.InnerXml.Contains("pdfaid")
						&& childNode[PrefixAttr].InnerText == "UNREADABLE_PREFIX_TEXT"
						&& childNode[SchemaAttr].InnerText == "UNREADABLE_SCHEMA_TEXT")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						isXML = true;
						break;
					}
				}
				if (isXML)
					break;
			}

			if (!isXML)
				conformanceLevel = PdfConformanceLevel.None;
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	/// <summary>
	/// The stream constructor copies the opened file into memory without its trailing zero bytes
	/// and disposes the file stream, so later saves reach the disk only through filePath in
	/// SaveToFile.
	/// </summary>
	public LoadedPdfDocument(string filename)
		: this(CreateFileStream(filename))
	{
		fromFile = true;
		filePath = filename;
	}

	/// <summary>
	/// With a password the opened file is loaded directly without trimming and stays as fileStream;
	/// Password is assigned only after Load has already checked encryptionPassword.
	/// </summary>
	public LoadedPdfDocument(string filename, string password)
		: this(CreateFileStream(filename), password)
	{
		fromFile = true;
		Password = password;
		filePath = filename;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream that the stream constructor then trims; no filePath
	/// is set, so SaveToFile writes only to the in-memory stream.
	/// </summary>
	public LoadedPdfDocument(byte[] data)
		: this(CreateMemoryStream(data))
	{
		fromFile = true;
	}

	/// <summary>
	/// Loaded untrimmed over the caller's array, which fileStream then reads directly.
	/// </summary>
	public LoadedPdfDocument(byte[] data, string password)
		: this(CreateMemoryStream(data), password)
	{
		Password = password;
		fromFile = true;
	}

	/// <summary>
	/// The stream must be seekable for the trim step; its whole content is copied into a new
	/// MemoryStream without trailing zero bytes and the caller's stream is disposed before Load.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(nameof(stream));
		Stream trimmedStream = TrimTrailingZeros(stream);
		Load(trimmedStream);
	}

	/// <summary>
	/// Unlike the single-argument overload, the caller's stream is loaded as is and kept as
	/// fileStream; a null password is rejected, while an empty one is passed on to the encryption
	/// check.
	/// </summary>
	public LoadedPdfDocument(Stream stream, string password)
	{
		if (stream == null)
			throw new ArgumentNullException(nameof(stream));
		if (password == null)
			throw new ArgumentNullException(nameof(password));
		encryptionPassword = password;
		Load(stream);
	}

	/// <summary>
	/// Runs only if Dispose was never called; passing false leaves page render resources alone and
	/// releases only the stream and cached references.
	/// </summary>
	~LoadedPdfDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// A read-only file is opened for reading only; otherwise read-write access that still lets
	/// other readers share the file is tried, falling back to read-only when that open throws an
	/// IOException.
	/// </summary>
	private static Stream CreateFileStream(string filename)
	{
		if (filename == null)
			throw new ArgumentNullException(nameof(filename));
		if (!File.Exists(filename))
			throw new ArgumentException("The file does not exist.", nameof(filename));

		FileInfo fileInfo = new FileInfo(filename);
		bool isReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
			return fileInfo.OpenRead();

		try
		{
			return fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			return fileInfo.OpenRead();
		}
	}

	private static Stream CreateMemoryStream(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(nameof(data));
		return new MemoryStream(data);
	}

	/// <summary>
	/// Serializes into the scratch memoryStream first, then writes into fileStream: an incremental
	/// update appends after the current end, while a full save rewrites fileStream from position
	/// zero. A fileStream that cannot be written, such as one opened from a read-only file, throws
	/// after the first serialization.
	/// </summary>
	public void SaveToFile()
	{
		Save(memoryStream);
		if (!fileStream.CanWrite)
			throw new PdfException("The document stream is not writable.");

		using (PdfWriter writer = new PdfWriter(fileStream))
		{
			if (FileStructure.IncrementalUpdate)
			{
				// Positioning at the writer's length appends the update after the existing bytes,
				// leaving the original content and its offsets untouched.
				writer.Position = writer.Length;
				SaveDocument(writer);
			}
			else
			{
				writer.Position = 0;
				Save(fileStream);
			}

			if (!string.IsNullOrEmpty(filePath))
			{
				using (FileStream output = new FileStream(filePath, FileMode.Open, FileAccess.Write))
				{
					// fileStream is read back from the start in one buffer of its full length and
					// written to the file at filePath.
					int length = (int)fileStream.Length;
					fileStream.Position = 0;
					byte[] data = new byte[length];
					fileStream.Read(data, 0, length);
					output.Write(data, 0, length);
					output.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Adds an empty form and an AcroForm reference to the catalog only when no form object is
	/// cached; it does not look for an AcroForm already in the file, which is why AddFields and
	/// GetForm read Form first.
	/// </summary>
	public void EnsureForm()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.SetValue("AcroForm", new PdfReferenceHolder(form));
			Catalog.SetForm(form);
		}
	}

	/// <summary>
	/// Finds the named signature field, reads the bytes that its signature dictionary's ByteRange
	/// covers from fileStream, and verifies them with SignatureHelper. When the field after it has
	/// a different name, the range from that next field's dictionary is verified instead. For
	/// fields A then B with A requested, B supplies the range; for the last field
	/// FindNextSignatureField returns the field itself, its name matches, and its own range is
	/// used. Any failure inside the try becomes an ArgumentException naming the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("The signature name is not valid.");

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		// A form without fields is rejected before any search.
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException("The document has no form fields.");

		PdfSignatureFieldWidget signField = FindSignatureField(formWidget, signatureName);
		if (signField == null)
			throw new ApplicationException(string.Format("The signature field {0} was not found.", signatureName));

		PdfDictionaryObject fieldDictionary = signField.Dictionary;
		try
		{
			PdfDictionaryObject signatureDictionary;
			// The V entry may be an indirect reference or an inline dictionary; both forms are
			// resolved to the signature dictionary.
			if (fieldDictionary.Get("V") is PdfReferenceHolder)
				signatureDictionary = (fieldDictionary.Get("V") as PdfReferenceHolder).Object as PdfDictionaryObject;
			else
				signatureDictionary = fieldDictionary.Get("V") as PdfDictionaryObject;

			PdfArray byteRange = signatureDictionary.Get("ByteRange") as PdfArray;
			// When ByteRange is absent, a second key is tried.
			if (byteRange == null)
				byteRange = signatureDictionary.Get("UNREADABLE_RANGE_KEY") as PdfArray;

			byte[] signedData = ReadByteRange(byteRange);
			PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
			PdfDictionaryObject nextDictionary = nextField.Dictionary;
			if (nextDictionary != null && nextDictionary.Get("T") != null
				&& (nextDictionary.Get("T") as PdfStringObject).Value != signatureName)
			{
				byteRange = nextDictionary.Get("UNREADABLE_NEXT_RANGE_KEY") as PdfArray;
				if (byteRange == null)
					byteRange = nextDictionary.Get("UNREADABLE_NEXT_RANGE_FALLBACK_KEY") as PdfArray;

				byte[] nextData = ReadByteRange(byteRange);
				return SignatureHelper.Create(signatureDictionary).Verify(nextData);
			}
			return SignatureHelper.Create(signatureDictionary).Verify(signedData);
		}
		catch
		{
			throw new ArgumentException(string.Format("The signature {0} cannot be verified.", signatureName));
		}
	}

	/// <summary>
	/// Linear search by the T string of each signature field; the first match wins when names
	/// repeat, and null means no signature field carries the name.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signField == null)
				continue;

			PdfDictionaryObject dict = signField.Dictionary;
			if (dict != null && dict.Get("T") != null && (dict.Get("T") as PdfStringObject).Value == signatureName)
				return signField;
		}
		return null;
	}

	/// <summary>
	/// Returns the entry right after the first match, cast to a signature field and so null if it
	/// is another field type, or the match itself when it is the last entry. If no name matches,
	/// the result is the final entry's cast, which is null unless that entry is a signature field.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget signField = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			signField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signField == null)
				continue;

			PdfDictionaryObject dict = signField.Dictionary;
			if (dict != null && dict.Get("T") != null && (dict.Get("T") as PdfStringObject).Value == signatureName)
			{
				if (i != formWidget.FieldsWidget.Count - 1)
					return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				return signField;
			}
		}
		return signField;
	}

	/// <summary>
	/// Returns the signature as decoded by SignatureHelper for the first signature field named
	/// signatureName, or null when none matches; any read failure becomes an ArgumentException.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("The signature name is not valid.");

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException("The document has no form fields.");

		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signField == null)
				continue;

			PdfDictionaryObject fieldDictionary = signField.Dictionary;
			if (fieldDictionary == null || fieldDictionary.Get("T") == null
				|| (fieldDictionary.Get("T") as PdfStringObject).Value != signatureName)
				continue;

			try
			{
				PdfDictionaryObject signatureDictionary;
				if (fieldDictionary.Get("V") is PdfReferenceHolder)
					signatureDictionary = (fieldDictionary.Get("V") as PdfReferenceHolder).Object as PdfDictionaryObject;
				else
					signatureDictionary = fieldDictionary.Get("V") as PdfDictionaryObject;

				return SignatureHelper.Create(signatureDictionary).GetSignature();
			}
			catch
			{
				throw new ArgumentException(string.Format("The signature {0} cannot be read.", signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Same search as GetSignatureBytes, but returns the bytes of the Contents string in the
	/// signature dictionary without going through SignatureHelper.
	/// </summary>
	internal byte[] GetRawSignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("The signature name is not valid.");

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
			throw new ApplicationException("The document has no form fields.");

		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signField = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signField == null)
				continue;

			PdfDictionaryObject fieldDictionary = signField.Dictionary;
			if (fieldDictionary == null || fieldDictionary.Get("T") == null
				|| (fieldDictionary.Get("T") as PdfStringObject).Value != signatureName)
				continue;

			try
			{
				PdfDictionaryObject signatureDictionary;
				if (fieldDictionary.Get("V") is PdfReferenceHolder)
					signatureDictionary = (fieldDictionary.Get("V") as PdfReferenceHolder).Object as PdfDictionaryObject;
				else
					signatureDictionary = fieldDictionary.Get("V") as PdfDictionaryObject;

				return (signatureDictionary.Get("Contents") as PdfStringObject).Bytes;
			}
			catch
			{
				throw new ArgumentException(string.Format("The signature {0} cannot be read.", signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array is read as start and length pairs, and an odd trailing element is ignored. Every
	/// pair is validated against the stream length before any allocation, and the summed length
	/// must fit both the stream and an int. For 0 100 200 50 the buffer holds 150 bytes: the first
	/// pair fills offsets 0 to 99 and the second is placed at offset 100.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = fileStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int start = (byteRange[2 * i] as PdfNumber).IntValue;
			int count = (byteRange[2 * i + 1] as PdfNumber).IntValue;
			if (start < 0 || count < 0 || (long)start + count > streamLength)
				throw new PdfException("The signature byte range is not valid.");
			total += count;
		}

		if (total > streamLength || total > int.MaxValue)
			throw new PdfException("The signature byte range is not valid.");

		int length = (int)total;
		byte[] data = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			ReadAt(data, (byteRange[2 * i] as PdfNumber).IntValue, offset, (byteRange[2 * i + 1] as PdfNumber).IntValue);
			offset = (byteRange[2 * i + 1] as PdfNumber).IntValue;
		}
		return data;
	}

	/// <summary>
	/// Seeks to the absolute position, reads, and restores the previous position so the stream's
	/// current position is unchanged for other readers; it returns the count delivered by that
	/// single Read call.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long currentPosition = fileStream.Position;
		fileStream.Seek(position, SeekOrigin.Begin);
		int read = fileStream.Read(buffer, offset, count);
		fileStream.Seek(currentPosition, SeekOrigin.Begin);
		return read;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection with an empty one and registers it as the embedded files
		// of the catalog's Names dictionary, which is created if missing.
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNamesIfNotExists();
		Catalog.Names.SetEmbeddedFiles(attachments);
		return attachments;
	}

	/// <summary>
	/// Adds the bookmarks to the document.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		// Overwrites any existing Outlines entry in the catalog with a reference to the new empty
		// collection.
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetValue("Outlines", new PdfReferenceHolder(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// Saves PDF document into the stream.
	/// </summary>
	/// <param name="stream">Output stream.</param>
	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			BeginSave();
			// An incremental save is used only when encryption is enabled exactly when the source
			// was encrypted, an encrypted source keeps unchanged encryptor settings, incremental
			// update is requested, and the header version still equals FileStructure.Version; then
			// the original bytes are copied and only the update is appended.
			if (Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.IsChanged())
				&& FileStructure.IncrementalUpdate
				&& GetVersion(false) == FileStructure.Version)
			{
				CopyOriginalContent(writer);
				SaveDocument(writer);
			}
			else
			{
				// Otherwise the whole document is written through a fresh reader over the same
				// source and encryption dictionary, and the finally block restores the original
				// reader even when writing throws, so the loaded document stays usable.
				ObjectReader originalCrossTable = CrossTable;
				SetCrossTable(new ObjectReader(originalCrossTable.SourceStream, originalCrossTable.EncryptionDictionary));
				CrossTable.Document = this;
				try
				{
					SaveDocument(writer);
				}
				finally
				{
					SetCrossTable(originalCrossTable);
				}
			}
		}
	}

	internal override void AddFields(PdfDocumentBase pdfDocument, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there are fields to add and none exists; each field is then
		// added in list order with the target page.
		if (fields.Count > 0 && Form == null)
			EnsureForm();

		for (int i = 0, count = fields.Count; i < count; ++i )
		{
			PdfField field = fields[i];
			Form.Fields.Add(field, page);
		}
	}

	/// <summary>
	/// Clones specified page from source document to the current document.
	/// </summary>
	/// <param name="docSource">Source document.</param>
	/// <param name="pageSource">Source page.</param>
	/// <param name="tags"></param>
	/// <returns>Copied page.</returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase docSource, PdfPageBase pageSource, List<PdfArray> tags)
	{
		PdfPageBase clonedPage = Pages.ClonePage(docSource, pageSource, tags);
		return clonedPage;
	}

	/// <summary>
	/// Gets document information.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Built lazily from the trailer's Info dictionary when Load did not already set it;
			// without an Info dictionary the base class supplies the information object.
			if (documentInformation == null)
			{
				PdfDictionaryObject trailer = CrossTable.Trailer;
				PdfDictionaryObject dict = ObjectReader.Dereference(trailer.Get("Info")) as PdfDictionaryObject;
				if (dict != null)
					documentInformation = new PdfDocumentInformation(dict, Catalog);
				else
					documentInformation = base.DocumentInformation;
			}

			return documentInformation;
		}
	}

	/// <summary>
	/// Gets form information.
	/// </summary>
	internal override PdfForm GetForm()
	{
		// Unlike Form, this always returns a form, creating an empty one when the file has none.
		if ((Form as PdfFormWidget) == null)
			EnsureForm();
		return Form;
	}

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
	/// Guarded by isDisposed, so repeated calls and the finalizer do nothing after the first run.
	/// Page render resources are disposed only on an explicit Dispose with pages present, and
	/// fileStream is closed only for documents built from a filename or byte array; cached
	/// references are cleared in every case.
	/// </summary>
	private void Dispose(bool releaseManaged)
	{
		if (isDisposed)
			return;

		isDisposed = true;
		if (releaseManaged && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				if (page.RenderPage != null)
					page.RenderPage.Dispose();
			}
		}

		if (fromFile && fileStream != null)
		{
			fileStream.Close();
			fileStream.Dispose();
		}

		fileStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Closes document object.
	/// </summary>
	/// <param name="completely">Specifies whether completely dispose document.</param>
	public override void Close(bool completely)
	{
		// Clears the section collection before the base close and then disposes the document;
		// CheckEncryption calls this with true before reporting a wrong password.
		m_sections = null;
		base.Close(completely);
		Dispose();
	}

	public override object Clone()
	{
		// A shallow copy: the clone shares fileStream, the catalog, the cross table and every
		// cached collection with this instance, so disposing one can close the stream the other
		// still uses.
		return this.MemberwiseClone();
	}

	internal void BuildPageNumberTree()
	{
		// Rebuilds the page label number tree from scratch, creating the label dictionary in the
		// catalog when missing and replacing its number array. For each kid of the page tree root
		// it adds the starting page index, then the label at the same position in pageNumbers or a
		// default label when that slot is null, and advances the index by the count of that kid's
		// own kids array. With two kids holding 3 and 4 entries the array becomes 0, label, 3,
		// label.
		PdfDictionaryObject pageLabels = Catalog.Get("UNREADABLE_PAGE_LABELS_KEY") as PdfDictionaryObject;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionaryObject();
			Catalog.SetProperty("UNREADABLE_PAGE_LABELS_KEY", pageLabels);
		}

		PdfArray numbers = new PdfArray();
		pageLabels.SetProperty("UNREADABLE_NUMBERS_KEY", numbers);
		IPdfPrimitive pagesReference = Catalog.Get("UNREADABLE_PAGES_KEY");
		PdfDictionaryObject pagesDictionary = CrossTable.GetObject(pagesReference) as PdfDictionaryObject;
		PdfArray kids = pagesDictionary.Get("UNREADABLE_KIDS_KEY") as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.Count; i++)
		{
			PdfPageNumber pageNumber = pageNumbers[i];
			if (pageNumber == null)
				pageNumber = new PdfPageNumber();

			numbers.Add(new PdfNumber(pageIndex));
			PdfReferenceHolder kidReference = kids[i] as PdfReferenceHolder;
			PdfDictionaryObject kid = CrossTable.GetObject(kidReference) as PdfDictionaryObject;
			PdfArray kidPages = kid.Get("UNREADABLE_KIDS_KEY") as PdfArray;
			pageIndex += kidPages.Count;
			numbers.Add(((IPdfWrapper)pageNumber).Element);
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}

	private void Load(Stream stream)
	{
		// Later steps reposition fileStream, so the stream must be both readable and seekable. The
		// cross table must be installed before CheckEncryption, and encryption is resolved before
		// the catalog and information dictionaries are read; ReadDocumentInformation also needs
		// the catalog for its metadata.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException("The stream must be readable and seekable.", nameof(stream));

		fileStream = stream;
		PdfMainObjectCollection objects = new PdfMainObjectCollection();
		SetMainObjectCollection(objects);
		m_sections = new PdfSectionCollection(this);
		ObjectReader reader = new ObjectReader(stream);
		reader.Document = this;
		SetCrossTable(reader);
		isEncrypted = CheckEncryption();
		SetCatalog(ReadCatalog());
		ReadDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		// Copies the boolean from the catalog's mark info dictionary into FileStructure.TaggedPdf;
		// when the dictionary or the key is absent the setting is left as it was.
		PdfDictionaryObject markInfo = CrossTable.CatalogDictionary.Get("UNREADABLE_MARK_INFO_KEY") as PdfDictionaryObject;
		if (markInfo != null && markInfo.ContainsKey("UNREADABLE_MARKED_KEY"))
		{
			PdfBooleanObject marked = markInfo.Get("UNREADABLE_MARKED_KEY") as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	private void ReadVersion()
	{
		FileStructure.Version = GetVersion(true);
	}

	/// <summary>
	/// Reads the first two tokens of the file: when the first has the header prefix, the second
	/// selects the version, and an unknown token or missing header leaves the 1.5 default. With
	/// updateStructure a 1.2 header also turns incremental update off; Save passes false so its
	/// version comparison leaves the file structure settings unchanged.
	/// </summary>
	private PdfVersion GetVersion(bool updateStructure)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfTokenReader reader = new PdfTokenReader(fileStream);
		reader.SetPosition(0);
		string token = reader.ReadToken();
		if (token.StartsWith("UNREADABLE_HEADER_PREFIX"))
		{
			token = reader.ReadToken();
			if (token != null)
			{
				switch (token)
				{
					case "UNREADABLE_VERSION_1_0":
						version = PdfVersion.Version1_0;
						break;
					case "UNREADABLE_VERSION_1_1":
						version = PdfVersion.Version1_1;
						break;
					case "UNREADABLE_VERSION_1_2":
						version = PdfVersion.Version1_2;
						if (updateStructure)
							FileStructure.IncrementalUpdate = false;
						break;
					case "UNREADABLE_VERSION_1_3":
						version = PdfVersion.Version1_3;
						break;
					case "UNREADABLE_VERSION_1_4":
						version = PdfVersion.Version1_4;
						break;
					case "UNREADABLE_VERSION_1_5":
						version = PdfVersion.Version1_5;
						break;
					case "UNREADABLE_VERSION_1_6":
						version = PdfVersion.Version1_6;
						break;
					case "UNREADABLE_VERSION_1_7":
						version = PdfVersion.Version1_7;
						break;
				}
			}
		}
		return version;
	}

	private DocumentCatalog ReadCatalog()
	{
		// Wraps the catalog dictionary, passes both the dictionary and the wrapper to
		// PdfObjects.ReregisterReference, and then checks the catalog flags.
		DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.CatalogDictionary);
		PdfObjects.ReregisterReference(CrossTable.CatalogDictionary, catalog);
		ReadCatalogFlags(catalog);
		return catalog;
	}

	private void ReadCatalogFlags(PdfDictionaryObject catalog)
	{
		// The entry may be an indirect reference or an inline dictionary; in either form, having
		// either of the two flag keys sets Disposing, and a missing entry leaves it unchanged.
		if (!catalog.ContainsKey("UNREADABLE_CATALOG_ENTRY_KEY"))
			return;

		if (catalog.Get("UNREADABLE_CATALOG_ENTRY_KEY") is PdfReferenceHolder)
		{
			PdfReferenceHolder holder = catalog.Get("UNREADABLE_CATALOG_ENTRY_KEY") as PdfReferenceHolder;
			PdfDictionaryObject entry = holder.Object as PdfDictionaryObject;
			if (entry != null && (entry.ContainsKey("UNREADABLE_FIRST_FLAG_KEY") || entry.ContainsKey("UNREADABLE_SECOND_FLAG_KEY")))
				Disposing = true;
		}
		else if (catalog.Get("UNREADABLE_CATALOG_ENTRY_KEY") is PdfDictionaryObject)
		{
			PdfDictionaryObject entry = catalog.Get("UNREADABLE_CATALOG_ENTRY_KEY") as PdfDictionaryObject;
			if (entry.ContainsKey("UNREADABLE_FIRST_FLAG_KEY") || entry.ContainsKey("UNREADABLE_SECOND_FLAG_KEY"))
				Disposing = true;
		}
	}

	private void ReadDocumentInformation()
	{
		// Resolves the trailer's Info entry, wrapping a direct value in a reference holder before
		// dereferencing it.
		PdfDictionaryObject info = null;
		IPdfPrimitive infoReference = CrossTable.Trailer.Get("Info");
		if (infoReference != null)
		{
			if (infoReference is PdfReferenceHolder)
				info = ObjectReader.Dereference(infoReference) as PdfDictionaryObject;
			else
				info = ObjectReader.Dereference(new PdfReferenceHolder(infoReference)) as PdfDictionaryObject;
		}

		// For encrypted documents with XMP metadata, each existing Info entry is overwritten with
		// the matching XMP value when that value is not empty and differs; Info keys that are
		// absent are never added. Dates are compared in the default DateTime string form but
		// written with a fixed format string.
		if (info != null && isEncrypted && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;

			if (info.ContainsKey("UNREADABLE_PRODUCER_KEY")
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.Producer != string.Empty
				&& metadata.PDFSchema.Producer != (info.Get("UNREADABLE_PRODUCER_KEY") as PdfStringObject).Value)
			{
				info.SetProperty("UNREADABLE_PRODUCER_KEY", new PdfStringObject(metadata.PDFSchema.Producer));
			}

			if (info.ContainsKey("UNREADABLE_TITLE_KEY")
				&& metadata.DublinCoreSchema.Title.Values != null
				&& metadata.DublinCoreSchema.Title.Values[0] != string.Empty
				&& metadata.DublinCoreSchema.Title.Values[0] != (info.Get("UNREADABLE_TITLE_KEY") as PdfStringObject).Value)
			{
				info.SetProperty("UNREADABLE_TITLE_KEY", new PdfStringObject(metadata.DublinCoreSchema.Title.Values[0]));
			}

			if (info.ContainsKey("UNREADABLE_AUTHOR_KEY")
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.Creator.Text != string.Empty
				&& metadata.DublinCoreSchema.Creator.Text != (info.Get("UNREADABLE_AUTHOR_KEY") as PdfStringObject).Value)
			{
				info.SetProperty("UNREADABLE_AUTHOR_KEY", new PdfStringObject(metadata.DublinCoreSchema.Creator.Text));
			}

			if (info.ContainsKey("UNREADABLE_CREATOR_KEY")
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.CreatorTool != string.Empty
				&& metadata.BasicSchema.CreatorTool != (info.Get("UNREADABLE_CREATOR_KEY") as PdfStringObject).Value)
			{
				info.SetProperty("UNREADABLE_CREATOR_KEY", new PdfStringObject(metadata.BasicSchema.CreatorTool));
			}

			if (info.ContainsKey("UNREADABLE_CREATION_DATE_KEY") && metadata.BasicSchema != null)
			{
				DateTime createDate = metadata.BasicSchema.CreateDate;
				if (createDate.ToString() != string.Empty
					&& createDate.ToString() != (info.Get("UNREADABLE_CREATION_DATE_KEY") as PdfStringObject).Value)
				{
					info.SetProperty("UNREADABLE_CREATION_DATE_KEY", new PdfStringObject(createDate.ToString("UNREADABLE_DATE_FORMAT")));
				}
			}

			if (info.ContainsKey("UNREADABLE_MODIFY_DATE_KEY") && metadata.BasicSchema != null)
			{
				DateTime modifyDate = metadata.BasicSchema.ModifyDate;
				if (modifyDate.ToString() != string.Empty
					&& modifyDate.ToString() != (info.Get("UNREADABLE_MODIFY_DATE_KEY") as PdfStringObject).Value)
				{
					info.SetProperty("UNREADABLE_MODIFY_DATE_KEY", new PdfStringObject(modifyDate.ToString("UNREADABLE_DATE_FORMAT")));
				}
			}
		}

		// The wrapper becomes the cached documentInformation, and its element is registered in
		// place of the raw Info dictionary.
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReregisterReference(info, ((IPdfWrapper)documentInformation).Element);
		}
	}

	/// <summary>
	/// Returns false at once for an unencrypted file. Otherwise the first string of the trailer's
	/// identifier array and the settings read from the encryption dictionary drive the password
	/// check; a wrong password closes the document and throws. On success the encryption dictionary
	/// itself is marked unencrypted, and the same encryptor is installed both as the document's
	/// security and on the cross table.
	/// </summary>
	private bool CheckEncryption()
	{
		bool encrypted = false;
		PdfDictionaryObject trailer = CrossTable.Trailer;
		PdfDictionaryObject encryptionDictionary = CrossTable.EncryptionDictionary;
		if (encryptionDictionary == null)
			return encrypted;

		if (encryptionPassword == null)
			encryptionPassword = string.Empty;

		IPdfPrimitive identifiers = trailer.Get("UNREADABLE_ID_KEY");
		if (identifiers == null)
			throw new PdfDocumentException("The document has no file identifier.");

		PdfArray identifierArray = identifiers as PdfArray;
		PdfStringObject identifier = identifierArray[0] as PdfStringObject;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptionDictionary.ContainsKey("UNREADABLE_ENCRYPT_METADATA_KEY"))
			encryptor.SetEncryptMetadata((encryptionDictionary.Get("UNREADABLE_ENCRYPT_METADATA_KEY") as PdfBooleanObject).Value);

		encryptor.ReadFromDictionary(encryptionDictionary);
		if (!encryptor.CheckPassword(encryptionPassword, identifier))
		{
			Close(true);
			throw new PdfDocumentException("The password is not valid.");
		}

		encryptionDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	private PdfDictionaryObject GetFormDictionary()
	{
		DocumentCatalog catalog = Catalog;
		return ObjectReader.Dereference(catalog.Get("AcroForm")) as PdfDictionaryObject;
	}

	/// <summary>
	/// Like GetFormDictionary, this resolves a catalog entry that may be indirect and returns null
	/// when the resolved value is not a dictionary.
	/// </summary>
	private PdfDictionaryObject GetAttachmentsDictionary()
	{
		DocumentCatalog catalog = Catalog;
		return ObjectReader.Dereference(catalog.Get("UNREADABLE_ATTACHMENTS_KEY")) as PdfDictionaryObject;
	}

	/// <summary>
	/// Binds the writer to this document, rebuilds page labels only after a page number was
	/// assigned, lets the cross table write the objects, and then installs a writer context for
	/// this writer.
	/// </summary>
	private void SaveDocument(PdfWriter writer)
	{
		writer.Document = this;
		if (pageNumbersDirty)
			BuildPageNumberTree();

		CrossTable.Save(writer);
		PdfWriterContext context = new PdfWriterContext(writer);
		SetWriterContext(context);
	}

	/// <summary>
	/// Writes the complete source bytes from position zero, so an incremental save starts with an
	/// unchanged copy of the original file.
	/// </summary>
	private void CopyOriginalContent(PdfWriter writer)
	{
		long length = fileStream.Length;
		byte[] buffer = new byte[length];
		fileStream.Position = 0;
		fileStream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Reads the whole stream, drops zero bytes from its end and returns a new MemoryStream holding
	/// the rest, positioned at its end; the input stream is disposed. For data ending in 0x0A 0x00
	/// 0x00, the two zeros are removed and 0x0A becomes the last byte.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while (data[last] == 0)
			last--;

		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		stream.Dispose();
		return result;
	}
}
