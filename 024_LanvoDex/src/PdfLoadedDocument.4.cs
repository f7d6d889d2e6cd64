/*
 * Loads a PDF from a file path, byte array or stream into a private in-memory copy, then resolves
 * its cross-reference data, encryption, catalog and header version. Every constructor passes its
 * input through RemoveTrailingZeros and then LoadDocument, which sets documentStream, the cross
 * table, decryption state and catalog in that order; later members read that shared state.
 * Attachments, form, bookmarks and conformance level are built lazily from the catalog and cached
 * in fields. Saving either copies the original bytes and appends changes, or rewrites the whole
 * document through a temporary cross table. Signature checks read signed byte ranges back from
 * documentStream, and Dispose releases page renderers and streams and clears cached members.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class PdfLoadedDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set by CheckCatalog when particular catalog entries are present; exposed through IsDirty.
	/// </summary>
	private bool isDirty;

	private PdfPageNumber pageNumber;

	/// <summary>
	/// Created on the first PageNumber assignment; BuildPageIndex reads it by position, one entry
	/// per kid of the page tree root.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// Makes WriteDocument rebuild the page label array before the cross table is written.
	/// </summary>
	private bool pageNumbersChanged;

	private string password;

	private PdfAttachmentCollection attachments;

	private PdfColorSpace colorSpace;

	/// <summary>
	/// Lets Form create an empty form when the catalog has no form dictionary.
	/// </summary>
	private bool hasForm;

	private PdfFormWidget form;

	/// <summary>
	/// Ensures the page annotation scan in LoadFormFields runs at most once per document.
	/// </summary>
	private bool formFieldsLoaded;

	private PdfBookmarkCollection bookmarks;

	private DocumentReader reader;

	/// <summary>
	/// Detection cache; PdfConformanceLevel.None means "not detected yet", so a None result is
	/// recomputed on the next read.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;

	/// <summary>
	/// Dispose closes documentStream only when this is true.
	/// </summary>
	private bool ownsStream;

	/// <summary>
	/// Set only by the path constructors; SaveToFile writes to this file when it is non-empty.
	/// </summary>
	private string fileName;

	/// <summary>
	/// Passed by ref to Security.Decrypt inside LoadDocument, so it must be assigned before
	/// LoadDocument runs.
	/// </summary>
	private string openPassword;

	/// <summary>
	/// Receives the full rewrite in SaveToFile when the in-place incremental path is not taken.
	/// </summary>
	private MemoryStream saveStream;

	/// <summary>
	/// The MemoryStream copy made by RemoveTrailingZeros; version detection, incremental copying
	/// and signature byte ranges all read from it.
	/// </summary>
	private Stream documentStream;

	/// <summary>
	/// Result of Security.Decrypt; Save and SaveToFile compare it with Security.Enabled to decide
	/// whether an incremental save is possible.
	/// </summary>
	private bool isEncrypted;

	/// <summary>
	/// Makes Dispose(bool) run its cleanup only once.
	/// </summary>
	private bool disposed;

	/// <summary>
	/// Set after Save takes the incremental path.
	/// </summary>
	private bool incrementalSaved;

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			// Each assignment appends rather than replaces, so the nth value set labels the nth
			// kid in BuildPageIndex.
			pageNumbersChanged = true;
			pageNumbers.Add(value);
		}
	}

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

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// Built once; with no attachments dictionary in the catalog, CreateAttachments makes
			// an empty collection registered under the catalog's names dictionary, otherwise the
			// existing dictionary is wrapped and registered with the catalog.
			if (attachments == null)
			{
				DictionaryObject attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary == null)
				{
					CreateAttachments();
				}
				else
				{
					attachments = new PdfAttachmentCollection(attachmentsDictionary, base.CrossTable);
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
			// Only RGB, GrayScale and CMYK are kept; any other stored value reads as RGB, and the
			// setter stores RGB for any other value.
			if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK)
			{
				return colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
			{
				colorSpace = value;
			}
			else
			{
				colorSpace = PdfColorSpace.RGB;
			}
		}
	}

	public bool HasForm
	{
		get
		{
			return hasForm;
		}
		set
		{
			hasForm = value;
		}
	}

	public override PdfForm Form
	{
		get
		{
			if (form != null)
			{
				return form;
			}
			// A non-null dictionary means the catalog already holds form data, which is wrapped
			// instead of creating a new form.
			DictionaryObject formDictionary = FindPagesRoot();
			if (formDictionary != null)
			{
				form = new PdfFormWidget(formDictionary, base.CrossTable);
				Catalog.Register(form);
			}
			else if (HasForm)
			{
				form = new PdfFormWidget(base.CrossTable);
				Catalog.SetItem(PdfNamedAction.b("", 17), new ReferenceHolder(form));
				Catalog.Register(form);
			}
			// With still no form, the page annotations are scanned once; LoadFormFields may assign
			// form, or leave it null when no annotation yields a field.
			if (form == null && !formFieldsLoaded)
			{
				formFieldsLoaded = true;
				LoadFormFields();
			}
			// The boolean entry is copied into the form; when it is missing or not a
			// BooleanObject, the form gets false.
			if (formDictionary != null)
			{
				if (formDictionary.ContainsKey(PdfNamedAction.b("", 17)) && formDictionary.GetValue(PdfNamedAction.b("", 17)) is BooleanObject needAppearances)
				{
					form.SetNeedAppearances(needAppearances.GetValue());
				}
				else
				{
					form.SetNeedAppearances(false);
				}
			}
			return form;
		}
	}

	private void LoadFormFields()
	{
		// A global switch that skips the annotation scan entirely, leaving form null.
		if (PdfPageBase.IgnoreFormFields)
		{
			return;
		}
		// This temporary widget only serves as a field factory; created fields go into form, which
		// is built and registered on the first recognised annotation.
		PdfFormWidget formWidget = new PdfFormWidget(base.CrossTable);
		PdfField field = null;
		for (int i = 0; i < Pages.Count; i++)
		{
			if (!(Pages[i] is PdfPageWidget pageWidget))
			{
				continue;
			}
			foreach (DictionaryObject annotation in pageWidget.TerminalAnnotation)
			{
				field = formWidget.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (form == null)
				{
					form = new PdfFormWidget(base.CrossTable);
					Catalog.Register(form);
				}
				// Both the raw annotation dictionary and the field built from it are recorded on
				// the form.
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.AddField(field);
			}
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// Parsed once from the catalog entry when present; otherwise CreateBookmarks makes an
			// empty collection and links it into the catalog.
			if (Catalog.ContainsKey(PdfNamedAction.b("", 5)) && bookmarks == null)
			{
				DictionaryObject outlines = ObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 5))) as DictionaryObject;
				bookmarks = new PdfBookmarkCollection(outlines, base.CrossTable);
				bookmarks.Initialize();
			}
			else if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	internal DocumentReader GetReader()
	{
		// One reader per document, created on first use.
		if (reader == null)
		{
			reader = new DocumentReader(this);
		}
		return reader;
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A detected level is returned without rescanning until the setter changes it.
			if (conformanceLevel != PdfConformanceLevel.None)
			{
				return conformanceLevel;
			}
			// Output intent entries may be direct dictionaries or references; both are resolved,
			// and anything else is skipped.
			ArrayObject outputIntents = Catalog.GetValue(PdfNamedAction.b("", 14)) as ArrayObject;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					DictionaryObject intent = outputIntents.GetItem(i) as DictionaryObject;
					if (intent == null && outputIntents.GetItem(i) is ReferenceHolder reference)
					{
						intent = reference.GetObject() as DictionaryObject;
					}
					if (intent == null)
					{
						continue;
					}
					NameObject subtype = intent.GetValue(PdfNamedAction.b("", 14)) as NameObject;
					if (subtype.GetValue() == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == PdfNamedAction.b("", 14) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 14)))
					{
						PdfString trapped = DocumentInformation.Dictionary.GetValue(PdfNamedAction.b("", 14)) as PdfString;
						if (trapped.GetValue() == PdfNamedAction.b("", 14))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// When output intents exist and no PDF/A-1b intent matched, the intent result (PDF/X
			// or None) is returned without reading XMP; a PDF/A-1b match continues to the XMP
			// check, which sets None if XMP has no match.
			if (outputIntents != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
			{
				return conformanceLevel;
			}
			string propertyName = PdfNamedAction.b("", 14);
			string valueName = PdfNamedAction.b("", 14);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			// Each XMP description's children are tested first as an attribute pair, then as a
			// child-element pair; the first match sets flag and breaks out of both loops.
			foreach (XmlNode description in xmpmeta.ChildNodes)
			{
				foreach (XmlNode xmlNode in description.ChildNodes)
				{
					XmlAttribute xmlAttribute = xmlNode.Attributes[propertyName];
					XmlAttribute xmlAttribute2 = xmlNode.Attributes[valueName];
					if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.b("", 14) && xmlAttribute2.Value == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					// Nodes whose inner XML lacks the marker text are skipped before the element
					// lookups.
					if (!xmlNode.InnerXml.Contains(PdfNamedAction.b("", 14)))
					{
						continue;
					}
					if (xmlNode[propertyName] != null && xmlNode[propertyName].InnerText == PdfNamedAction.b("", 14) && xmlNode[valueName] != null && xmlNode[valueName].InnerText == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (xmlNode[propertyName] != null && xmlNode[propertyName].InnerText == PdfNamedAction.b("", 14) && xmlNode[valueName] != null && xmlNode[valueName].InnerText == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1A;
						flag = true;
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
			// No XMP match stores None, so the next read scans again.
			if (!flag)
			{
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
	/// Chains with closeSource true, so the file handle is disposed as soon as its bytes are
	/// copied; ownsStream is set after loading finishes.
	/// </summary>
	public PdfLoadedDocument(string fileName)
		: this(OpenFile(fileName), true)
	{
		ownsStream = true;
		this.fileName = fileName;
	}

	public PdfLoadedDocument(string fileName, string password)
		: this(OpenFile(fileName), password)
	{
		ownsStream = true;
		Password = password;
		this.fileName = fileName;
	}

	/// <summary>
	/// The array is wrapped by OpenData, copied by RemoveTrailingZeros and the wrapper disposed, so
	/// later changes to the caller's array do not affect the document.
	/// </summary>
	public PdfLoadedDocument(byte[] data)
		: this(OpenData(data), true)
	{
		ownsStream = true;
	}

	public PdfLoadedDocument(byte[] data, string password)
		: this(OpenData(data), password)
	{
		Password = password;
		ownsStream = true;
	}

	internal PdfLoadedDocument(Stream source, bool closeSource)
	{
		// saveStream is allocated before the null check, so it exists even when the constructor
		// throws.
		saveStream = new MemoryStream();
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		// The document works on a trimmed copy; the source is only disposed when closeSource is
		// true.
		Stream stream = RemoveTrailingZeros(source);
		if (closeSource)
		{
			source.Dispose();
		}
		LoadDocument(stream);
	}

	internal PdfLoadedDocument(Stream source, string password, bool closeSource)
	{
		saveStream = new MemoryStream();
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		Stream stream = RemoveTrailingZeros(source);
		if (closeSource)
		{
			source.Dispose();
		}
		// The password must be stored before LoadDocument, which hands it to decryption.
		openPassword = password;
		LoadDocument(stream);
	}

	public PdfLoadedDocument(Stream source)
	{
		saveStream = new MemoryStream();
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// The caller's stream is copied and never disposed; ownsStream refers to the in-memory
		// copy.
		LoadDocument(RemoveTrailingZeros(source));
		ownsStream = true;
	}

	public PdfLoadedDocument(Stream source, string password)
	{
		saveStream = new MemoryStream();
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		// Unlike the string overloads, a null password is rejected here.
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		openPassword = password;
		LoadDocument(RemoveTrailingZeros(source));
	}

	~PdfLoadedDocument()
	{
		// Finalizer path passes false, so page renderers are not touched during finalization.
		Dispose(false);
	}

	private static Stream OpenFile(string fileName)
	{
		// Null path gives ArgumentNullException; a path that does not exist gives
		// ArgumentException.
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		if (!System.IO.File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
		}
		FileInfo fileInfo = new FileInfo(fileName);
		// Read-only files are opened with OpenRead; others are first opened with FileShare.Read,
		// falling back to OpenRead when that raises IOException. Both open with read access only.
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (flag)
		{
			return fileInfo.OpenRead();
		}
		FileStream fileStream;
		try
		{
			fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			fileStream = fileInfo.OpenRead();
		}
		return fileStream;
	}

	private static Stream OpenData(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		// MemoryStream(byte[]) wraps the caller's array without copying; RemoveTrailingZeros makes
		// the copy.
		MemoryStream result = new MemoryStream(data);
		return result;
	}

	public void SaveToFile()
	{
		documentStream.Position = 0L;
		// documentStream is the MemoryStream from RemoveTrailingZeros, so this check passes for
		// every constructor.
		if (!documentStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 0));
		}
		using (OutputWriter writer = new OutputWriter(documentStream))
		{
			// Same test as Save's incremental path without the version comparison: encryption
			// state unchanged and incremental updates allowed means the document is saved into
			// documentStream itself.
			if (Security.Enabled == isEncrypted && !(isEncrypted && Security.Encryptor.IsChanged()) && FileStructure.IncrementalUpdate && documentStream.CanWrite)
			{
				writer.SetPosition(0L);
				Save(documentStream);
			}
			else
			{
				// Otherwise the complete document goes to saveStream, and for path-loaded
				// documents documentStream's bytes are written to the original file.
				Save(saveStream);
				if (!string.IsNullOrEmpty(fileName))
				{
					using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Write))
					{
						int count = (int)documentStream.Length;
						documentStream.Position = 0L;
						byte[] array = new byte[count];
						documentStream.Read(array, 0, count);
						fileStream.Write(array, 0, count);
						fileStream.Flush();
					}
				}
			}
		}
	}

	public void InitializeForm()
	{
		// Idempotent: creates, links and registers an empty form only when none is cached.
		if (form == null)
		{
			form = new PdfFormWidget(base.CrossTable);
			Catalog.SetItem(PdfNamedAction.b("", 17), new ReferenceHolder(form));
			Catalog.Register(form);
		}
	}

	internal override bool VerifySignature(string signatureName)
	{
		// Null and empty names raise ArgumentException before the form is touched.
		if (signatureName == null)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		if (signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		// A form with no fields raises ApplicationException rather than returning false.
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 18), signatureName));
		}
		DictionaryObject fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		try
		{
			DictionaryObject dictionary;
			// The signature value may be a reference or a direct dictionary; if neither resolves,
			// the result is false.
			if (fieldDictionary.GetValue(PdfNamedAction.b("", 18)) is ReferenceHolder)
			{
				dictionary = (fieldDictionary.GetValue(PdfNamedAction.b("", 18)) as ReferenceHolder).GetObject() as DictionaryObject;
			}
			else
			{
				dictionary = fieldDictionary.GetValue(PdfNamedAction.b("", 18)) as DictionaryObject;
			}
			if (dictionary == null)
			{
				return false;
			}
			ArrayObject byteRange = dictionary.GetValue(PdfNamedAction.b("", 18)) as ArrayObject;
			// Concatenates the byte-range segments from documentStream and hands them to the
			// signature for cryptographic verification.
			byte[] array = GetSignedBytes(byteRange);
			bool result = SignatureData.Create(dictionary).Verify(array);
			// A valid signature must also cover the document to its last byte: ByteRange [0, 100,
			// 200, 50] ends at 200 + 50 = 250, so a 260-byte document fails because of 10 trailing
			// bytes.
			if (result)
			{
				int coveredLength = 0;
				if (byteRange.GetCount() >= 2)
				{
					int offset = (byteRange.GetItem(byteRange.GetCount() - 2) as IntegerObject).GetValue();
					int length = (byteRange.GetItem(byteRange.GetCount() - 1) as IntegerObject).GetValue();
					coveredLength = offset + length;
				}
				if (documentStream.Length != coveredLength)
				{
					result = false;
				}
			}
			return result;
		}
		catch (Exception)
		{
			// Any failure inside, including out-of-range byte ranges from GetSignedBytes, is
			// rethrown as ArgumentException naming the signature.
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 18), signatureName));
		}
	}

	internal bool IsSignatureInvalid(string signatureName)
	{
		// Exceptions from VerifySignature propagate unchanged.
		return !VerifySignature(signatureName);
	}

	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		// The first signature field matching either by its loaded signature's name or by a string
		// entry in its dictionary wins; null when none matches.
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			if (!(formWidget.FieldsWidget[i] is PdfSignatureFieldWidget pdfSignatureFieldWidget))
			{
				continue;
			}
			DictionaryObject dictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
			if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 2)) == null)
			{
				continue;
			}
			if ((dictionary.GetValue(PdfNamedAction.b("", 2)) as PdfString).GetValue() == signatureName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return null;
	}

	internal bool HasSignatures()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		// An existing form without fields raises ApplicationException, as in VerifySignature.
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			if (!(pdfFormWidget.FieldsWidget[i] is PdfSignatureFieldWidget pdfSignatureFieldWidget))
			{
				continue;
			}
			DictionaryObject dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				continue;
			}
			ArrayObject pdfArray = ObjectResolver.Dereference(dictionary.GetValue(PdfNamedAction.b("", 18))) as ArrayObject;
			foreach (DictionaryObject item in pdfArray)
			{
				// Any item of a signature field's array whose string entry equals the expected
				// value counts as a signature.
				if (item.ContainsKey(PdfNamedAction.b("", 18)) && (ObjectResolver.Dereference(item.GetValue(PdfNamedAction.b("", 18))) as PdfString).GetValue() == PdfNamedAction.b("", 18))
				{
					return true;
				}
			}
		}
		// Without such a field, the answer depends only on whether a catalog dictionary exists and
		// contains a particular entry.
		DictionaryObject permissions = ObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 18))) as DictionaryObject;
		if (permissions == null)
		{
			return false;
		}
		if (!permissions.ContainsKey(PdfNamedAction.b("", 18)))
		{
			return false;
		}
		return true;
	}

	internal void RemoveSignatureField()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 6));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		// Fields are removed when any item of their array carries the matching string entry.
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			DictionaryObject dictionary = pdfSignatureFieldWidget.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 6)))
			{
				continue;
			}
			ArrayObject pdfArray = ObjectResolver.Dereference(dictionary.GetValue(PdfNamedAction.b("", 6))) as ArrayObject;
			foreach (DictionaryObject item in pdfArray)
			{
				if (!item.ContainsKey(PdfNamedAction.b("", 6)) || !((ObjectResolver.Dereference(item.GetValue(PdfNamedAction.b("", 6))) as PdfString).GetValue() == PdfNamedAction.b("", 6)))
				{
					continue;
				}
				pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
			}
		}
		// After removing fields, a matching entry is also dropped from a catalog dictionary.
		DictionaryObject permissions = ObjectResolver.Dereference(Catalog.GetValue(PdfNamedAction.b("", 6))) as DictionaryObject;
		if (permissions.ContainsKey(PdfNamedAction.b("", 6)))
		{
			permissions.Remove(PdfNamedAction.b("", 6));
		}
	}

	internal byte[] GetSignatureData(string signatureName)
	{
		byte[] result = null;
		// Returns null when no signature dictionary matches the name.
		DictionaryObject signature = GetSignatureField(signatureName);
		if (signature == null)
		{
			return null;
		}
		try
		{
			IPdfObject contents = signature.GetValue(PdfNamedAction.b("", 13));
			// Stream-valued contents yield null; otherwise SignatureData extracts the content, and
			// any exception there also yields null.
			if (contents is StreamObject)
			{
				result = null;
			}
			else
			{
				result = SignatureData.Create(signature).GetContent();
			}
		}
		catch
		{
			return null;
		}
		return result;
	}

	internal byte[] GetSignatureBytes(string signatureName)
	{
		DictionaryObject signature = GetSignatureField(signatureName);
		if (signature == null)
		{
			return null;
		}
		try
		{
			// Returns the raw bytes of a string entry; a missing or non-string entry becomes an
			// ArgumentException naming the signature.
			return (signature.GetValue(PdfNamedAction.b("", 2)) as PdfString).GetBytes();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 2), signatureName));
		}
	}

	internal DictionaryObject GetSignatureField(string signatureName)
	{
		if (signatureName == null)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		if (signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		// Matches by a string entry in each signature field dictionary and returns the signature
		// dictionary, resolving a reference when needed; null when nothing matches.
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			if (!(pdfFormWidget.FieldsWidget[i] is PdfSignatureFieldWidget pdfSignatureFieldWidget))
			{
				continue;
			}
			DictionaryObject dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null || dictionary.GetValue(PdfNamedAction.b("", 18)) == null)
			{
				continue;
			}
			if (!((dictionary.GetValue(PdfNamedAction.b("", 18)) as PdfString).GetValue() == signatureName))
			{
				continue;
			}
			if (dictionary.GetValue(PdfNamedAction.b("", 18)) is ReferenceHolder)
			{
				return (dictionary.GetValue(PdfNamedAction.b("", 18)) as ReferenceHolder).GetObject() as DictionaryObject;
			}
			return dictionary.GetValue(PdfNamedAction.b("", 18)) as DictionaryObject;
		}
		return null;
	}

	private byte[] GetSignedBytes(ArrayObject byteRange)
	{
		// ByteRange is read as (start, length) pairs; an odd trailing element is ignored by the /2
		// loop bound.
		long streamLength = documentStream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetItem(2 * i) as IntegerObject).GetValue();
			int length = (byteRange.GetItem(2 * i + 1) as IntegerObject).GetValue();
			// Every pair is checked before allocating: negative values, a segment ending past the
			// stream, or a running total above the stream length all throw
			// ArgumentOutOfRangeException.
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
		// Segments are packed back to back: [0, 100, 200, 50] on a 300-byte stream gives 150
		// bytes, 100 from offset 0 then 50 from offset 200 placed at index 100.
		byte[] array = new byte[total];
		int num = 0;
		for (int j = 0; j < byteRange.GetCount() / 2; j++)
		{
			int length2 = (byteRange.GetItem(2 * j + 1) as IntegerObject).GetValue();
			ReadBytes(array, (byteRange.GetItem(2 * j) as IntegerObject).GetValue(), num, length2);
			num += length2;
		}
		return array;
	}

	private int ReadBytes(byte[] buffer, int position, int offset, int count)
	{
		// The stream position is restored afterwards so other readers of documentStream are not
		// disturbed; the return value is the count actually read.
		long position2 = documentStream.Position;
		documentStream.Seek(position, SeekOrigin.Begin);
		int result = documentStream.Read(buffer, offset, count);
		documentStream.Seek(position2, SeekOrigin.Begin);
		return result;
	}

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection; the catalog's names dictionary is created first so the
		// collection can be registered in it.
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().Register(attachments);
		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		// The new collection is linked into the catalog by reference, replacing any existing
		// entry.
		Catalog.SetItem(PdfNamedAction.b("", 9), new ReferenceHolder(bookmarks));
		return bookmarks;
	}

	public override void Save(Stream stream)
	{
		using (OutputWriter writer = new OutputWriter(stream))
		{
			// PrepareSave runs before the incremental decision, for both paths.
			PrepareSave();
			// Incremental only when the encryption state matches the loaded file, encryption
			// settings are unchanged, incremental updates are allowed and the header version still
			// matches; GetVersion(false) reads the version without touching FileStructure.
			if (Security.Enabled == isEncrypted && !(isEncrypted && Security.Encryptor.IsChanged()) && FileStructure.IncrementalUpdate && GetVersion(false) == FileStructure.Version)
			{
				// The original bytes are copied first so WriteDocument appends only the changes
				// after them.
				CopyOriginal(writer);
				incrementalSaved = true;
				WriteDocument(writer);
			}
			else
			{
				// Full rewrite: a fresh ObjectResolver over the same stream replaces the cross
				// table for this write.
				ObjectResolver crossTable = CrossTable;
				base.SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetDocument()));
				CrossTable.Attach(this);
				if (crossTable.GetTrailer() != null)
				{
					foreach (KeyValuePair<NameObject, IPdfObject> item in crossTable.GetTrailer().GetItems())
					{
						if (item.Key == null)
						{
							continue;
						}
						// Trailer items whose lowercased key matches are carried over to the new
						// cross table's trailer.
						if (item.Key.GetValue().ToLower() == PdfNamedAction.b("", 13))
						{
							CrossTable.GetTrailer().GetItems().Add(item.Key, item.Value);
						}
					}
				}
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					// The original cross table is restored even when writing throws, so the
					// document stays usable.
					base.SetCrossTable(crossTable);
				}
			}
		}
	}

	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there are fields to add and none exists yet.
		if (fields.Count > 0 && Form == null)
		{
			InitializeForm();
		}
		int count = fields.Count;
		for (int num = 0; num < count; num++)
		{
			PdfField pdfField = fields[num];
			Form.Fields.AddField(pdfField, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<ArrayObject> destinations)
	{
		return Pages.ClonePage(document, page, destinations);
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			return base.DocumentInformation;
		}
	}

	internal override PdfForm GetForm()
	{
		// Guarantees a form exists and returns it.
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			InitializeForm();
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

	private void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		disposed = true;
		// Page renderers are released only on the explicit Dispose path, not from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			PdfPageBase pdfPageBase = null;
			for (int i = 0; i < Pages.Count; i++)
			{
				pdfPageBase = Pages[i];
				PageRender pageRender = pdfPageBase.RenderPage;
				if (pageRender != null)
				{
					pageRender.Dispose();
				}
			}
		}
		// documentStream is closed only when owned; saveStream is always closed and cleared.
		if (ownsStream && documentStream != null)
		{
			documentStream.Close();
			documentStream.Dispose();
		}
		if (saveStream != null)
		{
			saveStream.Close();
			saveStream = null;
		}
		documentStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	public override void Close(bool disposing)
	{
		// Sections are cleared before base cleanup, then the document itself is disposed.
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	public override object Clone()
	{
		// Shallow copy: the clone shares documentStream, saveStream, the cross table and every
		// cached collection with this instance.
		return MemberwiseClone();
	}

	internal void BuildPageIndex()
	{
		// Ensures the page label dictionary exists in the catalog, then gives it a fresh numbers
		// array, discarding previous labels.
		DictionaryObject pageLabels = Catalog.GetValue(PdfNamedAction.b("", 14)) as DictionaryObject;
		if (pageLabels == null)
		{
			pageLabels = new DictionaryObject();
			Catalog.SetProperty(PdfNamedAction.b("", 14), pageLabels);
		}
		ArrayObject nums = new ArrayObject();
		pageLabels.SetProperty(PdfNamedAction.b("", 14), nums);
		IPdfObject pagesReference = Catalog.GetValue(PdfNamedAction.b("", 14));
		DictionaryObject pages = CrossTable.Resolve(pagesReference) as DictionaryObject;
		ArrayObject kids = pages.GetValue(PdfNamedAction.b("", 14)) as ArrayObject;
		int pageIndex = 0;
		// Writes one (first page index, label) pair per kid of the page tree root; kids holding 3
		// and 2 pages give [0, label0, 3, label1]. pageNumbers is non-null here because
		// pageNumbersChanged is only set together with it.
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber pdfPageNumber = pageNumbers[i];
			// A kid without an assigned label gets a default PdfPageNumber.
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			nums.Add(new IntegerObject(pageIndex));
			ReferenceHolder reference = kids.GetItem(i) as ReferenceHolder;
			DictionaryObject kid = CrossTable.Resolve(reference) as DictionaryObject;
			ArrayObject kidPages = kid.GetValue(PdfNamedAction.b("", 14)) as ArrayObject;
			pageIndex += kidPages.GetCount();
			nums.Add(((IPdfElement)pdfPageNumber).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}

	private void LoadDocument(Stream source)
	{
		// The stream must be readable and seekable; the copy from RemoveTrailingZeros is both.
		if (!source.CanRead)
		{
			throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
		}
		if (!source.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
		}
		documentStream = source;
		PdfTrailer trailer = new PdfTrailer();
		base.SetTrailer(trailer);
		m_sections = new PdfSectionCollection(this);
		ObjectResolver crossTable = new ObjectResolver(source, this);
		// When the cross-reference data cannot be read normally, entries are rebuilt by scanning
		// the file with XRefTable.
		if (!crossTable.GetReader().IsValid)
		{
			XRefTable xRefTable = new XRefTable(source, crossTable.GetReader());
			Dictionary<long, XRefEntry> entries = xRefTable.ReadEntries();
			crossTable.GetReader().ApplyEntries(entries, crossTable);
		}
		base.SetCrossTable(crossTable);
		// Order matters: decryption needs the cross table, the catalog is created after
		// decryption, and ReadVersion reads the catalog.
		isEncrypted = Security.Decrypt(ref openPassword);
		base.SetCatalog(CreateCatalog());
		ReadVersion();
		ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		// A boolean entry in this catalog dictionary sets FileStructure.TaggedPdf; when missing,
		// the default is kept.
		DictionaryObject markInfo = CrossTable.GetCatalog().GetValue(PdfNamedAction.b("", 9)) as DictionaryObject;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 9)))
		{
			BooleanObject marked = markInfo.GetValue(PdfNamedAction.b("", 9)) as BooleanObject;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		// LoadFile is set only while the version is stored from the loaded file.
		FileStructure.LoadFile = true;
		FileStructure.Version = GetVersion(true);
		FileStructure.LoadFile = false;
	}

	private PdfVersion GetVersion(bool updateStructure)
	{
		// Version 1.5 is returned when the first line lacks the expected prefix or no second line
		// exists.
		PdfVersion result = PdfVersion.Version1_5;
		LineReader lineReader = new LineReader(documentStream);
		lineReader.SetPosition(0L);
		string text = lineReader.ReadLine();
		string text2 = string.Empty;
		// A catalog version entry, direct or referenced, is turned into a comparable string.
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 0)))
		{
			IPdfObject versionObject = Catalog.GetValue(PdfNamedAction.b("", 0));
			if (versionObject is ReferenceHolder)
			{
				versionObject = (versionObject as ReferenceHolder).GetObject();
			}
			text2 = PdfNamedAction.b("", 0) + (versionObject as NameObject).GetValue();
		}
		if (!text.StartsWith(PdfNamedAction.b("", 0)))
		{
			return result;
		}
		text = lineReader.ReadLine();
		if (text == null)
		{
			return result;
		}
		// The catalog version wins when the line read from the file compares lower under
		// string.Compare.
		if (text2 != string.Empty && string.Compare(text, text2) < 0)
		{
			text = text2;
		}
		if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_0;
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_1;
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_2;
			// Only this version disables incremental updates, and only when updateStructure is
			// true; unrecognised strings keep the 1.5 default.
			if (updateStructure)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_3;
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_4;
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_5;
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_6;
		}
		else if (text == PdfNamedAction.b("", 0))
		{
			result = PdfVersion.Version1_7;
		}
		return result;
	}

	private ObjectTable CreateCatalog()
	{
		// The catalog is wrapped in an ObjectTable that replaces the original object, so
		// references resolve to the wrapper.
		ObjectTable catalog = new ObjectTable(this, CrossTable.GetCatalog());
		PdfObjects.ReplaceObject(CrossTable.GetCatalog(), catalog);
		CheckCatalog(catalog);
		return catalog;
	}

	private void CheckCatalog(DictionaryObject catalog)
	{
		// The catalog entry may be a reference or a direct dictionary; if it contains a particular
		// entry, the document is marked dirty.
		if (catalog.ContainsKey(PdfNamedAction.b("", 11)))
		{
			if (catalog.GetValue(PdfNamedAction.b("", 11)) is ReferenceHolder reference)
			{
				DictionaryObject referenced = reference.GetObject() as DictionaryObject;
				if (referenced != null && referenced.ContainsKey(PdfNamedAction.b("", 11)))
				{
					IsDirty = true;
				}
			}
			else if (catalog.GetValue(PdfNamedAction.b("", 11)) is DictionaryObject dictionary)
			{
				if (dictionary.ContainsKey(PdfNamedAction.b("", 11)) || dictionary.ContainsKey(PdfNamedAction.b("", 11)))
				{
					IsDirty = true;
				}
			}
		}
		// The second check runs only when the first did not already mark the document dirty.
		if (IsDirty || !catalog.ContainsKey(PdfNamedAction.b("", 11)))
		{
			return;
		}
		if (catalog.GetValue(PdfNamedAction.b("", 11)) is ReferenceHolder holder)
		{
			DictionaryObject target = holder.GetObject() as DictionaryObject;
			if (target != null && (target.ContainsKey(PdfNamedAction.b("", 11)) || target.ContainsKey(PdfNamedAction.b("", 11))))
			{
				IsDirty = true;
			}
		}
		else if (catalog.GetValue(PdfNamedAction.b("", 11)) is DictionaryObject entry)
		{
			if (entry.ContainsKey(PdfNamedAction.b("", 11)) || entry.ContainsKey(PdfNamedAction.b("", 11)))
			{
				IsDirty = true;
			}
		}
	}

	internal DictionaryObject FindPagesRoot()
	{
		ObjectTable catalog = Catalog;
		// Returns the dereferenced catalog dictionary, or null when the entry is absent or not a
		// dictionary.
		DictionaryObject dictionary = ObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 1))) as DictionaryObject;
		ArrayObject pdfArray = new ArrayObject();
		if (dictionary != null && dictionary.ContainsKey(PdfNamedAction.b("", 1)))
		{
			pdfArray = dictionary.GetValue(PdfNamedAction.b("", 1)) as ArrayObject;
		}
		if (catalog.ContainsKey(PdfNamedAction.b("", 1)) && pdfArray.GetCount() == 0)
		{
			dictionary = ObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 1))) as DictionaryObject;
		}
		return dictionary;
	}

	private DictionaryObject GetAttachmentsDictionary()
	{
		ObjectTable catalog = Catalog;
		// Null when the catalog has no such dictionary, which makes Attachments create an empty
		// collection.
		DictionaryObject result = ObjectResolver.Dereference(catalog.GetValue(PdfNamedAction.b("", 16))) as DictionaryObject;
		return result;
	}

	private void WriteDocument(OutputWriter writer)
	{
		writer.SetDocument(this);
		// Page labels are rebuilt only after PageNumber was assigned, then objects are written and
		// the Saved event fires.
		if (pageNumbersChanged)
		{
			BuildPageIndex();
		}
		CrossTable.Save(writer);
		DocumentSaveArgs args = new DocumentSaveArgs(writer);
		base.OnSaved(args);
	}

	private void CopyOriginal(OutputWriter writer)
	{
		// The whole of documentStream is written to the output so the incremental objects follow
		// the original bytes.
		long length = documentStream.Length;
		byte[] array = new byte[length];
		documentStream.Position = 0L;
		documentStream.Read(array, 0, (int)length);
		writer.Write(array);
	}

	private Stream RemoveTrailingZeros(Stream source)
	{
		// Reads the entire source from position 0 into an array.
		byte[] array = new byte[source.Length];
		source.Position = 0L;
		source.Read(array, 0, array.Length);
		int num = array.Length - 1;
		// Trailing zero bytes are dropped: a file ending in two zero bytes comes out two bytes
		// shorter.
		while (array[num] == 0)
		{
			num--;
		}
		byte[] array2 = new byte[num + 1];
		Array.Copy(array, array2, num + 1);
		array = null;
		// A new MemoryStream holding the trimmed bytes becomes documentStream, independent of the
		// source.
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array2, 0, array2.Length);
		array2 = null;
		return memoryStream;
	}
}
