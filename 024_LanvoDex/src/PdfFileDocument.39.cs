/*
 * Opens an existing PDF from a path, a byte array or a stream, copies it into an in-memory stream
 * with trailing zero bytes removed, and builds the trailer, cross-reference table, encryption
 * state, catalog, document information and version from that copy in LoadDocument. The form,
 * bookmarks, attachments, document information and conformance level are built on first property
 * read and then cached in fields. The signature methods find signature fields in the form and pass
 * the signed byte ranges of the loaded copy to SignatureVerifier. Save either appends changes
 * after the original bytes or rewrites the whole document through a fresh cross table. Dispose
 * releases page renderers and, when owned, the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Actions;
using LanvoDex.Xmp;
using LanvoDex.Attachments;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Password used while loading. ReadEncryption turns null into an empty string before checking
	/// it, so it must be set before LoadDocument runs.
	/// </summary>
	private string m_openPassword;
	/// <summary>
	/// The trimmed in-memory copy kept by LoadDocument. Signature byte ranges, header version reads
	/// and incremental saves all read from it, not from the caller's stream.
	/// </summary>
	private Stream m_stream;
	/// <summary>
	/// Result of ReadEncryption. Save and SaveToFile compare it with Security.Enabled, so an
	/// incremental save needs the encryption state to be unchanged since loading.
	/// </summary>
	private bool m_isEncrypted;
	private PdfFormWidget m_form;
	/// <summary>
	/// Makes LoadFormFields run at most once, even when it finds no fields and m_form stays null.
	/// </summary>
	private bool m_formFieldsLoaded;
	private PdfBookmarkCollection m_bookmarks;
	/// <summary>
	/// When true, ReleaseResources closes m_stream. The path, byte and single-stream constructors
	/// set it after loading.
	/// </summary>
	private bool m_closeStream;
	private bool m_isDisposed;
	private PdfDocumentInformation m_documentInformation;
	/// <summary>
	/// Target of the non-incremental branch of SaveToFile. Every constructor creates it before
	/// validating its arguments.
	/// </summary>
	private MemoryStream m_saveBuffer;
	private PdfColorSpace m_colorSpace;
	private PdfAttachmentCollection m_attachments;
	private string m_password;
	private PdfPageNumber m_pageNumber;
	private PdfPageNumberCollection m_pageNumbers;
	/// <summary>
	/// Set by the PageNumber setter and checked by WriteDocument to decide whether WritePageLabels
	/// runs during a save.
	/// </summary>
	private bool m_pageLabelsChanged;
	/// <summary>
	/// Set by CheckModifications while the catalog is being created, and also settable from outside
	/// through IsModified.
	/// </summary>
	private bool m_isModified;
	private string m_fileName;
	private PdfConformanceLevel m_conformanceLevel;
	private bool m_isIncrementalSaved;
	private bool m_isReadOnly;
	/// <summary>
	/// Created on first read of GetCache and reused afterwards.
	/// </summary>
	private PdfDocumentCache m_cache;

	internal bool IsModified
	{
		get
		{
			return m_isModified;
		}
		set
		{
			m_isModified = value;
		}
	}

	#region PdfDocument implementation

	/// <summary>
	/// Assignment does not replace a single value. Each set appends to m_pageNumbers, which
	/// WritePageLabels indexes by page position, and marks the labels to be rewritten on the next
	/// save.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get { return m_pageNumber; }
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_pageLabelsChanged = true;
			m_pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Set by the password constructors only after loading has finished. Loading itself uses
	/// m_openPassword.
	/// </summary>
	internal string Password
	{
		get
		{
			return m_password;
		}
		set
		{
			m_password = value;
		}
	}

	/// <summary>
	/// Built on first read. When GetAttachmentDictionary finds no dictionary, CreateAttachments
	/// stores a new empty collection. Otherwise the collection wraps the existing dictionary and is
	/// passed to Catalog.ᜀ. Later reads return the cached instance.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (m_attachments == null)
			{
				PdfDictionary dict = GetAttachmentDictionary();
				if (dict == null)
				{
					this.CreateAttachments();
				}
				else
				{
					m_attachments = new PdfAttachmentCollection(dict, CrossTable);
					if (m_attachments != null)
					{
						Catalog.ᜀ(m_attachments);
					}
				}
			}
			return m_attachments;
		}
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept. Any other value is stored as RGB by the setter and
	/// reported as RGB by the getter, so a read never yields a different colour space.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
			{
				return m_colorSpace;
			}
			else
			{
				return PdfColorSpace.RGB;
			}
		}
		set
		{
			if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
			{
				m_colorSpace = value;
			}
			else
			{
				m_colorSpace = PdfColorSpace.RGB;
			}
		}
	}

	/// <summary>
	/// Affects only the Form getter: when the catalog has no form dictionary, a read-only document
	/// gets an empty form registered in the catalog instead of a scan of page annotations.
	/// </summary>
	public bool IsReadOnly
	{
		get
		{
			return m_isReadOnly;
		}
		set
		{
			m_isReadOnly = value;
		}
	}

	/// <summary>
	/// Built on first read by one of three routes: wrap the dictionary found by GetFormDictionary,
	/// create and register an empty form when IsReadOnly is set, or fall back to LoadFormFields.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (m_form == null)
			{
				PdfDictionary formDict = GetFormDictionary();
				if (formDict != null)
				{
					m_form = new PdfFormWidget(formDict, CrossTable);
					if (m_form != null)
					{
						Catalog.ᜀ(m_form);
						// When PdfPageBase.qnl is false, qow is called on every PdfPageWidget page
						// of the document that owns the form's cross table, after the form has
						// been registered.
						if (PdfPageBase.qnl == false)
						{
							PdfFileDocument document = m_form.CrossTable.ᜍ() as PdfFileDocument;
							for (int i = 0; i < document.Pages.Count; i++)
							{
								if (document.Pages[i] is PdfPageWidget)
								{
									(document.Pages[i] as PdfPageWidget).qow();
								}
							}
						}
					}
				}
				else if (IsReadOnly)
				{
					m_form = new PdfFormWidget(CrossTable);
					Catalog.ᜁ(PdfNamedAction.b(0x3549), new PdfReferenceHolder(m_form));
					Catalog.ᜀ(m_form);
				}

				// Reached with m_form still null only when no dictionary was found and the
				// document is not read-only. The flag means later reads return null without
				// scanning the pages again.
				if (m_form == null && m_formFieldsLoaded == false)
				{
					m_formFieldsLoaded = true;
					LoadFormFields();
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// Uses a scratch PdfFormWidget only to run FieldsWidget.ᜀ on each terminal annotation of each
	/// widget page. The real form is created and registered on the first annotation that yields a
	/// field, so a document without such annotations leaves m_form null. Each matching annotation
	/// goes into TerminalFields and its field into FieldsWidget.
	/// </summary>
	private void LoadFormFields()
	{
		PdfFormWidget form = new PdfFormWidget(CrossTable);
		PdfField field = null;
		// When PdfPageBase.qnl is true no pages are scanned, and m_form stays null.
		if (PdfPageBase.qnl)
		{
			return;
		}
		for (int i = 0; i < Pages.Count; i++)
		{
			if (this.Pages[i] is PdfPageWidget)
			{
				PdfPageWidget page = this.Pages[i] as PdfPageWidget;
				foreach (PdfDictionary annotation in page.TerminalAnnotation)
				{
					field = form.FieldsWidget.ᜀ(annotation);
					if (field == null)
					{
						continue;
					}
					if (m_form == null)
					{
						m_form = new PdfFormWidget(CrossTable);
						Catalog.ᜀ(m_form);
					}
					m_form.TerminalFields.Add(annotation);
					m_form.FieldsWidget.ᜀ(field);
				}
			}
		}
	}

	/// <summary>
	/// When the catalog has the entry and nothing is cached, the collection is built from the
	/// resolved dictionary and ᜈ is called on it. Otherwise CreateBookmarks supplies an empty
	/// collection on first read. Later reads return the cached collection in both cases.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (this.Catalog.ᜆ(PdfNamedAction.b(0x4E37)) && m_bookmarks == null)
			{
				PdfDictionary dict = spr᪳.ᜂ(Catalog.ᜈ(PdfNamedAction.b(0x4E37))) as PdfDictionary;
				m_bookmarks = new PdfBookmarkCollection(dict, CrossTable);
				m_bookmarks.ᜈ();
			}
			else
			{
				if (m_bookmarks == null)
				{
					m_bookmarks = CreateBookmarks();
				}
			}
			return m_bookmarks;
		}
	}

	internal PdfDocumentCache GetCache
	{
		get
		{
			if (m_cache == null)
			{
				m_cache = new PdfDocumentCache(this);
			}
			return m_cache;
		}
	}

	/// <summary>
	/// Get the Conformance Level of the document
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		// Any cached value other than None is returned at once, so a value from the setter or from
		// an earlier detection is never recomputed. None makes detection run again on every read.
		get
		{
			if (m_conformanceLevel != PdfConformanceLevel.None) { return m_conformanceLevel; }

			// First pass: walks the catalog's metadata entry as an array, skips non-dictionary
			// items, and stops at the first description that matches. The second test also needs a
			// GTS_PDFXConformance entry in the document information.
			sprế metadata = Catalog.ᜈ("Metadata") as sprế;
			if (metadata != null)
			{
				for (int i = 0; i < metadata.ᜉ(); i++)
				{
					PdfDictionary item = metadata.ᜂ(i) as PdfDictionary;
					if (item == null)
					{
						continue;
					}
					spr᳐ description = item.ᜈ("Description") as spr᳐;
					if (description.ᜅ() == PdfNamedAction.b("", 5))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (description.ᜅ() == PdfNamedAction.b("", 5) && DocumentInformation.Dictionary.ᜆ("GTS_PDFXConformance"))
					{
						FileNameValue xConformance = DocumentInformation.Dictionary.ᜈ("GTS_PDFXConformance") as FileNameValue;
						if (xConformance.ᜆ() == PdfNamedAction.b("", 5))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// The XMP pass runs when there is no metadata array or the first pass found PDF/A-1B.
			// It is skipped when the first pass found PDF/X-1a. It checks every child of every
			// xmpmeta child node, first through attributes and then through child elements when
			// the inner XML contains the marker text.
			if (metadata == null || m_conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.b("", 5);
				string conformanceName = PdfNamedAction.b("", 5);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					foreach (XmlNode description in node.ChildNodes)
					{
						XmlAttribute part = description.Attributes[partName];
						XmlAttribute conformance = description.Attributes[conformanceName];
						if (part != null && conformance != null
							&& part.Value == PdfNamedAction.b("", 5) && conformance.Value == PdfNamedAction.b("", 5))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (!description.InnerXml.Contains(PdfNamedAction.b("", 5)))
						{
							continue;
						}
						if (description[partName] != null && description[partName].InnerText == PdfNamedAction.b("", 5)
							&& description[conformanceName] != null && description[conformanceName].InnerText == PdfNamedAction.b("", 5))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (description[partName] != null && description[partName].InnerText == PdfNamedAction.b("", 5)
							&& description[conformanceName] != null && description[conformanceName].InnerText == PdfNamedAction.b("", 5))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_A1A;
							found = true;
							break;
						}
					}
					if (found)
					{
						break;
					}
				}
				// If the XMP pass finds nothing, the level returns to None, even when the first
				// pass had set PDF/A-1B.
				if (!found)
				{
					m_conformanceLevel = PdfConformanceLevel.None;
				}
			}
			return m_conformanceLevel;
		}
		set
		{
			m_conformanceLevel = value;
		}
	}
	#endregion

	#region Constructors
	/// <summary>
	/// OpenFile opens the path, and the chained constructor gets ownsStream true, so the file
	/// stream is disposed once TrimStream has copied it. m_closeStream then applies to the
	/// in-memory copy.
	/// </summary>
	public PdfFileDocument(string filename)
		: this(OpenFile(filename), true)
	{
		m_closeStream = true;
		m_fileName = filename;
	}

	/// <summary>
	/// Chains to the stream-and-password constructor, so a null password throws
	/// ArgumentNullException there.
	/// </summary>
	public PdfFileDocument(string filename, string password)
		: this(OpenFile(filename), password)
	{
		m_closeStream = true;
		Password = password;
		m_fileName = filename;
	}

	/// <summary>
	/// OpenBytes wraps the array in a MemoryStream, which the chained constructor disposes after
	/// copying.
	/// </summary>
	public PdfFileDocument(byte[] fileBytes)
		: this(OpenBytes(fileBytes), true)
	{
		m_closeStream = true;
	}

	public PdfFileDocument(byte[] fileBytes, string password)
		: this(OpenBytes(fileBytes), password)
	{
		Password = password;
		m_closeStream = true;
	}

	/// <summary>
	/// The order matters: TrimStream must copy the source before it can be disposed, and
	/// LoadDocument works only on the copy.
	/// </summary>
	internal PdfFileDocument(Stream reader, bool ownsStream)
	{
		m_saveBuffer = new MemoryStream();
		if (reader == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x514D));
		}
		else
		{
			Stream temp = TrimStream(reader);
			if (ownsStream)
			{
				reader.Dispose();
			}
			LoadDocument(temp);
		}
	}

	/// <summary>
	/// The password is stored before LoadDocument because ReadEncryption reads m_openPassword
	/// during loading.
	/// </summary>
	internal PdfFileDocument(Stream reader, string password, bool ownsStream)
	{
		m_saveBuffer = new MemoryStream();
		if (reader == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x5450));
		}
		else
		{
			Stream temp = TrimStream(reader);
			if (ownsStream)
			{
				reader.Dispose();
			}
			m_openPassword = password;
			LoadDocument(temp);
		}
	}

	/// <summary>
	/// The caller's stream is never disposed here. m_closeStream applies to the internal copy held
	/// in m_stream.
	/// </summary>
	public PdfFileDocument(Stream reader)
	{
		m_saveBuffer = new MemoryStream();
		if (reader == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x5443));
		}
		Stream temp = TrimStream(reader);
		LoadDocument(temp);
		m_closeStream = true;
	}

	/// <summary>
	/// Both arguments are checked for null before anything is read. The password is stored before
	/// loading so that ReadEncryption can use it.
	/// </summary>
	public PdfFileDocument(Stream reader, string password)
	{
		m_saveBuffer = new MemoryStream();
		if (reader == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x5451));
		}
		else if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x5451));
		}
		else
		{
			m_openPassword = password;

			Stream temp = TrimStream(reader);
			LoadDocument(temp);

		}
	}
	#endregion

	#region IDisposable implementation
	/// <summary>
	/// Passes false, so the finalizer skips the page renderers but still closes the stream when
	/// m_closeStream is set.
	/// </summary>
	~PdfFileDocument()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// Throws for a null path or a missing file. A read-only file opens with OpenRead. Otherwise
	/// the method first asks for shared read access and falls back to OpenRead if that throws
	/// IOException.
	/// </summary>
	private static Stream OpenFile(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x54A7));
		}

		if (!File.Exists(fileName))
		{
			throw new ArgumentException(PdfNamedAction.b(0x54BC), PdfNamedAction.b(0x54BC));
		}

		FileInfo fileInfo = new FileInfo(fileName);

		bool fileReadOnly = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (fileReadOnly)
		{
			return fileInfo.OpenRead();
		}

		// Share.Read for concurrent read access
		try
		{
			return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			return fileInfo.OpenRead();
		}
	}

	private static Stream OpenBytes(byte[] fileBytes)
	{
		if (fileBytes == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(0x54ED));
		}

		return new MemoryStream(fileBytes);

	}

	/// <summary>
	/// Rewinds m_stream and requires it to be writable. When the same incremental conditions as
	/// Save hold, Save appends directly to m_stream. Otherwise the document is saved into
	/// m_saveBuffer.
	/// </summary>
	public void SaveToFile()
	{
		m_stream.Position = 0;
		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b(0x54F4));
		}

		using (PdfWriter writer = new PdfWriter(m_stream))
		{
			if (Security.Enabled == m_isEncrypted
				&& !(m_isEncrypted && Security.Encryptor.nxu())
				&& FileStructure.IncrementalUpdate
				&& m_stream.CanWrite)
			{
				writer.ᜁ(0L);
				Save(m_stream);
				return;
			}

			Save(m_saveBuffer);
			// The byte and stream constructors never set m_fileName, so for those documents the
			// method ends after saving into the buffer.
			if (string.IsNullOrEmpty(m_fileName))
			{
				return;
			}

			using (FileStream destination = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
			{
				int length = (int)m_stream.Length;
				m_stream.Position = 0;
				byte[] fileBytes = new byte[length];
				m_stream.Read(fileBytes, 0, length);
				destination.Write(fileBytes, 0, length);
				destination.Flush();
			}
		}
	}

	/// <summary>
	/// Creates and registers a form only when none is cached, so repeated calls are harmless.
	/// AddFields and GetForm rely on it.
	/// </summary>
	public void EnsureFormWidget()
	{
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 1), new PdfReferenceHolder(m_form));
			Catalog.ᜀ(m_form);
		}
	}

	/// <summary>
	/// The non-strict form of ValidateSignature. VerifySignatureStrict passes true instead.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		return ValidateSignature(signatureName, false);
	}

	internal bool VerifySignatureStrict(string signatureName)
	{
		return ValidateSignature(signatureName, true);
	}

	/// <summary>
	/// Rejects a null or empty name. Reading Form may trigger lazy loading, and a form with no
	/// fields throws. The signature dictionary is resolved whether the field stores it directly or
	/// through a reference holder.
	/// </summary>
	internal bool ValidateSignature(string signatureName, bool strict)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 11));
		}

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 11));
		}

		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 11), signatureName));
		}

		PdfDictionary fieldDict = field.Dictionary;
		try
		{
			PdfDictionary signature;
			if (fieldDict.ᜈ(PdfNamedAction.b("", 11)) is PdfReferenceHolder)
			{
				signature = (fieldDict.ᜈ(PdfNamedAction.b("", 11)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
			}
			else
			{
				signature = fieldDict.ᜈ(PdfNamedAction.b("", 11)) as PdfDictionary;
			}

			// A field without a signature dictionary is the only failure that returns false
			// instead of throwing.
			if (signature == null)
			{
				return false;
			}

			sprế byteRange = signature.ᜈ(PdfNamedAction.b("", 11)) as sprế;
			if (byteRange == null)
			{
				byteRange = signature.ᜈ(PdfNamedAction.b("", 11)) as sprế;
			}
			byte[] signedBytes = ReadByteRange(byteRange);

			// If the following signature field has a different name, verification uses that
			// field's byte range instead of this field's. This covers the case where
			// FindNextSignatureField returns the match itself, which has the same name and so
			// falls through.
			PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
			PdfDictionary nextDict = nextField != null ? nextField.Dictionary : null;
			if (nextDict != null
				&& nextDict.ᜈ(PdfNamedAction.b("", 11)) != null
				&& (nextDict.ᜈ(PdfNamedAction.b("", 11)) as FileNameValue).ᜆ() != signatureName)
			{
				sprế nextRange = nextDict.ᜈ(PdfNamedAction.b("", 11)) as sprế;
				if (nextRange == null)
				{
					nextRange = nextDict.ᜈ(PdfNamedAction.b("", 11)) as sprế;
				}
				if (nextRange != null)
				{
					byte[] nextBytes = ReadByteRange(nextRange);
					return SignatureVerifier.ᜀ(signature, strict).ᜀ(nextBytes);
				}
			}
			return SignatureVerifier.ᜀ(signature, strict).ᜀ(signedBytes);
		}
		catch (Exception)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 11), signatureName));
		}
	}

	/// <summary>
	/// Returns the first signature field whose Signature.SignatureName or dictionary name entry
	/// equals the given name. Fields that are not signature fields are skipped, and the result is
	/// null when nothing matches.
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
			PdfDictionary fieldDict = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
			{
				return field;
			}
			if (fieldDict != null
				&& fieldDict.ᜈ(PdfNamedAction.b("", 4)) != null
				&& (fieldDict.ᜈ(PdfNamedAction.b("", 4)) as FileNameValue).ᜆ() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as any signature field's reference array holds a dictionary whose
	/// resolved entry matches. Failing that, it returns true only when the catalog's resolved
	/// dictionary exists and contains the entry.
	/// </summary>
	internal bool HasSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 15));
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDict = field.Dictionary;
			if (!fieldDict.ᜆ(PdfNamedAction.b("", 15)))
			{
				continue;
			}
			sprế references = spr᪳.ᜂ(fieldDict.ᜈ(PdfNamedAction.b("", 15))) as sprế;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 15))
					&& (spr᪳.ᜂ(reference.ᜈ(PdfNamedAction.b("", 15))) as FileNameValue).ᜆ() == PdfNamedAction.b("", 15))
				{
					return true;
				}
			}
		}

		PdfDictionary permissions = spr᪳.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionary;
		if (permissions == null || !permissions.ᜆ(PdfNamedAction.b("", 15)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Removes from FieldsWidget every signature field whose reference array holds a matching
	/// dictionary, then deletes the entry from the catalog's resolved dictionary when it is
	/// present.
	/// </summary>
	internal void RemoveSignatureField()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 6));
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDict = field.Dictionary;
			if (!fieldDict.ᜆ(PdfNamedAction.b("", 6)))
			{
				continue;
			}
			sprế references = spr᪳.ᜂ(fieldDict.ᜈ(PdfNamedAction.b("", 6))) as sprế;
			foreach (PdfDictionary reference in references)
			{
				if (reference.ᜆ(PdfNamedAction.b("", 6))
					&& (spr᪳.ᜂ(reference.ᜈ(PdfNamedAction.b("", 6))) as FileNameValue).ᜆ() == PdfNamedAction.b("", 6))
				{
					form.FieldsWidget.Remove(field);
				}
			}
		}

		PdfDictionary permissions = spr᪳.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
		if (permissions.ᜆ(PdfNamedAction.b("", 6)))
		{
			permissions.ᜇ(PdfNamedAction.b("", 6));
		}
	}

	/// <summary>
	/// Matches by dictionary name or Signature.SignatureName, like GetSignatureBytes. It returns
	/// the field after the first match, cast to a signature field, or the match itself when it is
	/// last. With no match it returns the last signature field seen. Example: with fields [sigA,
	/// text, sigB], "sigA" gives null because text is not a signature field, and "sigB" gives sigB.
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
			PdfDictionary fieldDict = field.Dictionary;
			bool matches = fieldDict != null
				&& fieldDict.ᜈ(PdfNamedAction.b("", 18)) != null
				&& (fieldDict.ᜈ(PdfNamedAction.b("", 18)) as FileNameValue).ᜆ() == signatureName;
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
	/// For the first field that matches by name, returns null when the contents entry is an sprᵲ,
	/// and otherwise returns SignatureVerifier's bytes. An exception on a matching field is
	/// swallowed and the search continues with later fields. The result is null when no field
	/// succeeds.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 19));
		}

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 19));
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDict = field.Dictionary;
			bool matches = fieldDict != null
				&& fieldDict.ᜈ(PdfNamedAction.b("", 19)) != null
				&& (fieldDict.ᜈ(PdfNamedAction.b("", 19)) as FileNameValue).ᜆ() == signatureName;
			if (!matches && (field.Signature == null || field.Signature.SignatureName != signatureName))
			{
				continue;
			}

			try
			{
				PdfDictionary signature;
				if (fieldDict.ᜈ(PdfNamedAction.b("", 19)) is PdfReferenceHolder)
				{
					signature = (fieldDict.ᜈ(PdfNamedAction.b("", 19)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
				}
				else
				{
					signature = fieldDict.ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
				}
				DictionaryValue contents = signature.ᜈ(PdfNamedAction.b("", 19));
				if (contents is sprᵲ)
				{
					return null;
				}
				return SignatureVerifier.ᜀ(signature).ᜄ();
			}
			catch
			{
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches only through the field dictionary's name entry, not Signature.SignatureName. Unlike
	/// GetSignatureBytes, a failure on the matching field throws instead of trying later fields.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.b("", 8));
		}

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.b("", 8));
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
			{
				continue;
			}
			PdfDictionary fieldDict = field.Dictionary;
			if (fieldDict == null
				|| fieldDict.ᜈ(PdfNamedAction.b("", 8)) == null
				|| (fieldDict.ᜈ(PdfNamedAction.b("", 8)) as FileNameValue).ᜆ() != signatureName)
			{
				continue;
			}

			try
			{
				PdfDictionary signature;
				if (fieldDict.ᜈ(PdfNamedAction.b("", 8)) is PdfReferenceHolder)
				{
					signature = (fieldDict.ᜈ(PdfNamedAction.b("", 8)) as PdfReferenceHolder).ᜅ() as PdfDictionary;
				}
				else
				{
					signature = fieldDict.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
				}
				return (signature.ᜈ(PdfNamedAction.b("", 8)) as FileNameValue).ᜎ();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 8), signatureName));
			}
		}
		return null;
	}

	/// <summary>
	/// The array is read as (start, count) pairs, and an odd trailing element is ignored. The first
	/// loop checks every pair against the stream length, and checks the running total, before
	/// anything is allocated. Example: with a stream of length 400, [0,100,300,50] passes with
	/// total 150, while the pair (300,150) throws because 450 &gt; 400.
	/// </summary>
	private byte[] ReadByteRange(sprế byteRange)
	{
		long streamLength = m_stream.Length;
		long total = 0;
		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as sprῖ).ᜀ();
			int count = (byteRange.ᜂ(2 * i + 1) as sprῖ).ᜀ();
			if (start < 0 || count < 0 || (long)start + count > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			total += count;
			if (total > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		int length = (int)total;

		byte[] buffer = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.ᜉ() / 2; i++)
		{
			ReadSourceBytes(buffer, (byteRange.ᜂ(2 * i) as sprῖ).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as sprῖ).ᜀ());
			offset = (byteRange.ᜂ(2 * i + 1) as sprῖ).ᜀ();
		}
		return buffer;
	}

	/// <summary>
	/// Restores the previous position so that other readers of m_stream are unaffected. Returns the
	/// count that Stream.Read actually delivered, which can be smaller than count.
	/// </summary>
	private int ReadSourceBytes(byte[] buffer, int position, int offset, int count)
	{
		long oldPosition = m_stream.Position;
		m_stream.Seek(position, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, offset, count);
		m_stream.Seek(oldPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Replaces any cached collection with a new empty one and hands it to the catalog.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(m_attachments);
		return m_attachments;
	}

	/// <summary>
	/// Replaces any cached collection and stores a reference to it in the catalog.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 1), new PdfReferenceHolder(m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	/// ᜨ runs first. An incremental save copies the original bytes unchanged and then appends the
	/// document. That needs an unchanged encryption state, nxu false when encrypted,
	/// IncrementalUpdate on, and a header version equal to FileStructure.Version, so changing
	/// Version forces a full rewrite.
	/// </summary>
	public override void Save(Stream stream)
	{
		spr᪳ crossTable = null;
		using (PdfWriter writer = new PdfWriter(stream))
		{
			ᜨ();
			if (Security.Enabled == m_isEncrypted
				&& !(m_isEncrypted && Security.Encryptor.nxu())
				&& FileStructure.IncrementalUpdate
				&& GetVersion(false) == FileStructure.Version)
			{
				WriteOriginalContent(writer);
				m_isIncrementalSaved = true;
				WriteDocument(writer);
			}
			else
			{
				// A full rewrite passes a new spr᪳ built from the current table to base.ᜀ. The
				// finally block passes the saved table back even when writing throws, so the
				// loaded document keeps its original table.
				crossTable = CrossTable;
				base.ᜀ(new spr᪳(crossTable.ᜉ(), crossTable.ᜇ()));
				CrossTable.ᜂ(this);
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
	/// A form is created only when there are fields to add. Each field is added together with the
	/// target page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.ᜀ(field, page);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<sprế> fields)
	{
		return Pages.ᜀ(document, page, fields);
	}

	/// <summary>
	/// Usually already set by SyncDocumentInformation during loading. Otherwise the trailer's info
	/// entry is resolved, and the base implementation is the fallback when it is not a dictionary.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (m_documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.ᜋ();
				PdfDictionary info = spr᪳.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 14))) as PdfDictionary;
				if (info == null)
				{
					m_documentInformation = base.DocumentInformation;
				}
				else
				{
					m_documentInformation = new PdfDocumentInformation(info, Catalog);
				}
			}
			return m_documentInformation;
		}
	}

	/// <summary>
	/// EnsureFormWidget runs when no form exists, so callers get a form even for documents that had
	/// none.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			EnsureFormWidget();
		}
		return Form;
	}

	/// <summary>
	/// SuppressFinalize stops the finalizer from calling ReleaseResources a second time.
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
	/// m_isDisposed makes repeat calls from Dispose, Close or the finalizer do nothing. Page
	/// renderers are disposed only on the explicit path.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (m_isDisposed)
		{
			return;
		}
		m_isDisposed = true;

		if (disposing)
		{
			if (Pages.Count > 0)
			{
				PdfPageBase page;
				PageRenderer temp;
				for (int i = 0; i < Pages.Count; i++)
				{
					page = Pages[i];
					temp = page.RenderPage;
					if (temp != null)
					{
						temp.Dispose();
					}
				}
			}
		}

		if (m_closeStream && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}

		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	/// <summary>
	/// Clears the sections and lets the base class close before Dispose releases the stream and the
	/// cached objects.
	/// </summary>
	public override void Close(bool closeStream)
	{
		this.m_sections = null;
		base.Close(closeStream);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the stream, form, cross table and caches
	/// with the original. Disposing either one closes the shared stream.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// For each kid of the catalog's pages node, appends the running count and then the page
	/// number's ᜀ result to a new array. The count grows by the length of each kid's array.
	/// m_pageNumbers is indexed by kid position, and null entries become a default PdfPageNumber.
	/// Example: kid arrays of lengths 3 and 2 give [0, pn0, 3, pn1].
	/// </summary>
	internal void WritePageLabels()
	{
		PdfDictionary dict = this.Catalog.ᜈ("Names") as PdfDictionary;
		if (dict == null)
		{
			dict = new PdfDictionary();
			Catalog.ᜀ("Names", dict);
		}

		sprế array = new sprế();
		dict.ᜀ("EmbeddedFiles", array);

		DictionaryValue pagesValue = Catalog.ᜈ(PdfNamedAction.b("", 0));
		PdfDictionary pages = this.CrossTable.ᜄ(pagesValue) as PdfDictionary;
		sprế kids = pages.ᜈ(PdfNamedAction.b("", 0)) as sprế;

		int prevNumber = 0;
		PdfPageNumber pageNum;

		for (int i = 0; i < kids.ᜉ(); i++)
		{
			pageNum = m_pageNumbers[i];
			if (pageNum == null)
			{
				pageNum = new PdfPageNumber();
			}

			array.ᜃ(new sprῖ(prevNumber));
			PdfReferenceHolder item = kids.ᜂ(i) as PdfReferenceHolder;
			PdfDictionary itemDict = this.CrossTable.ᜄ(item) as PdfDictionary;
			sprế temp = itemDict.ᜈ("EmbeddedFiles") as sprế;
			prevNumber += temp.ᜉ();
			array.ᜃ(((spr᷅)pageNum).ᜀ());
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}

	/// <summary>
	/// Needs a readable, seekable stream. The order matters: the cross table is built, and filled
	/// by the xref parser when root.ᜌ().ᜍ is false, before ReadEncryption. ReadEncryption hands the
	/// encryptor to CrossTable.ᜀ before CreateCatalog, SyncDocumentInformation and LoadVersion read
	/// any catalog objects.
	/// </summary>
	private void LoadDocument(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.b(0x552B), PdfNamedAction.b(0x552B));
		}

		m_stream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.ᜀ(trailer);
		m_sections = new PdfSectionCollection(this);
		spr᪳ root = new spr᪳(stream, this);

		if (!root.ᜌ().ᜍ)
		{
			PdfXrefParser parser = new PdfXrefParser(stream, root.ᜌ());
			Dictionary<long, sprន.ak> xRefTable = parser.ᜀ();
			root.ᜌ().ᜀ(xRefTable, root);
		}

		base.ᜀ(root);
		m_isEncrypted = ReadEncryption();
		base.ᜀ(CreateCatalog());
		SyncDocumentInformation();
		LoadVersion();
		ReadMarkInfo();

		// The tagged state is read a second time only when the catalog's entry is a boolean that
		// is true.
		if (Catalog.ᜆ(PdfNamedAction.b("", 7)))
		{
			DictionaryValue marked = Catalog.ᜈ(PdfNamedAction.b("", 7));
			if (marked is PdfBoolean && (marked as PdfBoolean).ᜃ())
			{
				ReadTaggedState();
			}
		}
	}

	private void ReadTaggedState()
	{
		PdfDictionary markInfo = null;
		markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b(0x5578)) as PdfDictionary;
		PdfBoolean markInfoBoolean = markInfo.ᜈ(PdfNamedAction.b(0x5578)) as PdfBoolean;
		this.FileStructure.TaggedPdf = markInfoBoolean.ᜃ();
	}

	/// <summary>
	/// Sets TaggedPdf only when the catalog's resolved dictionary exists and holds the entry.
	/// Otherwise TaggedPdf is left unchanged.
	/// </summary>
	private void ReadMarkInfo()
	{
		PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b(0x5578)) as PdfDictionary;
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b(0x5578)))
		{
			PdfBoolean markInfoBoolean = markInfo.ᜈ(PdfNamedAction.b(0x5578)) as PdfBoolean;
			this.FileStructure.TaggedPdf = markInfoBoolean.ᜃ();
		}
	}

	/// <summary>
	/// LoadFile is on only during the read, and GetVersion(true) can switch off IncrementalUpdate
	/// for 1.2 files.
	/// </summary>
	private void LoadVersion()
	{
		this.FileStructure.LoadFile = true;
		this.FileStructure.Version = this.GetVersion(true);
		this.FileStructure.LoadFile = false;
	}

	/// <summary>
	/// Falls back to 1.5 when the header is missing or unknown. A catalog Version entry replaces
	/// the header line only when it compares greater. Example: header "%PDF-1.4" with catalog 1.7
	/// gives 1.7, catalog 1.3 leaves 1.4, and "%PDF-2.0" hits the default and gives 1.5.
	/// </summary>
	private PdfVersion GetVersion(bool loading)
	{
		PdfVersion retVersion = PdfVersion.Version1_5;
		sprΏ reader = new sprΏ(m_stream);
		reader.ᜁ(0);
		string ver = reader.ᜂ();
		string bodyHeader = string.Empty;

		if (Catalog != null && this.Catalog.ᜆ("Version"))
		{
			DictionaryValue item = this.Catalog.ᜈ("Version");
			if (item is PdfReferenceHolder)
			{
				item = (item as PdfReferenceHolder).ᜅ();
			}
			bodyHeader = "%PDF-" + (item as spr᳐).ᜅ();
		}

		if (ver.StartsWith(PdfNamedAction.b("", 12)))
		{
			ver = reader.ᜂ();
			if (ver != null)
			{
				if (bodyHeader != string.Empty && string.Compare(ver, bodyHeader) < 0)
				{
					ver = bodyHeader;
				}

				switch (ver)
				{
					case "%PDF-1.0":
						retVersion = PdfVersion.Version1_0;
						break;
					case "%PDF-1.1":
						retVersion = PdfVersion.Version1_1;
						break;
					case "%PDF-1.2":
						retVersion = PdfVersion.Version1_2;
						// Only the loading call turns incremental updates off. The call made by
						// Save passes false, so it leaves the setting alone.
						if (loading)
						{
							FileStructure.IncrementalUpdate = false;
						}
						break;
					case "%PDF-1.3":
						retVersion = PdfVersion.Version1_3;
						break;
					case "%PDF-1.4":
						retVersion = PdfVersion.Version1_4;
						break;
					case "%PDF-1.5":
						retVersion = PdfVersion.Version1_5;
						break;
					case "%PDF-1.6":
						retVersion = PdfVersion.Version1_6;
						break;
					case "%PDF-1.7":
						retVersion = PdfVersion.Version1_7;
						break;
					default:
						break;
				}
			}
		}
		return retVersion;
	}

	/// <summary>
	/// Wraps the cross table's ᜊ dictionary, registers the wrapper with PdfObjects.ᜀ, then runs
	/// CheckModifications on it.
	/// </summary>
	private sprᰳ CreateCatalog()
	{
		sprᰳ newCatalog = new sprᰳ(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), newCatalog);
		PdfDictionary tempCatalog = newCatalog;
		if (tempCatalog != null)
		{
			this.CheckModifications(tempCatalog);
		}
		return newCatalog;
	}

	/// <summary>
	/// Sets IsModified when PieceInfo holds a Private entry, reached through a reference or
	/// directly, or when a direct PieceInfo dictionary has the other entry. Only when still
	/// unmodified does it look at StructTreeRoot for K or that other entry.
	/// </summary>
	private void CheckModifications(PdfDictionary catalog)
	{
		if (catalog.ᜆ("PieceInfo"))
		{
			if (catalog.ᜈ("PieceInfo") is PdfReferenceHolder)
			{
				PdfReferenceHolder val = catalog.ᜈ("PieceInfo") as PdfReferenceHolder;
				PdfDictionary source = val.ᜅ() as PdfDictionary;
				if (source != null && source.ᜆ("Private"))
				{
					IsModified = true;
				}
			}
			else if (catalog.ᜈ("PieceInfo") is PdfDictionary)
			{
				PdfDictionary source = catalog.ᜈ("PieceInfo") as PdfDictionary;
				if (source.ᜆ(PdfNamedAction.b("", 17)))
				{
					IsModified = true;
				}
				else if (source.ᜆ(PdfNamedAction.b("", 17)))
				{
					IsModified = true;
				}
			}
		}

		if (IsModified)
		{
			return;
		}

		if (!catalog.ᜆ("StructTreeRoot"))
		{
			return;
		}

		PdfDictionary rootDict = null;
		if (catalog.ᜈ("StructTreeRoot") is PdfReferenceHolder)
		{
			PdfReferenceHolder treeRoot = catalog.ᜈ("StructTreeRoot") as PdfReferenceHolder;
			rootDict = treeRoot.ᜅ() as PdfDictionary;
		}
		else if (catalog.ᜈ("StructTreeRoot") is PdfDictionary)
		{
			rootDict = catalog.ᜈ("StructTreeRoot") as PdfDictionary;
		}

		if (rootDict != null)
		{
			if (rootDict.ᜆ("K") || rootDict.ᜆ(PdfNamedAction.b("", 17)))
			{
				IsModified = true;
			}
		}
	}

	/// <summary>
	/// A direct Info value is wrapped in a reference holder, and the resolved dictionary is passed
	/// to CrossTable.kzl().ᜃ. For encrypted documents with XMP metadata, each key already in Info
	/// is overwritten with the XMP value when that value is non-empty and differs. Keys missing
	/// from Info are never added.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary docInformation = null;
		DictionaryValue info = CrossTable.ᜋ().ᜈ("Info");

		if (info != null)
		{
			if (info is PdfReferenceHolder)
			{
				docInformation = spr᪳.ᜂ(info) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder reference = new PdfReferenceHolder(info);
				docInformation = spr᪳.ᜂ(reference) as PdfDictionary;
				CrossTable.kzl().ᜃ(docInformation);
			}
		}

		if (docInformation != null && m_isEncrypted && Catalog.ᜊ() != null)
		{
			XmpMetadata metadata = Catalog.ᜊ();

			if (docInformation.ᜆ("Keywords") && metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (docInformation.ᜈ("Keywords") as FileNameValue).ᜆ())
			{
				docInformation.ᜀ("Keywords", new FileNameValue(metadata.PDFSchema.ᜅ()));
			}

			if (docInformation.ᜆ("Author") && metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (docInformation.ᜈ("Author") as FileNameValue).ᜆ())
			{
				docInformation.ᜀ("Author", new FileNameValue(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}

			if (docInformation.ᜆ("Subject") && metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (docInformation.ᜈ("Subject") as FileNameValue).ᜆ())
			{
				docInformation.ᜀ("Subject", new FileNameValue(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}

			if (docInformation.ᜆ("Title") && metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (docInformation.ᜈ("Title") as FileNameValue).ᜆ())
			{
				docInformation.ᜀ("Title", new FileNameValue(metadata.BasicSchema.ᜌ()));
			}

			if (docInformation.ᜆ("ModDate") && metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (docInformation.ᜈ("ModDate") as FileNameValue).ᜆ())
			{
				docInformation.ᜀ("ModDate", new FileNameValue(metadata.BasicSchema.ᜅ().ToString("D:yyyyMMddHHmmss\"+0\"\'0\'")));
			}

			if (docInformation.ᜆ("CreationDate") && metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (docInformation.ᜈ("CreationDate") as FileNameValue).ᜆ())
			{
				docInformation.ᜀ("CreationDate", new FileNameValue(metadata.BasicSchema.ᜋ().ToString("D:yyyyMMddHHmmss\"+0\"\'0\'")));
			}
		}

		// The synchronised dictionary becomes m_documentInformation, so the DocumentInformation
		// getter does not rebuild it.
		if (docInformation != null)
		{
			m_documentInformation = new PdfDocumentInformation(docInformation, Catalog);
			PdfObjects.ᜀ(docInformation, ((spr᷅)m_documentInformation).ᜀ());
		}
	}

	/// <summary>
	/// Returns false when there is no encrypt dictionary. Otherwise it throws PdfDocumentException
	/// when the trailer has no ID array or the password check fails. The first ID element goes to
	/// the check. On success the encryptor is installed in a new PdfSecurity and in the cross
	/// table.
	/// </summary>
	private bool ReadEncryption()
	{
		bool retValue = false;

		PdfDictionary trailerForEncrypt = CrossTable.ᜋ();
		PdfDictionary encrypt = CrossTable.ᜇ();

		if (encrypt == null)
		{
			return retValue;
		}

		//Retrieves security information.
		if (m_openPassword == null)
		{
			m_openPassword = string.Empty;
		}

		DictionaryValue idValue = trailerForEncrypt.ᜈ("ID");
		if (idValue == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 6));
		}

		sprế ids = idValue as sprế;
		FileNameValue id = ids.ᜂ(0) as FileNameValue;
		retValue = true;
		PdfEncryptor stdSecurityHelper = new PdfEncryptor();

		if (encrypt.ᜆ(PdfNamedAction.b("", 6)))
		{
			stdSecurityHelper.ᜁ((encrypt.ᜈ(PdfNamedAction.b("", 6)) as PdfBoolean).ᜃ());
		}
		stdSecurityHelper.ᜁ(encrypt);

		if (!stdSecurityHelper.ᜀ(m_openPassword, id))
		{
			throw new PdfDocumentException(PdfNamedAction.b(0x55C8));
		}

		encrypt.ᜃ(false);
		LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
		security.Encryptor = stdSecurityHelper;
		base.ᜀ(security);
		CrossTable.ᜀ(stdSecurityHelper);
		return retValue;
	}

	private PdfDictionary GetFormDictionary()
	{
		sprᰳ catalogDict = this.Catalog;
		PdfDictionary pages = spr᪳.ᜂ(catalogDict.ᜈ("Pages")) as PdfDictionary;
		sprế kids = new sprế();

		if (pages != null && pages.ᜆ("Kids"))
		{
			kids = pages.ᜈ("Kids") as sprế;
		}

		if (catalogDict.ᜆ("Pages") && kids.ᜉ() == 0)
		{
			pages = spr᪳.ᜂ(catalogDict.ᜈ("Pages")) as PdfDictionary;
		}

		return pages;
	}

	private PdfDictionary GetAttachmentDictionary()
	{
		sprᰳ catalogDict = this.Catalog;
		PdfDictionary pages = spr᪳.ᜂ(catalogDict.ᜈ("MetaData")) as PdfDictionary;
		return pages;
	}

	/// <summary>
	/// Page labels are written before CrossTable.ᜅ, so they are included in what it writes. The
	/// xref table is created last.
	/// </summary>
	private void WriteDocument(PdfWriter writer)
	{
		writer.ᜀ(this);

		if (m_pageLabelsChanged)
		{
			WritePageLabels();
		}

		CrossTable.ᜅ(writer);
		PdfXrefTable xrefWriter = new PdfXrefTable(writer);
		base.ᜀ(xrefWriter);
	}

	/// <summary>
	/// Rewinds and copies all of m_stream into the writer, so appended objects follow the unchanged
	/// original bytes.
	/// </summary>
	private void WriteOriginalContent(PdfWriter writer)
	{
		long readLen = m_stream.Length;
		byte[] buffer = new Byte[readLen];

		m_stream.Position = 0;
		m_stream.Read(buffer, 0, (int)readLen);
		writer.ᜀ(buffer);
	}

	/// <summary>
	/// Reads the whole source from position zero and drops trailing zero bytes. Example: content
	/// ending in 0x0A,0,0 becomes two bytes shorter. The returned MemoryStream is the copy that
	/// LoadDocument keeps, so the source is not needed after construction.
	/// </summary>
	private Stream TrimStream(Stream stream)
	{
		var binaryReader = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(binaryReader, 0, binaryReader.Length);
		int lastIndex = binaryReader.Length - 1;
		while (binaryReader[lastIndex] == 0)
		{
			lastIndex--;
		}
		var newIndex = new byte[lastIndex + 1];
		Array.Copy(binaryReader, newIndex, lastIndex + 1);
		binaryReader = null;
		var finalStream = new MemoryStream();
		finalStream.Write(newIndex, 0, newIndex.Length);
		newIndex = null;
		return finalStream;
	}
	#endregion
}
