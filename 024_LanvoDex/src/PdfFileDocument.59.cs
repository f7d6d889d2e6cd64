/*
 * Loads an existing PDF from a file path, a byte array or a stream, and keeps a seekable source
 * stream that all later reading, signature checks and saving use. LoadFromStreamInternal builds
 * the trailer, cross-reference table, security, catalog, document information, version and tagging
 * flag in a fixed order. Form, bookmarks, attachments, document information and conformance level
 * are built from catalog or trailer entries on first access and then cached in fields. Save either
 * copies the original bytes and appends an incremental update, or rewrites the whole document
 * through a temporary cross-reference table. SaveToFile writes into the source stream and, for
 * path-loaded documents, back to the file.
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
/// Represents PDF generic document
/// </summary>
/// <remarks>
/// This class is used for make documents from PDF file or steam
/// </remarks>
internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	#region Fields

	/// <summary>
	/// Password for an encrypted document, set by the two-argument stream constructor;
	/// CheckEncryption turns null into an empty string before trying it.
	/// </summary>
	private string m_openPassword;
	/// <summary>
	/// Source stream set in LoadFromStreamInternal; signature byte ranges, version detection and
	/// saving all read or write it.
	/// </summary>
	private Stream m_stream;
	/// <summary>
	/// Set once during loading from the result of CheckEncryption.
	/// </summary>
	private bool m_isEncrypted;
	private PdfFormWidget m_form = null;
	private PdfBookmarkCollection m_bookmarks = null;
	/// <summary>
	/// True only for the path and byte-array constructors; Dispose closes m_stream only when it is
	/// set, so a stream the caller passed in is left open.
	/// </summary>
	private bool m_useExistingFile;
	private bool m_disposed;
	/// <summary>
	/// Cached document information, usually filled by SyncDocumentInformation during loading,
	/// otherwise on first read of DocumentInformation.
	/// </summary>
	private PdfDocumentInformation docInfo;
	/// <summary>
	/// Created by both stream constructors, which every other constructor chains to; SaveToFile
	/// saves into it before writing to m_stream.
	/// </summary>
	private MemoryStream m_memoryStream;
	private PdfColorSpace m_colorSpace;
	private PdfAttachmentCollection m_Attachments = null;
	/// <summary>
	/// Set by the password constructors after loading has finished; it is separate from
	/// m_openPassword, which loading uses.
	/// </summary>
	private string m_password;
	private PdfPageNumber m_pageNumber = null;
	/// <summary>
	/// Page numbers assigned through the PageNumber setter, in assignment order;
	/// BuildPageNumberTree reads them by page-tree kid index.
	/// </summary>
	private PdfPageNumberCollection m_oldPageNumbers = null;
	/// <summary>
	/// Set by the PageNumber setter; WriteDocument rebuilds the page-label tree only when it is
	/// true.
	/// </summary>
	private bool m_ReplaceNumbers;
	private bool m_isModified;
	private string m_fileName;
	/// <summary>
	/// Cached conformance level; None also means "not yet detected", so the getter repeats
	/// detection on every read while the result stays None.
	/// </summary>
	private PdfConformanceLevel m_level;

	#endregion

	#region Properties

	internal bool IsModified
	{
		get { return m_isModified; }
		set { m_isModified = value; }
	}

	/// <summary>
	/// The setter does not change what the getter returns: each assigned value is appended to
	/// m_oldPageNumbers, so the n-th assignment labels the n-th page-tree kid when the document is
	/// written.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{ return m_pageNumber; }
		set
		{
			if (m_oldPageNumbers == null)
				m_oldPageNumbers = new PdfPageNumberCollection();
			m_ReplaceNumbers = true;
			m_oldPageNumbers.Add(value);
		}
	}

	internal string Password
	{
		get { return m_password; }
		set { m_password = value; }
	}

	public override PdfAttachmentCollection Attachments
	{
		get
		{
			// When the catalog has no name dictionary nothing is cached and null is returned, so
			// each later read repeats the lookup; CreateAttachments builds an empty collection
			// instead.
			if (m_Attachments == null)
			{
				sprᾅ names = GetNameDictionary();
				if (names != null)
				{
					m_Attachments = new PdfAttachmentCollection(names, CrossTable);
					if (m_Attachments != null)
						Catalog.ᜀ(m_Attachments);
				}
			}
			return m_Attachments;
		}
	}

	public override PdfColorSpace ColorSpace
	{
		get
		{
			// Only GrayScale, CMYK and RGB are kept; any other value is stored and reported as
			// RGB, so both accessors apply the same rule.
			if (m_colorSpace == PdfColorSpace.GrayScale || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.RGB)
				return m_colorSpace;
			else
				return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK || value == PdfColorSpace.RGB)
				m_colorSpace = value;
			else
				m_colorSpace = PdfColorSpace.RGB;
		}
	}

	public override PdfForm Form
	{
		get
		{
			// Returns null when the catalog has no AcroForm dictionary; InitializeForm and GetForm
			// create an empty form for that case.
			if (this.m_form == null)
			{
				sprᾅ acroForm = GetAcroFormDictionary();
				if (acroForm != null)
				{
					m_form = new PdfFormWidget(acroForm, CrossTable);
					if (m_form != null)
					{
						Catalog.ᜀ(m_form);
						// Unless PdfPageBase.pal is set, every page of the document that owns the
						// form's cross table is visited and pby is called on each PdfPageWidget
						// page once the form exists.
						if (!PdfPageBase.pal)
						{
							for (int i = 0; i < (m_form.CrossTable.ᜍ() as PdfFileDocument).Pages.Count; i++)
							{
								if ((m_form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] is PdfPageWidget)
								{
									((m_form.CrossTable.ᜍ() as PdfFileDocument).Pages[i] as PdfPageWidget).pby();
								}
							}
						}
					}
				}
			}
			return this.m_form;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// With the keyed catalog entry present, its resolved dictionary is wrapped and loaded
			// into a collection; without it CreateBookmarks makes an empty one and registers it in
			// the catalog; either result is cached.
			if (Catalog.ᜆ(PdfNamedAction.b("", 5)) && m_bookmarks == null)
			{
				sprᾅ bokrel = PdfCrossReferenceTable.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 5))) as sprᾅ;
				m_bookmarks = new PdfBookmarkCollection(bokrel, this.CrossTable);
				m_bookmarks.ᜈ();
			}
			else if (m_bookmarks == null)
			{
				m_bookmarks = CreateBookmarks();
			}
			return m_bookmarks;
		}
	}

	/// <summary>
	/// Gets document information.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (docInfo == null)
			{
				// Resolves the keyed trailer entry; when it is missing or not a dictionary the
				// base class's information object is used instead.
				sprᾅ trailer = CrossTable.ᜋ();
				sprᾅ t = PdfCrossReferenceTable.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 5))) as sprᾅ;
				if (t == null)
				{
					docInfo = base.DocumentInformation;
				}
				else
				{
					docInfo = new PdfDocumentInformation(t, this.Catalog);
				}
			}
			return docInfo;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// Any level other than None is returned at once, including one assigned through the
			// setter.
			if (m_level != PdfConformanceLevel.None)
				return m_level;

			sprṒ outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 4)) as sprṒ;
			if (outputIntents != null)
			{
				// Scans the output intents in order; the first intent whose subtype matches the
				// first name gives Pdf_A1B, and one matching the second name together with a
				// matching version entry in the document information gives Pdf_X1A2001. Entries
				// that are not dictionaries are skipped.
				for (int i = 0; i < outputIntents.ᜈ(); i++)
				{
					sprᾅ intent = outputIntents.ᜂ(i) as sprᾅ;
					if (intent == null)
						continue;

					sprᲂ subtype = intent.ᜈ(PdfNamedAction.b("", 4)) as sprᲂ;
					if (subtype.ᜅ() == PdfNamedAction.b("", 4))
					{
						m_level = PdfConformanceLevel.Pdf_A1B;
						break;
					}

					if (subtype.ᜅ() == PdfNamedAction.b("", 4) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 4)))
					{
						spr᩸ version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 4)) as spr᩸;
						if (version.ᜆ() == PdfNamedAction.b("", 4))
						{
							m_level = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// Runs when there are no output intents or Pdf_A1B was found, so a Pdf_X1A2001 result
			// skips it. For example, intents marking Pdf_A1B with XMP lacking the part and
			// conformance values end with None, because the level is reset below.
			if (outputIntents == null || m_level == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.b("", 4);
				string conformanceName = PdfNamedAction.b("", 4);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;

				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					// Each child of each top-level XMP node is checked twice: once for the part
					// and conformance values as attributes, and once for them as child elements of
					// a node whose inner XML holds the marker text.
					foreach (XmlNode child in node.ChildNodes)
					{
						XmlAttribute partAttribute = child.Attributes[partName];
						XmlAttribute conformanceAttribute = child.Attributes[conformanceName];
						if (partAttribute != null && conformanceAttribute != null
							&& partAttribute.Value == PdfNamedAction.b("", 4)
							&& conformanceAttribute.Value == PdfNamedAction.b("", 4))
						{
							m_level = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}

						if (child.InnerXml.Contains(PdfNamedAction.b("", 4))
							&& child[partName].InnerText == PdfNamedAction.b("", 4)
							&& child[conformanceName].InnerText == PdfNamedAction.b("", 4))
						{
							m_level = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
					}
					if (found)
						break;
				}

				if (!found)
					m_level = PdfConformanceLevel.None;
			}

			return m_level;
		}
		set { m_level = value; }
	}

	internal override bool IsEncrypted
	{
		get { return m_isEncrypted; }
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Loads the existing PDF document from the file.
	/// </summary>
	/// <param name="filename">The file name to open.</param>
	public PdfFileDocument(string filename) : this(PdfFileDocument.MyOpenFile(filename))
	{
		// The chained stream constructor has already loaded the whole document before these lines
		// run, so m_fileName is set only after loading.
		m_useExistingFile = true;
		m_fileName = filename;
	}

	public PdfFileDocument(string filename, string openPassword) : this(PdfFileDocument.MyOpenFile(filename), openPassword)
	{
		// This chains to the two-argument stream constructor, which keeps the opened file stream
		// itself as m_stream rather than a copy.
		m_useExistingFile = true;
		Password = openPassword;
		m_fileName = filename;
	}

	/// <summary>
	/// Loads a PDF file from raw data.
	/// </summary>
	/// <param name="PdfFileData"></param>
	public PdfFileDocument(byte[] PdfFileData)
		: this(PdfFileDocument.MyOpenFile(PdfFileData))
	{
		m_useExistingFile = true;
	}

	public PdfFileDocument(byte[] PdfFileData, string openPassword) : this(PdfFileDocument.MyOpenFile(PdfFileData), openPassword)
	{
		Password = openPassword;
		m_useExistingFile = true;
	}

	/// <summary>
	/// Loads the existing PDF document from the stream.
	/// </summary>
	/// <param name="oInStream"></param>
	public PdfFileDocument(Stream oInStream)
	{
		// Created before the null check, so it exists even when the argument is rejected.
		m_memoryStream = new MemoryStream();
		if (oInStream == null)
		{
			throw new ArgumentNullException("oInStream");
		}
		// MyOpenStream copies the input into a new memory stream and disposes the caller's stream,
		// so the loaded document never refers to the stream passed in.
		Stream aStream = MyOpenStream(oInStream);
		LoadFromStreamInternal(aStream);
	}

	/// <summary>
	/// Loads the existing PDF document from the stream.
	/// </summary>
	/// <param name="oInStream"></param>
	public PdfFileDocument(Stream oInStream, string openPassword)
	{
		m_memoryStream = new MemoryStream();
		// Unlike the one-argument constructor, the stream is used as given, not copied;
		// LoadFromStreamInternal requires it to be readable and seekable.
		if (oInStream == null || openPassword == null)
			throw new ArgumentNullException("oInStream or openPassword");
		this.m_openPassword = openPassword;
		this.LoadFromStreamInternal(oInStream);
	}

	~PdfFileDocument()
	{
		// The finalizer path skips page renderers but still closes m_stream when m_useExistingFile
		// is set.
		Dispose(false);
	}

	#endregion

	#region Static Methods

	private static Stream MyOpenFile(string filename)
	{
		if (filename == null)
			throw new ArgumentNullException("filename");
		if (!File.Exists(filename))
			throw new ArgumentException("FileAccess.ReadWrite", "readOnly");

		FileInfo fi = new FileInfo(filename);
		// A file with the read-only attribute is opened read-only; when that stream becomes
		// m_stream, SaveToFile throws because it cannot write.
		bool readOnly = ((fi.Attributes & FileAttributes.ReadOnly) != 0);

		if (!readOnly)
		{
			try
			{
				// Read-write access lets a later SaveToFile write back into the same stream, while
				// FileShare.Read still lets other readers open the file.
				return fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException)
			{
				// When the file cannot be opened for writing (for example, because another process
				// holds it), the method falls back to a read-only stream instead of failing.
				return fi.OpenRead();
			}
		}
		else
		{
			return fi.OpenRead();
		}
	}

	private static Stream MyOpenFile(byte[] PdfFileData)
	{
		if (PdfFileData == null)
			throw new ArgumentNullException("PdfFileData");
		return new MemoryStream(PdfFileData);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Saves the current PDF document.
	/// </summary>
	/// <exception cref="LanvoDex.Exceptions.PdfException"></exception>
	/// <remarks>
	/// This method is used for saving the current PDF document to the file it was loaded from.
	/// </remarks>
	public void SaveToFile()
	{
		Save(m_memoryStream);
		// The writability check comes after the save into m_memoryStream, so that save runs even
		// when this method then throws.
		if (!m_stream.CanWrite)
		{
			throw new PdfException("This pdf file is protected, pass the secutity validation and try again!");
		}
		using (PdfWriter oOutStream = new PdfWriter(m_stream))
		{
			// Incremental mode appends only the update through WriteDocument; otherwise Save
			// writes the whole document into m_stream.
			if (FileStructure.IncrementalUpdate)
			{
				oOutStream.ᜁ(oOutStream.ᜅ());
				WriteDocument(oOutStream);
			}
			else
			{
				oOutStream.ᜁ(0L);
				Save(m_stream);
			}

			// Only path-loaded documents have a file name; the whole of m_stream is copied from
			// position 0 into the file.
			if (!string.IsNullOrEmpty(m_fileName))
			{
				using (FileStream oFile = new FileStream(m_fileName, FileMode.Open, FileAccess.Write))
				{
					int lengthData = (int)m_stream.Length;
					m_stream.Position = 0;
					byte[] byteData = new byte[lengthData];
					m_stream.Read(byteData, 0, lengthData);
					oFile.Write(byteData, 0, lengthData);
					oFile.Flush();
				}
			}
		}
	}

	public void InitializeForm()
	{
		// Checks the field, not the Form property, so callers such as AddFields and GetForm read
		// Form first to load any existing AcroForm before this runs.
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			// The new form is stored in the catalog as an indirect reference under the keyed
			// entry, so it is written with the document.
			Catalog.ᜁ(PdfNamedAction.b("", 6), new PdfIndirectReference((sprᵫ)m_form));
			Catalog.ᜀ(m_form);
		}
	}

	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 10));

		// Reading Form loads the AcroForm on first use; a form with no fields is rejected before
		// the signature field is searched for.
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 10));
		}

		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 10), signatureName));

		sprᾅ fieldDictionary = field.Dictionary;
		bool result;
		try
		{
			sprᾅ signature;
			// The signature value may be stored inline or behind an indirect reference; both forms
			// are resolved to a dictionary.
			if (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) is PdfIndirectReference)
				signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as PdfIndirectReference).ᜅ() as sprᾅ;
			else
				signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 10)) as sprᾅ;

			sprṒ byteRange = signature.ᜈ(PdfNamedAction.b("", 10)) as sprṒ;
			// A second key is tried when the first yields no array.
			if (byteRange == null)
				byteRange = signature.ᜈ(PdfNamedAction.b("", 10)) as sprṒ;

			byte[] signedData = ReadByteRange(byteRange);
			PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
			sprᾅ nextDictionary = nextField.Dictionary;

			// When the next signature field carries a differing name entry, verification runs on
			// the bytes of that field's byte range instead of this field's own range.
			if (nextDictionary != null
				&& nextDictionary.ᜈ(PdfNamedAction.b("", 10)) != null
				&& (nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as spr᩸).ᜆ() != signatureName)
			{
				byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as sprṒ;
				if (byteRange == null)
					byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 10)) as sprṒ;
				byte[] nextData = ReadByteRange(byteRange);
				result = PdfSignatureUtility.ᜀ(signature).ᜀ(nextData);
			}
			else
			{
				result = PdfSignatureUtility.ᜀ(signature).ᜀ(signedData);
			}
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 10), signatureName));
		}
		return result;
	}

	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		// Linear scan in field order; fields that are not signature fields are skipped, the first
		// name match wins, and null means no match.
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			sprᾅ dictionary = field.Dictionary;
			if (dictionary != null
				&& dictionary.ᜈ(PdfNamedAction.b("", 8)) != null
				&& (dictionary.ᜈ(PdfNamedAction.b("", 8)) as spr᩸).ᜆ() == signatureName)
			{
				return field;
			}
		}
		return null;
	}

	private PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			sprᾅ dictionary = field.Dictionary;
			if (dictionary != null
				&& dictionary.ᜈ(PdfNamedAction.b("", 11)) != null
				&& (dictionary.ᜈ(PdfNamedAction.b("", 11)) as spr᩸).ᜆ() == signatureName)
			{
				// With signature fields [s1, s2, s3], matching s2 returns s3 and matching s3
				// returns s3 itself; the next entry is cast, so a non-signature field there gives
				// null. With no match, the last signature field seen (or null) is returned.
				if (i != form.FieldsWidget.Count - 1)
					return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				return field;
			}
		}
		return field;
	}

	internal byte[] GetSignatureValue(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 17));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 17));
		}

		// Returns the value from the first signature field whose name matches, or null when none
		// does; the empty-form check above throws first when there are no fields.
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			sprᾅ dictionary = field.Dictionary;
			if (dictionary == null
				|| dictionary.ᜈ(PdfNamedAction.b("", 17)) == null
				|| (dictionary.ᜈ(PdfNamedAction.b("", 17)) as spr᩸).ᜆ() != signatureName)
				continue;

			try
			{
				sprᾅ signature;
				if (dictionary.ᜈ(PdfNamedAction.b("", 17)) is PdfIndirectReference)
					signature = (dictionary.ᜈ(PdfNamedAction.b("", 17)) as PdfIndirectReference).ᜅ() as sprᾅ;
				else
					signature = dictionary.ᜈ(PdfNamedAction.b("", 17)) as sprᾅ;
				// The signature dictionary is handed to PdfSignatureUtility, whose result supplies
				// the returned bytes.
				return PdfSignatureUtility.ᜀ(signature).ᜄ();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 17), signatureName));
			}
		}
		return null;
	}

	internal byte[] GetSignatureDigest(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 5));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null)
		{
			if (form.FieldsWidget == null || form.FieldsWidget.Count == 0)
				throw new ApplicationException(PdfNamedAction.b("", 5));
		}

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			sprᾅ dictionary = field.Dictionary;
			if (dictionary == null
				|| dictionary.ᜈ(PdfNamedAction.b("", 5)) == null
				|| (dictionary.ᜈ(PdfNamedAction.b("", 5)) as spr᩸).ᜆ() != signatureName)
				continue;

			try
			{
				sprᾅ signature;
				if (dictionary.ᜈ(PdfNamedAction.b("", 5)) is PdfIndirectReference)
					signature = (dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfIndirectReference).ᜅ() as sprᾅ;
				else
					signature = dictionary.ᜈ(PdfNamedAction.b("", 5)) as sprᾅ;
				// Unlike GetSignatureValue, the bytes come straight from a string entry of the
				// signature dictionary.
				return (signature.ᜈ(PdfNamedAction.b("", 5)) as spr᩸).ᜎ();
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signatureName));
			}
		}
		return null;
	}

	private byte[] ReadByteRange(sprṒ byteRange)
	{
		long streamLength = m_stream.Length;
		long length = 0;
		// The array holds (offset, length) pairs; a trailing odd element is ignored because the
		// loop runs count / 2 times.
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			int start = (byteRange.ᜂ(2 * i) as sprὓ).ᜀ();
			int count = (byteRange.ᜂ(2 * i + 1) as sprὓ).ᜀ();
			// Every pair and the running total are checked against the stream length, and the
			// total against int.MaxValue, before anything is allocated, so a bad range throws
			// instead of allocating or reading out of bounds.
			if (start < 0 || count < 0 || (long)start + count > streamLength)
				throw new ArgumentException("The byte range lies outside the document.", "byteRange");
			length += count;
			if (length > streamLength || length > int.MaxValue)
				throw new ArgumentException("The byte range lies outside the document.", "byteRange");
		}

		byte[] data = new byte[(int)length];
		int offset = 0;
		// Pairs are joined in array order; for example [0, 100, 300, 50] gives 150 bytes: offsets
		// 0 to 99 followed by 300 to 349.
		for (int i = 0; i < byteRange.ᜈ() / 2; i++)
		{
			int count = (byteRange.ᜂ(2 * i + 1) as sprὓ).ᜀ();
			ReadAt(data, (byteRange.ᜂ(2 * i) as sprὓ).ᜀ(), offset, count);
			offset += count;
		}
		return data;
	}

	private int ReadAt(byte[] buffer, int position, int index, int count)
	{
		// The stream position is saved and restored, so other code reading m_stream sequentially
		// is not disturbed; the returned count can be less than requested.
		long oldPosition = m_stream.Position;
		m_stream.Seek((long)position, SeekOrigin.Begin);
		int read = m_stream.Read(buffer, index, count);
		m_stream.Seek(oldPosition, SeekOrigin.Begin);
		return read;
	}

	/// <summary>
	/// Create a new attachment collection
	/// </summary>
	/// <returns>the new attachment collection</returns>
	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any cached collection, so entries already read through Attachments are no
		// longer reachable from this document.
		this.m_Attachments = new PdfAttachmentCollection();
		this.Catalog.ᜇ();
		this.Catalog.ᜁ().ᜀ(this.m_Attachments);
		return this.m_Attachments;
	}

	/// <summary>
	/// Creates a new PdfBookmarkCollection.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		// Registered in the catalog as an indirect reference under the keyed entry; any earlier
		// cached collection is replaced.
		Catalog.ᜁ(PdfNamedAction.b("", 0), new PdfIndirectReference((sprᵫ)m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	///  Saves the PDF document to a stream.
	/// </summary>
	/// <param name="oStream"></param>
	public override void Save(Stream oStream)
	{
		PdfCrossReferenceTable oldCrossTable = null;
		using (PdfWriter outDoc = new PdfWriter(oStream))
		{
			ᜣ();
			// Incremental update needs the encryption state to be unchanged since loading, mqr to
			// be false on the encryptor when encrypted, incremental mode to be on, and the header
			// version to equal FileStructure.Version; DetectVersion(false) rereads the header
			// without touching IncrementalUpdate.
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.mqr())
				&& FileStructure.IncrementalUpdate
				&& DetectVersion(false) == FileStructure.Version)
			{
				// The original bytes are written first, so the update lands after them unchanged.
				CopyOriginalBytes(outDoc);
				WriteDocument(outDoc);
			}
			else
			{
				// A full rewrite runs on a new cross-reference table built from the old table's
				// values; the finally block restores the old table, so the document keeps reading
				// from it even if writing throws.
				oldCrossTable = CrossTable;
				base.ᜀ(new PdfCrossReferenceTable(oldCrossTable.ᜉ(), oldCrossTable.ᜇ()));
				CrossTable.ᜂ(this);
				try
				{
					WriteDocument(outDoc);
				}
				finally
				{
					base.ᜀ(oldCrossTable);
				}
			}
		}
	}

	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> list)
	{
		// A form is created only when there is at least one field to add; fields are added with
		// their page in list order.
		if (list.Count > 0)
		{
			if (Form == null)
			{
				InitializeForm();
			}
		}
		int i = 0, j = list.Count;
		while (i < j)
		{
			PdfField temp = list[i];
			Form.Fields.ᜀ(temp, page);
			i++;
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase holder, PdfPageBase page, List<sprṒ> col)
	{
		return Pages.ᜀ(holder, page, col);
	}

	/// <summary>
	/// Gets form of document, creating an empty one when the document has none.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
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
		Dispose();
	}

	/// <summary>
	/// Free resources.
	/// </summary>
	/// <remarks>
	/// This method free all resource that are used by the document,
	/// </remarks>
	private void Dispose(bool disposing)
	{
		if (!m_disposed)
		{
			// The flag is set first, so repeated or re-entrant calls do nothing.
			m_disposed = true;
			// Page renderers are disposed only on an explicit Dispose, not from the finalizer.
			if (disposing)
			{
				if (Pages.Count > 0)
				{
					PdfPageBase oPage;
					for (int i = 0; i < Pages.Count; ++i)
					{
						oPage = Pages[i];
						PdfPageRenderer renderer = oPage.RenderPage;
						if (renderer != null)
							renderer.Dispose();
						oPage = null;
					}
				}
			}

			if (m_useExistingFile)
			{
				if (m_stream != null)
				{
					m_stream.Close();
					m_stream.Dispose();
				}
			}

			m_stream = null;
			m_form = null;
			this.MPages = null;
			m_bookmarks = null;
		}
	}

	public override void Close(bool closeStream)
	{
		// Sections are cleared before the base close, and Dispose then releases the stream and
		// caches.
		this.m_sections = null;
		base.Close(closeStream);
		Dispose();
	}

	public override Object Clone()
	{
		// Shallow copy: the clone shares the stream, cross table and cached objects, so disposing
		// either one closes the shared stream.
		return this.MemberwiseClone();
	}

	internal void BuildPageNumberTree()
	{
		// The page-label dictionary is created and added to the catalog when missing; its number
		// array is replaced on every call, not merged.
		sprᾅ pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 7)) as sprᾅ;
		if (pageLabels == null)
		{
			pageLabels = new sprᾅ();
			Catalog.ᜀ(PdfNamedAction.b("", 7), pageLabels);
		}

		sprṒ numbers = new sprṒ();
		pageLabels.ᜀ(PdfNamedAction.b("", 7), numbers);
		IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 7));
		sprᾅ pages = CrossTable.ᜄ(pagesEntry) as sprᾅ;
		sprṒ kids = pages.ᜈ(PdfNamedAction.b("", 7)) as sprṒ;
		int startIndex = 0;

		// One entry pair per root page-tree kid: the start index, then the label dictionary, where
		// a null entry gets a default PdfPageNumber. Kids holding 3 and 2 pages give [0, label0,
		// 3, label1].
		for (int i = 0; i < kids.ᜈ(); i++)
		{
			PdfPageNumber number = m_oldPageNumbers[i];
			if (number == null)
				number = new PdfPageNumber();

			numbers.ᜃ(new sprὓ(startIndex));
			PdfIndirectReference kidReference = kids.ᜂ(i) as PdfIndirectReference;
			sprᾅ kid = CrossTable.ᜄ(kidReference) as sprᾅ;
			sprṒ kidPages = kid.ᜈ(PdfNamedAction.b("", 7)) as sprṒ;
			startIndex += kidPages.ᜈ();
			numbers.ᜃ(((sprᵫ)number).ᜀ());
		}
	}

	private void LoadFromStreamInternal(Stream stream)
	{
		// Signature reads and version detection seek freely, so a non-seekable or unreadable
		// stream is rejected up front.
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));

		m_stream = stream;
		PdfTrailer trailer = new PdfTrailer();
		base.ᜀ(trailer);
		m_sections = new PdfSectionCollection(this);
		PdfCrossReferenceTable crossTable = new PdfCrossReferenceTable(stream);
		crossTable.ᜂ(this);
		base.ᜀ(crossTable);
		// Encryption is checked after the cross table exists and before the catalog is created, so
		// the security and encryptor are already attached when catalog objects are read.
		m_isEncrypted = CheckEncryption();
		base.ᜀ(CreateCatalog());
		// Needs both m_isEncrypted and the catalog, so it must follow the two steps above;
		// ReadVersion can then turn off incremental update.
		SyncDocumentInformation();
		ReadVersion();
		ReadMarkInfo();
	}

	private void ReadMarkInfo()
	{
		sprᾅ markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 10)) as sprᾅ;
		// TaggedPdf is changed only when the marked flag is present; otherwise it keeps its
		// current value.
		if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 10)))
		{
			spr᫂ marked = markInfo.ᜈ(PdfNamedAction.b("", 10)) as spr᫂;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	private void ReadVersion()
	{
		FileStructure.Version = DetectVersion(true);
	}

	private PdfVersion DetectVersion(bool updateStructure)
	{
		// Version 1.5 is the result when the first line lacks the expected prefix or the line
		// after it is not in the lookup.
		PdfVersion version = PdfVersion.Version1_5;
		sprὸ reader = new sprὸ(m_stream);
		reader.ᜀ(0L);
		string line = reader.ᜂ();

		if (line.StartsWith(PdfNamedAction.b("", 12)))
		{
			line = reader.ᜂ();
			if (line != null)
			{
				// The lookup is built once and kept in the shared static VersionLookup.nog, so
				// later documents reuse it.
				if (VersionLookup.nog == null)
				{
					Dictionary<string, int> lookup = new Dictionary<string, int>(8);
					lookup.Add(PdfNamedAction.b("", 12), 0);
					lookup.Add(PdfNamedAction.b("", 12), 1);
					lookup.Add(PdfNamedAction.b("", 12), 2);
					lookup.Add(PdfNamedAction.b("", 12), 3);
					lookup.Add(PdfNamedAction.b("", 12), 4);
					lookup.Add(PdfNamedAction.b("", 12), 5);
					lookup.Add(PdfNamedAction.b("", 12), 6);
					lookup.Add(PdfNamedAction.b("", 12), 7);
					VersionLookup.nog = lookup;
				}

				int index;
				if (VersionLookup.nog.TryGetValue(line, out index))
				{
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
							// Only a 1.2 header disables incremental update, and only when called
							// with updateStructure set, as ReadVersion does during loading.
							if (updateStructure)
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

	private sprᯨ CreateCatalog()
	{
		sprᯨ catalog = new sprᯨ(this, CrossTable.ᜊ());
		// The catalog wrapper is registered against the cross table's catalog dictionary before
		// the modification check runs.
		PdfObjects.ᜀ((IPdfPrimitive)CrossTable.ᜊ(), (IPdfPrimitive)catalog);
		sprᾅ catalogDictionary = catalog;
		if (catalogDictionary != null)
		{
			DetectModifications(catalogDictionary);
		}
		return catalog;
	}

	private void DetectModifications(sprᾅ catalog)
	{
		// Two catalog entries are checked in turn, each stored inline or behind an indirect
		// reference; if the resolved dictionary holds either of its two keys, IsModified is set
		// and the second check is skipped.
		if (catalog.ᜆ(PdfNamedAction.b("", 5)))
		{
			if (catalog.ᜈ(PdfNamedAction.b("", 5)) is PdfIndirectReference)
			{
				PdfIndirectReference reference = catalog.ᜈ(PdfNamedAction.b("", 5)) as PdfIndirectReference;
				sprᾅ dictionary = reference.ᜅ() as sprᾅ;
				if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", 5)) || dictionary.ᜆ(PdfNamedAction.b("", 5))))
					IsModified = true;
			}
			else if (catalog.ᜈ(PdfNamedAction.b("", 5)) is sprᾅ)
			{
				sprᾅ dictionary = catalog.ᜈ(PdfNamedAction.b("", 5)) as sprᾅ;
				if (dictionary.ᜆ(PdfNamedAction.b("", 5)) || dictionary.ᜆ(PdfNamedAction.b("", 5)))
					IsModified = true;
			}
		}

		if (IsModified)
			return;

		if (!catalog.ᜆ(PdfNamedAction.b("", 5)))
			return;

		if (catalog.ᜈ(PdfNamedAction.b("", 5)) is PdfIndirectReference)
		{
			PdfIndirectReference reference = catalog.ᜈ(PdfNamedAction.b("", 5)) as PdfIndirectReference;
			sprᾅ dictionary = reference.ᜅ() as sprᾅ;
			if (dictionary != null && (dictionary.ᜆ(PdfNamedAction.b("", 5)) || dictionary.ᜆ(PdfNamedAction.b("", 5))))
				IsModified = true;
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 5)) is sprᾅ)
		{
			sprᾅ dictionary = catalog.ᜈ(PdfNamedAction.b("", 5)) as sprᾅ;
			if (dictionary.ᜆ(PdfNamedAction.b("", 5)) || dictionary.ᜆ(PdfNamedAction.b("", 5)))
				IsModified = true;
		}
	}

	private void SyncDocumentInformation()
	{
		sprᾅ info = null;
		IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 13));
		if (infoEntry != null)
		{
			if (infoEntry is PdfIndirectReference)
			{
				info = PdfCrossReferenceTable.ᜂ(infoEntry) as sprᾅ;
			}
			else
			{
				// An entry that is not a reference is wrapped in a new one so that both cases
				// resolve the same way.
				PdfIndirectReference reference = new PdfIndirectReference(infoEntry);
				info = PdfCrossReferenceTable.ᜂ(reference) as sprᾅ;
			}
		}

		// Only for encrypted documents with XMP metadata: each info entry that exists is
		// overwritten with the matching non-empty XMP value when the two differ; the two date
		// values are written with a format string.
		if (info != null && m_isEncrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata metadata = Catalog.ᜉ();

			if (info.ᜆ(PdfNamedAction.b("", 13))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 13)) as spr᩸).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 13), new spr᩸(metadata.PDFSchema.ᜅ()));
			}

			if (info.ᜆ(PdfNamedAction.b("", 13))
				&& metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 13)) as spr᩸).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 13), new spr᩸(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}

			if (info.ᜆ(PdfNamedAction.b("", 13))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 13)) as spr᩸).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 13), new spr᩸(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}

			if (info.ᜆ(PdfNamedAction.b("", 13))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 13)) as spr᩸).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 13), new spr᩸(metadata.BasicSchema.ᜌ()));
			}

			if (info.ᜆ(PdfNamedAction.b("", 13))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 13)) as spr᩸).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 13), new spr᩸(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 13))));
			}

			if (info.ᜆ(PdfNamedAction.b("", 13))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 13)) as spr᩸).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 13), new spr᩸(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 13))));
			}
		}

		if (info != null)
		{
			// Built after the XMP sync, so the cached information reflects the overwritten
			// entries.
			docInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ᜀ((IPdfPrimitive)info, ((sprᵫ)docInfo).ᜀ());
		}
	}

	private bool CheckEncryption()
	{
		bool encrypted = false;
		sprᾅ trailer = CrossTable.ᜋ();
		sprᾅ encrypt = CrossTable.ᜇ();

		if (encrypt != null)
		{
			// With no password given, an empty string is tried, so documents with an empty user
			// password still open.
			if (m_openPassword == null)
				m_openPassword = string.Empty;

			IPdfPrimitive id = trailer.ᜈ(PdfNamedAction.b("", 18));
			// An encrypted document without an ID array in the trailer is rejected; the first ID
			// element is what the password check uses.
			if (id == null)
				throw new PdfDocumentException(PdfNamedAction.b("", 18));

			sprṒ idArray = id as sprṒ;
			spr᩸ firstId = idArray.ᜂ(0) as spr᩸;
			encrypted = true;
			spr᩺ encryptor = new spr᩺();
			if (encrypt != null && encrypt.ᜆ(PdfNamedAction.b("", 18)))
			{
				encryptor.ᜁ((encrypt.ᜈ(PdfNamedAction.b("", 18)) as spr᫂).ᜃ());
			}
			encryptor.ᜁ(encrypt);

			if (!encryptor.ᜀ(m_openPassword, firstId))
			{
				// On a wrong password the document is closed first, releasing the stream, before
				// the exception is thrown.
				Close(true);
				throw new PdfDocumentException(PdfNamedAction.b("", 18));
			}

			// After the password is accepted, the security object is attached to the document and
			// the encryptor to the cross table, so later object reads go through it.
			encrypt.ᜃ(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			base.ᜀ(security);
			CrossTable.ᜀ(encryptor);
		}
		return encrypted;
	}

	private sprᾅ GetAcroFormDictionary()
	{
		sprᯨ catalog = Catalog;
		sprᾅ acroForm = PdfCrossReferenceTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 13))) as sprᾅ;
		sprṒ fields = new sprṒ();
		// Without a fields array the empty array stays in place; then, or when the array is empty,
		// the dictionary is resolved again from the keyed catalog entry when that entry exists.
		if (acroForm != null && acroForm.ᜆ(PdfNamedAction.b("", 13)))
		{
			fields = acroForm.ᜈ(PdfNamedAction.b("", 13)) as sprṒ;
		}
		if (catalog.ᜆ(PdfNamedAction.b("", 13)) && fields.ᜈ() == 0)
		{
			acroForm = PdfCrossReferenceTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 13))) as sprᾅ;
		}
		return acroForm;
	}

	/// <summary>
	/// gets name dictionary.
	/// </summary>
	/// <returns></returns>
	private sprᾅ GetNameDictionary()
	{
		sprᯨ catalog = Catalog;
		return PdfCrossReferenceTable.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 15))) as sprᾅ;
	}

	private void WriteDocument(PdfWriter writer)
	{
		// Order matters: page labels must be rebuilt before the cross table writes its objects,
		// and the cross-reference writer is created only after those objects are written.
		writer.ᜀ(this);
		if (m_ReplaceNumbers)
			BuildPageNumberTree();
		CrossTable.ᜅ(writer);
		PdfCrossReferenceWriter crossReferenceWriter = new PdfCrossReferenceWriter(writer);
		base.ᜀ(crossReferenceWriter);
	}

	private void CopyOriginalBytes(PdfWriter writer)
	{
		long length = m_stream.Length;
		// The whole source is read into one buffer and written first, so an incremental update
		// follows the original bytes unchanged.
		byte[] data = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(data, 0, (int)length);
		writer.ᜀ(data);
	}

	private Stream MyOpenStream(Stream oInStream)
	{
		byte[] data = new byte[oInStream.Length];
		oInStream.Position = 0L;
		oInStream.Read(data, 0, data.Length);
		// Trailing zero bytes are dropped before copying; for example, a 10-byte input ending in 3
		// zero bytes becomes a 7-byte stream.
		int last = data.Length - 1;
		while (data[last] == 0)
		{
			last--;
		}
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		// The caller's stream is disposed here, so it cannot be used after the constructor
		// returns.
		oInStream.Dispose();
		return result;
	}

	#endregion
}
