/*
 * Loads a PDF from a file path, byte array or stream into an in-memory copy, parses its
 * cross-reference data, encryption, catalog, document information and version, and then serves
 * lazily built, cached views of attachments, form fields, bookmarks and conformance level. Every
 * constructor copies its input through TrimTrailingZeros and passes the copy to Load, which
 * installs the cross table before the encryption, catalog, information and version readers run,
 * because each of them reads through it. Saving either appends an incremental update after the
 * original bytes or rewrites the document through a temporary cross table. Signature helpers find
 * signature fields in the form by name and pass byte ranges read from m_stream to
 * PdfSignatureVerifier.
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

internal class PdfDocumentFile : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set by CheckModificationFlags when the catalog carries certain entries; read and written
	/// only through ReadDirtyFlag and WriteDirtyFlag.
	/// </summary>
	private bool m_dirty;
	private PdfPageNumber m_pageNumber;
	/// <summary>
	/// Page labels collected by SetPageNumber in call order; WriteDocument rebuilds the label
	/// structure from them only while m_pageNumbersChanged is true.
	/// </summary>
	private PdfPageNumberCollection m_pageNumbers;
	private bool m_pageNumbersChanged;
	private string m_ownerPassword;
	private PdfAttachmentCollection m_attachments;
	/// <summary>
	/// SetColorSpace keeps this at RGB, CMYK or GrayScale, and GetColorSpace reports any other
	/// stored value as RGB.
	/// </summary>
	private PdfColorSpace m_colorSpace;
	/// <summary>
	/// When true, GetFormFields creates an empty form for a document that has none instead of
	/// returning null.
	/// </summary>
	private bool m_retained;
	private PdfFormWidget m_form;
	private PdfBookmarkCollection m_bookmarks;
	private PdfDocumentState m_state;
	private PdfConformanceLevel m_conformance;
	/// <summary>
	/// When true, ReleaseResources closes and disposes m_stream; every public constructor sets it,
	/// and m_stream is then the internal trimmed copy, not the caller's stream.
	/// </summary>
	private bool m_ownsStream;
	private string m_fileName;
	/// <summary>
	/// Scratch target that WriteToFile saves into before it writes to m_stream.
	/// </summary>
	private MemoryStream m_buffer;
	/// <summary>
	/// Password checked by ReadEncryption; a null value is replaced with an empty string there.
	/// </summary>
	private string m_password;
	/// <summary>
	/// The trimmed in-memory copy kept by Load; the lexer, byte-range reads and incremental saves
	/// all read from it, so its contents must stay the loaded file.
	/// </summary>
	private Stream m_stream;
	/// <summary>
	/// True only after ReadEncryption has found an encryption dictionary and accepted the password.
	/// </summary>
	private bool m_encrypted;
	/// <summary>
	/// Makes ReleaseResources run at most once, whether reached from Dispose3 or from finalization.
	/// </summary>
	private bool m_disposed;
	private PdfDocumentInformation m_information;

	internal bool ReadDirtyFlag()
	{
		return m_dirty;
	}

	internal void WriteDirtyFlag(bool A_0)
	{
		m_dirty = A_0;
	}

	public override PdfPageNumber GetPageNumber()
	{
		return m_pageNumber;
	}

	public override void SetPageNumber(PdfPageNumber A_0)
	{
		// The collection is created on first use; each call appends, so repeated calls add labels
		// rather than replace one.
		if (m_pageNumbers == null)
		{
			m_pageNumbers = new PdfPageNumberCollection();
		}
		m_pageNumbersChanged = true;
		m_pageNumbers.Add(A_0);
	}

	internal string GetOwnerPassword()
	{
		return m_ownerPassword;
	}

	internal void SetOwnerPassword(string A_0)
	{
		m_ownerPassword = A_0;
	}

	public override PdfAttachmentCollection GetAttachments()
	{
		// Built once and cached: if GetCatalogEntryDictionary yields no dictionary,
		// CreateAttachments installs an empty collection in the catalog; otherwise the existing
		// dictionary is wrapped.
		if (m_attachments == null)
		{
			PdfDictionary pdfDictionary = this.GetCatalogEntryDictionary();
			if (pdfDictionary == null)
			{
				this.CreateAttachments();
			}
			else
			{
				m_attachments = new PdfAttachmentCollection(pdfDictionary, CrossTable);
				if (m_attachments != null)
				{
					Catalog.kkv(m_attachments);
				}
			}
		}
		return m_attachments;
	}

	public override PdfColorSpace GetColorSpace()
	{
		// Any value other than the three supported spaces falls back to RGB, so callers always get
		// one of those three.
		if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
		{
			return m_colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	public override void SetColorSpace(PdfColorSpace A_0)
	{
		// Unsupported spaces are stored as RGB rather than rejected, so no exception is raised
		// here.
		if (A_0 == PdfColorSpace.RGB || A_0 == PdfColorSpace.CMYK || A_0 == PdfColorSpace.GrayScale)
		{
			m_colorSpace = A_0;
			return;
		}
		m_colorSpace = PdfColorSpace.RGB;
	}

	public bool IsRetained()
	{
		return m_retained;
	}

	public void SetRetained(bool A_0)
	{
		m_retained = A_0;
	}

	public override PdfForm GetFormFields()
	{
		// The form is resolved once; if no dictionary is found and IsRetained is false, null is
		// returned and the lookup repeats on the next call.
		if (m_form == null)
		{
			PdfDictionary pdfDictionary = this.FindFormDictionary();
			if (pdfDictionary != null)
			{
				m_form = new PdfFormWidget(pdfDictionary, CrossTable);
				if (m_form != null)
				{
					Catalog.kkv(m_form);
					// Unless PdfPageBase.akto is set, every page of the document that owns the
					// form's cross table that is a PdfPageWidget has akwz called on it.
					if (!PdfPageBase.akto)
					{
						for (int i = 0; i < (m_form.CrossTable.kjm() as PdfDocumentFile).Pages.Count; i++)
						{
							if ((m_form.CrossTable.kjm() as PdfDocumentFile).Pages[i] is PdfPageWidget)
							{
								((m_form.CrossTable.kjm() as PdfDocumentFile).Pages[i] as PdfPageWidget).akwz();
							}
						}
					}
				}
			}
			else if (this.IsRetained())
			{
				// Same steps as CreateFormWidget: a new form referenced from the catalog under
				// AcroForm.
				m_form = new PdfFormWidget(CrossTable);
				Catalog.dsp("AcroForm", new FontResource(m_form));
				Catalog.kkv(m_form);
			}
		}
		return m_form;
	}

	public override PdfBookmarkCollection GetBookmarks()
	{
		// When the catalog has Outlines, the outline dictionary is resolved and wrapped once and
		// amod is called on it.
		if (Catalog.dss("Outlines") && m_bookmarks == null)
		{
			PdfDictionary pdfDictionary = PdfCrossTable.kjn(Catalog.dsh("Outlines")) as PdfDictionary;
			m_bookmarks = new PdfBookmarkCollection(pdfDictionary, CrossTable);
			m_bookmarks.amod();
		}
		// Without Outlines, CreateBookmarks writes an empty Outlines entry into the catalog, so
		// even reading bookmarks changes the catalog of such a document.
		if (m_bookmarks == null)
		{
			m_bookmarks = this.CreateBookmarks();
		}
		return m_bookmarks;
	}

	internal PdfDocumentState GetHandler()
	{
		// Created on first request and then shared by all later callers.
		if (m_state == null)
		{
			m_state = new PdfDocumentState(this);
		}
		return m_state;
	}

	public override void SetConformanceLevel(PdfConformanceLevel A_0)
	{
		m_conformance = A_0;
	}

	public override PdfConformanceLevel GetConformanceLevel()
	{
		// An explicitly set level always wins; a computed None is not cached, so the detection
		// below runs again on every call.
		if (m_conformance != PdfConformanceLevel.None)
		{
			return m_conformance;
		}
		// Scans the catalog array for intent dictionaries; the first intent whose subtype matches
		// ends the scan with Pdf_A1B, and another match needs the information dictionary entry
		// before it yields Pdf_X1A2001.
		PdfArray outputIntents = Catalog.dsh("") as PdfArray;
		if (outputIntents != null)
		{
			for (int i = 0; i < outputIntents.ikz(); i++)
			{
				PdfDictionary intent = outputIntents.iky(i) as PdfDictionary;
				if (intent == null)
				{
					continue;
				}
				PdfName subtype = intent.dsh("") as PdfName;
				if (subtype.kij() == "")
				{
					m_conformance = PdfConformanceLevel.Pdf_A1B;
					break;
				}
				if (subtype.kij() == "" && DocumentInformation.Dictionary.dss(""))
				{
					PdfString version = DocumentInformation.Dictionary.dsh("") as PdfString;
					if (version.Value() == "")
					{
						m_conformance = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}
		}
		// With output intents present, any result other than Pdf_A1B, None included, is returned
		// without consulting XMP; a Pdf_A1B from the intents is kept only if the XMP check below
		// also matches.
		if (outputIntents != null && m_conformance != PdfConformanceLevel.Pdf_A1B)
		{
			return m_conformance;
		}
		string partName = "";
		string conformanceName = "";
		XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
		bool found = false;
		// Walks two levels below the xmpmeta element and accepts a match given either as
		// attributes or as child elements; the first match ends both loops.
		foreach (XmlNode node in xmpMeta.ChildNodes)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlAttribute partAttribute = child.Attributes[partName];
				XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
				if (partAttribute != null && conformanceAttribute != null && partAttribute.Value == "" && conformanceAttribute.Value == "")
				{
					m_conformance = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
				if (child.InnerXml.Contains("") && child[partName].InnerText == "" && child[conformanceName].InnerText == "")
				{
					m_conformance = PdfConformanceLevel.Pdf_A1B;
					found = true;
					break;
				}
			}
			if (found)
			{
				break;
			}
		}
		// No XMP match resets the level to None, even after the output intents gave Pdf_A1B.
		if (!found)
		{
			m_conformance = PdfConformanceLevel.None;
		}
		return m_conformance;
	}

	/// <summary>
	/// The private constructor disposes the opened file stream once it is copied, so the file is
	/// not held open; m_fileName lets WriteToFile write the result back.
	/// </summary>
	public PdfDocumentFile(string fileName) : this(OpenFile(fileName), true)
	{
		this.m_ownsStream = true;
		this.m_fileName = fileName;
	}

	/// <summary>
	/// The password reaches ReadEncryption through the stream constructor and is also kept as the
	/// owner password.
	/// </summary>
	public PdfDocumentFile(string fileName, string password) : this(OpenFile(fileName), password)
	{
		this.m_ownsStream = true;
		this.SetOwnerPassword(password);
		this.m_fileName = fileName;
	}

	public PdfDocumentFile(byte[] data) : this(OpenData(data), true)
	{
		this.m_ownsStream = true;
	}

	public PdfDocumentFile(byte[] data, string password) : this(OpenData(data), password)
	{
		this.SetOwnerPassword(password);
		this.m_ownsStream = true;
	}

	/// <summary>
	/// TrimTrailingZeros must read the whole input before the input is disposed; Load then works
	/// only on the copy.
	/// </summary>
	private PdfDocumentFile(Stream stream, bool autoClosable)
	{
		this.m_buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream stream2 = this.TrimTrailingZeros(stream);
		if (autoClosable)
		{
			stream.Dispose();
		}
		Load(stream2);
	}

	/// <summary>
	/// The caller's stream is copied and left open; only the internal copy is owned.
	/// </summary>
	public PdfDocumentFile(Stream stream)
	{
		this.m_buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		Stream stream2 = this.TrimTrailingZeros(stream);
		Load(stream2);
		this.m_ownsStream = true;
	}

	public PdfDocumentFile(Stream stream, string password)
	{
		this.m_buffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		// The password is stored before Load because ReadEncryption reads it during loading.
		if (password == null)
		{
			throw new ArgumentNullException("password");
		}
		this.m_password = password;
		Stream stream2 = this.TrimTrailingZeros(stream);
		Load(stream2);
	}

	protected override void FinalizeDocument()
	{
		// The finalizer path passes false, so page render objects are left alone and only the
		// owned stream and cached references are released.
		ReleaseResources(false);
	}

	private static Stream OpenFile(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException("filename");
		}
		// A missing file throws ArgumentException with the file name as both message and parameter
		// name.
		if (!File.Exists(filename))
		{
			throw new ArgumentException(filename, filename);
		}
		FileInfo fileInfo = new FileInfo(filename);
		// Read-only files are opened with OpenRead; others are first opened with FileShare.Read,
		// and an IOException falls back to OpenRead.
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (flag)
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

	private static Stream OpenData(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		return new MemoryStream(data);
	}

	/// <summary>
	/// Saves underlying document to underlying file.
	/// </summary>
	public void WriteToFile()
	{
		// Saves the whole document into the scratch buffer first; m_stream must then be writable
		// or a PdfException is thrown.
		this.Save(this.m_buffer);
		if (!this.m_stream.CanWrite)
		{
			throw new PdfException("The encrypted document must not be saved partial");
		}
		PdfStreamWriter stream2 = new PdfStreamWriter(this.m_stream);
		try
		{
			// With incremental update the writer is positioned at the value the writer itself
			// reports and only the update section is appended; otherwise it is positioned at 0 and
			// the whole document is saved over m_stream.
			if (FileStructure.IncrementalUpdate)
			{
				stream2.xwa(stream2.__n4b227777d4dd1fc61c6f884f());
				this.WriteDocument(stream2);
			}
			else
			{
				stream2.xwa(0L);
				this.Save(this.m_stream);
			}
			// When the document came from a path, the entire content of m_stream is copied into
			// that file; the length is cast to int.
			if (!string.IsNullOrEmpty(this.m_fileName))
			{
				Stream stream = new FileStream(this.m_fileName, FileMode.Open, FileAccess.Write);
				try
				{
					int num = (int)this.m_stream.Length;
					this.m_stream.Position = 0L;
					byte[] array = new byte[num];
					this.m_stream.Read(array, 0, num);
					stream.Write(array, 0, num);
					stream.Flush();
				}
				finally
				{
					if (stream != null)
					{
						((IDisposable)stream).Dispose();
					}
				}
			}
		}
		finally
		{
			if (stream2 != null)
			{
				((IDisposable)stream2).Dispose();
			}
		}
	}

	/// <summary>
	/// Creates new <see cref="PdfFormWidget"/> for the document if it is not exist.
	/// </summary>
	public void CreateFormWidget()
	{
		// Does nothing if a form is already cached, so repeated calls never add a second AcroForm.
		if (this.m_form == null)
		{
			this.m_form = new PdfFormWidget(base.CrossTable);
			base.Catalog.dsp("AcroForm", new FontResource(this.m_form));
			base.Catalog.kkv(this.m_form);
		}
	}

	internal override bool VerifySignature(string signName)
	{
		// Both entry points share one routine and differ only in the update flag passed to
		// PdfSignatureVerifier.wnk.
		return this.VerifySignatureCore(signName, false);
	}

	internal bool VerifyNamedSignature(string signName)
	{
		return this.VerifySignatureCore(signName, true);
	}

	internal bool VerifySignatureCore(string signName, bool update)
	{
		// Null and empty names both raise ArgumentException; a missing or empty form raises
		// ApplicationException before any search.
		if (signName == null)
		{
			throw new ArgumentException("Input value is empty");
		}
		if (signName == "")
		{
			throw new ArgumentException("Input value is empty");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget.Count == 0)
		{
			throw new ApplicationException("Form does not exist");
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = this.FindSignatureField(pdfFormWidget, signName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format("There is no signature with the specified name {0}", signName));
		}
		PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
		bool result;
		try
		{
			PdfDictionary pdfDictionary2;
			// The V entry may be a reference, resolved through qrk, or a direct dictionary; with
			// no signature dictionary the result is false rather than an exception.
			if (pdfDictionary.dsh("V") is FontResource)
			{
				pdfDictionary2 = (pdfDictionary.dsh("V") as FontResource).qrk() as PdfDictionary;
			}
			else
			{
				pdfDictionary2 = pdfDictionary.dsh("V") as PdfDictionary;
			}
			if (pdfDictionary2 == null)
			{
				return false;
			}
			// The byte range is read from ByteRange, or from B when ByteRange is absent.
			PdfArray pdfArray = pdfDictionary2.dsh("ByteRange") as PdfArray;
			if (pdfArray == null)
			{
				pdfArray = pdfDictionary2.dsh("B") as PdfArray;
			}
			byte[] array = this.ReadByteRange(pdfArray);
			PdfSignatureFieldWidget widget = this.FindSignatureWidget(pdfFormWidget, signName);
			PdfDictionary pdfDictionary3 = widget != null ? widget.Dictionary : null;
			// When FindSignatureWidget returns a field that has FT and a T different from the
			// requested name, that field's byte range is verified instead of the named field's
			// range.
			if (pdfDictionary3 != null && pdfDictionary3.dsh("FT") != null && (pdfDictionary3.dsh("T") as PdfString).Value() != signName)
			{
				PdfArray pdfArray2 = pdfDictionary3.dsh("ByteRange") as PdfArray;
				if (pdfArray2 == null)
				{
					pdfArray2 = pdfDictionary3.dsh("B") as PdfArray;
				}
				byte[] array2 = this.ReadByteRange(pdfArray2);
				result = PdfSignatureVerifier.wnk(pdfDictionary2, update).__nef2d127de37b942baad06145(array2);
			}
			else
			{
				result = PdfSignatureVerifier.wnk(pdfDictionary2, update).__nef2d127de37b942baad06145(array);
			}
		}
		catch (Exception)
		{
			// Every failure inside the try, including an invalid byte range, is reported as a
			// missing signature, so callers cannot tell the two apart.
			throw new ArgumentException(string.Format("There is no signature with the specified name {0}", signName));
		}
		return result;
	}

	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signName)
	{
		// Returns the first signature field whose Signature.SignatureName or whose T entry (when
		// FT is present) equals the name, or null when none does.
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			if (pdfSignatureFieldWidget.Signature != null && pdfSignatureFieldWidget.Signature.SignatureName == signName)
			{
				return pdfSignatureFieldWidget;
			}
			if (pdfDictionary != null && pdfDictionary.dsh("FT") != null && (pdfDictionary.dsh("T") as PdfString).Value() == signName)
			{
				return pdfSignatureFieldWidget;
			}
		}
		return null;
	}

	internal bool ContainsSignatures()
	{
		// Throws when the form is missing or empty, even if the catalog's Perms dictionary would
		// answer the question.
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget.Count == 0)
		{
			throw new ApplicationException("Form does not exist");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!pdfDictionary.dss("FT"))
			{
				continue;
			}
			// The FT entry is resolved as an array whose elements are cast to dictionaries; a
			// DocMDP entry whose string value is DocMDP means the document is certified.
			PdfArray pdfArray = PdfCrossTable.kjn(pdfDictionary.dsh("FT")) as PdfArray;
			foreach (PdfDictionary pdfDictionary2 in pdfArray)
			{
				if (pdfDictionary2.dss("DocMDP") && (PdfCrossTable.kjn(pdfDictionary2.dsh("DocMDP")) as PdfString).Value() == "DocMDP")
				{
					return true;
				}
			}
		}
		// Without such a field, the answer is whether the catalog's Perms dictionary has a DocMDP
		// entry.
		PdfDictionary pdfDictionary3 = PdfCrossTable.kjn(Catalog.dsh("Perms")) as PdfDictionary;
		if (pdfDictionary3 == null)
		{
			return false;
		}
		if (pdfDictionary3.dss("DocMDP"))
		{
			return true;
		}
		return false;
	}

	internal void RemoveSignatureField()
	{
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget.Count == 0)
		{
			throw new ApplicationException("Form does not exist");
		}
		// Applies the same DocMDP test as ContainsSignatures and removes each matching signature
		// field from the form.
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			if (!pdfDictionary.dss("FT"))
			{
				continue;
			}
			PdfArray pdfArray = PdfCrossTable.kjn(pdfDictionary.dsh("FT")) as PdfArray;
			foreach (PdfDictionary pdfDictionary2 in pdfArray)
			{
				if (pdfDictionary2.dss("DocMDP") && (PdfCrossTable.kjn(pdfDictionary2.dsh("DocMDP")) as PdfString).Value() == "DocMDP")
				{
					pdfFormWidget.FieldsWidget.Remove(pdfSignatureFieldWidget);
				}
			}
		}
		// The DocMDP entry is also deleted from Perms, so ContainsSignatures no longer sees it
		// there.
		PdfDictionary pdfDictionary3 = PdfCrossTable.kjn(Catalog.dsh("Perms")) as PdfDictionary;
		if (pdfDictionary3 != null && pdfDictionary3.dss("DocMDP"))
		{
			pdfDictionary3.dst("DocMDP");
		}
	}

	private PdfSignatureFieldWidget FindSignatureWidget(PdfFormWidget form, string signName)
	{
		PdfSignatureFieldWidget pdfSignatureFieldWidget = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			pdfSignatureFieldWidget = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			// A field matches by T (when FT is present) or by Signature.SignatureName.
			bool matches = pdfDictionary != null && pdfDictionary.dsh("FT") != null && (pdfDictionary.dsh("T") as PdfString).Value() == signName;
			if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != signName))
			{
				continue;
			}
			// For the first match, the field after it is returned, cast to a signature field (null
			// if it is another type); a match in the last position returns itself.
			if (i != form.FieldsWidget.Count - 1)
			{
				return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
			}
			return pdfSignatureFieldWidget;
		}
		// With no match, the variable holds the cast of the last field, so the last field is
		// returned when it is a signature field and null otherwise.
		return pdfSignatureFieldWidget;
	}

	internal byte[] GetSignatureBytes(string signName)
	{
		if (signName == null)
		{
			throw new ArgumentException("Input value is empty");
		}
		if (signName == "")
		{
			throw new ArgumentException("Input value is empty");
		}
		// Unlike the other helpers this uses as, so a form of another type is reported as a
		// missing form.
		PdfFormWidget pdfFormWidget = this.Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget.Count == 0)
		{
			throw new ApplicationException("Form does not exist");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			bool matches = pdfDictionary != null && pdfDictionary.dsh("FT") != null && (pdfDictionary.dsh("T") as PdfString).Value() == signName;
			if (!matches && (pdfSignatureFieldWidget.Signature == null || pdfSignatureFieldWidget.Signature.SignatureName != signName))
			{
				continue;
			}
			// Failures for one matching field are swallowed and the scan continues, so the method
			// ends with null rather than throwing.
			try
			{
				PdfDictionary pdfDictionary2;
				if (pdfDictionary.dsh("V") is FontResource)
				{
					pdfDictionary2 = (pdfDictionary.dsh("V") as FontResource).qrk() as PdfDictionary;
				}
				else
				{
					pdfDictionary2 = pdfDictionary.dsh("V") as PdfDictionary;
				}
				IPdfObject pdfCrossTableItem = pdfDictionary2.dsh("Contents");
				// A PdfNull Contents entry means an unsigned field and yields null.
				if (pdfCrossTableItem is PdfNull)
				{
					return null;
				}
				return PdfSignatureVerifier.wnk(pdfDictionary2).__n19581e27de7ced00ff1ce50b();
			}
			catch
			{
			}
		}
		return null;
	}

	internal byte[] GetSignatureData(string signName)
	{
		if (signName == null)
		{
			throw new ArgumentException("Input value is empty");
		}
		if (signName == "")
		{
			throw new ArgumentException("Input value is empty");
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)this.Form;
		if (pdfFormWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget == null)
		{
			throw new ApplicationException("Form does not exist");
		}
		if (pdfFormWidget.FieldsWidget.Count == 0)
		{
			throw new ApplicationException("Form does not exist");
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary pdfDictionary = pdfSignatureFieldWidget.Dictionary;
			// Matches by the T entry only, not by Signature.SignatureName.
			if (pdfDictionary == null || pdfDictionary.dsh("FT") == null || (pdfDictionary.dsh("T") as PdfString).Value() != signName)
			{
				continue;
			}
			byte[] result;
			try
			{
				PdfDictionary pdfDictionary2;
				if (pdfDictionary.dsh("V") is FontResource)
				{
					pdfDictionary2 = (pdfDictionary.dsh("V") as FontResource).qrk() as PdfDictionary;
				}
				else
				{
					pdfDictionary2 = pdfDictionary.dsh("V") as PdfDictionary;
				}
				// Returns the raw bytes of the Contents string; any failure is rethrown as a
				// missing-signature ArgumentException.
				result = (pdfDictionary2.dsh("Contents") as PdfString).RawBytes();
			}
			catch
			{
				throw new ArgumentException(string.Format("There is no signature with the specified name {0}", signName));
			}
			return result;
		}
		return null;
	}

	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = this.m_stream.Length;
		long total = 0L;
		// The array is read as start and length pairs; an odd trailing element is ignored. Each
		// pair and the running total are checked against the stream length before the buffer is
		// allocated.
		for (int i = 0; i < byteRange.ikz() / 2; i++)
		{
			int start = (byteRange.iky(2 * i) as PdfNumber).mnq();
			int length = (byteRange.iky(2 * i + 1) as PdfNumber).mnq();
			if (start < 0 || length < 0 || (long)start + length > streamLength)
			{
				throw new PdfException("Invalid byte range");
			}
			total += length;
			if (total > streamLength)
			{
				throw new PdfException("Invalid byte range");
			}
		}
		// Example: [0 100 300 50] on a 400-byte stream passes the checks with total 150, so the
		// buffer holds 150 bytes.
		byte[] result = new byte[total];
		int num = 0;
		// In that example the first pair fills offsets 0 to 99, num becomes 100, and the second
		// pair is read from position 300 into offset 100.
		for (int j = 0; j < byteRange.ikz() / 2; j++)
		{
			this.ReadAt(result, (byteRange.iky(2 * j) as PdfNumber).mnq(), num, (byteRange.iky(2 * j + 1) as PdfNumber).mnq());
			num = (byteRange.iky(2 * j + 1) as PdfNumber).mnq();
		}
		return result;
	}

	private int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		// The stream position is restored afterwards, so callers that rely on m_stream's position
		// are unaffected.
		long current = this.m_stream.Position;
		this.m_stream.Seek(position, SeekOrigin.Begin);
		int result = this.m_stream.Read(buffer, offset, count);
		this.m_stream.Seek(current, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Creates the <see cref="T:LanvoDex.Attachments.PdfAttachmentCollection"/> with file attachments.
	/// </summary>
	/// <returns>The <see cref="T:LanvoDex.Attachments.PdfAttachmentCollection"/> with file attachments.</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection and registers the new one with the catalog through klf
		// and kky().xtr.
		this.m_attachments = new PdfAttachmentCollection();
		base.Catalog.klf();
		base.Catalog.kky().xtr(this.m_attachments);
		return this.m_attachments;
	}

	/// <summary>
	/// Creates the collection of bookmarks in the document.
	/// </summary>
	/// <returns>The collection of bookmarks in the document.</returns>
	public PdfBookmarkCollection CreateBookmarks()
	{
		// Overwrites any existing Outlines entry in the catalog with a reference to an empty
		// collection.
		this.m_bookmarks = new PdfBookmarkCollection();
		base.Catalog.dsp("Outlines", new FontResource(this.m_bookmarks));
		return this.m_bookmarks;
	}

	/// <summary>
	/// Saves underlying document to specified stream.
	/// </summary>
	/// <param name="stream">Output <see cref="T:System.IO.Stream"/>.</param>
	public override void Save(Stream stream)
	{
		PdfCrossTable crossTable = null;
		PdfStreamWriter stream2 = new PdfStreamWriter(stream);
		try
		{
			// The incremental path needs all of the following: security enabled exactly when the
			// file was loaded encrypted, no encryptor for which drg() is true, incremental update
			// on, and a detected version equal to FileStructure.Version.
			this.xzi();
			if (Security.Enabled == this.m_encrypted && (!this.m_encrypted || !Security.Encryptor.drg()) && FileStructure.IncrementalUpdate && this.DetectVersion(false) == FileStructure.Version)
			{
				this.CopyOriginalBytes(stream2);
				this.WriteDocument(stream2);
				return;
			}
			// Otherwise a fresh cross table built from the current one's kjl and kjs is swapped in
			// for the write, and the finally block restores the original, so the document stays
			// usable even if writing throws.
			crossTable = base.CrossTable;
			this.xyw(new PdfCrossTable(crossTable.kjl(), crossTable.kjs()));
			CrossTable.kjn(this);
			try
			{
				this.WriteDocument(stream2);
			}
			finally
			{
				this.xyw(crossTable);
			}
		}
		finally
		{
			if (stream2 != null)
			{
				((IDisposable)stream2).Dispose();
			}
		}
	}

	internal override void AddFields(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfField> A_2)
	{
		// The form is created only when there are fields to add, so an empty list changes nothing.
		if (A_2.Count > 0)
		{
			if (base.Form == null)
			{
				this.CreateFormWidget();
			}
		}
		for (int i = 0; i < A_2.Count; i++)
		{
			base.Form.Fields.adc(A_2[i], A_1);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase A_0, PdfPageBase A_1, List<PdfArray> cloneContent)
	{
		PdfPageBase page = base.Pages.Add(A_0, A_1, cloneContent);
		return page;
	}

	public override PdfDocumentInformation GetDocumentInformation()
	{
		// Resolved once from the trailer's Root; if Root does not resolve to a dictionary, the
		// base class's information is used. ReadDocumentInformation may already have filled this
		// during Load.
		if (m_information == null)
		{
			PdfDictionary trailer = CrossTable.kjp();
			PdfDictionary pdfDictionary = PdfCrossTable.kjn(trailer.dsh("Root")) as PdfDictionary;
			if (pdfDictionary == null)
			{
				m_information = base.DocumentInformation;
			}
			else
			{
				m_information = new PdfDocumentInformation(pdfDictionary, base.Catalog);
			}
		}
		return m_information;
	}

	internal override PdfForm GetForm()
	{
		// Guarantees a PdfFormWidget: if Form is missing or of another type, CreateFormWidget runs
		// first.
		if (this.Form as PdfFormWidget == null)
		{
			this.CreateFormWidget();
		}
		return this.Form;
	}

	public override void Dispose3()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	private void ReleaseResources(bool disposing)
	{
		if (this.m_disposed)
		{
			return;
		}
		this.m_disposed = true;
		// Page render objects are disposed only on the explicit Dispose3 path, not from the
		// finalizer.
		if (disposing && this.Pages.Count > 0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				PdfPageBase b = this.Pages[i];
				PdfPageRender renderPage = b.RenderPage;
				if (renderPage != null)
				{
					renderPage.Dispose();
				}
			}
		}
		// The stream is closed only when owned; the references below are cleared in every case, so
		// the document cannot be used after release.
		if (this.m_ownsStream)
		{
			if (this.m_stream != null)
			{
				this.m_stream.Close();
				this.m_stream.Dispose();
			}
		}
		this.m_stream = null;
		this.m_form = null;
		this.MPages = null;
		this.m_bookmarks = null;
	}

	public override void Close(bool disposing)
	{
		// Sections are cleared before the base close, and Dispose then runs the release logic.
		this.m_sections = null;
		base.Close(disposing);
		this.Dispose();
	}

	public override object Clone()
	{
		// MemberwiseClone is shallow: the clone shares m_stream, the cross table and the cached
		// collections, and m_ownsStream is copied, so releasing either copy closes the stream for
		// both.
		return base.MemberwiseClone();
	}

	internal void CreateDocumentStructure()
	{
		// Gets or creates the catalog's Nums dictionary and gives it a fresh Nums array, which the
		// loop below fills.
		PdfDictionary pdfDictionary = base.Catalog.dsh("Nums") as PdfDictionary;
		if (pdfDictionary == null)
		{
			pdfDictionary = new PdfDictionary();
			base.Catalog.dsg("Nums", pdfDictionary);
		}
		PdfArray pdfArray = new PdfArray();
		pdfDictionary.dsg("Nums", pdfArray);
		IPdfObject pdfCrossTableItem = base.Catalog.dsh("Nums");
		PdfDictionary pdfDictionary2 = this.CrossTable.kju(pdfCrossTableItem) as PdfDictionary;
		PdfArray pdfArray2 = pdfDictionary2.dsh("Nums") as PdfArray;
		int num = 0;
		// Each entry is a start index followed by the label's wrapped element; a null label is
		// replaced with a default PdfPageNumber.
		for (int i = 0; i < pdfArray2.ikz(); i++)
		{
			PdfPageNumber pdfPageNumber = m_pageNumbers[i];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			pdfArray.Add(new PdfNumber(num));
			FontResource pdfReferenceHolder = pdfArray2.iky(i) as FontResource;
			PdfDictionary pdfDictionary3 = this.CrossTable.kju(pdfReferenceHolder) as PdfDictionary;
			PdfArray pdfArray3 = pdfDictionary3.dsh("Nums") as PdfArray;
			// The start index is a running total of the Nums counts of the referenced
			// dictionaries: if the first has 3 entries, the second entry starts at 3.
			num += pdfArray3.ikz();
			pdfArray.Add(((IPdfWrapper)pdfPageNumber).__n6b86b273ff34fce19d6b804e());
		}
	}

	internal override bool IsEncrypted()
	{
		return this.m_encrypted;
	}

	private void Load(Stream stream)
	{
		// The input must be readable and seekable, because the lexer and byte-range reads seek
		// freely.
		if (!stream.CanRead)
		{
			throw new ArgumentException("'stream' can't be read.", "stream");
		}
		if (!stream.CanSeek)
		{
			throw new ArgumentException("'stream' can't be read.", "stream");
		}
		this.m_stream = stream;
		PdfTrailer trailer = new PdfTrailer();
		this.xyw(trailer);
		this.m_sections = new PdfSectionCollection(this);
		PdfCrossTable crossTable = new PdfCrossTable(stream, this);
		// When kjk().hcz is false, the cross-reference entries are read by PdfCrossReferenceReader
		// and handed to hdi before the table is installed.
		if (!crossTable.kjk().hcz)
		{
			PdfCrossReferenceReader reader = new PdfCrossReferenceReader(stream, crossTable.kjk());
			Dictionary<long, PdfXrefEntry> entries = reader.heh();
			crossTable.kjk().hdi(entries, crossTable);
		}
		this.xyw(crossTable);
		// Encryption is read before the catalog so that the encryptor is registered with the cross
		// table before any other object is read.
		this.m_encrypted = this.ReadEncryption();
		this.xyw(this.ReadCatalog());
		this.ReadDocumentInformation();
		this.ReadVersion();
		this.ReadTaggedFlag();
		// A PdfBoolean true in this catalog entry triggers ProcessLoadedDocument.
		if (Catalog.dss(""))
		{
			IPdfObject flag = Catalog.dsh("");
			if (flag is PdfBoolean && (flag as PdfBoolean).ryr())
			{
				this.ProcessLoadedDocument();
			}
		}
	}

	private void ProcessLoadedDocument()
	{
	}

	private void ReadTaggedFlag()
	{
		// A boolean Custom entry in the Info dictionary sets FileStructure.TaggedPdf; without that
		// entry the setting is left unchanged.
		PdfDictionary pdfDictionary = CrossTable.kjh().dsh("Info") as PdfDictionary;
		if (pdfDictionary != null && pdfDictionary.dss("Custom"))
		{
			PdfBoolean pdfBoolean = pdfDictionary.dsh("Custom") as PdfBoolean;
			FileStructure.TaggedPdf = pdfBoolean.ryr();
		}
	}

	private void ReadVersion()
	{
		// Called with true, so a 1.2 file also turns incremental update off during loading.
		FileStructure.Version = this.DetectVersion(true);
	}

	private PdfVersion DetectVersion(bool updateCheck)
	{
		// Version1_5 is the default when the header does not match or its version token is missing
		// or unrecognised.
		PdfVersion version = PdfVersion.Version1_5;
		PdfLexer lexer = new PdfLexer(m_stream);
		lexer.wpa(0L);
		string header = lexer.wpc();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.dss(""))
		{
			IPdfObject item = Catalog.dsh("");
			if (item is FontResource)
			{
				item = (item as FontResource).qrk();
			}
			catalogVersion = string.Concat("", (item as PdfName).kij());
		}
		if (!header.StartsWith(""))
		{
			return version;
		}
		header = lexer.wpc();
		if (header == null)
		{
			return version;
		}
		// The greater of the header token and the catalog version, by string.Compare, is used:
		// with a header token Version1_4 and a catalog version Version1_6 the result is
		// Version1_6.
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
		{
			header = catalogVersion;
		}
		switch (header)
		{
			case "Version1_0":
				version = PdfVersion.Version1_0;
				break;
			case "Version1_1":
				version = PdfVersion.Version1_1;
				break;
			case "Version1_2":
				version = PdfVersion.Version1_2;
				// Only Version1_2 disables incremental update, so such files are always rewritten
				// in full by Save and WriteToFile.
				if (updateCheck)
				{
					FileStructure.IncrementalUpdate = false;
				}
				break;
			case "Version1_3":
				version = PdfVersion.Version1_3;
				break;
			case "Version1_4":
				version = PdfVersion.Version1_4;
				break;
			case "Version1_5":
				version = PdfVersion.Version1_5;
				break;
			case "Version1_6":
				version = PdfVersion.Version1_6;
				break;
			case "Version1_7":
				version = PdfVersion.Version1_7;
				break;
		}
		return version;
	}

	private PdfCatalogDictionary ReadCatalog()
	{
		PdfCatalogDictionary catalog = new PdfCatalogDictionary(this, CrossTable.kjh());
		// The catalog wrapper is linked to the underlying dictionary through PdfObjects.wph before
		// its flags are checked.
		PdfObjects.wph(CrossTable.kjh(), catalog);
		if (catalog != null)
		{
			this.CheckModificationFlags(catalog);
		}
		return catalog;
	}

	private void CheckModificationFlags(PdfDictionary catalog)
	{
		// Two catalog entries are checked in turn, each either a reference resolved through qrk or
		// a direct dictionary; either key being present sets the dirty flag.
		if (catalog.dss(""))
		{
			if (catalog.dsh("") is FontResource)
			{
				PdfDictionary entry = (catalog.dsh("") as FontResource).qrk() as PdfDictionary;
				if (entry != null && entry.dss(""))
				{
					WriteDirtyFlag(true);
				}
				else if (entry != null && entry.dss(""))
				{
					WriteDirtyFlag(true);
				}
			}
			else if (catalog.dsh("") is PdfDictionary)
			{
				PdfDictionary entry = catalog.dsh("") as PdfDictionary;
				if (entry.dss(""))
				{
					WriteDirtyFlag(true);
				}
				else if (entry.dss(""))
				{
					WriteDirtyFlag(true);
				}
			}
		}
		// The second entry is examined only if the first did not already set the flag.
		if (ReadDirtyFlag() || !catalog.dss(""))
		{
			return;
		}
		if (catalog.dsh("") is FontResource)
		{
			PdfDictionary entry = (catalog.dsh("") as FontResource).qrk() as PdfDictionary;
			if (entry != null && entry.dss(""))
			{
				WriteDirtyFlag(true);
			}
			else if (entry != null && entry.dss(""))
			{
				WriteDirtyFlag(true);
			}
		}
		else if (catalog.dsh("") is PdfDictionary)
		{
			PdfDictionary entry = catalog.dsh("") as PdfDictionary;
			if (entry.dss(""))
			{
				WriteDirtyFlag(true);
			}
			else if (entry.dss(""))
			{
				WriteDirtyFlag(true);
			}
		}
	}

	private void ReadDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfObject infoItem = CrossTable.kjp().dsh("");
		if (infoItem != null)
		{
			// A referenced Info dictionary is resolved directly; a direct one is wrapped in a
			// reference and registered through kjo().wpi.
			if (infoItem is FontResource)
			{
				info = PdfCrossTable.kjn(infoItem) as PdfDictionary;
			}
			else
			{
				FontResource reference = new FontResource(infoItem);
				info = PdfCrossTable.kjn(reference) as PdfDictionary;
				CrossTable.kjo().wpi(info);
			}
		}
		// For encrypted files with XMP metadata, each present Info entry whose XMP value is
		// non-empty and different is overwritten with the XMP value, so XMP wins.
		if (info != null && m_encrypted && Catalog.kle() != null)
		{
			XmpMetadata metadata = Catalog.kle();
			if (info.dss("") && metadata.PDFSchema != null && metadata.PDFSchema.aced() != string.Empty && metadata.PDFSchema.aced() != (info.dsh("") as PdfString).Value())
			{
				info.dsg("", new PdfString(metadata.PDFSchema.aced()));
			}
			if (info.dss("") && metadata.DublinCoreSchema.xvk().aakt() != null && metadata.DublinCoreSchema.xvk().aakt()[0] != string.Empty && metadata.DublinCoreSchema.xvk().aakt()[0] != (info.dsh("") as PdfString).Value())
			{
				info.dsg("", new PdfString(metadata.DublinCoreSchema.xvk().aakt()[0]));
			}
			if (info.dss("") && metadata.DublinCoreSchema != null && metadata.DublinCoreSchema.xvs().qqt() != string.Empty && metadata.DublinCoreSchema.xvs().qqt() != (info.dsh("") as PdfString).Value())
			{
				info.dsg("", new PdfString(metadata.DublinCoreSchema.xvs().qqt()));
			}
			if (info.dss("") && metadata.BasicSchema != null && metadata.BasicSchema.tjf() != string.Empty && metadata.BasicSchema.tjf() != (info.dsh("") as PdfString).Value())
			{
				info.dsg("", new PdfString(metadata.BasicSchema.tjf()));
			}
			if (info.dss("") && metadata.BasicSchema != null && metadata.BasicSchema.tjg().ToString() != string.Empty && metadata.BasicSchema.tjg().ToString() != (info.dsh("") as PdfString).Value())
			{
				info.dsg("", new PdfString(metadata.BasicSchema.tjg().ToString("")));
			}
			if (info.dss("") && metadata.BasicSchema != null && metadata.BasicSchema.tji().ToString() != string.Empty && metadata.BasicSchema.tji().ToString() != (info.dsh("") as PdfString).Value())
			{
				info.dsg("", new PdfString(metadata.BasicSchema.tji().ToString("")));
			}
		}
		if (info != null)
		{
			// The information object is linked to the Info dictionary only when one was found;
			// otherwise m_information stays as it was.
			m_information = new PdfDocumentInformation(info, Catalog);
			PdfObjects.wph(info, ((IPdfWrapper)m_information).__n6b86b273ff34fce19d6b804e());
		}
	}

	private bool ReadEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.kjp();
		PdfDictionary encryptDictionary = CrossTable.kjs();
		// With no encryption dictionary the file is treated as unencrypted and nothing else is
		// read.
		if (encryptDictionary == null)
		{
			return encrypted;
		}
		if (m_password == null)
		{
			m_password = string.Empty;
		}
		// A trailer ID is required; its first element is passed with the password to dqo, and a
		// rejected password throws PdfDocumentException.
		IPdfObject idItem = trailer.dsh("");
		if (idItem == null)
		{
			throw new PdfDocumentException("");
		}
		PdfArray ids = idItem as PdfArray;
		PdfString firstId = ids.iky(0) as PdfString;
		encrypted = true;
		IEncryptor encryptor = new IEncryptor();
		if (encryptDictionary.dss(""))
		{
			encryptor.dri((encryptDictionary.dsh("") as PdfBoolean).ryr());
		}
		encryptor.dri(encryptDictionary);
		if (!encryptor.dqo(m_password, firstId))
		{
			throw new PdfDocumentException("");
		}
		// The accepted encryptor is installed both as the document security and on the cross
		// table, so later object reads go through it.
		encryptDictionary.dsn(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		this.xyw(security);
		CrossTable.kjg(encryptor);
		return encrypted;
	}

	private PdfDictionary FindFormDictionary()
	{
		PdfCatalogDictionary pdfDictionary = Catalog;
		// The result is the dictionary that the catalog's Pages entry resolves to, or null when it
		// does not resolve.
		PdfDictionary pdfDictionary2 = PdfCrossTable.kjn(pdfDictionary.dsh("Pages")) as PdfDictionary;
		PdfArray pdfArray = new PdfArray();
		if (pdfDictionary2 != null && pdfDictionary2.dss("Kids"))
		{
			pdfArray = pdfDictionary2.dsh("Kids") as PdfArray;
		}
		if (pdfDictionary.dss("Pages") && pdfArray.ikz() == 0)
		{
			pdfDictionary2 = PdfCrossTable.kjn(pdfDictionary.dsh("Pages")) as PdfDictionary;
		}
		return pdfDictionary2;
	}

	private PdfDictionary GetCatalogEntryDictionary()
	{
		PdfCatalogDictionary pdfDictionary = Catalog;
		PdfDictionary pdfDictionary2 = PdfCrossTable.kjn(pdfDictionary.dsh("Pages")) as PdfDictionary;
		return pdfDictionary2;
	}

	private void WriteDocument(PdfStreamWriter writer)
	{
		// Page labels are rebuilt only when SetPageNumber was called, then the cross table writes
		// its objects and a new PdfUpdateSection over the same writer is installed.
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (this.m_pageNumbersChanged)
		{
			this.CreateDocumentStructure();
		}
		CrossTable.kjq(writer);
		PdfUpdateSection pdfWriter = new PdfUpdateSection(writer);
		this.xyw(pdfWriter);
	}

	private void CopyOriginalBytes(PdfStreamWriter writer)
	{
		// The whole loaded file is copied unchanged before the update section is appended; the
		// length is cast to int for the read.
		long length = this.m_stream.Length;
		byte[] array = new byte[length];
		this.m_stream.Position = 0L;
		this.m_stream.Read(array, 0, (int)length);
		writer.xvz(array);
	}

	private Stream TrimTrailingZeros(Stream stream)
	{
		// Reads the whole input from position 0, so the source must support Length and Position.
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int num = array.Length - 1;
		// Scans backwards past zero bytes: a 10-byte input ending in three zeros keeps 7 bytes,
		// and an all-zero input leaves an empty stream.
		for (int i = array.Length - 1; i >= 0; i--)
		{
			if (array[i] != 0)
			{
				break;
			}
			num--;
		}
		byte[] buffer = new byte[num + 1];
		Array.Copy(array, buffer, num + 1);
		// The returned MemoryStream is positioned at its end after the write; later readers seek
		// before reading.
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(buffer, 0, buffer.Length);
		array = null;
		buffer = null;
		return memoryStream;
	}
}
