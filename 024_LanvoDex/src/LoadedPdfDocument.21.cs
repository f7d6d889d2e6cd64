/*
 * Opens an existing PDF from a path, byte array or stream and gives access to parts of it backed
 * by the catalog: attachments, form, bookmarks, document information and conformance level. Most
 * of these are built lazily on first access. Every constructor funnels into Load, which keeps the
 * source stream, builds the cross-reference table, checks the open password, reads the catalog,
 * then reads document information, version and mark info. m_stream is shared by saving, signature
 * byte-range reads and header parsing, each of which repositions it. Saving either writes through
 * a fresh cross-reference table or appends an incremental update after a copy of the original
 * bytes.
 */
using System;
using System.IO;
using LanvoDex;
using LanvoDex.Exceptions;
using System.Collections.Generic;
using LanvoDex.Widget;
using LanvoDex.Attachments;
using LanvoDex.Security;
using LanvoDex.Graphics;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Bookmarks;
using LanvoDex.Actions;
using LanvoDex.Fields;

internal class LoadedPdfDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by CheckFormDictionary when the catalog's form dictionary holds either of the
	/// two keys it tests; nothing here resets it to false.
	/// </summary>
	private bool m_isLoaded;

	/// <summary>
	/// Returned by the PageNumber getter; the setter writes to m_pageNumbers instead.
	/// </summary>
	private PdfPageNumber m_pageNumber;

	/// <summary>
	/// Read by RebuildCrossReference by the position of each kid of the page tree root, one label
	/// per kid.
	/// </summary>
	private PdfPageNumberCollection m_pageNumbers;

	/// <summary>
	/// Set by the PageNumber setter so that SaveDocument calls RebuildCrossReference before
	/// writing.
	/// </summary>
	private bool m_pageNumbersChanged;

	/// <summary>
	/// Filled by the password constructors through Password; the value that CheckEncryption
	/// actually tests is m_openPassword.
	/// </summary>
	private string m_password;

	private PdfAttachmentCollection m_attachments;

	private PdfColorSpace m_colorSpace;

	private PdfFormWidget m_form;

	private PdfBookmarkCollection m_bookmarks;

	private PdfConformanceLevel m_conformanceLevel;

	/// <summary>
	/// Set only by the path and byte-array constructors, after Load has run; Dispose(bool) closes
	/// m_stream only when this is true.
	/// </summary>
	private bool m_ownsStream;

	private string m_fileName;

	/// <summary>
	/// Read by CheckEncryption during Load; a null value is replaced there by an empty string
	/// before the check.
	/// </summary>
	private string m_openPassword;

	/// <summary>
	/// Created by both stream constructors; SaveToFile saves into it before touching m_stream.
	/// </summary>
	private MemoryStream m_memoryStream;

	/// <summary>
	/// The readable, seekable source given to Load; the cross table, ReadVersion, ReadByteRange and
	/// CopyOriginalData all read from it.
	/// </summary>
	private Stream m_stream;

	/// <summary>
	/// Result of CheckEncryption at load time; Save compares it with Security.Enabled to decide
	/// whether to rebuild.
	/// </summary>
	private bool m_isEncrypted;

	/// <summary>
	/// Guards Dispose(bool) so that a second call, or the finalizer after an explicit dispose, does
	/// nothing.
	/// </summary>
	private bool m_disposed;

	/// <summary>
	/// Usually filled during Load by UpdateDocumentInformation; the DocumentInformation getter
	/// fills it on demand otherwise.
	/// </summary>
	private PdfDocumentInformation m_documentInformation;

	internal bool IsLoaded
	{
		get
		{
			return m_isLoaded;
		}
		set
		{
			m_isLoaded = value;
		}
	}

	public override PdfPageNumber PageNumber
	{
		
		get
		{
			return m_pageNumber;
		}
		
		// Each assignment appends the value to m_pageNumbers, created on first use, and flags the
		// change for the next save; the getter keeps returning m_pageNumber.
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}
	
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

	public override PdfAttachmentCollection Attachments
	{
		
		// Built only when the catalog entry resolves to a dictionary; otherwise it stays null, so
		// every call reads the catalog again until CreateAttachments supplies a collection.
		get
		{
			if (m_attachments == null)
			{
				PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary != null)
				{
					m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
					Catalog.SetAttachments(m_attachments);
				}
			}
			return m_attachments;
		}
	}
	
	public override PdfColorSpace ColorSpace
	{
		
		get
		{
			// Only RGB, CMYK and GrayScale are kept; any other stored or assigned value is
			// reported or stored as RGB.
			if (m_colorSpace == PdfColorSpace.RGB || m_colorSpace == PdfColorSpace.CMYK || m_colorSpace == PdfColorSpace.GrayScale)
			{
				return m_colorSpace;
			}
			return PdfColorSpace.RGB;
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
	
	public override PdfForm Form
	{
		
		get
		{
			// On first access, when widget parsing is not skipped, it walks every page of the
			// document that owns the form's cross table and parses that page's widgets, so the
			// first read can touch all pages. It stays null when the catalog has no form
			// dictionary.
			if (m_form == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary != null)
				{
					m_form = new PdfFormWidget(formDictionary, CrossTable);
					Catalog.SetForm(m_form);
					if (!PdfPageBase.SkipWidgetParsing)
					{
						LoadedPdfDocument document = m_form.CrossTable.GetDocument() as LoadedPdfDocument;
						for (int i = 0; i < document.Pages.Count; i++)
						{
							PdfPageWidget pageWidget = document.Pages[i] as PdfPageWidget;
							if (pageWidget != null)
							{
								pageWidget.ParseWidgets();
							}
						}
					}
				}
			}
			return m_form;
		}
		
	}

	public override PdfBookmarkCollection Bookmarks
	{
		
		get
		{
			// When the catalog has the outline entry, the dereferenced dictionary is read into a
			// collection. Otherwise CreateBookmarks registers a new, empty collection in the
			// catalog, so merely reading this property changes the catalog of a document without
			// bookmarks.
			if (m_bookmarks == null)
			{
				if (Catalog.ContainsKey(PdfNamedAction.Decrypt("ۜᾞ㓠夢㖤樦ⲨⲪ", 14)))
				{
					PdfDictionary outlines = CrossReferenceStream.Dereference(Catalog.GetValue(PdfNamedAction.Decrypt("ۜᾞ㓠夢㖤樦ⲨⲪ", 14))) as PdfDictionary;
					m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.ReadBookmarks();
				}
				else
				{
					m_bookmarks = CreateBookmarks();
				}
			}
			return m_bookmarks;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		
		set
		{
			m_conformanceLevel = value;
		}
		
		// A level other than None that is already stored is returned at once. Otherwise the
		// output-intent array is scanned, and then the XMP metadata, which can confirm or cancel a
		// Pdf_A1B result.
		get
		{
			if (m_conformanceLevel != PdfConformanceLevel.None)
			{
				return m_conformanceLevel;
			}
			PdfArray outputIntents = Catalog.GetValue(PdfNamedAction.Decrypt("ۨᾞ央ॱ᜴ᨶᄸᬺ❼Ⳬ❮㤠夢♤", 12)) as PdfArray;
			if (outputIntents != null)
			{
				// Items that are not dictionaries are skipped; the first intent that matches ends
				// the loop with Pdf_A1B, or with Pdf_X1A2001 when the document information also
				// carries the tested entry and value.
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					PdfDictionary intent = outputIntents.GetItem(i) as PdfDictionary;
					if (intent == null)
					{
						continue;
					}
					PdfName subtype = intent.GetValue(PdfNamedAction.Decrypt("ۨ᠘", 12)) as PdfName;
					if (subtype.GetName() == PdfNamedAction.Decrypt("۠┠⣢☤ࠦ⛨⻪∬⇮⳰㓲ㇴ", 12))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetName() == PdfNamedAction.Decrypt("", 12) && DocumentInformation.Dictionary.ContainsKey(PdfNamedAction.Decrypt("۠┠⣢☤ࠦ⛨⻪∬⇮⳰", 12)))
					{
						PdfString version = DocumentInformation.Dictionary.GetValue(PdfNamedAction.Decrypt("۠┠⣢☤ࠦ⛨⻪∬⇮⳰", 12)) as PdfString;
						if (version.GetText() == PdfNamedAction.Decrypt(" ", 12))
						{
							m_conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
				// Any outcome other than Pdf_A1B, including None when no intent matched, is
				// returned here. A Pdf_A1B match, like a missing intent array, goes on to the XMP
				// check below.
				if (m_conformanceLevel != PdfConformanceLevel.Pdf_A1B)
				{
					return m_conformanceLevel;
				}
			}
			string text = PdfNamedAction.Decrypt("۲┴⣠☠ॖᜈᠨᨦᄬᄮᡰᬲ❴⛦", 12);
			string text2 = PdfNamedAction.Decrypt("ۦᾜيᴬᵄ", 12);
			XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool flag = false;
			// Walks two levels of the XMP root's children. A node matches either by carrying both
			// named attributes with the tested values, or by containing the tested text and child
			// elements whose inner text has those values.
			foreach (XmlNode xmlNode in xmpmeta.ChildNodes)
			{
				foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
				{
					XmlAttribute xmlAttribute = xmlNode2.Attributes[text];
					XmlAttribute xmlAttribute2 = xmlNode2.Attributes[text2];
					if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.Decrypt("ۨᾜᴦᵨ", 12) && xmlAttribute2.Value == PdfNamedAction.Decrypt("", 12))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
					if (xmlNode2.InnerXml.Contains(PdfNamedAction.Decrypt("۬┮夰☲ॴᜈᠨ", 12)) && xmlNode2[text].InnerText == PdfNamedAction.Decrypt("", 12) && xmlNode2[text2].InnerText == PdfNamedAction.Decrypt("ۨᾜᴦᵨ", 12))
					{
						m_conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						flag = true;
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
			// With no XMP match the level becomes None, which also cancels a Pdf_A1B taken from
			// the output intents.
			if (!flag)
			{
				m_conformanceLevel = PdfConformanceLevel.None;
			}
			return m_conformanceLevel;
		}
	}

	/// <summary>
	/// OpenFile's stream passes through the Stream constructor, which replaces it with a trimmed
	/// in-memory copy, so later writes land in memory; m_fileName lets SaveToFile copy them back to
	/// disk.
	/// </summary>
	public LoadedPdfDocument(string filename) : this(OpenFile(filename))
	{
		m_ownsStream = true;
		m_fileName = filename;
	}
	
	/// <summary>
	/// Chains to the password stream constructor, which loads the file stream directly without
	/// trimming it.
	/// </summary>
	public LoadedPdfDocument(string filename, string password) : this(OpenFile(filename), password)
	{
		m_ownsStream = true;
		Password = password;
		m_fileName = filename;
	}
	
	/// <summary>
	/// CreateStream wraps the array, and the Stream constructor then copies it again with its
	/// trailing zero bytes removed.
	/// </summary>
	public LoadedPdfDocument(byte[] file) : this(CreateStream(file))
	{
		m_ownsStream = true;
	}
	
	public LoadedPdfDocument(byte[] file, string password) : this(CreateStream(file), password)
	{
		Password = password;
		m_ownsStream = true;
	}
	
	/// <summary>
	/// The caller's stream is consumed: TrimStream disposes it and Load works on the returned
	/// MemoryStream, so the caller must not use the stream afterwards.
	/// </summary>
	public LoadedPdfDocument(Stream file)
	{
		m_memoryStream = new MemoryStream();
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("挱⍠⸢", 9));
		}
		Stream stream = TrimStream(file);
		Load(stream);
	}
	
	/// <summary>
	/// m_openPassword must be set before Load, because CheckEncryption inside Load tests it. Unlike
	/// the single-argument constructor, the stream is loaded as given.
	/// </summary>
	public LoadedPdfDocument(Stream file, string password)
	{
		m_memoryStream = new MemoryStream();
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("●ᄱᜢश䘤❦ᠨᜪ☬鈮쬰鞲ᄴ", 12));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("●ᄱᜢश䘤❦ᠨᜪ☬鈮쬰鞲ᄴ", 12));
		}
		m_openPassword = password;
		Load(file);
	}

	/// <summary>
	/// The finalizer skips page renderers, but still closes m_stream when m_ownsStream is set.
	/// </summary>
	~LoadedPdfDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// A file marked read-only is opened for reading only. Otherwise it tries read-write access
	/// while letting others read, and falls back to read-only when that open throws IOException. A
	/// read-only stream later makes SaveToFile throw, because CanWrite is false.
	/// </summary>
	private static Stream OpenFile(string filename)
	{
		FileInfo fi;
		bool flag;
		FileStream fileStream = null;
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("❠ᬢ㰤⎦", 0));
		}
		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.Decrypt("", 0), PdfNamedAction.Decrypt("", 0));
		}
		fi = new FileInfo(filename);
		flag = ((fi.Attributes & FileAttributes.ReadOnly) != 0);
		if (flag)
		{
			return fi.OpenRead();
		}
		try
		{
			fileStream = fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			fileStream = fi.OpenRead();
		}
		return fileStream;
	}
	
	/// <summary>
	/// Wraps the array in a MemoryStream over that same buffer; the Stream constructor then copies
	/// it through TrimStream.
	/// </summary>
	private static Stream CreateStream(byte[] file)
	{
		if (file == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("❨ᐪ㐬⌮↰ᜲဴ―䐶ⴸీᠺ᜼❾⿀㐂⮄", 9));
		}
		MemoryStream result = new MemoryStream(file);
		return result;
	}

	/// <summary>
	/// In incremental mode the writer appends SaveDocument's output at the current end of m_stream.
	/// Otherwise Save rewrites m_stream from offset 0. The stream must be writable in both cases,
	/// or PdfException is thrown.
	/// </summary>
	public void SaveToFile()
	{
		Save(m_memoryStream);
		if (!m_stream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.Decrypt("挦੬䢮⟰Ⅎ⳴ㇶ㻸౺呼̾蘀", 7));
		}
		PdfWriter writer = new PdfWriter(m_stream);
		try
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				SaveDocument(writer);
			}
			else
			{
				writer.SetPosition(0L);
				Save(m_stream);
			}
			// When the document came from a path, m_stream is an in-memory copy, so its whole
			// content is copied into the file opened for writing.
			if (!string.IsNullOrEmpty(m_fileName))
			{
				FileStream fileStream = new FileStream(m_fileName, FileMode.Open, FileAccess.Write);
				try
				{
					int num = (int)m_stream.Length;
					m_stream.Position = 0L;
					byte[] array = new byte[num];
					m_stream.Read(array, 0, num);
					fileStream.Write(array, 0, num);
					fileStream.Flush();
				}
				finally
				{
					if (fileStream != null)
					{
						((IDisposable)fileStream).Dispose();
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
	
	public void CreateFormWidget()
	{
		// Does nothing when a form already exists. Otherwise the new form is put into the catalog
		// both as a reference-holder property and through SetForm.
		if (m_form == null)
		{
			m_form = new PdfFormWidget(CrossTable);
			Catalog.SetProperty(PdfNamedAction.Decrypt("ࠐᾠ㐢䚤攦ᮨ䲪䪬", 13), new PdfReferenceHolder((IPdfWrapper)m_form));
			Catalog.SetForm(m_form);
		}
	}
	
	/// <summary>
	/// Null or empty names, and a form with no fields, throw before the lookup. Every failure
	/// inside the try, including a missing dictionary or byte range, surfaces as an
	/// ArgumentException that carries signatureName.
	/// </summary>
	internal override bool VerifySignature(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.Decrypt("怰ᄢ", 10));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.Decrypt("卡⁦≨㰪䂬旮ᠰⲲ☴㠶择", 10));
		}
		PdfSignatureFieldWidget pdfSignatureFieldWidget = FindSignatureField(pdfFormWidget, signatureName);
		if (pdfSignatureFieldWidget == null)
		{
			throw new ApplicationException(string.Format(PdfNamedAction.Decrypt("惰ሢ살", 10), signatureName));
		}
		PdfDictionary fieldDictionary = pdfSignatureFieldWidget.Dictionary;
		try
		{
			PdfDictionary signatureDictionary;
			// The signature value may be stored directly or behind a reference, so both forms are
			// resolved to a dictionary.
			if (fieldDictionary.GetValue(PdfNamedAction.Decrypt("卨⁪≬㰮䂰旲ᠲ", 10)) is PdfReferenceHolder)
			{
				signatureDictionary = (fieldDictionary.GetValue(PdfNamedAction.Decrypt("卨⁪≬㰮䂰旲ᠲ", 10)) as PdfReferenceHolder).GetObject() as PdfDictionary;
			}
			else
			{
				signatureDictionary = fieldDictionary.GetValue(PdfNamedAction.Decrypt("卨⁪≬㰮䂰旲ᠲ", 10)) as PdfDictionary;
			}
			// Two keys are tried in turn for the byte-range array; ReadByteRange then gathers the
			// signed bytes from m_stream.
			PdfArray byteRange = signatureDictionary.GetValue(PdfNamedAction.Decrypt("ྴႶᏸ᐀ःፄ→⠨ᄪ❬ᘮ❰晲破习究Ꝺ६쥺쩼", 10)) as PdfArray;
			if (byteRange == null)
			{
				byteRange = signatureDictionary.GetValue(PdfNamedAction.Decrypt("", 10)) as PdfArray;
			}
			byte[] data = ReadByteRange(byteRange);
			PdfSignatureFieldWidget nextSignatureField = FindNextSignatureField(pdfFormWidget, signatureName);
			PdfDictionary nextDictionary = nextSignatureField.Dictionary;
			// When FindNextSignatureField yields a field whose name entry differs from
			// signatureName, the bytes from that field's byte-range entry are handed to this
			// signature's verifier instead of the bytes read above.
			if (nextDictionary != null && nextDictionary.GetValue(PdfNamedAction.Decrypt("", 10)) != null && (nextDictionary.GetValue(PdfNamedAction.Decrypt("", 10)) as PdfString).GetText() != signatureName)
			{
				byteRange = nextDictionary.GetValue(PdfNamedAction.Decrypt("", 10)) as PdfArray;
				if (byteRange == null)
				{
					byteRange = nextDictionary.GetValue(PdfNamedAction.Decrypt("", 10)) as PdfArray;
				}
				byte[] array = ReadByteRange(byteRange);
				return PdfSignatureVerifier.Create(signatureDictionary).Verify(array);
			}
			return PdfSignatureVerifier.Create(signatureDictionary).Verify(data);
		}
		catch
		{
			throw new ArgumentException(string.Format(PdfNamedAction.Decrypt("惰ሢ살", 10), signatureName));
		}
	}
	
	/// <summary>
	/// A linear scan of FieldsWidget that skips widgets of other types; it returns the first
	/// signature widget whose name entry equals signatureName, or null.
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
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary != null && dictionary.GetValue(PdfNamedAction.Decrypt("ो᠞ආภᠦ๤❨ᠪርᄮᐰⶲⲴᐸ直猼績ᵈ㜊", 1)) != null && (dictionary.GetValue(PdfNamedAction.Decrypt("ो᠞ആภᠢ๤", 1)) as PdfString).GetText() == signatureName)
			{
				return field;
			}
		}
		return null;
	}
	
	/// <summary>
	/// On a match it returns the widget at i + 1 cast to a signature widget, which is null when
	/// that widget is of another type, or the match itself when it is last. With no match it
	/// returns the last widget's cast, which may also be null. For example, with [sigA, text, sigB]
	/// and "sigA" the result is null.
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
			PdfDictionary dictionary = field.Dictionary;
			if (dictionary != null && dictionary.GetValue(PdfNamedAction.Decrypt("ᄪॢ⡘經筬᙮⇰䴲", 8)) != null && (dictionary.GetValue(PdfNamedAction.Decrypt("ᄪॢ⡘經筬᙮", 8)) as PdfString).GetText() == signatureName)
			{
				if (i != form.FieldsWidget.Count - 1)
				{
					return form.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
				}
				return field;
			}
		}
		return field;
	}
	
	/// <summary>
	/// Same lookup as FindSignatureField, done inline. It returns the contents that
	/// PdfSignatureVerifier extracts for the first matching field, and null when no field matches.
	/// </summary>
	internal byte[] GetSignatureContents(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.Decrypt("僒ޔॖั२", 9));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.Decrypt("卒Ҕ֖٘ښܜⱞ≠璢筤ᛦᗨপᶬ느㫲", 9));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null)
			{
				continue;
			}
			if (dictionary.GetValue(PdfNamedAction.Decrypt("ࠎхցሆၠȄἦℨ⛪⌬प⦮ᠰឲ⁴晶㕸獺穼ⱾՀ稂咄漆쑈䥊", 9)) == null)
			{
				continue;
			}
			if ((dictionary.GetValue(PdfNamedAction.Decrypt("ࠎхցሆၠȄἦℨ⛪⌬प⦮ᠰឲ⁴晶㕸", 9)) as PdfString).GetText() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signatureDictionary;
				if (dictionary.GetValue(PdfNamedAction.Decrypt("ࠎхցሆၠȄἦℨ⛪⌬प⦮ᠰឲ⁴晶㕸獺穼ⱾՀ稂咄漆쑈䥊祌铎뽐넒", 9)) is PdfReferenceHolder)
				{
					signatureDictionary = (dictionary.GetValue(PdfNamedAction.Decrypt("ࠎхցሆၠȄἦℨ⛪⌬प⦮ᠰឲ⁴晶㕸獺穼ⱾՀ稂咄漆쑈䥊祌铎뽐넒", 9)) as PdfReferenceHolder).GetObject() as PdfDictionary;
				}
				else
				{
					signatureDictionary = dictionary.GetValue(PdfNamedAction.Decrypt("ࠎхցሆၠȄἦℨ⛪⌬प⦮ᠰឲ⁴晶㕸獺穼ⱾՀ稂咄漆쑈䥊祌铎뽐넒", 9)) as PdfDictionary;
				}
				byte[] result = PdfSignatureVerifier.Create(signatureDictionary).GetContents();
				return result;
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.Decrypt("僘", 9), signatureName));
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same lookup again; it returns the raw bytes of one string entry of the signature dictionary.
	/// Conversion failures become an ArgumentException that carries the name.
	/// </summary>
	internal byte[] GetSignatureHash(string signatureName)
	{
		if (signatureName == null || signatureName == "")
		{
			throw new ArgumentException(PdfNamedAction.Decrypt("䜌்추醮撰➼퉲蘴", 1));
		}
		PdfFormWidget pdfFormWidget = (PdfFormWidget)Form;
		if (pdfFormWidget != null && (pdfFormWidget.FieldsWidget == null || pdfFormWidget.FieldsWidget.Count == 0))
		{
			throw new ApplicationException(PdfNamedAction.Decrypt("崌猎Ք尐榒琔痖琘Ҙऺㄼᖾ掀繂㣄㮆", 1));
		}
		for (int i = 0; i < pdfFormWidget.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget pdfSignatureFieldWidget = pdfFormWidget.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (pdfSignatureFieldWidget == null)
			{
				continue;
			}
			PdfDictionary dictionary = pdfSignatureFieldWidget.Dictionary;
			if (dictionary == null)
			{
				continue;
			}
			if (dictionary.GetValue(PdfNamedAction.Decrypt("廙㘛䜝⤟污㠣䐥⤧簩㜫崭⌯䨱㐳≵睷䈹", 1)) == null)
			{
				continue;
			}
			if ((dictionary.GetValue(PdfNamedAction.Decrypt("ҁ㐃㌅华䬇⸉簋㔍㤏㼑㜓汕㔗簙", 1)) as PdfString).GetText() != signatureName)
			{
				continue;
			}
			try
			{
				PdfDictionary signatureDictionary;
				if (dictionary.GetValue(PdfNamedAction.Decrypt("ྌᝎၐᅒ", 1)) is PdfReferenceHolder)
				{
					signatureDictionary = (dictionary.GetValue(PdfNamedAction.Decrypt("ྌᝎၐᅒ", 1)) as PdfReferenceHolder).GetObject() as PdfDictionary;
				}
				else
				{
					signatureDictionary = dictionary.GetValue(PdfNamedAction.Decrypt("ྌᝎၐᅒ", 1)) as PdfDictionary;
				}
				byte[] result = (signatureDictionary.GetValue(PdfNamedAction.Decrypt("ྌᝎၐᅒᡔḖ猘", 1)) as PdfString).GetBytes();
				return result;
			}
			catch
			{
				throw new ArgumentException(string.Format(PdfNamedAction.Decrypt("䜜䵞ᱠ▢㩤㱦偨ᑪ㙬确票キ甴栶璸᡺隼难颀禂", 1), signatureName));
			}
		}
		return null;
	}
	
	/// <summary>
	/// byteRange holds pairs of start and count. The first pass checks every pair, and the running
	/// total, against the stream length before anything is allocated. Example: for [0,100,300,50]
	/// on a 400-byte stream, 300 ≤ 400 − 50 passes and a 150-byte buffer gets bytes 0–99, then
	/// bytes 300–349 at offset 100. An odd trailing item is ignored because the loop runs to count
	/// / 2.
	/// </summary>
	private byte[] ReadByteRange(PdfArray byteRange)
	{
		long streamLength = m_stream.Length;
		long length = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue();
			int count = (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
			if (start < 0 || count < 0 || start > streamLength - count)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
			length += count;
			if (length > streamLength)
			{
				throw new ArgumentOutOfRangeException("byteRange");
			}
		}
		byte[] array = new byte[length];
		int offset = 0;
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			ReadData(array, (byteRange.GetItem(2 * i) as PdfNumber).GetIntValue(), offset, (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue());
			offset += (byteRange.GetItem(2 * i + 1) as PdfNumber).GetIntValue();
		}
		return array;
	}
	
	/// <summary>
	/// Restores m_stream's previous position after reading, so code that shares the stream is not
	/// moved by signature reads.
	/// </summary>
	private int ReadData(byte[] buffer, int position, int offset, int count)
	{
		long oldPosition = m_stream.Position;
		m_stream.Seek(position, SeekOrigin.Begin);
		int result = m_stream.Read(buffer, offset, count);
		m_stream.Seek(oldPosition, SeekOrigin.Begin);
		return result;
	}

	/// <summary>
	/// Replaces any existing collection with an empty one and makes sure the names dictionary
	/// exists before setting its embedded files.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNamesIfNone();
		Catalog.GetNames().SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}
	
	/// <summary>
	/// Replaces any existing bookmark collection with an empty one that the catalog references; the
	/// Bookmarks getter also calls this when the document has none.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarks()
	{
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(PdfNamedAction.Decrypt("۾㎀椂弄ज᝶ᘈ䎊䮌懎㈐㘒㸔栖礘㘚⼜䔞", 14), new PdfReferenceHolder((IPdfWrapper)m_bookmarks));
		return m_bookmarks;
	}

	/// <summary>
	///  Saves the document to the specified stream.
	/// </summary>
	/// <param name="stream">The stream to write to.</param>
	public override void Save(Stream stream)
	{
		// A full rebuild is needed when encryption was turned on or off since loading, when the
		// encryptor changed, when incremental update is off, or when the header version differs
		// from FileStructure.Version.
		CrossReferenceStream crossTable = null;
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			CheckPagesPresence();
			bool rebuild = Security.Enabled != m_isEncrypted
				|| (m_isEncrypted && Security.Encryptor.IsChanged())
				|| !FileStructure.IncrementalUpdate
				|| ReadVersion(false) != FileStructure.Version;
			if (rebuild)
			{
				// The rebuild writes through a fresh cross-reference table, sized from the old
				// count and carrying the old encryption dictionary. The finally block restores the
				// original table so that later reads still resolve against the loaded file.
				crossTable = CrossTable;
				base.SetCrossTable(new CrossReferenceStream(crossTable.GetCount(), crossTable.GetEncryptionDictionary()));
				CrossTable.SetDocument(this);
				try
				{
					SaveDocument(writer);
				}
				finally
				{
					base.SetCrossTable(crossTable);
				}
			}
			else
			{
				// The incremental path first copies the loaded bytes unchanged, then appends the
				// new objects after them.
				CopyOriginalData(writer);
				SaveDocument(writer);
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
	
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		// A form is created only when there is at least one field to add; every field is then
		// added to the form together with its page.
		if (fields.Count > 0 && Form == null)
		{
			CreateFormWidget();
		}
		for (int i = 0; i < fields.Count; i++)
		{
			PdfField field = fields[i];
			Form.Fields.Add(field, page);
		}
	}
	
	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fields)
	{
		PdfPageBase result = Pages.ImportPage(document, page, fields);
		return result;
	}

	public override PdfDocumentInformation DocumentInformation
	{
		
		// Falls back to the base class's information when the trailer has no information
		// dictionary; the result is cached either way.
		get
		{
			if (m_documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.GetTrailer();
				PdfDictionary info = CrossReferenceStream.Dereference(trailer.GetValue(PdfNamedAction.Decrypt("⊺⮼≾⊀Ⰲ☄❆Ⰸⴚ⫝̸⽦⩴㰬㠰㾲㨴⋶⏸㑺㹼⛾㟀㗂㳄⎆⸲ℊ≌⠎", 16))) as PdfDictionary;
				if (info != null)
				{
					m_documentInformation = new PdfDocumentInformation(info, Catalog);
				}
				else
				{
					m_documentInformation = base.DocumentInformation;
				}
			}
			return m_documentInformation;
		}
	}

	internal override PdfForm GetForm()
	{
		// Guarantees a form, creating an empty one in the catalog when the document has none.
		PdfFormWidget pdfFormWidget = Form as PdfFormWidget;
		if (pdfFormWidget == null)
		{
			CreateFormWidget();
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
	/// m_disposed is set first, so repeated calls do nothing. Page renderers are released only on
	/// an explicit dispose, and the stream is closed only when owned. References to the stream,
	/// form, pages and bookmarks are cleared in every case, so the instance cannot be used
	/// afterwards.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (m_disposed)
		{
			return;
		}
		m_disposed = true;
		if (disposing && Pages.Count > 0)
		{
			for (int i = 0; i < Pages.Count; i++)
			{
				PdfPageBase page = Pages[i];
				PageRenderer renderer = page.RenderPage;
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
		}
		if (m_ownsStream && m_stream != null)
		{
			m_stream.Close();
			m_stream.Dispose();
		}
		m_stream = null;
		m_form = null;
		MPages = null;
		m_bookmarks = null;
	}

	public override void Close(bool dispose)
	{
		// The sections are dropped before the base close; Dispose then runs as well.
		// CheckEncryption calls this on a wrong password just before it throws.
		m_sections = null;
		base.Close(dispose);
		Dispose();
	}
	
	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A new object that is a copy of this instance.</returns>
	/// <remarks>The method does a shallow copy.
	/// In another wonds, value types of the new copy have a copy of the original value 
	/// but reference types of the new copy refer to the same object as the original object refers.</remarks>
	public override object Clone()
	{
		// The copy shares m_stream, the cross table and the catalog, so disposing either instance
		// affects both, and closes the stream when m_ownsStream is set.
		return MemberwiseClone();
	}

	/// <summary>
	/// Writes a page-labels number array into the catalog, creating the dictionary when it is
	/// missing, with one pair per kid of the page tree root: start index, then label. Example: kids
	/// holding 3 and 2 pages give [0, label0, 3, label1]. A null entry in m_pageNumbers becomes a
	/// default PdfPageNumber.
	/// </summary>
	internal void RebuildCrossReference()
	{
		PdfDictionary pageLabels = Catalog.GetValue(PdfNamedAction.Decrypt("螲ⲴȶԸκᬰѾ㌬い᠚ຠⴂ㜄㘆", 16)) as PdfDictionary;
		if (pageLabels == null)
		{
			pageLabels = new PdfDictionary();
			Catalog.SetValue(PdfNamedAction.Decrypt("螲ⲴȶԸκᬰѾ㌬い᠚ຠⴂ㜄㘆", 16), pageLabels);
		}
		PdfArray numbers = new PdfArray();
		pageLabels.SetValue(PdfNamedAction.Decrypt("", 16), numbers);
		IPdfPrimitive pagesReference = Catalog.GetValue(PdfNamedAction.Decrypt("Ӷޜἡ༠Ꭴᱶⵑ≨᭄㍆䯈", 16));
		PdfDictionary pages = CrossTable.GetObject(pagesReference) as PdfDictionary;
		PdfArray kids = pages.GetValue(PdfNamedAction.Decrypt("", 16)) as PdfArray;
		int pageIndex = 0;
		for (int i = 0; i < kids.GetCount(); i++)
		{
			PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new PdfPageNumber();
			}
			numbers.Add(new PdfNumber(pageIndex));
			PdfReferenceHolder kidReference = kids.GetItem(i) as PdfReferenceHolder;
			PdfDictionary kid = CrossTable.GetObject(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.GetValue(PdfNamedAction.Decrypt("투ჺʼ", 16)) as PdfArray;
			pageIndex += kidPages.GetCount();
			numbers.Add(((IPdfWrapper)pageNumber).GetElement());
		}
	}

	internal override bool IsEncrypted
	{
		// Fixed during Load and not updated when security settings change; Save compares the two.
		get
		{
			return m_isEncrypted;
		}
	}
	
	private void Load(Stream stream)
	{
		// A stream that cannot seek is rejected, because parsing and saving jump around m_stream.
		if (!stream.CanRead || !stream.CanSeek)
		{
			throw new ArgumentException(PdfNamedAction.Decrypt("䜐಄ػꅬ≮㏰㓲戴俶᱊", 1), PdfNamedAction.Decrypt("", 1));
		}
		m_stream = stream;
		PdfMainObjectCollection objects = new PdfMainObjectCollection();
		base.SetMainObjectCollection(objects);
		m_sections = new PdfSectionCollection(this);
		// The cross table is bound to this document before CheckEncryption runs, so the encryptor
		// installed there is in place when ReadCatalog reads catalog objects.
		CrossReferenceStream crossTable = new CrossReferenceStream(stream);
		crossTable.SetDocument(this);
		base.SetCrossTable(crossTable);
		m_isEncrypted = CheckEncryption();
		base.SetCatalog(ReadCatalog());
		// Runs after the catalog is set, because it reads XMP metadata through Catalog.
		UpdateDocumentInformation();
		UpdateVersion();
		ReadMarkInfo();
	}
	
	private void ReadMarkInfo()
	{
		// Copies the boolean flag from the catalog's mark-info dictionary into
		// FileStructure.TaggedPdf; the setting is left as is when the entry is absent.
		PdfDictionary markInfo = CrossTable.GetDocumentCatalog().GetValue(PdfNamedAction.Decrypt("⎲⇴生ox⒠䋢嶤㊦䒨䤪樬䲮ްቲᴴ吶䚸➺ᾼἀν", 15)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(PdfNamedAction.Decrypt("ۺ晼㋾⎀ⳂⳄ㇆㻈", 15)))
		{
			PdfBoolean marked = markInfo.GetValue(PdfNamedAction.Decrypt("ۺ晼㋾⎀ⳂⳄ㇆㻈", 15)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}
	
	private void UpdateVersion()
	{
		// Calls ReadVersion with updateStructure set, so a load-time header can switch incremental
		// updates off.
		FileStructure.Version = ReadVersion(true);
	}
	
	/// <summary>
	/// Parses the header with a new reader positioned at offset 0. Version1_5 is the result when
	/// the first token does not match or the version token is unrecognized. Only the Version1_2
	/// branch changes FileStructure, and only when updateStructure is true; Save passes false, so
	/// its comparison has no side effects.
	/// </summary>
	private PdfVersion ReadVersion(bool updateStructure)
	{
		PdfVersion result = PdfVersion.Version1_5;
		PdfReader reader = new PdfReader(m_stream);
		reader.SetPosition(0L);
		string text = reader.ReadToken();
		if (text.StartsWith(PdfNamedAction.Decrypt("㓐敒᎔⊖ᘘ✚罜᩾⾠㗢㫤Ὤ⫨㹪⿬搮⌰扲扴㫶玸Ꮺ梀㊂", 2)))
		{
			text = reader.ReadToken();
			if (text != null)
			{
				if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_0;
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_1;
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_2;
					if (updateStructure)
					{
						FileStructure.IncrementalUpdate = false;
					}
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_3;
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_4;
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_5;
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_6;
				}
				else if (text == PdfNamedAction.Decrypt("", 2))
				{
					result = PdfVersion.Version1_7;
				}
			}
		}
		return result;
	}

	private PdfCatalog ReadCatalog()
	{
		// Registers the catalog dictionary with its wrapper so that lookups of that dictionary
		// resolve to this PdfCatalog.
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetDocumentCatalog());
		PdfObjects.Register(CrossTable.GetDocumentCatalog(), catalog);
		CheckFormDictionary(catalog);
		return catalog;
	}
	
	/// <summary>
	/// The form dictionary may be reached through a reference or stored inline; both paths test the
	/// same pair of keys and only ever set IsLoaded to true.
	/// </summary>
	private void CheckFormDictionary(PdfDictionary catalog)
	{
		if (!catalog.ContainsKey(PdfNamedAction.Decrypt("", 11)))
		{
			return;
		}
		if (catalog.GetValue(PdfNamedAction.Decrypt("", 11)) is PdfReferenceHolder)
		{
			PdfReferenceHolder holder = catalog.GetValue(PdfNamedAction.Decrypt("", 11)) as PdfReferenceHolder;
			PdfDictionary form = holder.GetObject() as PdfDictionary;
			if (form != null && form.ContainsKey(PdfNamedAction.Decrypt("ݰ఺ʼ౼ಾ଀", 11)))
			{
				IsLoaded = true;
				return;
			}
			if (form != null && form.ContainsKey(PdfNamedAction.Decrypt("ݰ఺಴ɶ౸಺୼", 11)))
			{
				IsLoaded = true;
			}
		}
		else if (catalog.GetValue(PdfNamedAction.Decrypt("", 11)) is PdfDictionary)
		{
			PdfDictionary form = catalog.GetValue(PdfNamedAction.Decrypt("", 11)) as PdfDictionary;
			if (form.ContainsKey(PdfNamedAction.Decrypt("ݰఴ಺ʼ౼ಾ଀", 11)))
			{
				IsLoaded = true;
				return;
			}
			if (form.ContainsKey(PdfNamedAction.Decrypt("ݰ఺಴ɶ౸಺୼", 11)))
			{
				IsLoaded = true;
			}
		}
	}
	
	private void UpdateDocumentInformation()
	{
		PdfDictionary info = null;
		// A trailer value that is not already a reference holder is wrapped in one, so that
		// CrossReferenceStream.Dereference handles both forms.
		IPdfPrimitive infoReference = CrossTable.GetTrailer().GetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁⇃⟅⥇≉⅋➍⽏⏑☓⛕ⵗ≙", 18));
		if (infoReference != null)
		{
			if (infoReference is PdfReferenceHolder)
			{
				info = CrossReferenceStream.Dereference(infoReference) as PdfDictionary;
			}
			else
			{
				PdfReferenceHolder holder = new PdfReferenceHolder(infoReference);
				info = CrossReferenceStream.Dereference(holder) as PdfDictionary;
			}
		}
		// Only for encrypted files with XMP metadata: each information entry that already exists
		// is overwritten with the matching XMP value when that value is non-empty and differs.
		// Dates are written with the given format string.
		if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
		{
			XmpMetadata xmpMetadata = Catalog.GetMetadata();
			if (info.ContainsKey(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁⇃⟅⥇≉⅋➍⽏⏑☓⛕ⵗ≙", 18)) && xmpMetadata.PDFSchema != null
				&& xmpMetadata.PDFSchema.GetProducer() != string.Empty
				&& xmpMetadata.PDFSchema.GetProducer() != (info.GetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁⇃⟅⥇≉⅋➍⽏⏑☓⛕ⵗ≙", 18)) as PdfString).GetText())
			{
				info.SetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁⇃⟅⥇≉⅋➍⽏⏑☓⛕ⵗ≙", 18), new PdfString(xmpMetadata.PDFSchema.GetProducer()));
			}
			if (info.ContainsKey(PdfNamedAction.Decrypt("❢↤", 18)) && xmpMetadata.DublinCoreSchema != null
				&& xmpMetadata.DublinCoreSchema.GetCreator().GetItems() != null
				&& xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0] != string.Empty
				&& xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0] != (info.GetValue(PdfNamedAction.Decrypt("❢↤", 18)) as PdfString).GetText())
			{
				info.SetValue(PdfNamedAction.Decrypt("❢↤", 18), new PdfString(xmpMetadata.DublinCoreSchema.GetCreator().GetItems()[0]));
			}
			if (info.ContainsKey(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) && xmpMetadata.DublinCoreSchema != null
				&& xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != string.Empty
				&& xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText() != (info.GetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) as PdfString).GetText())
			{
				info.SetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18), new PdfString(xmpMetadata.DublinCoreSchema.GetTitle().GetDefaultText()));
			}
			if (info.ContainsKey(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) && xmpMetadata.BasicSchema != null
				&& xmpMetadata.BasicSchema.GetCreatorTool() != string.Empty
				&& xmpMetadata.BasicSchema.GetCreatorTool() != (info.GetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) as PdfString).GetText())
			{
				info.SetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18), new PdfString(xmpMetadata.BasicSchema.GetCreatorTool()));
			}
			if (info.ContainsKey(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) && xmpMetadata.BasicSchema != null
				&& xmpMetadata.BasicSchema.GetCreateDate().ToString() != string.Empty
				&& xmpMetadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) as PdfString).GetText())
			{
				DateTime dateTime = xmpMetadata.BasicSchema.GetCreateDate();
				info.SetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18), new PdfString(dateTime.ToString(PdfNamedAction.Decrypt("≆≂≨≪ℾ≨", 18))));
			}
			if (info.ContainsKey(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) && xmpMetadata.BasicSchema != null
				&& xmpMetadata.BasicSchema.GetModifyDate().ToString() != string.Empty
				&& xmpMetadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18)) as PdfString).GetText())
			{
				DateTime dateTime2 = xmpMetadata.BasicSchema.GetModifyDate();
				info.SetValue(PdfNamedAction.Decrypt("∦≨❪⇬Ⲯ≰ⅲ↵⩷⇹⧻⋽⮿≁", 18), new PdfString(dateTime2.ToString(PdfNamedAction.Decrypt("≆≂≨≪ℾ≨", 18))));
			}
		}
		// The wrapper is registered against the information dictionary so that later lookups of it
		// return this PdfDocumentInformation.
		if (info != null)
		{
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.Register(info, ((IPdfWrapper)m_documentInformation).GetElement());
		}
	}

	/// <summary>
	/// Returns true only when an encryption dictionary exists and the password check passes. An
	/// unencrypted file returns false and leaves Security untouched.
	/// </summary>
	private bool CheckEncryption()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptionDictionary = CrossTable.GetEncryptionDictionary();
		if (encryptionDictionary != null)
		{
			if (m_openPassword == null)
			{
				m_openPassword = string.Empty;
			}
			// The first entry of the trailer's ID array is passed to the password check, so a
			// missing ID makes an encrypted file unloadable.
			IPdfPrimitive id = trailer.GetValue(PdfNamedAction.Decrypt("乢ᖤ怦⿨ᩪ", 18));
			if (id == null)
			{
				throw new PdfDocumentException(PdfNamedAction.Decrypt("唠᪢≤Ầᑨྊ㇬㕮㍰⍲ⱴ㣶⡸ผὼṾᆀ⥂㩄㙆", 18));
			}
			PdfArray ids = id as PdfArray;
			PdfString firstId = ids.GetItem(0) as PdfString;
			result = true;
			PdfEncryptor encryptor = new PdfEncryptor();
			// The encrypt-metadata flag is applied before ReadFromDictionary reads the rest of the
			// encryption settings.
			if (encryptionDictionary.ContainsKey(PdfNamedAction.Decrypt("乢ᖤ怦⿨ᩪൖ䬘〚㘜䰞ᘠ楢洤堦倨握怪椬", 18)))
			{
				encryptor.SetEncryptMetadata((encryptionDictionary.GetValue(PdfNamedAction.Decrypt("乢ᖤ怦⿨ᩪൖ䬘〚㘜䰞ᘠ楢洤堦倨握怪椬", 18)) as PdfBoolean).GetValue());
			}
			encryptor.ReadFromDictionary(encryptionDictionary);
			// A wrong password, including an empty one when no password was given, closes the
			// document before throwing.
			if (!encryptor.CheckPassword(m_openPassword, firstId))
			{
				Close(true);
				throw new PdfDocumentException(PdfNamedAction.Decrypt("", 18));
			}
			// The encryption dictionary itself is marked as not encrypted. The encryptor is then
			// shared by the new PdfSecurity and the cross table, which uses it for the objects
			// read afterwards.
			encryptionDictionary.SetEncrypt(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = encryptor;
			base.SetSecurity(security);
			CrossTable.SetEncryptor(encryptor);
		}
		return result;
	}
	
	/// <summary>
	/// Returns null when the catalog entry is missing or does not resolve to a dictionary; the Form
	/// getter then leaves m_form null.
	/// </summary>
	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary dictionary = CrossReferenceStream.Dereference(catalog.GetValue(PdfNamedAction.Decrypt("㆔く", 10))) as PdfDictionary;
		return dictionary;
	}
	
	/// <summary>
	/// Same lookup pattern as GetFormDictionary; a null result keeps Attachments null.
	/// </summary>
	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary dictionary = CrossReferenceStream.Dereference(catalog.GetValue(PdfNamedAction.Decrypt("㆔く", 2))) as PdfDictionary;
		return dictionary;
	}
	
	/// <summary>
	/// Page labels are rebuilt only when PageNumber was assigned. The saved event fires after the
	/// cross table has written every object, and receives the same writer.
	/// </summary>
	private void SaveDocument(PdfWriter writer)
	{
		writer.SetDocument(this);
		if (m_pageNumbersChanged)
		{
			RebuildCrossReference();
		}
		CrossTable.Save(writer);
		PdfDocumentSavedArgs args = new PdfDocumentSavedArgs(writer);
		base.OnDocumentSaved(args);
	}
	
	/// <summary>
	/// Reads the whole source from offset 0 in a single Read call and writes it out, so that
	/// incremental output starts with the original file.
	/// </summary>
	private void CopyOriginalData(PdfWriter writer)
	{
		long length = m_stream.Length;
		byte[] array = new byte[length];
		m_stream.Position = 0L;
		m_stream.Read(array, 0, (int)length);
		writer.Write(array);
	}
	
	/// <summary>
	/// Copies the entire stream and drops trailing zero bytes. Example: 10 bytes whose last three
	/// are 0 stop the scan at index 6, keeping 7 bytes; an all-zero input gives an empty stream.
	/// The input is disposed, and the returned stream is left positioned at its end.
	/// </summary>
	private Stream TrimStream(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int num = array.Length - 1;
		while (num >= 0 && array[num] == 0)
		{
			num--;
		}
		byte[] array3 = new byte[num + 1];
		Array.Copy(array, array3, num + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(array3, 0, array3.Length);
		stream.Dispose();
		return memoryStream;
	}
}
