/*
 * Loads a PDF from a file path, byte array or stream into a private in-memory copy, parses it, and
 * hands out lazily built, cached wrappers for attachments, bookmarks, form fields, document
 * information and conformance level. Every constructor copies its input through TrimTrailingZeros
 * and then calls Load. Load sets sourceStream, the cross table, the security state, the catalog,
 * the document information and the version, and later getters depend on Catalog and CrossTable
 * being set there. Save either copies the source bytes and appends to them, or rewrites through a
 * temporary fresh cross table. The signature methods read byte ranges back out of sourceStream.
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
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Returns the isLoaded flag. CheckMarkInfo sets it to true during Load when one of the catalog
	/// entries it inspects contains the key it looks for.
	/// </summary>
	internal bool IsMarked()
	{
		return isLoaded;
	}

	internal void SetMarked(bool value)
	{
		isLoaded = value;
	}

	/// <summary>
	/// Returns the single pageNumber field. This is separate from the pageNumbers collection that
	/// AddPageNumber fills.
	/// </summary>
	public override PdfPageNumber GetPageNumber()
	{
		return pageNumber;
	}

	/// <summary>
	/// The collection is created on first use. Setting pageNumbersChanged makes every later
	/// WriteDocument call RebuildPageNumbers, which indexes pageNumbers by page-tree kid. Only this
	/// method sets the flag, and it creates the collection first.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber value)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		pageNumbersChanged = true;
		pageNumbers.Add(value);
	}

	/// <summary>
	/// Reads and writes the fileName field. The password constructors store the given password here
	/// through SetPassword, in addition to the separate password field that Load passes to
	/// Security.Initialize.
	/// </summary>
	internal string GetPassword()
	{
		return fileName;
	}

	internal void SetPassword(string value)
	{
		fileName = value;
	}

	/// <summary>
	/// Built once and then cached. When the catalog entry does not dereference to a dictionary,
	/// CreateAttachments makes an empty collection and attaches it to a names dictionary it ensures
	/// exists. Otherwise the existing dictionary is wrapped and registered with the catalog.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (attachments == null)
		{
			DictionaryObject names = GetNamesDictionary();
			if (names == null)
			{
				CreateAttachments();
			}
			else
			{
				attachments = new PdfAttachmentCollection(names, CrossTable);
				Catalog.RegisterWrapper(attachments);
			}
		}
		return attachments;
	}

	/// <summary>
	/// Only the default value, CMYK and GrayScale pass through; any other stored value reads as
	/// RGB. The setter applies the same rule, so only these four values are ever stored.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (colorSpace == default(PdfColorSpace) || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
		{
			return colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == default(PdfColorSpace) || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			colorSpace = value;
		}
		else
		{
			colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Exposes the isEncrypted field. GetFormWidget reads it to decide whether to create and
	/// register an empty form when the catalog has none.
	/// </summary>
	public bool GetStrictParsing()
	{
		return isEncrypted;
	}

	public void SetStrictParsing(bool value)
	{
		isEncrypted = value;
	}

	/// <summary>
	/// Tries three sources in order. First, an existing dictionary found by GetPageTree is wrapped.
	/// Otherwise, when GetStrictParsing is true, an empty form is created and its reference is
	/// stored in the catalog. Failing both, the page annotations are scanned. formCreated limits
	/// that scan to the first call, so later calls on a document with no field annotations return
	/// null without rescanning.
	/// </summary>
	public override PdfForm GetFormWidget()
	{
		if (formWidget == null)
		{
			DictionaryObject acroForm = GetPageTree();
			if (acroForm != null)
			{
				formWidget = new PdfFormWidget(acroForm, CrossTable);
				Catalog.RegisterWrapper(formWidget);
			}
			else if (GetStrictParsing())
			{
				formWidget = new PdfFormWidget(CrossTable);
				Catalog.SetEntry(PdfNamedAction.DecryptString("", 16), new ObjectReference((IPdfWrapper)formWidget));
				Catalog.RegisterWrapper(formWidget);
			}
			if (formWidget == null && !formCreated)
			{
				formCreated = true;
				ImportPageFields();
			}
		}
		return formWidget;
	}

	/// <summary>
	/// tempForm only converts each terminal annotation into a field. The real formWidget is created
	/// on the first annotation that yields a field, so pages with no such annotations leave
	/// formWidget null. Pages that are not PdfPageWidget are skipped.
	/// </summary>
	private void ImportPageFields()
	{
		PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.SuppressFieldImport)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			if (page == null)
			{
				continue;
			}
			foreach (DictionaryObject annotation in page.TerminalAnnotation)
			{
				field = tempForm.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (formWidget == null)
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.RegisterWrapper(formWidget);
				}
				// Each annotation and its field are added in the same order, which keeps
				// TerminalFields and FieldsWidget aligned one-to-one.
				formWidget.TerminalFields.Add(annotation);
				formWidget.FieldsWidget.AddField(field);
			}
		}
	}

	/// <summary>
	/// When the catalog has the entry, the existing outline dictionary is wrapped and initialized
	/// once. When it does not, CreateBookmarks makes an empty collection and writes its reference
	/// into the catalog. Either way, later calls return the cached collection.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (Catalog.ContainsKey(PdfNamedAction.DecryptString("", 6)) && bookmarks == null)
		{
			DictionaryObject outlines = CrossReferenceTable.Dereference(Catalog.GetItem(PdfNamedAction.DecryptString("", 6))) as DictionaryObject;
			bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
			bookmarks.Initialize();
		}
		if (bookmarks == null)
		{
			bookmarks = CreateBookmarks();
		}
		return bookmarks;
	}

	/// <summary>
	/// Lazily creates a single DocumentCache bound to this document and reuses it afterwards.
	/// </summary>
	internal DocumentCache GetDocumentCache()
	{
		if (objectCache == null)
		{
			objectCache = new DocumentCache(this);
		}
		return objectCache;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	/// <summary>
	/// A non-default cached value is returned immediately. A default value causes a rescan on the
	/// next call.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (conformanceLevel != default(PdfConformanceLevel))
		{
			return conformanceLevel;
		}
		// Scans the output-intent array. The first dictionary element whose name entry equals the
		// first fixed value gives Pdf_A1B. An element whose name equals the second value, and
		// whose document information holds a matching string, gives Pdf_X1A2001. A result other
		// than Pdf_A1B is returned straight away, even if it is still the default. Pdf_A1B falls
		// through to the XMP scan, which can replace it.
		ArrayObject outputIntents = Catalog.GetItem(PdfNamedAction.DecryptString("", 16)) as ArrayObject;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.GetCount(); i++)
			{
				DictionaryObject intent = outputIntents.GetElement(i) as DictionaryObject;
				if (intent == null)
				{
					continue;
				}
				NameObject subtype = intent.GetItem(PdfNamedAction.DecryptString("", 16)) as NameObject;
				if (subtype.GetValue() == PdfNamedAction.DecryptString("", 16))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.GetValue() == PdfNamedAction.DecryptString("", 16) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 16)))
				{
					StringObject version = DocumentInformation.Dictionary.GetItem(PdfNamedAction.DecryptString("", 16)) as StringObject;
					if (version.GetValue() == PdfNamedAction.DecryptString("", 16))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
			if (conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return conformanceLevel;
			}
		}
		// Only the grandchildren of the xmpmeta element are examined. Each one is checked first by
		// its two attributes, then by its two child elements. The first match ends both loops, and
		// if nothing matches the result becomes None.
		string partName = PdfNamedAction.DecryptString("", 16);
		string conformanceName = PdfNamedAction.DecryptString("", 16);
		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// The found flag carries the inner loop's break out to this loop, because a break only
		// leaves the innermost loop.
		foreach (XmlNode node in xmpmeta.ChildNodes)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlAttribute partAttribute = child.Attributes[partName];
				XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
				if (partAttribute != null && conformanceAttribute != null
					&& partAttribute.Value == PdfNamedAction.DecryptString("", 16)
					&& conformanceAttribute.Value == PdfNamedAction.DecryptString("", 16))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				// Children whose inner XML lacks the marker text are skipped before the
				// element-based checks run.
				if (!child.InnerXml.Contains(PdfNamedAction.DecryptString("", 16)))
				{
					continue;
				}
				if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecryptString("", 16)
					&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecryptString("", 16))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecryptString("", 16)
					&& child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecryptString("", 16))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1A;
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
			conformanceLevel = PdfConformanceLevel.None;
		}
		return conformanceLevel;
	}

	/// <summary>
	/// The file stream is passed with closeStream true, so it is disposed once its bytes are
	/// copied. isNewDocument makes ReleaseResources close the copy later. filePath is kept so
	/// SaveToSourceFile can write back to the file.
	/// </summary>
	public LoadedPdfDocument(string filePath)
		: this(OpenFile(filePath), true)
	{
		isNewDocument = true;
		this.filePath = filePath;
	}

	/// <summary>
	/// With two arguments this binds to the public stream-and-password constructor, which throws
	/// when password is null.
	/// </summary>
	public LoadedPdfDocument(string filePath, string password)
		: this(OpenFile(filePath), password)
	{
		isNewDocument = true;
		SetPassword(password);
		this.filePath = filePath;
	}

	/// <summary>
	/// The MemoryStream created here is only read once by TrimTrailingZeros. The document then
	/// works on its own copy.
	/// </summary>
	public LoadedPdfDocument(byte[] data)
		: this(CreateStream(data), true)
	{
		isNewDocument = true;
	}

	public LoadedPdfDocument(byte[] data, string password)
		: this(CreateStream(data), password)
	{
		SetPassword(password);
		isNewDocument = true;
	}

	/// <summary>
	/// The caller's stream may be disposed right after copying, because Load works only on the copy
	/// returned by TrimTrailingZeros. tempStream is created first so that it exists even when a
	/// null stream throws.
	/// </summary>
	internal LoadedPdfDocument(Stream stream, bool closeStream)
	{
		tempStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
		}
		Stream content = TrimTrailingZeros(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		Load(content);
	}

	internal LoadedPdfDocument(Stream stream, string password, bool closeStream)
	{
		tempStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
		}
		Stream content = TrimTrailingZeros(stream);
		if (closeStream)
		{
			stream.Dispose();
		}
		// The password must be set before Load, because Load passes it by reference to
		// Security.Initialize.
		this.password = password;
		Load(content);
	}

	/// <summary>
	/// The caller's stream is read but never disposed here. The caller keeps ownership of it.
	/// </summary>
	public LoadedPdfDocument(Stream stream)
	{
		tempStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
		}
		Stream content = TrimTrailingZeros(stream);
		Load(content);
		isNewDocument = true;
	}

	public LoadedPdfDocument(Stream stream, string password)
	{
		tempStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
		}
		this.password = password;
		Stream content = TrimTrailingZeros(stream);
		Load(content);
	}

	/// <summary>
	/// The finalizer passes false so that page render contexts, which are managed objects, are not
	/// touched during finalization. The streams are still handled.
	/// </summary>
	~LoadedPdfDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException.
	/// Read-only files are opened with OpenRead directly. Other files are opened read-only with
	/// FileShare.Read, and an IOException falls back to OpenRead.
	/// </summary>
	private static Stream OpenFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
		}
		if (!File.Exists(path))
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
		}
		FileInfo fileInfo = new FileInfo(path);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		FileStream result;
		try
		{
			result = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			result = fileInfo.OpenRead();
		}
		return result;
	}

	/// <summary>
	/// A null array throws ArgumentNullException. Otherwise the array is wrapped in a MemoryStream
	/// without being copied.
	/// </summary>
	private static Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// The incremental branch needs three things: the security state has not changed since loading,
	/// the encryptor has not changed if the document is secured, and IncrementalUpdate is still on.
	/// In that case the output goes straight into sourceStream. Otherwise Save writes to
	/// tempStream, and only documents opened from a path go on to rewrite the file.
	/// </summary>
	public void SaveToSourceFile()
	{
		sourceStream.Position = 0L;
		if (!sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.DecryptString("", 9));
		}
		using (ObjectWriter writer = new ObjectWriter(sourceStream))
		{
			if (Security.Enabled == isSecured
				&& (!isSecured || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& sourceStream.CanWrite)
			{
				writer.SetPosition(0L);
				Save(sourceStream);
				return;
			}
			Save(tempStream);
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			// The file is opened without truncation and overwritten from its start with the
			// current bytes of sourceStream.
			using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
			{
				int length = (int)sourceStream.Length;
				sourceStream.Position = 0L;
				byte[] buffer = new byte[length];
				sourceStream.Read(buffer, 0, length);
				file.Write(buffer, 0, length);
				file.Flush();
			}
		}
	}

	/// <summary>
	/// Does nothing if a form already exists. Otherwise it creates an empty form, stores a
	/// reference to it in the catalog and registers it, so that later saves write it out.
	/// </summary>
	public void InitializeFormWidget()
	{
		if (formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.SetEntry(PdfNamedAction.DecryptString("", 15), new ObjectReference((IPdfWrapper)formWidget));
			Catalog.RegisterWrapper(formWidget);
		}
	}

	/// <summary>
	/// An empty or null name throws ArgumentException, a form with no fields throws
	/// ApplicationException, and an unknown name throws ApplicationException. A field with no
	/// signature dictionary returns false. Any exception inside the try block, including one from
	/// range validation, is rethrown as ArgumentException naming the signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 5));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecryptString("", 5));
		}
		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", 5), signatureName));
		}
		DictionaryObject fieldDictionary = field.Dictionary;
		try
		{
			DictionaryObject signature;
			if (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 5)) is ObjectReference)
			{
				signature = (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 5)) as ObjectReference).GetObject() as DictionaryObject;
			}
			else
			{
				signature = fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 5)) as DictionaryObject;
			}
			if (signature == null)
			{
				return false;
			}
			ArrayObject byteRange = signature.GetItem(PdfNamedAction.DecryptString("", 5)) as ArrayObject;
			byte[] signedBytes = ReadSignedBytes(byteRange);
			bool valid = StreamDecoder.Create(signature).Verify(signedBytes);
			// A cryptographically valid result is still rejected when the last byte range does not
			// end exactly at the end of the source. For example, ranges [0,100,300,50] end at 350,
			// so a 400-byte source fails. The source length here is the length after trailing zero
			// bytes were trimmed.
			if (valid)
			{
				int coveredLength = 0;
				if (byteRange.GetCount() >= 2)
				{
					int lastOffset = (byteRange.GetElement(byteRange.GetCount() - 2) as NumberObject).GetIntValue();
					int lastLength = (byteRange.GetElement(byteRange.GetCount() - 1) as NumberObject).GetIntValue();
					coveredLength = lastOffset + lastLength;
				}
				if (sourceStream.Length != coveredLength)
				{
					valid = false;
				}
			}
			return valid;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 5), signatureName));
		}
	}

	/// <summary>
	/// This is the negation of VerifySignature, so it throws the same exceptions for bad names or
	/// empty forms.
	/// </summary>
	internal bool HasInvalidSignature(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Fields are checked in form order and the first match wins. A field matches either by its
	/// Signature object's name or by a string entry in its dictionary. Fields that are not
	/// signature fields are skipped.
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
			DictionaryObject fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (fieldDictionary != null
				&& fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 3)) != null
				&& (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 3)) as StringObject).GetValue() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as any signature field holds an array of dictionaries in which one
	/// dictionary's dereferenced string entry equals a fixed value. Failing that, it returns
	/// whether the catalog's dereferenced dictionary contains a given key. It returns false when
	/// that dictionary is absent.
	/// </summary>
	internal bool VerifyAllSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecryptString("", 12));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			DictionaryObject fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 12)))
			{
				continue;
			}
			ArrayObject references = CrossReferenceTable.Dereference(fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 12))) as ArrayObject;
			foreach (DictionaryObject reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.DecryptString("", 12))
					&& (CrossReferenceTable.Dereference(reference.GetItem(PdfNamedAction.DecryptString("", 12))) as StringObject).GetValue() == PdfNamedAction.DecryptString("", 12))
				{
					return true;
				}
			}
		}
		DictionaryObject permissions = CrossReferenceTable.Dereference(Catalog.GetItem(PdfNamedAction.DecryptString("", 12))) as DictionaryObject;
		if (permissions == null)
		{
			return false;
		}
		return permissions.ContainsKey(PdfNamedAction.DecryptString("", 12));
	}

	/// <summary>
	/// Uses the same validation and matching as VerifyAllSignatures, but removes each matching
	/// field from FieldsWidget. It also deletes the key from the catalog's dictionary when present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecryptString("", 8));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			DictionaryObject fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 8)))
			{
				continue;
			}
			ArrayObject references = CrossReferenceTable.Dereference(fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 8))) as ArrayObject;
			foreach (DictionaryObject reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.DecryptString("", 8))
					&& (CrossReferenceTable.Dereference(reference.GetItem(PdfNamedAction.DecryptString("", 8))) as StringObject).GetValue() == PdfNamedAction.DecryptString("", 8))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		DictionaryObject permissions = CrossReferenceTable.Dereference(Catalog.GetItem(PdfNamedAction.DecryptString("", 8))) as DictionaryObject;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.DecryptString("", 8)))
		{
			permissions.RemoveKey(PdfNamedAction.DecryptString("", 8));
		}
	}

	/// <summary>
	/// Returns null in three cases: the signature dictionary is not found, its entry is an
	/// EncodedStream, or decoding throws. FindSignatureDictionary can still throw for an empty name
	/// or an empty form.
	/// </summary>
	internal byte[] ReadSignatureStream(string signatureName)
	{
		DictionaryObject signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		try
		{
			IPdfObject contents = signature.GetItem(PdfNamedAction.DecryptString("", 17));
			if (contents is EncodedStream)
			{
				return null;
			}
			return StreamDecoder.Create(signature).GetData();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Returns null when no dictionary is found. A missing or non-string entry is rethrown as
	/// ArgumentException naming the signature.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		DictionaryObject signature = FindSignatureDictionary(signatureName);
		if (signature == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			result = (signature.GetItem(PdfNamedAction.DecryptString("", 9)) as StringObject).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.DecryptString("", 9), signatureName));
		}
		return result;
	}

	/// <summary>
	/// Validates its input the same way as VerifySignature. It returns the dictionary of the first
	/// signature field whose string entry equals the name, following an ObjectReference when the
	/// entry is one. It returns null when no field matches.
	/// </summary>
	internal DictionaryObject FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 17));
		}
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecryptString("", 17));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			DictionaryObject fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) == null)
			{
				continue;
			}
			if ((fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) as StringObject).GetValue() != signatureName)
			{
				continue;
			}
			if (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) is ObjectReference)
			{
				return (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) as ObjectReference).GetObject() as DictionaryObject;
			}
			return fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) as DictionaryObject;
		}
		return null;
	}

	/// <summary>
	/// The byte range is read as pairs of (offset, length), and a trailing odd element is ignored
	/// because the loop runs Count/2 times. The first pass checks that every pair lies inside the
	/// source and that the total fits, before anything is allocated. For example, [0,100,300,50]
	/// yields a 150-byte buffer holding bytes 0–99 followed by bytes 300–349.
	/// </summary>
	private byte[] ReadSignedBytes(ArrayObject byteRange)
	{
		long sourceLength = sourceStream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetElement(2 * i) as NumberObject).GetIntValue();
			int count = (byteRange.GetElement(2 * i + 1) as NumberObject).GetIntValue();
			if (start < 0 || count < 0 || (long)start + count > sourceLength)
			{
				throw new InvalidDataException();
			}
			length += count;
			if (length > sourceLength)
			{
				throw new InvalidDataException();
			}
		}
		byte[] buffer = new byte[(int)length];
		int offset = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int count = (byteRange.GetElement(2 * i + 1) as NumberObject).GetIntValue();
			ReadSource(buffer, (byteRange.GetElement(2 * i) as NumberObject).GetIntValue(), offset, count);
			offset += count;
		}
		return buffer;
	}

	/// <summary>
	/// Saves and restores the stream position, so reading a range does not move sourceStream for
	/// other readers. It returns the count that Read reports.
	/// </summary>
	private int ReadSource(byte[] buffer, int position, int offset, int count)
	{
		long savedPosition = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(savedPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection and makes sure the catalog has a names dictionary to attach
	/// it to.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.EnsureNamesDictionary();
		Catalog.GetNamesDictionary().SetAttachments(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces any cached collection and overwrites the catalog entry with a reference to the new,
	/// empty collection.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetEntry(PdfNamedAction.DecryptString("", 14), new ObjectReference((IPdfWrapper)bookmarks));
		return bookmarks;
	}

	public override void Save(Stream stream)
	{
		using (ObjectWriter writer = new ObjectWriter(stream))
		{
			PrepareForSave();
			// Incremental saving also needs the version read from the source now to equal
			// FileStructure.Version, so a changed version forces a full rewrite.
			// ReadVersion(false) is used so this check cannot turn IncrementalUpdate off.
			if (Security.Enabled == isSecured
				&& (!isSecured || !Security.Encryptor.HasChanged())
				&& FileStructure.IncrementalUpdate
				&& ReadVersion(false) == FileStructure.Version)
			{
				// The whole original file is written first and the new objects are appended after
				// it. isSaved is set before WriteDocument runs.
				CopySourceTo(writer);
				isSaved = true;
				WriteDocument(writer);
				return;
			}
			// A full rewrite goes through a fresh cross table over the same stream and document.
			// Trailer entries whose lowercased key matches a fixed name are copied into it.
			CrossReferenceTable crossTable = CrossTable;
			base.SetCrossTable(new CrossReferenceTable(crossTable.GetStream(), crossTable.GetDocument()));
			CrossTable.SetDocument(this);
			if (crossTable.GetTrailer() != null)
			{
				foreach (KeyValuePair<NameObject, IPdfObject> entry in crossTable.GetTrailer().GetItems())
				{
					if (entry.Key != null && entry.Key.GetValue().ToLower() == PdfNamedAction.DecryptString("", 2))
					{
						CrossTable.GetTrailer().GetItems().Add(entry.Key, entry.Value);
					}
				}
			}
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				// The original cross table is restored even when writing throws, so the loaded
				// document remains usable afterwards.
				base.SetCrossTable(crossTable);
			}
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there is at least one field to add and none exists yet. Each
		// field is then attached to the given page.
		if (fields.Count > 0 && Form == null)
		{
			InitializeFormWidget();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.AddField(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ArrayObject> arrays)
	{
		return Pages.ClonePage(document, page, arrays);
	}

	/// <summary>
	/// Usually already set by SynchronizeDocumentInformation during Load. When the trailer entry
	/// does not dereference to a dictionary, the base class's information object is used.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (documentInfo == null)
		{
			DictionaryObject trailer = CrossTable.GetTrailer();
			DictionaryObject info = CrossReferenceTable.Dereference(trailer.GetItem(PdfNamedAction.DecryptString("", 12))) as DictionaryObject;
			if (info == null)
			{
				documentInfo = base.DocumentInformation;
			}
			else
			{
				documentInfo = new PdfDocumentInformation(info, Catalog);
			}
		}
		return documentInfo;
	}

	/// <summary>
	/// If Form is not a PdfFormWidget, InitializeFormWidget runs. That call only creates a form
	/// when formWidget is null.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			InitializeFormWidget();
		}
		return Form;
	}

	public override void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// isDisposed is set first, so repeated calls from Dispose, Close or the finalizer do nothing.
	/// sourceStream is closed only when isNewDocument is set, but tempStream is always closed. The
	/// cached wrappers are then dropped.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (isDisposed)
		{
			return;
		}
		isDisposed = true;
		if (disposing)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PageRenderContext renderContext = page.RenderPage;
				if (renderContext != null)
				{
					renderContext.Dispose();
				}
			}
		}
		if (isNewDocument && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}
		if (tempStream != null)
		{
			tempStream.Close();
			tempStream = null;
		}
		sourceStream = null;
		formWidget = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// The sections are cleared and the base close runs before Dispose. Dispose is called whatever
	/// the dispose argument is.
	/// </summary>
	public override void Close(bool dispose)
	{
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, so the clone shares sourceStream, the cross table and
	/// every cached wrapper with this document.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Builds a fresh number array under the label dictionary, creating that dictionary if it is
	/// missing. For each kid of the resolved pages dictionary, it writes the kid's starting page
	/// index followed by its page-number element. For example, kids holding 3 and 2 entries produce
	/// [0, n0, 3, n1]. A null entry in pageNumbers becomes a default PdfPageNumber.
	/// </summary>
	internal void RebuildPageNumbers()
	{
		DictionaryObject pageLabels = Catalog.GetItem(PdfNamedAction.DecryptString("", 13)) as DictionaryObject;
		if (pageLabels == null)
		{
			pageLabels = new DictionaryObject();
			Catalog.SetItem(PdfNamedAction.DecryptString("", 13), pageLabels);
		}
		ArrayObject numbers = new ArrayObject();
		pageLabels.SetItem(PdfNamedAction.DecryptString("", 13), numbers);
		IPdfObject pagesObject = Catalog.GetItem(PdfNamedAction.DecryptString("", 13));
		DictionaryObject pagesDictionary = CrossTable.ResolveObject(pagesObject) as DictionaryObject;
		ArrayObject kids = pagesDictionary.GetItem(PdfNamedAction.DecryptString("", 13)) as ArrayObject;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.Add(new NumberObject(pageIndex));
			ObjectReference kidReference = kids.GetElement(i) as ObjectReference;
			DictionaryObject kid = CrossTable.ResolveObject(kidReference) as DictionaryObject;
			ArrayObject kidPages = kid.GetItem(PdfNamedAction.DecryptString("", 13)) as ArrayObject;
			pageIndex += kidPages.GetCount();
			numbers.Add(((IPdfWrapper)number).GetElement());
		}
	}

	/// <summary>
	/// Returns isSecured, which Security.Initialize sets during Load.
	/// </summary>
	internal override bool IsEncrypted()
	{
		return isSecured;
	}

	/// <summary>
	/// Requires a readable, seekable stream; the MemoryStream from TrimTrailingZeros is both.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
		}
		sourceStream = stream;
		DocumentTrailer trailer = new DocumentTrailer();
		base.SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		CrossReferenceTable crossTable = new CrossReferenceTable(stream, this);
		// When the parser reports the cross-reference data invalid, CrossReferenceReader scans the
		// stream for entries and the parser rebuilds its table from them.
		if (!crossTable.GetParser().IsValid)
		{
			CrossReferenceReader reader = new CrossReferenceReader(stream, crossTable.GetParser());
			Dictionary<long, XrefEntry> entries = reader.ReadEntries();
			crossTable.GetParser().RebuildEntries(entries, crossTable);
		}
		// The order of these steps matters. CreateCatalog reads CrossTable,
		// SynchronizeDocumentInformation reads isSecured and Catalog, and ReadVersion reads
		// Catalog. Each step must therefore follow the ones that set what it uses.
		base.SetCrossTable(crossTable);
		isSecured = Security.Initialize(ref password);
		base.SetCatalog(CreateCatalog());
		SynchronizeDocumentInformation();
		LoadVersion();
		LoadStructureInfo();
		if (Catalog.ContainsKey(PdfNamedAction.DecryptString("", 18)))
		{
			IPdfObject structure = Catalog.GetItem(PdfNamedAction.DecryptString("", 18));
			if (structure is DocumentStructure && (structure as DocumentStructure).IsMarked())
			{
				HandleMarkedDocument();
			}
		}
	}

	private void HandleMarkedDocument()
	{
	}

	/// <summary>
	/// Reads a dictionary nested under the raw catalog dictionary. When that dictionary holds a
	/// DocumentStructure under the key, TaggedPdf is set from its IsMarked value.
	/// </summary>
	private void LoadStructureInfo()
	{
		DictionaryObject catalogDictionary = CrossTable.GetCatalogDictionary().GetItem(PdfNamedAction.DecryptString("", 8)) as DictionaryObject;
		if (catalogDictionary != null && catalogDictionary.ContainsKey(PdfNamedAction.DecryptString("", 8)))
		{
			DocumentStructure structure = catalogDictionary.GetItem(PdfNamedAction.DecryptString("", 8)) as DocumentStructure;
			FileStructure.TaggedPdf = structure.IsMarked();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is read. ReadVersion(true) may also turn off
	/// IncrementalUpdate.
	/// </summary>
	private void LoadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Falls back to Version1_5 in three cases: the first token lacks the fixed prefix, there is no
	/// second token, or the token is not in the map. A catalog version entry replaces the header
	/// token when the header token compares lower than it.
	/// </summary>
	private PdfVersion ReadVersion(bool loading)
	{
		PdfVersion version = PdfVersion.Version1_5;
		ObjectReader reader = new ObjectReader(sourceStream);
		reader.SetPosition(0L);
		string header = reader.ReadToken();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.DecryptString("", 0)))
		{
			IPdfObject versionObject = Catalog.GetItem(PdfNamedAction.DecryptString("", 0));
			if (versionObject is ObjectReference)
			{
				versionObject = (versionObject as ObjectReference).GetObject();
			}
			catalogVersion = string.Concat(PdfNamedAction.DecryptString("", 0), (versionObject as NameObject).GetValue());
		}
		if (!header.StartsWith(PdfNamedAction.DecryptString("", 0)))
		{
			return version;
		}
		header = reader.ReadToken();
		if (header == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		// The static map is built once and shared by all documents. Its eight keys map to indexes
		// 0–7, which the switch turns into versions.
		if (VersionMap.Versions == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(8);
			versions.Add(PdfNamedAction.DecryptString("", 0), 0);
			versions.Add(PdfNamedAction.DecryptString("", 0), 1);
			versions.Add(PdfNamedAction.DecryptString("", 0), 2);
			versions.Add(PdfNamedAction.DecryptString("", 0), 3);
			versions.Add(PdfNamedAction.DecryptString("", 0), 4);
			versions.Add(PdfNamedAction.DecryptString("", 0), 5);
			versions.Add(PdfNamedAction.DecryptString("", 0), 6);
			versions.Add(PdfNamedAction.DecryptString("", 0), 7);
			VersionMap.Versions = versions;
		}
		int index;
		if (!VersionMap.Versions.TryGetValue(header, out index))
		{
			return version;
		}
		switch (index)
		{
		case 0:
			version = PdfVersion.Version1_0;
			break;
		case 1:
			version = PdfVersion.Version1_1;
			break;
		case 2:
			version = PdfVersion.Version1_2;
			// When the header maps to index 2 during loading, incremental updates are turned off,
			// so every later Save does a full rewrite.
			if (loading)
			{
				FileStructure.IncrementalUpdate = false;
			}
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
	/// The raw catalog dictionary is replaced in PdfObjects by its wrapper, so later lookups of
	/// that object reach the DocumentCatalog. CheckMarkInfo then sets the marked flag.
	/// </summary>
	private DocumentCatalog CreateCatalog()
	{
		DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.GetCatalogDictionary());
		PdfObjects.Replace(CrossTable.GetCatalogDictionary(), catalog);
		CheckMarkInfo(catalog);
		return catalog;
	}

	/// <summary>
	/// First checks one catalog entry, whether given as a reference or inline, for a key. If that
	/// does not mark the document, it checks a second entry the same way. It can only set the flag
	/// to true and never clears it.
	/// </summary>
	private void CheckMarkInfo(DictionaryObject catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 15)))
		{
			if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is ObjectReference)
			{
				ObjectReference reference = catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as ObjectReference;
				DictionaryObject markInfo = reference.GetObject() as DictionaryObject;
				if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecryptString("", 15)))
				{
					SetMarked(true);
				}
			}
			else if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is DictionaryObject)
			{
				DictionaryObject markInfo = catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as DictionaryObject;
				if (markInfo.ContainsKey(PdfNamedAction.DecryptString("", 15)))
				{
					SetMarked(true);
				}
				else if (markInfo.ContainsKey(PdfNamedAction.DecryptString("", 15)))
				{
					SetMarked(true);
				}
			}
		}
		if (IsMarked() || !catalog.ContainsKey(PdfNamedAction.DecryptString("", 15)))
		{
			return;
		}
		if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is ObjectReference)
		{
			ObjectReference reference = catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as ObjectReference;
			DictionaryObject structure = reference.GetObject() as DictionaryObject;
			if (structure != null && structure.ContainsKey(PdfNamedAction.DecryptString("", 15)))
			{
				SetMarked(true);
				return;
			}
			if (structure != null && structure.ContainsKey(PdfNamedAction.DecryptString("", 15)))
			{
				SetMarked(true);
			}
		}
		else if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is DictionaryObject)
		{
			DictionaryObject structure = catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as DictionaryObject;
			if (structure.ContainsKey(PdfNamedAction.DecryptString("", 15)))
			{
				SetMarked(true);
				return;
			}
			if (structure.ContainsKey(PdfNamedAction.DecryptString("", 15)))
			{
				SetMarked(true);
			}
		}
	}

	/// <summary>
	/// A referenced information dictionary is dereferenced directly. An inline one is wrapped in a
	/// new ObjectReference and then decrypted by the security handler.
	/// </summary>
	private void SynchronizeDocumentInformation()
	{
		DictionaryObject info = null;
		IPdfObject infoObject = CrossTable.GetTrailer().GetItem(PdfNamedAction.DecryptString("", 0));
		if (infoObject != null)
		{
			if (infoObject is ObjectReference)
			{
				info = CrossReferenceTable.Dereference(infoObject) as DictionaryObject;
			}
			else
			{
				ObjectReference reference = new ObjectReference(infoObject);
				info = CrossReferenceTable.Dereference(reference) as DictionaryObject;
				if (info != null)
				{
					CrossTable.GetSecurityHandler().Decrypt(info);
				}
			}
		}
		// For secured documents that have XMP metadata, each of six existing information entries
		// is overwritten with its XMP value. This happens only when the XMP value is non-empty and
		// differs from the stored string. Dates are written through a fixed format string.
		if (info != null && isSecured && Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), new StringObject(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0))
				&& metadata.DublinCoreSchema.GetCreator().GetValues() != null
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetValues()[0] != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), new StringObject(metadata.DublinCoreSchema.GetCreator().GetValues()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), new StringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as StringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), new StringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as StringObject).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetItem(PdfNamedAction.DecryptString("", 0), new StringObject(createDate.ToString(PdfNamedAction.DecryptString("", 0))));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as StringObject).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetItem(PdfNamedAction.DecryptString("", 0), new StringObject(modifyDate.ToString(PdfNamedAction.DecryptString("", 0))));
			}
		}
		// The dictionary is wrapped, and its raw object is replaced in PdfObjects by the wrapper's
		// element, so the two stay the same object.
		if (info != null)
		{
			documentInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Replace(info, ((IPdfWrapper)documentInfo).GetElement());
		}
	}

	/// <summary>
	/// Returns the dictionary that a catalog entry dereferences to. It returns null when that entry
	/// is absent or not a dictionary. When the dictionary's array entry is empty, the same entry is
	/// dereferenced again.
	/// </summary>
	internal DictionaryObject GetPageTree()
	{
		DocumentCatalog catalog = Catalog;
		DictionaryObject acroForm = CrossReferenceTable.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 4))) as DictionaryObject;
		ArrayObject fields = new ArrayObject();
		if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.DecryptString("", 4)))
		{
			fields = acroForm.GetItem(PdfNamedAction.DecryptString("", 4)) as ArrayObject;
		}
		if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 4)) && fields.GetCount() == 0)
		{
			acroForm = CrossReferenceTable.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 4))) as DictionaryObject;
		}
		return acroForm;
	}

	/// <summary>
	/// Returns null when the catalog entry is absent or not a dictionary. GetAttachments then
	/// creates a new collection instead.
	/// </summary>
	private DictionaryObject GetNamesDictionary()
	{
		DocumentCatalog catalog = Catalog;
		return CrossReferenceTable.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 17))) as DictionaryObject;
	}

	/// <summary>
	/// Page labels are rebuilt only when AddPageNumber was called. pageNumbersChanged is never
	/// cleared, so every later save rebuilds them again.
	/// </summary>
	private void WriteDocument(ObjectWriter writer)
	{
		writer.SetDocument(this);
		if (pageNumbersChanged)
		{
			RebuildPageNumbers();
		}
		CrossTable.Save(writer);
		TrailerWriter trailerWriter = new TrailerWriter(writer);
		base.SetTrailerWriter(trailerWriter);
	}

	/// <summary>
	/// Reads the whole source into memory and writes it out before any new objects. This copy forms
	/// the base of an incremental save.
	/// </summary>
	private void CopySourceTo(ObjectWriter writer)
	{
		long length = sourceStream.Length;
		byte[] buffer = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Reads the stream from position 0 to its end, moving the caller's stream position. It drops
	/// trailing zero bytes and returns a new MemoryStream left positioned at its end. For example,
	/// 10 bytes whose last 3 are zero give a 7-byte copy.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
	{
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
		data = null;
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
