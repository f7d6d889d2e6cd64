/*
 * Opens an existing PDF from a path, a byte array or a stream, copies it into an in-memory stream
 * with trailing zero bytes removed, and builds its object model in Load in a fixed order: trailer,
 * sections, cross-reference resolver, security, catalog, document information, file version and
 * tagging flag. Form, Bookmarks, Attachments, DocumentInformation and ConformanceLevel read the
 * catalog on first use and cache what they build in fields. Save either appends changes after a
 * copy of the original bytes or writes the whole document through a temporary resolver. The
 * signature methods find signature fields in the form and check signed byte ranges against the
 * in-memory copy. DisposeResources releases page renderers and, when closeStream is set, that
 * copy.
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

internal class DocumentFile : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Password checked by InitializeSecurity during Load, so it must be set before Load runs; a
	/// null value becomes the empty string when the file has an encrypt dictionary.
	/// </summary>
	private string password;

	/// <summary>
	/// Trimmed in-memory copy of the input stored by Load; version reading, incremental saves,
	/// SaveToFile and signature byte-range checks all read from it.
	/// </summary>
	private Stream sourceStream;

	/// <summary>
	/// Result of InitializeSecurity: true only when an encrypt dictionary exists and the password
	/// was accepted.
	/// </summary>
	private bool encrypted;

	private PdfFormWidget form;

	/// <summary>
	/// Keeps ImportFormFields to one run per instance, even when that run finds no fields and Form
	/// stays null.
	/// </summary>
	private bool formFieldsImported;

	private PdfBookmarkCollection bookmarks;

	/// <summary>
	/// When true, DisposeResources closes sourceStream.
	/// </summary>
	private bool closeStream;

	/// <summary>
	/// Set at the start of DisposeResources so that a later call returns at once.
	/// </summary>
	private bool disposed;

	private PdfDocumentInformation documentInformation;

	/// <summary>
	/// Target of the full, non-incremental save in SaveToFile.
	/// </summary>
	private MemoryStream outputBuffer;

	private PdfColorSpace colorSpace;

	private PdfAttachmentCollection attachments;

	private string caption;

	private PdfPageNumber currentPageNumber;

	private PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// Set by the CurrentPageNumber setter; WriteDocument calls WritePageNumbers only when it is
	/// true.
	/// </summary>
	private bool hasPageNumbers;

	private bool modified;

	private string filePath;

	/// <summary>
	/// Cached result of ConformanceLevel; None counts as not yet detected, so the getter scans
	/// again while it stays None.
	/// </summary>
	private PdfConformanceLevel conformance;

	/// <summary>
	/// Set by Save when it takes the incremental path.
	/// </summary>
	private bool incrementalSaved;

	private bool readOnly;

	private PdfPageTreeHandler pageTreeHandler;

	internal bool Modified()
	{
		return modified;
	}

	internal void SetModified(bool value)
	{
		modified = value;
	}

	/// <summary>
	/// Each assignment appends the value to pageNumbers and sets hasPageNumbers. WritePageNumbers
	/// later reads pageNumbers by index, one entry per kid of the root page tree.
	/// </summary>
	public override PdfPageNumber CurrentPageNumber
	{
		get
		{
			return currentPageNumber;
		}
		set
		{
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			hasPageNumbers = true;
			pageNumbers.Add(value);
		}
	}

	internal string Caption()
	{
		return caption;
	}

	internal void SetCaption(string value)
	{
		caption = value;
	}

	/// <summary>
	/// When the catalog resolves to a dictionary it is wrapped and registered with the catalog.
	/// Otherwise CreateAttachments builds an empty collection. Either result is cached, so the
	/// lookup runs once.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary attachmentDictionary = GetAttachmentDictionary();
				if (attachmentDictionary != null)
				{
					attachments = new PdfAttachmentCollection(attachmentDictionary, CrossTable);
					Catalog.akrf(attachments);
				}
				else
				{
					CreateAttachments();
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only GrayScale and CMYK are kept as given. Every other value is stored and reported as RGB,
	/// in both the getter and the setter.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
			{
				return PdfColorSpace.RGB;
			}
			return colorSpace;
		}
		set
		{
			if (value != PdfColorSpace.GrayScale && value != PdfColorSpace.CMYK)
			{
				colorSpace = PdfColorSpace.RGB;
				return;
			}
			colorSpace = value;
		}
	}

	public bool IsReadOnly()
	{
		return readOnly;
	}

	public void SetReadOnly(bool value)
	{
		readOnly = value;
	}

	/// <summary>
	/// Tried in this order: an existing form dictionary, then a new empty form for read-only
	/// documents (registered under AcroForm), then a single scan of page annotations through
	/// ImportFormFields. The result is cached once form is non-null.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (form == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.akrf(form);
					// Unless PdfPageBase.cog is set, every page of the document returned by the
					// form's cross table gets crz called when it is a PdfPageWidget.
					if (!PdfPageBase.cog)
					{
						DocumentFile owner = form.CrossTable.aedn() as DocumentFile;
						for (int i = 0; i < owner.Pages.Count; i++)
						{
							if (owner.Pages[i] is PdfPageWidget)
							{
								(owner.Pages[i] as PdfPageWidget).crz();
							}
						}
					}
				}
				else if (IsReadOnly())
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.jej("AcroForm", new PdfReferenceHolder(form));
					Catalog.akrf(form);
				}
				if (form == null && !formFieldsImported)
				{
					formFieldsImported = true;
					ImportFormFields();
				}
			}
			return form;
		}
	}

	/// <summary>
	/// The first widget only tests each terminal annotation through atku. The real form is created
	/// and registered on the first match, so a document with no matching annotations leaves form
	/// null. Nothing is scanned when PdfPageBase.cog is set.
	/// </summary>
	private void ImportFormFields()
	{
		PdfFormWidget pdfFormWidget = new PdfFormWidget(CrossTable);
		PdfField pdfField = null;
		if (PdfPageBase.cog)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pdfPageWidget = Pages[i] as PdfPageWidget;
			foreach (PdfDictionary annotation in pdfPageWidget.TerminalAnnotation)
			{
				pdfField = pdfFormWidget.FieldsWidget.atku(annotation);
				if (pdfField == null)
				{
					continue;
				}
				if (form == null)
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.akrf(form);
				}
				// A matching annotation is added to TerminalFields, and the field that atku
				// returned is then passed to the form's own FieldsWidget.
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.atku(pdfField);
			}
		}
	}

	/// <summary>
	/// An Outlines entry in the catalog is resolved, wrapped and has aqum run on it. Without one,
	/// CreateBookmarks makes an empty collection and registers it under Outlines. Both results are
	/// cached.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (Catalog.jem("Outlines") && bookmarks == null)
			{
				PdfDictionary outlines = PdfObjectResolver.aedo(Catalog.jeb("Outlines")) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.aqum();
			}
			if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	/// <summary>
	/// Created on first call and reused after that.
	/// </summary>
	internal PdfPageTreeHandler DocumentHelper()
	{
		if (pageTreeHandler == null)
		{
			pageTreeHandler = new PdfPageTreeHandler(this);
		}
		return pageTreeHandler;
	}

	/// <summary>
	/// A value set through the setter, or one already detected, is returned at once. Otherwise
	/// OutputIntents is checked first and the XMP metadata second.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (conformance != PdfConformanceLevel.None)
			{
				return conformance;
			}
			PdfArray outputIntents = Catalog.jeb("OutputIntents") as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.akqq(); i++)
				{
					PdfDictionary intent = outputIntents.akqp(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					// An S of GTS_PDFA1 gives Pdf_A1B. GTS_PDFx_1:2001 gives Pdf_X1A2001 only when
					// the Info dictionary's OutputConditionIdentifier reads FOGRA.
					PdfName subtype = intent.jeb("S") as PdfName;
					if (subtype.aavu() == "GTS_PDFA1")
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.aavu() == "GTS_PDFx_1:2001" && DocumentInformation.Dictionary.jem("OutputConditionIdentifier"))
					{
						PdfString identifier = DocumentInformation.Dictionary.jeb("OutputConditionIdentifier") as PdfString;
						if (identifier.lja() == "FOGRA")
						{
							conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// When OutputIntents exists and gave anything other than Pdf_A1B (including None),
			// that value is returned without checking XMP. A Pdf_A1B result still goes through the
			// XMP scan below and is replaced by None if that scan finds no match.
			if (outputIntents != null && conformance != PdfConformanceLevel.Pdf_A1B)
			{
				return conformance;
			}
			string value = "GTS_PDFA1";
			string value2 = "OutputIntents";
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
			{
				foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
				{
					XmlAttribute xmlAttribute = xmlNode2.Attributes[value];
					XmlAttribute xmlAttribute2 = xmlNode2.Attributes[value2];
					// Attribute form: both named attributes on a grandchild of xmpmeta must read
					// PDFA1 and Revision.
					if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == "PDFA1" && xmlAttribute2.Value == "Revision")
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					// Element form, tried only on nodes whose inner XML contains pdfaid:part.
					// Child elements PDFA1 and Revision give Pdf_A1B, and PDFA1 with
					// GTS_PDFx_1:2001 gives Pdf_A1A.
					if (!xmlNode2.InnerXml.Contains("pdfaid:part"))
					{
						continue;
					}
					if (xmlNode2[value] != null && xmlNode2[value].InnerText == "PDFA1" && xmlNode2[value2] != null && xmlNode2[value2].InnerText == "Revision")
					{
						conformance = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (xmlNode2[value] != null && xmlNode2[value].InnerText == "PDFA1" && xmlNode2[value2] != null && xmlNode2[value2].InnerText == "GTS_PDFx_1:2001")
					{
						conformance = PdfConformanceLevel.Pdf_A1A;
						flag = true;
						break;
					}
				}
				// Leaves the outer loop as well once a match is found.
				if (flag)
				{
					break;
				}
			}
			if (!flag)
			{
				conformance = PdfConformanceLevel.None;
			}
			return conformance;
		}
		// Storing None makes the next get run detection again.
		set
		{
			conformance = value;
		}
	}

	/// <summary>
	/// The (Stream, bool) constructor copies the file and disposes the file stream before Load.
	/// filePath is kept for SaveToFile.
	/// </summary>
	public DocumentFile(string fileName) : this(OpenFileStream(fileName), true)
	{
		closeStream = true;
		filePath = fileName;
	}

	/// <summary>
	/// The password is also stored as the caption through SetCaption.
	/// </summary>
	public DocumentFile(string fileName, string password) : this(OpenFileStream(fileName), password)
	{
		closeStream = true;
		SetCaption(password);
		filePath = fileName;
	}

	/// <summary>
	/// No filePath is set, so SaveToFile writes nothing to disk for this document.
	/// </summary>
	public DocumentFile(byte[] bytes) : this(CreateStream(bytes), true)
	{
		closeStream = true;
	}

	public DocumentFile(byte[] bytes, string password) : this(CreateStream(bytes), password)
	{
		SetCaption(password);
		closeStream = true;
	}

	/// <summary>
	/// The input is copied into a trimmed memory stream before the caller's stream is optionally
	/// disposed, so Load only ever works on the copy.
	/// </summary>
	internal DocumentFile(Stream stream, bool disposeStream)
	{
		outputBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (disposeStream)
		{
			stream.Dispose();
		}
		Load(trimmed);
	}

	internal DocumentFile(Stream stream, string password, bool disposeStream)
	{
		outputBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream trimmed = TrimTrailingZeros(stream);
		if (disposeStream)
		{
			stream.Dispose();
		}
		this.password = password;
		Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is not disposed. closeStream is set only after Load succeeds, and it
	/// governs the trimmed copy held in sourceStream.
	/// </summary>
	public DocumentFile(Stream stream)
	{
		outputBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
		closeStream = true;
	}

	/// <summary>
	/// This is the only constructor that rejects a null password; the other constructors let
	/// InitializeSecurity replace null with the empty string.
	/// </summary>
	public DocumentFile(Stream stream, string password)
	{
		outputBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (password == null)
		{
			throw new ArgumentNullException("password");
		}
		this.password = password;
		Stream trimmed = TrimTrailingZeros(stream);
		Load(trimmed);
	}

	/// <summary>
	/// Passing false skips page renderers and runs only the stream and reference cleanup.
	/// </summary>
	~DocumentFile()
	{
		DisposeResources(false);
	}

	/// <summary>
	/// Both paths open the file for reading only. A file without the ReadOnly attribute is first
	/// opened with FileShare.Read, falling back to OpenRead on IOException; a read-only file goes
	/// straight to OpenRead.
	/// </summary>
	private static Stream OpenFileStream(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException("filename");
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException("文件未找到", "filename");
		}
		FileInfo fileInfo = new FileInfo(fileName);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly;
		if (flag)
		{
			try
			{
				return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return fileInfo.OpenRead();
			}
		}
		return fileInfo.OpenRead();
	}

	private static Stream CreateStream(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		return new MemoryStream(bytes);
	}

	/// <summary>
	/// When the security state is unchanged since load and incremental update is on, changes are
	/// appended into sourceStream itself. Otherwise the document is saved into outputBuffer, and
	/// sourceStream's bytes, read from position 0, are then written to the file at filePath. No
	/// file is written when filePath is empty.
	/// </summary>
	public void SaveToFile()
	{
		sourceStream.Position = 0L;
		if (!sourceStream.CanWrite)
		{
			throw new PdfException("没有足够的权限来写入数据");
		}
		using (PdfWriter writer = new PdfWriter(sourceStream))
		{
			// Same incremental test as in Save, without the version comparison. ames is only
			// consulted for encrypted documents.
			if (Security.Enabled == encrypted && !(encrypted && Security.Encryptor.ames()) && FileStructure.IncrementalUpdate && sourceStream.CanWrite)
			{
				writer.abya(0L);
				Save(sourceStream);
				return;
			}
			Save(outputBuffer);
			if (!string.IsNullOrEmpty(filePath))
			{
				using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
				{
					int num = (int)sourceStream.Length;
					sourceStream.Position = 0L;
					byte[] buffer = new byte[num];
					sourceStream.Read(buffer, 0, num);
					fileStream.Write(buffer, 0, num);
					fileStream.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Creates an empty form and registers it under AcroForm in the catalog. It does nothing if a
	/// form already exists.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.jej("AcroForm", new PdfReferenceHolder(form));
			Catalog.akrf(form);
		}
	}

	/// <summary>
	/// Finds the named signature field, resolves its V dictionary (direct or indirect), reads the
	/// bytes listed in ByteRange and checks them with the signature handler. An empty name, a form
	/// with no fields, or a missing field throws; a missing V returns false.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("Error, data not found. Please make sure that {0} exists");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("Error, data not found. Please make sure that {0} exists");
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format("Error, data not found. Please make sure that {0} exists", signatureName));
		}
		PdfDictionary fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		try
		{
			PdfDictionary signature;
			if (fieldDictionary.jeb("V") is PdfReferenceHolder)
			{
				signature = (fieldDictionary.jeb("V") as PdfReferenceHolder).ahtg() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.jeb("V") as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.jeb("ByteRange") as PdfArray;
			byte[] signedData = ReadByteRange(byteRange);
			bool flag = PdfSignatureUtils.odb(signature).__nef2d127de37b942baad06145(signedData);
			// A signature that passes the check must also cover the stream to its end. Example:
			// ByteRange [0 840 960 240] gives 960 + 240 = 1200, so the stream must be exactly 1200
			// bytes. Bytes appended after signing make the result false.
			if (flag)
			{
				int num = 0;
				if (byteRange.akqq() >= 2)
				{
					int num2 = (byteRange.akqp(byteRange.akqq() - 2) as PdfNumber).aavi();
					int num3 = (byteRange.akqp(byteRange.akqq() - 1) as PdfNumber).aavi();
					num = num2 + num3;
				}
				if (sourceStream.Length != num)
				{
					flag = false;
				}
			}
			return flag;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format("数据无效。请确保{0}存在", signatureName));
		}
	}

	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field whose Signature.SignatureName equals the name, or whose FT
	/// string equals it, in FieldsWidget order. Returns null when none matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
			if (dictionary != null && dictionary.jeb("FT") != null && (dictionary.jeb("FT") as PdfString).lja() == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any signature field has a kid whose FT string is Sig, or when AcroForm has
	/// SigFlags. A form with no fields throws instead of returning false.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature in the form field pages");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.jem("Kids"))
			{
				continue;
			}
			PdfArray kids = PdfObjectResolver.aedo(dictionary.jeb("Kids")) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.jem("FT") && (PdfObjectResolver.aedo(kid.jeb("FT")) as PdfString).lja() == "Sig")
				{
					return true;
				}
			}
		}
		PdfDictionary acroForm = PdfObjectResolver.aedo(Catalog.jeb("AcroForm")) as PdfDictionary;
		if (acroForm != null && acroForm.jem("SigFlags"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each signature field that has a Sig kid is removed from FieldsWidget, and SigFlags is then
	/// deleted from AcroForm.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature in the form field pages");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.jem("Kids"))
			{
				continue;
			}
			PdfArray kids = PdfObjectResolver.aedo(dictionary.jeb("Kids")) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.jem("FT") && (PdfObjectResolver.aedo(kid.jeb("FT")) as PdfString).lja() == "Sig")
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		PdfDictionary acroForm = PdfObjectResolver.aedo(Catalog.jeb("AcroForm")) as PdfDictionary;
		if (acroForm.jem("SigFlags"))
		{
			acroForm.jen("SigFlags");
		}
	}

	/// <summary>
	/// Returns null when the dictionary is not found, when Contents is PdfNull, or when reading
	/// throws.
	/// </summary>
	internal byte[] GetSignatureBytes(string fieldName)
	{
		PdfDictionary signature = FindSignatureDictionary(fieldName);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			PdfObject contents = signature.jeb("Contents");
			if (contents is PdfNull)
			{
				result = null;
			}
			else
			{
				result = PdfSignatureUtils.odb(signature).__n19581e27de7ced00ff1ce50b();
			}
		}
		catch
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Reads the ByteRange entry as a PdfString and returns its bytes. A failure is rethrown as an
	/// ArgumentException naming the field.
	/// </summary>
	internal byte[] GetSignatureValue(string fieldName)
	{
		PdfDictionary signature = FindSignatureDictionary(fieldName);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			result = (signature.jeb("ByteRange") as PdfString).ljf();
		}
		catch
		{
			throw new ArgumentException(string.Format("Error, data not found. Please make sure that {0} exists", fieldName));
		}
		return result;
	}

	/// <summary>
	/// Matches a signature field by its FT string and returns its V value resolved to a dictionary.
	/// Returns null when no field matches or V is not a dictionary.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string fieldName)
	{
		if (fieldName == null || fieldName == "")
		{
			throw new ArgumentException("Please set up the signature field name field");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature in the form field pages");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null || dictionary.jeb("FT") == null)
			{
				continue;
			}
			if ((dictionary.jeb("FT") as PdfString).lja() == fieldName)
			{
				if (dictionary.jeb("V") is PdfReferenceHolder)
				{
					return (dictionary.jeb("V") as PdfReferenceHolder).ahtg() as PdfDictionary;
				}
				return dictionary.jeb("V") as PdfDictionary;
			}
		}
		return null;
	}

	/// <summary>
	/// The pairs are validated in a first pass and read in a second. Example: [0 100 200 50] on a
	/// 300-byte stream passes (100 ≤ 300, 250 ≤ 300), fills a 150-byte buffer with bytes 0–99 and
	/// then 200–249 at offset 100. An odd trailing element is ignored by the division by 2.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = sourceStream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.akqq() / 2; i++)
		{
			int start = (byteRange.akqp(2 * i) as PdfNumber).aavi();
			int length = (byteRange.akqp(2 * i + 1) as PdfNumber).aavi();
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new ArgumentException("Invalid byte range.", "byteRange");
			}
			total += length;
			if (total > streamLength)
			{
				throw new ArgumentException("Invalid byte range.", "byteRange");
			}
		}
		int num = (int)total;
		byte[] array = new byte[num];
		num = 0;
		for (int j = 0; j < byteRange.akqq() / 2; j++)
		{
			ReadAt(array, (byteRange.akqp(2 * j) as PdfNumber).aavi(), num, (byteRange.akqp(2 * j + 1) as PdfNumber).aavi());
			num += (byteRange.akqp(2 * j + 1) as PdfNumber).aavi();
		}
		return array;
	}

	/// <summary>
	/// Restores the stream position afterwards so callers see it unchanged. The returned count is
	/// not used by ReadByteRange.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long originalPosition = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int result = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(originalPosition, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any cached collection with a new empty one attached to the catalog through akrp and
	/// akri.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.akrp();
		Catalog.akri().rdz(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces any cached collection and overwrites the catalog's Outlines entry with a reference
	/// to the new one.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.jej("Outlines", new PdfReferenceHolder(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// clb runs first. The incremental path also needs the header version, re-read with loading
	/// false so IncrementalUpdate is left alone, to equal FileStructure.Version. It copies the
	/// original bytes and appends the new objects after them.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfWriter writer = new PdfWriter(stream))
		{
			clb();
			if (Security.Enabled == encrypted && !(encrypted && Security.Encryptor.ames()) && FileStructure.IncrementalUpdate && ReadVersion(false) == FileStructure.Version)
			{
				CopyOriginalBytes(writer);
				incrementalSaved = true;
				WriteDocument(writer);
			}
			else
			{
				// Full save: a fresh resolver built from the current one's aedm and aedt is
				// installed for the write. The original resolver is restored in finally, so the
				// loaded document keeps its own cross table even if writing throws.
				PdfObjectResolver crossTable = CrossTable;
				ckp(new PdfObjectResolver(crossTable.aedm(), crossTable.aedt()));
				CrossTable.aedo(this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					ckp(crossTable);
				}
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add and Form is still null.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0)
		{
			bool flag = Form == null;
			if (flag)
			{
				EnsureFormWidget();
			}
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.eva(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
	{
		PdfPageBase result = Pages.Add(document, page, destinations);
		return result;
	}

	/// <summary>
	/// Normally filled by LoadDocumentInformation during Load. This lookup only runs when that left
	/// it null, and falls back to the base class when the trailer has no Info dictionary.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.aedq();
				PdfDictionary info = PdfObjectResolver.aedo(trailer.jeb("Info")) as PdfDictionary;
				if (info != null)
				{
					documentInformation = new PdfDocumentInformation(info, Catalog);
				}
				else
				{
					documentInformation = base.DocumentInformation;
				}
			}
			return documentInformation;
		}
	}

	/// <summary>
	/// Makes sure a form exists, so callers never get null from this method.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if (Form as PdfFormWidget == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}

	public override void Dispose3()
	{
		DisposeResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Page renderers are disposed only when disposing is true. sourceStream is closed only when
	/// closeStream is set. The cached references are cleared either way.
	/// </summary>
	private void DisposeResources(bool disposing)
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
				PdfPageBase pdfPageBase = Pages[i];
				PdfPageRenderer renderPage = pdfPageBase.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		if (closeStream && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}
		sourceStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Clears the sections, runs the base close and then disposes this instance.
	/// </summary>
	public override void Close(bool fullClose)
	{
		m_sections = null;
		base.Close(fullClose);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares sourceStream, form and the other
	/// cached objects with this instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// For each kid of the resolved Pages object, appends the running page count and that kid's
	/// page-number dictionary, then adds the kid's own Kids count to the running count. Example:
	/// kids holding 3 and 2 pages give [0, label0, 3, label1]. A null entry in pageNumbers falls
	/// back to a new PdfPageNumber.
	/// </summary>
	internal void WritePageNumbers()
	{
		PdfDictionary labels = Catalog.jeb("Pages") as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.jea("Pages", labels);
		}
		PdfArray numbers = new PdfArray();
		labels.jea("Kids", numbers);
		PdfObject pagesObject = Catalog.jeb("Pages");
		PdfDictionary pages = CrossTable.aedv(pagesObject) as PdfDictionary;
		PdfArray kids = pages.jeb("Kids") as PdfArray;
		int num = 0;
		for (int i = 0; i < kids.akqq(); i++)
		{
			PdfPageNumber pdfPageNumber = pageNumbers[i];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			numbers.Add(new PdfNumber(num));
			PdfReferenceHolder reference = kids.akqp(i) as PdfReferenceHolder;
			PdfDictionary section = CrossTable.aedv(reference) as PdfDictionary;
			PdfArray sectionKids = section.jeb("Kids") as PdfArray;
			num += sectionKids.akqq();
			numbers.Add(((IPdfWrapper)pdfPageNumber).__n6b86b273ff34fce19d6b804e());
		}
	}

	internal override bool IsSecured
	{
		get
		{
			return encrypted;
		}
	}

	/// <summary>
	/// The order matters. Security is set up and its encryptor handed to the cross table before the
	/// catalog is built, and the version is read after the catalog exists because ReadVersion
	/// consults its Version entry.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead)
		{
			throw new ArgumentException("Stream doesn't support read operations.", "stream");
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException("Stream doesn't support seek operations.", "stream");
		}
		sourceStream = stream;
		PdfTrailer trailer = new PdfTrailer();
		ckp(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfObjectResolver resolver = new PdfObjectResolver(stream, this);
		// When the resolver's aedl().gku is false, the xref entries are rebuilt by scanning the
		// stream with PdfStreamReader and passed back through gld.
		if (!resolver.aedl().gku)
		{
			PdfStreamReader reader = new PdfStreamReader(stream, resolver.aedl());
			Dictionary<long, XrefEntryTable.XrefEntry> entries = reader.gmc();
			resolver.aedl().gld(entries, resolver);
		}
		ckp(resolver);
		encrypted = InitializeSecurity();
		ckp(CreateCatalog());
		LoadDocumentInformation();
		ReadFileVersion();
		ReadMarkInfo();
	}

	/// <summary>
	/// Sets TaggedPdf from the boolean MarkInfo entry of the Catalog dictionary that aedi returns.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary catalog = CrossTable.aedi().jeb("Catalog") as PdfDictionary;
		if (catalog != null && catalog.jem("MarkInfo"))
		{
			FileStructure.TaggedPdf = (catalog.jeb("MarkInfo") as PdfBoolean).yqa();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is read.
	/// </summary>
	private void ReadFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Defaults to 1.5. The result stays at the default when the first line does not start with
	/// %PDF-1., when no second token follows, or when the string is not in the table.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfParser parser = new PdfParser(sourceStream);
		parser.abyh(0L);
		string text = parser.abyj();
		string text2 = string.Empty;
		if (Catalog != null && Catalog.jem("Version"))
		{
			PdfObject version = Catalog.jeb("Version");
			if (version is PdfReferenceHolder)
			{
				version = (version as PdfReferenceHolder).ahtg();
			}
			text2 = "Catalog/V" + (version as PdfName).aavu();
		}
		if (!text.StartsWith("%PDF-1."))
		{
			return result;
		}
		text = parser.abyj();
		if (text == null)
		{
			return result;
		}
		// The catalog's Version string replaces the header token when the header compares lower
		// under string.Compare.
		if (text2 != string.Empty && string.Compare(text, text2) < 0)
		{
			text = text2;
		}
		// The lookup table is built on first use and stored in the shared PdfVersionMap.aovz, so
		// later documents reuse it.
		if (PdfVersionMap.aovz == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add("%PDF-1.7", 0);
			dictionary.Add("%PDF-1.6", 1);
			dictionary.Add("%PDF-1.5", 2);
			dictionary.Add("%PDF-1.4", 3);
			dictionary.Add("%PDF-1.3", 4);
			dictionary.Add("%PDF-1.2", 5);
			dictionary.Add("%PDF-1.1", 6);
			dictionary.Add("%PDF-1.0", 7);
			PdfVersionMap.aovz = dictionary;
		}
		int value;
		if (!PdfVersionMap.aovz.TryGetValue(text, out value))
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
			// Only when called from Load does this case also turn IncrementalUpdate off.
			if (loading)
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

	/// <summary>
	/// Wraps the dictionary that aedi returns, registers the pair through jfb, and runs
	/// DetectSignatures, which may call SetModified(true).
	/// </summary>
	private PdfCrossReferenceTable CreateCatalog()
	{
		PdfCrossReferenceTable catalog = new PdfCrossReferenceTable(this, CrossTable.aedi());
		PdfObjects.jfb(CrossTable.aedi(), catalog);
		DetectSignatures(catalog);
		return catalog;
	}

	/// <summary>
	/// Sets Modified when the Type entry, direct or referenced, holds Sig, or when a direct Type
	/// dictionary has its own Type. The AP entry is checked the same way only when the Type check
	/// did not already set Modified.
	/// </summary>
	private void DetectSignatures(PdfDictionary catalog)
	{
		if (catalog.jem("Type"))
		{
			if (catalog.jeb("Type") is PdfReferenceHolder)
			{
				PdfReferenceHolder reference = catalog.jeb("Type") as PdfReferenceHolder;
				PdfDictionary target = reference.ahtg() as PdfDictionary;
				if (target != null && target.jem("Sig"))
				{
					SetModified(true);
				}
			}
			else if (catalog.jeb("Type") is PdfDictionary)
			{
				PdfDictionary target = catalog.jeb("Type") as PdfDictionary;
				if (target.jem("Sig"))
				{
					SetModified(true);
				}
				else if (target.jem("Type"))
				{
					SetModified(true);
				}
			}
		}
		if (Modified() || !catalog.jem("AP"))
		{
			return;
		}
		if (catalog.jeb("AP") is PdfReferenceHolder)
		{
			PdfReferenceHolder reference = catalog.jeb("AP") as PdfReferenceHolder;
			PdfDictionary target = reference.ahtg() as PdfDictionary;
			if (target != null && target.jem("Sig"))
			{
				SetModified(true);
				return;
			}
			if (target != null && target.jem("Type"))
			{
				SetModified(true);
			}
		}
		else if (catalog.jeb("AP") is PdfDictionary)
		{
			PdfDictionary target = catalog.jeb("AP") as PdfDictionary;
			if (target.jem("Sig"))
			{
				SetModified(true);
				return;
			}
			if (target.jem("Type"))
			{
				SetModified(true);
			}
		}
	}

	/// <summary>
	/// A direct Info dictionary is wrapped in a reference holder and registered with the cross
	/// table through jfc. A referenced one is only resolved.
	/// </summary>
	private void LoadDocumentInformation()
	{
		PdfDictionary info = null;
		PdfObject infoObject = CrossTable.aedq().jeb("Info");
		if (infoObject != null)
		{
			if (infoObject is PdfReferenceHolder)
			{
				info = PdfObjectResolver.aedo(infoObject) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder reference = new PdfReferenceHolder(infoObject);
				info = PdfObjectResolver.aedo(reference) as PdfDictionary;
				CrossTable.aedp().jfc(info);
			}
		}
		// Only for encrypted documents with XMP metadata: each existing Info entry that differs
		// from its non-empty XMP counterpart is overwritten. The dates are written in
		// D:yyyyMMddHHmmss format with a fixed +08'00' suffix.
		if (info != null && encrypted && Catalog.akro() != null)
		{
			XmpMetadata xmp = Catalog.akro();
			if (info.jem("Producer") && xmp.PDFSchema != null && xmp.PDFSchema.ahst() != string.Empty && xmp.PDFSchema.ahst() != (info.jeb("Producer") as PdfString).lja())
			{
				info.jea("Producer", new PdfString(xmp.PDFSchema.ahst()));
			}
			if (info.jem("Title") && xmp.DublinCoreSchema.ocr().afvy() != null && xmp.DublinCoreSchema.ocr().afvy()[0] != string.Empty && xmp.DublinCoreSchema.ocr().afvy()[0] != (info.jeb("Title") as PdfString).lja())
			{
				info.jea("Title", new PdfString(xmp.DublinCoreSchema.ocr().afvy()[0]));
			}
			if (info.jem("Subject") && xmp.DublinCoreSchema != null && xmp.DublinCoreSchema.ocz().akok() != string.Empty && xmp.DublinCoreSchema.ocz().akok() != (info.jeb("Subject") as PdfString).lja())
			{
				info.jea("Subject", new PdfString(xmp.DublinCoreSchema.ocz().akok()));
			}
			if (info.jem("Creator") && xmp.BasicSchema != null && xmp.BasicSchema.akod() != string.Empty && xmp.BasicSchema.akod() != (info.jeb("Creator") as PdfString).lja())
			{
				info.jea("Creator", new PdfString(xmp.BasicSchema.akod()));
			}
			if (info.jem("CreationDate") && xmp.BasicSchema != null && xmp.BasicSchema.akoe().ToString() != string.Empty && xmp.BasicSchema.akoe().ToString() != (info.jeb("CreationDate") as PdfString).lja())
			{
				info.jea("CreationDate", new PdfString(xmp.BasicSchema.akoe().ToString("D:yyyyMMddHHmmss +08'00'")));
			}
			if (info.jem("ModDate") && xmp.BasicSchema != null && xmp.BasicSchema.akog().ToString() != string.Empty && xmp.BasicSchema.akog().ToString() != (info.jeb("ModDate") as PdfString).lja())
			{
				info.jea("ModDate", new PdfString(xmp.BasicSchema.akog().ToString("D:yyyyMMddHHmmss +08'00'")));
			}
		}
		// The document information wraps the Info dictionary and is registered alongside it
		// through jfb.
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.jfb(info, ((IPdfWrapper)documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// Returns false when the resolver has no encrypt dictionary. Otherwise the trailer's Encrypt
	/// value must be an array whose first string, together with the password, is checked by amea. A
	/// rejected password throws; an accepted one installs the encryptor both in a new PdfSecurity
	/// and in the cross table.
	/// </summary>
	private bool InitializeSecurity()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.aedq();
		PdfDictionary encryptDictionary = CrossTable.aedt();
		bool flag = true;
		if (encryptDictionary == null || !flag)
		{
			return result;
		}
		if (password == null)
		{
			password = string.Empty;
		}
		PdfObject identifier = trailer.jeb("Encrypt");
		if (identifier == null)
		{
			throw new PdfDocumentException("File is encrypt, please input password for open file.");
		}
		PdfArray identifiers = identifier as PdfArray;
		PdfString firstIdentifier = identifiers.akqp(0) as PdfString;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptDictionary != null && encryptDictionary.jem("Encrypt"))
		{
			encryptor.ameu((encryptDictionary.jeb("Encrypt") as PdfBoolean).yqa());
		}
		encryptor.ameu(encryptDictionary);
		if (!encryptor.amea(password, firstIdentifier))
		{
			throw new PdfDocumentException("Password incorrect please check your password.");
		}
		encryptDictionary.jeh(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		ckp(security);
		CrossTable.aedh(encryptor);
		return result;
	}

	/// <summary>
	/// Both branches resolve the catalog's Catalog entry. The result is therefore that dictionary,
	/// or null when the entry is absent or not a dictionary.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		PdfCrossReferenceTable catalog = Catalog;
		PdfDictionary formDictionary = PdfObjectResolver.aedo(catalog.jeb("Catalog")) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.jem("Pages"))
		{
			fields = formDictionary.jeb("Pages") as PdfArray;
		}
		if (catalog.jem("Catalog") && fields.akqq() == 0)
		{
			formDictionary = PdfObjectResolver.aedo(catalog.jeb("Catalog")) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetAttachmentDictionary()
	{
		PdfCrossReferenceTable catalog = Catalog;
		PdfDictionary result = PdfObjectResolver.aedo(catalog.jeb("Catalog")) as PdfDictionary;
		return result;
	}

	/// <summary>
	/// Page labels are written before the cross table writes its objects, and the xref writer is
	/// installed last.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (hasPageNumbers)
		{
			WritePageNumbers();
		}
		CrossTable.aedr(writer);
		PdfXrefWriter xrefWriter = new PdfXrefWriter(writer);
		ckp(xrefWriter);
	}

	/// <summary>
	/// Writes the whole source, read from position 0, so the incremental update that follows lands
	/// after the original bytes.
	/// </summary>
	private void CopyOriginalBytes(PdfWriter writer)
	{
		long length = sourceStream.Length;
		byte[] array = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(array, 0, (int)length);
		writer.abxz(array);
	}

	/// <summary>
	/// Reads the whole stream from the start and drops trailing zero bytes. Example: a 10-byte
	/// stream ending in three zeros stops at index 6 and copies 7 bytes. The returned MemoryStream
	/// is writable and left positioned at its end.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int num = array.Length - 1;
		while (array[num] == 0)
		{
			num--;
		}
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array2, 0, array2.Length);
		return memoryStream;
	}
}
