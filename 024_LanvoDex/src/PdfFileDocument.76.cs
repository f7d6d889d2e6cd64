/*
 * Opens an existing PDF from a path, byte array or seekable stream, parses its cross-reference
 * data and catalog, and exposes lazily built views of its form, attachments, bookmarks, document
 * information and conformance level. Every constructor ends in LoadDocument, which stores the
 * source stream, installs a parser, checks encryption with the given password, then loads the
 * catalog, syncs the information dictionary and reads the header version and tagged flag. Save
 * either copies the original bytes and appends new objects as an incremental update, or rewrites
 * everything through a temporary parser. SaveChanges writes the result back into the source stream
 * and, when a path is known, into the file. Dispose closes the source stream only when ownsFile is
 * set, which only the path and byte-array constructors do.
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

internal partial class PdfFileDocument : PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by CheckForUpdates during loading when the catalog entry it inspects holds one
	/// of the keys it checks for.
	/// </summary>
	internal bool IsUpdated
	{
		get
		{
			return isUpdated;
		}
		set
		{
			isUpdated = value;
		}
	}

	/// <summary>
	/// The getter returns numberingStart, not the collection being filled. Each set appends a new
	/// entry, so setting twice adds two labels, and raises pageNumbersChanged so that WriteDocument
	/// rebuilds the page labels on the next save.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return numberingStart;
		}
		set
		{
			if (pageNumbers == null)
			{
				pageNumbers = new PdfPageNumberCollection();
			}
			pageNumbersChanged = true;
			pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Holds the password passed to the password constructors.
	/// </summary>
	internal string Subject
	{
		get
		{
			return subject;
		}
		set
		{
			subject = value;
		}
	}

	/// <summary>
	/// Built on first access from the catalog's names entry and registered with the catalog. It
	/// stays null when that entry is missing and CreateAttachments has not been called, so every
	/// later read tries again.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if (attachments == null)
			{
				PdfDictionary value = GetNamesDictionary();
				if (value != null)
				{
					attachments = new PdfAttachmentCollection(value, CrossTable);
					Catalog.ᜀ(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only GrayScale, CMYK and RGB are kept. Any other value is stored and reported as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if (colorSpace == PdfColorSpace.GrayScale || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.RGB)
			{
				return colorSpace;
			}
			return PdfColorSpace.RGB;
		}
		set
		{
			if (value == PdfColorSpace.GrayScale || value == PdfColorSpace.CMYK || value == PdfColorSpace.RGB)
			{
				colorSpace = value;
				return;
			}
			colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Built on first access from the catalog's form dictionary, and null when there is none. When
	/// it is first created and PdfPageBase.ja is false, ᜎ runs on every page of the owning document
	/// that is a PdfPageWidget.
	/// </summary>
	public override PdfForm Form
	{
		get
		{
			if (formWidget == null)
			{
				PdfDictionary value = GetFormDictionary();
				if (value != null)
				{
					formWidget = new PdfFormWidget(value, CrossTable);
					Catalog.ᜀ(formWidget);
					if (!PdfPageBase.ja)
					{
						for (int i = 0; i < (formWidget.CrossTable.ᜌ() as PdfFileDocument).Pages.Count; i++)
						{
							if ((formWidget.CrossTable.ᜌ() as PdfFileDocument).Pages[i] is PdfPageWidget)
							{
								((formWidget.CrossTable.ᜌ() as PdfFileDocument).Pages[i] as PdfPageWidget).ᜎ();
							}
						}
					}
				}
			}
			return formWidget;
		}
	}

	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			// An outline entry in the catalog is parsed once into the collection. Without one,
			// CreateBookmarks makes an empty collection and adds a reference to the catalog, so
			// even reading this property changes the catalog.
			if (Catalog.ᜆ(PdfNamedAction.b("", 3)) && bookmarks == null)
			{
				PdfDictionary outlines = PdfObjectParser.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 3))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.ᜇ();
			}
			if (bookmarks == null)
			{
				bookmarks = CreateBookmarks();
			}
			return bookmarks;
		}
	}

	public override PdfConformanceLevel Conformance
	{
		get
		{
			// Only a result other than None is effectively cached. A document that resolves to
			// None is examined again on every read.
			if (conformanceLevel == PdfConformanceLevel.None)
			{
				PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfArray;
				if (outputIntents != null)
				{
					// Entries that are not dictionaries are skipped. The first subtype match gives
					// Pdf_A1B, and the second test also needs a matching string in the information
					// dictionary to give Pdf_X1A2001.
					for (int i = 0; i < outputIntents.ᜈ(); i++)
					{
						PdfDictionary outputIntent = outputIntents.ᜂ(i) as PdfDictionary;
						if (outputIntent == null)
						{
							continue;
						}
						PdfNamedValue subtype = outputIntent.ᜈ(PdfNamedAction.b("", 11)) as PdfNamedValue;
						if (subtype.ᜅ() == PdfNamedAction.b("", 11))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							break;
						}
						if (subtype.ᜅ() == PdfNamedAction.b("", 11) && DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 11)))
						{
							PdfStringValue version = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 11)) as PdfStringValue;
							if (version.ᜋ() == PdfNamedAction.b("", 11))
							{
								conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
								break;
							}
						}
					}
				}
				// XMP is consulted when there are no output intents, or to confirm a Pdf_A1B found
				// above. If no node matches, the level is reset to None, so Pdf_A1B from output
				// intents alone is dropped.
				if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
				{
					string name = PdfNamedAction.b("", 11);
					string name2 = PdfNamedAction.b("", 11);
					XmlElement xmpMetadata = DocumentInformation.XmpMetadata.Xmpmeta;
					bool flag = false;
					// Walks two levels below the xmpmeta element and accepts a match either in two
					// attributes or in the inner text of two child elements.
					foreach (XmlNode childNode in xmpMetadata.ChildNodes)
					{
						foreach (XmlNode childNode2 in childNode.ChildNodes)
						{
							XmlAttribute xmlAttribute = childNode2.Attributes[name];
							XmlAttribute xmlAttribute2 = childNode2.Attributes[name2];
							if (xmlAttribute != null && xmlAttribute2 != null && xmlAttribute.Value == PdfNamedAction.b("", 11) && xmlAttribute2.Value == PdfNamedAction.b("", 11))
							{
								conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								flag = true;
								break;
							}
							if (childNode2.InnerXml.Contains(PdfNamedAction.b("", 11)) && childNode2[name].InnerText == PdfNamedAction.b("", 11) && childNode2[name2].InnerText == PdfNamedAction.b("", 11))
							{
								conformanceLevel = PdfConformanceLevel.Pdf_A1B;
								flag = true;
								break;
							}
						}
						if (flag)
						{
							break;
						}
					}
					if (!flag)
					{
						conformanceLevel = PdfConformanceLevel.None;
					}
				}
			}
			return conformanceLevel;
		}
	}

	/// <summary>
	/// ownsFile and filePath are set after the stream constructor has loaded the document, and
	/// filePath is what lets SaveChanges write back to disk.
	/// </summary>
	public PdfFileDocument(string filename)
		: this(OpenStream(filename))
	{
		ownsFile = true;
		filePath = filename;
	}

	public PdfFileDocument(string filename, string password)
		: this(OpenStream(filename), password)
	{
		ownsFile = true;
		Subject = password;
		filePath = filename;
	}

	public PdfFileDocument(byte[] data)
		: this(OpenStream(data))
	{
		ownsFile = true;
	}

	public PdfFileDocument(byte[] data, string password)
		: this(OpenStream(data), password)
	{
		Subject = password;
		ownsFile = true;
	}

	/// <summary>
	/// The whole input is copied into memory without its trailing zero bytes, and the caller's
	/// stream is disposed. For example, a 10-byte input ending in two zeros is parsed from an
	/// 8-byte MemoryStream.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		Stream trimmed = TrimTrailingZeros(stream);
		LoadDocument(trimmed);
	}

	/// <summary>
	/// Unlike the one-argument constructor, this loads the caller's stream directly without
	/// trimming, so that stream must stay open, readable and seekable. A null password is rejected
	/// here, while an empty string is accepted.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		memoryBuffer = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		if (password == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		this.password = password;
		LoadDocument(stream);
	}

	~PdfFileDocument()
	{
		Dispose(false);
	}

	/// <summary>
	/// A read-only file is opened for reading only. Otherwise read/write access is tried while
	/// others may still read, and an IOException, such as another writer holding the file, falls
	/// back to read-only access.
	/// </summary>
	private static Stream OpenStream(string filename)
	{
		if (filename == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		if (!File.Exists(filename))
		{
			throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
		}
		FileInfo fileInfo = new FileInfo(filename);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != 0;
		if (flag)
		{
			return fileInfo.OpenRead();
		}
		FileStream output;
		try
		{
			output = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		}
		catch (IOException)
		{
			output = fileInfo.OpenRead();
		}
		return output;
	}

	private static Stream OpenStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		MemoryStream result = new MemoryStream(data);
		return result;
	}

	/// <summary>
	/// First saves into memoryBuffer, then requires a writable source stream. Incremental mode
	/// positions the writer and appends, while full mode rewinds to 0 and saves the whole document
	/// over the source.
	/// </summary>
	public void SaveChanges()
	{
		Save(memoryBuffer);
		if (!sourceStream.CanWrite)
		{
			throw new PdfException(PdfNamedAction.b("", 18));
		}
		PdfStreamWriter writer = new PdfStreamWriter(sourceStream);
		try
		{
			if (FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				WriteDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				Save(sourceStream);
			}
			// With a known path, the entire source stream is read from position 0 and written into
			// the file.
			if (!string.IsNullOrEmpty(filePath))
			{
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write);
				try
				{
					int length = (int)sourceStream.Length;
					sourceStream.Position = 0L;
					byte[] array = new byte[length];
					sourceStream.Read(array, 0, length);
					fileStream.Write(array, 0, length);
					fileStream.Flush();
				}
				finally
				{
					if (fileStream != null)
					{
						fileStream.Dispose();
					}
				}
			}
		}
		finally
		{
			if (writer != null)
			{
				writer.Dispose();
			}
		}
	}

	/// <summary>
	/// Does nothing when a form already exists. Otherwise it links a new form into the catalog by
	/// reference and registers it.
	/// </summary>
	public void CreateForm()
	{
		if (formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 15), new PdfReference(formWidget));
			Catalog.ᜀ(formWidget);
		}
	}

	/// <summary>
	/// Replaces any existing attachment collection on every call.
	/// </summary>
	public PdfAttachmentCollection CreateAttachments()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(attachments);
		return attachments;
	}

	public PdfBookmarkCollection CreateBookmarks()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 1), new PdfReference(bookmarks));
		return bookmarks;
	}

	/// <summary>
	/// Appends to the original bytes only when the security setting still matches the loaded
	/// encryption state, the encryptor's btr check does not apply, and incremental updates are on.
	/// All other cases take the full rewrite.
	/// </summary>
	public override void Save(Stream stream)
	{
		PdfStreamWriter writer = new PdfStreamWriter(stream);
		try
		{
			ᜢ();
			if (Security.Enabled == isEncrypted && (!isEncrypted || !Security.Encryptor.btr()) && FileStructure.IncrementalUpdate)
			{
				WriteOriginalContent(writer);
				WriteDocument(writer);
			}
			else
			{
				// The full rewrite swaps in a fresh parser built from the current one's values.
				// The finally block restores the original parser even if writing throws.
				PdfObjectParser crossTable = CrossTable;
				base.ᜀ(new PdfObjectParser(crossTable.ᜈ(), crossTable.ᜇ()));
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
		finally
		{
			if (writer != null)
			{
				writer.Dispose();
			}
		}
	}

	/// <summary>
	/// An empty list leaves the document untouched. Otherwise a form is created if needed and each
	/// field is added together with its page.
	/// </summary>
	internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0)
		{
			if (Form == null)
			{
				CreateForm();
			}
			for (int i = 0; i < fields.Count; i++)
			{
				PdfField field = fields[i];
				Form.Fields.ᜀ(field, page);
			}
		}
	}

	internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> arrays)
	{
		PdfPageBase result = Pages.ᜀ(document, page, arrays);
		return result;
	}

	/// <summary>
	/// Built from the trailer's information entry on first access, falling back to the base
	/// implementation when that entry does not resolve to a dictionary.
	/// </summary>
	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (documentInfo == null)
			{
				PdfDictionary trailer = CrossTable.ᜊ();
				PdfDictionary dictionary = PdfObjectParser.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 9))) as PdfDictionary;
				if (dictionary == null)
				{
					documentInfo = base.DocumentInformation;
				}
				else
				{
					documentInfo = new PdfDocumentInformation(dictionary, Catalog);
				}
			}
			return documentInfo;
		}
	}

	/// <summary>
	/// Unlike Form, this never returns null, because CreateForm fills formWidget when no form
	/// dictionary exists.
	/// </summary>
	internal override PdfForm GetForm()
	{
		if (Form == null)
		{
			CreateForm();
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
	/// Guarded by isDisposed, so only the first call from Dispose, Close or the finalizer has any
	/// effect.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!isDisposed)
		{
			isDisposed = true;
			if (ownsFile)
			{
				sourceStream.Close();
			}
			sourceStream = null;
			formWidget = null;
			MPages = null;
			bookmarks = null;
		}
	}

	public override void Close(bool disposing)
	{
		m_sections = null;
		base.Close(disposing);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the source stream, parser, catalog and
	/// cached collections with this instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Rebuilds the page-label array as pairs of starting page index and label, one pair per kid of
	/// the root pages node. Each start is the running total of the array sizes read from the
	/// earlier kids. For example, kids with 3 and 5 entries give [0, label0, 3, label1]. A null
	/// label is replaced by a default PdfPageNumber.
	/// </summary>
	internal void UpdatePageLabels()
	{
		PdfDictionary labels = Catalog.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.ᜀ(PdfNamedAction.b("", 18), labels);
		}
		PdfArray array = new PdfArray();
		labels.ᜀ(PdfNamedAction.b("", 18), array);
		IPdfObject obj = Catalog.ᜈ(PdfNamedAction.b("", 18));
		PdfDictionary pagesDictionary = CrossTable.ᜄ(obj) as PdfDictionary;
		PdfArray kids = pagesDictionary.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
		int num = 0;
		int num2 = 0;
		while (num2 < kids.ᜈ())
		{
			PdfPageNumber pdfPageNumber = pageNumbers[num2];
			if (pdfPageNumber == null)
			{
				pdfPageNumber = new PdfPageNumber();
			}
			array.ᜃ(new PdfNumber(num));
			PdfReference kidReference = kids.ᜂ(num2) as PdfReference;
			PdfDictionary kid = CrossTable.ᜄ(kidReference) as PdfDictionary;
			PdfArray kidPages = kid.ᜈ(PdfNamedAction.b("", 18)) as PdfArray;
			num += kidPages.ᜈ();
			array.ᜃ(((IPdfWrapper)pdfPageNumber).ᜀ());
			num2++;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}

	/// <summary>
	/// The order matters: encryption is checked right after the parser is installed, so the
	/// encryptor is on the cross table before the catalog and information dictionary are read.
	/// </summary>
	private void LoadDocument(Stream stream)
	{
		if (!stream.CanSeek || !stream.CanRead)
		{
			throw new ArgumentException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
		}
		sourceStream = stream;
		base.ᜀ(new PdfFileTrailer());
		m_sections = new PdfSectionCollection(this);
		PdfObjectParser parser = new PdfObjectParser(stream);
		parser.ᜂ(this);
		base.ᜀ(parser);
		isEncrypted = CheckEncryption();
		base.ᜀ(LoadCatalog());
		SyncDocumentInformation();
		ReadVersion();
		ReadTaggedFlag();
	}

	/// <summary>
	/// Sets TaggedPdf only when the dictionary exists and holds the boolean entry. Otherwise the
	/// current setting is kept.
	/// </summary>
	private void ReadTaggedFlag()
	{
		PdfDictionary dictionary = CrossTable.ᜉ().ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
		if (dictionary != null && dictionary.ᜆ(PdfNamedAction.b("", 19)))
		{
			PdfBoolean marked = dictionary.ᜈ(PdfNamedAction.b("", 19)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	/// <summary>
	/// Reads the first token at offset 0 and, if it starts with the header prefix, reads the next
	/// token and looks it up in a static table built on first use. An unknown token leaves Version
	/// unchanged. The index-3 case also turns off incremental updates.
	/// </summary>
	private void ReadVersion()
	{
		PdfVersionReader reader = new PdfVersionReader(sourceStream);
		reader.ᜀ(0L);
		string text = reader.ᜂ();
		if (text != null)
		{
			if (text.StartsWith(PdfNamedAction.b("", 16)))
			{
				text = reader.ᜂ();
				if (text == null)
				{
					return;
				}
				if (PdfVersionTable.អ == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
					dictionary.Add(PdfNamedAction.b("", 16), 0);
					dictionary.Add(PdfNamedAction.b("", 16), 1);
					dictionary.Add(PdfNamedAction.b("", 16), 2);
					dictionary.Add(PdfNamedAction.b("", 16), 3);
					dictionary.Add(PdfNamedAction.b("", 16), 4);
					dictionary.Add(PdfNamedAction.b("", 16), 5);
					dictionary.Add(PdfNamedAction.b("", 16), 6);
					PdfVersionTable.អ = dictionary;
				}
				int num;
				if (PdfVersionTable.អ.TryGetValue(text, out num))
				{
					switch (num)
					{
					case 0:
						FileStructure.Version = PdfVersion.Version1_4;
						return;
					case 1:
						FileStructure.Version = PdfVersion.Version1_0;
						return;
					case 2:
						FileStructure.Version = PdfVersion.Version1_1;
						return;
					case 3:
						FileStructure.Version = PdfVersion.Version1_2;
						FileStructure.IncrementalUpdate = false;
						return;
					case 4:
						FileStructure.Version = PdfVersion.Version1_3;
						return;
					case 5:
						FileStructure.Version = PdfVersion.Version1_5;
						return;
					case 6:
						FileStructure.Version = PdfVersion.Version1_6;
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// The catalog is registered against the parsed dictionary before CheckForUpdates inspects it.
	/// </summary>
	private PdfCatalog LoadCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜉ());
		PdfObjects.ᜀ(CrossTable.ᜉ(), catalog);
		CheckForUpdates(catalog);
		return catalog;
	}

	/// <summary>
	/// The inspected entry may be an indirect reference or an inline dictionary. Both are handled,
	/// and IsUpdated is set when the looked-up keys are present.
	/// </summary>
	private void CheckForUpdates(PdfDictionary catalog)
	{
		if (!catalog.ᜆ(PdfNamedAction.b("", 13)))
		{
			return;
		}
		if (catalog.ᜈ(PdfNamedAction.b("", 13)) is PdfReference)
		{
			PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 13)) as PdfReference;
			PdfDictionary dictionary = reference.ᜅ() as PdfDictionary;
			if (dictionary != null)
			{
				if (dictionary.ᜆ(PdfNamedAction.b("", 13)))
				{
					IsUpdated = true;
					return;
				}
				if (dictionary.ᜆ(PdfNamedAction.b("", 13)))
				{
					IsUpdated = true;
				}
			}
		}
		else if (catalog.ᜈ(PdfNamedAction.b("", 13)) is PdfDictionary)
		{
			PdfDictionary dictionary2 = catalog.ᜈ(PdfNamedAction.b("", 13)) as PdfDictionary;
			if (dictionary2.ᜆ(PdfNamedAction.b("", 13)))
			{
				IsUpdated = true;
				return;
			}
			if (dictionary2.ᜆ(PdfNamedAction.b("", 13)))
			{
				IsUpdated = true;
			}
		}
	}

	/// <summary>
	/// The trailer entry is wrapped in a reference and resolved, so it does not matter whether it
	/// is stored directly or indirectly.
	/// </summary>
	private void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfObject infoObject = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 4));
		if (infoObject != null)
		{
			PdfReference reference = new PdfReference(infoObject);
			info = PdfObjectParser.ᜂ(reference) as PdfDictionary;
		}
		// For encrypted documents with XMP metadata, each information entry that already exists is
		// overwritten with the matching XMP value when that value is non-empty and differs. Dates
		// are written through a fixed format string.
		if (info != null && isEncrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata xmpmeta = Catalog.ᜉ();
			if (info.ᜆ(PdfNamedAction.b("", 4)) && xmpmeta.PDFSchema != null && xmpmeta.PDFSchema.ᜅ() != string.Empty && xmpmeta.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfStringValue).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 4), new PdfStringValue(xmpmeta.PDFSchema.ᜅ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 4)) && xmpmeta.DublinCoreSchema != null && xmpmeta.DublinCoreSchema.ᜍ().ᜄ() != null && xmpmeta.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty && xmpmeta.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfStringValue).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 4), new PdfStringValue(xmpmeta.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if (info.ᜆ(PdfNamedAction.b("", 4)) && xmpmeta.DublinCoreSchema != null && xmpmeta.DublinCoreSchema.ᜂ().ᜀ() != string.Empty && xmpmeta.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfStringValue).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 4), new PdfStringValue(xmpmeta.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 4)) && xmpmeta.BasicSchema != null && xmpmeta.BasicSchema.ᜌ() != string.Empty && xmpmeta.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfStringValue).ᜋ())
			{
				info.ᜀ(PdfNamedAction.b("", 4), new PdfStringValue(xmpmeta.BasicSchema.ᜌ()));
			}
			if (info.ᜆ(PdfNamedAction.b("", 4)) && xmpmeta.BasicSchema != null && xmpmeta.BasicSchema.ᜅ().ToString() != string.Empty && xmpmeta.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfStringValue).ᜋ())
			{
				DateTime dateTime = xmpmeta.BasicSchema.ᜅ();
				info.ᜀ(PdfNamedAction.b("", 4), new PdfStringValue(dateTime.ToString(PdfNamedAction.b("", 4))));
			}
			if (info.ᜆ(PdfNamedAction.b("", 4)) && xmpmeta.BasicSchema != null && xmpmeta.BasicSchema.ᜋ().ToString() != string.Empty && xmpmeta.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 4)) as PdfStringValue).ᜋ())
			{
				DateTime dateTime2 = xmpmeta.BasicSchema.ᜋ();
				info.ᜀ(PdfNamedAction.b("", 4), new PdfStringValue(dateTime2.ToString(PdfNamedAction.b("", 4))));
			}
		}
		// The resulting information object is registered against the dictionary so that later
		// lookups find the same wrapper.
		if (info != null)
		{
			documentInfo = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ᜀ(info, ((IPdfWrapper)documentInfo).ᜀ());
		}
	}

	/// <summary>
	/// Returns false when there is no encrypt dictionary or its boolean entry is false. Otherwise
	/// the trailer must carry an ID array, and its first string is checked together with the
	/// password.
	/// </summary>
	private bool CheckEncryption()
	{
		bool result = false;
		PdfDictionary trailer = CrossTable.ᜊ();
		PdfDictionary encryptDictionary = CrossTable.ᜇ();
		bool flag = true;
		if (encryptDictionary != null && encryptDictionary.ᜆ(PdfNamedAction.b("", 6)))
		{
			flag = (encryptDictionary.ᜈ(PdfNamedAction.b("", 6)) as PdfBoolean).ᜃ();
		}
		if (encryptDictionary == null || !flag)
		{
			return result;
		}
		if (password == null)
		{
			password = string.Empty;
		}
		IPdfObject obj = trailer.ᜈ(PdfNamedAction.b("", 6));
		if (obj == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 6));
		}
		PdfArray ids = obj as PdfArray;
		PdfStringValue id = ids.ᜂ(0) as PdfStringValue;
		result = true;
		PdfEncryptor encryptor = new PdfEncryptor();
		encryptor.ᜁ(encryptDictionary);
		// On a rejected password the document is closed, releasing a stream it owns, before the
		// exception is thrown.
		if (!encryptor.ᜀ(password, id))
		{
			Close(true);
			throw new PdfDocumentException(PdfNamedAction.b("", 6));
		}
		// On success the encryptor is wrapped in a new PdfSecurity and installed on the cross
		// table so later object reads go through it.
		encryptDictionary.ᜃ(false);
		PdfSecurity pdfSecurity = new PdfSecurity();
		pdfSecurity.Encryptor = encryptor;
		base.ᜀ(pdfSecurity);
		CrossTable.ᜀ(encryptor);
		return result;
	}

	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		return PdfObjectParser.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 6))) as PdfDictionary;
	}

	private PdfDictionary GetNamesDictionary()
	{
		PdfCatalog catalog = Catalog;
		return PdfObjectParser.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 10))) as PdfDictionary;
	}

	/// <summary>
	/// Page labels are rebuilt only when PageNumber was set since loading.
	/// </summary>
	private void WriteDocument(PdfStreamWriter writer)
	{
		writer.ᜀ(this);
		if (pageNumbersChanged)
		{
			UpdatePageLabels();
		}
		CrossTable.ᜅ(writer);
		PdfSaveTask task = new PdfSaveTask(writer);
		base.ᜀ(task);
	}

	/// <summary>
	/// The full original file is written first so that the incremental section that follows lands
	/// after it.
	/// </summary>
	private void WriteOriginalContent(PdfStreamWriter writer)
	{
		long num = sourceStream.Length;
		byte[] array = new byte[num];
		sourceStream.Position = 0L;
		sourceStream.Read(array, 0, (int)num);
		writer.ᜀ(array);
	}

	/// <summary>
	/// Reads the stream from position 0, drops the zero bytes at its end, returns the rest in a new
	/// MemoryStream and disposes the input stream.
	/// </summary>
	private Stream TrimTrailingZeros(Stream stream)
	{
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, array.Length);
		int num = array.Length - 1;
		while (array[num] == 0)
		{
			num--;
		}
		byte[] sourceArray = new byte[num + 1];
		Array.Copy(array, sourceArray, num + 1);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(sourceArray, 0, sourceArray.Length);
		stream.Dispose();
		return memoryStream;
	}
}
