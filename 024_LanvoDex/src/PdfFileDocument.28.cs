/*
 * Loads an existing PDF from a path, byte array or stream by copying it into a MemoryStream with
 * trailing zero bytes trimmed, then builds the cross table, encryption handling, catalog, document
 * information, version and tagged flag from that copy. Form, bookmarks, attachments, document
 * information and conformance level are built on first read and cached, and everything reads from
 * sourceStream and CrossTable, so LoadDocument must finish first. Save either rewrites the
 * document through a temporary cross table or appends changes after a copy of the original bytes,
 * and WriteToFile pushes the result back into sourceStream and the original path. The signature
 * members find signature fields by name, read the signed byte ranges from sourceStream and hand
 * them to SignatureVerifier.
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

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	#region Properties
	/// <summary>
	/// Set to true by CheckCatalogChanges while the catalog is built; that method also reads it to
	/// skip its second check.
	/// </summary>
	internal bool IsDirty
	{
		get { return isDirty; }
		set { isDirty = value; }
	}

	/// <summary>
	/// The setter does not write the field the getter returns: each assignment appends to
	/// pageNumbers and raises hasPageNumbers, which makes WriteDocumentTo call
	/// RebuildPageNumberIndex on save.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get { return pageNumber; }
		set
		{
			// The collection is created on the first assignment, so documents that never set a
			// page number keep pageNumbers null.
			if (pageNumbers == null)
				pageNumbers = new PdfPageNumberCollection();
			hasPageNumbers = true;
			pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Stored by the password constructors; the separate password field is the one SetupEncryption
	/// uses.
	/// </summary>
	internal string UserPassword
	{
		get { return userPassword; }
		set { userPassword = value; }
	}

	/// <summary>
	/// Built once: if the catalog's Names entry resolves to a dictionary, it is wrapped and
	/// registered with the catalog through mii; otherwise CreateAttachments creates an empty
	/// collection. Later reads return the cached collection.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary names = GetAttachmentsDictionary();
				if (names != null)
				{
					attachments = new PdfAttachmentCollection(names, CrossTable);
					Catalog.mii(attachments);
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
	/// Only GrayScale and CMYK are kept. Any other value becomes RGB on both set and get, so
	/// assigning any other colour space and reading it back yields RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if ((colorSpace == PdfColorSpace.GrayScale) || (colorSpace == PdfColorSpace.CMYK))
				return colorSpace;
			else
				return PdfColorSpace.RGB;
		}
		set
		{
			if ((value == PdfColorSpace.GrayScale) || (value == PdfColorSpace.CMYK))
				colorSpace = value;
			else colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsFormFlattened
	{
		get { return isFormFlattened; }
		set { isFormFlattened = value; }
	}

	/// <summary>
	/// Built once through three paths: an existing AcroForm dictionary is wrapped; a flattened
	/// document with no form gets a new empty form referenced under AcroForm; otherwise page
	/// annotations are scanned for fields.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (formWidget == null)
			{
				PdfDictionary formDictionary = GetAcroFormDictionary();
				if (formDictionary != null)
				{
					formWidget = new PdfFormWidget(formDictionary, CrossTable);
					if (formWidget != null)
					{
						Catalog.mii(formWidget);
						// When PdfPageBase.ajzb is false, akcj is called on each page that is a
						// PdfPageWidget after the form is registered. The pages come from the
						// document that owns the form's cross table.
						if (!PdfPageBase.ajzb)
						{
							PdfFileDocument document = formWidget.CrossTable.Document as PdfFileDocument;
							for (int i = 0; i < document.Pages.Count; i++)
							{
								if (document.Pages[i] is PdfPageWidget)
									(document.Pages[i] as PdfPageWidget).akcj();
							}
						}
					}
				}
				else if (IsFormFlattened)
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.dih("AcroForm", new PdfReference((IDestination)formWidget));
					Catalog.mii(formWidget);
				}
				// formLoaded lets ImportWidgetFields run at most once. If the scan finds no field
				// annotation, formWidget stays null and later reads return null without scanning
				// again.
				if (formWidget == null && !formLoaded)
				{
					formLoaded = true;
					ImportWidgetFields();
				}
			}
			return formWidget;
		}
	}

	/// <summary>
	/// An existing Outlines entry is resolved, wrapped and loaded with amct. Otherwise, or if that
	/// fails to produce a collection, CreateBookmarks adds a new empty outline to the catalog. The
	/// result is cached.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if ((bookmarks == null) && (Catalog.dik("Outlines")))
			{
				PdfDictionary outlines = PdfDocumentWriter.dmg(Catalog.dhz("Outlines")) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.amct();
			}
			if (bookmarks == null) bookmarks = CreateBookmarks();
			return bookmarks;
		}
	}

	/// <summary>
	/// Creates one FileEditor for this document on first call and returns the same instance
	/// afterwards.
	/// </summary>
	internal FileEditor GetFileEditor()
	{
		if (fileEditor == null)
			fileEditor = new FileEditor(this);
		return fileEditor;
	}

	/// <summary>
	/// A non-None value set explicitly always wins. Otherwise the catalog Metadata array is checked
	/// first, then the XMP packet, and the result is cached in conformanceLevel.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (conformanceLevel != PdfConformanceLevel.None)
				return conformanceLevel;
			PdfArray metadata = Catalog.dhz("Metadata") as PdfArray;
			if (metadata != null)
			{
				for (int i = 0; i < metadata.mgn(); i++)
				{
					PdfDictionary dic = metadata.mgm(i) as PdfDictionary;
					if (dic == null)
						continue;
					DestinationName subtype = dic.dhz("Subtype") as DestinationName;
					if (subtype.yom() == "MagicNumber")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.yom() == "" && DocumentInformation.Dictionary.dik("GTS_PDFXVersion"))
					{
						PdfString version = DocumentInformation.Dictionary.dhz("GTS_PDFXVersion") as PdfString;
						if (version.adlu() == "GTS_PDFX")
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// When a Metadata array exists and did not yield Pdf_A1B, its result is returned and
			// the XMP packet is not consulted.
			if (metadata != null && conformanceLevel != PdfConformanceLevel.Pdf_A1B)
				return conformanceLevel;

			// Each grandchild of the xmpmeta root is checked, first by its attributes and then by
			// child elements of the same name. For example, a node with pdfaid:part="1" and
			// pdfaid:conformance="B" gives Pdf_A1B.
			string KeyStr = "pdfaid:part";
			string ValueStr = "pdfaid:conformance";
			XmlElement root = DocumentInformation.XmpMetadata.Xmpmeta;
			bool isChecked = false;
			foreach (XmlNode node in root.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute partAttri = child.Attributes[KeyStr];
					XmlAttribute conformanceAttri = child.Attributes[ValueStr];
					if (partAttri != null && conformanceAttri != null
						&& partAttri.Value == "1" && conformanceAttri.Value == "B")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						isChecked = true;
						break;
					}
					// Children whose inner XML never mentions the part key are skipped before the
					// element lookups.
					if (!child.InnerXml.Contains(KeyStr))
						continue;
					if (child[KeyStr] != null && child[KeyStr].InnerText == "1"
						&& child[ValueStr] != null && child[ValueStr].InnerText == "B")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						isChecked = true;
						break;
					}
					if (child[KeyStr] != null && child[KeyStr].InnerText == ""
						&& child[ValueStr] != null && child[ValueStr].InnerText == "")
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1A;
						isChecked = true;
						break;
					}
				}
				// Stops the outer loop as soon as an inner match has set the level.
				if (isChecked)
					break;
			}
			// With no match the level resets to None, so the next read scans the metadata again.
			if (!isChecked)
				conformanceLevel = PdfConformanceLevel.None;
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	/// <summary>
	/// Set during loading from the result of SetupEncryption.
	/// </summary>
	internal override bool IsEncrypted
	{
		get { return isEncrypted; }
	}
	#endregion

	/// <summary>
	/// Chains to the closing stream constructor, so the file handle is disposed once its bytes are
	/// copied. Only the in-memory copy stays open.
	/// </summary>
	public PdfFileDocument(string fileName)
		: this(OpenFile(fileName), true)
	{
		isLoaded = true;
		filePath = fileName;
	}

	/// <summary>
	/// Same as the path constructor, but the password reaches SetupEncryption through the internal
	/// constructor.
	/// </summary>
	public PdfFileDocument(string fileName, string password)
		: this(OpenFile(fileName), password, true)
	{
		isLoaded = true;
		UserPassword = password;
		filePath = fileName;
	}

	/// <summary>
	/// The MemoryStream wrapper around the array is disposed after ConvertStream has copied it.
	/// </summary>
	public PdfFileDocument(byte[] data)
		: this(OpenFile(data), true)
	{
		isLoaded = true;
	}

	/// <summary>
	/// Chains to the public stream-and-password constructor, which leaves the wrapper open and
	/// throws ArgumentNullException for a null password.
	/// </summary>
	public PdfFileDocument(byte[] data, string password)
		: this(OpenFile(data), password)
	{
		UserPassword = password;
		isLoaded = true;
	}

	/// <summary>
	/// ConvertStream copies the data before the caller's stream may be disposed. The copy becomes
	/// sourceStream, so the document never depends on the caller's stream after this point.
	/// </summary>
	internal PdfFileDocument(Stream stream, bool closeStream)
	{
		memoryBuffer = new MemoryStream();
		if (stream != null)
		{
			Stream nstream = this.ConvertStream(stream);
			if (closeStream)
				stream.Dispose();
			LoadDocument(nstream);
		}
		else throw new ArgumentNullException("");
	}

	internal PdfFileDocument(Stream stream, string password, bool closeStream)
	{
		memoryBuffer = new MemoryStream();
		if (stream != null)
		{
			Stream nstream = this.ConvertStream(stream);
			if (closeStream)
				stream.Dispose();
			this.password = password;
			LoadDocument(nstream);
		}
		else throw new ArgumentNullException("");
	}

	/// <summary>
	/// The caller's stream is left open. isLoaded is set so that Dispose closes the internal copy.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		memoryBuffer = new MemoryStream();
		if (stream != null)
		{
			Stream nstream = this.ConvertStream(stream);
			LoadDocument(nstream);
			isLoaded = true;

		}
		else
			throw new ArgumentNullException("");
	}

	/// <summary>
	/// Both arguments are required. isLoaded is not set here, so Dispose drops sourceStream without
	/// closing it.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		memoryBuffer = new MemoryStream();
		if (stream != null && password != null)
		{
			Stream nstream = this.ConvertStream(stream);
			this.password = password;
			LoadDocument(nstream);

		}
		else
			throw new ArgumentNullException("");
	}

	/// <summary>
	/// Passes false so page renderers are not touched from the finalizer; the source copy is still
	/// closed when isLoaded is set.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// A missing file throws ArgumentException. A read-only file is opened with OpenRead. Other
	/// files are tried with read access and read sharing, falling back to OpenRead if that throws
	/// IOException.
	/// </summary>
	private static Stream OpenFile(string name)
	{
		if (name == null)
			throw new ArgumentNullException("");
		if (File.Exists(name))
		{
			FileInfo file = new FileInfo(name);
			bool isReadonly = (file.Attributes & FileAttributes.ReadOnly) != 0;
			if (!isReadonly)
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
			{
				return file.OpenRead();
			}
		}
		else
		{
			throw new ArgumentException("", "");
		}
	}

	/// <summary>
	/// Wraps the array in a MemoryStream; a null array throws ArgumentNullException.
	/// </summary>
	private static Stream OpenFile(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		return new System.IO.MemoryStream(data);
	}

	/// <summary>
	/// Apply the modified pdf data to the original file.
	/// </summary>
	public void WriteToFile()
	{
		// Runs a full Save into memoryBuffer before sourceStream is written.
		Save(memoryBuffer);
		// A source that cannot be written raises PdfException instead of a stream exception.
		if (sourceStream.CanWrite)
		{
			using (PdfStreamWriter writer = new PdfStreamWriter(sourceStream))
			{
				// In incremental mode the writer is prepared with mgx and only WriteDocumentTo
				// output is added. Otherwise the writer gets 0 and Save runs again over
				// sourceStream.
				if (FileStructure.IncrementalUpdate)
				{
					writer.mgx(writer.__n4b227777d4dd1fc61c6f884f());
					WriteDocumentTo(writer);
				}
				else
				{
					writer.mgx(0L);
					Save(sourceStream);
				}
				// Only documents opened from a path are written back: the file is truncated and
				// replaced by the whole of sourceStream, read in one buffer.
				if (!string.IsNullOrEmpty(filePath))
				{
					using (FileStream lastStream = new FileStream(filePath, FileMode.Truncate, FileAccess.Write))
					{
						int length = (int)sourceStream.Length;
						sourceStream.Position = 0;
						byte[] buffer = new byte[length];
						sourceStream.Read(buffer, 0, length);
						lastStream.Write(buffer, 0, length);
						lastStream.Flush();
					}
				}
			}
		}
		else
		{
			throw (new PdfException("The file access is denied."));
		}
	}

	/// <summary>
	/// Creates and registers an empty form only when none is cached. It checks the field directly
	/// and never runs the Form getter's import logic.
	/// </summary>
	public void EnsureForm()
	{
		if (formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.dih("AcroForm", new PdfReference((IDestination)formWidget));
			Catalog.mii(formWidget);
		}
	}

	/// <summary>
	/// A scratch PdfFormWidget interprets each terminal annotation through afb. The real formWidget
	/// is created and registered only when the first annotation yields a field, and then each
	/// annotation that yields a field is added to it with its field.
	/// </summary>
	private void ImportWidgetFields()
	{
		PdfFormWidget widgetForm = new PdfFormWidget(CrossTable);
		PdfField field = null;
		// When PdfPageBase.ajzb is set, no pages are scanned.
		if (PdfPageBase.ajzb)
			return;
		for (int i = 0; i < Pages.Count; i++)
		{
			PdfPageWidget page = Pages[i] as PdfPageWidget;
			if (page == null)
				continue;
			foreach (PdfDictionary annotation in page.TerminalAnnotation)
			{
				field = widgetForm.FieldsWidget.afb(annotation);
				if (field == null)
					continue;
				if (formWidget == null)
				{
					formWidget = new PdfFormWidget(CrossTable);
					Catalog.mii(formWidget);
				}
				formWidget.TerminalFields.Add(annotation);
				formWidget.FieldsWidget.afb(field);
			}
		}
	}

	/// <summary>
	/// Adds the fields to the form of the document.
	/// </summary>
	/// <param name="document">The cross table DocumentBase.</param>
	/// <param name="page">The PDF low level page object.</param>
	/// <param name="fields">The fields to be added.</param>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// Reading Form may already create the form. EnsureForm only runs when fields are given and
		// Form is still null. An empty list returns without touching Form, because &&
		// short-circuits and the loop never runs.
		if (fields.Count > 0 && Form == null)
		{
			EnsureForm();
		}
		for (int i = 0, cnt = fields.Count; i < cnt; i++)
		{
			PdfField field = fields[i];
			Form.Fields.afr(field, page);
		}
	}

	/// <summary>
	/// This method is used to clone page.
	/// </summary>
	/// <param name="document">The cross table DocumentBase.</param>
	/// <param name="page">The page.</param>
	/// <param name="fields">The fields to be added.</param>
	/// <returns>The cloned PdfPageBase PDF low level page object.</returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fields)
	{
		// Page cloning is delegated to the page collection, which receives the target document and
		// the field arrays.
		return Pages.Add(document, page, fields);
	}

	/// <summary>
	/// Built once. The trailer's Info entry is used when it resolves to a dictionary, otherwise the
	/// base class supplies the information. SyncDocumentInformation usually fills the field during
	/// loading.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (documentInformation == null)
			{
				//Old pdf versions, the trailer may contains no document information
				PdfDictionary trailer = CrossTable.Trailer;
				PdfDictionary info = PdfDocumentWriter.dmg(trailer.dhz("Info")) as PdfDictionary;
				if (info != null)
					documentInformation = new PdfDocumentInformation(info, Catalog);
				else
					documentInformation = base.DocumentInformation;
			}
			return documentInformation;
		}
	}

	/// <summary>
	/// This method is used to get the PdfForm.
	/// </summary>
	/// <returns>The form.</returns>
	internal override PdfForm GetForm()
	{
		// When Form is null, EnsureForm creates an empty form and the property is read again to
		// return it.
		PdfFormWidget _form = Form as PdfFormWidget;
		if (_form == null)
		{
			EnsureForm();
		}
		return this.Form;
	}

	/// <summary>
	/// Disposes managed parts and suppresses the finalizer, so Dispose(bool) runs only once through
	/// this path.
	/// </summary>
	public override void Dispose2()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// isDisposed makes repeat calls no-ops. Page renderers are released only when disposing is
	/// true, and this must happen before MPages is cleared.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (isDisposed)
			return;
		isDisposed = true;
		if (disposing)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PageRender render = page.RenderPage;
				if (render != null)
					render.Dispose();
			}
		}
		// The source copy is closed only for documents marked as loaded; the reference is dropped
		// in every case.
		if (isLoaded && sourceStream != null)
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
	/// Closes the current document.
	/// </summary>
	/// <param name="disposing">reserved for future.</param>
	public override void Close(bool disposing)
	{
		// Sections are dropped and the base Close runs before the document is disposed.
		m_sections = null;
		base.Close(disposing);
		Dispose();

	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares sourceStream, the cross table and the cached
	/// form. Disposing either copy closes the shared stream.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the page label number array from scratch on each save. For each kid of the root
	/// Pages node it adds the index of that kid's first page, then that kid's page-number object.
	/// For example, kids holding 3 and 2 pages give the pairs (0, label0) and (3, label1).
	/// </summary>
	internal void RebuildPageNumberIndex()
	{
		PdfDictionary labels = Catalog.dhz("") as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.dhy("", labels);
		}
		PdfArray numbers = new PdfArray();
		labels.dhy("", numbers);
		PdfObject pagesObject = Catalog.dhz("Pages");
		PdfDictionary pages = CrossTable.ResolveObject(pagesObject) as PdfDictionary;
		PdfArray kids = pages.dhz("Kids") as PdfArray;
		int pageCount = 0;
		for (int i = 0; i < kids.mgn(); i++)
		{
			PdfPageNumber number = pageNumbers[i];
			// A missing page-number entry is replaced by a default PdfPageNumber, so every kid
			// still gets a pair.
			if (number == null)
				number = new PdfPageNumber();
			numbers.Add(new PdfNumber(pageCount));
			PdfReference kidReference = kids.mgm(i) as PdfReference;
			PdfDictionary kid = CrossTable.ResolveObject(kidReference) as PdfDictionary;
			PdfArray kidKids = kid.dhz("Kids") as PdfArray;
			pageCount += kidKids.mgn();
			numbers.Add(((IDestination)number).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// Checks only the named signature; VerifySignatureCompletely passes true instead.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		return this.VerifySignature(signatureName, false);
	}

	internal bool VerifySignatureCompletely(string signatureName)
	{
		return this.VerifySignature(signatureName, true);
	}

	/// <summary>
	///  Verify the signature.
	/// </summary>
	/// <param name="signatureName">The name of PdfSignature.</param>
	/// <param name="bVerifyAll">Verify all the signature.</param>
	internal bool VerifySignature(string signatureName, bool bVerifyAll)
	{
		// A null or empty name throws ArgumentException before the form is read.
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("");
		PdfFormWidget form = (PdfFormWidget)Form;
		// A form with no fields is an ApplicationException, and so is a name that matches no
		// signature field.
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException("No fields to sign");
		PdfSignatureFieldWidget signatureField = FindSignatureField(form, signatureName);
		if (signatureField == null)
			throw new ApplicationException(string.Format("", signatureName));
		PdfDictionary fieldDictionary = signatureField.Dictionary;
		try
		{
			PdfDictionary signature;
			// The V entry may be a reference or a direct dictionary. A field with no signature
			// dictionary returns false rather than throwing.
			if (fieldDictionary.dhz("V") is PdfReference)
				signature = (fieldDictionary.dhz("V") as PdfReference).oou() as PdfDictionary;
			else
				signature = fieldDictionary.dhz("V") as PdfDictionary;
			if (signature == null)
				return false;
			PdfArray byteRange = signature.dhz("") as PdfArray;
			if (byteRange == null)
				byteRange = signature.dhz("") as PdfArray;
			byte[] signedBytes = ReadByteRanges(byteRange);
			// When the field after this one carries a name other than the requested one, its byte
			// range replaces the one read here, and its bytes are what gets verified.
			PdfSignatureFieldWidget nextField = GetFieldAfterSignature(form, signatureName);
			PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
			if (nextDictionary != null && nextDictionary.dhz("") != null
				&& (nextDictionary.dhz("") as PdfString).adlu() != signatureName)
			{
				byteRange = nextDictionary.dhz("") as PdfArray;
				if (byteRange == null)
					byteRange = nextDictionary.dhz("") as PdfArray;
				if (byteRange != null)
					signedBytes = ReadByteRanges(byteRange);
			}
			// The verifier is built from the signature dictionary and the verify-all flag, then
			// checks the collected bytes.
			return SignatureVerifier.wzj(signature, bVerifyAll).__nef2d127de37b942baad06145(signedBytes);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format("", signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature field whose Signature name or dictionary name string equals the
	/// given name, or null if none does.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;
			if (dictionary != null && dictionary.dhz("") != null
				&& (dictionary.dhz("") as PdfString).adlu() == signatureName)
				return field;
		}
		return null;
	}

	/// <summary>
	/// Returns true when a signature field's referenced dictionaries hold the matching entry, or
	/// when the catalog dictionary read into permissions holds its entry. A form with no fields
	/// throws ApplicationException.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException("There no fields in array");
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.dik(""))
				continue;
			PdfArray references = PdfDocumentWriter.dmg(dictionary.dhz("")) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.dik("")
					&& (PdfDocumentWriter.dmg(reference.dhz("")) as PdfString).adlu() == "")
					return true;
			}
		}
		PdfDictionary permissions = PdfDocumentWriter.dmg(Catalog.dhz("")) as PdfDictionary;
		return permissions != null && permissions.dik("");
	}

	/// <summary>
	/// Uses the same tests as HasSignatureFields, removing each matching field from FieldsWidget
	/// and then deleting the entry from the catalog dictionary through dil.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException("There no fields in array");
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.dik(""))
				continue;
			PdfArray references = PdfDocumentWriter.dmg(dictionary.dhz("")) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (reference.dik("")
					&& (PdfDocumentWriter.dmg(reference.dhz("")) as PdfString).adlu() == "")
					form.FieldsWidget.Remove(field);
			}
		}
		PdfDictionary permissions = PdfDocumentWriter.dmg(Catalog.dhz("")) as PdfDictionary;
		if (permissions != null && permissions.dik(""))
			permissions.dil("");
	}

	/// <summary>
	/// Returns the signature field that follows the match, or the match itself if it is last. With
	/// no match, it returns the last element cast to a signature field. For example, with fields
	/// [A, B, C], the name B gives C, and C or an unknown name gives C.
	/// </summary>
	private PdfSignatureFieldWidget GetFieldAfterSignature(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			bool matches = dictionary != null && dictionary.dhz("") != null
				&& (dictionary.dhz("") as PdfString).adlu() == signatureName;
			if (!matches)
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			if (matches)
			{
				if (i != form.FieldsWidget.Count - 1)
					return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				return field;
			}
		}
		return field;
	}

	/// <summary>
	/// Returns the verifier's contents for the first matching field. It returns null when the
	/// contents object is a PdfRawStream or nothing matches. A failure on one field is ignored and
	/// the search moves to the next field.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("");
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException("No fields to sign");
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			bool matches = dictionary != null && dictionary.dhz("") != null
				&& (dictionary.dhz("") as PdfString).adlu() == signatureName;
			if (!matches)
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			if (!matches)
				continue;
			try
			{
				PdfDictionary signature;
				if (dictionary.dhz("V") is PdfReference)
					signature = (dictionary.dhz("V") as PdfReference).oou() as PdfDictionary;
				else
					signature = dictionary.dhz("V") as PdfDictionary;
				PdfObject contents = signature.dhz("");
				if (contents is PdfRawStream)
					return null;
				return SignatureVerifier.wzj(signature).__n19581e27de7ced00ff1ce50b();
			}
			catch
			{
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other lookups, this one matches only on the dictionary name string. A failure
	/// while reading the digest becomes ArgumentException, and no match gives null.
	/// </summary>
	internal byte[] GetSignatureDigest(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException("");
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException("No fields to sign");
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.dhz("") == null
				|| (dictionary.dhz("") as PdfString).adlu() != signatureName)
				continue;
			try
			{
				PdfDictionary signature;
				if (dictionary.dhz("V") is PdfReference)
					signature = (dictionary.dhz("V") as PdfReference).oou() as PdfDictionary;
				else
					signature = dictionary.dhz("V") as PdfDictionary;
				return (signature.dhz("") as PdfString).adlz();
			}
			catch
			{
				throw new ArgumentException(string.Format("", signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The byte range is read as (start, count) pairs, and an odd last element is ignored. The
	/// first pass checks every pair against the stream length and the running total, and the second
	/// pass copies. For example, [0, 100, 300, 50] on a 400-byte stream gives 150 bytes: 0 to 99,
	/// then 300 to 349.
	/// </summary>
	private byte[] ReadByteRanges(PdfArray byteRange)
	{
		long streamLength = sourceStream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.mgn() / 2; i++)
		{
			long rangeStart = (byteRange.mgm(2 * i) as PdfNumber).nma();
			long rangeCount = (byteRange.mgm(2 * i + 1) as PdfNumber).nma();
			if (rangeStart < 0 || rangeCount < 0 || rangeStart + rangeCount > streamLength)
				throw new PdfException("Invalid signature byte range.");
			length += rangeCount;
			if (length > streamLength)
				throw new PdfException("Invalid signature byte range.");
		}
		byte[] data = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.mgn() / 2; i++)
		{
			int start = (byteRange.mgm(2 * i) as PdfNumber).nma();
			int count = (byteRange.mgm(2 * i + 1) as PdfNumber).nma();
			ReadAt(data, start, offset, count);
			offset += count;
		}
		return data;
	}

	/// <summary>
	/// Restores the stream position after reading, so other readers of sourceStream keep their
	/// place.
	/// </summary>
	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long current = sourceStream.Position;
		sourceStream.Seek(position, SeekOrigin.Begin);
		int read = sourceStream.Read(buffer, offset, count);
		sourceStream.Seek(current, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with a new empty one and registers it with the catalog
	/// through mit and mil.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.mit();
		Catalog.mil().qxe(attachments);
		return attachments;
	}

	/// <summary>
	/// Replaces any cached collection and points the catalog's Outlines entry at the new one.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.dih("Outlines", new PdfReference((IDestination)bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// Stores data into file
	/// </summary>
	/// <param name="stream">The target stream</param>
	public override void Save(Stream stream)
	{
		PdfStreamWriter writer = new PdfStreamWriter(stream);
		try
		{
			// yss runs before the rewrite decision is made.
			yss();
			// A full rewrite is needed when security has been switched on or off since loading,
			// when the encryptor's dfs reports true, when incremental update is off, or when the
			// requested version differs from the one in the file.
			bool rewrite = Security.Enabled != isEncrypted
				|| (isEncrypted && Security.Encryptor.dfs())
				|| !FileStructure.IncrementalUpdate
				|| ReadVersion(false) != FileStructure.Version;
			if (rewrite)
			{
				// A fresh cross table built from the old size and trailer is swapped in for the
				// write. The finally block restores the original, so the document keeps its source
				// cross table even if writing fails.
				PdfDocumentWriter crossTable = CrossTable;
				ysa(new PdfDocumentWriter(crossTable.XrefSize, crossTable.ReadTrailer()));
				CrossTable.dmg(this);
				try
				{
					WriteDocumentTo(writer);
				}
				finally
				{
					ysa(crossTable);
				}
			}
			else
			{
				// For an incremental save the original bytes are copied first, and the changes are
				// appended after them.
				CopySourceTo(writer);
				WriteDocumentTo(writer);
			}
		}
		finally
		{
			// The writer is disposed on every path, including when writing fails.
			if (writer != null)
				((IDisposable)writer).Dispose();
		}
	}

	/// <summary>
	/// The stream must be readable and seekable. The order matters: the object table and sections
	/// exist before the cross table is parsed, and SetupEncryption attaches the encryptor to
	/// CrossTable before the catalog and document information are read.
	/// </summary>
	private void LoadDocument(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException("", "");
		sourceStream = stream;
		ObjectTable objects = new ObjectTable();
		ysa(objects);
		m_sections = new PdfSectionCollection(this);
		PdfDocumentWriter crossTable = new PdfDocumentWriter(stream, this);
		// When abyp is false, a PdfFileReader collects the object entries from the stream and
		// passes them to the cross table through abyy.
		if (!crossTable.CrossTable.abyp)
		{
			PdfFileReader reader = new PdfFileReader(stream, crossTable.CrossTable);
			Dictionary<long, CrossTable2.ObjectEntry> entries = reader.abzx();
			crossTable.CrossTable.abyy(entries, crossTable);
		}
		ysa(crossTable);
		isEncrypted = SetupEncryption();
		ysa(CreateCatalog());
		SyncDocumentInformation();
		LoadVersion();
		LoadTaggedFlag();
	}

	/// <summary>
	/// TaggedPdf is left unchanged when the dictionary or its entry is absent.
	/// </summary>
	private void LoadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.Catalog.dhz("") as PdfDictionary;
		if (markInfo == null || !markInfo.dik(""))
			return;
		PdfBoolean marked = markInfo.dhz("") as PdfBoolean;
		FileStructure.TaggedPdf = marked.tek();
	}

	/// <summary>
	/// LoadFile is true only while the header is read, and passing true lets a 1.2 header turn off
	/// incremental update.
	/// </summary>
	private void LoadVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Starts from 1.5. The catalog Version entry, if present, is turned into a header string to
	/// compare with the value that mhg returns after the marker. Unknown strings keep the default.
	/// </summary>
	private PdfVersion ReadVersion(bool isLoadingFile)
	{
		PdfVersion version = PdfVersion.Version1_5; // Default pdf version.
		PdfLexer reader = new PdfLexer(sourceStream);
		reader.mhe(0L);
		string firstLine = reader.mhg();
		string table = string.Empty;
		if (Catalog != null && Catalog.dik("Version"))
		{
			PdfObject catalogVersion = Catalog.dhz("Version");
			if (catalogVersion is PdfReference)
				catalogVersion = (catalogVersion as PdfReference).oou();
			table = "%PDF-" + (catalogVersion as DestinationName).yom();
		}
		if (firstLine.StartsWith("%PDF-"))
		{
			firstLine = reader.mhg();
			if (firstLine != null)
			{
				// The catalog version replaces the header value when it compares greater. For
				// example, header "%PDF-1.4" with catalog version 1.7 gives "%PDF-1.7", which maps
				// to Version1_7.
				if (table != string.Empty && string.Compare(firstLine, table) < 0)
					firstLine = table;
				// The lookup table is built on first use and kept in the static GlyphTables.ahtr
				// for later calls.
				if (GlyphTables.ahtr == null)
				{
					Dictionary<string, int> dic = new Dictionary<string, int>(8);
					dic.Add("%PDF-1.0", 0);
					dic.Add("%PDF-1.1", 1);
					dic.Add("%PDF-1.2", 2);
					dic.Add("%PDF-1.3", 3);
					dic.Add("%PDF-1.4", 4);
					dic.Add("%PDF-1.5", 5);
					dic.Add("%PDF-1.6", 6);
					dic.Add("%PDF-1.7", 7);
					GlyphTables.ahtr = dic;
				}
				int result;
				if (GlyphTables.ahtr.TryGetValue(firstLine, out result))
				{
					switch (result)
					{
						case 0:
							version = PdfVersion.Version1_0;
							break;
						case 1:
							version = PdfVersion.Version1_1;
							break;
						case 2:
							version = PdfVersion.Version1_2;
							// Only the load-time read turns off incremental update for 1.2 files;
							// the check made during Save leaves the flag alone.
							if (isLoadingFile)
								FileStructure.IncrementalUpdate = false;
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
				}
			}
		}
		return version;
	}

	/// <summary>
	/// Wraps the cross table's catalog dictionary, links the two through PdfObjects.dkt, then lets
	/// CheckCatalogChanges mark the document dirty.
	/// </summary>
	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.Catalog);
		PdfObjects.dkt(CrossTable.Catalog, catalog);
		CheckCatalogChanges(catalog);
		return catalog;
	}

	/// <summary>
	/// Each entry that is checked may be a reference, resolved with oou, or a direct dictionary.
	/// Finding the inner entries sets IsDirty.
	/// </summary>
	private void CheckCatalogChanges(PdfDictionary catalog)
	{
		if (catalog.dik(""))
		{
			if (catalog.dhz("") is PdfReference)
			{
				PdfDictionary dictionary = (catalog.dhz("") as PdfReference).oou() as PdfDictionary;
				if (dictionary != null && dictionary.dik(""))
					IsDirty = true;
			}
			else if (catalog.dhz("") is PdfDictionary)
			{
				PdfDictionary dictionary = catalog.dhz("") as PdfDictionary;
				if (dictionary.dik("") || dictionary.dik(""))
					IsDirty = true;
			}
		}
		// The second entry is inspected only when the first check left the document clean.
		if (IsDirty || !catalog.dik(""))
			return;
		PdfDictionary entry = null;
		if (catalog.dhz("") is PdfReference)
			entry = (catalog.dhz("") as PdfReference).oou() as PdfDictionary;
		else if (catalog.dhz("") is PdfDictionary)
			entry = catalog.dhz("") as PdfDictionary;
		if (entry != null && (entry.dik("") || entry.dik("")))
			IsDirty = true;
	}

	/// <summary>
	/// The Info entry is resolved. A direct dictionary is wrapped in a reference and added to the
	/// object table through dku.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		PdfObject infoObject = CrossTable.Trailer.dhz("Info");
		if (infoObject != null)
		{
			if (infoObject is PdfReference)
			{
				info = PdfDocumentWriter.dmg(infoObject) as PdfDictionary;
			}
			else
			{
				PdfReference reference = new PdfReference(infoObject);
				info = PdfDocumentWriter.dmg(reference) as PdfDictionary;
				CrossTable.ObjectTable.dku(info);
			}
		}
		// Only encrypted documents with XMP metadata are synchronized. Each non-empty XMP value
		// overwrites the Info string it differs from, and entries missing from Info are not added.
		if (info != null && isEncrypted && Catalog.mis() != null)
		{
			XmpMetadata metadata = Catalog.mis();
			if (info.dik("") && metadata.PDFSchema != null)
			{
				string value = metadata.PDFSchema.adkd();
				if (value != string.Empty && value != (info.dhz("") as PdfString).adlu())
					info.dhy("", new PdfString(value));
			}
			if (info.dik("") && metadata.DublinCoreSchema.adky().nlq() != null)
			{
				string value = metadata.DublinCoreSchema.adky().nlq()[0];
				if (value != string.Empty && value != (info.dhz("") as PdfString).adlu())
					info.dhy("", new PdfString(value));
			}
			if (info.dik("") && metadata.DublinCoreSchema != null)
			{
				string value = metadata.DublinCoreSchema.adlg().nll();
				if (value != string.Empty && value != (info.dhz("") as PdfString).adlu())
					info.dhy("", new PdfString(value));
			}
			if (info.dik("") && metadata.BasicSchema != null)
			{
				string value = metadata.BasicSchema.shf();
				if (value != string.Empty && value != (info.dhz("") as PdfString).adlu())
					info.dhy("", new PdfString(value));
			}
			if (info.dik("") && metadata.BasicSchema != null)
			{
				DateTime created = metadata.BasicSchema.shg();
				// Dates are compared with the culture-dependent ToString() and written back with
				// an explicit format string.
				if (created.ToString() != string.Empty && created.ToString() != (info.dhz("") as PdfString).adlu())
					info.dhy("", new PdfString(created.ToString("")));
			}
			if (info.dik("") && metadata.BasicSchema != null)
			{
				DateTime modified = metadata.BasicSchema.shi();
				if (modified.ToString() != string.Empty && modified.ToString() != (info.dhz("") as PdfString).adlu())
					info.dhy("", new PdfString(modified.ToString("")));
			}
		}
		// Builds documentInformation from the synchronized dictionary and links the two through
		// PdfObjects.dkt.
		if (info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.dkt(info, ((IDestination)documentInformation).__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// Runs only when ReadTrailer returns a dictionary. A null password becomes empty, and a
	/// missing trailer ID throws PdfDocumentException. The first ID string and the password are
	/// checked by dfa, and a failed check throws PdfDocumentException. On success a PdfSecurity
	/// holding the encryptor is installed, and the encryptor becomes the cross table's
	/// CrossReferenceSource.
	/// </summary>
	private bool SetupEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.Trailer;
		PdfDictionary encryptDictionary = CrossTable.ReadTrailer();
		if (encryptDictionary != null)
		{
			if (password == null)
				password = string.Empty;
			PdfObject ids = trailer.dhz("ID");
			if (ids == null)
				throw new PdfDocumentException("");
			PdfString id = (ids as PdfArray).mgm(0) as PdfString;
			encrypted = true;
			EncryptionHandler encryptor = new EncryptionHandler();
			if (encryptDictionary.dik(""))
				encryptor.dfu((encryptDictionary.dhz("") as PdfBoolean).tek());
			encryptor.dfu(encryptDictionary);
			if (!encryptor.dfa(password, id))
				throw new PdfDocumentException("");
			encryptDictionary.dif(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			ysa(security);
			CrossTable.CrossReferenceSource = encryptor;
		}
		return encrypted;
	}

	/// <summary>
	/// Starts from the AcroForm dictionary. When it yields no fields and the catalog holds the
	/// other checked entry, that entry's dictionary is returned instead.
	/// </summary>
	private PdfDictionary GetAcroFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary form = PdfDocumentWriter.dmg(catalog.dhz("AcroForm")) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (form != null && form.dik(""))
			fields = form.dhz("") as PdfArray;
		if (catalog.dik("") && fields.mgn() == 0)
			form = PdfDocumentWriter.dmg(catalog.dhz("")) as PdfDictionary;
		return form;
	}

	/// <summary>
	/// Returns null when the catalog's Names entry does not resolve to a dictionary.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		return PdfDocumentWriter.dmg(catalog.dhz("Names")) as PdfDictionary;
	}

	/// <summary>
	/// The writer is given the document first, page labels are rebuilt only if a page number was
	/// assigned, then the cross table writes and an XrefWriter is registered through ysa.
	/// </summary>
	private void WriteDocumentTo(PdfStreamWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (hasPageNumbers)
			RebuildPageNumberIndex();
		CrossTable.WriteDocument(writer);
		XrefWriter xrefWriter = new XrefWriter(writer);
		ysa(xrefWriter);
	}

	/// <summary>
	/// The whole source is read into one buffer and written through mgw, so appended output follows
	/// the original bytes exactly.
	/// </summary>
	private void CopySourceTo(PdfStreamWriter writer)
	{
		long length = sourceStream.Length;
		byte[] buffer = new byte[length];
		sourceStream.Position = 0L;
		sourceStream.Read(buffer, 0, (int)length);
		writer.mgw(buffer);
	}

	/// <summary>
	/// Reads the whole stream from position 0, drops trailing zero bytes and returns a new
	/// MemoryStream holding the rest, with its position left at the end. For example, a file ending
	/// in three zero bytes becomes three bytes shorter.
	/// </summary>
	private Stream ConvertStream(Stream stream)
	{
		byte[] buffer = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(buffer, 0, buffer.Length);
		int startIndex = buffer.Length - 1;
		while (true)
		{
			if (buffer[startIndex] == 0)
			{
				startIndex--;
				continue;
			}
			break;
		}
		byte[] newBuffer = new byte[startIndex + 1];
		System.Array.Copy(buffer, newBuffer, startIndex + 1);
		buffer = null;
		MemoryStream stream1 = new MemoryStream();
		stream1.Write(newBuffer, 0, newBuffer.Length);
		newBuffer = null;
		return stream1;
	}

}
