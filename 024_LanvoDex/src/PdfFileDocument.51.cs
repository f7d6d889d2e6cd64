/*
 * Loads an existing PDF from a path, a byte array or a stream and exposes its catalog-backed parts
 * (form, bookmarks, attachments, document information, page labels), along with saving, signature
 * lookup and disposal. Most constructors copy the input into a memory stream with trailing zero
 * bytes removed; the password constructors load the opened stream directly. Load then builds a
 * cross table over the source, applies encryption, wraps the catalog, syncs the info dictionary
 * and reads the header version. Form, bookmarks and attachments are built on first request, cached
 * in fields and registered on the catalog so that saving writes them. Save either appends an
 * incremental update after a copy of the source bytes or writes a full file through a temporary
 * cross table.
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

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set by the constructors that take a password; LoadSecurity turns null into an empty string
	/// before checking it against the encryption dictionary.
	/// </summary>
	private string ownerPassword;
	/// <summary>
	/// The stream the cross table parses. ReadByteRange, CopySource, GetFileVersion and
	/// SaveToFilePath all read or reposition it, so it has to stay open until Dispose.
	/// </summary>
	private Stream sourceStream;
	/// <summary>
	/// Result of LoadSecurity. Save compares it with Security.Enabled to decide whether an
	/// incremental append is still possible.
	/// </summary>
	private bool isEncrypted;
	private PdfFormWidget formWidget;
	private PdfBookmarkCollection bookmarks;
	/// <summary>
	/// When true, Dispose closes sourceStream. The stream-and-password constructor does not set it
	/// on its own, so a caller's stream loaded that way is left open.
	/// </summary>
	private bool isFileBased;
	private bool isDisposed;
	private PdfDocumentInformation documentInformation;
	private MemoryStream outputStream = new MemoryStream();
	private PdfColorSpace colorSpace;
	private PdfAttachmentCollection attachments;
	private string password;
	private PdfPageNumber pageNumber;
	/// <summary>
	/// SetPageNumber appends to this collection and sets pageNumbersDirty. SaveToWriter rebuilds
	/// the catalog's page-number tree only while the flag is set.
	/// </summary>
	private PdfPageNumberCollection pageNumbers;
	private bool pageNumbersDirty;
	/// <summary>
	/// Set during load by CheckFinalized, from entries found in the catalog.
	/// </summary>
	private bool isFinalized;
	private string filePath;
	private PdfConformanceLevel conformanceLevel;
	/// <summary>
	/// GetForm2 creates an empty form for a document without a form dictionary only while this flag
	/// is set.
	/// </summary>
	private bool isLinearized;

	internal bool IsFinalized()
	{
		return this.isFinalized;
	}

	internal void SetIsFinalized(bool value)
	{
		this.isFinalized = value;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return this.pageNumber;
	}

	/// <summary>
	/// Each call appends a label instead of replacing one, so the n-th call supplies the label that
	/// BuildPageNumbers uses for kid index n-1. The pageNumber field that GetPageNumber returns is
	/// not changed here.
	/// </summary>
	public override void SetPageNumber(PdfPageNumber value)
	{
		if (this.pageNumbers == null)
		{
			this.pageNumbers = new PdfPageNumberCollection();
		}
		this.pageNumbersDirty = true;
		this.pageNumbers.Add(value);
	}

	internal string GetPassword()
	{
		return this.password;
	}

	internal void SetPassword(string value)
	{
		this.password = value;
	}

	/// <summary>
	/// On first use, a Names dictionary in the catalog is wrapped as the attachment collection.
	/// Without one, CreateAttachments builds an empty collection and the embedded-files entry. The
	/// result is cached, so later calls return the same instance without checking the catalog
	/// again.
	/// </summary>
	public override PdfAttachmentCollection GetAttachments()
	{
		if (this.attachments == null)
		{
			PdfDictionaryObject namesDict = this.GetNamesDictionary();
			if (namesDict != null)
			{
				this.attachments = new PdfAttachmentCollection(namesDict, this.CrossTable);
				this.Catalog.Save(this.attachments);
			}
			else
			{
				this.CreateAttachments();
			}
		}
		return this.attachments;
	}

	/// <summary>
	/// GrayScale, RGB and CMYK are returned as stored; any other stored value reads as RGB.
	/// </summary>
	public override PdfColorSpace GetColorSpace()
	{
		if (this.colorSpace != PdfColorSpace.GrayScale)
		{
			if (this.colorSpace == PdfColorSpace.RGB)
			{
				return this.colorSpace;
			}
			if (this.colorSpace == PdfColorSpace.CMYK)
			{
				return this.colorSpace;
			}
		}
		else
		{
			return this.colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	/// <summary>
	/// Mirrors GetColorSpace: only the three supported spaces are stored, and any other value is
	/// coerced to RGB.
	/// </summary>
	public override void SetColorSpace(PdfColorSpace value)
	{
		if (value != PdfColorSpace.GrayScale)
		{
			if (value == PdfColorSpace.RGB)
			{
				this.colorSpace = value;
				return;
			}
			if (value == PdfColorSpace.CMYK)
			{
				this.colorSpace = value;
				return;
			}
		}
		else
		{
			this.colorSpace = value;
			return;
		}
		this.colorSpace = PdfColorSpace.RGB;
	}

	public bool IsLinearized()
	{
		return this.isLinearized;
	}

	public void SetLinearized(bool value)
	{
		this.isLinearized = value;
	}

	/// <summary>
	/// Returns the cached widget if there is one. Otherwise it wraps the dictionary chosen by
	/// GetFormDictionary and, unless widget annotations are globally skipped, loads annotation
	/// widgets on every page that is a PdfPageWidget. With no form dictionary, only a linearized
	/// document gets a new empty form registered under AcroForm. In every other case null is
	/// returned and nothing is cached, so the next call searches again.
	/// </summary>
	public override PdfForm GetForm2()
	{
		if (this.formWidget != null)
		{
			return this.formWidget;
		}
		PdfDictionaryObject formDictionary = this.GetFormDictionary();
		if (formDictionary != null)
		{
			this.formWidget = new PdfFormWidget(formDictionary, this.CrossTable);
			this.Catalog.Save(this.formWidget);
			if (!PdfPageBase.SkipWidgetAnnotations)
			{
				// Pages are reached through the document that owns the form's cross table, cast to
				// PdfFileDocument.
				for (int i = 0; i < (this.formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages.Count; i++)
				{
					if ((this.formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[i] is PdfPageWidget)
					{
						((this.formWidget.CrossTable.GetDocument() as PdfFileDocument).Pages[i] as PdfPageWidget).PageAnnotationsWidget();
					}
				}
			}
		}
		else if (this.IsLinearized())
		{
			this.formWidget = new PdfFormWidget(this.CrossTable);
			this.Catalog.SetProperty("AcroForm", new PdfReferenceObject((IPdfWrapper)this.formWidget));
			this.Catalog.Save(this.formWidget);
		}
		return this.formWidget;
	}

	/// <summary>
	/// When the catalog has an Outlines entry, the dereferenced dictionary is wrapped and Kids()
	/// loads its child items. Otherwise CreateBookmarks adds an empty outline under Outlines.
	/// Either way the collection is cached, so the catalog is consulted only on the first call.
	/// </summary>
	public override PdfBookmarkCollection GetBookmarks()
	{
		PdfDictionaryObject outlines;
		if (this.Catalog.ContainsKey("Outlines") && this.bookmarks == null)
		{
			outlines = PdfCrossTable.Dereference(this.Catalog.GetItem("Outlines")) as PdfDictionaryObject;
			this.bookmarks = new PdfBookmarkCollection(outlines, this.CrossTable);
			this.bookmarks.Kids();
		}
		else if (this.bookmarks == null)
		{
			this.bookmarks = this.CreateBookmarks();
		}
		return this.bookmarks;
	}

	public override void SetConformanceLevel(PdfConformanceLevel value)
	{
		this.conformanceLevel = value;
	}

	/// <summary>
	/// An explicitly set level other than None is returned as is. Otherwise the level is detected
	/// in two stages. First, the subtype name of each OutputIntents dictionary is compared with
	/// fixed strings: one match gives PDF/A-1b, and another match combined with a GTS_PDFXVersion
	/// entry in the info dictionary gives PDF/X-1a:2001. Second, the XMP metadata is searched for a
	/// matching property pair.
	/// </summary>
	public override PdfConformanceLevel GetConformanceLevel()
	{
		if (this.conformanceLevel != PdfConformanceLevel.None)
		{
			return this.conformanceLevel;
		}
		PdfArrayObject array = this.Catalog.GetItem("OutputIntents") as PdfArrayObject;
		if (array != null)
		{
			for (int i = 0; i < array.GetCount(); i++)
			{
				PdfDictionaryObject intent = array.GetElement(i) as PdfDictionaryObject;
				if (intent == null)
				{
					continue;
				}
				PdfNameObject subtype = intent.GetItem(PdfNamedAction.DecryptString("", 14)) as PdfNameObject;
				if (subtype.GetValue() == PdfNamedAction.DecryptString("", 14))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.GetValue() == PdfNamedAction.DecryptString("", 14) && this.DocumentInformation.Dictionary.ContainsKey("GTS_PDFXVersion"))
				{
					PdfStringObject version = this.DocumentInformation.Dictionary.GetItem("GTS_PDFXVersion") as PdfStringObject;
					if (version.GetValue() == PdfNamedAction.DecryptString("", 14))
					{
						this.conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// When output intents exist, any result other than A-1b (including None) is returned here.
		// An A-1b result from the intents still goes on to the XMP scan below, which stores None
		// if the metadata has no match.
		if (array != null && this.conformanceLevel != PdfConformanceLevel.Pdf_A1B)
		{
			return this.conformanceLevel;
		}
		string nameSpace = PdfNamedAction.DecryptString("", 14);
		string referenceSpace = PdfNamedAction.DecryptString("", 14);
		// Only two levels are scanned: the children of the xmpmeta root and their children. A
		// match can come from a pair of attributes or from a pair of child elements.
		XmlElement xmlMetadata = this.DocumentInformation.XmpMetadata.Xmpmeta;
		bool isFinish = false;
		foreach (XmlNode node in xmlMetadata.ChildNodes)
		{
			foreach (XmlNode xmlChild in node.ChildNodes)
			{
				XmlAttribute propertyName = xmlChild.Attributes[nameSpace];
				XmlAttribute propertyValue = xmlChild.Attributes[referenceSpace];
				if (propertyName != null && propertyValue != null && propertyName.Value == PdfNamedAction.DecryptString("", 14) && propertyValue.Value == PdfNamedAction.DecryptString("", 14))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					isFinish = true;
					break;
				}
				// The XmlNode string indexer returns the first child element with that name.
				if (xmlChild.InnerXml.Contains(PdfNamedAction.DecryptString("", 14)) && xmlChild[nameSpace].InnerText == PdfNamedAction.DecryptString("", 14) && xmlChild[referenceSpace].InnerText == PdfNamedAction.DecryptString("", 14))
				{
					this.conformanceLevel = PdfConformanceLevel.Pdf_A1B;
					isFinish = true;
					break;
				}
			}
			if (isFinish)
			{
				break;
			}
		}
		if (isFinish)
		{
			return this.conformanceLevel;
		}
		this.conformanceLevel = PdfConformanceLevel.None;
		return this.conformanceLevel;
	}

	/// <summary>
	/// The path and byte-array constructors pass true, so the private constructor disposes the
	/// stream they opened once its trimmed in-memory copy is made; the document then reads only
	/// that copy. isFileBased is set afterwards so that Dispose closes the copy.
	/// </summary>
	public PdfFileDocument(string filename) : this(OpenFile(filename), true)
	{
		this.isFileBased = true;
		this.filePath = filename;
	}

	/// <summary>
	/// Chains to the stream-and-password constructor, so the FileStream from OpenFile itself
	/// becomes sourceStream without trimming. Setting isFileBased keeps it open until Dispose
	/// closes it.
	/// </summary>
	public PdfFileDocument(string filename, string password) : this(OpenFile(filename), password)
	{
		this.isFileBased = true;
		this.SetPassword(password);
		this.filePath = filename;
	}

	public PdfFileDocument(byte[] file) : this(OpenBytes(file), true)
	{
		this.isFileBased = true;
	}

	public PdfFileDocument(byte[] file, string password) : this(OpenBytes(file), password)
	{
		this.SetPassword(password);
		this.isFileBased = true;
	}

	/// <summary>
	/// Loads the trimmed copy. disposeSource lets the path and byte constructors release the stream
	/// they opened themselves, while a caller's stream is never disposed here.
	/// </summary>
	private PdfFileDocument(Stream file, bool disposeSource)
	{
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
		}
		Stream trimmed = this.TrimStream(file);
		if (disposeSource)
		{
			file.Dispose();
		}
		this.Load(trimmed);
	}

	/// <summary>
	/// The caller's stream is copied and not disposed. isFileBased then refers to the trimmed copy,
	/// which is what Dispose closes.
	/// </summary>
	public PdfFileDocument(Stream file)
	{
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
		}
		Stream trimmed = this.TrimStream(file);
		this.Load(trimmed);
		this.isFileBased = true;
	}

	/// <summary>
	/// Loads the given stream as is, with no trimming, so it must be readable and seekable for
	/// Load. A null password is rejected, but an empty string is accepted.
	/// </summary>
	public PdfFileDocument(Stream file, string password)
	{
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 18));
		}
		this.ownerPassword = password;
		this.Load(file);
	}

	/// <summary>
	/// The finalizer passes false, which skips releasing page renderers but still closes the source
	/// stream of a file-based document.
	/// </summary>
	~PdfFileDocument()
	{
		this.Dispose(false);
	}

	/// <summary>
	/// A read-only file is opened for reading only. Otherwise a read/write handle shared for
	/// reading is tried, which lets SaveToFilePath write back; if that throws IOException, the file
	/// is reopened for reading. A missing file raises ArgumentException before anything is opened.
	/// </summary>
	private static Stream OpenFile(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
		}
		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 19), PdfNamedAction.DecryptString("", 19));
		}
		FileInfo info = new FileInfo(filename);
		bool isReadOnly = (info.Attributes & FileAttributes.ReadOnly) != 0;
		if (isReadOnly)
		{
			return info.OpenRead();
		}
		FileStream stream;
		try
		{
			stream = info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			stream = info.OpenRead();
		}
		return stream;
	}

	private static Stream OpenBytes(byte[] file)
	{
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
		}
		return new MemoryStream(file);
	}

	/// <summary>
	/// The full document is first saved into outputStream, and then the source must be writable.
	/// With incremental updates, the new objects are appended at the end of the source; otherwise
	/// the whole document is written over the source from the start. When a file path is known, the
	/// entire source is then copied into that file.
	/// </summary>
	public void SaveToFilePath()
	{
		this.Save((Stream)this.outputStream);
		if (!this.sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.DecryptString("", 15));
		}
		PdfWriter writer = new PdfWriter(this.sourceStream);
		try
		{
			if (this.FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				this.SaveToWriter(writer);
			}
			else
			{
				// Save creates its own writer over the same stream, so this position is set before
				// that writer exists.
				writer.SetPosition(0L);
				this.Save(this.sourceStream);
			}
			if (!string.IsNullOrEmpty(this.filePath))
			{
				FileStream file = new FileStream(this.filePath, FileMode.Open, FileAccess.Write);
				try
				{
					// The length is cast to int, so this copy handles sources of up to
					// int.MaxValue bytes.
					int length = (int)this.sourceStream.Length;
					this.sourceStream.Position = 0L;
					byte[] data = new byte[length];
					this.sourceStream.Read(data, 0, length);
					file.Write(data, 0, length);
					file.Flush();
				}
				finally
				{
					if (file != null)
					{
						((IDisposable)file).Dispose();
					}
				}
			}
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form widget is already cached. Otherwise it creates an empty form,
	/// points the catalog's AcroForm entry at it and registers it so it is saved. GetForm and
	/// AddFields rely on this.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (this.formWidget == null)
		{
			this.formWidget = new PdfFormWidget(this.CrossTable);
			this.Catalog.SetProperty("AcroForm", new PdfReferenceObject((IPdfWrapper)this.formWidget));
			this.Catalog.Save(this.formWidget);
		}
	}

	/// <summary>
	/// Rejects a null or empty name and throws when the form has no fields. The signature
	/// dictionary is read from V, whether V holds a reference or a direct dictionary; a missing V
	/// returns false. The signed bytes come from ByteRange, with a fallback key. Any exception in
	/// the lookup and verification is rethrown as ArgumentException with the not-found message, so
	/// byte-range errors surface that way too.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("signatureName");
		}
		// The cast goes through object, so a Form that is not a PdfFormWidget throws
		// InvalidCastException.
		PdfFormWidget pdfForm = (PdfFormWidget)(object)this.Form;
		if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature field exists.");
		}
		PdfSignatureFieldWidget field = this.FindSignatureField(pdfForm, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format("There is no signature field with name {0}", signatureName));
		}
		PdfDictionaryObject dictionary = field.Dictionary;
		try
		{
			PdfDictionaryObject signatureDictionary;
			if (dictionary.GetItem("V") is PdfReferenceObject)
			{
				signatureDictionary = (dictionary.GetItem("V") as PdfReferenceObject).GetObject() as PdfDictionaryObject;
			}
			else
			{
				signatureDictionary = dictionary.GetItem("V") as PdfDictionaryObject;
			}
			if (signatureDictionary == null)
			{
				return false;
			}
			PdfArrayObject byteRange = signatureDictionary.GetItem("ByteRange") as PdfArrayObject;
			if (byteRange == null)
			{
				byteRange = signatureDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArrayObject;
			}
			byte[] signedData = this.ReadByteRange(byteRange);
			// The field after this one in the list, found by FindNextSignatureField, can redirect
			// verification. When its dictionary passes the check below, the bytes under its range
			// are verified with this field's signature dictionary.
			PdfSignatureFieldWidget nextField = this.FindNextSignatureField(pdfForm, signatureName);
			PdfDictionaryObject nextDictionary = nextField == null ? null : nextField.Dictionary;
			if (nextDictionary != null && nextDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) != null && (nextDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfStringObject).GetValue() != signatureName)
			{
				PdfArrayObject nextByteRange = nextDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArrayObject;
				if (nextByteRange == null)
				{
					nextByteRange = nextDictionary.GetItem(PdfNamedAction.DecryptString("", 1)) as PdfArrayObject;
				}
				byte[] nextData = this.ReadByteRange(nextByteRange);
				return PdfDecryptor.Create(signatureDictionary).Verify(nextData);
			}
			return PdfDecryptor.Create(signatureDictionary).Verify(signedData);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format("There is no signature field with name {0}", signatureName));
		}
	}

	/// <summary>
	/// The first signature field whose Signature.SignatureName, or whose string entry under the
	/// looked-up key, equals the name is returned. Non-signature fields are skipped, and null is
	/// returned when nothing matches.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget pdfForm, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			field = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject fieldDictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (fieldDictionary != null && fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 6)) != null && (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 6)) as PdfStringObject).GetValue() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true on the first signature field that holds an array of dictionaries in which one
	/// has the looked-up string value. Otherwise it checks a catalog dictionary for a key. Each
	/// array item is cast to a dictionary directly, so any other item type throws
	/// InvalidCastException.
	/// </summary>
	internal bool SignatureFieldExists()
	{
		PdfFormWidget pdfForm = (PdfFormWidget)(object)this.Form;
		if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature field exists.");
		}
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 9)))
			{
				continue;
			}
			PdfArrayObject references = PdfCrossTable.Dereference(fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 9))) as PdfArrayObject;
			foreach (object item in references)
			{
				PdfDictionaryObject reference = (PdfDictionaryObject)item;
				if (reference.ContainsKey(PdfNamedAction.DecryptString("", 9)) && (PdfCrossTable.Dereference(reference.GetItem(PdfNamedAction.DecryptString("", 9))) as PdfStringObject).GetValue() == PdfNamedAction.DecryptString("", 9))
				{
					return true;
				}
			}
		}
		PdfDictionaryObject permissions = PdfCrossTable.Dereference(this.Catalog.GetItem(PdfNamedAction.DecryptString("", 9))) as PdfDictionaryObject;
		if (permissions != null && permissions.ContainsKey(PdfNamedAction.DecryptString("", 9)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same scan as SignatureFieldExists, but removes matching fields from FieldsWidget
	/// while iterating by index, then removes the matching entry from a catalog dictionary.
	/// </summary>
	internal void ClearSignatureFields()
	{
		PdfFormWidget pdfForm = (PdfFormWidget)(object)this.Form;
		if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature field exists.");
		}
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject fieldDictionary = field.Dictionary;
			if (!fieldDictionary.ContainsKey(PdfNamedAction.DecryptString("", 5)))
			{
				continue;
			}
			PdfArrayObject references = PdfCrossTable.Dereference(fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 5))) as PdfArrayObject;
			foreach (object item in references)
			{
				PdfDictionaryObject reference = (PdfDictionaryObject)item;
				if (reference.ContainsKey(PdfNamedAction.DecryptString("", 5)) && (PdfCrossTable.Dereference(reference.GetItem(PdfNamedAction.DecryptString("", 5))) as PdfStringObject).GetValue() == PdfNamedAction.DecryptString("", 5))
				{
					pdfForm.FieldsWidget.Remove(field);
				}
			}
		}
		PdfDictionaryObject permissions = PdfCrossTable.Dereference(this.Catalog.GetItem(PdfNamedAction.DecryptString("", 5))) as PdfDictionaryObject;
		if (permissions.ContainsKey(PdfNamedAction.DecryptString("", 5)))
		{
			permissions.Remove(PdfNamedAction.DecryptString("", 5));
		}
	}

	/// <summary>
	/// Finds the matching field by its dictionary entry or its Signature name and returns the next
	/// list entry cast to a signature field. That is null when the next entry is another field
	/// type: for [sigA, text, sigB], matching sigA returns null. A match in the last position
	/// returns itself. With no match, the last list entry cast to a signature field (possibly null)
	/// is returned.
	/// </summary>
	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget pdfForm, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			field = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 19)) != null && (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 19)) as PdfStringObject).GetValue() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			if (i != pdfForm.FieldsWidget.Count - 1)
			{
				return pdfForm.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return field;
		}
		return field;
	}

	/// <summary>
	/// Matches the same way as FindNextSignatureField and returns the contents that PdfDecryptor
	/// extracts from the first matching field's V dictionary. Returns null when no field matches; a
	/// failure while reading becomes ArgumentException.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("signatureName");
		}
		PdfFormWidget pdfForm = (PdfFormWidget)(object)this.Form;
		if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature field exists.");
		}
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject fieldDictionary = field.Dictionary;
			bool matches = fieldDictionary != null && fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 4)) != null && (fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 4)) as PdfStringObject).GetValue() == signatureName;
			if (!matches)
			{
				matches = field.Signature != null && field.Signature.SignatureName == signatureName;
			}
			if (!matches)
			{
				continue;
			}
			byte[] contents;
			try
			{
				PdfDictionaryObject signatureDictionary;
				if (fieldDictionary.GetItem("V") is PdfReferenceObject)
				{
					signatureDictionary = (fieldDictionary.GetItem("V") as PdfReferenceObject).GetObject() as PdfDictionaryObject;
				}
				else
				{
					signatureDictionary = fieldDictionary.GetItem("V") as PdfDictionaryObject;
				}
				contents = PdfDecryptor.Create(signatureDictionary).GetContents();
			}
			catch
			{
				throw new ArgumentException(string.Format("There is no signature field with name {0}", signatureName));
			}
			return contents;
		}
		return null;
	}

	/// <summary>
	/// Unlike GetSignatureContents, this matches only on the field dictionary's string entry and
	/// ignores Signature.SignatureName. It returns the raw bytes of a string entry in the V
	/// dictionary.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException("signatureName");
		}
		PdfFormWidget pdfForm = (PdfFormWidget)(object)this.Form;
		if (pdfForm != null && (pdfForm.FieldsWidget == null || pdfForm.FieldsWidget.Count == 0))
		{
			throw new ApplicationException("There is no signature field exists.");
		}
		for (int i = 0; i < pdfForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = pdfForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionaryObject fieldDictionary = field.Dictionary;
			if (fieldDictionary == null || fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) == null)
			{
				continue;
			}
			if ((fieldDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) as PdfStringObject).GetValue() != signatureName)
			{
				continue;
			}
			byte[] bytes;
			try
			{
				PdfDictionaryObject signatureDictionary;
				if (fieldDictionary.GetItem("V") is PdfReferenceObject)
				{
					signatureDictionary = (fieldDictionary.GetItem("V") as PdfReferenceObject).GetObject() as PdfDictionaryObject;
				}
				else
				{
					signatureDictionary = fieldDictionary.GetItem("V") as PdfDictionaryObject;
				}
				bytes = (signatureDictionary.GetItem(PdfNamedAction.DecryptString("", 17)) as PdfStringObject).GetBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format("There is no signature field with name {0}", signatureName));
			}
			return bytes;
		}
		return null;
	}

	/// <summary>
	/// ByteRange holds (offset, length) pairs; an odd trailing element is ignored because the pair
	/// count uses integer division. The first pass checks each pair against the source length. The
	/// comparison start &gt; sourceLength - count avoids overflowing start + count, and the running
	/// total is kept in a long. For [0, 100, 200, 50] on a 250-byte source, the total is 150.
	/// </summary>
	private byte[] ReadByteRange(PdfArrayObject byteRange)
	{
		long sourceLength = this.sourceStream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetElement(2 * i) as PdfNumberObject).GetIntValue();
			int count = (byteRange.GetElement(2 * i + 1) as PdfNumberObject).GetIntValue();
			if (start < 0 || count < 0 || start > sourceLength - count)
			{
				throw new PdfException("Invalid signature byte range.");
			}
			total += count;
			if (total > sourceLength)
			{
				throw new PdfException("Invalid signature byte range.");
			}
		}
		byte[] data = new byte[(int)total];
		int length = 0;
		// The second pass copies each segment into the buffer through ReadSource. In the example,
		// (0,100) fills bytes 0-99 and (200,50) fills bytes 100-149.
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetElement(2 * i) as PdfNumberObject).GetIntValue();
			int count = (byteRange.GetElement(2 * i + 1) as PdfNumberObject).GetIntValue();
			if (length > data.Length - count)
			{
				throw new PdfException("Invalid signature byte range.");
			}
			this.ReadSource(data, start, length, count);
			length = count;
		}
		return data;
	}

	/// <summary>
	/// Saves and restores the stream position around the read, so callers that rely on the current
	/// position, such as the cross-table parser, are not disturbed. It returns what Stream.Read
	/// delivered, which can be fewer bytes than count.
	/// </summary>
	private int ReadSource(byte[] buffer, int offset, int index, int count)
	{
		long position = this.sourceStream.Position;
		this.sourceStream.Seek((long)offset, SeekOrigin.Begin);
		int read = this.sourceStream.Read(buffer, index, count);
		this.sourceStream.Seek(position, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached attachments with a new empty collection. CreateEmbeddedFileRef has to
	/// run first so that GetEmbeddedFiles has an entry to save the collection into.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		this.attachments = new PdfAttachmentCollection();
		this.Catalog.CreateEmbeddedFileRef();
		this.Catalog.GetEmbeddedFiles().Save(this.attachments);
		return this.attachments;
	}

	/// <summary>
	/// Replaces both the cached collection and the catalog's Outlines entry, so any existing
	/// outline tree is no longer referenced from the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		this.bookmarks = new PdfBookmarkCollection();
		this.Catalog.SetProperty("Outlines", new PdfReferenceObject((IPdfWrapper)this.bookmarks));
		return this.bookmarks;
	}

	/// <summary>
	/// An incremental append needs four conditions: the security setting matches the encryption
	/// state at load time, an encrypted file still has a non-empty encryptor, IncrementalUpdate is
	/// on, and the header version equals FileStructure.Version. Otherwise a full rewrite goes
	/// through a temporary cross table over the same source and encryption dictionary.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfCrossTable previousTable = null;
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			this.PrepareSave();
			if (this.Security.Enabled == this.isEncrypted
				&& (!this.isEncrypted || !this.Security.Encryptor.IsEmpty())
				&& this.FileStructure.IncrementalUpdate
				&& this.GetFileVersion(false) == this.FileStructure.Version)
			{
				// Copies the original bytes unchanged and appends only the update section after
				// them.
				this.CopySource(writer);
				this.SaveToWriter(writer);
			}
			else
			{
				previousTable = this.CrossTable;
				base.SetCrossTable(new PdfCrossTable(previousTable.GetStream(), previousTable.GetEncryptionDictionary()));
				this.CrossTable.SetDocument((PdfDocumentBase)this);
				try
				{
					this.SaveToWriter(writer);
				}
				finally
				{
					// Restored in finally, so the document keeps its original cross table even if
					// writing throws.
					base.SetCrossTable(previousTable);
				}
			}
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add and none exists yet. Each
	/// field is then added together with its page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && this.Form == null)
		{
			this.EnsureFormWidget();
		}
		for (int i = 0, counter = fields.Count; i < counter; i++)
		{
			PdfField field = fields[i];
			this.Form.Fields.Add(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArrayObject> updatedAnnotation)
	{
		PdfPageBase newPage = this.Pages.ImportPage(document, page, updatedAnnotation);
		return newPage;
	}

	/// <summary>
	/// Usually already set by SyncDocumentInformation during load. Otherwise it is built from the
	/// trailer's Info dictionary, falling back to the base class's information when Info is absent.
	/// Either way the result is cached.
	/// </summary>
	public override PdfDocumentInformation GetDocumentInformation()
	{
		if (this.documentInformation == null)
		{
			PdfDictionaryObject trailer = this.CrossTable.GetTrailer();
			PdfDictionaryObject info = PdfCrossTable.Dereference(trailer.GetItem("Info")) as PdfDictionaryObject;
			if (info == null)
			{
				this.documentInformation = base.DocumentInformation;
			}
			else
			{
				this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
			}
		}
		return this.documentInformation;
	}

	/// <summary>
	/// Calls EnsureFormWidget whenever Form is not a PdfFormWidget, then returns the Form property.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget pdfForm = this.Form as PdfFormWidget;
		if (pdfForm == null)
		{
			this.EnsureFormWidget();
		}
		return this.Form;
	}

	/// <summary>
	/// The explicit IDisposable implementation calls this virtual Dispose, so both paths end in
	/// Dispose(true) and suppress the finalizer.
	/// </summary>
	public override void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		((PdfDocumentBase)this).Dispose();
	}

	/// <summary>
	/// The isDisposed flag makes repeated calls no-ops. Page renderers are released only on an
	/// explicit dispose. The source stream is closed only for file-based documents, and the cached
	/// references are dropped in every case.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (this.isDisposed)
		{
			return;
		}
		this.isDisposed = true;
		if (disposing && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase page = this.Pages[i];
				PdfPageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
				page = null;
			}
		}
		if (this.isFileBased && this.sourceStream != null)
		{
			this.sourceStream.Close();
			this.sourceStream.Dispose();
		}
		this.sourceStream = null;
		this.formWidget = null;
		this.MPages = null;
		this.bookmarks = null;
	}

	/// <summary>
	/// LoadSecurity also calls this on a failed password check, so a partly loaded document is
	/// released before the exception is thrown.
	/// </summary>
	public override void Close(bool completely)
	{
		this.m_sections = null;
		base.Close(completely);
		this.Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow: the clone shares the source stream, the cross table and the
	/// cached collections. Disposing either copy closes the stream for both.
	/// </summary>
	public override object Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Runs only while pageNumbersDirty is set, and SetPageNumber creates the collection before
	/// setting that flag. The Nums array is recreated each time. For each kid of the pages root, it
	/// writes the starting page index and then the label for that kid index (a default label when
	/// null). The index advances by the size of that kid's array: kids with 3 and 2 entries give
	/// [0, label0, 3, label1].
	/// </summary>
	internal void BuildPageNumbers()
	{
		PdfDictionaryObject pageNumbersDict = this.Catalog.GetItem("PageNumbers") as PdfDictionaryObject;
		if (pageNumbersDict == null)
		{
			pageNumbersDict = new PdfDictionaryObject();
			this.Catalog.SetItem("PageNumbers", (IPdfPrimitive)pageNumbersDict);
		}
		PdfArrayObject nums = new PdfArrayObject();
		pageNumbersDict.SetItem("Nums", (IPdfPrimitive)nums);
		IPdfPrimitive pagesEntry = this.Catalog.GetItem(PdfNamedAction.DecryptString("", 6));
		PdfDictionaryObject pages = this.CrossTable.GetObject(pagesEntry) as PdfDictionaryObject;
		PdfArrayObject kids = pages.GetItem(PdfNamedAction.DecryptString("", 6)) as PdfArrayObject;
		int count = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber value = this.pageNumbers[i];
			if (value == null)
			{
				value = new PdfPageNumber();
			}
			nums.Add((IPdfPrimitive)new PdfNumberObject(count));
			PdfReferenceObject kidReference = kids.GetElement(i) as PdfReferenceObject;
			PdfDictionaryObject kid = this.CrossTable.GetObject((IPdfPrimitive)kidReference) as PdfDictionaryObject;
			PdfArrayObject kidPages = kid.GetItem(PdfNamedAction.DecryptString("", 6)) as PdfArrayObject;
			count += kidPages.GetCount();
			nums.Add(((IPdfWrapper)value).GetElement());
		}
	}

	internal override bool IsEncrypted()
	{
		return this.isEncrypted;
	}

	/// <summary>
	/// The stream must be readable and seekable. The order matters: the cross table needs its
	/// document set before LoadSecurity attaches the encryptor, and the encryptor is in place
	/// before LoadCatalog reads the catalog through the table. SyncDocumentInformation reads
	/// Catalog metadata, so it follows LoadCatalog, and CheckVersion reads the header from the
	/// source.
	/// </summary>
	private void Load(Stream fStream)
	{
		if (!fStream.CanRead || !fStream.CanSeek)
		{
			throw new ArgumentException("Cannot read PDF document.", "fStream");
		}
		this.sourceStream = fStream;
		PdfStreamCache cache = new PdfStreamCache();
		base.SetStreamCache(cache);
		this.m_sections = new PdfSectionCollection(this);
		PdfCrossTable tempCrossTable = new PdfCrossTable(fStream);
		tempCrossTable.SetDocument((PdfDocumentBase)this);
		base.SetCrossTable(tempCrossTable);
		this.isEncrypted = this.LoadSecurity();
		base.SetCatalog(this.LoadCatalog());
		this.SyncDocumentInformation();
		this.CheckVersion();
		this.CheckTagged();
	}

	private void CheckTagged()
	{
		// The Marked flag is read only when the MarkInfo dictionary exists and itself contains a
		// MarkInfo key.
		PdfDictionaryObject markedDict = this.CrossTable.GetDocumentCatalog().GetItem("MarkInfo") as PdfDictionaryObject;
		if (markedDict != null && markedDict.ContainsKey("MarkInfo"))
		{
			PdfBooleanObject marked = markedDict.GetItem("Marked") as PdfBooleanObject;
			this.FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void CheckVersion()
	{
		this.FileStructure.Version = this.GetFileVersion(true);
	}

	/// <summary>
	/// Defaults to 1.5. A first string that does not start with "%PDF-" keeps the default.
	/// Otherwise the next string read is looked up in a shared map of full header texts, and a
	/// missing or unknown string also keeps 1.5.
	/// </summary>
	private PdfVersion GetFileVersion(bool isChkFileVersion)
	{
		PdfVersion pdfversion = PdfVersion.Version1_5;
		PdfStreamReader reader = new PdfStreamReader(this.sourceStream);
		reader.SetPosition(0L);
		string line = reader.ReadString();
		if (!line.StartsWith("%PDF-"))
		{
			return pdfversion;
		}
		line = reader.ReadString();
		if (line == null)
		{
			return pdfversion;
		}
		// The map is built lazily into a static field on first use and reused by every document
		// after that.
		if (PdfVersionTable.VersionMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add("%PDF-1.0", 0);
			dictionary.Add("%PDF-1.1", 1);
			dictionary.Add("%PDF-1.2", 2);
			dictionary.Add("%PDF-1.3", 3);
			dictionary.Add("%PDF-1.4", 4);
			dictionary.Add("%PDF-1.5", 5);
			dictionary.Add("%PDF-1.6", 6);
			dictionary.Add("%PDF-1.7", 7);
			PdfVersionTable.VersionMap = dictionary;
		}
		int index;
		if (!PdfVersionTable.VersionMap.TryGetValue(line, out index))
		{
			return pdfversion;
		}
		switch (index)
		{
			case 0:
				pdfversion = PdfVersion.Version1_0;
				break;
			case 1:
				pdfversion = PdfVersion.Version1_1;
				break;
			case 2:
				pdfversion = PdfVersion.Version1_2;
				// Only the load-time call (true) changes settings: a 1.2 header turns off
				// incremental updates, so Save rewrites the whole file. Save calls with false just
				// to compare versions.
				if (isChkFileVersion)
				{
					this.FileStructure.IncrementalUpdate = false;
				}
				break;
			case 3:
				pdfversion = PdfVersion.Version1_3;
				break;
			case 4:
				pdfversion = PdfVersion.Version1_4;
				break;
			case 5:
				pdfversion = PdfVersion.Version1_5;
				break;
			case 6:
				pdfversion = PdfVersion.Version1_6;
				break;
			case 7:
				pdfversion = PdfVersion.Version1_7;
				break;
		}
		return pdfversion;
	}

	/// <summary>
	/// The raw catalog dictionary is replaced in PdfObjects by its wrapper, so later lookups and
	/// writes resolve to the wrapper object.
	/// </summary>
	private PdfCatalogObject LoadCatalog()
	{
		PdfCatalogObject catalog = new PdfCatalogObject(this, this.CrossTable.GetDocumentCatalog());
		this.PdfObjects.ReplaceObject((IPdfPrimitive)this.CrossTable.GetDocumentCatalog(), (IPdfPrimitive)catalog);
		this.CheckFinalized(catalog);
		return catalog;
	}

	/// <summary>
	/// A catalog entry may be an indirect reference or a direct dictionary, and both forms are
	/// resolved. If the resolved dictionary holds either of two keys, the document is marked
	/// finalized. The second block runs only when the first did not set the flag and the entry
	/// exists.
	/// </summary>
	private void CheckFinalized(PdfDictionaryObject catalog)
	{
		if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 15)))
		{
			PdfDictionaryObject permissions = null;
			if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is PdfReferenceObject)
			{
				permissions = (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
			}
			else if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is PdfDictionaryObject)
			{
				permissions = catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as PdfDictionaryObject;
			}
			if (permissions != null && (permissions.ContainsKey(PdfNamedAction.DecryptString("", 15)) || permissions.ContainsKey(PdfNamedAction.DecryptString("", 15))))
			{
				this.SetIsFinalized(true);
			}
		}
		if (this.IsFinalized() || !catalog.ContainsKey(PdfNamedAction.DecryptString("", 15)))
		{
			return;
		}
		PdfDictionaryObject entry = null;
		if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is PdfReferenceObject)
		{
			entry = (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as PdfReferenceObject).GetObject() as PdfDictionaryObject;
		}
		else if (catalog.GetItem(PdfNamedAction.DecryptString("", 15)) is PdfDictionaryObject)
		{
			entry = catalog.GetItem(PdfNamedAction.DecryptString("", 15)) as PdfDictionaryObject;
		}
		if (entry != null && (entry.ContainsKey(PdfNamedAction.DecryptString("", 15)) || entry.ContainsKey(PdfNamedAction.DecryptString("", 15))))
		{
			this.SetIsFinalized(true);
		}
	}

	/// <summary>
	/// A reference in the trailer's Info entry is dereferenced directly, and a direct object is
	/// wrapped in a reference before dereferencing. For encrypted documents with catalog XMP
	/// metadata, each Info string is overwritten with the matching XMP value (PDF, Dublin Core or
	/// basic schema) when that value is non-empty and differs. Dates are formatted with a fixed
	/// format string.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionaryObject info = null;
		IPdfPrimitive infoEntry = this.CrossTable.GetTrailer().GetItem(PdfNamedAction.DecryptString("", 0));
		if (infoEntry != null)
		{
			if (infoEntry is PdfReferenceObject)
			{
				info = PdfCrossTable.Dereference(infoEntry) as PdfDictionaryObject;
			}
			else
			{
				PdfReferenceObject reference = new PdfReferenceObject(infoEntry);
				info = PdfCrossTable.Dereference((IPdfPrimitive)reference) as PdfDictionaryObject;
			}
		}
		if (info != null && this.isEncrypted && this.Catalog.GetMetadata() != null)
		{
			XmpMetadata metadata = this.Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0)) && metadata.PDFSchema != null
				&& metadata.PDFSchema.GetProducer() != string.Empty
				&& metadata.PDFSchema.GetProducer() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfStringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), (IPdfPrimitive)new PdfStringObject(metadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0)) && metadata.DublinCoreSchema.GetTitle().GetItems() != null
				&& metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty
				&& metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfStringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), (IPdfPrimitive)new PdfStringObject(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0)) && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
				&& metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfStringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), (IPdfPrimitive)new PdfStringObject(metadata.DublinCoreSchema.GetCreator().GetText()));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreatorTool() != string.Empty
				&& metadata.BasicSchema.GetCreatorTool() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfStringObject).GetValue())
			{
				info.SetItem(PdfNamedAction.DecryptString("", 0), (IPdfPrimitive)new PdfStringObject(metadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfStringObject).GetValue())
			{
				DateTime createDate = metadata.BasicSchema.GetCreateDate();
				info.SetItem(PdfNamedAction.DecryptString("", 0), (IPdfPrimitive)new PdfStringObject(createDate.ToString(PdfNamedAction.DecryptString("", 0))));
			}
			if (info.ContainsKey(PdfNamedAction.DecryptString("", 0)) && metadata.BasicSchema != null
				&& metadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfStringObject).GetValue())
			{
				DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				info.SetItem(PdfNamedAction.DecryptString("", 0), (IPdfPrimitive)new PdfStringObject(modifyDate.ToString(PdfNamedAction.DecryptString("", 0))));
			}
		}
		// The raw Info dictionary is swapped in PdfObjects for the wrapper's element, so saving
		// writes the wrapper's version.
		if (info != null)
		{
			this.documentInformation = new PdfDocumentInformation(info, this.Catalog);
			this.PdfObjects.ReplaceObject((IPdfPrimitive)info, ((IPdfWrapper)this.documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Without an encryption dictionary the document counts as unencrypted and no security is
	/// installed. Otherwise the trailer must have an ID array, whose first element feeds the
	/// password check. A null owner password is tried as an empty string. On success, the
	/// encryption dictionary is marked unchanged, and the encryptor is installed on both the
	/// security settings and the cross table.
	/// </summary>
	private bool LoadSecurity()
	{
		bool isEncrypt = false;
		PdfDictionaryObject trailer = this.CrossTable.GetTrailer();
		PdfDictionaryObject encryptionDictionary = this.CrossTable.GetEncryptionDictionary();
		if (encryptionDictionary == null)
		{
			return isEncrypt;
		}
		if (this.ownerPassword == null)
		{
			this.ownerPassword = string.Empty;
		}
		IPdfPrimitive idEntry = trailer.GetItem(PdfNamedAction.DecryptString("", 19));
		if (idEntry == null)
		{
			throw new PdfDocumentException(PdfNamedAction.DecryptString("", 19));
		}
		PdfArrayObject idArray = idEntry as PdfArrayObject;
		PdfStringObject documentId = idArray.GetElement(0) as PdfStringObject;
		isEncrypt = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		if (encryptionDictionary.ContainsKey(PdfNamedAction.DecryptString("", 19)))
		{
			encryptor.SetEncryptMetadata((encryptionDictionary.GetItem(PdfNamedAction.DecryptString("", 19)) as PdfBooleanObject).GetValue());
		}
		encryptor.ReadDictionary(encryptionDictionary);
		if (!encryptor.CheckPassword(this.ownerPassword, documentId))
		{
			this.Close(true);
			throw new PdfDocumentException(PdfNamedAction.DecryptString("", 19));
		}
		encryptionDictionary.SetChanged(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		this.CrossTable.SetEncryptor(encryptor);
		return isEncrypt;
	}

	/// <summary>
	/// Starts from the AcroForm dictionary. When that yields no fields (AcroForm missing or without
	/// Fields) and the catalog has another form entry, that entry's dictionary is returned instead.
	/// </summary>
	private PdfDictionaryObject GetFormDictionary()
	{
		PdfCatalogObject catalog = this.Catalog;
		PdfDictionaryObject formDictionary = PdfCrossTable.Dereference(catalog.GetItem("AcroForm")) as PdfDictionaryObject;
		PdfArrayObject fields = new PdfArrayObject();
		if (formDictionary != null && formDictionary.ContainsKey("Fields"))
		{
			fields = formDictionary.GetItem("Fields") as PdfArrayObject;
		}
		if (catalog.ContainsKey(PdfNamedAction.DecryptString("", 18)) && fields.GetCount() == 0)
		{
			formDictionary = PdfCrossTable.Dereference(catalog.GetItem(PdfNamedAction.DecryptString("", 18))) as PdfDictionaryObject;
		}
		return formDictionary;
	}

	private PdfDictionaryObject GetNamesDictionary()
	{
		PdfCatalogObject catalog = this.Catalog;
		PdfDictionaryObject namesDict = PdfCrossTable.Dereference(catalog.GetItem("Names")) as PdfDictionaryObject;
		return namesDict;
	}

	/// <summary>
	/// Binds the writer to this document, rebuilds page labels if they changed, writes the cross
	/// table, then installs a security handler tied to the writer.
	/// </summary>
	private void SaveToWriter(PdfWriter writer)
	{
		writer.SetDocument((PdfDocumentBase)this);
		if (this.pageNumbersDirty)
		{
			this.BuildPageNumbers();
		}
		this.CrossTable.Save(writer);
		PdfSecurityHandler handler = new PdfSecurityHandler(writer);
		base.SetSecurityHandler(handler);
	}

	/// <summary>
	/// Copies the whole source from its start. The read length is cast to int.
	/// </summary>
	private void CopySource(PdfWriter writer)
	{
		long length = this.sourceStream.Length;
		byte[] data = new byte[length];
		this.sourceStream.Position = 0L;
		this.sourceStream.Read(data, 0, (int)length);
		writer.Write(data);
	}

	/// <summary>
	/// Reads the whole stream into a buffer and drops trailing zero bytes: a 1,000-byte stream
	/// ending in 24 zero bytes gives a 976-byte copy. The returned MemoryStream is left positioned
	/// at its end. An empty or all-zero stream drives the index below zero and throws
	/// IndexOutOfRangeException.
	/// </summary>
	private Stream TrimStream(Stream stream)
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
		Array.Copy((Array)data, (Array)trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		data = null;
		trimmed = null;
		return result;
	}
}
