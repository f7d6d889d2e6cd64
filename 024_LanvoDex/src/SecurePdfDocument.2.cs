/*
 * Opens a PDF from a file path, a byte array or a stream and keeps a private in-memory copy with
 * trailing zero bytes trimmed. Load then parses the cross-reference table, authenticates any
 * encryption, wraps the catalog, syncs the info dictionary and reads the version and tagged flag;
 * the other members depend on that state. Attachments, bookmarks, form, conformance level and
 * document information are built lazily on first request and cached in fields. The signature
 * helpers find signature fields by name and read the signed byte ranges out of the same loaded
 * stream. Save either appends changes after the original bytes or rewrites everything through a
 * temporary object resolver, and disposal releases page renderers and the owned stream.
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

internal class SecurePdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set by DetectModifications while the catalog is built during Load, and exposed through
	/// IsModified/SetModified.
	/// </summary>
	private bool modified;

	private PdfPageNumber pageNumber;

	/// <summary>
	/// Page labels queued by AddPageNumber; BuildPageNumbers reads them by kid index when the
	/// document is written.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// Turned on by the first AddPageNumber call so that WriteDocument rebuilds the page-label
	/// tree; it is never turned off again.
	/// </summary>
	private bool hasPageNumbers;

	/// <summary>
	/// Stored by the password constructors for callers of GetPassword; authentication itself reads
	/// openPassword instead.
	/// </summary>
	private string password;

	private PdfAttachmentCollection attachments;

	private PdfColorSpace colorSpace;

	/// <summary>
	/// Besides being reported, this flag decides whether GetOrCreateForm creates an empty form when
	/// the catalog has none.
	/// </summary>
	private bool compressed;

	private PdfFormWidget form;

	/// <summary>
	/// Ensures the annotation scan in LoadFormFields runs at most once, even when it finds no
	/// fields and form stays null.
	/// </summary>
	private bool formFieldsLoaded;

	private PdfBookmarkCollection bookmarks;

	private PageCollection pageCollection;

	private PdfConformanceLevel conformanceLevel;

	/// <summary>
	/// Controls whether ReleaseResources closes the stream; the path and byte-array constructors
	/// set it because the stream is their own in-memory copy.
	/// </summary>
	private bool ownsStream;

	/// <summary>
	/// Only the path constructors set this; WriteToFile copies the saved bytes back to this file
	/// when it is non-empty.
	/// </summary>
	private string filePath;

	/// <summary>
	/// WriteToFile saves into this buffer first, before it writes to the loaded stream.
	/// </summary>
	private MemoryStream saveBuffer = new MemoryStream();

	/// <summary>
	/// Read by InitializeSecurity during Load, so it must be set before Load runs; null is treated
	/// as an empty password.
	/// </summary>
	private string openPassword;

	/// <summary>
	/// The trimmed in-memory copy created in Load; signature byte ranges, version detection and
	/// incremental saves all read from it.
	/// </summary>
	private Stream stream;

	/// <summary>
	/// True when the file had an encryption dictionary and the password was accepted; Save compares
	/// it with the current security setting.
	/// </summary>
	private bool encrypted;

	private bool disposed;

	private PdfDocumentInformation documentInformation;

	internal bool IsModified()
	{
		return modified;
	}

	internal void SetModified(bool value)
	{
		modified = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return pageNumber;
	}

	/// <summary>
	/// The collection is created on first use, and raising hasPageNumbers makes every later save
	/// rebuild page labels from it.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber number)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		hasPageNumbers = true;
		pageNumbers.Add(number);
	}

	internal string GetPassword()
	{
		return password;
	}

	internal void SetPassword(string value)
	{
		password = value;
	}

	/// <summary>
	/// Wraps the catalog's existing embedded-files dictionary when one resolves; otherwise
	/// CreateAttachments builds an empty collection and registers it in the catalog names. Either
	/// way the result is cached, so the catalog is only changed on the first call.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (attachments == null)
		{
			PdfDictionary embeddedFiles = GetEmbeddedFilesDictionary();
			if (embeddedFiles == null)
			{
				CreateAttachments();
			}
			else
			{
				attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
				Catalog.SetAttachments(attachments);
			}
		}
		return attachments;
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are reported; any other stored value reads back as RGB. The
	/// setter below clamps the same way, so storing another value also ends up as RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
		{
			return colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			colorSpace = value;
			return;
		}
		colorSpace = PdfColorSpace.RGB;
	}

	public bool IsCompressed()
	{
		return compressed;
	}

	public void SetCompressed(bool value)
	{
		compressed = value;
	}

	/// <summary>
	/// The cached form is returned first. If the catalog has no form dictionary, an empty form is
	/// created and registered only when the compressed flag is set. An existing dictionary is
	/// wrapped, and each page loads its field widgets unless fields are ignored. When the form is
	/// still null, the page annotations are scanned once for fields.
	/// </summary>
	public override PdfForm GetOrCreateForm()
	{
		if (form != null)
		{
			return form;
		}
		PdfDictionary formDictionary = GetFormDictionary();
		if (formDictionary == null)
		{
			if (IsCompressed())
			{
				form = new PdfFormWidget(CrossTable);
				Catalog.SetProperty(PdfNamedAction.b("", 7), (PdfPrimitive)new PdfReference((IPdfPrimitive)form));
				Catalog.SetForm(form);
			}
		}
		else
		{
			form = new PdfFormWidget(formDictionary, CrossTable);
			Catalog.SetForm(form);
			if (!PdfPageBase.IgnoreFormFields)
			{
				// The owning document is taken from the form's cross table rather than from this,
				// and every page that is a PdfPageWidget loads its field widgets.
				SecurePdfDocument owner = form.CrossTable.GetDocument() as SecurePdfDocument;
				for (int i = 0; i < owner.Pages.Count; i++)
				{
					PdfPageWidget page = owner.Pages[i] as PdfPageWidget;
					if (page != null)
					{
						page.LoadFieldWidgets();
					}
				}
			}
		}
		if (form == null && !formFieldsLoaded)
		{
			formFieldsLoaded = true;
			LoadFormFields();
		}
		return form;
	}

	/// <summary>
	/// The throwaway widget only serves as a field factory. A form is created and registered in the
	/// catalog only when the first annotation actually yields a field, so a document whose
	/// annotations produce no fields keeps a null form.
	/// </summary>
	private void LoadFormFields()
	{
		PdfFormWidget fieldFactory = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.IgnoreFormFields)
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
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = fieldFactory.FieldsWidget.CreateField(annotation);
				if (field == null)
				{
					continue;
				}
				if (form == null)
				{
					form = new PdfFormWidget(CrossTable);
					Catalog.SetForm(form);
				}
				// The annotation dictionary is recorded as a terminal field in step with the field
				// object built from it.
				form.TerminalFields.Add(annotation);
				form.FieldsWidget.AddField(field);
			}
		}
	}

	/// <summary>
	/// When the catalog holds an outline entry it is resolved and its items are loaded; otherwise
	/// CreateBookmarks makes an empty collection and stores a reference to it in the catalog. The
	/// result is cached for later calls.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (bookmarks == null)
		{
			if (Catalog.ContainsKey(PdfNamedAction.b("", 12)))
			{
				PdfDictionary outlines = ObjectResolver.Dereference(Catalog.Get(PdfNamedAction.b("", 12))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.LoadItems();
			}
			else
			{
				bookmarks = CreateBookmarks();
			}
		}
		return bookmarks;
	}

	internal PageCollection GetPageCollection()
	{
		if (pageCollection == null)
		{
			pageCollection = new PageCollection(this);
		}
		return pageCollection;
	}

	public override void SetConformanceLevel(PdfConformanceLevel level)
	{
		conformanceLevel = level;
	}

	/// <summary>
	/// An explicitly set level wins. Otherwise output-intent entries are checked: a matching
	/// subtype suggests PDF/A-1b, and a matching subtype together with a matching info entry gives
	/// PDF/X-1a. A PDF/A-1b guess, or a document with no output intents at all, is then confirmed
	/// against the XMP metadata, and the level falls back to None if the XMP has no match. The
	/// result is stored in the field, so later calls return it directly unless it is None.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (conformanceLevel != PdfConformanceLevel.None)
		{
			return conformanceLevel;
		}
		PdfArray outputIntents = Catalog.Get(PdfNamedAction.b("", 14)) as PdfArray;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.Count(); i++)
			{
				PdfDictionary intent = outputIntents.GetAt(i) as PdfDictionary;
				if (intent == null)
				{
					continue;
				}
				PdfName subtype = intent.Get(PdfNamedAction.b("", 14)) as PdfName;
				if (subtype.GetValue() == PdfNamedAction.b("", 14))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.GetValue() == PdfNamedAction.b("", 14) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.b("", 14)))
				{
					PdfString trapped = DocumentInformation.Dictionary.Get(PdfNamedAction.b("", 14)) as PdfString;
					if (trapped.GetValue() == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// When an output-intent array exists but nothing in it matched, the XMP check is skipped
		// and the level stays None.
		if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
		{
			string partName = PdfNamedAction.b("", 14);
			string conformanceName = PdfNamedAction.b("", 14);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Only the direct children of each top-level XMP node are checked. A node matches when
			// it carries both part and conformance values, either as attributes or as child
			// elements.
			foreach (XmlNode container in xmpmeta.ChildNodes)
			{
				foreach (XmlNode node in container.ChildNodes)
				{
					XmlAttribute partAttribute = node.Attributes[partName];
					XmlAttribute conformanceAttribute = node.Attributes[conformanceName];
					if (partAttribute != null && conformanceAttribute != null
						&& partAttribute.Value == PdfNamedAction.b("", 14)
						&& conformanceAttribute.Value == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (node.InnerXml.Contains(PdfNamedAction.b("", 14))
						&& node[partName] != null
						&& node[partName].InnerText == PdfNamedAction.b("", 14)
						&& node[conformanceName] != null
						&& node[conformanceName].InnerText == PdfNamedAction.b("", 14))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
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
		}
		return conformanceLevel;
	}

	/// <summary>
	/// The file stream is copied into memory and then disposed by the private constructor, so the
	/// file is not held open after construction.
	/// </summary>
	public SecurePdfDocument(string fileName)
			: this(OpenFile(fileName), true)
	{
		ownsStream = true;
		filePath = fileName;
	}

	/// <summary>
	/// This chains to the public stream-and-password constructor, which sets openPassword before
	/// Load. The file stream it receives is not disposed by that constructor.
	/// </summary>
	public SecurePdfDocument(string fileName, string documentPassword)
			: this(OpenFile(fileName), documentPassword)
	{
		ownsStream = true;
		SetPassword(documentPassword);
		filePath = fileName;
	}

	public SecurePdfDocument(byte[] bytes)
			: this(OpenBytes(bytes), true)
	{
		ownsStream = true;
	}

	public SecurePdfDocument(byte[] bytes, string documentPassword)
			: this(OpenBytes(bytes), documentPassword)
	{
		SetPassword(documentPassword);
		ownsStream = true;
	}

	/// <summary>
	/// When disposeInput is true the caller's stream is disposed right after copying, because only
	/// the trimmed copy is used from then on.
	/// </summary>
	private SecurePdfDocument(Stream input, bool disposeInput)
	{
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		Stream copy = CopyWithoutTrailingZeros(input);
		if (disposeInput)
		{
			input.Dispose();
		}
		Load(copy);
	}

	/// <summary>
	/// The caller's stream is left open; the document owns and later closes only its trimmed copy.
	/// </summary>
	public SecurePdfDocument(Stream input)
	{
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		Stream copy = CopyWithoutTrailingZeros(input);
		Load(copy);
		ownsStream = true;
	}

	/// <summary>
	/// The password is validated and stored before Load because InitializeSecurity reads it during
	/// loading.
	/// </summary>
	public SecurePdfDocument(Stream input, string documentPassword)
	{
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		if (documentPassword == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		openPassword = documentPassword;
		Stream copy = CopyWithoutTrailingZeros(input);
		Load(copy);
	}

	/// <summary>
	/// The finalizer path passes false so page renderers, which are managed objects, are not
	/// touched during finalization.
	/// </summary>
	~SecurePdfDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// A missing file raises ArgumentException before any open is tried. A writable file is opened
	/// for reading with read sharing allowed, and an IOException from that attempt falls back to
	/// OpenRead.
	/// </summary>
	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		if (!File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
		}
		FileInfo file = new FileInfo(fileName);
		bool readOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return file.OpenRead();
		}
		Stream result;
		try
		{
			result = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			result = file.OpenRead();
		}
		return result;
	}

	private static Stream OpenBytes(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		return new MemoryStream(bytes);
	}

	/// <summary>
	/// The document is first saved into saveBuffer, then written into the loaded stream, which must
	/// be writable. With incremental update on, changed objects are appended at the stream's end;
	/// otherwise the stream is rewritten from offset zero through Save. When the document came from
	/// a path, the whole stream is then copied into that file.
	/// </summary>
	public void WriteToFile()
	{
		Save((Stream)saveBuffer);
		if (!stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 1));
		}
		using (PdfWriter writer = new PdfWriter(stream))
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				WriteDocument(writer);
			}
			else
			{
				writer.SetPosition(0L);
				Save(stream);
			}
			if (!string.IsNullOrEmpty(filePath))
			{
				using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Write))
				{
					// The stream is read in one call into a buffer whose length is cast to int.
					int length = (int)stream.Length;
					stream.Position = 0L;
					byte[] buffer = new byte[length];
					stream.Read(buffer, 0, length);
					file.Write(buffer, 0, length);
					file.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Creates an empty form only when none is cached, and stores a reference to it in the catalog
	/// so the form is written with the document.
	/// </summary>
	public void EnsureForm()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfNamedAction.b("", 10), (PdfPrimitive)new PdfReference((IPdfPrimitive)form));
			Catalog.SetForm(form);
		}
	}

	internal override bool VerifySignature(string signatureName)
	{
		return CheckSignature(signatureName, false);
	}

	internal bool VerifySignatureStrict(string signatureName)
	{
		return CheckSignature(signatureName, true);
	}

	/// <summary>
	/// An empty name raises ArgumentException, and a form without fields or with no matching
	/// signature field raises ApplicationException. A failure inside the try block is rethrown as
	/// ArgumentException that names the signature. When the next signature field has a different
	/// name and its own byte range, this signature is verified over that field's bytes; otherwise
	/// it is verified over its own range.
	/// </summary>
	internal bool CheckSignature(string signatureName, bool strict)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 18));
		}
		PdfSignatureFieldWidget field = FindSignatureField(formWidget, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 18), signatureName));
		}
		// The signature value can be stored as an indirect reference or inline, so both forms are
		// resolved.
		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			if (fieldDictionary.Get(PdfNamedAction.b("", 18)) is PdfReference)
			{
				signature = (fieldDictionary.Get(PdfNamedAction.b("", 18)) as PdfReference).GetObject() as PdfDictionary;
			}
			else
			{
				signature = fieldDictionary.Get(PdfNamedAction.b("", 18)) as PdfDictionary;
			}
			if (signature == null)
			{
				return false;
			}
			PdfArray byteRange = signature.Get(PdfNamedAction.b("", 18)) as PdfArray;
			if (byteRange == null)
			{
				byteRange = signature.Get(PdfNamedAction.b("", 18)) as PdfArray;
			}
			byte[] signedBytes = ReadByteRange(byteRange);
			// If the next list item is not a signature field, nextField is null and verification
			// uses this field's own bytes.
			PdfSignatureFieldWidget nextField = FindNextSignatureField(formWidget, signatureName);
			PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
			if (nextDictionary != null
				&& nextDictionary.Get(PdfNamedAction.b("", 18)) != null
				&& (nextDictionary.Get(PdfNamedAction.b("", 18)) as PdfString).GetValue() != signatureName)
			{
				PdfArray nextRange = nextDictionary.Get(PdfNamedAction.b("", 18)) as PdfArray;
				if (nextRange == null)
				{
					nextRange = nextDictionary.Get(PdfNamedAction.b("", 18)) as PdfArray;
				}
				if (nextRange != null)
				{
					byte[] nextBytes = ReadByteRange(nextRange);
					return SignatureValidator.Create(signature, strict).Verify(nextBytes);
				}
			}
			return SignatureValidator.Create(signature, strict).Verify(signedBytes);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 18), signatureName));
		}
	}

	/// <summary>
	/// Fields are checked in list order. A field matches either through its parsed signature's name
	/// or through the name string in its dictionary, and the first match is returned.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (dictionary != null
				&& dictionary.Get(PdfNamedAction.b("", 11)) != null
				&& (dictionary.Get(PdfNamedAction.b("", 11)) as PdfString).GetValue() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any signature field has a kid whose resolved string entry equals the expected
	/// value. Failing that, the result depends on whether the resolved form dictionary in the
	/// catalog contains a certain key; false is returned when that dictionary cannot be resolved.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 15));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 15)))
			{
				continue;
			}
			PdfArray kids = ObjectResolver.Dereference(dictionary.Get(PdfNamedAction.b("", 15))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.b("", 15))
					&& (ObjectResolver.Dereference(kid.Get(PdfNamedAction.b("", 15))) as PdfString).GetValue() == PdfNamedAction.b("", 15))
				{
					return true;
				}
			}
		}
		PdfDictionary acroForm = ObjectResolver.Dereference(Catalog.Get(PdfNamedAction.b("", 15))) as PdfDictionary;
		if (acroForm == null)
		{
			return false;
		}
		return acroForm.ContainsKey(PdfNamedAction.b("", 15));
	}

	/// <summary>
	/// Removes from the field list each signature field that has a kid with the matching entry,
	/// then deletes the related key from the form dictionary in the catalog.
	/// </summary>
	internal void RemoveSignatureField()
	{
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 17));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.b("", 17)))
			{
				continue;
			}
			PdfArray kids = ObjectResolver.Dereference(dictionary.Get(PdfNamedAction.b("", 17))) as PdfArray;
			foreach (PdfDictionary kid in kids)
			{
				if (kid.ContainsKey(PdfNamedAction.b("", 17))
					&& (ObjectResolver.Dereference(kid.Get(PdfNamedAction.b("", 17))) as PdfString).GetValue() == PdfNamedAction.b("", 17))
				{
					formWidget.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionary acroForm = ObjectResolver.Dereference(Catalog.Get(PdfNamedAction.b("", 17))) as PdfDictionary;
		if (acroForm.ContainsKey(PdfNamedAction.b("", 17)))
		{
			acroForm.Remove(PdfNamedAction.b("", 17));
		}
	}

	/// <summary>
	/// Returns the list item after the first matching field; that item is cast to a signature
	/// field, so a non-signature neighbour gives null. A match in last position returns the match
	/// itself. Example: with signature fields [S1, S2], the name of S1 returns S2 and the name of
	/// S2 returns S2. With no match, the last item cast is returned.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget formWidget, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			bool matches = dictionary != null
				&& dictionary.Get(PdfNamedAction.b("", 17)) != null
				&& (dictionary.Get(PdfNamedAction.b("", 17)) as PdfString).GetValue() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (matches)
			{
				if (i != formWidget.FieldsWidget.Count - 1)
				{
					return formWidget.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return field;
			}
		}
		return field;
	}

	/// <summary>
	/// Returns the content decoded by SignatureValidator from the first matching field that parses.
	/// A field whose lookup throws is skipped and the next one is tried; a null value in the
	/// dictionary gives null, and null is also returned when no field matches.
	/// </summary>
	internal byte[] GetSignatureContent(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 16));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			bool matches = dictionary != null
				&& dictionary.Get(PdfNamedAction.b("", 16)) != null
				&& (dictionary.Get(PdfNamedAction.b("", 16)) as PdfString).GetValue() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (dictionary.Get(PdfNamedAction.b("", 16)) is PdfReference)
				{
					signature = (dictionary.Get(PdfNamedAction.b("", 16)) as PdfReference).GetObject() as PdfDictionary;
				}
				else
				{
					signature = dictionary.Get(PdfNamedAction.b("", 16)) as PdfDictionary;
				}
				PdfPrimitive contents = signature.Get(PdfNamedAction.b("", 16));
				if (contents is PdfNull)
				{
					return null;
				}
				return SignatureValidator.Create(signature).GetContent();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other lookups, this one matches only on the name string in the field dictionary,
	/// not on the parsed signature's name. It returns the raw bytes of a string entry in the
	/// signature dictionary, and any failure becomes an ArgumentException that names the signature.
	/// </summary>
	internal byte[] GetSignedData(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 8));
		}
		PdfFormWidget formWidget = (PdfFormWidget)Form;
		if (formWidget != null && (formWidget.FieldsWidget == null || formWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 8));
		}
		for (int i = 0; i < formWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = formWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.Get(PdfNamedAction.b("", 8)) == null)
			{
				continue;
			}
			if ((dictionary.Get(PdfNamedAction.b("", 8)) as PdfString).GetValue() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signature;
				if (dictionary.Get(PdfNamedAction.b("", 8)) is PdfReference)
				{
					signature = (dictionary.Get(PdfNamedAction.b("", 8)) as PdfReference).GetObject() as PdfDictionary;
				}
				else
				{
					signature = dictionary.Get(PdfNamedAction.b("", 8)) as PdfDictionary;
				}
				return (signature.Get(PdfNamedAction.b("", 8)) as PdfString).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 8), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array holds (start, length) pairs, and a trailing odd element is ignored. Every pair is
	/// validated against the stream length before any bytes are read, then the ranges are
	/// concatenated in order. Example: [0, 100, 300, 50] on a 400-byte stream gives 150 bytes, with
	/// bytes 0–99 first and bytes 300–349 placed at buffer offset 100.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = stream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.Count() / 2; i++)
		{
			int rangeStart = (byteRange.GetAt(2 * i) as PdfInteger).GetValue();
			int rangeLength = (byteRange.GetAt(2 * i + 1) as PdfInteger).GetValue();
			if (rangeStart < 0 || rangeLength < 0 || (long)rangeStart + rangeLength > streamLength)
			{
				throw new ArgumentException();
			}
			total += rangeLength;
			if (total > streamLength)
			{
				throw new ArgumentException();
			}
		}
		byte[] buffer = new byte[total];
		int offset = 0;
		for (int i = 0; i < byteRange.Count() / 2; i++)
		{
			int start = (byteRange.GetAt(2 * i) as PdfInteger).GetValue();
			int length = (byteRange.GetAt(2 * i + 1) as PdfInteger).GetValue();
			ReadFromStream(buffer, start, offset, length);
			offset += length;
		}
		return buffer;
	}

	/// <summary>
	/// The stream position is saved and restored so that other readers of the shared stream are not
	/// moved. The count read is returned but ReadByteRange does not use it.
	/// </summary>
	private int ReadFromStream(byte[] buffer, int position, int offset, int count)
	{
		long previousPosition = stream.Position;
		stream.Seek((long)position, SeekOrigin.Begin);
		int read = stream.Read(buffer, offset, count);
		stream.Seek(previousPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection and makes sure the catalog has a names dictionary before
	/// registering the new collection as its embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(attachments);
		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfNamedAction.b("", 15), (PdfPrimitive)new PdfReference((IPdfPrimitive)bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// A full rewrite is needed when encryption was turned on or off, the encryptor changed,
	/// incremental update is off, or the detected version differs from the configured one.
	/// Otherwise the original bytes are copied and the changes appended. In a full rewrite a fresh
	/// resolver over the same stream and encrypt dictionary is swapped in, and the original is
	/// restored in finally so the document stays usable if writing throws.
	/// </summary>
	public override void Save(Stream output)
	{
		ObjectResolver crossTable = null;
		using (PdfWriter writer = new PdfWriter(output))
		{
			PrepareForSave();
			bool fullRewrite = Security.Enabled != encrypted
				|| (encrypted && Security.Encryptor.IsChanged())
				|| !FileStructure.IncrementalUpdate
				|| DetectVersion(false) != FileStructure.Version;
			if (fullRewrite)
			{
				crossTable = CrossTable;
				SetCrossTable(new ObjectResolver(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
				CrossTable.SetDocument((PdfDocumentBase)this);
				try
				{
					WriteDocument(writer);
				}
				finally
				{
					SetCrossTable(crossTable);
				}
			}
			else
			{
				WriteOriginalBytes(writer);
				WriteDocument(writer);
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field, then each field is added together
	/// with the page it belongs to.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			EnsureForm();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.Add(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
	{
		return Pages.ImportPage(document, page, destinations);
	}

	/// <summary>
	/// Uses the info dictionary resolved from the trailer, or the base default when there is none.
	/// Load usually fills this field already through SyncDocumentInformation.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (documentInformation == null)
		{
			PdfDictionary trailer = CrossTable.GetTrailer();
			PdfDictionary info = ObjectResolver.Dereference(trailer.Get(PdfNamedAction.b("", 2))) as PdfDictionary;
			if (info == null)
			{
				documentInformation = base.GetDocumentInformation();
			}
			else
			{
				documentInformation = new PdfDocumentInformation(info, Catalog);
			}
		}
		return documentInformation;
	}

	/// <summary>
	/// EnsureForm runs when the current form is not a PdfFormWidget, but it only creates one when
	/// the cached field is null.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget formWidget = Form as PdfFormWidget;
		if (formWidget == null)
		{
			EnsureForm();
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
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// The disposed flag makes repeated calls do nothing. Page renderers are released only on the
	/// explicit Dispose path, the stream is closed only when owned, and the stream, form, pages and
	/// bookmarks are cleared afterwards.
	/// </summary>
	private void ReleaseResources(bool disposing)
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
		if (ownsStream && stream != null)
		{
			stream.Close();
			stream.Dispose();
		}
		stream = null;
		form = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Sections are cleared before the base close runs, and Dispose then releases this document's
	/// own resources.
	/// </summary>
	public override void Close(bool disposing)
	{
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	/// <summary>
	/// A shallow copy shares the stream, cross table, form and every other field with the original,
	/// so disposing either copy closes an owned stream for both.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// The page-label number array is rebuilt from the root page node's kids, pairing the i-th
	/// queued label with the i-th kid; a null entry gets a default label. Each kid adds its start
	/// index and then its label. Example: kids whose page arrays have 3 and 2 entries give [0,
	/// label0, 3, label1].
	/// </summary>
	internal void BuildPageNumbers()
	{
		PdfDictionary pageLabels = Catalog.Get(PdfNamedAction.b("", 14)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.SetValue(PdfNamedAction.b("", 14), (PdfPrimitive)pageLabels);
		}
		PdfArray numbers = new PdfArray();
		pageLabels.SetValue(PdfNamedAction.b("", 14), (PdfPrimitive)numbers);
		PdfPrimitive pagesEntry = Catalog.Get(PdfNamedAction.b("", 14));
		PdfDictionary pagesDictionary = CrossTable.GetObject(pagesEntry) as PdfDictionary;
		PdfArray kids = pagesDictionary.Get(PdfNamedAction.b("", 14)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.Count(); i++)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			numbers.Add((PdfPrimitive)new PdfInteger(pageIndex));
			PdfReference kidReference = kids.GetAt(i) as PdfReference;
			PdfDictionary kid = CrossTable.GetObject((PdfPrimitive)kidReference) as PdfDictionary;
			PdfArray kidPages = kid.Get(PdfNamedAction.b("", 14)) as PdfArray;
			pageIndex += kidPages.Count();
			numbers.Add(((IPdfPrimitive)number).GetElement());
		}
	}

	internal override bool IsEncrypted()
	{
		return encrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. The order matters: the cross table must be set
	/// before security starts, because InitializeSecurity reads it. Security comes before the
	/// catalog is built, the catalog before the info sync that reads its XMP metadata, and the
	/// catalog before version detection.
	/// </summary>
	private void Load(Stream input)
	{
		if (!input.CanRead || !input.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
		}
		stream = input;
		PdfObjectCollection objects = new PdfObjectCollection();
		SetObjects(objects);
		m_sections = new PdfSectionCollection(this);
		ObjectResolver crossTable = new ObjectResolver(input, (PdfDocumentBase)this);
		// When the resolver has not already loaded a cross-reference table, the table is parsed
		// from the stream and filled from the entries found.
		if (!crossTable.GetXRefTable().IsLoaded)
		{
			XRefParser parser = new XRefParser(input, crossTable.GetXRefTable());
			Dictionary<long, ObjectEntry> entries = parser.Parse();
			crossTable.GetXRefTable().Load(entries, crossTable);
		}
		SetCrossTable(crossTable);
		encrypted = InitializeSecurity();
		SetCatalog(CreateCatalog());
		SyncDocumentInformation();
		ReadVersion();
		ReadTaggedFlag();
	}

	private void ReadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.GetCatalogDictionary().Get(PdfNamedAction.b("", 8)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.b("", 8)))
		{
			PdfBoolean marked = markInfo.Get(PdfNamedAction.b("", 8)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	/// <summary>
	/// LoadFile is raised only while the version detected at load time is stored.
	/// </summary>
	private void ReadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = DetectVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The default is 1.5 when the header does not start with the expected prefix or has no version
	/// token. A catalog version replaces the header token when the header token sorts before it.
	/// When loading, the 1.2 branch also turns incremental update off.
	/// </summary>
	private PdfVersion DetectVersion(bool loading)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfReader reader = new PdfReader(stream);
		reader.SetPosition(0L);
		string header = reader.GetNextToken();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.ContainsKey(PdfNamedAction.b("", 9)))
		{
			PdfPrimitive value = Catalog.Get(PdfNamedAction.b("", 9));
			if (value is PdfReference)
			{
				value = (value as PdfReference).GetObject();
			}
			catalogVersion = string.Concat(PdfNamedAction.b("", 9), (value as PdfName).GetValue());
		}
		if (!header.StartsWith(PdfNamedAction.b("", 9)))
		{
			return version;
		}
		header = reader.GetNextToken();
		if (header == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_0;
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_1;
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_2;
			if (loading)
			{
				FileStructure.IncrementalUpdate = false;
			}
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_3;
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_4;
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_5;
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_6;
		}
		else if (header == PdfNamedAction.b("", 9))
		{
			version = PdfVersion.Version1_7;
		}
		return version;
	}

	/// <summary>
	/// The raw catalog dictionary is replaced in the object collection by its wrapper, so later
	/// lookups return the wrapper. Modification detection then runs on it.
	/// </summary>
	private SecurityHandler CreateCatalog()
	{
		SecurityHandler catalog = new SecurityHandler(this, CrossTable.GetCatalogDictionary());
		PdfObjects.Replace((PdfPrimitive)CrossTable.GetCatalogDictionary(), (PdfPrimitive)catalog);
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			DetectModifications(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Checks two catalog entries, each of which may be a reference or an inline dictionary, for
	/// either of two keys. The second entry is only examined when the first has not already marked
	/// the document as modified.
	/// </summary>
	private void DetectModifications(PdfDictionary catalogDictionary)
	{
		if (catalogDictionary.ContainsKey(PdfNamedAction.b("", 15)))
		{
			PdfDictionary first = null;
			if (catalogDictionary.Get(PdfNamedAction.b("", 15)) is PdfReference)
			{
				PdfReference reference = catalogDictionary.Get(PdfNamedAction.b("", 15)) as PdfReference;
				first = reference.GetObject() as PdfDictionary;
			}
			else if (catalogDictionary.Get(PdfNamedAction.b("", 15)) is PdfDictionary)
			{
				first = catalogDictionary.Get(PdfNamedAction.b("", 15)) as PdfDictionary;
			}
			if (first != null && (first.ContainsKey(PdfNamedAction.b("", 15)) || first.ContainsKey(PdfNamedAction.b("", 15))))
			{
				SetModified(true);
			}
		}
		if (IsModified())
		{
			return;
		}
		if (!catalogDictionary.ContainsKey(PdfNamedAction.b("", 15)))
		{
			return;
		}
		PdfDictionary second = null;
		if (catalogDictionary.Get(PdfNamedAction.b("", 15)) is PdfReference)
		{
			PdfReference reference = catalogDictionary.Get(PdfNamedAction.b("", 15)) as PdfReference;
			second = reference.GetObject() as PdfDictionary;
		}
		else if (catalogDictionary.Get(PdfNamedAction.b("", 15)) is PdfDictionary)
		{
			second = catalogDictionary.Get(PdfNamedAction.b("", 15)) as PdfDictionary;
		}
		if (second != null && (second.ContainsKey(PdfNamedAction.b("", 15)) || second.ContainsKey(PdfNamedAction.b("", 15))))
		{
			SetModified(true);
		}
	}

	/// <summary>
	/// The trailer's info entry is resolved; an inline value is wrapped in a reference and added to
	/// the list of new objects. For encrypted files with XMP metadata, XMP values such as the
	/// producer, first creator, default title, creator tool and the create and modify dates
	/// overwrite info entries that exist and differ. The info dictionary is then replaced by its
	/// PdfDocumentInformation element.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		PdfPrimitive infoEntry = CrossTable.GetTrailer().Get(PdfNamedAction.b("", 6));
		if (infoEntry != null)
		{
			if (infoEntry is PdfReference)
			{
				info = ObjectResolver.Dereference(infoEntry) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoEntry);
				info = ObjectResolver.Dereference((PdfPrimitive)reference) as PdfDictionary;
				CrossTable.GetNewObjects().Add(info);
			}
		}
		if (info != null && encrypted && Catalog.GetXmpMetadata() != null)
		{
			XmpMetadata metadata = Catalog.GetXmpMetadata();
			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.b("", 6)) as PdfString).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 6), (PdfPrimitive)new PdfString(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.DublinCoreSchema.GetCreators().ToArray() != null
				&& metadata.DublinCoreSchema.GetCreators().ToArray()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetCreators().ToArray()[0] != (info.Get(PdfNamedAction.b("", 6)) as PdfString).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 6), (PdfPrimitive)new PdfString(metadata.DublinCoreSchema.GetCreators().ToArray()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.Get(PdfNamedAction.b("", 6)) as PdfString).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 6), (PdfPrimitive)new PdfString(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.b("", 6)) as PdfString).GetValue())
			{
				info.SetValue(PdfNamedAction.b("", 6), (PdfPrimitive)new PdfString(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.b("", 6)) as PdfString).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetValue(PdfNamedAction.b("", 6), (PdfPrimitive)new PdfString(createDate.ToString(PdfNamedAction.b("", 6))));
			}
			if (info.ContainsKey(PdfNamedAction.b("", 6))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.b("", 6)) as PdfString).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetValue(PdfNamedAction.b("", 6), (PdfPrimitive)new PdfString(modifyDate.ToString(PdfNamedAction.b("", 6))));
			}
		}
		if (info == null)
		{
			return;
		}
		documentInformation = new PdfDocumentInformation(info, Catalog);
		PdfObjects.Replace((PdfPrimitive)info, ((IPdfPrimitive)documentInformation).GetElement());
	}

	/// <summary>
	/// Returns false when there is no encryption dictionary. Otherwise a trailer ID is required,
	/// because its first element is used to authenticate, and a missing ID or a rejected password
	/// throws PdfDocumentException. On success the key handler becomes the document's security
	/// encryptor and the cross table's decryptor.
	/// </summary>
	private bool InitializeSecurity()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
		if (encryptDictionary == null)
		{
			return result;
		}
		if (openPassword == null)
		{
			// An absent password is tried as the empty string.
			openPassword = string.Empty;
		}
		PdfPrimitive id = trailer.Get(PdfNamedAction.b("", 13));
		if (id == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 13));
		}
		PdfArray idArray = id as PdfArray;
		PdfString firstId = idArray.GetAt(0) as PdfString;
		result = true;
		SecurityKeyHandler keyHandler = new SecurityKeyHandler();
		// The optional boolean entry must be applied before Initialize reads the rest of the
		// dictionary.
		if (encryptDictionary.ContainsKey(PdfNamedAction.b("", 13)))
		{
			keyHandler.SetEncryptMetadata((encryptDictionary.Get(PdfNamedAction.b("", 13)) as PdfBoolean).GetValue());
		}
		keyHandler.Initialize(encryptDictionary);
		if (!keyHandler.Authenticate(openPassword, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 13));
		}
		// The encryption dictionary itself is flagged as not encrypted.
		encryptDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = keyHandler;
		SetSecurity(security);
		CrossTable.SetEncryptor(keyHandler);
		return result;
	}

	/// <summary>
	/// Resolves the catalog's form entry and looks for its fields array. If the catalog has that
	/// entry and the fields array is empty, the entry is resolved again.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		SecurityHandler catalog = Catalog;
		PdfDictionary formDictionary = ObjectResolver.Dereference(catalog.Get(PdfNamedAction.b("", 7))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (formDictionary != null && formDictionary.ContainsKey(PdfNamedAction.b("", 7)))
		{
			fields = formDictionary.Get(PdfNamedAction.b("", 7)) as PdfArray;
		}
		if (catalog.ContainsKey(PdfNamedAction.b("", 7)) && fields.Count() == 0)
		{
			formDictionary = ObjectResolver.Dereference(catalog.Get(PdfNamedAction.b("", 7))) as PdfDictionary;
		}
		return formDictionary;
	}

	private PdfDictionary GetEmbeddedFilesDictionary()
	{
		SecurityHandler catalog = Catalog;
		PdfDictionary embeddedFiles = ObjectResolver.Dereference(catalog.Get(PdfNamedAction.b("", 11))) as PdfDictionary;
		return embeddedFiles;
	}

	/// <summary>
	/// Page labels are rebuilt only if AddPageNumber was ever called. The saved state is recorded
	/// after the cross table has been written.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.SetDocument((PdfDocumentBase)this);
		if (hasPageNumbers)
		{
			BuildPageNumbers();
		}
		CrossTable.WriteTo(writer);
		PdfSavedState savedState = new PdfSavedState(writer);
		SetSavedState(savedState);
	}

	/// <summary>
	/// The whole loaded stream is copied from offset zero, so changes written afterwards follow the
	/// unchanged original content.
	/// </summary>
	private void WriteOriginalBytes(PdfWriter writer)
	{
		long length = stream.Length;
		byte[] buffer = new byte[length];
		stream.Position = 0L;
		stream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// The whole input is read from position zero and trailing zero bytes are dropped. Example: 10
	/// bytes whose last 3 are zero keep 7 bytes. The returned stream's position is left at its end
	/// after the write.
	/// </summary>
	private Stream CopyWithoutTrailingZeros(Stream input)
	{
		byte[] buffer = new byte[input.Length];
		input.Position = 0L;
		input.Read(buffer, 0, buffer.Length);
		int last = buffer.Length - 1;
		while (buffer[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(buffer, trimmed, last + 1);
		buffer = null;
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		trimmed = null;
		return result;
	}
}
