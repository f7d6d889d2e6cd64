/*
 * Loads an existing PDF from a path, a byte array or a stream, and exposes its form, bookmarks,
 * attachments, conformance level and signatures. Each constructor copies its input into a
 * MemoryStream with trailing zero bytes dropped, and hands that copy to Load. Load installs the
 * object table, the parser, the encryption state, the catalog, the file version and the tagged
 * flag, in that order. Save either appends to a copy of the original bytes or writes through a
 * temporary PdfDocumentWriter and then restores the loaded one. The signature helpers find
 * signature fields through Form and read byte ranges from m_input.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class PdfFileDocument : PdfDocumentBase, IDisposable
{
	#region 字段

	/// <summary>
	/// Set only by the password constructors; Load passes it by ref to Security.dpj, which decides
	/// m_isEncrypted.
	/// </summary>
	private string m_password;
	/// <summary>
	/// The trimmed in-memory copy built in CreateStream(Stream), not the caller's stream. Version
	/// headers, signed byte ranges and incremental saves all read from it.
	/// </summary>
	private Stream m_input;
	private bool m_isEncrypted;
	private PdfFormWidget m_formWidgte;
	/// <summary>
	/// Makes sure LoadWidgetFields runs at most once, even though Form can rebuild while
	/// m_formWidgte stays null.
	/// </summary>
	private bool m_formFieldsLoaded;
	private PdfBookmarkCollection m_bookmarksCollection;
	/// <summary>
	/// When true, Dispose closes m_input. The (Stream, string) constructor leaves it false.
	/// </summary>
	private bool m_closeStream;
	/// <summary>
	/// Makes Dispose run its body once, whether it is reached from Dispose6 or from the finalizer.
	/// </summary>
	private bool m_closed;
	/// <summary>
	/// Receives the non-incremental save in WriteToFile; Dispose closes it and sets it to null.
	/// </summary>
	private MemoryStream workStream = new MemoryStream();
	private PdfColorSpace m_colorSpace;
	private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
	private string m_label;
	private PdfPageNumber m_startPageNumber;
	private PdfPageNumberCollection m_printPageNumbers;
	/// <summary>
	/// Set by the StartPageNumber setter; SaveDocument calls WritePageReferences only when it is
	/// true.
	/// </summary>
	private bool m_printPageNumbersIndicated;
	private bool m_loaded;
	private string m_filePath;
	/// <summary>
	/// None means the level is not yet known, so the ConformanceLevel getter recomputes it on every
	/// read until a level is found or one is assigned.
	/// </summary>
	private PdfConformanceLevel m_pdfConform;
	/// <summary>
	/// Set when Save takes the incremental path, that is, copying the input and appending to it.
	/// </summary>
	private bool m_incrementalSaved;
	private bool m_modified;
	private DocumentSecurity m_security;
	#endregion

	#region 属性

	#region 内部属性

	internal bool IsLoaded
	{
		get { return m_loaded; }
	}

	internal void SetLoaded(bool value)
	{
		m_loaded = value;
	}

	internal string Label
	{
		get { return m_label; }
	}

	internal void SetLabel(string value)
	{
		m_label = value;
	}

	/// <summary>
	/// Created on first access and then reused for the rest of the document's life.
	/// </summary>
	internal DocumentSecurity SecurityHandler
	{
		get
		{
			if ( m_security == null )
				m_security = new DocumentSecurity( this );
			return m_security;
		}
	}

	internal override bool IsEncrypted
	{
		get { return m_isEncrypted; }
	}

	#endregion

	#region 公共属性

	/// <summary>
	/// The setter does not replace anything: each assignment appends one entry to
	/// m_printPageNumbers. WritePageReferences later reads those entries by page tree kid index.
	/// </summary>
	public override PdfPageNumber StartPageNumber
	{
		get
		{
			return m_startPageNumber;
		}
		set
		{
			if (m_printPageNumbers == null)
			{
				m_printPageNumbers = new PdfPageNumberCollection();
			}
			m_printPageNumbersIndicated = true;
			m_printPageNumbers.Add(value);
		}
	}
	/// <summary>
	/// Built on first read. With no attachment dictionary in the catalog, CreateAttachments makes
	/// an empty collection and registers it. Otherwise the existing dictionary is wrapped with
	/// CrossTable and passed to Catalog.aoxd.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if ( m_attachments == null )
			{
				PdfDictionary attachments = GetAttachmentDictionary();
				if ( attachments == null )
				{
					CreateAttachments();
				}
				else
				{
					m_attachments = new PdfAttachmentCollection( attachments, CrossTable );
					Catalog.aoxd( m_attachments );
				}
			}
			return m_attachments;
		}
	}
	/// <summary>
	/// Any value other than CMYK or GrayScale is stored and reported as RGB, so an unset field
	/// reads back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if ( m_colorSpace == PdfColorSpace.CMYK )
				return PdfColorSpace.CMYK;

			if ( m_colorSpace == PdfColorSpace.GrayScale )
				return PdfColorSpace.GrayScale;

			return PdfColorSpace.RGB;
		}
		set
		{
			if ( value == PdfColorSpace.CMYK )
				m_colorSpace = PdfColorSpace.CMYK;
			else
				if ( value == PdfColorSpace.GrayScale )
					m_colorSpace = PdfColorSpace.GrayScale;
				else
					m_colorSpace = PdfColorSpace.RGB;
		}
	}

	public bool IsModified
	{
		get { return m_modified; }
	}

	public void SetModified(bool value)
	{
		m_modified = value;
	}

	/// <summary>
	/// Built on first read, in three steps. A dictionary from GetPageTreeRoot is wrapped if
	/// present. If there is none but the document is modified, a new widget is created, linked into
	/// the catalog by reference and registered. If there is still no widget, page annotations are
	/// scanned once.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if ( m_formWidgte == null )
			{
				PdfDictionary formDictionary = GetPageTreeRoot();
				if ( formDictionary != null )
				{
					m_formWidgte = new PdfFormWidget( formDictionary, CrossTable );
					Catalog.aoxd( m_formWidgte );
				}
				else if ( IsModified )
				{
					m_formWidgte = new PdfFormWidget( CrossTable );
					Catalog.jru( PdfNamedAction.b( "", 10 ), new PdfReference( m_formWidgte ) );
					Catalog.aoxd( m_formWidgte );
				}
				if ( m_formWidgte == null && !m_formFieldsLoaded )
				{
					m_formFieldsLoaded = true;
					LoadWidgetFields();
				}
				// The flag passed to bak comes from a boolean entry in the form dictionary. It is
				// false when that entry is missing or is not a PdfBoolean.
				if ( formDictionary != null && m_formWidgte != null )
				{
					if ( formDictionary.jrx( PdfNamedAction.b( "", 10 ) ) && formDictionary.jrm( PdfNamedAction.b( "", 10 ) ) is PdfBoolean )
						m_formWidgte.bak( ( formDictionary.jrm( PdfNamedAction.b( "", 10 ) ) as PdfBoolean ).abfd() );
					else
						m_formWidgte.bak( false );
				}
			}
			return m_formWidgte;
		}
	}
	/// <summary>
	/// Wraps and runs avft on the catalog's existing dictionary when Catalog.jrx finds the entry.
	/// Otherwise CreateBookmarks makes a new collection and links it into the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if ( m_bookmarksCollection == null )
			{
				if ( Catalog.jrx( PdfNamedAction.b( "", 11 ) ) )
				{
					PdfDictionary dic = PdfDocumentWriter.Dereference( Catalog.jrm( PdfNamedAction.b( "", 11 ) ) ) as PdfDictionary;
					m_bookmarksCollection = new PdfBookmarkCollection( dic, CrossTable );
					m_bookmarksCollection.avft();
				}
				else
				{
					m_bookmarksCollection = CreateBookmarks();
				}
			}
			return m_bookmarksCollection;
		}
	}

	public override PdfDocumentInformation DocumentInfo
	{
		get { return base.DocumentInformation; }
	}

	/// <summary>
	/// A cached level other than None is returned at once. Otherwise each output-intent item,
	/// direct or referenced, is checked by its subtype name. Items that are not dictionaries are
	/// skipped.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if (m_pdfConform != PdfConformanceLevel.None)
			{
				return m_pdfConform;
			}

			IVisibility outputIntents = Catalog.jrm(PdfNamedAction.b("", 16));
			if (outputIntents is PdfReference)
			{
				outputIntents = (outputIntents as PdfReference).alie();
			}
			PdfArray array = outputIntents as PdfArray;
			if (array != null)
			{
				for (int i = 0; i < array.aowo(); i++)
				{
					PdfDictionary dictionary = array.aown(i) as PdfDictionary;
					if (dictionary == null && array.aown(i) is PdfReference)
					{
						dictionary = (array.aown(i) as PdfReference).alie() as PdfDictionary;
					}
					if (dictionary == null)
					{
						continue;
					}
					PdfName subtype = dictionary.jrm(PdfNamedAction.b("", 16)) as PdfName;
					if (subtype.GetEncodedValue() == PdfNamedAction.b("", 16))
					{
						m_pdfConform = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetEncodedValue() == PdfNamedAction.b("", 16)
						&& DocumentInformation.Dictionary.jrx(PdfNamedAction.b("", 16))
						&& (DocumentInformation.Dictionary.jrm(PdfNamedAction.b("", 16)) as PdfStringObject).Value == PdfNamedAction.b("", 16))
					{
						m_pdfConform = PdfConformanceLevel.Pdf_X1A2001;
						break;
					}
				}
			}

			// The XMP metadata is consulted when there is no output-intent array, and also to
			// confirm an A1B result. If no XMP element matches, the level resets to None, even if
			// the output intents suggested A1B.
			if (array == null | m_pdfConform == PdfConformanceLevel.Pdf_A1B)
			{
				String str1 = PdfNamedAction.b("", 16);
				String str2 = PdfNamedAction.b("", 16);
				XmlElement xmlpdfarefix = DocumentInformation.XmpMetadata.Xmpmeta;
				Boolean xmpMetaData = false;
				//遍历所有的子节点
				foreach (XmlNode topM in xmlpdfarefix.ChildNodes)
				{
					foreach (XmlNode element in topM.ChildNodes)
					{
						XmlAttribute xmlAttribute = element.Attributes[str1];
						XmlAttribute xmlAttribute_1 = element.Attributes[str2];
						if (xmlAttribute != null && xmlAttribute_1 != null
							&& xmlAttribute.Value == PdfNamedAction.b("", 16)
							&& xmlAttribute_1.Value == PdfNamedAction.b("", 16))
						{
							m_pdfConform = PdfConformanceLevel.Pdf_A1B;
							xmpMetaData = true;
							break;
						}
						// Elements whose inner XML lacks "pdfaid" skip the child-element
						// comparisons below. The attribute comparison above has already run for
						// them.
						if (!element.InnerXml.Contains("pdfaid"))
						{
							continue;
						}
						if (element[str1] != null && element[str1].InnerText == PdfNamedAction.b("", 16)
							&& element[str2] != null && element[str2].InnerText == PdfNamedAction.b("", 16))
						{
							m_pdfConform = PdfConformanceLevel.Pdf_A1B;
							xmpMetaData = true;
							break;
						}
						if (element[str1] != null && element[str1].InnerText == PdfNamedAction.b("", 16)
							&& element[str2] != null && element[str2].InnerText == PdfNamedAction.b("", 16))
						{
							m_pdfConform = PdfConformanceLevel.Pdf_A1A;
							xmpMetaData = true;
							break;
						}
						if (element[str1] != null && element[str1].InnerText == PdfNamedAction.b("", 16)
							&& element[str2] != null && element[str2].InnerText == PdfNamedAction.b("", 16))
						{
							m_pdfConform = PdfConformanceLevel.Pdf_A2A;
							xmpMetaData = true;
							break;
						}
					}
					if (xmpMetaData)
					{
						break;
					}
				}
				// xmpMetaData breaks both loops on the first match, so the first matching element
				// decides the level.
				if (!xmpMetaData)
				{
					m_pdfConform = PdfConformanceLevel.None;
				}
			}

			return m_pdfConform;
		}
		set
		{
			m_pdfConform = value;
		}
	}
	#endregion

	#endregion

	#region 构造函数

	/// <summary>
	/// m_closeStream and m_filePath are set only after the chained constructor has run Load. The
	/// file stream itself is already disposed, because close is true.
	/// </summary>
	public PdfFileDocument(string filePath) : this(CreateStream(filePath), true)
	{
		m_closeStream = true;
		m_filePath = filePath;
	}

	public PdfFileDocument(string filePath, string enctryptPassword)
		: this(CreateStream(filePath), enctryptPassword)
	{
		m_closeStream = true;
		SetLabel(enctryptPassword);
		m_filePath = filePath;
	}

	public PdfFileDocument( byte[] buffer ) : this( CreateStream( buffer ), true )
	{
		m_closeStream = true;
	}

	public PdfFileDocument(byte[] buffer, string enctryptPassword)
		: this(CreateStream(buffer), enctryptPassword)
	{
		SetLabel(enctryptPassword);
		m_closeStream = true;
	}

	/// <summary>
	/// Load works only on the copy, so the caller's stream can be disposed right after copying when
	/// close is true.
	/// </summary>
	internal PdfFileDocument(Stream fs, bool close)
	{
		if ( fs == null )
			throw new System.ArgumentNullException( PdfNamedAction.b( "", 14 ) );
		else
		{
			Stream tempFile = CreateStream(fs);
			if (close)
			{
				fs.Dispose();
			}
			Load(tempFile);
		}
	}
	internal PdfFileDocument(Stream fs, string enctryptPassword, bool close)
	{
		if (fs == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 13));
		else
		{
			Stream tempFile = CreateStream(fs);
			if (close)
			{
				fs.Dispose();
			}

			m_password = enctryptPassword;
			Load(tempFile);
		}
	}
	/// <summary>
	/// The caller's stream is neither disposed nor kept. m_closeStream refers to the in-memory
	/// copy.
	/// </summary>
	public PdfFileDocument( Stream fs )
	{
		if ( fs == null )
			throw new System.ArgumentNullException( PdfNamedAction.b( "", 14 ) );

		Stream tempFile = CreateStream(fs);

		Load(tempFile);
		m_closeStream = true;
	}

	/// <summary>
	/// A null password is rejected here. m_closeStream stays false, so Dispose will not close
	/// m_input.
	/// </summary>
	public PdfFileDocument( Stream fs, string enctryptPassword )
	{
		if ( fs == null )
			throw new System.ArgumentNullException( PdfNamedAction.b( "", 14 ) );

		if ( enctryptPassword == null )
			throw new System.ArgumentNullException( PdfNamedAction.b( "", 14 ) );

		m_password = enctryptPassword;

		Stream tempFile = CreateStream(fs);
		
		Load(tempFile);
	}

	/// <summary>
	/// Passes false, so the page renderers are not disposed; the streams are still released.
	/// </summary>
	~PdfFileDocument()
	{
		Dispose(false);
	}

	#endregion

	#region 静态方法

	/// <summary>
	/// Read-only files are opened with OpenRead. Others are opened with FileShare.Read first, and
	/// OpenRead is tried again if that throws IOException.
	/// </summary>
	private static Stream CreateStream( string filename )
	{
		if (filename == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		if (!File.Exists(filename))
			throw new ArgumentException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));

		FileInfo file = new FileInfo(filename);
		bool readOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
		if (readOnly)
		{
			return file.OpenRead();
		}
		try
		{
			return file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		catch (IOException)
		{
			return file.OpenRead();
		}
	}

	/// <summary>
	/// Wraps the caller's array without copying it. The constructor then copies the contents once
	/// more through CreateStream(Stream).
	/// </summary>
	private static Stream CreateStream( byte[] buffer )
	{
		if ( buffer == null )
			throw new System.ArgumentNullException( PdfNamedAction.b( "", 8 ) );

		return new MemoryStream( buffer );
	}

	#endregion

	#region 方法

	/// <summary>
	/// Requires a writable m_input. The incremental test matches Save's, except that CanWrite
	/// replaces Save's version comparison. Otherwise the document is saved into workStream. When a
	/// path is known, the current bytes of m_input are written into that file, which is opened with
	/// FileMode.Open.
	/// </summary>
	public void WriteToFile()
	{
		m_input.Position = 0L;
		if (!m_input.CanWrite)
			throw new PdfException(PdfNamedAction.b("", 13));

		using (PdfStreamWriter writer = new PdfStreamWriter(m_input))
		{
			bool incremental = Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.aqnr())
				&& FileStructure.IncrementalUpdate
				&& m_input.CanWrite;
			if (incremental)
			{
				writer.SetPosition(0L);
				Save(m_input);
				return;
			}

			Save(workStream);
			if (!string.IsNullOrEmpty(m_filePath))
			{
				using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
				{
					int length = (int)m_input.Length;
					m_input.Position = 0L;
					byte[] buffer = new byte[length];
					m_input.Read(buffer, 0, length);
					file.Write(buffer, 0, length);
					file.Flush();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when a form widget already exists. Otherwise it creates one, links it into the
	/// catalog by reference and registers it with Catalog.aoxd.
	/// </summary>
	public void CreateFormWidget()
	{
		if (m_formWidgte == null)
		{
			m_formWidgte = new PdfFormWidget(CrossTable);
			Catalog.jru(PdfNamedAction.b("", 6), new PdfReference(m_formWidgte));
			Catalog.aoxd(m_formWidgte);
		}
	}

	/// <summary>
	/// An empty or null name and a form with no fields throw before the try block, so those
	/// exceptions are not wrapped. The signature dictionary may be direct or referenced. A missing
	/// one gives false.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 16));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 16));

		PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
		if (field == null)
			throw new ApplicationException(string.Format(PdfNamedAction.b("", 16), signatureName));

		PdfDictionary fieldDictionary = field.Dictionary;
		try
		{
			PdfDictionary signature;
			if (fieldDictionary.jrm(PdfNamedAction.b("", 16)) is PdfReference)
				signature = (fieldDictionary.jrm(PdfNamedAction.b("", 16)) as PdfReference).alie() as PdfDictionary;
			else
				signature = fieldDictionary.jrm(PdfNamedAction.b("", 16)) as PdfDictionary;

			if (signature == null)
				return false;

			PdfArray byteRange = signature.jrm(PdfNamedAction.b("", 16)) as PdfArray;
			byte[] signedBytes = GetSignedBytes(byteRange);
			// SignatureUtility.oyy builds a checker from the signature dictionary, and that
			// checker judges the bytes gathered from the ranges.
			bool valid = SignatureUtility.oyy(signature).__nef2d127de37b942baad06145(signedBytes);
			if (valid)
			{
				// A signature that checks out also has to cover the whole file. For a byte range
				// of 0 840 960 240, coveredLength is 960 + 240 = 1200. The result stays true only
				// if m_input is exactly 1200 bytes long, so any bytes appended after signing make
				// it false.
				int coveredLength = 0;
				if (byteRange.aowo() >= 2)
				{
					int offset = (byteRange.aown(byteRange.aowo() - 2) as PdfNumber).admf();
					int length = (byteRange.aown(byteRange.aowo() - 1) as PdfNumber).admf();
					coveredLength = offset + length;
				}
				if (m_input.Length != coveredLength)
					valid = false;
			}
			return valid;
		}
		catch (Exception)
		{
			// Any failure inside the try block, such as a missing byte range or a range outside
			// the file, is reported as an ArgumentException naming the signature.
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 16), signatureName));
		}
	}

	internal bool IsSignatureInvalid(string signatureName)
	{
		return !VerifySignature(signatureName);
	}

	/// <summary>
	/// Skips fields that are not signature fields. It matches first on Signature.SignatureName,
	/// then on a string entry in the field dictionary, and returns the first field that matches
	/// either way.
	/// </summary>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string signatureName)
	{
		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (field.Signature != null && field.Signature.SignatureName == signatureName)
				return field;
			if (dictionary == null || dictionary.jrm(PdfNamedAction.b("", 6)) == null)
				continue;
			if ((dictionary.jrm(PdfNamedAction.b("", 6)) as PdfStringObject).Value == signatureName)
				return field;
		}
		return null;
	}

	/// <summary>
	/// True when some signature field's array entry holds a dictionary whose string value matches,
	/// or when the catalog's permissions dictionary has the key. A form with no fields throws.
	/// Non-signature fields and dictionaries without the key are skipped.
	/// </summary>
	internal bool HasSignedFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 12));

		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.jrx(PdfNamedAction.b("", 12)))
				continue;
			PdfArray references = PdfDocumentWriter.Dereference(dictionary.jrm(PdfNamedAction.b("", 12))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (!reference.jrx(PdfNamedAction.b("", 12)))
					continue;
				if ((PdfDocumentWriter.Dereference(reference.jrm(PdfNamedAction.b("", 12))) as PdfStringObject).Value == PdfNamedAction.b("", 12))
					return true;
			}
		}

		PdfDictionary permissions = PdfDocumentWriter.Dereference(Catalog.jrm(PdfNamedAction.b("", 12))) as PdfDictionary;
		if (permissions == null || !permissions.jrx(PdfNamedAction.b("", 12)))
			return false;
		return true;
	}

	/// <summary>
	/// Uses the same matching as HasSignedFields, but removes each matching field from FieldsWidget
	/// while the indexed loop runs. Afterwards the key is deleted from the catalog's permissions
	/// dictionary with jry.
	/// </summary>
	internal void RemoveSignatureFields()
	{
		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 8));

		PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (!dictionary.jrx(PdfNamedAction.b("", 8)))
				continue;
			PdfArray references = PdfDocumentWriter.Dereference(dictionary.jrm(PdfNamedAction.b("", 8))) as PdfArray;
			foreach (PdfDictionary reference in references)
			{
				if (!reference.jrx(PdfNamedAction.b("", 8)))
					continue;
				if ((PdfDocumentWriter.Dereference(reference.jrm(PdfNamedAction.b("", 8))) as PdfStringObject).Value == PdfNamedAction.b("", 8))
					form.FieldsWidget.Remove(field);
			}
		}

		PdfDictionary permissions = PdfDocumentWriter.Dereference(Catalog.jrm(PdfNamedAction.b("", 8))) as PdfDictionary;
		if (permissions.jrx(PdfNamedAction.b("", 8)))
			permissions.jry(PdfNamedAction.b("", 8));
	}

	/// <summary>
	/// Returns null when no signature dictionary is found, when its entry is a PdfDirectObject, or
	/// when SignatureUtility throws. It never throws for a missing signature.
	/// </summary>
	internal byte[] GetSignatureBytes(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
			return null;

		byte[] result;
		try
		{
			IVisibility contents = signature.jrm(PdfNamedAction.b("", 12));
			if (contents is PdfDirectObject)
				result = null;
			else
				result = SignatureUtility.oyy(signature).__n19581e27de7ced00ff1ce50b();
		}
		catch
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Unlike GetSignatureBytes, a missing or unreadable entry becomes an ArgumentException naming
	/// the signature. Only the not-found case returns null.
	/// </summary>
	internal byte[] GetSignatureValue(string signatureName)
	{
		PdfDictionary signature = FindSignatureDictionary(signatureName);
		if (signature == null)
			return null;

		byte[] result;
		try
		{
			result = (signature.jrm(PdfNamedAction.b("", 3)) as PdfStringObject).GetByteBuffer();
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", 3), signatureName));
		}
		return result;
	}

	/// <summary>
	/// Walks FieldsWidget in order and stops at the first signature field whose string entry equals
	/// the name. Its signature entry is returned whether it is a reference or a direct dictionary.
	/// </summary>
	internal PdfDictionary FindSignatureDictionary(string signatureName)
	{
		if (signatureName == null || signatureName == "")
			throw new ArgumentException(PdfNamedAction.b("", 1));

		PdfFormWidget form = (PdfFormWidget)Form;
		if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
			throw new ApplicationException(PdfNamedAction.b("", 1));

		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget field = form.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary == null || dictionary.jrm(PdfNamedAction.b("", 1)) == null)
				continue;
			if (!((dictionary.jrm(PdfNamedAction.b("", 1)) as PdfStringObject).Value == signatureName))
				continue;
			if (dictionary.jrm(PdfNamedAction.b("", 1)) is PdfReference)
				return (dictionary.jrm(PdfNamedAction.b("", 1)) as PdfReference).alie() as PdfDictionary;
			return dictionary.jrm(PdfNamedAction.b("", 1)) as PdfDictionary;
		}
		return null;
	}

	/// <summary>
	/// Replaces any existing collection. Catalog.aoxn runs first, then the new collection is passed
	/// to smi on Catalog.aoxg().
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.aoxn();
		Catalog.aoxg().smi(m_attachments);
		return m_attachments;
	}
	/// <summary>
	/// Links the new collection into the catalog by a PdfReference and replaces any cached one.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarksCollection = new PdfBookmarkCollection();
		Catalog.jru( PdfNamedAction.b( "", 18 ), new PdfReference( m_bookmarksCollection ) );
		return m_bookmarksCollection;
	}
	/// <summary>
	/// cvg runs first. The incremental path needs four things: the security state matches the
	/// loaded encryption, there is no encryptor for which aqnr is true, IncrementalUpdate is on,
	/// and the version is unchanged since loading. It then writes the original bytes and appends
	/// the changes.
	/// </summary>
	public override void Save(Stream stream)
	{
		using (PdfStreamWriter file = new PdfStreamWriter(stream))
		{
			cvg();
			if (Security.Enabled == m_isEncrypted
				&& (!m_isEncrypted || !Security.Encryptor.aqnr())
				&& FileStructure.IncrementalUpdate
				&& ReadVersion(false) == FileStructure.Version)
			{
				CopyInputTo(file);
				m_incrementalSaved = true;
				SaveDocument(file);
				return;
			}

			// Full rewrite: CrossTable is swapped for a new writer seeded with the old object
			// count and trailer. Only catalog entries whose lowercased key matches are copied
			// over.
			PdfDocumentWriter table = CrossTable;
			this.cur(new PdfDocumentWriter(table.GetObjectCount(), table.GetOrCreateTrailer()));
			CrossTable.SetDocument(this);
			if (table.GetCatalog() != null)
			{
				foreach ( KeyValuePair<PdfName, IVisibility> pair in table.GetCatalog().jrw() )
				{
					if ( pair.Key != null && pair.Key.GetEncodedValue().ToLower() == PdfNamedAction.b( "", 18 ) )
					{
						CrossTable.GetCatalog().jrw().Add( pair.Key, pair.Value );
					}
				}
			}
			try
			{
				SaveDocument(file);
			}
			finally
			{
				// Restoring the loaded table in finally keeps the document usable for later saves
				// and reads, even when writing throws.
				this.cur(table);
			}
		}
	}

	/// <summary>
	/// A form is created only when there is at least one field to add. Each field is then added
	/// against the destination page dp.
	/// </summary>
	internal override void AddFields(PdfDocumentBase cd, PdfPageBase dp, List<PdfField> dfs)
	{
		if (dfs.Count > 0)
		{
			if (Form == null)
			{
				CreateFormWidget();
			}
		}

		for (int i = 0, len = dfs.Count; i < len; i++)
		{
			PdfField field = dfs[i];
			Form.Fields.baz(field, dp);
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase cd, PdfPageBase pbase, List<PdfArray> rhs)
	{
		return Pages.Add(cd, pbase, rhs);
	}

	/// <summary>
	/// Guarantees a non-null form by creating a widget when Form yields none.
	/// </summary>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			CreateFormWidget();
		}
		return Form;
	}

	#region IDispose接口成员
	/// <summary>
	/// Suppressing finalization stops a second Dispose(false) from running later.
	/// </summary>
	public override void Dispose6()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		if (m_closed)
		{
			return;
		}
		m_closed = true;

		// Page renderers are disposed only on the explicit path, not from the finalizer.
		if (disposing && Pages.Count > 0)
		{
			for (int num = 0; num < Pages.Count; num++)
			{
				PdfPageBase p = Pages[num];
				PageImage imageProcessor = p.RenderPage;
				if (imageProcessor != null)
				{
					imageProcessor.Dispose();
				}
			}
		}

		if (m_closeStream && m_input != null)
		{
			m_input.Close();
			m_input.Dispose();
		}
		if (workStream != null)
		{
			workStream.Close();
			workStream = null;
		}
		// Clearing these references makes the lazy getters rebuild, or fail, instead of using
		// released objects.
		m_input = null;
		m_formWidgte = null;
		MPages = null;
		m_bookmarksCollection = null;
	}
	#endregion

	/// <summary>
	/// Clears the sections before base.Close, then disposes this document.
	/// </summary>
	public override void Close(bool completely)
	{
		this.m_sections = null;
		base.Close(completely);
		this.Dispose();
	}

	/// <summary>
	/// A shallow copy: the clone shares m_input, workStream, the form and the collections with this
	/// instance, but has its own m_closed flag.
	/// </summary>
	public override object Clone()
	{
		return this.MemberwiseClone();
	}
	/// <summary>
	/// Builds an array of pairs for each kid of the page tree root: a running start index, then the
	/// entry for that kid. For kids holding 3 and 2 pages, the indices are 0 and 3. Null entries in
	/// m_printPageNumbers are replaced by a default PdfPageNumber.
	/// </summary>
	internal void WritePageReferences()
	{
		PdfDictionary labels = Catalog.jrm(PdfNamedAction.b("", 19)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.jrl(PdfNamedAction.b("", 19), labels);
		}
		PdfArray res = new PdfArray();
		labels.jrl(PdfNamedAction.b("", 19), res);
		IVisibility pagesReference = Catalog.jrm(PdfNamedAction.b("", 19));
		PdfDictionary pagesDictionary = CrossTable.ResolveObject(pagesReference) as PdfDictionary;
		PdfArray pagesArray = pagesDictionary.jrm(PdfNamedAction.b("", 19)) as PdfArray;
		int count = 0;
		for (int i = 0; i < pagesArray.aowo(); i++)
		{
			PdfPageNumber pn = m_printPageNumbers[i];
			if (pn == null)
			{
				pn = new PdfPageNumber();
			}
			res.Add(new PdfNumber(count));
			PdfReference r = pagesArray.aown(i) as PdfReference;
			PdfDictionary pdfDictionary = CrossTable.ResolveObject(r) as PdfDictionary;
			count += (pdfDictionary.jrm(PdfNamedAction.b("", 19)) as PdfArray).aowo();
			res.Add(((IActionCollection)pn).__n6b86b273ff34fce19d6b804e());
		}
	}
	#endregion

	#region 内部方法

	/// <summary>
	/// Returns at once when PdfPageBase.cyp is set. A scratch form recognizes fields in each page's
	/// terminal annotations. m_formWidgte is created and registered on the first recognized field,
	/// then receives every annotation and field that follows.
	/// </summary>
	private void LoadWidgetFields()
	{
		PdfFormWidget form = new PdfFormWidget(CrossTable);
		PdfField field = null;
		if (PdfPageBase.cyp)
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
				field = form.FieldsWidget.axsa(annotation);
				if (field == null)
				{
					continue;
				}
				if (m_formWidgte == null)
				{
					m_formWidgte = new PdfFormWidget(CrossTable);
					Catalog.aoxd(m_formWidgte);
				}
				m_formWidgte.TerminalFields.Add(annotation);
				m_formWidgte.FieldsWidget.axsa(field);
			}
		}
	}

	/// <summary>
	/// The first pass checks each offset/length pair against the input length and sums the lengths.
	/// For 0 100 200 50 in a 300-byte file, the total is 150. The second pass copies each range
	/// into the next free position of the result.
	/// </summary>
	private byte[] GetSignedBytes(PdfArray array)
	{

		byte[] returnArray;
		int arrayLength = 0;
		long inputLength = m_input.Length;
		long totalLength = 0L;

		for (int i = 0; i < array.aowo() / 2; i++)
		{
			int rangeOffset = (array.aown(2 * i) as PdfNumber).admf();
			int rangeLength = (array.aown(2 * i + 1) as PdfNumber).admf();
			if (rangeOffset < 0 || rangeLength < 0 || (long)rangeOffset + rangeLength > inputLength)
				throw new PdfException("The byte range lies outside the document.");
			totalLength += rangeLength;
			if (totalLength > inputLength)
				throw new PdfException("The byte range exceeds the document length.");
		}

		arrayLength = (int)totalLength;

		returnArray = new byte[arrayLength];
		arrayLength = 0;

		for (int i = 0; i < array.aowo() / 2; i++)
		{
			readFromFile(returnArray, (array.aown(2 * i) as PdfNumber).admf(), arrayLength, (array.aown(2 * i + 1) as PdfNumber).admf());
			arrayLength += (array.aown(2 * i + 1) as PdfNumber).admf();
		}

		return returnArray;

	}


	/// <summary>
	/// Saves and restores m_input.Position, so callers that are reading the stream keep their
	/// place.
	/// </summary>
	private int readFromFile(byte[] bufferArray, int offset, int destinationOffset, int length)
	{
		long remember;
		remember = m_input.Position;

		m_input.Seek(offset, SeekOrigin.Begin);
		int read = m_input.Read(bufferArray, destinationOffset, length);

		m_input.Seek(remember, SeekOrigin.Begin);

		return read;
	}

	/// <summary>
	/// The stream must be readable and seekable. An empty object table is installed before the
	/// parser is built. When Parser.gse is false, an entry table is read and passed to gsn.
	/// Encryption is decided before the catalog is built. The version is read after the catalog
	/// exists, because ReadVersion consults it.
	/// </summary>
	private void Load(Stream stream)
	{
		if (!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));

		m_input = stream;
		PdfObjectTable objects = new PdfObjectTable();
		this.cur(objects);
		m_sections = new PdfSectionCollection(this);
		PdfDocumentWriter table = new PdfDocumentWriter(stream, this);
		if (!table.Parser.gse)
		{
			StreamIndexReader reader = new StreamIndexReader(stream, table.Parser);
			Dictionary<long, ObjectParser.ObjectEntry> entries = reader.ReadEntryTable();
			table.Parser.gsn(entries, table);
		}
		this.cur(table);
		m_isEncrypted = Security.dpj(ref m_password);
		this.cur(CreateCatalog());
		LoadFileVersion();
		ReadTaggedFlag();
		if (Catalog.jrx(PdfNamedAction.b("", 13)))
		{
			IVisibility entry = Catalog.jrm(PdfNamedAction.b("", 13));
			if (entry is PdfBoolean && (entry as PdfBoolean).abfd())
			{
				ProcessCatalogFlag();
			}
		}
	}

	private void ProcessCatalogFlag()
	{
	}

	/// <summary>
	/// Changes TaggedPdf only when the trailer dictionary holds the key; otherwise the current
	/// value is kept.
	/// </summary>
	private void ReadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.Trailer.jrm(PdfNamedAction.b("", 17)) as PdfDictionary;
		if (markInfo != null && markInfo.jrx(PdfNamedAction.b("", 17)))
		{
			PdfBoolean marked = markInfo.jrm(PdfNamedAction.b("", 17)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.abfd();
		}
	}

	/// <summary>
	/// LoadFile is true only while the version is read. Passing true lets a 1.2 header turn off
	/// IncrementalUpdate.
	/// </summary>
	private void LoadFileVersion()
	{
		FileStructure.LoadFile = true;
		FileStructure.Version = ReadVersion(true);
		FileStructure.LoadFile = false;
	}

	/// <summary>
	/// The version defaults to 1.5 when the first line lacks the prefix, when there is no second
	/// line, or when no value matches. A catalog version replaces the header value when
	/// string.Compare ranks the header below it.
	/// </summary>
	private PdfVersion ReadVersion(bool updateStructure)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfLineReader reader = new PdfLineReader(m_input);
		reader.aevf(0L);
		string header = reader.aevh();
		string catalogVersion = string.Empty;
		if (Catalog != null && Catalog.jrx(PdfNamedAction.b("", 0)))
		{
			IVisibility entry = Catalog.jrm(PdfNamedAction.b("", 0));
			if (entry is PdfReference)
			{
				entry = (entry as PdfReference).alie();
			}
			catalogVersion = string.Concat(PdfNamedAction.b("", 0), (entry as PdfName).GetEncodedValue());
		}

		if (!header.StartsWith(PdfNamedAction.b("", 0)))
			return version;
		header = reader.aevh();
		if (header == null)
			return version;
		if (catalogVersion != string.Empty && string.Compare(header, catalogVersion) < 0)
			header = catalogVersion;

		if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_0;
		else if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_1;
		else if (header == PdfNamedAction.b("", 0))
		{
			version = PdfVersion.Version1_2;
			// Only the load-time call changes the file structure. Save passes false, so checking
			// the version has no side effects.
			if (updateStructure)
				FileStructure.IncrementalUpdate = false;
		}
		else if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_3;
		else if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_4;
		else if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_5;
		else if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_6;
		else if (header == PdfNamedAction.b("", 0))
			version = PdfVersion.Version1_7;

		return version;
	}

	/// <summary>
	/// The catalog is built from the trailer and handed to PdfObjects.jso before InspectCatalog can
	/// set IsLoaded.
	/// </summary>
	private PdfAcroForm CreateCatalog()
	{
		PdfAcroForm catalog = new PdfAcroForm(this, CrossTable.Trailer);
		PdfObjects.jso(CrossTable.Trailer, catalog);
		InspectCatalog(catalog);
		return catalog;
	}

	/// <summary>
	/// Sets IsLoaded when the first catalog entry, direct or referenced, holds the key. The second
	/// entry is checked the same way, but only when the first did not already set the flag.
	/// </summary>
	private void InspectCatalog(PdfDictionary catalog)
	{
		if (catalog.jrx(PdfNamedAction.b("", 12)))
		{
			if (catalog.jrm(PdfNamedAction.b("", 12)) is PdfReference)
			{
				PdfDictionary target = (catalog.jrm(PdfNamedAction.b("", 12)) as PdfReference).alie() as PdfDictionary;
				if (target != null && target.jrx(PdfNamedAction.b("", 12)))
					SetLoaded(true);
			}
			else if (catalog.jrm(PdfNamedAction.b("", 12)) is PdfDictionary)
			{
				PdfDictionary target = catalog.jrm(PdfNamedAction.b("", 12)) as PdfDictionary;
				if (target.jrx(PdfNamedAction.b("", 12)) || target.jrx(PdfNamedAction.b("", 12)))
					SetLoaded(true);
			}
		}

		if (IsLoaded || !catalog.jrx(PdfNamedAction.b("", 12)))
			return;

		if (catalog.jrm(PdfNamedAction.b("", 12)) is PdfReference)
		{
			PdfDictionary entry = (catalog.jrm(PdfNamedAction.b("", 12)) as PdfReference).alie() as PdfDictionary;
			if (entry != null && (entry.jrx(PdfNamedAction.b("", 12)) || entry.jrx(PdfNamedAction.b("", 12))))
				SetLoaded(true);
		}
		else if (catalog.jrm(PdfNamedAction.b("", 12)) is PdfDictionary)
		{
			PdfDictionary entry = catalog.jrm(PdfNamedAction.b("", 12)) as PdfDictionary;
			if (entry.jrx(PdfNamedAction.b("", 12)) || entry.jrx(PdfNamedAction.b("", 12)))
				SetLoaded(true);
		}
	}

	/// <summary>
	/// Resolves the catalog entry to a dictionary and reads its array. When that array is empty and
	/// the catalog has the entry, the dictionary is resolved again. Returns null when no dictionary
	/// results.
	/// </summary>
	internal PdfDictionary GetPageTreeRoot()
	{
		PdfAcroForm catalog = Catalog;
		PdfDictionary form = PdfDocumentWriter.Dereference(catalog.jrm(PdfNamedAction.b("", 1))) as PdfDictionary;
		PdfArray fields = new PdfArray();
		if (form != null && form.jrx(PdfNamedAction.b("", 1)))
		{
			fields = form.jrm(PdfNamedAction.b("", 1)) as PdfArray;
		}
		if (catalog.jrx(PdfNamedAction.b("", 1)) && fields.aowo() == 0)
		{
			form = PdfDocumentWriter.Dereference(catalog.jrm(PdfNamedAction.b("", 1))) as PdfDictionary;
		}
		return form;
	}

	private PdfDictionary GetAttachmentDictionary()
	{
		PdfAcroForm catalog = Catalog;
		return PdfDocumentWriter.Dereference(catalog.jrm(PdfNamedAction.b("", 4))) as PdfDictionary;
	}

	/// <summary>
	/// The order matters: the writer first receives the document, then page labels are written if
	/// any were set, then CrossTable writes. A DocumentSaveState wrapping the writer is installed
	/// at the end.
	/// </summary>
	private void SaveDocument(PdfStreamWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(this);
		if (m_printPageNumbersIndicated)
		{
			WritePageReferences();
		}
		CrossTable.SaveDocument(writer);
		this.cur(new DocumentSaveState(writer));
	}

	/// <summary>
	/// Copies the entire input, so the incremental save's appended objects follow the original
	/// bytes unchanged.
	/// </summary>
	private void CopyInputTo(PdfStreamWriter writer)
	{
		long length = m_input.Length;
		byte[] buffer = new byte[length];
		m_input.Position = 0L;
		m_input.Read(buffer, 0, (int)length);
		writer.WriteBytes(buffer);
	}

	/// <summary>
	/// Reads the whole stream from position 0 in one Read, then drops trailing zero bytes. A
	/// 10-byte stream ending in two zeros gives an 8-byte copy. The returned stream's position is
	/// left at the end of the written data.
	/// </summary>
	private Stream CreateStream( Stream fs )
	{
		byte[] data = new byte[fs.Length];
		fs.Position = 0L;
		fs.Read(data, 0, data.Length);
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
	#endregion
}
