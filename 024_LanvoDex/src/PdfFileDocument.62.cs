/*
 * Loads an existing PDF from a path, a byte array or a seekable stream, then parses its cross
 * table, checks encryption against the given password, builds the catalog and document information
 * and reads the header version and tagged flag, in that order inside Load. Properties build the
 * form, attachment and bookmark collections from catalog entries on first use and cache them in
 * fields. Save either copies the original bytes and appends an update, or rewrites the whole
 * document through a temporary cross table. The signature helpers find signature fields by name
 * and read signed byte ranges back from the source stream kept in fileStream.
 */
using System;
using System.IO;
using System.Collections.Generic;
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
	// Properties
	#region
	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	/// <summary>
	/// Setting does not replace anything: it appends to pageNumberList (created on first use) and
	/// raises pageNumbersChanged, which makes WriteDocument call WritePageTree, where list index i
	/// labels the i-th kid of the page tree.
	/// </summary>
	public override PdfPageNumber PageNumber
	{
		get
		{
			return pageNumber;
		}
		set
		{
			if(pageNumberList == null)
				pageNumberList = new PdfPageNumberCollection();
			pageNumbersChanged = true;
			pageNumberList.Add(value);
		}
	}

	internal string Password
	{
		get
		{
			return password;
		}
		set
		{
			password = value;
		}
	}

	/// <summary>
	/// Built at most once from the catalog's attachments dictionary; if the catalog has no such
	/// dictionary this returns null and the lookup is retried on the next access.
	/// </summary>
	public override PdfAttachmentCollection Attachments
	{
		get
		{
			if(attachments == null)
			{
				PdfDictionary namesDictionary = GetAttachmentsDictionary();
				if(namesDictionary != null)
				{
					attachments = new PdfAttachmentCollection(namesDictionary, CrossTable);
					if(attachments != null)
						Catalog.ᜀ(attachments);
				}
			}
			return attachments;
		}
	}

	/// <summary>
	/// Only RGB, CMYK and GrayScale are kept; any other value, whether assigned or left in the
	/// field, reads back as RGB.
	/// </summary>
	public override PdfColorSpace ColorSpace
	{
		get
		{
			if(colorSpace == PdfColorSpace.RGB
				|| colorSpace == PdfColorSpace.CMYK
				|| colorSpace == PdfColorSpace.GrayScale)
				return colorSpace;
			return PdfColorSpace.RGB;
		}
		set
		{
			if(value == PdfColorSpace.RGB
				|| value == PdfColorSpace.CMYK
				|| value == PdfColorSpace.GrayScale)
				colorSpace = value;
			else
				colorSpace = PdfColorSpace.RGB;
		}
	}

	/// <summary>
	/// Built once from the catalog's form dictionary and returns null when there is none; when the
	/// static flag PdfPageBase.pkz is false, creating it also calls pmn on every PdfPageWidget of
	/// the document that owns the form's cross table.
	/// </summary>
	public override PdfForm FormWidget
	{
		get
		{
			if(formWidget == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if(formDictionary != null)
				{
					formWidget = new PdfFormWidget(formDictionary, CrossTable);
					if(formWidget != null)
					{
						Catalog.ᜀ(formWidget);
						if(!PdfPageBase.pkz)
						{
							PdfFileDocument document = formWidget.CrossTable.ᜍ() as PdfFileDocument;
							for(int i = 0; i < document.Pages.Count; i++)
							{
								PdfPageWidget page = document.Pages[i] as PdfPageWidget;
								if(page != null)
									page.pmn();
							}
						}
					}
				}
			}
			return formWidget;
		}
	}

	/// <summary>
	/// When the catalog has an outline entry the collection is built from the resolved dictionary
	/// and ᜇ is called on it; otherwise CreateBookmarkCollection runs, so reading this on a
	/// document without outlines writes a new entry into the catalog.
	/// </summary>
	public override PdfBookmarkCollection Bookmarks
	{
		get
		{
			if(Catalog.ᜆ(PdfNamedAction.b("", 3)) && bookmarks == null)
			{
				PdfDictionary outlines = PdfCrossTableReader.ᜂ(
					Catalog.ᜈ(PdfNamedAction.b("", 3))) as PdfDictionary;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.ᜇ();
			}
			if(bookmarks == null)
				bookmarks = CreateBookmarkCollection();
			return bookmarks;
		}
	}

	/// <summary>
	/// Any value other than None is cached and returned directly, so None is recomputed on every
	/// read.
	/// </summary>
	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			if(conformanceLevel != PdfConformanceLevel.None)
				return conformanceLevel;
			// Each dictionary in the intents array is checked by its subtype name; the first match
			// sets Pdf_A1B, or Pdf_X1A2001 when the document information also holds the expected
			// string.
			PdfArray intents = Catalog.ᜈ(PdfNamedAction.b("", 4)) as PdfArray;
			if(intents != null)
			{
				for(int i = 0; i < intents.ᜈ(); i++)
				{
					PdfDictionary intent = intents.ᜂ(i) as PdfDictionary;
					if(intent == null)
						continue;
					sprṚ subtype = intent.ᜈ(PdfNamedAction.b("", 4)) as sprṚ;
					if(subtype.ᜅ() == PdfNamedAction.b("", 4))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if(subtype.ᜅ() == PdfNamedAction.b("", 4)
						&& DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 4)))
					{
						PdfString value = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 4)) as PdfString;
						if(value.ᜆ() == PdfNamedAction.b("", 4))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}
			// This step also runs after an intent gave Pdf_A1B, so that level survives only if the
			// XMP metadata confirms it; for example an A1B intent with no matching XMP node ends
			// as None.
			if(intents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string firstName = PdfNamedAction.b("", 4);
				string secondName = PdfNamedAction.b("", 4);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				foreach(XmlNode node in xmpmeta.ChildNodes)
				{
					// Only grandchildren of the xmpmeta element are searched; a node matches
					// either through two attributes with the expected values or through two child
					// elements whose text matches.
					foreach(XmlNode child in node.ChildNodes)
					{
						XmlAttribute firstAttribute = child.Attributes[firstName];
						XmlAttribute secondAttribute = child.Attributes[secondName];
						if(firstAttribute != null && secondAttribute != null
							&& firstAttribute.Value == PdfNamedAction.b("", 4)
							&& secondAttribute.Value == PdfNamedAction.b("", 4))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if(child.InnerXml.Contains(PdfNamedAction.b("", 4))
							&& child[firstName].InnerText == PdfNamedAction.b("", 4)
							&& child[secondName].InnerText == PdfNamedAction.b("", 4))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
					}
					if(found)
						break;
				}
				if(!found)
					conformanceLevel = PdfConformanceLevel.None;
			}
			return conformanceLevel;
		}
		set
		{
			conformanceLevel = value;
		}
	}

	internal override bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
	}
	#endregion

	// Constructors
	#region
	public PdfFileDocument(string fileName)
		:this(OpenStream(fileName))
	{
		// isInitialized is set only by the path and byte-array constructors, and it decides
		// whether Dispose closes fileStream.
		isInitialized = true;
		filePath = fileName;
	}

	public PdfFileDocument(string fileName, string password)
		:this(OpenStream(fileName), password)
	{
		isInitialized = true;
		Password = password;
		filePath = fileName;
	}

	/// <summary>
	/// Wraps the array in a MemoryStream and goes through the Stream constructor, so the data is
	/// trimmed of trailing zeros.
	/// </summary>
	public PdfFileDocument(byte[] data)
		:this(OpenStream(data))
	{
		isInitialized = true;
	}

	/// <summary>
	/// With a password, the array stream is loaded directly without trimming.
	/// </summary>
	public PdfFileDocument(byte[] data, string password)
		:this(OpenStream(data), password)
	{
		Password = password;
		isInitialized = true;
	}

	/// <summary>
	/// The stream is copied by TrimStream into a new MemoryStream and the caller's stream is
	/// disposed, so the path constructor also ends up reading from memory while filePath lets
	/// SaveToFile write back.
	/// </summary>
	public PdfFileDocument(Stream stream)
	{
		memoryBuffer = new MemoryStream();
		if(stream == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		Load(TrimStream(stream));
	}

	/// <summary>
	/// Both arguments are required; the password becomes ownerPassword for CheckEncryption, and the
	/// stream is loaded as given, without trimming.
	/// </summary>
	public PdfFileDocument(Stream stream, string password)
	{
		memoryBuffer = new MemoryStream();
		if(stream == null || password == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		ownerPassword = password;
		Load(stream);
	}
	#endregion

	// Destructors
	#region
	~PdfFileDocument()
	{
		// Passing false skips disposing page render content, but fileStream is still closed when
		// isInitialized is set.
		Dispose(false);
	}
	#endregion

	// Methods
	#region
	static Stream OpenStream(string fileName)
	{
		if(fileName == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		if(!File.Exists(fileName))
			throw new ArgumentException(PdfNamedAction.b("", 8),
				PdfNamedAction.b("", 8));
		FileInfo fi = new FileInfo(fileName); 
		bool b = (fi.Attributes & FileAttributes.ReadOnly) != 0;
		// A writable file is opened read/write with read sharing; if that throws IOException, such
		// as when another process holds it, a read-only stream is used instead.
		if(b == false)
		{
			try
			{
				return fi.Open(FileMode.Open, FileAccess.ReadWrite,
					FileShare.Read);
			}
			catch(IOException)
			{
				return fi.OpenRead();
			}
		}
		else
		{
			return fi.OpenRead();
		}
	}

	static Stream OpenStream(byte[] data)
	{
		if(data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		// MemoryStream(byte[]) wraps the caller's array rather than copying it and cannot grow
		// beyond its length.
		MemoryStream ms = new MemoryStream(data);
		return ms;
	}

	/// <summary>
	/// fileStream must be writable; for a path-opened document without a password it is the trimmed
	/// MemoryStream, and after the update the whole stream is copied back into the file at
	/// filePath.
	/// </summary>
	public void SaveToFile()
	{
		Save(memoryBuffer);
		if(fileStream.CanWrite == false)
			throw new PdfException(PdfNamedAction.b("", 13));
		spr៓ writer = new spr៓(fileStream);
		try
		{
			// In incremental mode writer.ᜁ gets writer.ᜅ() and the update is written by
			// WriteDocument; otherwise it gets 0 and Save writes the full document into
			// fileStream.
			if(FileStructure.IncrementalUpdate)
			{
				writer.ᜁ(writer.ᜅ());
				WriteDocument(writer);
			}
			else
			{
				writer.ᜁ(0L);
				Save(fileStream);
			}
			if(!string.IsNullOrEmpty(filePath))
			{
				using(FileStream otp = new FileStream(filePath, FileMode.Open, FileAccess.Write))
				{
					// The whole stream is read into one array and written to the file from its
					// start.
					int len = (int)fileStream.Length;
					fileStream.Position = 0;
					byte[] writeMem = new byte[len];
					fileStream.Read(writeMem, 0, len);
					otp.Write(writeMem, 0, len);
					otp.Flush();
				}
			}
		}
		finally
		{
			writer.Dispose();
		}
	}

	/// <summary>
	/// Does nothing when formWidget is already set; otherwise creates an empty form, stores a
	/// reference to it in the catalog and passes it to Catalog.ᜀ.
	/// </summary>
	public void EnsureFormWidget()
	{
		if(this.formWidget == null)
		{
			formWidget = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(PdfNamedAction.b("", 18), new spr᫁(formWidget));
			Catalog.ᜀ(formWidget);
		}
	}

	/// <summary>
	/// Requires a non-empty name and a form with fields, finds the named signature field, resolves
	/// its signature dictionary whether it is stored directly or as a reference, reads the bytes
	/// covered by its byte-range array from fileStream and passes them to
	/// PdfSignatureHelper.ᜀ(dic).ᜀ.
	/// </summary>
	internal override bool VerifySignature(string name)
	{
		if(name == null || name == "")
			throw new ArgumentException(PdfNamedAction.b("", 16));
		PdfFormWidget fw = (PdfFormWidget)Form;
		if(fw == null || fw.FieldsWidget == null || fw.FieldsWidget.Count == 0)
			throw new ApplicationException(PdfNamedAction.b("", 16));
		PdfSignatureFieldWidget sfw = FindSignatureField(fw, name);
		if(sfw == null)
		{
			throw new ApplicationException(
				String.Format(PdfNamedAction.b("", 16), name));
		}
		PdfDictionary fieldDic = sfw.Dictionary;
		try
		{
			PdfDictionary dic;
			if(fieldDic.ᜈ(PdfNamedAction.b("", 16)) is spr᫁)
				dic = (fieldDic.ᜈ(PdfNamedAction.b("", 16)) as spr᫁).ᜅ() as PdfDictionary;
			else
				dic = fieldDic.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
			PdfArray ar = dic.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
			if(ar == null)
				ar = dic.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
			byte[] sig = ReadByteRange(ar);
			PdfSignatureFieldWidget nextField = FindNextSignatureField(fw, name);
			PdfDictionary nextDic = nextField.Dictionary;
			// When the following signature field carries a name different from name, its byte
			// ranges are read and passed instead of this field's.
			if(nextDic != null
				&& nextDic.ᜈ(PdfNamedAction.b("", 16)) != null
				&& (nextDic.ᜈ(PdfNamedAction.b("", 16)) as PdfString).ᜆ() != name)
			{
				PdfArray ar2 = nextDic.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
				if(ar2 == null)
					ar2 = nextDic.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
				byte[] data = ReadByteRange(ar2);
				return PdfSignatureHelper.ᜀ(dic).ᜀ(data);
			}
			return PdfSignatureHelper.ᜀ(dic).ᜀ(sig);
		}
		catch
		{
			throw new ArgumentException(
				string.Format(PdfNamedAction.b("", 16), name));
		}
	}

	/// <summary>
	/// Linear scan returning the first signature field whose name entry equals name; fields of
	/// other types or without that entry are skipped, and null means no match.
	/// </summary>
	PdfSignatureFieldWidget FindSignatureField(PdfFormWidget form, string name)
	{
		for(int i = 0; i < form.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget sfw
				= (form.FieldsWidget[i] as PdfSignatureFieldWidget);
			if(sfw != null)
			{	
				PdfDictionary field = sfw.Dictionary;
				if(field != null)
				{
					if(field.ᜈ(PdfNamedAction.b("", 4)) != null)
					{
						if((field.ᜈ(PdfNamedAction.b("", 4)) as PdfString).ᜆ() == name)
						{
							return sfw;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the field after the match cast to PdfSignatureFieldWidget, or the match itself when
	/// it is last; for example a match at index 0 returns the field at index 1, or null if that one
	/// is not a signature field.
	/// </summary>
	PdfSignatureFieldWidget FindNextSignatureField(PdfFormWidget form, string name)
	{
		PdfSignatureFieldWidget sfw = null;
		for(int i = 0; i < form.FieldsWidget.Count; i++)
		{
			sfw = (form.FieldsWidget[i] as PdfSignatureFieldWidget);
			if(sfw != null)
			{	
				PdfDictionary field = sfw.Dictionary;
				if(field != null)
				{
					if(field.ᜈ(PdfNamedAction.b("", 14)) != null)
					{
						if((field.ᜈ(PdfNamedAction.b("", 14)) as PdfString).ᜆ() == name)
						{
							if(i == form.FieldsWidget.Count - 1)
								return sfw;
							return form.FieldsWidget[i + 1]
								as PdfSignatureFieldWidget;
						}
					}
				}
			}
		}
		return sfw;
	}

	/// <summary>
	/// Only the first signature field with a matching name is used, since the loop either returns
	/// or throws there; the bytes come from PdfSignatureHelper.ᜀ(r).ᜄ(), and null means no field
	/// matched.
	/// </summary>
	internal byte[] ReadSignatureData(string name)
	{
		if(name == null || name == "")
			throw new ArgumentException(PdfNamedAction.b("", 6));
		PdfFormWidget fw = (PdfFormWidget)Form;
		if(fw == null || fw.FieldsWidget == null || fw.FieldsWidget.Count == 0)
			throw new ApplicationException(PdfNamedAction.b("", 6));
		for(int i = 0; i < fw.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget sfw = fw.FieldsWidget[i] as PdfSignatureFieldWidget;
			if(sfw == null)
				continue;
			PdfDictionary dic = sfw.Dictionary;
			if(dic == null || dic.ᜈ(PdfNamedAction.b("", 6)) == null)
				continue;
			if((dic.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜆ() != name)
				continue;
			try
			{
				PdfDictionary r;
				if(dic.ᜈ(PdfNamedAction.b("", 6)) is spr᫁)
					r = (dic.ᜈ(PdfNamedAction.b("", 6)) as spr᫁).ᜅ() as PdfDictionary;
				else
					r = dic.ᜈ(PdfNamedAction.b("", 6)) as PdfDictionary;
				return PdfSignatureHelper.ᜀ(r).ᜄ();
			}
			catch
			{
				throw new ArgumentException(
					string.Format(PdfNamedAction.b("", 6), name));
			}
		}
		return null;
	}

	/// <summary>
	/// Same lookup as ReadSignatureData, but returns the raw bytes of one string entry from the
	/// resolved signature dictionary.
	/// </summary>
	internal byte[] ReadSignatureValue(string name)
	{
		if(name == null || name == "")
			throw new ArgumentException(PdfNamedAction.b("", 18));
		PdfFormWidget fw = (PdfFormWidget)Form;
		if(fw == null || fw.FieldsWidget == null || fw.FieldsWidget.Count == 0)
			throw new ApplicationException(PdfNamedAction.b("", 18));
		for(int i = 0; i < fw.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget sfw = fw.FieldsWidget[i] as PdfSignatureFieldWidget;
			if(sfw == null)
				continue;
			PdfDictionary dic = sfw.Dictionary;
			if(dic == null || dic.ᜈ(PdfNamedAction.b("", 18)) == null)
				continue;
			if((dic.ᜈ(PdfNamedAction.b("", 18)) as PdfString).ᜆ() != name)
				continue;
			try
			{
				PdfDictionary r;
				if(dic.ᜈ(PdfNamedAction.b("", 18)) is spr᫁)
					r = (dic.ᜈ(PdfNamedAction.b("", 18)) as spr᫁).ᜅ() as PdfDictionary;
				else
					r = dic.ᜈ(PdfNamedAction.b("", 18)) as PdfDictionary;
				return (r.ᜈ(PdfNamedAction.b("", 18)) as PdfString).ᜎ();
			}
			catch
			{
				throw new ArgumentException(
					string.Format(PdfNamedAction.b("", 18), name));
			}
		}
		return null;
	}

	/// <summary>
	/// The array holds (start, count) pairs and an odd trailing element is ignored; the first pass
	/// rejects any negative value or range past the stream end before allocating. For example [0,
	/// 100, 200, 50] on a 300-byte stream gives 150 bytes: 0–99 at offset 0, then 200–249 at offset
	/// 100.
	/// </summary>
	byte[] ReadByteRange(PdfArray ranges)
	{
		byte[] result;
		int lastPos = 0;
		long length = 0;
		long streamLength = fileStream.Length;
		for(int i = 0; i < ranges.ᜈ() / 2; i++)
		{
			int start = (ranges.ᜂ(2*i) as PdfNumber).ᜀ();
			int count = (ranges.ᜂ(2*i + 1) as PdfNumber).ᜀ();
			if(start < 0 || count < 0 || (long)start + count > streamLength)
				throw new InvalidDataException();
			length += count;
		}
		if(length > streamLength)
			throw new InvalidDataException();
		result = new byte[(int)length];
		for(int i = 0; i < ranges.ᜈ() / 2; i++)
		{
			ReadAt(result,
				(ranges.ᜂ(2*i) as PdfNumber).ᜀ(),
				lastPos,
				(ranges.ᜂ(2*i + 1) as PdfNumber).ᜀ());
			lastPos = (ranges.ᜂ(2*i + 1) as PdfNumber).ᜀ();
		}
		return result;
	}

	/// <summary>
	/// fileStream's position is saved and restored so this read does not disturb other readers of
	/// the stream; the byte count actually read is returned.
	/// </summary>
	int ReadAt(byte[] buffer, int position, int offset, int count)
	{
		long bakup = fileStream.Position;
		fileStream.Seek(position, SeekOrigin.Begin);
		int reVal = fileStream.Read(buffer, offset, count);
		fileStream.Seek(bakup, SeekOrigin.Begin);
		return reVal;
	}

	/// <summary>
	/// Replaces any cached collection with an empty one, calls Catalog.ᜇ, then hands the collection
	/// to Catalog.ᜁ().ᜀ.
	/// </summary>
	public PdfAttachmentCollection CreateAttachmentCollection()
	{
		attachments = new PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(attachments);
		return attachments;
	}

	/// <summary>
	/// Stores a reference to the new empty collection in the catalog, replacing any existing
	/// outline entry.
	/// </summary>
	public PdfBookmarkCollection CreateBookmarkCollection()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(PdfNamedAction.b("", 9), new spr᫁(bookmarks));
		return bookmarks;
	}

	public override void Save(Stream stream)
	{
		PdfCrossTableReader oldCrossTable = null;
		spr៓ ws = new spr៓(stream);
		try
		{
			// A full rewrite is needed when security was switched on or off since loading, when
			// the encryptor's nbv reports true for an encrypted file, when incremental update is
			// off, or when FileStructure.Version differs from the header; for example a file
			// loaded with a 1.2 header has incremental update turned off by ReadVersion, so it is
			// rewritten.
			ᜠ();
			bool rewrite = Security.Enabled != isEncrypted
				|| (isEncrypted && Security.Encryptor.nbv())
				|| !FileStructure.IncrementalUpdate
				|| GetFileVersion(false) != FileStructure.Version;
			if(rewrite)
			{
				oldCrossTable = CrossTable;
				// The temporary cross table is built from the old one's ᜉ and ᜇ, and the finally
				// block restores the old table even if writing fails.
				base.ᜀ(new PdfCrossTableReader(oldCrossTable.ᜉ(), oldCrossTable.ᜇ()));
				CrossTable.ᜂ(this);
				try
				{
					WriteDocument(ws);
				}
				finally
				{
					base.ᜀ(oldCrossTable);
				}
			}
			else
			{
				// The original bytes are copied first, so the update is appended after the
				// unchanged file.
				WriteOriginalData(ws);
				WriteDocument(ws);
			}
		}
		finally
		{
			ws.Dispose();	
		}
	}

	internal override void AddFields(
		PdfDocumentBase document,
		PdfPageBase page,
		List<PdfField> fields)
	{
		// A form is created only when there is at least one field to add and none exists yet.
		if(fields.Count > 0 && Form == null)
		{
			EnsureFormWidget();
		}
		for(int i = 0, j = fields.Count; i < j; i++)
		{
			PdfField f = fields[i];
			Form.Fields.ᜀ(f, page);
		}
	}

	internal override PdfPageBase ClonePage(
		PdfDocumentBase document, PdfPageBase page,
		List<PdfArray> references)
	{
		return (Pages.ᜀ(document, page, references));
	}

	public override PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Usually already set by SyncDocumentInformation during Load; otherwise it is taken
			// from the trailer's info entry, with the base implementation as fallback.
			if(documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.ᜋ();
				PdfDictionary info = PdfCrossTableReader.ᜂ(
					trailer.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
				if(info != null)
					documentInformation = new PdfDocumentInformation(info, Catalog);
				else
					documentInformation = base.DocumentInformation;
			}
			return documentInformation;
		}
	}

	internal override PdfForm GetForm()
	{
		// Creates an empty form when Form is not a PdfFormWidget, so this never returns a form of
		// another type from this class.
		PdfFormWidget fw = Form as PdfFormWidget;
		if(fw == null)
		{
			EnsureFormWidget();
		}
		return this.Form;
	}

	void Load(Stream stream)
	{
		// Seeking is required because the cross table, version check and signature reads jump to
		// absolute offsets.
		if(!stream.CanRead || !stream.CanSeek)
			throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
		fileStream = stream;
		sprἂ structure = new sprἂ();
		base.ᜀ(structure);
		m_sections = new PdfSectionCollection(this);
		PdfCrossTableReader crossTable = new PdfCrossTableReader(stream);
		crossTable.ᜂ(this);
		base.ᜀ(crossTable);
		// CheckEncryption reads the trailer and encrypt dictionary, so it needs the cross table,
		// and it runs before CreateCatalog so the handler passed to the cross table is in place
		// when the catalog is built.
		isEncrypted = CheckEncryption();
		base.ᜀ(CreateCatalog());
		// Needs Catalog, which was set on the line before.
		SyncDocumentInformation();
		ReadVersion();
		ReadTaggedFlag();
	}

	/// <summary>
	/// TaggedPdf is changed only when the catalog's mark-info dictionary exists and contains the
	/// flag; otherwise the default stays.
	/// </summary>
	void ReadTaggedFlag()
	{
		PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 15)) as PdfDictionary;
		if(markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 15)))
		{
			PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 15)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.ᜃ();
		}
	}

	void ReadVersion()
	{
		FileStructure.Version = GetFileVersion(true);
	}

	/// <summary>
	/// Parses from byte 0: the first token must start with the header prefix, and the next token is
	/// compared with eight literals mapped to Version1_0 through Version1_7; a missing or unknown
	/// token yields Version1_5.
	/// </summary>
	PdfVersion GetFileVersion(bool updateStructure)
	{
		PdfVersion version = PdfVersion.Version1_5;
		PdfStreamParser parser = new PdfStreamParser(fileStream);
		parser.ᜀ(0L);
		string token = parser.ᜂ();
		if(token.StartsWith(PdfNamedAction.b("", 18)))
		{
			token = parser.ᜂ();
			if(token != null)
			{
				if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_0;
				else if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_1;
				else if(token == PdfNamedAction.b("", 18))
				{
					version = PdfVersion.Version1_2;
					// Only the Load-time call passes true, so the check in Save never changes
					// IncrementalUpdate.
					if(updateStructure)
						FileStructure.IncrementalUpdate = false;
				}
				else if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_3;
				else if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_4;
				else if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_5;
				else if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_6;
				else if(token == PdfNamedAction.b("", 18))
					version = PdfVersion.Version1_7;
			}
		}
		return version;
	}

	/// <summary>
	/// The catalog wraps the cross table's ᜊ() dictionary and is registered with PdfObjects.ᜀ
	/// before CheckDirty inspects it.
	/// </summary>
	PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.ᜊ());
		PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
		PdfDictionary catalogDictionary = catalog;
		if(catalogDictionary != null)
			CheckDirty(catalogDictionary);
		return catalog;
	}

	/// <summary>
	/// Follows the catalog entry whether it is a reference or a direct dictionary; a missing entry
	/// leaves IsDirty unchanged, and either of the two keys being present sets it.
	/// </summary>
	void CheckDirty(PdfDictionary catalogDictionary)
	{
		if(!catalogDictionary.ᜆ(PdfNamedAction.b("", 3)))
			return;
		if(catalogDictionary.ᜈ(PdfNamedAction.b("", 3)) is spr᫁)
		{
			spr᫁ reference = catalogDictionary.ᜈ(PdfNamedAction.b("", 3)) as spr᫁;
			PdfDictionary form = reference.ᜅ() as PdfDictionary;
			if(form != null
				&& (form.ᜆ(PdfNamedAction.b("", 3)) || form.ᜆ(PdfNamedAction.b("", 3))))
				IsDirty = true;
		}
		else if(catalogDictionary.ᜈ(PdfNamedAction.b("", 3)) is PdfDictionary)
		{
			PdfDictionary form = catalogDictionary.ᜈ(PdfNamedAction.b("", 3)) as PdfDictionary;
			if(form.ᜆ(PdfNamedAction.b("", 3)) || form.ᜆ(PdfNamedAction.b("", 3)))
				IsDirty = true;
		}
	}

	void SyncDocumentInformation()
	{
		PdfDictionary info = null;
		// A direct info object is wrapped in a reference so both forms resolve through
		// PdfCrossTableReader.ᜂ.
		sprḾ infoObject = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 5));
		if(infoObject != null)
		{
			if(infoObject is spr᫁)
				info = PdfCrossTableReader.ᜂ(infoObject) as PdfDictionary;
			else
				info = PdfCrossTableReader.ᜂ(new spr᫁(infoObject)) as PdfDictionary;
		}
		// Only for encrypted documents with XMP metadata, each info entry that already exists is
		// overwritten when the metadata value is non-empty and different; for example an entry "A"
		// with metadata "B" becomes "B", while missing keys are never added.
		if(info != null && isEncrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata metadata = Catalog.ᜉ();
			if(info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.PDFSchema != null
				&& metadata.PDFSchema.ᜅ() != string.Empty
				&& metadata.PDFSchema.ᜅ() != (info.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new PdfString(metadata.PDFSchema.ᜅ()));
			}
			if(info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.DublinCoreSchema.ᜍ().ᜄ() != null
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& metadata.DublinCoreSchema.ᜍ().ᜄ()[0] != (info.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new PdfString(metadata.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}
			if(info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.DublinCoreSchema != null
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& metadata.DublinCoreSchema.ᜂ().ᜀ() != (info.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new PdfString(metadata.DublinCoreSchema.ᜂ().ᜀ()));
			}
			if(info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜌ() != string.Empty
				&& metadata.BasicSchema.ᜌ() != (info.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new PdfString(metadata.BasicSchema.ᜌ()));
			}
			// The last two values are compared by their default ToString() but stored with
			// ToString using a format string.
			if(info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜅ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜅ().ToString() != (info.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new PdfString(
					metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 5))));
			}
			if(info.ᜆ(PdfNamedAction.b("", 5))
				&& metadata.BasicSchema != null
				&& metadata.BasicSchema.ᜋ().ToString() != string.Empty
				&& metadata.BasicSchema.ᜋ().ToString() != (info.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ())
			{
				info.ᜀ(PdfNamedAction.b("", 5), new PdfString(
					metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 5))));
			}
		}
		if(info != null)
		{
			documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ᜀ(info, ((sprᾁ)documentInformation).ᜀ());
		}
	}

	/// <summary>
	/// Returns false and changes nothing when there is no encrypt dictionary; otherwise a null
	/// owner password is tried as the empty string together with the first trailer ID element.
	/// </summary>
	bool CheckEncryption()
	{
		bool encrypted = false;
		PdfDictionary trailer = CrossTable.ᜋ();
		PdfDictionary encryptDictionary = CrossTable.ᜇ();
		if(encryptDictionary != null)
		{
			if(ownerPassword == null)
				ownerPassword = string.Empty;
			sprḾ id = trailer.ᜈ(PdfNamedAction.b("", 12));
			if(id == null)
				throw new PdfDocumentException(PdfNamedAction.b("", 12));
			PdfArray idArray = id as PdfArray;
			PdfString firstId = idArray.ᜂ(0) as PdfString;
			encrypted = true;
			SignatureHandler handler = new SignatureHandler();
			if(encryptDictionary.ᜆ(PdfNamedAction.b("", 12)))
				handler.ᜁ((encryptDictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfBoolean).ᜃ());
			handler.ᜁ(encryptDictionary);
			if(!handler.ᜀ(ownerPassword, firstId))
			{
				// This runs inside Load, before the constructors set isInitialized, so Close does
				// not close the caller's stream here but does clear fileStream.
				Close(true);
				throw new PdfDocumentException(PdfNamedAction.b("", 12));
			}
			encryptDictionary.ᜃ(false);
			PdfSecurity security = new PdfSecurity();
			security.Encryptor = handler;
			base.ᜀ(security);
			CrossTable.ᜀ(handler);
		}
		return encrypted;
	}

	/// <summary>
	/// Returns null when the catalog entry is missing or does not resolve to a dictionary.
	/// </summary>
	PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		return PdfCrossTableReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 12))) as PdfDictionary;
	}

	PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		return PdfCrossTableReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 10))) as PdfDictionary;
	}

	/// <summary>
	/// The objects are written first, then the page-label tree when page numbers changed, then the
	/// cross table, then the trailer via sprᷰ.
	/// </summary>
	void WriteDocument(spr៓ writer)
	{
		writer.ᜀ(this);
		if(pageNumbersChanged)
			WritePageTree();
		CrossTable.ᜅ(writer);
		sprᷰ trailerWriter = new sprᷰ(writer);
		base.ᜀ(trailerWriter);
	}

	/// <summary>
	/// Copies the whole source stream verbatim in a single Read from offset 0, so its length must
	/// fit in an int.
	/// </summary>
	void WriteOriginalData(spr៓ writer)
	{
		long length = fileStream.Length;
		byte[] data = new byte[length];
		fileStream.Position = 0L;
		fileStream.Read(data, 0, (int)length);
		writer.ᜀ(data);
	}

	/// <summary>
	/// Reads the stream from its start and drops trailing zero bytes; for example 10 bytes ending
	/// in three zeros become a 7-byte MemoryStream. The input stream is disposed, so callers cannot
	/// reuse it.
	/// </summary>
	Stream TrimStream(Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(data, 0, data.Length);
		int last = data.Length - 1;
		while(data[last] == 0)
			last--;
		byte[] trimmed = new byte[last + 1];
		Array.Copy(data, trimmed, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(trimmed, 0, trimmed.Length);
		stream.Dispose();
		return result;
	}
	#endregion

	// Variables
	#region
	string ownerPassword;
	/// <summary>
	/// Source of every later read (version, byte ranges, original data) and target of SaveToFile.
	/// </summary>
	Stream fileStream;
	bool isEncrypted;
	PdfFormWidget formWidget;
	PdfBookmarkCollection bookmarks;
	bool isInitialized;
	bool isDisposed;
	PdfDocumentInformation documentInformation;
	/// <summary>
	/// Created by the Stream constructors and written by SaveToFile.
	/// </summary>
	Stream memoryBuffer;
	PdfColorSpace colorSpace;
	PdfAttachmentCollection attachments;
	string password;
	PdfPageNumber pageNumber;
	PdfPageNumberCollection pageNumberList;
	bool pageNumbersChanged;
	bool isDirty;
	string filePath;
	PdfConformanceLevel conformanceLevel;
	#endregion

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
	/// isDisposed makes repeated calls do nothing; pages' render content is disposed only on an
	/// explicit Dispose, fileStream is closed only when isInitialized, and the references are
	/// cleared in both cases.
	/// </summary>
	void Dispose(bool disposing)
	{
		if(isDisposed)
			return;
		isDisposed = true;
		if(disposing)
		{
			if(Pages.Count > 0)
			{
				for(int i = 0; i < Pages.Count; i++)
				{
					PdfPageBase _Page = Pages[i];
					sprẤ _Content = _Page.RenderPage;
					if( _Content != null)
					{
						_Content.Dispose();
					}
					_Page = null;
				}
			}
		}
		if(isInitialized)
		{
			if(fileStream != null)
			{
				fileStream.Close();
				fileStream.Dispose();
			}
		}
		fileStream = null;
		formWidget = null;
		MPages = null;
		bookmarks = null;
	}
	#region
	/// <summary>
	/// Clears sections, runs the base close, then Dispose, which also suppresses finalization.
	/// </summary>
	public override void Close(bool completely)
	{
		m_sections = null;
		base.Close(completely);
		Dispose();
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares fileStream, the cross table and cached
	/// collections with this document.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Ensures the page-label dictionary exists in the catalog, then replaces its number array with
	/// pairs of starting page index and label object, one pair per kid of the root page tree.
	/// </summary>
	internal void WritePageTree()
	{
		PdfDictionary l = Catalog.ᜈ(PdfNamedAction.b("", 8)) as PdfDictionary;
		if(l == null)
		{
			l = new PdfDictionary();
			Catalog.ᜀ(PdfNamedAction.b("", 8), l);
		}
		PdfArray numsArray = new PdfArray();
		l.ᜀ(PdfNamedAction.b("", 8), numsArray);
		sprḾ pagesObject = Catalog.ᜈ(PdfNamedAction.b("", 8));
		PdfDictionary pagesDic = CrossTable.ᜄ(pagesObject) as PdfDictionary;
		PdfArray kids = pagesDic.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
		int index = 0;
		PdfPageNumber pn = null;
		// pageNumberList is indexed by kid position, and a null entry gets a default
		// PdfPageNumber; the index grows by the length of an array read from each kid, so kids
		// holding 3 and 2 pages give 0, label0, 3, label1.
		for(int codeCount = 0; codeCount < kids.ᜈ(); codeCount++)
		{
			pn = pageNumberList[codeCount];
			if(pn == null)
				pn = new PdfPageNumber();
			numsArray.ᜃ(new PdfNumber(index));
			spr᫁ or = kids.ᜂ(codeCount) as spr᫁;
			PdfDictionary oDic = CrossTable.ᜄ(or) as PdfDictionary;
			PdfArray oArray = oDic.ᜈ(PdfNamedAction.b("", 8)) as PdfArray;
			index += oArray.ᜈ();
			numsArray.ᜃ(((sprᾁ)pn).ᜀ());
		}
	}
	#endregion
}
