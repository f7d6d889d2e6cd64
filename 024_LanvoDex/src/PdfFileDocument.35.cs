/*
 * Loads a PDF from a file path, a byte array or a stream, and lets callers read, change and save
 * it. Every constructor copies its source into a memory stream with trailing zero bytes removed,
 * then Load checks that copy, builds the cross-reference resolver, checks the password against the
 * encryption data, wraps the catalog as the page tree, syncs the Info dictionary and reads the
 * version. Attachments, forms, bookmarks and document information are built from the catalog on
 * first request and cached in fields. Save either appends an incremental update after the original
 * bytes or rewrites the whole document through a fresh resolver. Signature helpers find signature
 * fields by name and read their signed byte ranges from the held stream, and Dispose and the
 * finalizer share ReleaseResources, which runs once.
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
/// Represents a PDF document loaded from a file, a stream or a byte array.
/// </summary>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set by DetectDirtyState when the catalog holds certain entries, and read back through
	/// GetDirtyFlag.
	/// </summary>
	private bool m_dirty;

	private PdfPageNumber m_pageNumber;

	/// <summary>
	/// Created on the first AddPageNumber call and indexed by position among the top-level Kids
	/// entries when BuildObjectStreams writes page labels.
	/// </summary>
	private PdfPageNumberCollection m_pageNumbers;

	/// <summary>
	/// Becomes true after any page number is added, and makes WriteDocument rebuild the page labels
	/// on every save.
	/// </summary>
	private bool m_hasPageNumbers;

	/// <summary>
	/// The two password constructors store the password here through SetTempPath.
	/// </summary>
	private string m_tempPath;

	private PdfAttachmentCollection m_attachments;

	private PdfColorSpace m_colorSpace;

	/// <summary>
	/// When true, GetInteractiveForm creates an empty form if the catalog has no form dictionary.
	/// </summary>
	private bool m_compressed;

	private PdfFormWidget m_form;

	/// <summary>
	/// Ensures the annotation scan in GetInteractiveForm runs at most once, even when it finds no
	/// fields.
	/// </summary>
	private bool m_fieldsLoaded;

	private PdfBookmarkCollection m_bookmarks;

	private PdfDocumentHandler m_documentHandler;

	/// <summary>
	/// None means no level was set or detected yet, so GetConformanceLevel inspects the document
	/// again.
	/// </summary>
	private PdfConformanceLevel m_conformanceLevel;

	/// <summary>
	/// When true, ReleaseResources closes m_stream, which is always this object's own trimmed copy
	/// and never the caller's stream.
	/// </summary>
	private bool m_closeStream;

	/// <summary>
	/// Set only by the path constructors, and it is the target file of SaveToFile.
	/// </summary>
	private string m_filePath;

	/// <summary>
	/// Receives the full, non-incremental save made by SaveToFile.
	/// </summary>
	private MemoryStream m_memoryStream = new MemoryStream();

	/// <summary>
	/// Must be set before Load runs, because ReadEncryption reads it.
	/// </summary>
	private string m_password;

	/// <summary>
	/// The trimmed in-memory copy given to Load, used to read the version, signature byte ranges
	/// and the original bytes for incremental saves.
	/// </summary>
	private Stream m_stream;

	/// <summary>
	/// Result of ReadEncryption, and compared with Security.Enabled to decide whether a save can be
	/// incremental.
	/// </summary>
	private bool m_isEncrypted;

	private bool m_disposed;

	/// <summary>
	/// Set after Save takes the incremental path.
	/// </summary>
	private bool m_incrementalSaved;

	private PdfDocumentInformation m_documentInformation;

	internal bool GetDirtyFlag()
	{
		return this.m_dirty;
	}

	internal void SetDirtyFlag(bool value)
	{
		this.m_dirty = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return this.m_pageNumber;
	}

	/// <summary>
	/// Creates the collection on first use and sets the flag that makes later saves write page
	/// labels.
	/// </summary>
	public override void AddPageNumber(PdfPageNumber value)
	{
		if (this.m_pageNumbers == null)
		{
			this.m_pageNumbers = new PdfPageNumberCollection();
		}
		this.m_hasPageNumbers = true;
		this.m_pageNumbers.Add(value);
	}

	internal string GetTempPath()
	{
		return this.m_tempPath;
	}

	internal void SetTempPath(string value)
	{
		this.m_tempPath = value;
	}

	/// <summary>
	/// On the first call, wraps an existing Names dictionary and registers it with the catalog, or
	/// else lets CreateAttachments build a new one; later calls return the cached collection.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (this.m_attachments == null)
		{
			PdfDictionaryObject nameDictionary = this.GetNamesDictionary();
			if (nameDictionary == null)
			{
				this.CreateAttachments();
			}
			else
			{
				this.m_attachments = new PdfAttachmentCollection(nameDictionary, this.CrossTable);
				this.Catalog.SetAttachments(this.m_attachments);
			}
		}
		return this.m_attachments;
	}

	/// <summary>
	/// Returns the stored value when it is RGB, CMYK or GrayScale, and RGB for any other value; RGB
	/// and GrayScale reach the final return unchanged.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (this.m_colorSpace != PdfColorSpace.RGB)
		{
			if (this.m_colorSpace == PdfColorSpace.CMYK)
			{
				return this.m_colorSpace;
			}
			if (this.m_colorSpace != PdfColorSpace.GrayScale)
			{
				return PdfColorSpace.RGB;
			}
		}
		return this.m_colorSpace;
	}

	/// <summary>
	/// Any value outside the three supported color spaces is stored as RGB.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			this.m_colorSpace = value;
			return;
		}
		this.m_colorSpace = PdfColorSpace.RGB;
	}

	public bool IsCompressed()
	{
		return this.m_compressed;
	}

	public void SetCompressed(bool value)
	{
		this.m_compressed = value;
	}

	/// <summary>
	/// Returns the cached form if there is one. Otherwise an existing form dictionary is wrapped
	/// and registered, and unless page processing is cancelled each PdfPageWidget page has its
	/// annotations flattened. With no form dictionary, a compressed document gets an empty form
	/// linked under AcroForm. As a last resort, page annotations are scanned once for fields.
	/// </summary>
	public override PdfForm GetInteractiveForm()
	{
		if (this.m_form != null)
		{
			return this.m_form;
		}
		PdfDictionaryObject acroForm = this.FindAcroForm();
		if (acroForm != null)
		{
			this.m_form = new PdfFormWidget(acroForm, this.CrossTable);
			this.Catalog.SetForm(this.m_form);
			if (!PdfPageBase.IsCancelled)
			{
				// Walks the pages of the document that owns the form's cross table, not this.Pages
				// directly.
				for (int i = 0; i < (this.m_form.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
				{
					if ((this.m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
					{
						((this.m_form.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).FlattenPageAnnotation();
					}
				}
			}
		}
		else if (this.IsCompressed())
		{
			this.m_form = new PdfFormWidget(this.CrossTable);
			this.Catalog.SetEntry("AcroForm", new PdfReferenceObject((IPdfWrapper)this.m_form));
			this.Catalog.SetForm(this.m_form);
		}
		// m_fieldsLoaded is set before the scan, so if the scan finds nothing, later calls return
		// null without scanning again.
		if (this.m_form == null && !this.m_fieldsLoaded)
		{
			this.m_fieldsLoaded = true;
			this.LoadFieldsFromAnnotations();
		}
		return this.m_form;
	}

	/// <summary>
	/// A temporary form is used only to turn annotation dictionaries into fields. The real form is
	/// created and registered when the first field is recognised, so pages with no field
	/// annotations leave m_form null. Pages that are not PdfPageWidget are skipped.
	/// </summary>
	private void LoadFieldsFromAnnotations()
	{
		PdfFormWidget widgetForm = new PdfFormWidget(this.CrossTable);
		if (PdfPageBase.IsCancelled)
		{
			return;
		}
		for (int i = 0; i < this.Pages.Count; i++)
		{
			if (!(this.Pages[i] is PdfPageWidget))
			{
				continue;
			}
			PdfPageWidget pdfPageWidget = this.Pages[i] as PdfPageWidget;
			foreach (PdfDictionaryObject annotation in pdfPageWidget.TerminalAnnotation)
			{
				// Annotations that CreateField cannot turn into a field return null and are
				// ignored.
				PdfField pdfField = widgetForm.FieldsWidget.CreateField(annotation);
				if (pdfField == null)
				{
					continue;
				}
				if (this.m_form == null)
				{
					this.m_form = new PdfFormWidget(this.CrossTable);
					this.Catalog.SetForm(this.m_form);
				}
				// Each field is recorded both as a terminal dictionary and as a field object, so
				// the two lists stay in step.
				this.m_form.TerminalFields.Add(annotation);
				this.m_form.FieldsWidget.AddField(pdfField);
			}
		}
	}

	/// <summary>
	/// When the catalog has Outlines and nothing is cached, the outline tree is wrapped and loaded.
	/// Otherwise a missing collection is created by CreateBookmarks, which also writes a new
	/// Outlines entry.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (this.Catalog.ContainsKey("Outlines") && this.m_bookmarks == null)
		{
			PdfDictionaryObject outlines = PdfObjectResolver.Dereference(this.Catalog.Get("Outlines")) as PdfDictionaryObject;
			this.m_bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
			this.m_bookmarks.Load();
			return this.m_bookmarks;
		}
		if (this.m_bookmarks == null)
		{
			this.m_bookmarks = this.CreateBookmarks();
		}
		return this.m_bookmarks;
	}

	/// <summary>
	/// Created on first request and then reused for the life of the document.
	/// </summary>
	internal PdfDocumentHandler GetDocumentWrapper()
	{
		if (this.m_documentHandler == null)
		{
			this.m_documentHandler = new PdfDocumentHandler(this);
		}
		return this.m_documentHandler;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		this.m_conformanceLevel = value;
	}

	/// <summary>
	/// An explicitly set level wins. Otherwise an array in the catalog is scanned: one subtype name
	/// gives Pdf_A1B, and another subtype together with a matching Info string gives Pdf_X1A2001.
	/// XMP metadata is then checked unless the array existed and did not give Pdf_A1B.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (this.m_conformanceLevel != PdfConformanceLevel.None)
		{
			return this.m_conformanceLevel;
		}
		PdfArrayObject outputIntents = this.Catalog.Get(PdfNamedAction.DecodeText("", 5)) as PdfArrayObject;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.GetCount(); i++)
			{
				PdfDictionaryObject intent = outputIntents.GetItem(i) as PdfDictionaryObject;
				// Array entries that are not dictionaries are skipped.
				if (intent == null)
				{
					continue;
				}
				PdfNameObject subtype = intent.Get(PdfNamedAction.DecodeText("", 5)) as PdfNameObject;
				if (subtype.GetValue() == PdfNamedAction.DecodeText("", 5))
				{
					this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.GetValue() == PdfNamedAction.DecodeText("", 5) && this.DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.DecodeText("", 5)))
				{
					PdfStringObject version = this.DocumentInformation.Dictionary.Get(PdfNamedAction.DecodeText("", 5)) as PdfStringObject;
					if (version.GetValue() == PdfNamedAction.DecodeText("", 5))
					{
						this.m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// An array that gave Pdf_X1A2001 or no match returns that result here without checking
		// XMP; a missing array or a Pdf_A1B result goes on to the XMP scan.
		if (!(outputIntents == null || this.m_conformanceLevel == PdfConformanceLevel.Pdf_A1B))
		{
			return this.m_conformanceLevel;
		}
		string partName = PdfNamedAction.DecodeText("", 5);
		string conformanceName = PdfNamedAction.DecodeText("", 5);
		XmlElement xmpmeta = this.DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// Each grandchild of the xmpmeta element is tested, first for a matching pair of
		// attributes and then, if its inner XML holds a marker, for a matching pair of child
		// elements; the found flag breaks both loops.
		foreach (XmlNode node in xmpmeta.ChildNodes)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlAttribute part = child.Attributes[partName];
				XmlAttribute conformance = child.Attributes[conformanceName];
				if (part != null && conformance != null && part.Value == PdfNamedAction.DecodeText("", 5) && conformance.Value == PdfNamedAction.DecodeText("", 5))
				{
					this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (child.InnerXml.Contains(PdfNamedAction.DecodeText("", 5)))
				{
					// The child-element form can give either Pdf_A1B or Pdf_A1A, depending on
					// which expected values the two elements hold.
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecodeText("", 5) && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecodeText("", 5))
					{
						this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child[partName] != null && child[partName].InnerText == PdfNamedAction.DecodeText("", 5) && child[conformanceName] != null && child[conformanceName].InnerText == PdfNamedAction.DecodeText("", 5))
					{
						this.m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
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
		// A failed XMP scan resets the level to None, even when the array pass had set Pdf_A1B.
		// For example, an array giving Pdf_A1B with XMP lacking the markers returns None.
		if (!found)
		{
			this.m_conformanceLevel = PdfConformanceLevel.None;
		}
		return this.m_conformanceLevel;
	}

	/// <summary>
	/// The stream opened here is copied and then disposed by the chained constructor. The document
	/// then owns its copy and keeps the path for SaveToFile.
	/// </summary>
	public PdfFileDocument(string filename) : this(PdfFileDocument.OpenFile(filename), true)
	{
		this.m_closeStream = true;
		this.m_filePath = filename;
	}

	/// <summary>
	/// Chains to the public stream and password constructor, which rejects a null password before
	/// loading.
	/// </summary>
	public PdfFileDocument(string filename, string password) : this(PdfFileDocument.OpenFile(filename), password)
	{
		this.m_closeStream = true;
		this.SetTempPath(password);
		this.m_filePath = filename;
	}

	/// <summary>
	/// The wrapping MemoryStream over the caller's array is disposed after copying, so only the
	/// trimmed copy is kept.
	/// </summary>
	public PdfFileDocument(byte[] data) : this(PdfFileDocument.OpenBytes(data), true)
	{
		this.m_closeStream = true;
	}

	public PdfFileDocument(byte[] data, string password) : this(PdfFileDocument.OpenBytes(data), password)
	{
		this.SetTempPath(password);
		this.m_closeStream = true;
	}

	/// <summary>
	/// The copy is made before the source is disposed, because CopyTrimmed reads the source from
	/// position zero.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool closeSource)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream copy = this.CopyTrimmed(stream);
		if (closeSource)
		{
			stream.Dispose();
		}
		this.Load(copy);
	}

	/// <summary>
	/// The password is stored before Load so that ReadEncryption can check it.
	/// </summary>
	internal PdfFileDocument(Stream stream, string password, bool closeSource)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream copy = this.CopyTrimmed(stream);
		if (closeSource)
		{
			stream.Dispose();
		}
		this.m_password = password;
		this.Load(copy);
	}

	/// <summary>
	/// The caller's stream is left open; m_closeStream only governs the internal copy.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream copy = this.CopyTrimmed(stream);
		this.Load(copy);
		this.m_closeStream = true;
	}

	/// <summary>
	/// A null password is rejected here, while other constructors let ReadEncryption replace a
	/// missing password with an empty string.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeText("", 0));
		}
		this.m_password = password;
		Stream copy = this.CopyTrimmed(stream);
		this.Load(copy);
	}

	/// <summary>
	/// Passes false so the finalizer does not touch page render handles, but ReleaseResources still
	/// closes an owned stream.
	/// </summary>
	~PdfFileDocument()
	{
		this.ReleaseResources(false);
	}

	/// <summary>
	/// A null name throws ArgumentNullException and a missing file throws ArgumentException.
	/// Read-only files are opened with OpenRead, and other files are opened read-only with read
	/// sharing, falling back to OpenRead if that raises IOException.
	/// </summary>
	private static Stream OpenFile(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeText("", 7));
		}
		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.DecodeText("", 7), PdfNamedAction.DecodeText("", 7));
		}
		FileInfo fileInfo = new FileInfo(filename);
		bool readOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return fileInfo.OpenRead();
		}
		Stream result;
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
	/// A null array throws ArgumentNullException; otherwise the array is wrapped in a MemoryStream.
	/// </summary>
	private static Stream OpenBytes(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeText("", 3));
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// Throws PdfException if the held stream cannot be written; the trimmed copy is a default
	/// MemoryStream, so it can be.
	/// </summary>
	public void SaveToFile()
	{
		this.m_stream.Position = 0L;
		if (!this.m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.DecodeText("", 7));
		}
		using (PdfObjectWriter writer = new PdfObjectWriter(this.m_stream))
		{
			// The same incremental test Save uses, with writability of the held stream in place of
			// the version check. When it passes, Save writes back into the held stream itself.
			if (this.Security.Enabled == this.m_isEncrypted && (!this.m_isEncrypted || !this.Security.Encryptor.IsModified()) && this.FileStructure.IncrementalUpdate && this.m_stream.CanWrite)
			{
				writer.SetPosition(0L);
				this.Save(this.m_stream);
				return;
			}
			// Otherwise the full document is saved to m_memoryStream, and a file is written only
			// for documents opened from a path; FileMode.Open requires that file to still exist.
			this.Save(this.m_memoryStream);
			if (!string.IsNullOrEmpty(this.m_filePath))
			{
				using (FileStream fileStream = new FileStream(this.m_filePath, FileMode.Open, FileAccess.Write))
				{
					int length = (int)this.m_stream.Length;
					this.m_stream.Position = 0L;
					byte[] buffer = new byte[length];
					this.m_stream.Read(buffer, 0, length);
					fileStream.Write(buffer, 0, length);
					fileStream.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists; otherwise creates an empty form, links it under
	/// AcroForm and registers it with the catalog.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (this.m_form == null)
		{
			this.m_form = new PdfFormWidget(this.CrossTable);
			this.Catalog.SetEntry("AcroForm", new PdfReferenceObject((IPdfWrapper)this.m_form));
			this.Catalog.SetForm(this.m_form);
		}
	}

	/// <summary>
	/// Both entry points share VerifySignatureInternal and differ only in the flag handed to the
	/// signature verifier.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		return this.VerifySignatureInternal(signatureName, false);
	}

	internal bool VerifySignatureByName(string signatureName)
	{
		return this.VerifySignatureInternal(signatureName, true);
	}

	/// <summary>
	/// Finds the named signature field, resolves its V dictionary directly or through a reference,
	/// and reads the bytes covered by its byte range. It then checks the field that follows the
	/// match: if that field has no second byte range, or its named entry equals this signature
	/// name, the signature is verified over its own bytes; otherwise it is verified over the
	/// following field's ranges.
	/// </summary>
	internal bool VerifySignatureInternal(string signatureName, bool flag)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.DecodeText("", 5));
		}
		PdfFormWidget form = (PdfFormWidget)this.Form;
		// A form that exists but holds no fields is reported as an error rather than as a missing
		// signature.
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("No form fields exist in the current document.");
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(form, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format("The specified signature name was not found among the document fields.", signatureName));
		}
		PdfDictionaryObject fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			PdfDictionaryObject signature;
			if (fieldDictionary.Get("V") is PdfReferenceObject)
			{
				signature = (fieldDictionary.Get("V") as PdfReferenceObject).GetObject() as PdfDictionaryObject;
			}
			else
			{
				signature = fieldDictionary.Get("V") as PdfDictionaryObject;
			}
			// An unsigned field, with no V dictionary, returns false instead of throwing.
			if (signature == null)
			{
				return false;
			}
			// A second key is tried when the first lookup yields no array.
			PdfArrayObject byteRange = signature.Get(PdfNamedAction.DecodeText("", 5)) as PdfArrayObject;
			if (byteRange == null)
			{
				byteRange = signature.Get(PdfNamedAction.DecodeText("", 5)) as PdfArrayObject;
			}
			byte[] signedBytes = this.ReadByteRanges(byteRange);
			// The following field is the one after the match in field order, or the match itself
			// when it is last, as traced in FindNextSignatureField.
			PdfSignatureFieldWidget nextField = this.FindNextSignatureField(form, signatureName);
			PdfDictionaryObject nextDictionary = (nextField != null) ? nextField.Dictionary : null;
			if (nextDictionary == null || nextDictionary.Get(PdfNamedAction.DecodeText("", 5)) == null || (nextDictionary.Get(PdfNamedAction.DecodeText("", 5)) as PdfStringObject).GetValue() == signatureName)
			{
				result = PdfSignatureVerifier.Create(signature, flag).Verify(signedBytes);
			}
			else
			{
				byteRange = nextDictionary.Get(PdfNamedAction.DecodeText("", 5)) as PdfArrayObject;
				if (byteRange == null)
				{
					byteRange = nextDictionary.Get(PdfNamedAction.DecodeText("", 5)) as PdfArrayObject;
				}
				if (byteRange == null)
				{
					result = PdfSignatureVerifier.Create(signature, flag).Verify(signedBytes);
				}
				else
				{
					byte[] nextBytes = this.ReadByteRanges(byteRange);
					result = PdfSignatureVerifier.Create(signature, flag).Verify(nextBytes);
				}
			}
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format("Exception occurred during verification of signature {0}", signatureName));
		}
		return result;
	}

	/// <summary>
	/// Returns the first signature field whose parsed signature name, or whose string entry in its
	/// dictionary, equals the name. Fields of other types are skipped, and null means no match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (dictionary != null && dictionary.Get(PdfNamedAction.DecodeText("", 13)) != null && (dictionary.Get(PdfNamedAction.DecodeText("", 13)) as PdfStringObject).GetValue() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when a signature field's array entry holds a dictionary whose string entry
	/// equals a fixed value. Failing that, the result depends on whether a catalog dictionary
	/// contains a given key, and false is returned when that dictionary is absent.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecodeText("", 18));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.DecodeText("", 18)))
			{
				continue;
			}
			PdfArrayObject references = PdfObjectResolver.Dereference(dictionary.Get(PdfNamedAction.DecodeText("", 18))) as PdfArrayObject;
			// Each array element is cast to a dictionary by the foreach statement, so other
			// element types throw InvalidCastException.
			foreach (PdfDictionaryObject reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.DecodeText("", 18)) && (PdfObjectResolver.Dereference(reference.Get(PdfNamedAction.DecodeText("", 18))) as PdfStringObject).GetValue() == PdfNamedAction.DecodeText("", 18))
				{
					return true;
				}
			}
		}
		PdfDictionaryObject permissions = PdfObjectResolver.Dereference(this.Catalog.Get(PdfNamedAction.DecodeText("", 18))) as PdfDictionaryObject;
		if (permissions == null)
		{
			return false;
		}
		return permissions.ContainsKey(PdfNamedAction.DecodeText("", 18));
	}

	/// <summary>
	/// Uses the same tests as HasSignatures, but removes each matching signature field from the
	/// form's field list and then deletes the catalog key that HasSignatures checks.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecodeText("", 9));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject dictionary = field.Dictionary;
			if (!dictionary.ContainsKey(PdfNamedAction.DecodeText("", 9)))
			{
				continue;
			}
			PdfArrayObject references = PdfObjectResolver.Dereference(dictionary.Get(PdfNamedAction.DecodeText("", 9))) as PdfArrayObject;
			foreach (PdfDictionaryObject reference in references)
			{
				if (reference.ContainsKey(PdfNamedAction.DecodeText("", 9)) && (PdfObjectResolver.Dereference(reference.Get(PdfNamedAction.DecodeText("", 9))) as PdfStringObject).GetValue() == PdfNamedAction.DecodeText("", 9))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionaryObject permissions = PdfObjectResolver.Dereference(this.Catalog.Get(PdfNamedAction.DecodeText("", 9))) as PdfDictionaryObject;
		if (permissions.ContainsKey(PdfNamedAction.DecodeText("", 9)))
		{
			permissions.Remove(PdfNamedAction.DecodeText("", 9));
		}
	}

	/// <summary>
	/// Returns the field after the match when the match is not last, which is null if that field is
	/// not a signature field, and the match itself when it is last. With no match, the result is
	/// the last field tried: for signature fields [A, B], "A" gives B, while "B" and "C" both give
	/// B.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject dictionary = field.Dictionary;
			bool matches = dictionary != null && dictionary.Get(PdfNamedAction.DecodeText("", 19)) != null && (dictionary.Get(PdfNamedAction.DecodeText("", 19)) as PdfStringObject).GetValue() == signatureName;
			if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
			{
				continue;
			}
			if (i != form.FieldsWidget.Count - 1)
			{
				return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return field;
		}
		return field;
	}

	/// <summary>
	/// Finds fields like VerifySignatureInternal does and returns the verifier's signed content for
	/// the first matching field that can be read. A null entry in the signature dictionary gives
	/// null, and an exception on one matching field moves the search on to the next field.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.DecodeText("", 4));
		}
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecodeText("", 4));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject dictionary = field.Dictionary;
			bool matches = dictionary != null && dictionary.Get(PdfNamedAction.DecodeText("", 4)) != null && (dictionary.Get(PdfNamedAction.DecodeText("", 4)) as PdfStringObject).GetValue() == signatureName;
			if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
			{
				continue;
			}
			try
			{
				PdfDictionaryObject signature;
				if (dictionary.Get(PdfNamedAction.DecodeText("", 4)) is PdfReferenceObject)
				{
					signature = (dictionary.Get(PdfNamedAction.DecodeText("", 4)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
				}
				else
				{
					signature = dictionary.Get(PdfNamedAction.DecodeText("", 4)) as PdfDictionaryObject;
				}
				IPdfPrimitive contents = signature.Get(PdfNamedAction.DecodeText("", 4));
				if (contents is PdfNullObject)
				{
					return null;
				}
				return PdfSignatureVerifier.Create(signature).GetSignedContent();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches only on the string entry of the field dictionary, not on the parsed signature name,
	/// and returns the raw bytes of a string in the signature dictionary. Failures are rethrown as
	/// ArgumentException, and null means no field matched.
	/// </summary>
	internal byte[] GetSignatureHash(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.DecodeText("", 2));
		}
		PdfFormWidget form = (PdfFormWidget)this.Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.DecodeText("", 2));
		}
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject dictionary = field.Dictionary;
			if (dictionary == null || dictionary.Get(PdfNamedAction.DecodeText("", 2)) == null || (dictionary.Get(PdfNamedAction.DecodeText("", 2)) as PdfStringObject).GetValue() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionaryObject signature;
				if (dictionary.Get(PdfNamedAction.DecodeText("", 2)) is PdfReferenceObject)
				{
					signature = (dictionary.Get(PdfNamedAction.DecodeText("", 2)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
				}
				else
				{
					signature = dictionary.Get(PdfNamedAction.DecodeText("", 2)) as PdfDictionaryObject;
				}
				return (signature.Get(PdfNamedAction.DecodeText("", 2)) as PdfStringObject).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.DecodeText("", 2), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the array as offset and count pairs, ignoring a trailing odd element. The first pass
	/// checks that each pair lies within the stream and that the summed counts do not exceed its
	/// length; the second copies the ranges one after another. For example, [0, 100, 300, 50] over
	/// a 400-byte stream gives 150 bytes: 0–99, then 300–349 at buffer index 100.
	/// </summary>
	private byte[] ReadByteRanges(PdfArrayObject ranges)
	{
		long streamLength = this.m_stream.Length;
		long total = 0L;
		for (int i = 0; i < ranges.GetCount() / 2; i++)
		{
			int rangeOffset = (ranges.GetItem(2 * i) as PdfNumberObject).GetIntValue();
			int rangeCount = (ranges.GetItem(2 * i + 1) as PdfNumberObject).GetIntValue();
			if (rangeOffset < 0 || rangeCount < 0 || rangeOffset > streamLength || rangeCount > streamLength - rangeOffset)
			{
				throw new PdfException("The signature byte range lies outside the document.");
			}
			total += rangeCount;
			if (total > streamLength)
			{
				throw new PdfException("The signature byte range lies outside the document.");
			}
		}
		int length = (int)total;
		byte[] buffer = new byte[length];
		length = 0;
		for (int i = 0; i < ranges.GetCount() / 2; i++)
		{
			this.ReadAt(buffer, (ranges.GetItem(2 * i) as PdfNumberObject).GetIntValue(), length, (ranges.GetItem(2 * i + 1) as PdfNumberObject).GetIntValue());
			length += (ranges.GetItem(2 * i + 1) as PdfNumberObject).GetIntValue();
		}
		return buffer;
	}

	/// <summary>
	/// Saves and restores the stream position, so other readers of m_stream keep their place;
	/// ReadByteRanges ignores the returned count.
	/// </summary>
	private int ReadAt(byte[] buffer, int offset, int index, int count)
	{
		long position = this.m_stream.Position;
		this.m_stream.Seek((long)offset, SeekOrigin.Begin);
		int read = this.m_stream.Read(buffer, index, count);
		this.m_stream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one, creates the catalog's Names dictionary and
	/// attaches the collection as its embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.m_attachments = new PdfAttachmentCollection();
		this.Catalog.CreateNames();
		this.Catalog.GetNames().SetEmbeddedFiles(this.m_attachments);
		return this.m_attachments;
	}

	/// <summary>
	/// Replaces the cached collection and any existing Outlines entry with a new empty outline
	/// tree.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.m_bookmarks = new PdfBookmarkCollection();
		this.Catalog.SetEntry("Outlines", new PdfReferenceObject((IPdfWrapper)this.m_bookmarks));
		return this.m_bookmarks;
	}

	/// <summary>
	/// Saves the file.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfObjectResolver resolver = null;
		using (PdfObjectWriter writer = new PdfObjectWriter(stream))
		{
			// BeforeSave runs before the save path is chosen.
			this.BeforeSave();
			// Incremental saving requires that encryption was not switched on or off since
			// loading, that an encrypted document's encryptor is unchanged, that incremental
			// update is enabled, and that the version read from the header matches
			// FileStructure.Version. ReadVersion(false) never turns incremental update off.
			if (this.Security.Enabled == this.m_isEncrypted && (!this.m_isEncrypted || !this.Security.Encryptor.IsModified()) && this.FileStructure.IncrementalUpdate && this.ReadVersion(false) == this.FileStructure.Version)
			{
				// The original bytes go out first, so WriteDocument appends the update after them.
				this.WriteOriginalBytes(writer);
				this.m_incrementalSaved = true;
				this.WriteDocument(writer);
				return;
			}
			// A full rewrite uses a fresh resolver over the same stream and encryption dictionary,
			// and the finally block puts the original resolver back even when writing throws.
			resolver = this.CrossTable;
			base.SetObjectResolver(new PdfObjectResolver(resolver.GetStream(), resolver.GetEncryptDictionary()));
			this.CrossTable.PrepareForSave(this);
			try
			{
				this.WriteDocument(writer);
			}
			finally
			{
				base.SetObjectResolver(resolver);
			}
		}
	}

	/// <summary>
	/// A form is created only when there are fields to add and none exists; each field is then
	/// added to this document's form together with its page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase addPage, List<PdfField> fields)
	{
		if (fields.Count > 0 && this.Form == null)
		{
			this.EnsureFormWidget();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField field = fields[i];
			this.Form.Fields.AddField(field, addPage);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<PdfArrayObject> targetPagesReference)
	{
		PdfPageBase pdfPageBase = this.Pages.Clone(doc, page, targetPagesReference);
		return pdfPageBase;
	}

	/// <summary>
	/// Usually already set by SyncDocumentInformation during Load. Otherwise it wraps the trailer's
	/// Info dictionary, or falls back to the base class value when there is none.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (this.m_documentInformation == null)
		{
			PdfDictionaryObject trailer = this.CrossTable.GetTrailer();
			PdfDictionaryObject info = PdfObjectResolver.Dereference(trailer.Get("Info")) as PdfDictionaryObject;
			if (info == null)
			{
				this.m_documentInformation = base.DocumentInformation;
			}
			else
			{
				this.m_documentInformation = new PdfDocumentInformation(info, this.Catalog);
			}
		}
		return this.m_documentInformation;
	}

	/// <summary>
	/// Calls EnsureFormWidget when Form does not yield a PdfFormWidget, then reads Form again.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = this.Form as PdfFormWidget;
		if (form == null)
		{
			this.EnsureFormWidget();
		}
		return this.Form;
	}

	/// <summary>
	/// Frees the resources.
	/// </summary>
	public override void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Calls the overridable Dispose through the base type, so both disposal paths end in the
	/// override.
	/// </summary>
	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// m_disposed is set first, so repeated calls and a later finalizer return at once. Page render
	/// handles are disposed only on an explicit Dispose, and the stream is closed only when owned;
	/// the stream, form, pages and bookmarks are then dropped.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (this.m_disposed)
		{
			return;
		}
		this.m_disposed = true;
		if (disposing && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase page = this.Pages[i];
				PdfRenderHandle renderHandle = page.RenderPage;
				if (renderHandle != null)
				{
					renderHandle.Dispose();
				}
			}
		}
		if (this.m_closeStream && this.m_stream != null)
		{
			this.m_stream.Close();
			this.m_stream.Dispose();
		}
		this.m_stream = null;
		this.m_form = null;
		this.MPages = null;
		this.m_bookmarks = null;
	}

	/// <summary>
	/// Clears the sections before base.Close runs, then disposes this document.
	/// </summary>
	public override void Close(bool abnormal)
	{
		this.m_sections = null;
		base.Close(abnormal);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the stream, form, pages and other cached
	/// objects.
	/// </summary>
	public override object Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Replaces the PageLabels Nums array with pairs of starting page index and label, one pair per
	/// top-level entry of the Pages Kids array. Each entry is read as a node with its own Kids
	/// array, whose size moves the start index on. For example, nodes of 3 and 2 pages give [0, L0,
	/// 3, L1]. A null label becomes a default PdfPageNumber.
	/// </summary>
	internal void BuildObjectStreams()
	{
		PdfDictionaryObject pageLabels = this.Catalog.Get("PageLabels") as PdfDictionaryObject;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionaryObject();
			this.Catalog.SetValue("PageLabels", pageLabels);
		}
		PdfArrayObject numbers = new PdfArrayObject();
		pageLabels.SetValue("Nums", numbers);
		IPdfPrimitive pagesEntry = this.Catalog.Get("Pages");
		PdfDictionaryObject pages = this.CrossTable.GetObject(pagesEntry) as PdfDictionaryObject;
		PdfArrayObject kids = pages.Get(PdfNamedAction.DecodeText("", 1)) as PdfArrayObject;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber pageLabel = this.m_pageNumbers[i];
			if (pageLabel == null)
			{
				pageLabel = new PdfPageNumber();
			}
			numbers.Add(new PdfNumberObject(pageIndex));
			PdfReferenceObject kid = kids.GetItem(i) as PdfReferenceObject;
			PdfDictionaryObject node = this.CrossTable.GetObject(kid) as PdfDictionaryObject;
			PdfArrayObject nodeKids = node.Get(PdfNamedAction.DecodeText("", 1)) as PdfArrayObject;
			pageIndex += nodeKids.GetCount();
			numbers.Add(((IPdfWrapper)pageLabel).GetElement());
		}
	}

	internal override bool IsEncrypted()
	{
		return this.m_isEncrypted;
	}

	/// <summary>
	/// Order matters: the resolver must be set before ReadEncryption uses CrossTable, encryption
	/// must be known before SyncDocumentInformation reads m_isEncrypted, and the catalog must exist
	/// before LoadVersion reads its version.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException("pdf file cannot read or seek.", "stream");
		}
		this.m_stream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.SetTrailer(trailer);
		this.m_sections = new PdfSectionCollection(this);
		PdfObjectResolver resolver = new PdfObjectResolver(stream, this);
		// Cross-reference entries are read from the stream only when the resolver has not already
		// loaded them.
		if (!resolver.GetCrossReference().IsLoaded)
		{
			PdfCrossRefReader reader = new PdfCrossRefReader(stream, resolver.GetCrossReference());
			var entries = reader.ReadEntries();
			resolver.GetCrossReference().Load(entries, resolver);
		}
		base.SetObjectResolver(resolver);
		this.m_isEncrypted = this.ReadEncryption();
		base.SetPageTree(this.CreatePageTree());
		this.SyncDocumentInformation();
		this.LoadVersion();
		this.ReadMarkInfo();
	}

	/// <summary>
	/// Copies the MarkInfo boolean into FileStructure.TaggedPdf; a missing dictionary or key leaves
	/// TaggedPdf unchanged.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionaryObject markInfo = this.CrossTable.GetCatalogDictionary().Get("MarkInfo") as PdfDictionaryObject;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.DecodeText("", 6)))
		{
			PdfBooleanObject marked = markInfo.Get(PdfNamedAction.DecodeText("", 6)) as PdfBooleanObject;
			this.FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is assigned, and passing true lets a 1.2 header turn
	/// off incremental update.
	/// </summary>
	private void LoadVersion()
	{
		this.FileStructure.LoadFile = true;
		this.FileStructure.Version = this.ReadVersion(true);
		this.FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The result starts as 1.5, which is returned when the first line lacks the expected prefix,
	/// when no further line exists, or when the text matches no case below. The next line read is
	/// matched against the header cases, and a catalog Version that compares greater replaces it.
	/// </summary>
	private PdfVersion ReadVersion(bool getVersionFromCatalog)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfTokenReader pdfReader = new PdfTokenReader(this.m_stream);
		pdfReader.SetPosition(0L);
		string text = pdfReader.ReadLine();
		string catalogVersion = string.Empty;
		if (this.Catalog != null && this.Catalog.ContainsKey("Version"))
		{
			IPdfPrimitive version = this.Catalog.Get("Version");
			if (version is PdfReferenceObject)
			{
				version = (version as PdfReferenceObject).GetObject();
			}
			catalogVersion = PdfNamedAction.DecodeText("", 17) + (version as PdfNameObject).GetValue();
		}
		if (!text.StartsWith(PdfNamedAction.DecodeText("", 17)))
		{
			return result;
		}
		text = pdfReader.ReadLine();
		if (text == null)
		{
			return result;
		}
		if (catalogVersion != string.Empty && string.Compare(text, catalogVersion) < 0)
		{
			text = catalogVersion;
		}
		switch (text)
		{
		case "%PDF-1.0":
			result = PdfVersion.Version1_0;
			break;
		case "%PDF-1.1":
			result = PdfVersion.Version1_1;
			break;
		case "%PDF-1.2":
			result = PdfVersion.Version1_2;
			// Only the load-time call turns off incremental update for 1.2 files; the check in
			// Save leaves it alone.
			if (getVersionFromCatalog)
			{
				this.FileStructure.IncrementalUpdate = false;
			}
			break;
		case "%PDF-1.3":
			result = PdfVersion.Version1_3;
			break;
		case "%PDF-1.4":
			result = PdfVersion.Version1_4;
			break;
		case "%PDF-1.5":
			result = PdfVersion.Version1_5;
			break;
		case "%PDF-1.6":
			result = PdfVersion.Version1_6;
			break;
		case "%PDF-1.7":
			result = PdfVersion.Version1_7;
			break;
		}
		return result;
	}

	/// <summary>
	/// The catalog dictionary is wrapped as the page tree and replaced in the object collection, so
	/// later writes emit the wrapper; dirty detection then inspects it.
	/// </summary>
	private PdfPageTree CreatePageTree()
	{
		PdfPageTree pageTree = new PdfPageTree(this, this.CrossTable.GetCatalogDictionary());
		this.PdfObjects.ReplaceObject(this.CrossTable.GetCatalogDictionary(), pageTree);
		this.DetectDirtyState(pageTree);
		return pageTree;
	}

	/// <summary>
	/// Looks at one catalog entry, whether stored as a reference or as a direct dictionary, and
	/// sets the dirty flag when the dictionary holds certain keys. The second pass runs only if the
	/// first did not set the flag.
	/// </summary>
	private void DetectDirtyState(PdfDictionaryObject catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.DecodeText("", 8)))
		{
			if (catalog.Get(PdfNamedAction.DecodeText("", 8)) is PdfReferenceObject)
			{
				PdfReferenceObject reference = catalog.Get(PdfNamedAction.DecodeText("", 8)) as PdfReferenceObject;
				PdfDictionaryObject target = reference.GetObject() as PdfDictionaryObject;
				if (target != null && target.ContainsKey(PdfNamedAction.DecodeText("", 8)))
				{
					this.SetDirtyFlag(true);
				}
			}
			else if (catalog.Get(PdfNamedAction.DecodeText("", 8)) is PdfDictionaryObject)
			{
				PdfDictionaryObject entry = catalog.Get(PdfNamedAction.DecodeText("", 8)) as PdfDictionaryObject;
				if (entry.ContainsKey(PdfNamedAction.DecodeText("", 8)))
				{
					this.SetDirtyFlag(true);
				}
				else if (entry.ContainsKey(PdfNamedAction.DecodeText("", 8)))
				{
					this.SetDirtyFlag(true);
				}
			}
		}
		if (this.GetDirtyFlag() || !catalog.ContainsKey(PdfNamedAction.DecodeText("", 8)))
		{
			return;
		}
		if (catalog.Get(PdfNamedAction.DecodeText("", 8)) is PdfReferenceObject)
		{
			PdfReferenceObject reference = catalog.Get(PdfNamedAction.DecodeText("", 8)) as PdfReferenceObject;
			PdfDictionaryObject target = reference.GetObject() as PdfDictionaryObject;
			if (target != null && target.ContainsKey(PdfNamedAction.DecodeText("", 8)))
			{
				this.SetDirtyFlag(true);
				return;
			}
			if (target != null && target.ContainsKey(PdfNamedAction.DecodeText("", 8)))
			{
				this.SetDirtyFlag(true);
				return;
			}
		}
		else if (catalog.Get(PdfNamedAction.DecodeText("", 8)) is PdfDictionaryObject)
		{
			PdfDictionaryObject entry = catalog.Get(PdfNamedAction.DecodeText("", 8)) as PdfDictionaryObject;
			if (entry.ContainsKey(PdfNamedAction.DecodeText("", 8)))
			{
				this.SetDirtyFlag(true);
				return;
			}
			if (entry.ContainsKey(PdfNamedAction.DecodeText("", 8)))
			{
				this.SetDirtyFlag(true);
			}
		}
	}

	/// <summary>
	/// Resolves the trailer's Info entry. A direct dictionary is wrapped in a reference and added
	/// to the object list so it is written as its own object. For encrypted files with XMP
	/// metadata, each Info entry whose XMP value is non-empty and different is overwritten from
	/// XMP. Finally Info is wrapped and replaced in the object collection.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionaryObject info = null;
		IPdfPrimitive entry = this.CrossTable.GetTrailer().Get("Info");
		if (entry != null)
		{
			if (entry is PdfReferenceObject)
			{
				info = PdfObjectResolver.Dereference(entry) as PdfDictionaryObject;
			}
			else
			{
				PdfReferenceObject reference = new PdfReferenceObject(entry);
				info = PdfObjectResolver.Dereference(reference) as PdfDictionaryObject;
				this.CrossTable.GetObjectList().Add(info);
			}
		}
		if (info != null && this.m_isEncrypted && this.Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = this.Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.DecodeText("", 3)) && metadata.PDFSchema != null && metadata.PDFSchema.GetProducer() != string.Empty && metadata.PDFSchema.GetProducer() != (info.Get(PdfNamedAction.DecodeText("", 3)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.DecodeText("", 3), new PdfStringObject(metadata.PDFSchema.GetProducer()));
			}
			// Only the first creator item from the Dublin Core metadata is copied.
			if (info.ContainsKey(PdfNamedAction.DecodeText("", 3)) && metadata.DublinCoreSchema.GetCreator().GetItems() != null && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty && metadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.Get(PdfNamedAction.DecodeText("", 3)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.DecodeText("", 3), new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetItems()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.DecodeText("", 3)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty && metadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.Get(PdfNamedAction.DecodeText("", 3)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.DecodeText("", 3), new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}
			if (info.ContainsKey(PdfNamedAction.DecodeText("", 3)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreatorTool() != string.Empty && metadata.BasicSchema.GetCreatorTool() != (info.Get(PdfNamedAction.DecodeText("", 3)) as PdfStringObject).GetValue())
			{
				info.SetValue(PdfNamedAction.DecodeText("", 3), new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.DecodeText("", 3)) && metadata.BasicSchema != null && metadata.BasicSchema.GetCreateDate().ToString() != string.Empty && metadata.BasicSchema.GetCreateDate().ToString() != (info.Get(PdfNamedAction.DecodeText("", 3)) as PdfStringObject).GetValue())
			{
				DateTime created = metadata.BasicSchema.GetCreateDate();
				info.SetValue(PdfNamedAction.DecodeText("", 3), new PdfStringObject(created.ToString(PdfNamedAction.DecodeText("", 3))));
			}
			if (info.ContainsKey(PdfNamedAction.DecodeText("", 3)) && metadata.BasicSchema != null && metadata.BasicSchema.GetModifyDate().ToString() != string.Empty && metadata.BasicSchema.GetModifyDate().ToString() != (info.Get(PdfNamedAction.DecodeText("", 3)) as PdfStringObject).GetValue())
			{
				DateTime modified = metadata.BasicSchema.GetModifyDate();
				info.SetValue(PdfNamedAction.DecodeText("", 3), new PdfStringObject(modified.ToString(PdfNamedAction.DecodeText("", 3))));
			}
		}
		if (info != null)
		{
			this.m_documentInformation = new PdfDocumentInformation(info, this.Catalog);
			this.PdfObjects.ReplaceObject(info, ((IPdfWrapper)this.m_documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Returns false when there is no encryption dictionary. Otherwise a missing password becomes
	/// an empty string, the trailer must hold an ID array, and the first ID goes to CheckPassword;
	/// a missing ID or a wrong password throws PdfDocumentException. On success, the encryption
	/// dictionary is marked unchanged and the encryptor is installed on both the security object
	/// and the cross table.
	/// </summary>
	private bool ReadEncryption()
	{
		bool encrypted = false;
		PdfDictionaryObject trailer = this.CrossTable.GetTrailer();
		PdfDictionaryObject encryptDictionary = this.CrossTable.GetEncryptDictionary();
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		if (this.m_password == null)
		{
			this.m_password = string.Empty;
		}
		IPdfPrimitive ids = trailer.Get(PdfNamedAction.DecodeText("", 17));
		if (ids == null)
		{
			throw new PdfDocumentException(PdfNamedAction.DecodeText("", 17));
		}
		PdfArrayObject idArray = ids as PdfArrayObject;
		PdfStringObject firstId = idArray.GetItem(0) as PdfStringObject;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptDictionary.ContainsKey(PdfNamedAction.DecodeText("", 17)))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.Get(PdfNamedAction.DecodeText("", 17)) as PdfBooleanObject).GetValue());
		}
		encryptor.ReadDictionary(encryptDictionary);
		if (!encryptor.CheckPassword(this.m_password, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.DecodeText("", 17));
		}
		encryptDictionary.SetChanged(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		this.CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	/// <summary>
	/// Uses the AcroForm dictionary unless it is missing or has no Fields entries. Then a second
	/// catalog entry, if present, is used instead; the empty default array makes a missing AcroForm
	/// count as zero fields.
	/// </summary>
	private PdfDictionaryObject FindAcroForm()
	{
		PdfPageTree catalog = this.Catalog;
		PdfDictionaryObject acroForm = PdfObjectResolver.Dereference(catalog.Get("AcroForm")) as PdfDictionaryObject;
		PdfArrayObject fields = new PdfArrayObject();
		if (acroForm != null && acroForm.ContainsKey("Fields"))
		{
			fields = acroForm.Get("Fields") as PdfArrayObject;
		}
		if (catalog.ContainsKey(PdfNamedAction.DecodeText("", 7)) && fields.GetCount() == 0)
		{
			acroForm = PdfObjectResolver.Dereference(catalog.Get(PdfNamedAction.DecodeText("", 7))) as PdfDictionaryObject;
		}
		return acroForm;
	}

	private PdfDictionaryObject GetNamesDictionary()
	{
		PdfPageTree catalog = this.Catalog;
		PdfDictionaryObject nameDictionary = PdfObjectResolver.Dereference(catalog.Get("Names")) as PdfDictionaryObject;
		return nameDictionary;
	}

	/// <summary>
	/// Page labels are rebuilt before the cross table is written, so they are included in the
	/// output; the serializer is installed only after writing.
	/// </summary>
	private void WriteDocument(PdfObjectWriter writer)
	{
		writer.SetDocument(this);
		if (this.m_hasPageNumbers)
		{
			this.BuildObjectStreams();
		}
		this.CrossTable.Save(writer);
		PdfStreamSerializer serializer = new PdfStreamSerializer(writer);
		base.SetSerializer(serializer);
	}

	/// <summary>
	/// Copies the whole held stream to the writer so an incremental update follows the original
	/// file byte for byte.
	/// </summary>
	private void WriteOriginalBytes(PdfObjectWriter writer)
	{
		long length = this.m_stream.Length;
		byte[] buffer = new byte[length];
		this.m_stream.Position = 0L;
		this.m_stream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	/// <summary>
	/// Reads the whole source from position zero, so it must be seekable and report a length. Zero
	/// bytes at the end are dropped: a 10-byte stream ending in three zero bytes yields 7 bytes.
	/// The returned MemoryStream is left positioned at its end.
	/// </summary>
	private Stream CopyTrimmed(Stream stream)
	{
		byte[] buffer = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(buffer, 0, buffer.Length);
		int end = buffer.Length - 1;
		while (buffer[end] == 0)
		{
			end--;
		}
		byte[] data = new byte[end + 1];
		Array.Copy(buffer, data, end + 1);
		buffer = null;
		MemoryStream result = new MemoryStream();
		result.Write(data, 0, data.Length);
		data = null;
		return result;
	}
}
