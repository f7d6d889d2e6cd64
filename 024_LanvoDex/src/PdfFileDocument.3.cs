/*
 * Loads an existing PDF from a path, a byte array or a stream and keeps it ready for reading,
 * editing, signature checks and saving. Every constructor first copies the input into an in-memory
 * stream with its trailing zero bytes removed, and then LoadDocument builds the cross-reference
 * table, applies the open password, creates the catalog and reads the file version and tagged flag
 * from that copy. Attachments, the form and bookmarks are built lazily on first access, either
 * from catalog entries or as new empty collections that are registered in the catalog. The
 * signature helpers find signature fields through the form and read signed byte ranges from the
 * kept source copy. Save either appends to a copy of the original bytes or rewrites everything
 * through a temporary cross table. Dispose and the finalizer share ReleaseResources, which runs
 * only once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set by InspectCatalog while the catalog is loaded and read back through IsCatalogFlagged.
	/// </summary>
	private bool catalogFlagged;
	private PdfPageNumber pageNumber;
	/// <summary>
	/// Created on the first ᜀ(PdfPageNumber) call; BuildPageTree reads it by the index of each kid
	/// in the page tree.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;
	/// <summary>
	/// Becomes true once any page number is added, and from then on WriteDocument rebuilds the page
	/// labels on every save.
	/// </summary>
	private bool hasPageNumbers;
	private string password;
	private PdfAttachmentCollection attachments;
	/// <summary>
	/// Only RGB, GrayScale or CMYK is ever stored here by the setter.
	/// </summary>
	private PdfColorSpace colorSpace;
	/// <summary>
	/// When true and the catalog has no form dictionary, the form getter creates a new form and
	/// registers it in the catalog.
	/// </summary>
	private bool isTemporary;
	private PdfFormWidget form;
	/// <summary>
	/// Ensures LoadFormFromPages runs at most once, even when that scan finds no field and the form
	/// stays null.
	/// </summary>
	private bool formCollated;
	private PdfBookmarkCollection bookmarks;
	private StructureHelper structureHelper;
	private PdfConformanceLevel conformance;
	/// <summary>
	/// Checked by ReleaseResources before it closes sourceStream. The path constructors, the
	/// byte-array constructors and the single-argument Stream constructor set it; the Stream and
	/// password constructor does not.
	/// </summary>
	private bool closeSourceStream;
	private string fileName;
	private MemoryStream bufferStream = new MemoryStream();
	/// <summary>
	/// Passed by reference to Security while loading, so that call can both read and replace it.
	/// </summary>
	private string openPassword;
	/// <summary>
	/// The trimmed in-memory copy made at load time, never the caller's stream. Signature byte
	/// ranges, the version header and the incremental-save copy are all read from it.
	/// </summary>
	private Stream sourceStream;
	/// <summary>
	/// Holds the result of the Security call in LoadDocument. Save compares it with
	/// Security.Enabled to decide whether an incremental save is possible.
	/// </summary>
	private bool isEncrypted;
	private bool isDisposed;
	/// <summary>
	/// Set when Save took the incremental path and wrote the original bytes ahead of the new
	/// content.
	/// </summary>
	private bool copiedSource;

	/// <summary>
	/// Gets a value indicating whether the catalog flag is set or not.
	/// </summary>
	internal bool IsCatalogFlagged()
	{
		return catalogFlagged;
	}

	/// <summary>
	/// Sets the catalog flag.
	/// </summary>
	internal void SetCatalogFlagged(bool value)
	{
		catalogFlagged = value;
	}

	/// <summary>
	/// Gets the page number.
	/// </summary>
	/// <value>The  page number.</value>
	public override PdfPageNumber __nf49f21b85715087a7275ff65()
	{
		return pageNumber;
	}

	/// <summary>
	/// Sets the value for page number.
	/// </summary>
	public override void ᜀ(PdfPageNumber value)
	{
		// Each call appends, so repeated or duplicate values are all kept in order, and
		// hasPageNumbers makes the next save rebuild the labels from them.
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		hasPageNumbers = true;
		pageNumbers.Add(value);
	}

	/// <summary>
	/// Gets the password of the document.
	/// </summary>
	internal String Password()
	{
		return password;
	}

	/// <summary>
	/// Sets the password of the document.
	/// </summary>
	internal void SetPassword(String value)
	{
		password = value;
	}

	/// <summary>
	/// Gets a collection of all the attached files.
	/// </summary>
	/// <returns>The object containing all the attached files.</returns>
	public override PdfAttachmentCollection ᜐ()
	{
		// The result is cached after the first call. If the catalog lookup returns a dictionary,
		// that dictionary is wrapped; otherwise CreateAttachments stores a new empty collection in
		// the field, which is then returned.
		if (attachments == null)
		{
			ContentStreamWriter namesDictionary = GetCatalogDictionary();
			if (namesDictionary != null)
			{
				attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
				Catalog.ᜀ(attachments);
			}
			else
				CreateAttachments();
		}
		return attachments;
	}

	/// <summary>
	/// Gets or sets color space.
	/// </summary>
	/// <returns>The color space.</returns>
	public override PdfColorSpace __nb90eea43b1018d208bd0d121()
	{
		// A stored value outside the three supported spaces is reported as RGB rather than
		// returned as is.
		if (colorSpace != PdfColorSpace.RGB && colorSpace != PdfColorSpace.GrayScale && colorSpace != PdfColorSpace.CMYK)
			return PdfColorSpace.RGB;
		else
			return colorSpace;
	}

	/// <summary>
	/// Sets the color space.
	/// </summary>
	public override void ᜀ(PdfColorSpace value)
	{
		// Any other value is replaced by RGB, so the field only ever holds one of the three
		// spaces.
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK)
		{
			colorSpace = value;
			return;
		}
		colorSpace = PdfColorSpace.RGB;
	}

	/// <summary>
	/// Gets a value indicating whether this document is temporary.
	/// </summary>
	public Boolean IsTemporary()
	{
		return isTemporary;
	}

	/// <summary>
	/// Sets a value indicating whether this document is temporary.
	/// </summary>
	public void SetTemporary(Boolean value)
	{
		isTemporary = value;
	}

	/// <summary>
	/// Gets AcroForm on current document.
	/// </summary>
	/// <returns>AcroForm of current document.</returns>
	public override PdfForm __n01485efd6a05ab365aec7ee8()
	{
		// Lookup order on the first call: wrap an existing form dictionary, or for a temporary
		// document create a new form and register it in the catalog, or else scan the pages once.
		// Once form is set, later calls return it without looking again.
		if (form == null)
		{
			ContentStreamWriter formDictionary = GetPageTreeRoot();
			if (formDictionary != null)
			{
				form = new PdfFormWidget(formDictionary, CrossTable);
				Catalog.ᜀ(form);
			}
			else if (IsTemporary())
			{
				form = new PdfFormWidget(CrossTable);
				Catalog.ᜁ(PdfNamedAction.b(string.Empty, 3), new PdfReferenceHolder(form));
				Catalog.ᜀ(form);
			}

			// Reached only when neither branch produced a form. formCollated stops later calls
			// from rescanning the pages after a scan found no fields.
			if (form == null && !formCollated)
			{
				formCollated = true;
				LoadFormFromPages();
			}

			// Only for a form read from the file: a boolean entry of its dictionary is passed to
			// form.ᜄ, and false is used when the entry is missing or not a boolean.
			if (formDictionary != null && form != null)
			{
				if (formDictionary.ᜆ(PdfNamedAction.b(string.Empty, 3)) && formDictionary.ᜈ(PdfNamedAction.b(string.Empty, 3)) is PdfBooleanObject)
					form.ᜄ((formDictionary.ᜈ(PdfNamedAction.b(string.Empty, 3)) as PdfBooleanObject).ᜃ());
				else
					form.ᜄ(false);
			}
		}

		return form;
	}

	/// <summary>
	/// Builds a form from page annotations when the catalog has none. A throwaway pageForm only
	/// tries to turn each annotation into a field. The real form is created on the first successful
	/// conversion, so a document without field annotations keeps form null. Only PdfPageWidget
	/// pages are scanned, and nothing is scanned when PdfPageBase.eev is set.
	/// </summary>
	private void LoadFormFromPages()
	{
		PdfFormWidget pageForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.eev)
			return;

		for (int i = 0; i < Pages.Count; ++i)
		{
			if (!(Pages[i] is PdfPageWidget))
				continue;

			PdfPageWidget page = Pages[i] as PdfPageWidget;
			foreach (ContentStreamWriter annotation in page.TerminalAnnotation)
			{
				field = pageForm.FieldsWidget.ᜀ(annotation);
				if (field == null)
					continue;
				// Lazy creation: the form is registered in the catalog once, before the first
				// field is added.
				if (form == null)
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.ᜀ(form);
				}
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.ᜀ(field);
			}
		}
	}

	/// <summary>
	/// Gets the bookmark collection of the current document.
	/// </summary>
	/// <returns>The object that represents a bookmark collection.</returns>
	public override PdfBookmarkCollection __n956e6de7a9f35b6174829277()
	{
		// When the catalog has the entry and nothing is cached, the entry is resolved through
		// PdfCrossTable and loaded. In every other uncached case, CreateBookmarks adds a new empty
		// collection to the catalog.
		if (Catalog.ᜆ(PdfNamedAction.b(string.Empty, 13)) && bookmarks == null)
		{
			ContentStreamWriter outlines = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b(string.Empty, 13))) as ContentStreamWriter;

			bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
			bookmarks.ᜈ();
		}

		if (bookmarks == null)
			bookmarks = CreateBookmarks();

		return bookmarks;
	}

	internal StructureHelper GetStructureHelper()
	{
		if (structureHelper == null)
			structureHelper = new StructureHelper(this);
		return structureHelper;
	}

	/// <summary>
	/// Sets pdf conformance level for the document.
	/// </summary>
	public override void ᜀ(PdfConformanceLevel value)
	{
		conformance = value;
	}

	/// <summary>
	/// Gets pdf conformance level from the output intents or the metadata if specified.
	/// </summary>
	/// <returns>The conformance level.</returns>
	public override PdfConformanceLevel ᜋ()
	{
		// The conformance field also acts as a cache. An explicit value set by the setter, or a
		// level found earlier, is returned directly. Otherwise the output intents are checked
		// first and then the XMP metadata.
		if (conformance != PdfConformanceLevel.None)
			return conformance;

		IFileSpecificationEntry intentsEntry = Catalog.ᜈ(PdfNamedAction.b(string.Empty, 4));
		if (intentsEntry is PdfReferenceHolder)
			intentsEntry = (intentsEntry as PdfReferenceHolder).ᜅ();

		// The intents entry may be a direct array or a reference, so it is resolved before the
		// cast.
		PdfArray intents = intentsEntry as PdfArray;
		if (intents != null)
		{
			for (int i = 0; i < intents.ᜊ(); ++i)
			{
				ContentStreamWriter intent = intents.ᜂ(i) as ContentStreamWriter;
				// Array items may be direct dictionaries or references to them. Items that are
				// neither are skipped.
				if (intent == null && intents.ᜂ(i) is PdfReferenceHolder)
					intent = (intents.ᜂ(i) as PdfReferenceHolder).ᜅ() as ContentStreamWriter;

				if (intent == null)
					continue;

				EmbeddedFileSpecificationEntry subtype = intent.ᜈ(PdfNamedAction.b(string.Empty, 4)) as EmbeddedFileSpecificationEntry;
				if (subtype.ᜅ() == PdfNamedAction.b(string.Empty, 4))
				{
					conformance = PdfConformanceLevel.Pdf_A1B;
					break;
				}

				if (subtype.ᜅ() == PdfNamedAction.b(string.Empty, 4) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b(string.Empty, 4)))
				{
					PdfStringObject value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b(string.Empty, 4)) as PdfStringObject;
					if (value.ᜆ() == PdfNamedAction.b(string.Empty, 4))
					{
						conformance = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}

		// When intents exist and did not yield PDF/A-1b, their result, which may still be None, is
		// returned without reading XMP. When there are no intents, or A-1b was found, the XMP scan
		// below decides the final value, and with no match there it becomes None.
		if (intents != null && conformance != PdfConformanceLevel.Pdf_A1B)
			return conformance;

		//XMP metadata. read pdf/a information if exist;
		String partName = PdfNamedAction.b(string.Empty, 4);
		String conformanceName = PdfNamedAction.b(string.Empty, 4);

		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;

		// Walks two levels: each child of the xmpmeta element and each of that child's children.
		// Attributes are compared first and child element texts second. The first match sets
		// found, which ends both loops.
		foreach (XmlNode description in xmpmeta.ChildNodes)
		{
			foreach (XmlNode node in description.ChildNodes)
			{
				XmlAttribute partAttribute = node.Attributes[partName];
				XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
				if (partAttribute != null && conformanceAttribute != null
					&& partAttribute.Value == PdfNamedAction.b(string.Empty, 4)
					&& conformanceAttribute.Value == PdfNamedAction.b(string.Empty, 4))
				{
					conformance = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}

				// Nodes whose inner XML lacks the marker text skip the child element comparisons.
				if (!node.InnerXml.Contains(PdfNamedAction.b(string.Empty, 4)))
					continue;

				if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b(string.Empty, 4)
					&& node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b(string.Empty, 4))
				{
					conformance = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}

				if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b(string.Empty, 4)
					&& node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b(string.Empty, 4))
				{
					conformance = PdfConformanceLevel.Pdf_A1A;
					found = true;
					break;
				}

				if (node[partName] != null && node[partName].InnerText == PdfNamedAction.b(string.Empty, 4)
					&& node[conformanceName] != null && node[conformanceName].InnerText == PdfNamedAction.b(string.Empty, 4))
				{
					conformance = PdfConformanceLevel.Pdf_A2A;
					found = true;
					break;
				}
			}
			if (found)
				break;
		}

		if (!found)
			conformance = PdfConformanceLevel.None;

		return conformance;
	}

	/// <summary>
	/// Loads PDF document from specified file.
	/// </summary>
	/// <param name="path">File name.</param>
	public PdfFileDocument(string path) :
		this(OpenFileStream(path), true)
	{
		closeSourceStream = true;
		fileName = path;
	}

	/// <summary>
	/// Loads PDF document from specified file.
	/// </summary>
	/// <param name="path">File name.</param>
	/// <param name="documentPassword">Password.</param>
	public PdfFileDocument(string path, string documentPassword) :
		this(OpenFileStream(path), documentPassword, true)
	{
		closeSourceStream = true;
		SetPassword(documentPassword);
		fileName = path;
	}

	/// <summary>
	/// Loads PDF document from memory.
	/// </summary>
	/// <param name="data">Array that contains PDF document.</param>
	public PdfFileDocument(byte[] data) :
		this(CreateMemoryStream(data), true)
	{
		closeSourceStream = true;
	}

	/// <summary>
	/// Loads PDF document from memory.
	/// </summary>
	/// <param name="data">Array that contains PDF document.</param>
	/// <param name="documentPassword">Password.</param>
	public PdfFileDocument(byte[] data, string documentPassword) :
		this(CreateMemoryStream(data), documentPassword)
	{
		SetPassword(documentPassword);
		closeSourceStream = true;
	}

	/// <summary>
	/// Order matters: TrimTrailingZeros reads the whole input into a new stream first, and only
	/// then may the input be disposed. LoadDocument never touches the original.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool disposeStream)
	{
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));

		Stream content = TrimTrailingZeros(stream);
		if (disposeStream)
			stream.Dispose();

		LoadDocument(content);
	}

	/// <summary>
	/// Same as the two-argument internal constructor, but it sets openPassword before LoadDocument,
	/// because the Security call there consumes it.
	/// </summary>
	internal PdfFileDocument(Stream stream, string documentPassword, bool disposeStream)
	{
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 17));

		Stream content = TrimTrailingZeros(stream);
		if (disposeStream)
			stream.Dispose();

		openPassword = documentPassword;
		LoadDocument(content);
	}

	/// <summary>
	/// Loads PDF document from the stream.
	/// </summary>
	/// <param name="stream">The stream that contains PDF document.</param>
	public PdfFileDocument(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 15));

		Stream content = TrimTrailingZeros(stream);
		LoadDocument(content);
		closeSourceStream = true;
	}

	/// <summary>
	/// Loads PDF document from the stream.
	/// </summary>
	/// <param name="stream">The stream that contains PDF document.</param>
	/// <param name="documentPassword">Password.</param>
	public PdfFileDocument(Stream stream, string documentPassword)
	{
		if (stream == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 8));

		if (documentPassword == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 8));

		openPassword = documentPassword;

		Stream content = TrimTrailingZeros(stream);
		LoadDocument(content);
	}

	/// <summary>
	/// Releases unmanaged resources.
	/// </summary>
	~PdfFileDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// A null path throws ArgumentNullException and a missing file throws ArgumentException. A
	/// writable file is opened for reading with FileShare.Read, and OpenRead is used as the retry
	/// when that throws IOException. A read-only file goes straight to OpenRead.
	/// </summary>
	private static Stream OpenFileStream(string path)
	{
		if (path == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 6));

		if (!File.Exists(path))
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 6), PdfNamedAction.b(string.Empty, 6));

		FileInfo file = new FileInfo(path);
		bool isReadOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;

		if (!isReadOnly)
		{
			try
			{
				return file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				return file.OpenRead();
			}
		}
		else
			return file.OpenRead();
	}

	private static Stream CreateMemoryStream(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 13));
		MemoryStream stream = new MemoryStream(data);
		return stream;
	}

	/// <summary>
	/// Creates the form of the document if it has none.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b(string.Empty, 3), new PdfReferenceHolder(form));
			Catalog.ᜀ(form);
		}
	}

	/// <summary>
	/// Verify signature of the specified digital signature in the document
	/// </summary>
	/// <param name="signatureName">The name of the signture to be verified</param>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 16));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		// A form with no field collection or no fields throws ApplicationException before any
		// lookup.
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 16));

			if (formWidget.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 16));
		}

		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.b(string.Empty, 16), signatureName));

		ContentStreamWriter fieldDictionary = field.Dictionary;
		bool result;
		try
		{
			ContentStreamWriter signatureDictionary;
			if (fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 16)) is PdfReferenceHolder)
				signatureDictionary = (fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 16)) as PdfReferenceHolder).ᜅ() as ContentStreamWriter;
			else
				signatureDictionary = fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 16)) as ContentStreamWriter;

			// A field without a signature dictionary, either direct or by reference, is reported
			// as not valid rather than as an error.
			if (signatureDictionary == null)
				return false;

			PdfArray byteRange = signatureDictionary.ᜈ(PdfNamedAction.b(string.Empty, 16)) as PdfArray;
			byte[] signedBytes = ReadByteRanges(byteRange);
			bool valid = PdfSignatureHandler.ᜀ(signatureDictionary).ᜀ(signedBytes);
			if (valid)
			{
				int signedLength = 0;
				if (byteRange.ᜊ() >= 2)
				{
					int lastOffset = (byteRange.ᜂ(byteRange.ᜊ() - 2) as PdfNumber).ᜀ();
					int lastLength = (byteRange.ᜂ(byteRange.ᜊ() - 1) as PdfNumber).ᜀ();
					signedLength = lastOffset + lastLength;
				}

				if (sourceStream.Length != signedLength)
					valid = false;
			}
			result = valid;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, 16), signatureName));
		}
		return result;
	}

	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Returns the first signature field whose signature object has the given name or, failing
	/// that, whose dictionary string entry equals it. Fields of other types are skipped, and null
	/// is returned when nothing matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; ++i)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			ContentStreamWriter dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;

			if (dictionary == null || dictionary.ᜈ(PdfNamedAction.b(string.Empty, 4)) == null)
				continue;

			if ((dictionary.ᜈ(PdfNamedAction.b(string.Empty, 4)) as PdfStringObject).ᜆ() == signatureName)
				return field;
		}

		return null;
	}

	/// <summary>
	/// Returns true when some signature field has a kid whose resolved string entry equals the
	/// marker text, or when a dictionary resolved from the catalog contains the checked key.
	/// Otherwise it returns false.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfSignatureFieldWidget field = null;
		PdfFormWidget formWidget = (PdfFormWidget)Form;

		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 13));

			if (formWidget.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 13));
		}

		for (int i = 0; i < formWidget.FieldsWidget.Count; i = i + 1)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			ContentStreamWriter fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ᜆ(PdfNamedAction.b(string.Empty, 13)))
				continue;

			PdfArray kids = PdfCrossTable.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 13))) as PdfArray;
			foreach (ContentStreamWriter kid in kids)
			{
				if (!kid.ᜆ(PdfNamedAction.b(string.Empty, 13)))
					continue;

				if ((PdfCrossTable.ᜂ(kid.ᜈ(PdfNamedAction.b(string.Empty, 13))) as PdfStringObject).ᜆ() == PdfNamedAction.b(string.Empty, 13))
					return true;
			}
		}

		ContentStreamWriter catalogEntry = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b(string.Empty, 13))) as ContentStreamWriter;
		if (catalogEntry == null)
			return false;

		if (catalogEntry.ᜆ(PdfNamedAction.b(string.Empty, 13)))
			return true;

		return false;
	}

	/// <summary>
	/// Uses the same kid test as HasSignatureFields, but removes each matching signature field from
	/// FieldsWidget, and then deletes the key from the catalog-resolved dictionary when it is
	/// present.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfSignatureFieldWidget field = null;
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 18));

			if (formWidget.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 18));
		}

		for (int i = 0; i < formWidget.FieldsWidget.Count; i = i + 1)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;

			ContentStreamWriter fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ᜆ(PdfNamedAction.b(string.Empty, 18)))
				continue;

			PdfArray kids = PdfCrossTable.ᜂ(fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 18))) as PdfArray;
			foreach (ContentStreamWriter kid in kids)
			{
				if (!kid.ᜆ(PdfNamedAction.b(string.Empty, 18)))
					continue;

				if ((PdfCrossTable.ᜂ(kid.ᜈ(PdfNamedAction.b(string.Empty, 18))) as PdfStringObject).ᜆ() == PdfNamedAction.b(string.Empty, 18))
				{
					formWidget.FieldsWidget.Remove(field);
				}
			}
		}

		ContentStreamWriter catalogEntry = PdfCrossTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b(string.Empty, 18))) as ContentStreamWriter;
		if (catalogEntry != null && catalogEntry.ᜆ(PdfNamedAction.b(string.Empty, 18)))
		{
			catalogEntry.ᜇ(PdfNamedAction.b(string.Empty, 18));
		}
	}

	/// <summary>
	/// Returns null when the named dictionary is missing, when its entry is a stream object, or
	/// when the signature handler throws. Otherwise it returns the handler's bytes.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		byte[] contents;
		ContentStreamWriter signatureDictionary = FindSignatureDictionary(signatureName);
		if (signatureDictionary == null)
			return null;

		try
		{
			IFileSpecificationEntry entry = signatureDictionary.ᜈ(PdfNamedAction.b(string.Empty, 16));
			if (entry is PdfStreamObject)
			{
				contents = null;
			}
			else
				contents = PdfSignatureHandler.ᜀ(signatureDictionary).ᜄ();
		}
		catch
		{
			return null;
		}

		return contents;
	}

	/// <summary>
	/// A missing or non-string entry makes the cast or read throw, and that is reported as an
	/// ArgumentException carrying the signature name.
	/// </summary>
	internal byte[] GetFieldValueBytes(string signatureName)
	{
		ContentStreamWriter signatureDictionary = FindSignatureDictionary(signatureName);
		if (signatureDictionary == null)
			return null;

		byte[] value;

		try
		{
			value = (signatureDictionary.ᜈ(PdfNamedAction.b(string.Empty, 17)) as PdfStringObject).ᜎ();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, 17), signatureName));
		}
		return value;
	}

	/// <summary>
	/// Matches signature fields by a string entry in the field dictionary, then returns the
	/// signature dictionary, resolving a reference when needed. It returns null when no field
	/// matches. An empty or null name throws ArgumentException.
	/// </summary>
	internal ContentStreamWriter FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 7));

		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null)
		{
			if (formWidget.FieldsWidget == null)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 7));

			if (formWidget.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b(string.Empty, 7));
		}

		for (int i = 0; i < formWidget.FieldsWidget.Count; ++i)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			ContentStreamWriter fieldDictionary = field.Dictionary;
			if (fieldDictionary == null)
				continue;
			if (fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 7)) == null)
				continue;
			if ((fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 7)) as PdfStringObject).ᜆ() == signatureName)
			{
				if (fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 7)) is PdfReferenceHolder)
					return (fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 7)) as PdfReferenceHolder).ᜅ() as ContentStreamWriter;
				return fieldDictionary.ᜈ(PdfNamedAction.b(string.Empty, 7)) as ContentStreamWriter;
			}
		}

		return null;
	}

	/// <summary>
	/// Treats the array as (start, count) pairs and ignores an odd trailing element. A first pass
	/// validates every pair before anything is allocated: start &gt; length - count rejects ranges
	/// past the end without computing start + count. For [0, 100, 200, 50] on a 260-byte source,
	/// 200 &gt; 210 is false, so the pair passes and the total is 150. The second pass copies bytes
	/// 0–99 to offset 0 and bytes 200–249 to offset 100.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		int offset = 0;
		long total = 0;
		long sourceLength = sourceStream.Length;
		byte[] data;

		for (int i = 0; i < byteRange.ᜊ() / 2; ++i)
		{
			int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
			int count = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
			if (start < 0 || count < 0 || start > sourceLength - count)
				throw new ArgumentOutOfRangeException("byteRange");
			total += count;
			if (total > sourceLength)
				throw new ArgumentOutOfRangeException("byteRange");
		}

		data = new byte[total];
		for (int i = 0; i < byteRange.ᜊ() / 2; ++i)
		{
			int count = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
			this.ReadSourceBytes(data, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), offset, count);
			offset += count;
		}
		return data;
	}

	/// <summary>
	/// Seeks to the absolute position, reads, and then restores the previous position, so other
	/// readers of sourceStream see no movement. The returned count may be smaller than requested.
	/// </summary>
	private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
	{
		long previousPosition = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(previousPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Creates an empty embedded file collection.
	/// </summary>
	/// <returns>The embedded file collection.</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(attachments);
		return attachments;
	}

	/// <summary>
	/// Creates an empty bookmark collection for the current document.
	/// </summary>
	/// <returns>The object that represents a bookmark collection.</returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b(string.Empty, 6), new PdfReferenceHolder(bookmarks));

		return bookmarks;
	}

	/// <summary>
	/// Saves the PDF document to specified stream.
	/// </summary>
	/// <param name="stream">The stream to save document to.</param>
	public override void Save(Stream stream)
	{
		using (PdfFileWriter writer = new PdfFileWriter(stream))
		{
			ᜪ();

			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.vda()) && FileStructure.IncrementalUpdate && this.GetFileVersion(false) == FileStructure.Version)
			{
				this.CopySourceBytes(writer);
				copiedSource = true;
				WriteDocument(writer);
			}
			else
			{
				// Full rewrite: a new cross table built from two values of the current one is
				// installed for the write. Entries whose lowercased key matches the name are
				// copied into it. The finally block restores the original table even when writing
				// throws.
				PdfCrossTable crossTable = CrossTable;
				base.ᜀ(new PdfCrossTable(crossTable.ᜉ(), crossTable.ᜇ()));
				CrossTable.ᜂ(this);

				if (crossTable.ᜋ() != null)
				{
					foreach (KeyValuePair<EmbeddedFileSpecificationEntry, IFileSpecificationEntry> entry in crossTable.ᜋ().hkv())
					{
						if (entry.Key == null)
							continue;

						if (entry.Key.ᜅ().ToLower() == PdfNamedAction.b(string.Empty, 0))
						{
							CrossTable.ᜋ().hkv().Add(entry.Key, entry.Value);
						}
					}
				}

				try
				{
					WriteDocument(writer);
				}
				finally
				{
					base.ᜀ(crossTable);
				}
			}
		}
	}

	/// <summary>
	/// An empty list adds nothing and creates no form. Otherwise a form is ensured first, and each
	/// field is then added with the given page in list order.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		int index;
		int count;

		if (fields.Count > 0 && Form == null)
			EnsureFormWidget();

		index = 0;
		count = fields.Count;

		while (index < count)
		{
			PdfField field = fields[index];
			Form.Fields.ᜀ(field, page);
			index = index + 1;
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> pages)
	{
		return Pages.ᜀ(document, page, pages);
	}

	/// <summary>
	/// Gets the document information.
	/// </summary>
	/// <value>The document information.</value>
	public override PdfDocumentInformation __n844e20388dd97f9e974f1348()
	{
		return base.DocumentInformation;
	}

	/// <summary>
	/// Calls EnsureFormWidget whenever Form is not a PdfFormWidget, which includes null, before
	/// returning Form.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if (!(Form is PdfFormWidget))
			EnsureFormWidget();

		return Form;
	}

	/// <summary>
	/// Releases all resources used by the PDF document.
	/// </summary>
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
	/// isDisposed is set before any work, so a second call from Dispose or the finalizer returns at
	/// once. Page renderers are disposed only when disposing is true. sourceStream is closed only
	/// when closeSourceStream is set. The buffer and object references are dropped in every case.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (isDisposed)
			return;

		isDisposed = true;

		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; ++i)
			{
				PdfPageBase page = Pages[i];
				PdfPageRenderer renderer = page.RenderPage;
				if (renderer != null)
					renderer.Dispose();
			}
		}

		if (closeSourceStream && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}

		if (bufferStream != null)
		{
			bufferStream.Close();
			bufferStream = null;
		}

		sourceStream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Closes PDF document.
	/// </summary>
	/// <param name="completely">Closes forcibly. Releases both managed and unmanaged resources.</param>
	public override void Close(bool completely)
	{
		m_sections = null;
		base.Close(completely);
		Dispose();
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A new object that is a copy of this instance.</returns>
	public override Object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Ensures a labels dictionary exists in the catalog and gives it a new numbers array. For each
	/// kid of the page tree root, it appends the running start index and then that kid's label,
	/// using a default PdfPageNumber when the entry is null. For example, kids with 3 and 2 pages
	/// produce [0, label0, 3, label1].
	/// </summary>
	internal void BuildPageTree()
	{
		ContentStreamWriter labels = Catalog.ᜈ(PdfNamedAction.b(string.Empty, 16)) as ContentStreamWriter;
		if (labels == null)
		{
			labels = new ContentStreamWriter();
			Catalog.ᜀ(PdfNamedAction.b(string.Empty, 16), labels);
		}

		PdfArray numbers = new PdfArray();
		labels.ᜀ(PdfNamedAction.b(string.Empty, 16), numbers);

		IFileSpecificationEntry pagesEntry = Catalog.ᜈ(PdfNamedAction.b(string.Empty, 16));
		ContentStreamWriter pagesDictionary = CrossTable.ᜄ(pagesEntry) as ContentStreamWriter;
		PdfArray kids = pagesDictionary.ᜈ(PdfNamedAction.b(string.Empty, 16)) as PdfArray;

		int pageIndex = 0;
		for (int i = 0; i < kids.ᜊ(); ++i)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
				number = new PdfPageNumber();

			numbers.ᜃ(new PdfNumber(pageIndex));

			PdfReferenceHolder kidReference = kids.ᜂ(i) as PdfReferenceHolder;
			ContentStreamWriter kid = CrossTable.ᜄ(kidReference) as ContentStreamWriter;
			PdfArray kidPages = kid.ᜈ(PdfNamedAction.b(string.Empty, 16)) as PdfArray;

			pageIndex += kidPages.ᜊ();
			numbers.ᜃ(((IPdfWrapper)number).ᜀ());
		}
	}

	internal override bool __ndaa8f60f065c43639695d66b()
	{
		return isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. Order matters: trailer, sections and cross table
	/// come first. When the cross table's flag is false, entries parsed by PdfXRefReader are fed
	/// back into it. Then come the Security call, then the catalog, and finally the version and
	/// tagged flag, because GetFileVersion reads the catalog.
	/// </summary>
	private void LoadDocument(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 5), PdfNamedAction.b(string.Empty, 5));

		sourceStream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.ᜀ(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);

		if (!crossTable.ᜌ().ᜍ)
		{
			PdfXRefReader reader = new PdfXRefReader(stream, crossTable.ᜌ());
			Dictionary<long, PdfObjectRegistry.PdfXRefEntry> entries = reader.ᜀ();
			crossTable.ᜌ().ᜀ(entries, crossTable);
		}

		base.ᜀ(crossTable);
		isEncrypted = Security.ᜀ(ref openPassword);
		base.ᜀ(CreateCatalog());
		this.ReadFileVersion();
		this.LoadTaggedFlag();
	}

	/// <summary>
	/// Copies a boolean from a dictionary in the cross table root into FileStructure.TaggedPdf. The
	/// setting is left unchanged when the dictionary or the entry is missing.
	/// </summary>
	private void LoadTaggedFlag()
	{
		ContentStreamWriter markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b(string.Empty, 18)) as ContentStreamWriter;
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b(string.Empty, 18)))
		{
			PdfBooleanObject marked = markInfo.ᜈ(PdfNamedAction.b(string.Empty, 18)) as PdfBooleanObject;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is read. Passing true lets a version 1.2 header turn
	/// incremental update off.
	/// </summary>
	private void ReadFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = this.GetFileVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The default is 1.5. The first line at offset 0 must start with the prefix, or the default is
	/// returned. The next line from the reader is the value compared, and null also gives the
	/// default. A catalog version entry is joined to the prefix and replaces that line when the
	/// line compares lower with string.Compare. A value matching none of the branches keeps 1.5.
	/// </summary>
	private PdfVersion GetFileVersion(bool resetIncrementalUpdate)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfLineReader reader = new PdfLineReader(sourceStream);
		reader.ᜁ(0L);
		string header = reader.ᜂ();
		string catalogVersion = string.Empty;

		if (Catalog != null && Catalog.ᜆ(PdfNamedAction.b(string.Empty, 9)))
		{
			IFileSpecificationEntry versionEntry = Catalog.ᜈ(PdfNamedAction.b(string.Empty, 9));
			if (versionEntry is PdfReferenceHolder)
				versionEntry = (versionEntry as PdfReferenceHolder).ᜅ();
			catalogVersion = string.Concat(PdfNamedAction.b(string.Empty, 9), (versionEntry as EmbeddedFileSpecificationEntry).ᜅ());
		}

		if (!header.StartsWith(PdfNamedAction.b(string.Empty, 9)))
			return version;

		header = reader.ᜂ();
		if (header == null)
			return version;

		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
			header = catalogVersion;

		if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_0;
		else if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_1;
		else if (header == PdfNamedAction.b(string.Empty, 9))
		{
			version = PdfVersion.Version1_2;
			// Only the 1.2 branch can switch incremental saving off, and only when called with
			// true.
			if (resetIncrementalUpdate)
				FileStructure.IncrementalUpdate = false;
		}
		else if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_3;
		else if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_4;
		else if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_5;
		else if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_6;
		else if (header == PdfNamedAction.b(string.Empty, 9))
			version = PdfVersion.Version1_7;

		return version;
	}

	/// <summary>
	/// Wraps the cross table root in a catalog, registers it with PdfObjects, and then sets
	/// catalogFlagged through InspectCatalog.
	/// </summary>
	private DocumentCatalog CreateCatalog()
	{
		DocumentCatalog catalog = new DocumentCatalog(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
		InspectCatalog(catalog);
		return catalog;
	}

	/// <summary>
	/// Each catalog entry checked may be a reference or a direct dictionary, and both forms are
	/// handled. The second block runs only when the first did not set the flag, so the flag is only
	/// ever set to true here.
	/// </summary>
	private void InspectCatalog(ContentStreamWriter catalog)
	{
		if (catalog.ᜆ(PdfNamedAction.b(string.Empty, 3)))
		{
			if (catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) is PdfReferenceHolder)
			{
				PdfReferenceHolder reference = catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) as PdfReferenceHolder;
				ContentStreamWriter entry = reference.ᜅ() as ContentStreamWriter;
				if (entry != null && entry.ᜆ(PdfNamedAction.b(string.Empty, 3)))
					SetCatalogFlagged(true);
			}
			else if (catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) is ContentStreamWriter)
			{
				ContentStreamWriter entry = catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) as ContentStreamWriter;
				if (entry.ᜆ(PdfNamedAction.b(string.Empty, 3)) || entry.ᜆ(PdfNamedAction.b(string.Empty, 3)))
					SetCatalogFlagged(true);
			}
		}

		if (!IsCatalogFlagged() && catalog.ᜆ(PdfNamedAction.b(string.Empty, 3)))
		{
			if (catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) is PdfReferenceHolder)
			{
				PdfReferenceHolder reference = catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) as PdfReferenceHolder;
				ContentStreamWriter entry = reference.ᜅ() as ContentStreamWriter;
				if (entry != null && (entry.ᜆ(PdfNamedAction.b(string.Empty, 3)) || entry.ᜆ(PdfNamedAction.b(string.Empty, 3))))
					SetCatalogFlagged(true);
			}
			else if (catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) is ContentStreamWriter)
			{
				ContentStreamWriter entry = catalog.ᜈ(PdfNamedAction.b(string.Empty, 3)) as ContentStreamWriter;
				if (entry.ᜆ(PdfNamedAction.b(string.Empty, 3)) || entry.ᜆ(PdfNamedAction.b(string.Empty, 3)))
					SetCatalogFlagged(true);
			}
		}
	}

	/// <summary>
	/// Resolves a catalog entry to a dictionary. When that dictionary's array entry is missing,
	/// entries stays an empty array, and if the catalog has the key, the dictionary is resolved
	/// again from it.
	/// </summary>
	internal ContentStreamWriter GetPageTreeRoot()
	{
		DocumentCatalog catalog = Catalog;
		ContentStreamWriter root = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b(string.Empty, 19))) as ContentStreamWriter;
		PdfArray entries = new PdfArray();

		if (root != null && root.ᜆ(PdfNamedAction.b(string.Empty, 19)))
			entries = root.ᜈ(PdfNamedAction.b(string.Empty, 19)) as PdfArray;

		if (catalog.ᜆ(PdfNamedAction.b(string.Empty, 19)) && entries.ᜊ() == 0)
			root = PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b(string.Empty, 19))) as ContentStreamWriter;

		return root;
	}

	/// <summary>
	/// Returns null when the catalog entry is absent or does not resolve to a dictionary. The
	/// attachments getter relies on that null.
	/// </summary>
	private ContentStreamWriter GetCatalogDictionary()
	{
		DocumentCatalog catalog = Catalog;
		return PdfCrossTable.ᜂ(catalog.ᜈ(PdfNamedAction.b(string.Empty, 19))) as ContentStreamWriter;
	}

	/// <summary>
	/// The writer is given the document before anything else. The page labels are rebuilt only when
	/// page numbers were added. The cross table then writes, and finally a save task wrapping the
	/// writer is handed to the base class.
	/// </summary>
	private void WriteDocument(PdfFileWriter writer)
	{
		writer.ᜀ(this);
		if (hasPageNumbers)
			BuildPageTree();

		CrossTable.ᜅ(writer);
		PdfSaveTask saveTask = new PdfSaveTask(writer);
		base.ᜀ(saveTask);
	}

	/// <summary>
	/// Copies the whole source copy from position 0 and leaves its position at the end.
	/// </summary>
	private void CopySourceBytes(PdfFileWriter writer)
	{
		long length = sourceStream.Length;
		byte[] data = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(data, 0, (int)length);
		writer.ᜀ(data);
	}

	/// <summary>
	/// Reads the whole input from position 0, drops every trailing zero byte, and returns a new
	/// MemoryStream whose position is left at its end. For example, a file ending in "%%EOF\n"
	/// followed by three zero bytes comes back three bytes shorter, ending at the newline.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
	{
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
}
