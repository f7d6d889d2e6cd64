/*
 * Loads a Word binary document from a stream or file into reader state so that its chunks and
 * subdocuments can be read afterwards. Save must run first, and only once. It sets isLoaded, reads
 * the header and, when Document.jnb().abtt() is true, gets a password from the registered
 * callbacks and swaps the source streams for the ones PackageWriter2 produces. It then loads
 * fonts, authors, list levels, styles, property lists and document properties. Document properties
 * come from native COM property storage, and if that fails, from parsing the property streams
 * directly; both paths fill builtinProperties and customProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Fields.Shape;

[CLSCompliant(false)]
internal class DocumentWriter : WordChunkReader, DocumentChunk, IDisposable
{
	private const int ReaderVersion = 1;
	protected bool Modified;
	protected bool Closed;
	/// <summary>
	/// Replaced as a whole by UpdateChunkState at the end of Save and whenever ProcessRun finds a
	/// position where the state changes, so callers holding an old instance do not see later
	/// updates.
	/// </summary>
	private ChunkStateInfo chunkState;
	/// <summary>
	/// Set by Save before any loading step; CreateSubdocumentReader and GetChildReader throw until
	/// it is true, and Save throws once it is.
	/// </summary>
	private bool isLoaded;
	/// <summary>
	/// The subdocument reader most recently returned by CreateSubdocumentReader; SavePosition and
	/// RestorePosition forward to it so its position moves together with the main reader.
	/// </summary>
	private NoteChunkBase activeSubdocument;
	/// <summary>
	/// Chosen from property 1 of each native property set as it is read, and used by ConvertValue
	/// to decode VT_LPSTR strings.
	/// </summary>
	private Encoding codePageEncoding;
	/// <summary>
	/// May hold several combined callbacks; invoking a multicast delegate returns the result of the
	/// last one in the list.
	/// </summary>
	private StringProvider passwordProvider;
	private HeaderFooterPart headerFooterPart;
	/// <summary>
	/// Created here so the getters never return null before loading; LoadDocumentProperties
	/// replaces both instances.
	/// </summary>
	private BuiltinDocumentProperties builtinProperties = new BuiltinDocumentProperties();
	private CustomDocumentProperties customProperties = new CustomDocumentProperties();

	public DocumentWriter(Stream stream)
	{
		Source = new OutputStreamHolder(stream, false);
		// Must run after Source is assigned, because InitPieceTable builds the ApplicationContext
		// from it.
		InitPieceTable();
	}

	public DocumentWriter(string fileName)
	{
		Source = new OutputStreamHolder(fileName, false);
		InitPieceTable();
	}

	/// <summary>
	/// Adds the callback without a lock: it combines against the value it last read and publishes
	/// only if the field still holds that value, otherwise it retries with the newer value. This
	/// way concurrent adds are not lost.
	/// </summary>
	public void AddPasswordCallback(StringProvider value)
	{
		StringProvider current = passwordProvider;
		StringProvider previous;
		do
		{
			previous = current;
			StringProvider combined = (StringProvider)Delegate.Combine(previous, value);
			current = Interlocked.CompareExchange(ref passwordProvider, combined, previous);
		}
		while (!ReferenceEquals(current, previous));
	}

	/// <summary>
	/// Uses the same compare-and-swap retry as AddPasswordCallback; Delegate.Remove takes out the
	/// last matching occurrence and leaves the list unchanged when the callback is absent.
	/// </summary>
	public void RemovePasswordCallback(StringProvider value)
	{
		StringProvider current = passwordProvider;
		StringProvider previous;
		do
		{
			previous = current;
			StringProvider remaining = (StringProvider)Delegate.Remove(previous, value);
			current = Interlocked.CompareExchange(ref passwordProvider, remaining, previous);
		}
		while (!ReferenceEquals(current, previous));
	}

	public DocumentSettings GetDocumentMetadata()
	{
		return Document.jnc().abay();
	}

	public FieldRunReader GetPositions()
	{
		return (FieldRunReader)Positions;
	}

	public int GetEndIndex()
	{
		// One past the value reported by acxp().
		return GetPositions().acxp() + 1;
	}

	public ChunkStateInfo GetChunkState()
	{
		return chunkState;
	}

	public BuiltinDocumentProperties GetBuiltinProperties()
	{
		return builtinProperties;
	}

	public CustomDocumentProperties GetCustomProperties()
	{
		return customProperties;
	}

	public MemoryStream GetContentStream()
	{
		return Source.puy();
	}

	internal DigitalSignatures GetDigitalSignatures()
	{
		return Source.pva();
	}

	public byte[] GetKeyData()
	{
		return Document.jnc().abbe();
	}

	public void SetKeyData(byte[] value)
	{
		Document.jnc().abbf(value);
	}

	public byte[] GetVerifierData()
	{
		return Document.jnc().abbl();
	}

	public void SetVerifierData(byte[] value)
	{
		Document.jnc().aban(value);
	}

	public MemoryStream GetWorkStream()
	{
		return Source.pvb();
	}

	public RelationSet GetStorageBlock()
	{
		return Document.jnc().abbk();
	}

	/// <summary>
	/// Measures the text from __nef2d127de37b942baad06145 without its leading spaces, for example "
	/// ab" gives 2. If the text is only spaces or empty, its full length is used, so "   " gives 3.
	/// That length is stepped back from the current offset and the result is tested with
	/// abaj().feh.
	/// </summary>
	public bool ShouldSkipTextStart()
	{
		int num;
		if (__nef2d127de37b942baad06145().TrimStart(' ') != string.Empty)
		{
			num = __nef2d127de37b942baad06145().TrimStart(' ').Length;
		}
		else
		{
			num = __nef2d127de37b942baad06145().Length;
		}
		return Document.jnc().abaj().feh(GetCurrentOffset() - num);
	}

	/// <summary>
	/// Same measure as ShouldSkipTextStart, but the stepped-back offset is tested against abak()
	/// instead of abaj().
	/// </summary>
	public bool ShouldSkipTextEnd()
	{
		int num;
		if (__nef2d127de37b942baad06145().TrimStart(' ') != string.Empty)
		{
			num = __nef2d127de37b942baad06145().TrimStart(' ').Length;
		}
		else
		{
			num = __nef2d127de37b942baad06145().Length;
		}
		return Document.jnc().abak().feh(GetCurrentOffset() - num);
	}

	public string GetFileName()
	{
		return Document.jnc().abbf();
	}

	public string GetAuthor()
	{
		return Document.jnc().abbh();
	}

	public string GetSubject()
	{
		return Document.jnc().abbi();
	}

	public string GetKeywords()
	{
		return Document.jnc().abbj();
	}

	public bool HasFileLock()
	{
		return Document.jnb().abtt();
	}

	internal byte[] GetRawBytes()
	{
		return Document.jnc().abbm();
	}

	internal void SetRawBytes(byte[] value)
	{
		Document.jnc().abbd(value);
	}

	public HeaderFooterPart GetSectionSettings()
	{
		return headerFooterPart;
	}

	public void SetSectionSettings(HeaderFooterPart value)
	{
		headerFooterPart = value;
	}

	/// <summary>
	/// Each reader it creates is stored in activeSubdocument so position save and restore reach it.
	/// HeaderFooter also stores its part in headerFooterPart, which HeaderTextBox hands to the new
	/// chunk through abvk. Creating a HeaderFooter reader first therefore decides which part a
	/// header text box sees. Unlisted values return null and leave activeSubdocument as it was.
	/// </summary>
	public NoteChunkBase CreateSubdocumentReader(WordSubdocument subdocument)
	{
		if (!isLoaded)
		{
			throw new InvalidOperationException(ColumnCollection.b("snovkEn\u07f6oń冄i", 6));
		}
		switch (subdocument)
		{
		case WordSubdocument.Endnote:
		{
			AnnotationReader reader = new AnnotationReader(this);
			activeSubdocument = reader;
			return reader;
		}
		case WordSubdocument.HeaderFooter:
			SetSectionSettings(new HeaderFooterPart(this));
			activeSubdocument = GetSectionSettings();
			return activeSubdocument;
		case WordSubdocument.TextBox:
		{
			TextBoxChunkReader reader2 = new TextBoxChunkReader(this);
			activeSubdocument = reader2;
			return reader2;
		}
		case WordSubdocument.Annotation:
		{
			AnnotationSubdocument reader3 = new AnnotationSubdocument(this);
			activeSubdocument = reader3;
			return reader3;
		}
		case WordSubdocument.HeaderTextBox:
		{
			HeaderTextBoxChunk reader4 = new HeaderTextBoxChunk(this);
			reader4.abvk(GetSectionSettings());
			activeSubdocument = reader4;
			return activeSubdocument;
		}
		case WordSubdocument.Footnote:
		{
			FootnoteChunkReader reader5 = new FootnoteChunkReader(this);
			activeSubdocument = reader5;
			return reader5;
		}
		default:
			return null;
		}
	}

	public void Save(Document document)
	{
		if (isLoaded)
		{
			throw new InvalidOperationException(ColumnCollection.b("snyknPoczrnu", 3));
		}
		isLoaded = true;
		// The header is read from the current puv stream, and afterwards that stream is replaced
		// by the one ablu returns; later steps read only the replacement.
		Document.jnb().abnw((Stream)Source.puv());
		Document.jnb().ablt();
		Source.puv(Document.jnb().ablu());
		if (Document.jnb().abtt())
		{
			// Without a registered callback a locked document cannot be opened, so loading stops
			// here.
			if (passwordProvider == null)
			{
				throw new PasswordErrorException(ColumnCollection.b("yhuznnYn@wh", 3));
			}
			string password = passwordProvider();
			PackageWriter2 decryptor = new PackageWriter2(Source.puw(), Source.puv(), Source.pux(), Document.jnb());
			// A rejected password raises PasswordErrorException. On success, ovi runs and puz
			// replaces the source streams with the decryptor's output, so every step below reads
			// the decrypted data.
			if (!decryptor.ouz(password))
			{
				throw new PasswordErrorException(ColumnCollection.b("qhykToń:ńomlŚ", 3) + ColumnCollection.b("pńoźknO9", 3));
			}
			decryptor.ovi();
			Source.puz(decryptor.ouz(), decryptor.ouy(), decryptor.ova());
		}
		// From here on, the order matters. Fonts, authors, list levels and styles are loaded
		// before CreateChildReader and the property lists, and the chunk state is computed only
		// once the document settings are available.
		Document.jnc().abai((Stream)Source.puw());
		FontTableWriter.abwp(document.FontInfoList, Document.jnc().abbg(), Source.pvo(), Source.pvn());
		LoadAuthors(document);
		ReloadListLevels();
		LoadStyleSheet();
		Document.jnd().abwd(Source.puv());
		CreateChildReader();
		LoadPropertyLists();
		UpdateChunkState();
		LoadDocumentProperties();
		// SetEncodingInfo runs only when absi() is not zero.
		if (Document.jnb().absi() != 0)
		{
			SetEncodingInfo(new ContentWriter2((Stream)Source.puw(), (Stream)Source.puv(), Document.jnb().abtf(), Document.jnb().absi(), document));
		}
		// The stream is positioned at the first text position before AdjustShapeRanges, which
		// computes offsets from that same position.
		Positions.acxf();
		Source.puv().Position = Positions.acxa();
		AdjustShapeRanges();
	}

	/// <summary>
	/// AuthorsTable is always replaced, and it stays empty when the author block has zero length.
	/// </summary>
	private void LoadAuthors(Document document)
	{
		document.AuthorsTable = new StringCollection();
		if (Document.jnc().abbg().abpt() == 0)
		{
			return;
		}
		// The font table reader's position is saved and restored, so reading authors does not
		// disturb other users of that reader.
		long savedPosition = Source.pvo().BaseStream.Position;
		Source.pvo().BaseStream.Position = Document.jnc().abbg().abow();
		int first = Source.pvo().ReadUInt16();
		// A first value of 0xFFFF marks the extended form, where the real count follows as an
		// Int16; otherwise the first value is the count itself.
		bool extended = first == 65535;
		int count;
		if (extended)
		{
			count = Source.pvo().ReadInt16();
		}
		else
		{
			count = first;
		}
		int extraSize = Source.pvo().ReadInt16();
		// A zero count followed by a positive extra size is treated as a single entry.
		if (count == 0 && extraSize > 0)
		{
			count = 1;
		}
		// The loop also stops at the end of the block even if the count is larger. For example,
		// with the block at 100 and length 40, reading stops at 140.
		int end = Document.jnc().abbg().abow() + Document.jnc().abbg().abpt();
		for (int i = 0; i < count; i++)
		{
			if (Source.pvo().BaseStream.Position >= end)
			{
				break;
			}
			ReadAuthor(document, Source.pvo(), extended);
		}
		Source.pvo().BaseStream.Position = savedPosition;
	}

	/// <summary>
	/// Extended entries have an Int16 length, others a one-byte length. Repeated names are dropped,
	/// so AuthorsTable keeps each name once, in first-seen order.
	/// </summary>
	private void ReadAuthor(Document document, BinaryReader reader, bool extended)
	{
		int length;
		if (extended)
		{
			length = reader.ReadInt16();
		}
		else
		{
			length = reader.ReadByte();
		}
		string author = new string(XmlReaderFactory2.aaxv(reader, extended, length));
		if (!document.AuthorsTable.Contains(author))
		{
			document.AuthorsTable.Add(author);
		}
	}

	/// <summary>
	/// Moves a shape range back by one key when the chunk two bytes before its computed offset is
	/// not a shape but the chunk two bytes earlier still is. For example, the range at key 10 is
	/// re-added at key 9. The loop walks a clone because it removes and adds entries in the live
	/// list.
	/// </summary>
	private void AdjustShapeRanges()
	{
		if (Document.jnc() == null || Document.jnc().abbb() == null || Document.jnc().abbb().ytp() == null)
		{
			return;
		}
		SortedItemList<int, ContentRange> ranges = (SortedItemList<int, ContentRange>)Document.jnc().abbb().ytp().CloneAll();
		foreach (KeyValuePair<int, ContentRange> item in ranges)
		{
			int key = item.Key;
			long position = ComputeStreamOffset(key, GetPositions().acxa(), 1) - 2L;
			if (ReadChunkAt(position) != WordChunkType.Shape && ReadChunkAt(position - 2L) == WordChunkType.Shape)
			{
				ContentRange range = Document.jnc().abbb().ytp()[key];
				Document.jnc().abbb().ytp().Remove(key);
				Document.jnc().abbb().ytp().Add(key - 1, range);
			}
		}
	}

	private void LoadDocumentProperties()
	{
		PropertyStorage storage = null;
		try
		{
			// A non-zero HRESULT is thrown so that the catch below clears the dictionaries and
			// falls back to parsing the streams.
			int result = StorageNativeApi.evq(Source.puu().ruf(), 0u, out storage);
			if (result != 0)
			{
				throw new ExternalException(ColumnCollection.b("", 18), result);
			}
			Guid summaryId = new Guid(ColumnCollection.b("", 18));
			Guid documentSummaryId = new Guid(ColumnCollection.b("", 18));
			Guid customId = new Guid(ColumnCollection.b("", 18));
			// Fresh dictionaries are used so that values from an earlier load are not mixed with
			// this one.
			builtinProperties = new BuiltinDocumentProperties();
			customProperties = new CustomDocumentProperties();
			ReadPropertySet(storage, summaryId, builtinProperties.SummaryHash, PropertyType.Summary);
			ReadPropertySet(storage, documentSummaryId, builtinProperties.DocumentHash, PropertyType.DocumentSummary);
			ReadPropertySet(storage, customId, customProperties.CustomHash, PropertyType.Custom);
		}
		catch
		{
			builtinProperties.DocumentHash.Clear();
			builtinProperties.SummaryHash.Clear();
			customProperties.CustomHash.Clear();
			LoadPropertiesFromStreams();
		}
		// The storage is released on both the success path and the fallback path.
		if (storage != null)
		{
			Marshal.ReleaseComObject(storage);
		}
	}

	/// <summary>
	/// Reads one property set into target. Custom properties are keyed by name, summary properties
	/// by their mapped BuiltInProperty, and document summary properties by the raw id, except
	/// Company, Category and Manager, which use their mapped value. Failures are handled here: the
	/// dictionaries are cleared and the streams reparsed, so the caller's catch does not see them.
	/// The COM objects are released in finally in every case.
	/// </summary>
	private void ReadPropertySet(PropertyStorage storage, Guid formatId, IDictionary target, PropertyType type)
	{
		INativePropertyStorage propertyStorage = null;
		ComStreamHandle enumerator = null;
		try
		{
			try
			{
				int result = storage.__n5feceb66ffc86f38d952786c(ref formatId, STGM.STGM_SHARE_EXCLUSIVE, out propertyStorage);
				// This HRESULT means the set is skipped silently; the other sets are still read.
				if (result == unchecked((int)0x80030102))
				{
					return;
				}
				if (result != 0)
				{
					Marshal.ThrowExceptionForHR(result);
					return;
				}
				// Property 1 of a property set holds its code page; it is read first so that ANSI
				// strings in the same set decode correctly.
				NativePropVariant[] codePageSpec = new NativePropVariant[1];
				codePageSpec[0].evc = new IntPtr(1);
				codePageSpec[0].evd = new IntPtr(1);
				ExplicitUnionValue[] codePageValues = new ExplicitUnionValue[1];
				propertyStorage.__n5feceb66ffc86f38d952786c(1u, codePageSpec, codePageValues);
				ExplicitUnionValue value = codePageValues[0];
				codePageEncoding = Encoding.GetEncoding(value.IntValue);
				propertyStorage.__n5feceb66ffc86f38d952786c(out enumerator);
				// Walks the enumerator one entry at a time and ends when it fetches nothing.
				while (true)
				{
					NativeVariantInfo[] stats = new NativeVariantInfo[1];
					int fetched;
					enumerator.__n5feceb66ffc86f38d952786c(1, stats, out fetched);
					if (fetched == 0)
					{
						return;
					}
					int propertyId = (int)stats[0].Reserved;
					NativePropVariant[] propertySpec = new NativePropVariant[1];
					propertySpec[0].evc = new IntPtr(1);
					propertySpec[0].evd = new IntPtr(propertyId);
					ExplicitUnionValue[] propertyValues = new ExplicitUnionValue[1];
					propertyStorage.__n5feceb66ffc86f38d952786c(1u, propertySpec, propertyValues);
					string name = stats[0].Name;
					value = propertyValues[0];
					// Values tagged 65 (VT_BLOB) are skipped in this path.
					if (value.Tag == 65)
					{
						continue;
					}
					object data;
					// In non-custom sets, property 10 is taken as a TimeSpan built from its 64-bit
					// value as ticks.
					if (propertyId == 10 && type != PropertyType.Custom)
					{
						data = TimeSpan.FromTicks(value.LongValue);
					}
					else
					{
						data = ConvertValue(value);
					}
					DocumentProperty property;
					if (type == PropertyType.DocumentSummary && name == null)
					{
						property = new DocumentProperty(ToDocumentSummaryProperty(propertyId), data);
					}
					else if (type == PropertyType.Summary && name == null)
					{
						property = new DocumentProperty(ToSummaryProperty(propertyId), data);
					}
					else
					{
						property = new DocumentProperty(name, data, DocumentProperty.buz(data));
					}
					// Properties whose value converts to null are not added; for example, any
					// VT_R4 value is dropped.
					if (data == null)
					{
						continue;
					}
					// IDictionary.Add throws on a repeated key, which sends the whole load to the
					// catch below and its fallback.
					if (type == PropertyType.Custom)
					{
						target.Add(name, property);
					}
					else if (type == PropertyType.Summary)
					{
						target.Add((int)ToSummaryProperty(propertyId), property);
					}
					else if (property.PropertyId == BuiltInProperty.Company || property.PropertyId == BuiltInProperty.Category || property.PropertyId == BuiltInProperty.Manager)
					{
						target.Add((int)ToDocumentSummaryProperty(propertyId), property);
					}
					else
					{
						target.Add(propertyId, property);
					}
				}
			}
			catch
			{
				builtinProperties.DocumentHash.Clear();
				builtinProperties.SummaryHash.Clear();
				customProperties.CustomHash.Clear();
				LoadPropertiesFromStreams();
			}
		}
		finally
		{
			if (propertyStorage != null)
			{
				Marshal.ReleaseComObject(propertyStorage);
			}
			if (enumerator != null)
			{
				Marshal.ReleaseComObject(enumerator);
			}
		}
	}

	/// <summary>
	/// Ids that have no case are cast straight to BuiltInProperty.
	/// </summary>
	private BuiltInProperty ToSummaryProperty(int id)
	{
		switch ((PIDSI)id)
		{
		case PIDSI.Title:
			return BuiltInProperty.Title;
		case PIDSI.Subject:
			return BuiltInProperty.Subject;
		case PIDSI.Author:
			return BuiltInProperty.Author;
		case PIDSI.Keywords:
			return BuiltInProperty.Keywords;
		case PIDSI.Comments:
			return BuiltInProperty.Comments;
		case PIDSI.Template:
			return BuiltInProperty.Template;
		case PIDSI.LastAuthor:
			return BuiltInProperty.LastAuthor;
		case PIDSI.Revnumber:
			return BuiltInProperty.RevisionNumber;
		case PIDSI.EditTime:
			return BuiltInProperty.EditTime;
		case PIDSI.LastPrinted:
			return BuiltInProperty.LastPrinted;
		case PIDSI.Create_dtm:
			return BuiltInProperty.CreationDate;
		case PIDSI.LastSave_dtm:
			return BuiltInProperty.LastSaveDate;
		case PIDSI.Pagecount:
			return BuiltInProperty.PageCount;
		case PIDSI.Wordcount:
			return BuiltInProperty.WordCount;
		case PIDSI.Charcount:
			return BuiltInProperty.CharCount;
		case PIDSI.Thumbnail:
			return BuiltInProperty.Thumbnail;
		case PIDSI.Appname:
			return BuiltInProperty.ApplicationName;
		case PIDSI.Doc_security:
			return BuiltInProperty.Security;
		default:
			return (BuiltInProperty)id;
		}
	}

	/// <summary>
	/// Maps document summary ids by number. Id 17 also maps to CharCount, and 3 or any other id is
	/// passed through as a cast.
	/// </summary>
	private BuiltInProperty ToDocumentSummaryProperty(int id)
	{
		switch (id)
		{
		case 2:
			return BuiltInProperty.Category;
		case 4:
			return BuiltInProperty.ByteCount;
		case 5:
			return BuiltInProperty.LineCount;
		case 6:
			return BuiltInProperty.ParagraphCount;
		case 7:
			return BuiltInProperty.SlideCount;
		case 8:
			return BuiltInProperty.NoteCount;
		case 9:
			return BuiltInProperty.HiddenCount;
		case 10:
			return BuiltInProperty.MultimediaClipCount;
		case 11:
			return BuiltInProperty.ScaleCrop;
		case 12:
			return BuiltInProperty.HeadingPair;
		case 13:
			return BuiltInProperty.DocParts;
		case 14:
			return BuiltInProperty.Manager;
		case 15:
			return BuiltInProperty.Company;
		case 16:
			return BuiltInProperty.LinksDirty;
		case 17:
			return BuiltInProperty.CharCount;
		case 3:
		default:
			return (BuiltInProperty)id;
		}
	}

	private object ConvertValue(ExplicitUnionValue value)
	{
		VarEnum type = (VarEnum)value.Tag;
		// The checks split the VarEnum range into three bands: up to VT_BOOL, up to VT_LPWSTR, and
		// the rest. Every tag without a case converts to null.
		if (type <= VarEnum.VT_BOOL)
		{
			switch (type)
			{
			case VarEnum.VT_I2:
				return value.ShortValue;
			case VarEnum.VT_I4:
				return value.IntValue;
			case VarEnum.VT_R4:
				return null;
			case VarEnum.VT_R8:
				return value.DoubleValue;
			case VarEnum.VT_BOOL:
				return value.BoolValue;
			default:
				return null;
			}
		}
		if (type <= VarEnum.VT_LPWSTR)
		{
			switch (type)
			{
			case VarEnum.VT_INT:
				return value.IntValue;
			case VarEnum.VT_LPSTR:
			{
				// A null pointer gives an empty string. Otherwise the bytes up to the terminating
				// zero are decoded with the code page read for this set.
				if (value.Handle == IntPtr.Zero)
				{
					return string.Empty;
				}
				int length = 0;
				while (Marshal.ReadByte(value.Handle, length) != 0)
				{
					length++;
				}
				byte[] bytes = new byte[length];
				Marshal.Copy(value.Handle, bytes, 0, length);
				return codePageEncoding.GetString(bytes);
			}
			case VarEnum.VT_LPWSTR:
				return Marshal.PtrToStringUni(value.Handle);
			default:
				return null;
			}
		}
		switch (type)
		{
		case VarEnum.VT_FILETIME:
		{
			long maxFileTime = DateTime.MaxValue.ToFileTime();
			long fileTime = value.LongValue;
			// Times outside the range DateTime can represent become zero, which FromFileTime turns
			// into the FILETIME epoch in local time.
			if (fileTime < 0L || fileTime > maxFileTime)
			{
				fileTime = 0L;
			}
			return DateTime.FromFileTime(fileTime);
		}
		case VarEnum.VT_BLOB:
		{
			// IntValue gives the byte count. On 64-bit processes the data pointer is taken from
			// the upper 32 bits of Offset.
			byte[] data = new byte[value.IntValue];
			IntPtr pointer;
			if (IntPtr.Size == 4)
			{
				pointer = value.Offset;
			}
			else
			{
				pointer = new IntPtr(value.Offset.ToInt64() >> 32);
			}
			Marshal.Copy(pointer, data, 0, data.Length);
			return data;
		}
		case VarEnum.VT_CF:
			return null;
		default:
			return null;
		}
	}

	/// <summary>
	/// pvq and pvr run before their streams are read, and streams that are null or empty are
	/// skipped.
	/// </summary>
	private void LoadPropertiesFromStreams()
	{
		Source.pvq();
		if (Source.pvc() != null && Source.pvc().Length > 0L)
		{
			ReadPropertyStream(new PropertySetReader((Stream)Source.pvc()));
		}
		Source.pvr();
		if (Source.pve() != null && Source.pve().Length > 0L)
		{
			ReadPropertyStream(new PropertySetReader((Stream)Source.pve()));
		}
	}

	/// <summary>
	/// Sections are told apart by format id; the summary and custom sets count as primary. Sections
	/// with any other id are ignored.
	/// </summary>
	private void ReadPropertyStream(PropertySetReader reader)
	{
		Guid summaryId = new Guid(ColumnCollection.b("", 10));
		Guid documentSummaryId = new Guid(ColumnCollection.b("", 10));
		Guid customId = new Guid(ColumnCollection.b("", 10));
		List<PropertySection> sections = reader.rsr();
		int count = sections.Count;
		for (int i = 0; i < count; i++)
		{
			PropertySection section = sections[i];
			if (section.FormatId() == summaryId)
			{
				ReadSection(section, builtinProperties.SummaryHash, true, true);
			}
			else if (section.FormatId() == documentSummaryId)
			{
				ReadSection(section, builtinProperties.DocumentHash, false, true);
			}
			else if (section.FormatId() == customId)
			{
				ReadSection(section, customProperties.CustomHash, true, false);
			}
		}
	}

	/// <summary>
	/// Vector-flagged entries are appended to a property seen earlier in the same section, found by
	/// TypeIndex. This works only in custom sections, where linkedProperties exists. Properties
	/// with a null value are still registered for such links but are not put in target.
	/// </summary>
	private void ReadSection(PropertySection section, IDictionary target, bool primarySet, bool isBuiltin)
	{
		Dictionary<int, DocumentProperty> linkedProperties = null;
		if (!isBuiltin)
		{
			linkedProperties = new Dictionary<int, DocumentProperty>();
		}
		List<PropertyValue> entries = section.Entries();
		int count = entries.Count;
		for (int i = 0; i < count; i++)
		{
			PropertyValue entry = entries[i];
			if (entry.HasVectorFlag())
			{
				DocumentProperty linked = linkedProperties[entry.TypeIndex()];
				linked.buw((PropertyDescriptor)entry);
				continue;
			}
			if (entry.tix is ClipboardData)
			{
				continue;
			}
			DocumentProperty property = new DocumentProperty((PropertyDescriptor)entry, primarySet);
			object key;
			if (isBuiltin)
			{
				key = (int)property.PropertyId;
			}
			else
			{
				key = property.Name;
			}
			if (!isBuiltin)
			{
				linkedProperties.Add(entry.__n4e07408562bedb8b60ce05c1(), property);
			}
			if (property.Value == null)
			{
				continue;
			}
			// Primary and custom sets overwrite by key. The document summary set overwrites when
			// its entry id is already present and otherwise adds under that entry id.
			if (primarySet || !isBuiltin)
			{
				target[key] = property;
			}
			else if (target.Contains(entry.__n4e07408562bedb8b60ce05c1()))
			{
				target[key] = property;
			}
			else
			{
				target.Add(entry.__n4e07408562bedb8b60ce05c1(), property);
			}
		}
	}

	/// <summary>
	/// Chunks can only be read after Save has loaded the document.
	/// </summary>
	public override WordChunkType GetChildReader()
	{
		if (!isLoaded)
		{
			throw new InvalidOperationException(ColumnCollection.b("", 4));
		}
		return base.ReadChunkType();
	}

	public void Flush()
	{
		Source.pvt();
	}

	public override FieldDescriptor CreateFieldDescriptor()
	{
		// The index is the span computed from the first text position, looked up in the field
		// table for the current subdocument.
		int index = ComputeSpan(GetPositions().acxa(), 1);
		return Document.jnc().abbd().lca(Subdocument, index);
	}

	public override ContentRange CreateShapeInfo()
	{
		int index = ComputeSpan(GetPositions().acxa(), 1);
		// Documents without a shape table give null.
		if (Document.jnc().abbb() == null)
		{
			return null;
		}
		return Document.jnc().abbb().yts(Subdocument, index);
	}

	public override void SavePosition()
	{
		// The active subdocument saves its position before the main reader does; RestorePosition
		// below keeps the same order.
		if (activeSubdocument != null)
		{
			(activeSubdocument as WordChunkReader).SavePosition();
		}
		base.SavePosition();
	}

	public override void RestorePosition()
	{
		if (activeSubdocument != null)
		{
			(activeSubdocument as WordChunkReader).RestorePosition();
		}
		base.RestorePosition();
	}

	protected override void InitPieceTable()
	{
		// Resets every piece of per-load state and starts at the main subdocument with empty chunk
		// bounds.
		chunkState = new ChunkStateInfo();
		base.InitPieceTable();
		Document = new ApplicationContext(Source);
		Positions = new FieldRunReader(Document.jnd());
		Subdocument = WordSubdocument.Main;
		ChunkStart = 0;
		ChunkEnd = 0;
	}

	protected override void ProcessRun(long position)
	{
		base.ProcessRun(position);
		// The chunk state is rebuilt only at positions where acxr reports a change.
		if (GetPositions().acxr(position))
		{
			UpdateChunkState();
		}
	}

	private void UpdateChunkState()
	{
		// Built from acxq(); the three document-wide flags then come from the current document
		// settings.
		chunkState = new ChunkStateInfo(GetPositions().acxq());
		GetChunkState().fgw(Document.jnc().abay().IsLocked());
		GetChunkState().fgr(Document.jnc().abay().DefaultTabStop());
		GetChunkState().fha(Document.jnc().abay().IsSectionLocked());
	}

	private void LoadStyleSheet()
	{
		DocumentInfo info = Document.jnc();
		FormatInfo formatInfo = info.abao();
		PrefixedTextRecord[] textRecords = info.abam().sai();
		string[] recordTexts = new string[textRecords.Length];
		// Each prefixed record is registered with the piece table and its primary text is
		// collected, then the texts are registered as one batch.
		for (int i = 0; i < recordTexts.Length; i++)
		{
			recordTexts[i] = textRecords[i].GetPrimaryText();
			GetPieceTable().cic(textRecords[i]);
		}
		GetPieceTable().cih();
		GetPieceTable().cic(recordTexts);
		TableRecord[] styles = info.abap();
		// Fills the first 15 style slots by fixed index. A style whose hhl values are 65535 and
		// whose hhn() is 4095 has each missing 65535 value filled from hfu() entries 0, 1 and 2.
		for (int i = 0; i < 15 && i < styles.Length; i++)
		{
			TableRecord style = styles[i];
			if (style.hhl() != null && style.hhl().ihy() == 65535 && style.hhn() == 4095)
			{
				if (style.hhl().ihy() == 65535)
				{
					style.hhl().ihv(formatInfo.hfu()[0]);
				}
				if (style.hhl().ihz() == 65535)
				{
					style.hhl().iht(formatInfo.hfu()[1]);
				}
				if (style.hhl().iia() == 65535)
				{
					style.hhl().ihn(formatInfo.hfu()[2]);
				}
			}
			// Fixed slots with no hht() keep no entry.
			if (style.hht() == null)
			{
				continue;
			}
			FormatData format = GetPieceTable().cic(i, style.hht());
			format.kvw((int)style.hhe());
			format.kvz((int)style.hhn());
			format.kwe((int)style.hhr());
			format.kvx((int)style.hia());
			format.kvx(style.hhm() == WordStyleType.CharacterStyle);
			format.kvz(style.hhq());
			format.kvw(style.hid());
			format.kwg(style.hic());
			format.kvx(style.hhm());
			if (style.hhp() == 3 && style.hhc() != null)
			{
				// The hhc bytes are copied into a new array, so the format does not share the
				// record's buffer.
				format.kvx(new byte[style.hhc().Length]);
				Buffer.BlockCopy(style.hhc(), 0, format.kvw(), 0, style.hhc().Length);
			}
			ApplyStyleFormat(format, style);
		}
		int styleCount = styles.Length;
		// Styles after the fixed slots are appended starting at the piece table's current count.
		// Empty ones add a placeholder through cic() so later indexes still line up.
		for (int i = GetPieceTable().cig(); i < styleCount; i++)
		{
			TableRecord style = styles[i];
			if (style.hht() == null)
			{
				GetPieceTable().cic();
				continue;
			}
			FormatData format = GetPieceTable().cih(style.hht(), false);
			format.kvw((int)style.hhe());
			format.kvz((int)style.hhn());
			format.kwe((int)style.hhr());
			format.kvx((int)style.hia());
			format.kvz(style.hhq());
			format.kvw(style.hid());
			format.kwg(style.hic());
			format.kvx(style.hhm() == WordStyleType.CharacterStyle);
			format.kvx(style.hhm());
			if (style.hhp() == 3 && style.hhc() != null)
			{
				format.kvx(new byte[style.hhc().Length]);
				Buffer.BlockCopy(style.hhc(), 0, format.kvw(), 0, style.hhc().Length);
			}
			ApplyStyleFormat(format, style);
		}
		// Clearing the style records and format info means these are read only once per load;
		// later callers get null from them.
		info.aban((TableRecord[])null);
		info.aban((FormatInfo)null);
	}

	/// <summary>
	/// Attaches a ChildReader over the style's hhl() data. A character format state is added only
	/// when hhv() is present.
	/// </summary>
	private void ApplyStyleFormat(FormatData format, TableRecord style)
	{
		ChildReader reader = new ChildReader(style.hhl(), GetPieceTable());
		format.kvx(reader);
		if (style.hhv() != null)
		{
			CharacterFormatState state = new CharacterFormatState(style.hhv());
			format.kwe(state);
		}
	}

	/// <summary>
	/// Copies the whole stream into memory and puts its position back. The stream must support
	/// Length and Position; any failure is reported as an ArgumentException.
	/// </summary>
	private MemoryStream CopyToMemory(Stream stream)
	{
		MemoryStream result;
		try
		{
			byte[] array = new byte[stream.Length];
			long position = stream.Position;
			stream.Position = 0L;
			stream.Read(array, 0, array.Length);
			stream.Position = position;
			result = new MemoryStream(array);
		}
		catch
		{
			throw new ArgumentException(ColumnCollection.b("npnleOjMsmjpo(anbn`owYshspƔtħڰںq", 6));
		}
		return result;
	}

	public void Dispose()
	{
	}
}
