/*
 * Loads an existing PDF from a file path, byte array or stream into a private in-memory copy,
 * parses its cross-reference data, checks any encryption against a password, and builds the
 * catalog, document information and version from it. Every constructor ends in Reset, which must
 * run before any other member because the lazy Form, GetBookmarks, Attachments and
 * DocumentInformation members all read Catalog and CrossTable. The copy held in workingStream is
 * shared by version detection, signature byte-range reading and incremental saving. Save either
 * appends new objects after the original bytes or, when security or version changed, rewrites
 * everything through a temporary fresh cross table.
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
	#region Field
	/// <summary>
	/// Password given to CheckEncryption during Reset; the password constructors must store it
	/// before Reset runs, and a null value becomes an empty string there.
	/// </summary>
	private string currentPassword;
	/// <summary>
	/// Trimmed in-memory copy produced by StreamClone and installed by Reset; positions in it are
	/// the offsets used by signature byte ranges and by WriteOriginalContent.
	/// </summary>
	private Stream workingStream;
	/// <summary>
	/// Result of CheckEncryption at load time; Save and SaveToFile compare it with Security.Enabled
	/// to decide whether an incremental save is still possible.
	/// </summary>
	private bool wasEncrypted;
	private PdfFormWidget formWidget;
	/// <summary>
	/// Ensures CollectTerminalFields runs at most once, even when it finds no fields and Form keeps
	/// returning null.
	/// </summary>
	private bool fieldsCollected;
	private PdfBookmarkCollection bookmarks;
	/// <summary>
	/// Dispose closes workingStream only when this is true; it is set by the path, byte-array and
	/// single-argument public stream constructors.
	/// </summary>
	private bool closeWorkingStream;
	/// <summary>
	/// Makes Dispose(bool) do its work only on the first call, whether that comes from Dispose,
	/// Close or the finalizer.
	/// </summary>
	private bool disposed;
	private PdfDocumentInformation docInfo;
	/// <summary>
	/// Target of the full-rewrite branch of SaveToFile; allocated by every stream constructor
	/// before Reset.
	/// </summary>
	private MemoryStream saveStream;
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string fileName;
	private PdfPageNumber pageNumber;
	private PdfPageNumberCollection pageNumbers;
	/// <summary>
	/// Set by AddPageNumber; WriteDocument rebuilds the page label entries through BuildXrefTable
	/// only when it is true.
	/// </summary>
	private bool hasPageNumbers;
	/// <summary>
	/// Raised by CheckDocumentChanges while the catalog is created in Reset.
	/// </summary>
	private bool dirty;
	private string m_defaultFileName;
	/// <summary>
	/// Cached result of GetConformanceLevel; None means it has not been determined yet and triggers
	/// a fresh scan.
	/// </summary>
	private PdfConformanceLevel conformance;
	private bool incrementalSaved;
	/// <summary>
	/// When true, Form creates and links a new empty form if the catalog has no form dictionary.
	/// </summary>
	private bool fileBacked;
	private PdfFormSetup formSetup;
	#endregion

	#region Property
	internal bool IsDirty()
	{
		return dirty;
	}

	internal void SetDirty(bool value)
	{
		dirty = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return pageNumber;
	}

	/// <summary>
	/// Entries are consumed by position in BuildXrefTable, one per child of the page tree root, so
	/// they must be added in that order.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber value)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		hasPageNumbers = true;
		pageNumbers.Add(value);
	}

	internal string GetFileName()
	{
		return fileName;
	}

	internal void SetFileName(string value)
	{
		fileName = value;
	}

	/// <summary>
	/// Built once: an existing dictionary under labelAttachmentsKey is wrapped and registered with
	/// the catalog; otherwise CreateAttachments makes an empty collection and adds it to the
	/// catalog names.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary attachList = GetNamesDictionary();
				if (attachList != null)
				{
					attachments = new PdfAttachmentCollection(attachList, CrossTable);
					if (attachments != null)
					{
						Catalog.Register(attachments);
					}
				}
				else
				{
					this.CreateAttachments();
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only GrayScale and CMYK are kept as set; any other stored value is reported as RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if(colorSpace==PdfColorSpace.GrayScale || colorSpace==PdfColorSpace.CMYK)
		   return colorSpace;
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Any value other than GrayScale or CMYK is stored as RGB, so GetColorSpace never returns it
	/// back.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		if(value==PdfColorSpace.GrayScale || value==PdfColorSpace.CMYK)
		{
			colorSpace=value;
			return;
		}
		colorSpace=PdfColorSpace.RGB;
	}

	public bool IsFileBacked()
	{
		return fileBacked;
	}

	public void SetFileBacked(bool value)
	{
		fileBacked = value;
	}

	/// <summary>
	/// Resolved once, in this order: an existing form dictionary is wrapped and registered;
	/// otherwise a file-backed document gets a new empty form linked under labelAcroFormKey;
	/// otherwise fields are gathered from page annotations. The result can still be null when none
	/// of these produce a form.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (formWidget == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					formWidget = new PdfFormWidget(formDictionary, CrossTable);
					if (formWidget != null)
					{
						Catalog.Register(formWidget);
						// When pages have not been loaded yet, each widget page is asked to load
						// its widget annotations so they can bind to the form just created.
						if (!PdfPageBase.isLoaded)
						{
							// The page list is reached through the widget's cross table document
							// rather than through this instance.
							PdfFileDocument document = formWidget.CrossTable.Document as PdfFileDocument;
							for (int i = 0; i < document.Pages.Count; i++)
							{
								if (document.Pages[i] is PdfPageWidget)
								{
									(document.Pages[i] as PdfPageWidget).LoadWidgetAnnotations();
								}
							}
						}
					}
				}
				else if (IsFileBacked())
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.SetItem(labelAcroFormKey, new PdfReferenceHolder(formWidget));
					Catalog.Register(formWidget);
				}
				// Reached with a null form only when there is no form dictionary and the document
				// is not file backed.
				if (formWidget == null && !fieldsCollected)
				{
					fieldsCollected = true;
					CollectTerminalFields();
				}
			}
			return formWidget;
		}
	}

	/// <summary>
	/// An existing outline dictionary is parsed once; without one, CreateBookmarks adds an empty
	/// outline to the catalog, so this never returns null.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (bookmarks == null)
		{
			if (Catalog.ContainsKey(labelOutlinesKey))
			{
				PdfDictionary outlineDictionary = PdfCrossTable.Dereference(Catalog.GetItem(labelOutlinesKey)) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlineDictionary, CrossTable);
				bookmarks.ParseBookMarks();
			}
			else
			{
				bookmarks = this.CreateBookmarks();
			}
		}
		return bookmarks;
	}

	internal PdfFormSetup GetFormSetup()
	{
		if (formSetup == null)
		{
			formSetup = new PdfFormSetup(this);
		}
		return formSetup;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformance = value;
	}

	/// <summary>
	/// A cached level other than None is returned directly; otherwise output intents are checked
	/// first and XMP metadata second.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (conformance != PdfConformanceLevel.None)
		{
			return conformance;
		}
		PdfArray outputIntents = Catalog.GetItem(outputIntentsKey) as PdfArray;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.Count; i++)
			{
				PdfDictionary intent = outputIntents[i] as PdfDictionary;
				if (intent == null)
				{
					continue;
				}
				PdfName subtype = intent.GetItem(outputIntentSubtypeKey) as PdfName;
				// A PDF/A output intent subtype gives Pdf_A1B; the PDF/X subtype also needs the
				// version entry in the information dictionary.
				if (subtype.Value == pdfA1OutputIntent)
				{
					conformance = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.Value == pdfXOutputIntent && DocumentInformation.Dictionary.ContainsKey(pdfXVersionKey))
				{
					PdfStringObject versionString = DocumentInformation.Dictionary.GetItem(pdfXVersionKey) as PdfStringObject;
					if (versionString.Value == pdfX1a2001Version)
					{
						conformance = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// When output intents exist and the result is not Pdf_A1B (for example Pdf_X1A2001 or
		// None), the XMP scan is skipped; a Pdf_A1B found there still goes on to the XMP check.
		if (outputIntents != null && conformance != PdfConformanceLevel.Pdf_A1B)
		{
			return conformance;
		}
		string partName = pdfaPartName;
		string conformanceName = pdfaConformanceName;
		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// Walks two levels below the xmpmeta element, accepting either attribute-style part and
		// conformance values or, inside nodes containing pdfaSchemaText, element-style values for
		// level B or level A.
		foreach (XmlNode description in xmpmeta.ChildNodes)
		{
			foreach (XmlNode node in description.ChildNodes)
			{
				XmlAttribute partAttribute = node.Attributes[partName];
				XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
				if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == pdfaPartValue && conformanceAttribute.Value == pdfaConformanceBValue)
				{
					conformance = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (node.InnerXml.Contains(pdfaSchemaText))
				{
					if (node[partName] != null && node[partName].InnerText == pdfaElementPartValue && node[conformanceName] != null && node[conformanceName].InnerText == pdfaElementConformanceB)
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (node[partName] != null && node[partName].InnerText == pdfaElementPartValueA && node[conformanceName] != null && node[conformanceName].InnerText == pdfaElementConformanceA)
					{
						conformance = PdfConformanceLevel.Pdf_A1A;
						found = true;
						break;
					}
				}
			}
			if (found)
			{
				break;
			}
		}
		// Without an XMP match the level is reset to None, so a Pdf_A1B taken from output intents
		// alone is dropped.
		if (!found)
		{
			conformance = PdfConformanceLevel.None;
		}
		return conformance;
	}

	/// <summary>
	/// Usually already filled by ReadDocumentInformation during Reset; otherwise the trailer entry
	/// under labelInfoDictionaryKey is wrapped, or the base default is used when it is missing.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if(docInfo==null)
			{
				PdfDictionary docInfoDictinoary=PdfCrossTable.Dereference(CrossTable.Trailer.GetItem(labelInfoDictionaryKey)) as PdfDictionary;
				if (docInfoDictinoary == null)
				{
					docInfo=base.DocumentInformation;
				}
				else
				{
					docInfo = new PdfDocumentInformation(docInfoDictinoary, Catalog);
				}
			}
			return docInfo;
		}
	}

	internal override bool WasEncrypted
	{
		get { return wasEncrypted; }
	}
	#endregion

	#region Constructor
	/// <summary>
	/// The opened file stream is cloned and then disposed by the chained constructor, so the file
	/// is not held open; the path is kept for SaveToFile.
	/// </summary>
	public PdfFileDocument(string path):this(OpenFile(path),true)
	{
		closeWorkingStream = true;
		m_defaultFileName=path;
	}
	/// <summary>
	/// Chains to the public stream-and-password constructor, which stores the password before Reset
	/// reads it.
	/// </summary>
	public PdfFileDocument(string path, string password)
		: this(OpenFile(path), password)
	{
		closeWorkingStream = true;
		SetFileName(password);
		m_defaultFileName = path;
	}
	/// <summary>
	/// The byte array is wrapped in a MemoryStream that the chained constructor clones and
	/// disposes.
	/// </summary>
	public PdfFileDocument(byte[] dataBytes)
		: this(OpenFile(dataBytes), true)
	{
		closeWorkingStream = true;
	}
	public PdfFileDocument(byte[] dataBytes, string password)
		: this(OpenFile(dataBytes), password)
	{
		SetFileName(password);
		closeWorkingStream = true;
	}
	/// <summary>
	/// The caller's stream is cloned before it may be disposed, so workingStream is never the
	/// caller's stream; a null stream throws.
	/// </summary>
	internal PdfFileDocument(Stream stream,bool closeStream):base()
	{
		saveStream=new MemoryStream();
		if(stream!=null)
		{
			Stream Srm=StreamClone(stream);

			if(closeStream)
			{
				stream.Dispose();
			}
			Reset(Srm);
		}
		else
			throw new ArgumentNullException(streamText);
	}

	/// <summary>
	/// The password must be stored before Reset because CheckEncryption reads it there.
	/// </summary>
	internal PdfFileDocument(Stream stream, string password, bool closeStream)
		: base()
	{
		saveStream = new MemoryStream();
		if (stream != null)
		{
			Stream Srm = StreamClone(stream);

			if (closeStream)
			{
				stream.Dispose();
			}
			currentPassword = password;
			Reset(Srm);
		}
		else
			throw new ArgumentNullException(buffer20);
	}
	/// <summary>
	/// The caller's stream is left open; only the clone is owned and closed on Dispose.
	/// </summary>
	public PdfFileDocument(Stream stream):base()
	{
		saveStream = new MemoryStream();
		if(stream==null)
		{
			throw new ArgumentNullException(streamText);
		}
		Stream Srm=StreamClone(stream);
		Reset(Srm);
		closeWorkingStream = true;
	}
	/// <summary>
	/// Both arguments must be non-null; the password is stored before Reset so decryption can use
	/// it.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
		: base()
	{
		saveStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(streamText);
		}
		if (password == null)
		{
			throw new ArgumentNullException(streamText);
		}
		currentPassword = password;
		Stream Srm = StreamClone(stream);
		Reset(Srm);
	}

	/// <summary>
	/// Runs Dispose(false), which skips page renderers but still closes an owned working stream.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}
	#endregion

	#region
	/// <summary>
	/// Null paths and missing files are rejected before opening; a writable file is opened for
	/// reading with read sharing, and an IOException there falls back to OpenRead.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(pathText);
		}
		if(!File.Exists(path))
		{
			throw new ArgumentException(fileNotFound, pathText);
		}
		FileInfo fileInfo=new FileInfo(path);
		bool isReadOnly=(fileInfo.Attributes & FileAttributes.ReadOnly)!=0;
		FileStream fs;
		if(!isReadOnly)
		{
			try
			{
				fs=fileInfo.Open(FileMode.Open,FileAccess.Read,FileShare.Read);
			}
			catch(IOException)
			{
				fs=fileInfo.OpenRead();
			}
		}
		else
		{
			fs=fileInfo.OpenRead();
		}
		return fs;
	}

	/// <summary>
	/// Open Byte[] data stream.
	/// </summary>
	/// <param name="dataBytes">The Byte[].</param>
	private static Stream OpenFile(byte[] dataBytes)
	{
		// A null array throws before a MemoryStream is built over it.
		if (dataBytes == null)
		{
			throw new ArgumentNullException(fileNotFound);
		}
		return new MemoryStream(dataBytes);
	}
	#endregion

	#region methods
	/// <summary>
	/// Writes back to the loaded data: when security is unchanged since load and incremental update
	/// is enabled, the document is saved into workingStream itself from offset 0; otherwise a full
	/// save goes to saveStream and, when a default path is known, workingStream's bytes are written
	/// over the start of that existing file.
	/// </summary>
	public void SaveToFile()
	{
		workingStream.Position = 0;
		if (!workingStream.CanWrite)
		{
			throw new PdfException(streamNotWritableText);
		}
		PdfWriter fileWriter = new PdfWriter(workingStream);
		try
		{
			// Same incremental test as Save except for the version check; with encryption, the
			// encryptor must also report no change.
			if (Security.Enabled == wasEncrypted && (!wasEncrypted || !Security.Encryptor.EncryptionChanged()) && FileStructure.IncrementalUpdate && workingStream.CanWrite)
			{
				fileWriter.Seek(0L);
				Save(workingStream);
				return;
			}
			Save(saveStream);
			if (string.IsNullOrEmpty(m_defaultFileName))
			{
				return;
			}
			// FileMode.Open requires the file to exist already, and the copied length is cast to
			// int.
			using (FileStream fileStream = new FileStream(m_defaultFileName, FileMode.Open, FileAccess.Write))
			{
				int length = (int)workingStream.Length;
				workingStream.Position = 0;
				byte[] buffer = new byte[length];
				workingStream.Read(buffer, 0, length);
				fileStream.Write(buffer, 0, length);
				fileStream.Flush();
			}
		}
		finally
		{
			if (fileWriter != null)
			{
				fileWriter.Dispose();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form exists; otherwise the new empty form is linked under
	/// labelAcroFormKey and registered so it is written on save.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.SetItem(labelAcroFormKey, new PdfReferenceHolder(formWidget));
			Catalog.Register(formWidget);
		}
	}

	/// <summary>
	/// Builds fields from each widget page's terminal annotation dictionaries, using a scratch form
	/// only as a field factory; the real form is created on the first field made and registered,
	/// but not linked under labelAcroFormKey. Does nothing once pages are loaded.
	/// </summary>
	private void CollectTerminalFields()
	{
		PdfFormWidget form = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.isLoaded)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = form.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (formWidget == null)
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.Register(formWidget);
				}
				formWidget.TerminalFields.Add(annotation);
				formWidget.FieldsWidget.Add(field);
			}
		}
	}

	/// <summary>
	/// Finds the field by signature name or field name, resolves its signature dictionary, verifies
	/// the bytes its byte range covers, then requires the last range to end exactly at the working
	/// stream's length. Example: ranges [0,100,200,50] end at 250, so a valid signature on a
	/// 300-byte stream returns false because 50 bytes follow the signed data.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(signatureNameEmptyText);
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(noSignatureFieldsText);
		}
		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(fieldNotFoundFormat, signatureName));
		}
		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			if (fieldDictionary.GetItem(signatureValueKey) is PdfReferenceHolder)
			{
				signature = (fieldDictionary.GetItem(signatureValueKey) as PdfReferenceHolder).Object as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.GetItem(signatureValueKey) as PdfDictionary;
			}
			// An unsigned field reports false instead of throwing.
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.GetItem(byteRangeKey) as PdfArray;
			byte[] signedBytes = ReadSignedBytes(byteRange);
			bool valid = SignatureHelper.FromDictionary(signature).Verify(signedBytes);
			if (valid)
			{
				int end = 0;
				if (byteRange.Count >= 2)
				{
					int start = (byteRange[byteRange.Count - 2] as PdfInteger).Value;
					int length = (byteRange[byteRange.Count - 1] as PdfInteger).Value;
					end = start + length;
				}
				if (workingStream.Length != end)
				{
					valid = false;
				}
			}
			return valid;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(verifyFailedFormat, signatureName));
		}
	}

	/// <summary>
	/// Inverse of VerifySignature, with the same exceptions for missing names and fields.
	/// </summary>
	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Fields are checked in list order, and each one matches either by its signature's
	/// SignatureName or by the string under fieldNameKey; the first match wins.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (dictionary != null && dictionary.GetItem(fieldNameKey) != null && (dictionary.GetItem(fieldNameKey) as PdfStringObject).Value == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any signature field carries a lock entry whose action equals lockActionValue, or
	/// when the catalog permissions dictionary contains docMdpKey; a form without fields throws.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(noSignatureFieldsText);
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(signatureLockKey))
			{
				continue;
			}
			PdfArray lockItems = PdfCrossTable.Dereference(dictionary.GetItem(signatureLockKey)) as PdfArray;
			foreach (PdfDictionary item in lockItems)
			{
				if (item.ContainsKey(lockActionKey) && (PdfCrossTable.Dereference(item.GetItem(lockActionKey)) as PdfStringObject).Value == lockActionValue)
				{
					return true;
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(permsKey)) as PdfDictionary;
		if (permissions == null)
		{
			return false;
		}
		if (!permissions.ContainsKey(docMdpKey))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes every signature field with a matching lock action and drops the docMdpKey entry from
	/// the catalog permissions, using the same tests as HasSignatureFields.
	/// </summary>
	internal void RemoveSignatureField()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(noSignatureFieldsText);
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(signatureLockKey))
			{
				continue;
			}
			PdfArray lockItems = PdfCrossTable.Dereference(dictionary.GetItem(signatureLockKey)) as PdfArray;
			foreach (PdfDictionary item in lockItems)
			{
				if (item.ContainsKey(lockActionKey) && (PdfCrossTable.Dereference(item.GetItem(lockActionKey)) as PdfStringObject).Value == lockActionValue)
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.Dereference(Catalog.GetItem(permsKey)) as PdfDictionary;
		if (permissions != null && permissions.ContainsKey(docMdpKey))
		{
			permissions.Remove(docMdpKey);
		}
	}

	/// <summary>
	/// Returns null when no signature matches, when its contents are a stream object, or when
	/// reading the signed data fails in any way.
	/// </summary>
	internal byte[] ReadSignatureBytes(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		try
		{
			IPdfPrimitive contents = signature.GetItem(signatureContentsKey);
			if (contents is PdfStreamObject)
			{
				return null;
			}
			return SignatureHelper.FromDictionary(signature).GetSignedData();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Returns the raw bytes of the contents string; an unknown name gives null, while a contents
	/// value that cannot be read throws.
	/// </summary>
	internal byte[] ReadSignatureValue(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		try
		{
			return (signature.GetItem(signatureContentsKey) as PdfStringObject).Bytes;
		}
		catch
		{
			throw new ArgumentException(string.Format(readSignatureFailedFormat, signatureName));
		}
	}

	/// <summary>
	/// Matches only by the string under fieldNameKey, unlike FindSignatureField, and returns the
	/// first match's signature value dictionary, dereferenced when it is held by reference.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(signatureNameEmptyText);
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(noSignatureFieldsText);
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.GetItem(fieldNameKey) == null)
			{
				continue;
			}
			if ((dictionary.GetItem(fieldNameKey) as PdfStringObject).Value != signatureName)
			{
				continue;
			}
			if (dictionary.GetItem(signatureValueKey) is PdfReferenceHolder)
			{
				return (dictionary.GetItem(signatureValueKey) as PdfReferenceHolder).Object as PdfDictionary;
			}
			return dictionary.GetItem(signatureValueKey) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// The first pass checks that every start-length pair lies inside the stream and that their
	/// total does not exceed its length; the second copies the ranges end to end. Example:
	/// [0,100,200,50] on a 300-byte stream gives 150 bytes, 0–99 followed by 200–249. A trailing
	/// odd element is ignored.
	/// </summary>
	private byte[] ReadSignedBytes(PdfArray byteRange)
	{
		long streamLength = workingStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			int start = (byteRange[2 * i] as PdfInteger).Value;
			int length = (byteRange[2 * i + 1] as PdfInteger).Value;
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += length;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] buffer = new byte[total];
		int offset = 0;
		for (int i = 0; i < byteRange.Count / 2; i++)
		{
			ReadWorkingStream(buffer, (byteRange[2 * i] as PdfInteger).Value, offset, (byteRange[2 * i + 1] as PdfInteger).Value);
			offset += (byteRange[2 * i + 1] as PdfInteger).Value;
		}
		return buffer;
	}

	/// <summary>
	/// Saves and restores the stream position so other readers of workingStream are not disturbed;
	/// the returned count is ignored by ReadSignedBytes.
	/// </summary>
	private int ReadWorkingStream(byte[] buffer, int start, int offset, int count)
	{
		long position = workingStream.Position;
		workingStream.Seek((long)start, SeekOrigin.Begin);
		int read = workingStream.Read(buffer, offset, count);
		workingStream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection and makes sure the catalog has a names dictionary to hold it.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments=new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.Names.Add(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces any existing outline entry in the catalog with the new empty collection.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks=new PdfBookmarkCollection();
		Catalog.SetItem(labelOutlinesKey, new PdfReferenceHolder(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// BeforeSave runs first. Incremental saving needs unchanged security, incremental update
	/// enabled, and a header version equal to FileStructure.Version; it writes the original bytes,
	/// then appends. Otherwise a fresh cross table over the same stream and encrypt dictionary is
	/// swapped in so every object is written again, and the original table is restored even if
	/// writing fails.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfCrossTable crossTable = null;
		PdfWriter fileWriter=new PdfWriter(stream);
		try
		{
			BeforeSave();
			// GetVersion(false) is used here so the check does not change
			// FileStructure.IncrementalUpdate.
			if (Security.Enabled == wasEncrypted && (!wasEncrypted || !Security.Encryptor.EncryptionChanged()) && FileStructure.IncrementalUpdate && GetVersion(false) == FileStructure.Version)
			{
				WriteOriginalContent(fileWriter);
				incrementalSaved = true;
				WriteDocument(fileWriter);
			}
			else
			{
				crossTable = CrossTable;
				SetCrossTable(new PdfCrossTable(crossTable.Stream, crossTable.EncryptDictionary));
				CrossTable.SetDocument(this);
				try
				{
					WriteDocument(fileWriter);
				}
				finally
				{
					SetCrossTable(crossTable);
				}
			}
		}
		finally
		{
			if(fileWriter!=null)
			{
				fileWriter.Dispose();
			}
		}
	}
	#endregion

	#region  override
	/// <summary>
	/// A form is created first when fields are to be added and none exists, so the loop can always
	/// reach Form.Fields; each field is attached to the given page in order.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc,PdfPageBase page,List<PdfField> fields)
	{
		if(fields.Count>0 && Form==null)
		{
			EnsureFormWidget();
		}
		int i=0;
		for(int iCount = fields.Count; i < iCount; i++)
		{
			PdfField tempField= fields[i];
			Form.Fields.AddField(tempField, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArray> imports)
	{
		PdfPageBase tempPage=Pages.Clone(doc, page, imports);
		return tempPage;
	}

	/// <summary>
	/// Gets an <see cref="PdfForm"/> that contains fields of the document.
	/// </summary>
	internal override PdfForm GetForm()
	{
		// When no form exists one is created, and Form is read again so the new widget is
		// returned.
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			EnsureFormWidget();
		}

		return Form;
	}
	#endregion

	#region IDisposable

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
	/// Renderers are released only for an explicit Dispose; the working stream is closed only when
	/// owned. All references are then dropped, so members that use the stream, pages or form cannot
	/// be used afterwards.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		disposed = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				var renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (closeWorkingStream && workingStream != null)
		{
			workingStream.Close();
			workingStream.Dispose();
		}

		workingStream = null;
		formWidget = null;
		MPages = null;
		bookmarks = null;
	}
	#endregion

	/// <summary>
	/// Sections are cleared and the base close runs before this document's own resources are
	/// released.
	/// </summary>
	public override void Close(bool dispose)
	{
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares the working stream, cross table and cached
	/// collections with this document.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Builds the page label entries: the catalog's labels dictionary is reused or created, its
	/// nums entry is replaced, and each child of the page tree root adds its starting page index
	/// followed by its label. Example: children with 3 and 2 pages give [0, label0, 3, label1]; a
	/// null label is written as a default PdfPageNumber.
	/// </summary>
	internal void BuildXrefTable()
	{
		PdfDictionary pageLabels = Catalog.GetItem(pageLabelsKey) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.SetProperty(pageLabelsKey, pageLabels);
		}
		PdfArray nums = new PdfArray();
		pageLabels.SetProperty(numsKey, nums);
		IPdfPrimitive pagesItem = Catalog.GetItem(labelPagesKey);
		PdfDictionary pagesDictionary = CrossTable.GetObject(pagesItem) as PdfDictionary;
		PdfArray kids = pagesDictionary.GetItem(kidsKey) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.Count; i++)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			nums.Add(new PdfInteger(pageIndex));
			PdfReferenceHolder kid = kids[i] as PdfReferenceHolder;
			PdfDictionary section = CrossTable.GetObject(kid) as PdfDictionary;
			PdfArray sectionKids = section.GetItem(kidsKey) as PdfArray;
			pageIndex += sectionKids.Count;
			nums.Add(((IPdfWrapper)number).Element);
		}
	}

	/// <summary>
	/// Order matters: the stream must be readable and seekable; the cross table is parsed and, if
	/// its xref data was not parsed, rebuilt by scanning objects; encryption is checked before the
	/// catalog is created so the encryptor is installed before objects are read; version and mark
	/// info come last.
	/// </summary>
	private void Reset(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(streamNotReadableText, streamText);
		}
		workingStream = stream;
		PdfTrailer trailer = new PdfTrailer();
		SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		if (!crossTable.CrossReference.IsParsed)
		{
			PdfObjectParser parser = new PdfObjectParser(stream, crossTable.CrossReference);
			Dictionary<long, PdfXrefEntry> entries = parser.Parse();
			crossTable.CrossReference.Rebuild(entries, crossTable);
		}
		SetCrossTable(crossTable);
		wasEncrypted = CheckEncryption();
		SetCatalog(CreateCatalog());
		ReadDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// Copies the marked flag from the catalog's mark info into FileStructure.TaggedPdf; a missing
	/// dictionary or key leaves it unchanged.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.DocumentCatalog.GetItem(markInfoKey) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(markedKey))
		{
			PdfBooleanObject marked = markInfo.GetItem(markedKey) as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.Value;
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is assigned, which lets GetVersion(true) switch off
	/// incremental update for version 1.2.
	/// </summary>
	private void ReadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = GetVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Reads the header's first token; without headerPrefix the result is 1.5. The next token is
	/// the header version, replaced by the catalog version when that compares higher. Unrecognised
	/// values also give 1.5, and 1.2 disables incremental update when isTestVersion is true.
	/// </summary>
	private PdfVersion GetVersion(bool isTestVersion)
	{
		PdfVersion version=PdfVersion.Version1_5;
		PdfTokenReader reader=new PdfTokenReader(workingStream);
		reader.Seek(0L);
		string versionValueReal = reader.ReadToken();
		string defaultVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(labelVersionKey))
		{
			IPdfPrimitive obj1 = Catalog.GetItem(labelVersionKey);
			if(obj1 is PdfReferenceHolder)
				obj1=((PdfReferenceHolder)obj1).Object;
			defaultVersion = string.Concat(versionPrefix, (obj1 as PdfName).Value);
		}
		if (!versionValueReal.StartsWith(headerPrefix))
		{
			return version;
		}
		versionValueReal = reader.ReadToken();
		if (versionValueReal == null)
		{
			return version;
		}
		if (defaultVersion != string.Empty)
		{
			// A higher catalog version wins over the header: when the header token compares lower
			// than the prefixed catalog value, the catalog value is matched instead.
			int compareResult=string.Compare(versionValueReal,defaultVersion);
			if(compareResult<0)
				versionValueReal=defaultVersion;
		}
		switch (versionValueReal)
		{
			case version10Header:
				version = PdfVersion.Version1_0;
				break;

			case version11Header:
				version = PdfVersion.Version1_1;
				break;

			case version12Header:
				version = PdfVersion.Version1_2;
				if (isTestVersion)
				{
					FileStructure.IncrementalUpdate = false;
				}
				break;

			case version13Header:
				version = PdfVersion.Version1_3;
				break;

			case version14Header:
				version = PdfVersion.Version1_4;
				break;

			case version15Header:
				version = PdfVersion.Version1_5;
				break;

			case version16Header:
				version = PdfVersion.Version1_6;
				break;

			case version17Header:
				version = PdfVersion.Version1_7;
				break;

			default:
				break;
		}
		return version;
	}

	/// <summary>
	/// Wraps the raw catalog dictionary and replaces it in the object table so references resolve
	/// to the wrapper, then sets the dirty flag from its contents.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.DocumentCatalog);
		PdfObjects.ReplaceObject(CrossTable.DocumentCatalog, catalog);
		PdfDictionary dictionary = catalog;
		if (dictionary != null)
		{
			CheckDocumentChanges(dictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Marks the document dirty when the form dictionary under formCheckKey has the checked entries
	/// (only formEntryKey when referenced, either key when direct), or else when the names
	/// dictionary has namesEntryKey or namesEntryKey2; the names check is skipped once dirty.
	/// </summary>
	private void CheckDocumentChanges(PdfDictionary catalog)
	{
		if (catalog.ContainsKey(formCheckKey))
		{
			if (catalog.GetItem(formCheckKey) is PdfReferenceHolder)
			{
				PdfDictionary form = (catalog.GetItem(formCheckKey) as PdfReferenceHolder).Object as PdfDictionary;
				if (form != null && form.ContainsKey(formEntryKey))
				{
					SetDirty(true);
				}
			}
			else if (catalog.GetItem(formCheckKey) is PdfDictionary)
			{
				PdfDictionary form = catalog.GetItem(formCheckKey) as PdfDictionary;
				if (form.ContainsKey(formEntryKey) || form.ContainsKey(formEntryKey2))
				{
					SetDirty(true);
				}
			}
		}
		if (IsDirty() || !catalog.ContainsKey(namesCheckKey))
		{
			return;
		}
		if (catalog.GetItem(namesCheckKey) is PdfReferenceHolder)
		{
			PdfDictionary names = (catalog.GetItem(namesCheckKey) as PdfReferenceHolder).Object as PdfDictionary;
			if (names != null && (names.ContainsKey(namesEntryKey) || names.ContainsKey(namesEntryKey2)))
			{
				SetDirty(true);
			}
		}
		else if (catalog.GetItem(namesCheckKey) is PdfDictionary)
		{
			PdfDictionary names = catalog.GetItem(namesCheckKey) as PdfDictionary;
			if (names.ContainsKey(namesEntryKey) || names.ContainsKey(namesEntryKey2))
			{
				SetDirty(true);
			}
		}
	}

	/// <summary>
	/// Resolves the information dictionary, adding a direct one to the cross table objects. For
	/// encrypted files with XMP metadata, entries that exist and differ from their non-empty XMP
	/// values are overwritten from XMP. The dictionary is then wrapped as docInfo and replaced in
	/// the object table.
	/// </summary>
	private void ReadDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoItem = CrossTable.Trailer.GetItem(labelInfoKey);
		if (infoItem != null)
		{
			if (infoItem is PdfReferenceHolder)
			{
				info = PdfCrossTable.Dereference(infoItem) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder holder = new PdfReferenceHolder(infoItem);
				info = PdfCrossTable.Dereference(holder) as PdfDictionary;
				CrossTable.Objects.Add(info);
			}
		}
		if (info != null && wasEncrypted && Catalog.Metadata != null)
		{
			XmpMetadata metadata = Catalog.Metadata;
			if (info.ContainsKey(producerKey) && metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetItem(producerKey) as PdfStringObject).Value)
			{
				info.SetProperty(producerKey, new PdfStringObject(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(authorKey) && metadata.DublinCoreSchema.GetCreator().GetValues() != null
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (info.GetItem(authorKey) as PdfStringObject).Value)
			{
				info.SetProperty(authorKey, new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetValues()[0]));
			}
			if (info.ContainsKey(titleKey) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(titleKey) as PdfStringObject).Value)
			{
				info.SetProperty(titleKey, new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}
			if (info.ContainsKey(creatorKey) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetItem(creatorKey) as PdfStringObject).Value)
			{
				info.SetProperty(creatorKey, new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(creationDateKey) && metadata.BasicSchema != null)
			{
				DateTime created = metadata.BasicSchema.GetCreateDate();
				if (created.ToString() != string.Empty && created.ToString() != (info.GetItem(creationDateKey) as PdfStringObject).Value)
				{
					info.SetProperty(creationDateKey, new PdfStringObject(created.ToString(dateFormat)));
				}
			}
			if (info.ContainsKey(modDateKey) && metadata.BasicSchema != null)
			{
				DateTime modified = metadata.BasicSchema.GetModifyDate();
				if (modified.ToString() != string.Empty && modified.ToString() != (info.GetItem(modDateKey) as PdfStringObject).Value)
				{
					info.SetProperty(modDateKey, new PdfStringObject(modified.ToString(dateFormat)));
				}
			}
		}
		if (info != null)
		{
			docInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReplaceObject(info, ((IPdfWrapper)docInfo).Element);
		}
	}

	/// <summary>
	/// Runs only when an encrypt dictionary exists: the trailer ID array is required and its first
	/// ID is used to check the password. A wrong password throws; otherwise the encryptor is
	/// installed in both the security settings and the cross table, and true is returned.
	/// </summary>
	private bool CheckEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.Trailer;
		PdfDictionary encryptDictionary = CrossTable.EncryptDictionary;
		if (encryptDictionary != null)
		{
			if (currentPassword == null)
			{
				currentPassword = string.Empty;
			}
			IPdfPrimitive ids = trailer.GetItem(idKey);
			if (ids == null)
			{
				throw new PdfDocumentException(missingIdText);
			}
			PdfArray idArray = ids as PdfArray;
			PdfStringObject firstId = idArray[0] as PdfStringObject;
			encrypted = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			if (encryptDictionary != null && encryptDictionary.ContainsKey(encryptMetadataKey))
			{
				encryptor.SetEncryptMetadata((encryptDictionary.GetItem(encryptMetadataKey) as PdfBooleanObject).Value);
			}
			encryptor.ReadDictionary(encryptDictionary);
			if (!encryptor.CheckPassword(currentPassword, firstId))
			{
				throw new PdfDocumentException(wrongPasswordText);
			}
			encryptDictionary.SetEncrypt(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			SetSecurity(security);
			CrossTable.SetEncryptor(encryptor);
		}
		return encrypted;
	}

	/// <summary>
	/// The entry under fallbackFormKey is used when the primary form has no fields array or an
	/// empty one; the result may be null.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary form = PdfCrossTable.Dereference(catalog.GetItem(labelAcroFormKey)) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (form != null && form.ContainsKey(fieldsKey))
		{
			fields = form.GetItem(fieldsKey) as PdfArray;
		}
		if (catalog.ContainsKey(fallbackFormKey) && fields.Count == 0)
		{
			form = PdfCrossTable.Dereference(catalog.GetItem(fallbackFormKey)) as PdfDictionary;
		}
		return form;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfCatalog catalog = Catalog;
		return PdfCrossTable.Dereference(catalog.GetItem(labelAttachmentsKey)) as PdfDictionary;
	}

	/// <summary>
	/// The writer is bound to this document and page labels are rebuilt when page numbers were
	/// added; the cross table then writes the objects and the writer state is kept.
	/// </summary>
	private void WriteDocument(PdfWriter fileWriter)
	{
		fileWriter.SetDocument(this);
		if (hasPageNumbers)
		{
			BuildXrefTable();
		}
		CrossTable.Save(fileWriter);
		SetWriterState(new PdfWriterState(fileWriter));
	}

	/// <summary>
	/// Copies the entire working stream to the writer so appended objects follow the unchanged
	/// original bytes; the stream is left positioned at its end.
	/// </summary>
	private void WriteOriginalContent(PdfWriter fileWriter)
	{
		long length = workingStream.Length;
		byte[] buffer = new byte[length];
		workingStream.Position = 0;
		workingStream.Read(buffer, 0, (int)length);
		fileWriter.Write(buffer);
	}

	/// <summary>
	/// Reads the whole source from position 0, drops trailing zero bytes, and returns a new
	/// MemoryStream left positioned at its end. Example: a 10-byte input ending in two zero bytes
	/// becomes an 8-byte copy.
	/// </summary>
	private Stream StreamClone(Stream stream)
	{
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
