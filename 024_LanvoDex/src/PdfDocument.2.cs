/*
 * Loads an existing PDF from a file, byte array or stream into an in-memory copy, then exposes and
 * edits its parts and saves it again. Every constructor funnels into Load through
 * TrimTrailingZeros, and Load sets up the cross table, security, catalog, document information,
 * version and mark info in that order, because each later step reads state set by an earlier one.
 * Forms, attachments, bookmarks, document information and the conformance level are built lazily
 * from the catalog on first request and cached in fields. Save either appends to a copy of the
 * original bytes or writes through a temporary cross table, and the signature methods check
 * signature fields against byte ranges of the loaded data.
 */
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
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Disposal goes through Dispose3 or the finalizer into ReleaseResources, and the disposed flag
/// makes it run at most once per instance.
/// </summary>
internal class PdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Password passed to the encryptor when the document is opened; InitializeSecurity turns null
	/// into an empty string before use.
	/// </summary>
	private string openPassword;

	/// <summary>
	/// The trimmed in-memory copy produced by TrimTrailingZeros, not the caller's stream; signature
	/// checks, version reading, CopySource and SaveToFile all read or write it.
	/// </summary>
	private Stream sourceStream;

	/// <summary>
	/// Set from InitializeSecurity during Load and compared with Security.Enabled to decide whether
	/// an incremental save is allowed.
	/// </summary>
	private bool isEncrypted;

	private PdfFormWidget formWidget;

	/// <summary>
	/// Guards CollectTerminalFields so the page scan for loose field annotations runs at most once,
	/// even when it finds no fields.
	/// </summary>
	private bool formLoaded;

	private PdfBookmarkCollection bookmarks;

	/// <summary>
	/// When true, ReleaseResources closes sourceStream; the constructors set it after Load, so it
	/// refers to the in-memory copy.
	/// </summary>
	private bool ownsStream;

	private bool disposed;

	private PdfDocumentInformation documentInformation;

	/// <summary>
	/// Target of the full, non-incremental save in SaveToFile; each constructor creates it before
	/// loading.
	/// </summary>
	private MemoryStream outputStream;

	private PdfColorSpace colorSpace;

	private PdfAttachmentCollection attachments;

	private string password;

	private PdfPageNumber pageNumber;

	private PdfPageNumberCollection pageNumbers;

	/// <summary>
	/// Set only by SetPageNumbering, right after pageNumbers is created, so WritePageTree can rely
	/// on pageNumbers being non-null.
	/// </summary>
	private bool pageNumbersChanged;

	private bool isModified;

	/// <summary>
	/// Recorded only by the file-name constructors; SaveToFile writes back to this path only when
	/// it is set.
	/// </summary>
	private string filePath;

	/// <summary>
	/// Zero means not yet determined; GetConformanceLevel fills it from the catalog or XMP metadata
	/// and returns the cached value on later calls.
	/// </summary>
	private PdfConformanceLevel conformanceLevel;

	private bool savedIncrementally;

	/// <summary>
	/// When true, GetOrCreateForm creates and links an empty form if the catalog has none.
	/// </summary>
	private bool autoSave;

	private PdfDocumentHelper documentHelper;

	internal bool GetIsModified()
	{
		return isModified;
	}

	internal void SetIsModified(bool value)
	{
		isModified = value;
	}

	public override PdfPageNumber GetPageNumbering()
	{
		return pageNumber;
	}

	/// <summary>
	/// Each call appends a new entry to pageNumbers rather than replacing one; WritePageTree later
	/// reads these entries by page-tree kid index.
	/// </summary>
	public override void SetPageNumbering(PdfPageNumber value)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		pageNumbersChanged = true;
		pageNumbers.Add(value);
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
	/// Returns the cached collection if any; otherwise wraps the catalog's embedded-files
	/// dictionary, or creates an empty collection through CreateAttachments when the catalog has
	/// none.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (attachments != null)
		{
			return attachments;
		}
		PdfDictionary embeddedFiles = GetAttachmentsDictionary();
		if (embeddedFiles == null)
		{
			// CreateAttachments assigns the attachments field itself, so the return below sees the
			// new collection.
			CreateAttachments();
		}
		else
		{
			attachments = new PdfAttachmentCollection(embeddedFiles, CrossTable);
			if (attachments != null)
			{
				Catalog.akth(attachments);
			}
		}
		return attachments;
	}

	/// <summary>
	/// Any value other than the zero value, CMYK or GrayScale is reported as RGB; SetColorSpace
	/// applies the same rule on the way in.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if ((int)colorSpace != 0 && colorSpace != PdfColorSpace.CMYK && colorSpace != PdfColorSpace.GrayScale)
		{
			return PdfColorSpace.RGB;
		}
		return colorSpace;
	}

	/// <summary>
	/// For example, passing a value that is neither zero, CMYK nor GrayScale stores RGB, so
	/// GetColorSpace never returns anything but these four.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		if ((int)value != 0 && value != PdfColorSpace.CMYK && value != PdfColorSpace.GrayScale)
		{
			colorSpace = PdfColorSpace.RGB;
			return;
		}
		colorSpace = value;
	}

	public bool GetAutoSave()
	{
		return autoSave;
	}

	public void SetAutoSave(bool value)
	{
		autoSave = value;
	}

	/// <summary>
	/// Resolves the form in three steps: wrap an existing catalog form dictionary, else create an
	/// empty one if autosave is on, else scan pages once for terminal field annotations; the result
	/// is cached in formWidget.
	/// </summary>
	public override PdfForm GetOrCreateForm()
	{
		if (formWidget != null)
		{
			return formWidget;
		}
		PdfDictionary acroForm = GetAcroFormDictionary();
		if (acroForm != null)
		{
			formWidget = new PdfFormWidget(acroForm, CrossTable);
			if (formWidget != null)
			{
				Catalog.akth(formWidget);
				// Unless the static PdfPageBase.cov flag is set, every page of the document
				// reached through the form's cross table that is a PdfPageWidget gets csn called
				// on it once the form is known.
				if (!PdfPageBase.cov)
				{
					for (int i = 0; i < (formWidget.CrossTable.aefg() as PdfDocument).Pages.Count; i++)
					{
						if ((formWidget.CrossTable.aefg() as PdfDocument).Pages[i] is PdfPageWidget)
						{
							((formWidget.CrossTable.aefg() as PdfDocument).Pages[i] as PdfPageWidget).csn();
						}
					}
				}
			}
		}
		else if (GetAutoSave())
		{
			// A new form is stored in the catalog as an indirect reference and then handed to
			// Catalog.akth, the same order EnsureForm uses.
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.jgo(PdfNamedAction.b(string.Empty, 15), (PdfObject)new PdfReference((IPdfWrapper)formWidget));
			Catalog.akth(formWidget);
		}
		// Still null here means neither a form dictionary nor autosave applied; the one-time scan
		// may then build a form from annotations found on pages.
		if (formWidget == null && !formLoaded)
		{
			formLoaded = true;
			CollectTerminalFields();
		}
		return formWidget;
	}

	/// <summary>
	/// Uses a throwaway form only to try converting each terminal annotation with atle; the real
	/// form is created on the first annotation that converts, so a document without such
	/// annotations keeps formWidget null.
	/// </summary>
	private void CollectTerminalFields()
	{
		PdfFormWidget tempForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		// The temporary form is created before this check, so it is made even when the scan is
		// skipped.
		if (PdfPageBase.cov)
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
				field = tempForm.FieldsWidget.atle(annotation);
				if (field == null)
				{
					continue;
				}
				if (formWidget == null)
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.akth(formWidget);
				}
				// Both the raw annotation and the converted field are recorded on the real form.
				formWidget.TerminalFields.Add(annotation);
				formWidget.FieldsWidget.atle(field);
			}
		}
	}

	/// <summary>
	/// Wraps the catalog's existing outline entry on first call and calls aqwi on it; if the
	/// catalog has no such entry, a new empty collection is created and linked through
	/// CreateBookmarks. The result is cached.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		if (Catalog.jgr(PdfNamedAction.b(string.Empty, 15)) && bookmarks == null)
		{
			PdfDictionary outlines = PdfCrossTable.aefh(Catalog.jgg(PdfNamedAction.b(string.Empty, 15))) as PdfDictionary;
			bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
			bookmarks.aqwi();
		}
		else if (bookmarks == null)
		{
			bookmarks = CreateBookmarks();
		}
		return bookmarks;
	}

	/// <summary>
	/// Created on first request and reused afterwards, bound to this document.
	/// </summary>
	internal PdfDocumentHelper GetDocumentHelper()
	{
		if (documentHelper == null)
		{
			documentHelper = new PdfDocumentHelper(this);
		}
		return documentHelper;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	/// <summary>
	/// A non-zero stored level is returned unchanged; otherwise the level is detected first from
	/// the catalog's output-intent array and then, if that array is missing or gave Pdf_A1B, from
	/// the XMP metadata.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if ((int)conformanceLevel != 0)
		{
			return conformanceLevel;
		}
		PdfArray outputIntents = Catalog.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfArray;
		if (outputIntents != null)
		{
			// Each output intent is a dictionary whose subtype name decides the match;
			// non-dictionary entries are skipped and the first match ends the loop.
			for (int i = 0; i < outputIntents.akss(); i++)
			{
				PdfDictionary outputIntent = outputIntents.aksr(i) as PdfDictionary;
				if (outputIntent == null)
				{
					continue;
				}
				PdfName subtype = outputIntent.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfName;
				if (subtype.aaxq() == PdfNamedAction.b(string.Empty, 19))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.aaxq() == PdfNamedAction.b(string.Empty, 19) && DocumentInformation.Dictionary.jgr(PdfNamedAction.b(string.Empty, 19)))
				{
					PdfString version = DocumentInformation.Dictionary.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString;
					if (version.lla() == PdfNamedAction.b(string.Empty, 19))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// With output intents present and no Pdf_A1B match, the level is returned as found here,
		// which may still be the zero value and so be detected again next call.
		if (!(outputIntents == null | conformanceLevel == PdfConformanceLevel.Pdf_A1B))
		{
			return conformanceLevel;
		}
		string partName = PdfNamedAction.b(string.Empty, 19);
		string conformanceName = PdfNamedAction.b(string.Empty, 19);
		XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// Walks the children of xmpmeta and their children, checking each description first by
		// attributes, then, if its inner XML contains a marker, by child elements; the first match
		// stops both loops.
		foreach (XmlNode rdf in xmpmeta.ChildNodes)
		{
			foreach (XmlNode description in rdf.ChildNodes)
			{
				XmlAttribute partAttribute = description.Attributes[partName];
				XmlAttribute conformanceAttribute = description.Attributes[conformanceName];
				if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == PdfNamedAction.b(string.Empty, 19) && conformanceAttribute.Value == PdfNamedAction.b(string.Empty, 19))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (!description.InnerXml.Contains(PdfNamedAction.b(string.Empty, 19)))
				{
					continue;
				}
				if (description[partName] != null && description[partName].InnerText == PdfNamedAction.b(string.Empty, 19) && description[conformanceName] != null && description[conformanceName].InnerText == PdfNamedAction.b(string.Empty, 19))
				{
					conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (description[partName] != null && description[partName].InnerText == PdfNamedAction.b(string.Empty, 19) && description[conformanceName] != null && description[conformanceName].InnerText == PdfNamedAction.b(string.Empty, 19))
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
		// Nothing matched in the XMP scan, so the level is stored as None, which is non-zero and
		// ends detection on later calls.
		if (!found)
		{
			conformanceLevel = PdfConformanceLevel.None;
		}
		return conformanceLevel;
	}

	/// <summary>
	/// The file is opened, copied into memory and then disposed by the (Stream, bool) constructor
	/// because closeStream is true, so the file is not held open after construction.
	/// </summary>
	public PdfDocument(string filename)
		: this(OpenStream(filename), true)
	{
		ownsStream = true;
		filePath = filename;
	}

	/// <summary>
	/// Goes through the public (Stream, string) constructor, which does not dispose the file stream
	/// it receives.
	/// </summary>
	public PdfDocument(string filename, string password)
		: this(OpenStream(filename), password)
	{
		ownsStream = true;
		SetPassword(password);
		filePath = filename;
	}

	/// <summary>
	/// The array is wrapped in a MemoryStream and copied again by TrimTrailingZeros, so later edits
	/// to the array do not reach the document.
	/// </summary>
	public PdfDocument(byte[] data)
		: this(OpenStream(data), true)
	{
		ownsStream = true;
	}

	public PdfDocument(byte[] data, string password)
		: this(OpenStream(data), password)
	{
		SetPassword(password);
		ownsStream = true;
	}

	/// <summary>
	/// Copies the input first and only then disposes it when closeStream is true, so the caller's
	/// stream is never read after disposal; a null stream throws ArgumentNullException.
	/// </summary>
	internal PdfDocument(Stream stream, bool closeStream)
	{
		outputStream = new MemoryStream();
		if (stream != null)
		{
			Stream trimmed = TrimTrailingZeros(stream);
			if (closeStream)
			{
				stream.Dispose();
			}
			Load(trimmed);
			return;
		}
		throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 10));
	}

	/// <summary>
	/// Same as the other internal constructor, but openPassword is stored before Load so
	/// InitializeSecurity can use it.
	/// </summary>
	internal PdfDocument(Stream stream, string password, bool closeStream)
	{
		outputStream = new MemoryStream();
		if (stream != null)
		{
			Stream trimmed = TrimTrailingZeros(stream);
			if (closeStream)
			{
				stream.Dispose();
			}
			openPassword = password;
			Load(trimmed);
			return;
		}
		throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 2));
	}

	/// <summary>
	/// The caller's stream is copied and left open; ownsStream refers to the copy that becomes
	/// sourceStream.
	/// </summary>
	public PdfDocument(Stream stream)
	{
		outputStream = new MemoryStream();
		if (stream != null)
		{
			Stream trimmed = TrimTrailingZeros(stream);
			Load(trimmed);
			ownsStream = true;
			return;
		}
		throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 6));
	}

	/// <summary>
	/// Both a null stream and a null password throw ArgumentNullException; an empty password is
	/// allowed and is tried as is.
	/// </summary>
	public PdfDocument(Stream stream, string password)
	{
		outputStream = new MemoryStream();
		if (stream != null)
		{
			if (password != null)
			{
				openPassword = password;
				Stream trimmed = TrimTrailingZeros(stream);
				Load(trimmed);
				return;
			}
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 10));
		}
		throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 10));
	}

	/// <summary>
	/// Runs only if Dispose3 did not suppress finalization, and passes false so page renderers are
	/// not touched.
	/// </summary>
	~PdfDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// A null name throws ArgumentNullException and a missing file throws ArgumentException.
	/// Writable files are opened for reading while allowing others to read, falling back to
	/// OpenRead if that raises an IOException; read-only files go straight to OpenRead.
	/// </summary>
	private static Stream OpenStream(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 15));
		}
		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 15), PdfNamedAction.b(string.Empty, 15));
		}
		FileInfo fileInfo = new FileInfo(filename);
		bool isReadOnly = !((fileInfo.Attributes & FileAttributes.ReadOnly) == 0);
		if (!isReadOnly)
		{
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
		return fileInfo.OpenRead();
	}

	/// <summary>
	/// A null array throws ArgumentNullException; otherwise the array is wrapped without copying,
	/// and the copy is made later by TrimTrailingZeros.
	/// </summary>
	private static Stream OpenStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 19));
		}
		MemoryStream result = new MemoryStream(data);
		return result;
	}

	/// <summary>
	/// Saves into sourceStream when an incremental update is possible, otherwise into outputStream;
	/// in the full-save case, documents opened from a file then have the bytes of sourceStream
	/// written to filePath.
	/// </summary>
	public void SaveToFile()
	{
		sourceStream.Position = 0L;
		// sourceStream is normally the expandable MemoryStream from TrimTrailingZeros, so this
		// throws only if that stream was replaced by one that cannot be written.
		if (!sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b(string.Empty, 14));
		}
		using (PdfWriter writer = new PdfWriter(sourceStream))
		{
			// The incremental path needs the encryption state unchanged since load, no pending
			// encryptor change reported by amgu, incremental update enabled in FileStructure and a
			// writable source.
			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.amgu()) && FileStructure.IncrementalUpdate && sourceStream.CanWrite)
			{
				writer.abzw(0L);
				Save(sourceStream);
				return;
			}
			Save((Stream)outputStream);
			// Documents opened from bytes or a stream have no path, so the full save stops once
			// outputStream has been written.
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			// FileMode.Open writes over the existing file from its start without truncating it
			// first.
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write))
			{
				int length = (int)sourceStream.Length;
				sourceStream.Position = 0L;
				byte[] buffer = new byte[length];
				sourceStream.Read(buffer, 0, length);
				fileStream.Write(buffer, 0, length);
				fileStream.Flush();
			}
		}
	}

	/// <summary>
	/// Creates and links a new empty form only when none is cached; an existing one is left as is.
	/// </summary>
	public void EnsureForm()
	{
		if (formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.jgo(PdfNamedAction.b(string.Empty, 2), (PdfObject)new PdfReference((IPdfWrapper)formWidget));
			Catalog.akth(formWidget);
		}
	}

	/// <summary>
	/// Finds the named signature field, reads the bytes its byte range covers and checks them with
	/// PdfSignatureUtil; a check that passes still fails unless the last range ends exactly at the
	/// end of the loaded data. Any error inside the check becomes an ArgumentException naming the
	/// signature.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 2));
		}
		PdfFormWidget widget = (PdfFormWidget)Form;
		// A form that exists but has no fields throws here instead of returning false.
		if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b(string.Empty, 2));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(widget, signatureName);
		if (signatureField == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b(string.Empty, 2), signatureName));
		}
		PdfDictionary fieldDictionary = signatureField.Dictionary;
		bool result;
		try
		{
			PdfDictionary signatureDictionary;
			// The signature dictionary may be stored as an indirect reference or inline, so both
			// forms are resolved.
			if (fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 2)) is PdfReference)
			{
				signatureDictionary = (fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfReference).ahvb() as PdfDictionary;
			}
			else
			{
				signatureDictionary = fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfDictionary;
			}
			if (signatureDictionary == null)
			{
				return false;
			}
			PdfArray byteRange = signatureDictionary.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfArray;
			byte[] signedBytes = ReadByteRanges(byteRange);
			bool valid = PdfSignatureUtil.ofb(signatureDictionary).__nef2d127de37b942baad06145(signedBytes);
			if (valid)
			{
				// Example: byte range [0 100 200 50] gives coveredLength 200 + 50 = 250, so a
				// 300-byte source is reported invalid because 50 bytes follow the signed data.
				// Fewer than two entries leave coveredLength at 0.
				int coveredLength = 0;
				if (byteRange.akss() >= 2)
				{
					int lastOffset = (byteRange.aksr(byteRange.akss() - 2) as PdfNumber).aaxe();
					int lastLength = (byteRange.aksr(byteRange.akss() - 1) as PdfNumber).aaxe();
					coveredLength = lastOffset + lastLength;
				}
				if (sourceStream.Length != coveredLength)
				{
					valid = false;
				}
			}
			result = valid;
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, 2), signatureName));
		}
		return result;
	}

	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// The first signature field matching either the signature's name or a string entry of the
	/// field dictionary equal to signatureName is returned; null if none match.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget widget, string signatureName)
	{
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < widget.FieldsWidget.Count; i++)
		{
			signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = signatureField.Dictionary;
			if (signatureField.Signature != null && signatureField.Signature.SignatureName == signatureName)
			{
				return signatureField;
			}
			if (fieldDictionary != null && fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 0)) != null && (fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 0)) as PdfString).lla() == signatureName)
			{
				return signatureField;
			}
		}
		return null;
	}

	/// <summary>
	/// True when some signature field has an array entry holding a dictionary whose string value
	/// matches a marker, or when the catalog's dictionary entry contains a given key; fields
	/// without the array entry are skipped.
	/// </summary>
	internal bool HasSignatures()
	{
		PdfFormWidget widget = (PdfFormWidget)Form;
		if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b(string.Empty, 6));
		}
		for (int i = 0; i < widget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = signatureField.Dictionary;
			if (!fieldDictionary.jgr(PdfNamedAction.b(string.Empty, 6)))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.aefh(fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 6))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.jgr(PdfNamedAction.b(string.Empty, 6)) && (PdfCrossTable.aefh(reference.jgg(PdfNamedAction.b(string.Empty, 6))) as PdfString).lla() == PdfNamedAction.b(string.Empty, 6))
				{
					return true;
				}
			}
		}
		// Reached only when no field matched; the catalog entry is resolved and a missing
		// dictionary or key yields false.
		PdfDictionary permissions = PdfCrossTable.aefh(Catalog.jgg(PdfNamedAction.b(string.Empty, 6))) as PdfDictionary;
		if (permissions == null || !permissions.jgr(PdfNamedAction.b(string.Empty, 6)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes from the form every signature field whose referenced dictionaries match the same
	/// marker HasSignatures looks for, then calls jgs on the catalog dictionary entry if it holds
	/// the key.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget widget = (PdfFormWidget)Form;
		if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b(string.Empty, 4));
		}
		for (int i = 0; i < widget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = signatureField.Dictionary;
			if (!fieldDictionary.jgr(PdfNamedAction.b(string.Empty, 4)))
			{
				continue;
			}
			PdfArray references = PdfCrossTable.aefh(fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 4))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.jgr(PdfNamedAction.b(string.Empty, 4)) && (PdfCrossTable.aefh(reference.jgg(PdfNamedAction.b(string.Empty, 4))) as PdfString).lla() == PdfNamedAction.b(string.Empty, 4))
				{
					widget.FieldsWidget.Remove(signatureField);
				}
			}
		}
		PdfDictionary permissions = PdfCrossTable.aefh(Catalog.jgg(PdfNamedAction.b(string.Empty, 4))) as PdfDictionary;
		if (permissions != null && permissions.jgr(PdfNamedAction.b(string.Empty, 4)))
		{
			permissions.jgs(PdfNamedAction.b(string.Empty, 4));
		}
	}

	/// <summary>
	/// Returns null when no matching field dictionary exists, when its entry is a PdfSpecialObject,
	/// or when reading fails, so callers never see an exception from the read itself.
	/// </summary>
	internal byte[] ReadSignatureBytes(string fieldName)
	{
		PdfDictionary signatureDictionary = FindFieldDictionary(fieldName);
		if (signatureDictionary == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			PdfObject contents = signatureDictionary.jgg(PdfNamedAction.b(string.Empty, 7));
			if (contents is PdfSpecialObject)
			{
				result = null;
			}
			else
			{
				result = PdfSignatureUtil.ofb(signatureDictionary).__n19581e27de7ced00ff1ce50b();
			}
		}
		catch
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Returns the raw bytes of the dictionary's string entry; a missing or non-string entry causes
	/// an exception inside the try, rethrown as an ArgumentException naming the field.
	/// </summary>
	internal byte[] GetSignatureValue(string fieldName)
	{
		PdfDictionary signatureDictionary = FindFieldDictionary(fieldName);
		if (signatureDictionary == null)
		{
			return null;
		}
		byte[] result;
		try
		{
			result = (signatureDictionary.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfString).llf();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b(string.Empty, 2), fieldName));
		}
		return result;
	}

	/// <summary>
	/// An empty or null name throws. Fields are matched by a string entry equal to fieldName, and
	/// the first match returns its dictionary entry resolved from a reference or taken inline; null
	/// if no field matches.
	/// </summary>
	internal PdfDictionary FindFieldDictionary(string fieldName)
	{
		if (fieldName == null || fieldName == "")
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 7));
		}
		PdfFormWidget widget = (PdfFormWidget)Form;
		if (widget != null && (widget.FieldsWidget == null || widget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b(string.Empty, 7));
		}
		for (int i = 0; i < widget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = widget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField == null)
			{
				continue;
			}
			PdfDictionary fieldDictionary = signatureField.Dictionary;
			if (fieldDictionary == null || fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 7)) == null)
			{
				continue;
			}
			if (!((fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 7)) as PdfString).lla() == fieldName))
			{
				continue;
			}
			if (fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 7)) is PdfReference)
			{
				return (fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 7)) as PdfReference).ahvb() as PdfDictionary;
			}
			return fieldDictionary.jgg(PdfNamedAction.b(string.Empty, 7)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// Validates every offset and length pair before allocating, then copies the ranges back to
	/// back into one buffer. Example: [0 100 200 50] on a 300-byte source gives a 150-byte buffer
	/// with bytes 0 to 99 followed by bytes 200 to 249. An odd trailing entry is ignored by the
	/// division by two.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		long streamLength = sourceStream.Length;
		long total = 0L;
		for (int i = 0; i < byteRange.akss() / 2; i++)
		{
			int start = (byteRange.aksr(2 * i) as PdfNumber).aaxe();
			int length = (byteRange.aksr(2 * i + 1) as PdfNumber).aaxe();
			// A negative value, a range past the end of the source or a running total above the
			// source length throws InvalidDataException before any buffer is made.
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new InvalidDataException();
			}
			total += length;
			if (total > streamLength)
			{
				throw new InvalidDataException();
			}
		}
		byte[] buffer = new byte[(int)total];
		int offset = 0;
		for (int i = 0; i < byteRange.akss() / 2; i++)
		{
			ReadAt(buffer, (byteRange.aksr(2 * i) as PdfNumber).aaxe(), offset, (byteRange.aksr(2 * i + 1) as PdfNumber).aaxe());
			offset += (byteRange.aksr(2 * i + 1) as PdfNumber).aaxe();
		}
		return buffer;
	}

	/// <summary>
	/// The stream position is restored afterwards, so reading ranges does not disturb other readers
	/// of sourceStream; the returned count may be less than requested.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long savedPosition = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(savedPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one and hands it to the catalog through aktr
	/// and aktk().rgb.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.aktr();
		Catalog.aktk().rgb(attachments);
		return attachments;
	}

	/// <summary>
	/// The new collection is stored in the catalog as an indirect reference, so saving writes it
	/// out.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.jgo(PdfNamedAction.b(string.Empty, 18), (PdfObject)new PdfReference((IPdfWrapper)bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// Chooses between an incremental save, which copies the original bytes and appends the
	/// changes, and a full save through a fresh cross table built from the current one's aeff() and
	/// aefm() values, the latter being the dictionary InitializeSecurity reads as the encryption
	/// dictionary.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfCrossTable savedCrossTable = null;
		using (PdfWriter writer = new PdfWriter(stream))
		{
			clq();
			// Besides the security and incremental conditions used in SaveToFile, the version read
			// from the data with updates off must equal the current FileStructure.Version.
			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.amgu()) && FileStructure.IncrementalUpdate && ReadVersion(false) == FileStructure.Version)
			{
				CopySource(writer);
				savedIncrementally = true;
				WriteDocument(writer);
				return;
			}
			savedCrossTable = CrossTable;
			this.cle(new PdfCrossTable(savedCrossTable.aeff(), savedCrossTable.aefm()));
			CrossTable.aefh((PdfDocumentBase)this);
			try
			{
				WriteDocument(writer);
			}
			finally
			{
				// The original cross table is restored even if writing throws, so the document
				// stays usable after a failed full save.
				this.cle(savedCrossTable);
			}
		}
	}

	/// <summary>
	/// The form is created only when there is at least one field and none exists yet; each field is
	/// then added together with the target page in list order.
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
			Form.Fields.evq(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> resources)
	{
		return Pages.Add(document, page, resources);
	}

	/// <summary>
	/// Reads the trailer's info dictionary on first call and falls back to the base class's
	/// information when the trailer has none; the result is cached.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (documentInformation == null)
		{
			PdfDictionary trailer = CrossTable.aefj();
			PdfDictionary info = PdfCrossTable.aefh(trailer.jgg(PdfNamedAction.b(string.Empty, 10))) as PdfDictionary;
			if (info == null)
			{
				documentInformation = base.DocumentInformation;
			}
			else
			{
				documentInformation = new PdfDocumentInformation(info, Catalog);
			}
		}
		return documentInformation;
	}

	/// <summary>
	/// Makes sure a form exists before returning Form, so callers get an empty linked form rather
	/// than null.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget widget = Form as PdfFormWidget;
		if (widget == null)
		{
			EnsureForm();
		}
		return Form;
	}

	public override void Dispose3()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Always closes the owned source stream and clears cached references; page renderers are
	/// disposed only on an explicit Dispose3, not from the finalizer.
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
				PdfPageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (ownsStream && sourceStream != null)
		{
			sourceStream.Close();
			sourceStream.Dispose();
		}
		sourceStream = null;
		formWidget = null;
		MPages = null;
		bookmarks = null;
	}

	/// <summary>
	/// Sections are cleared before the base close runs, then the document is disposed.
	/// </summary>
	public override void Close(bool disposeResources)
	{
		m_sections = null;
		base.Close(disposeResources);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares sourceStream, the cross table and all cached
	/// objects with this instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the page-label number array from scratch: for each kid of the page tree it adds the
	/// kid's first page index, then its label object. Example: kids with 3 and 2 pages give [0,
	/// label0, 3, label1]. Missing labels become a default PdfPageNumber.
	/// </summary>
	internal void WritePageTree()
	{
		PdfDictionary pageLabels = Catalog.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.jgf(PdfNamedAction.b(string.Empty, 2), (PdfObject)pageLabels);
		}
		PdfArray nums = new PdfArray();
		pageLabels.jgf(PdfNamedAction.b(string.Empty, 2), (PdfObject)nums);
		PdfObject pagesObject = Catalog.jgg(PdfNamedAction.b(string.Empty, 2));
		PdfDictionary pages = CrossTable.aefo(pagesObject) as PdfDictionary;
		PdfArray kids = pages.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.akss(); i++)
		{
			PdfPageNumber number = pageNumbers[i];
			if (number == null)
			{
				number = new PdfPageNumber();
			}
			nums.Add((PdfObject)new PdfNumber(pageIndex));
			PdfReference kidReference = kids.aksr(i) as PdfReference;
			PdfDictionary kid = CrossTable.aefo((PdfObject)kidReference) as PdfDictionary;
			PdfArray kidKids = kid.jgg(PdfNamedAction.b(string.Empty, 2)) as PdfArray;
			pageIndex += kidKids.akss();
			nums.Add(((IPdfWrapper)number).__n6b86b273ff34fce19d6b804e());
		}
	}

	internal override bool IsEncryptedDocument()
	{
		return isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. Security must be set up before the catalog is
	/// loaded, and the catalog before document information and the version, because those steps
	/// read Catalog and isEncrypted.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 7), PdfNamedAction.b(string.Empty, 7));
		}
		sourceStream = stream;
		PdfFileTrailer trailer = new PdfFileTrailer();
		this.cle(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, (PdfDocumentBase)this);
		// When gmz is false, entries from the xref stream are read separately and merged into the
		// cross table before it is installed.
		if (!crossTable.aefe().gmz)
		{
			PdfXrefStreamReader xrefReader = new PdfXrefStreamReader(stream, crossTable.aefe());
			Dictionary<long, PdfXrefCache.PdfXrefEntry> entries = xrefReader.goh();
			crossTable.aefe().gni(entries, crossTable);
		}
		this.cle(crossTable);
		isEncrypted = InitializeSecurity();
		this.cle(LoadCatalog());
		LoadDocumentInformation();
		LoadVersion();
		LoadMarkInfo();
		if (Catalog.jgr(PdfNamedAction.b(string.Empty, 7)))
		{
			PdfObject needsRendering = Catalog.jgg(PdfNamedAction.b(string.Empty, 7));
			if (needsRendering is PdfBoolean && (needsRendering as PdfBoolean).yrw())
			{
				OnNeedsRendering();
			}
		}
	}

	private void OnNeedsRendering()
	{
	}

	/// <summary>
	/// Sets FileStructure.TaggedPdf from a boolean inside a dictionary reached through the root
	/// object; a missing dictionary or key leaves the flag untouched.
	/// </summary>
	private void LoadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.aefb().jgg(PdfNamedAction.b(string.Empty, 1)) as PdfDictionary;
		if (markInfo != null && markInfo.jgr(PdfNamedAction.b(string.Empty, 1)))
		{
			PdfBoolean marked = markInfo.jgg(PdfNamedAction.b(string.Empty, 1)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.yrw();
		}
	}

	private void LoadVersion()
	{
		// LoadFile is raised only while the loaded version is assigned and then cleared again.
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Takes the version from the header read by acaf, raised to the catalog's version entry when
	/// that compares greater, and maps it through a shared eight-entry table. A missing prefix, no
	/// second line or an unknown value yields the 1.5 default. With updateIncremental set, a 1.2
	/// result also turns incremental update off.
	/// </summary>
	private PdfVersion ReadVersion(bool updateIncremental)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfReader reader = new PdfReader(sourceStream);
		reader.acad(0L);
		string header = reader.acaf();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.jgr(PdfNamedAction.b(string.Empty, 3)))
		{
			PdfObject versionObject = Catalog.jgg(PdfNamedAction.b(string.Empty, 3));
			if (versionObject is PdfReference)
			{
				versionObject = (versionObject as PdfReference).ahvb();
			}
			catalogVersion = string.Concat(PdfNamedAction.b(string.Empty, 3), (versionObject as PdfName).aaxq());
		}
		// The catalog version is combined with the same prefix so both strings compare in one
		// format.
		if (!header.StartsWith(PdfNamedAction.b(string.Empty, 3)))
		{
			return version;
		}
		header = reader.acaf();
		if (header == null)
		{
			return version;
		}
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		// The lookup table is built once and kept in the static BaselineNameTable.aoyb, so all
		// instances share it.
		if (BaselineNameTable.aoyb == null)
		{
			Dictionary<string, int> versions = new Dictionary<string, int>(8);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 0);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 1);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 2);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 3);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 4);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 5);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 6);
			versions.Add(PdfNamedAction.b(string.Empty, 3), 7);
			BaselineNameTable.aoyb = versions;
		}
		int index;
		if (!BaselineNameTable.aoyb.TryGetValue(header, out index))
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
			if (updateIncremental)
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

	private PdfCatalog LoadCatalog()
	{
		// The catalog wraps the root dictionary, and PdfObjects.jhg links the two so later lookups
		// of the root find the wrapper; modification flags are then derived from its entries.
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.aefb());
		PdfObjects.jhg((PdfObject)CrossTable.aefb(), (PdfObject)catalog);
		PdfDictionary catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			CheckCatalogModifications(catalogDictionary);
		}
		return catalog;
	}

	/// <summary>
	/// Marks the document as modified when a certain catalog entry, inline or referenced, contains
	/// a specific key; a second entry is checked the same way only if the first did not already set
	/// the flag.
	/// </summary>
	private void CheckCatalogModifications(PdfDictionary catalog)
	{
		if (catalog.jgr(PdfNamedAction.b(string.Empty, 9)))
		{
			if (catalog.jgg(PdfNamedAction.b(string.Empty, 9)) is PdfReference)
			{
				PdfReference reference = catalog.jgg(PdfNamedAction.b(string.Empty, 9)) as PdfReference;
				PdfDictionary dictionary = reference.ahvb() as PdfDictionary;
				if (dictionary != null && dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
				{
					SetIsModified(true);
				}
			}
			else if (catalog.jgg(PdfNamedAction.b(string.Empty, 9)) is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.jgg(PdfNamedAction.b(string.Empty, 9)) as PdfDictionary;
				if (dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
				{
					SetIsModified(true);
				}
				else if (dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
				{
					SetIsModified(true);
				}
			}
		}
		if (GetIsModified() || !catalog.jgr(PdfNamedAction.b(string.Empty, 9)))
		{
			return;
		}
		if (catalog.jgg(PdfNamedAction.b(string.Empty, 9)) is PdfReference)
		{
			PdfReference reference = catalog.jgg(PdfNamedAction.b(string.Empty, 9)) as PdfReference;
			PdfDictionary dictionary = reference.ahvb() as PdfDictionary;
			if (dictionary != null && dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
			{
				SetIsModified(true);
				return;
			}
			if (dictionary != null && dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
			{
				SetIsModified(true);
			}
		}
		else if (catalog.jgg(PdfNamedAction.b(string.Empty, 9)) is PdfDictionary)
		{
			PdfDictionary dictionary = catalog.jgg(PdfNamedAction.b(string.Empty, 9)) as PdfDictionary;
			if (dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
			{
				SetIsModified(true);
				return;
			}
			if (dictionary.jgr(PdfNamedAction.b(string.Empty, 9)))
			{
				SetIsModified(true);
			}
		}
	}

	/// <summary>
	/// Resolves the trailer's info entry whether it is a reference or inline; an inline dictionary
	/// is wrapped in a new reference and passed to CrossTable.aefi().jhh. For encrypted documents
	/// with XMP metadata, info strings that differ from non-empty schema values are overwritten
	/// before the info is wrapped.
	/// </summary>
	private void LoadDocumentInformation()
	{
		PdfDictionary info = null;
		PdfObject infoObject = CrossTable.aefj().jgg(PdfNamedAction.b(string.Empty, 19));
		if (infoObject != null)
		{
			if (infoObject is PdfReference)
			{
				info = PdfCrossTable.aefh(infoObject) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoObject);
				info = PdfCrossTable.aefh((PdfObject)reference) as PdfDictionary;
				CrossTable.aefi().jhh(info);
			}
		}
		if (info != null && isEncrypted && Catalog.aktq() != null)
		{
			XmpMetadata metadata = Catalog.aktq();
			if (info.jgr(PdfNamedAction.b(string.Empty, 19)) && metadata.PDFSchema != null && metadata.PDFSchema.ahuo() != string.Empty && metadata.PDFSchema.ahuo() != (info.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString).lla())
			{
				info.jgf(PdfNamedAction.b(string.Empty, 19), (PdfObject)new PdfString(metadata.PDFSchema.ahuo()));
			}
			if (info.jgr(PdfNamedAction.b(string.Empty, 19)) && metadata.DublinCoreSchema.oer().afxq() != null && metadata.DublinCoreSchema.oer().afxq()[0] != string.Empty && metadata.DublinCoreSchema.oer().afxq()[0] != (info.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString).lla())
			{
				info.jgf(PdfNamedAction.b(string.Empty, 19), (PdfObject)new PdfString(metadata.DublinCoreSchema.oer().afxq()[0]));
			}
			if (info.jgr(PdfNamedAction.b(string.Empty, 19)) && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.oez().akqm() != string.Empty && metadata.DublinCoreSchema.oez().akqm() != (info.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString).lla())
			{
				info.jgf(PdfNamedAction.b(string.Empty, 19), (PdfObject)new PdfString(metadata.DublinCoreSchema.oez().akqm()));
			}
			if (info.jgr(PdfNamedAction.b(string.Empty, 19)) && metadata.BasicSchema != null && metadata.BasicSchema.akqf() != string.Empty && metadata.BasicSchema.akqf() != (info.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString).lla())
			{
				info.jgf(PdfNamedAction.b(string.Empty, 19), (PdfObject)new PdfString(metadata.BasicSchema.akqf()));
			}
			// Dates from the basic schema are compared as their default ToString text but stored
			// formatted with a format string.
			if (info.jgr(PdfNamedAction.b(string.Empty, 19)) && metadata.BasicSchema != null && metadata.BasicSchema.akqg().ToString() != string.Empty && metadata.BasicSchema.akqg().ToString() != (info.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString).lla())
			{
				DateTime createDate = metadata.BasicSchema.akqg();
				info.jgf(PdfNamedAction.b(string.Empty, 19), (PdfObject)new PdfString(createDate.ToString(PdfNamedAction.b(string.Empty, 19))));
			}
			if (info.jgr(PdfNamedAction.b(string.Empty, 19)) && metadata.BasicSchema != null && metadata.BasicSchema.akqi().ToString() != string.Empty && metadata.BasicSchema.akqi().ToString() != (info.jgg(PdfNamedAction.b(string.Empty, 19)) as PdfString).lla())
			{
				DateTime modifyDate = metadata.BasicSchema.akqi();
				info.jgf(PdfNamedAction.b(string.Empty, 19), (PdfObject)new PdfString(modifyDate.ToString(PdfNamedAction.b(string.Empty, 19))));
			}
		}
		// The info dictionary is linked to the wrapper's object through PdfObjects.jhg, as
		// LoadCatalog does for the catalog.
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.jhg((PdfObject)info, ((IPdfWrapper)documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// Returns false without touching security when there is no encryption dictionary. Otherwise
	/// the trailer ID array must exist, its first element and openPassword must be accepted by
	/// amgc, and the encryptor is then installed in a new PdfSecurity and in the cross table; any
	/// failure throws PdfDocumentException.
	/// </summary>
	private bool InitializeSecurity()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.aefj();
		PdfDictionary encryptDictionary = CrossTable.aefm();
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		if (openPassword == null)
		{
			openPassword = string.Empty;
		}
		PdfObject idObject = trailer.jgg(PdfNamedAction.b(string.Empty, 14));
		if (idObject == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 14));
		}
		PdfArray ids = idObject as PdfArray;
		PdfString firstId = ids.aksr(0) as PdfString;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptDictionary != null && encryptDictionary.jgr(PdfNamedAction.b(string.Empty, 14)))
		{
			encryptor.amgw((encryptDictionary.jgg(PdfNamedAction.b(string.Empty, 14)) as PdfBoolean).yrw());
		}
		encryptor.amgw(encryptDictionary);
		if (!encryptor.amgc(openPassword, firstId))
		{
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 14));
		}
		encryptDictionary.jgm(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		this.cle(security);
		CrossTable.aefa(encryptor);
		return encrypted;
	}

	/// <summary>
	/// Returns the resolved form dictionary from the catalog, or null when the entry is missing or
	/// is not a dictionary.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary acroForm = PdfCrossTable.aefh(catalog.jgg(PdfNamedAction.b(string.Empty, 17))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (acroForm != null && acroForm.jgr(PdfNamedAction.b(string.Empty, 17)))
		{
			fields = acroForm.jgg(PdfNamedAction.b(string.Empty, 17)) as PdfArray;
		}
		if (catalog.jgr(PdfNamedAction.b(string.Empty, 17)) && fields.akss() == 0)
		{
			acroForm = PdfCrossTable.aefh(catalog.jgg(PdfNamedAction.b(string.Empty, 17))) as PdfDictionary;
		}
		return acroForm;
	}

	/// <summary>
	/// Null when the catalog entry is missing or does not resolve to a dictionary, which makes
	/// GetAttachments create a new collection.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary names = PdfCrossTable.aefh(catalog.jgg(PdfNamedAction.b(string.Empty, 3))) as PdfDictionary;
		return names;
	}

	/// <summary>
	/// Page labels are rebuilt only when numbering was changed, and always before the cross table
	/// is written; afterwards an incremental writer wrapping this writer is passed to cle.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1((PdfDocumentBase)this);
		if (pageNumbersChanged)
		{
			WritePageTree();
		}
		CrossTable.aefk(writer);
		PdfIncrementalWriter incrementalWriter = new PdfIncrementalWriter(writer);
		this.cle(incrementalWriter);
	}

	/// <summary>
	/// Writes the whole original data first, so an incremental save appends its changes after the
	/// unchanged bytes.
	/// </summary>
	private void CopySource(PdfWriter writer)
	{
		long length = sourceStream.Length;
		byte[] buffer = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(buffer, 0, (int)length);
		writer.abzv(buffer);
	}

	/// <summary>
	/// Reads the whole input from its start and returns a new MemoryStream without trailing zero
	/// bytes, left positioned at its end. Example: a 10-byte input ending in two zeros gives an
	/// 8-byte copy. Only a trailing run of zeros is removed.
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
