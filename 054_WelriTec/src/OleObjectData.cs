/*
 * Reads and writes the payload of an embedded or linked OLE object that is held in compound-file
 * storage. The constructor and LoadFromStorage locate the object's storage in raw bytes and parse
 * its link, header, type, info and payload streams into fields. The Build methods go the other
 * way: they open a compound writer over document bytes, create storages, add streams through the
 * Write helpers, and serialize the result. Fields set on either path (objectData, displayName,
 * filePath, oleTypeRecord) are shared state that DetectObjectType, the contents-less Write
 * overloads and WritePackage read later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal partial class OleObjectData {
	private const string OleStreamName = "\u0001Ole";

	private const string ContentsUpperName = "CONTENTS";

	private const string ContentsName = "Contents";

	private const string ObjInfoStreamName = "\u0003ObjInfo";

	private const string CompObjStreamName = "\u0001CompObj";

	private const string LinkInfoStreamName = "\u0003LinkInfo";

	private const string Ole10NativeStreamName = "\u0001Ole10Native";

	private const string PrintStreamName = "\u0003EPRINT";

	private const string PresentationStreamName = "\u0002OlePres000";

	private const string UnknownName = "???";

	private const string EquationStreamName = "Equation Native";

	private const string WorkbookStreamName = "Workbook";

	private const string PackageName = "Package";

	private const string PowerPointStreamName = "PowerPoint Document";

	private const string WordDocumentStreamName = "WordDocument";

	private const string VisioStreamName = "VisioDocument";

	private const string EmbeddedOdfStreamName = "EmbeddedOdf";

	private const string PackageStreamName = "package_stream";

	private const string SummaryInformationStreamName = "\u0005SummaryInformation";

	private const string DocumentSummaryInformationStreamName = "\u0005DocumentSummaryInformation";

	private const string ObjectPoolStorageName = "ObjectPool";

	private OleLinkRecord linkInfo;

	/// <summary>
	/// Payload bytes. Null until a load or build sets them. The contents-less Write overloads use
	/// this field as their default input.
	/// </summary>
	private byte[] objectData;

	private OleLinkHeader linkHeader;

	private DualEncodedText objectInfo;

	/// <summary>
	/// Cached result of the last DetectObjectType call. The constructor sets it to Package directly
	/// for raw package records.
	/// </summary>
	private WelriTec.Documents.OleObjectType objectType;

	/// <summary>
	/// Stays empty unless ReadPackage, BuildLinkedObject (for Package objects) or SetDisplayNames
	/// fills it.
	/// </summary>
	private string displayName = string.Empty;

	/// <summary>
	/// Also serves as the fallback path in WritePackage when the caller passes none.
	/// </summary>
	private string filePath = string.Empty;

	/// <summary>
	/// Returns the stored array itself, so callers share it with this instance. Returns null when
	/// nothing was loaded.
	/// </summary>
	internal byte[] Data() {
		return objectData;
	}

	/// <summary>
	/// Maps the type name of the loaded type record to an enum value and caches it in objectType.
	/// If the payload starts with D0 CF, the leading bytes of the binary compound-file signature,
	/// the modern Excel, PowerPoint and Word types are narrowed to their 97-2003 variants. Example:
	/// ExcelMacroWorksheet with a payload beginning 208, 207 becomes Excel_97_2003_Worksheet. Any
	/// other leading bytes keep the mapped type.
	/// </summary>
	internal WelriTec.Documents.OleObjectType DetectObjectType() {
		if (oleTypeRecord == null) {
			objectType = WelriTec.Documents.OleObjectType.Undefined;
			return objectType;
		}
		objectType = OleObjectMapper.ParseOleObjectType(oleTypeRecord.TypeName());
		// A payload needs at least three bytes before the signature bytes are inspected.
		if (objectData == null || objectData.Length <= 2 || objectData[0] != 208 || objectData[1] != 207) {
			return objectType;
		}
		switch (objectType) {
		case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelWorksheet:
			objectType = WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet;
			break;
		case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointPresentation:
			objectType = WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation;
			break;
		case WelriTec.Documents.OleObjectType.WordDocument:
		case WelriTec.Documents.OleObjectType.WordMacroDocument:
			objectType = WelriTec.Documents.OleObjectType.Word_97_2003_Document;
			break;
		}
		return objectType;
	}

	internal string DisplayName() {
		return displayName;
	}

	internal string FilePath() {
		return filePath;
	}

	/// <summary>
	/// Tries three layouts in order: a bare package record, then a compound file with the object
	/// under the pool storage, then one with the object at the root. Input matching none of them
	/// leaves every field at its default.
	/// </summary>
	internal OleObjectData(byte[] rawData, string storageName) {
		// Null or empty input builds an empty instance, so Data returns null.
		if (rawData == null || rawData.Length == 0) {
			return;
		}
		// A record that begins with 2, 0 is the package header that ReadPackage expects. It is
		// parsed directly, with no compound-file wrapper.
		if (rawData.Length > 2 && rawData[0] == 2 && rawData[1] == 0) {
			objectData = ParseNativeData(rawData);
			objectType = WelriTec.Documents.OleObjectType.Package;
			return;
		}
		// At least 8 bytes are needed here. Buffer.BlockCopy throws ArgumentException on shorter
		// input that did not take the package branch.
		byte[] header = new byte[8];
		Buffer.BlockCopy(rawData, 0, header, 0, 8);
		if (!CompoundStorage.MatchesSignature(header, header.Length)) {
			return;
		}
		OleCompoundFile locator = new OleCompoundFile(new MemoryStream(rawData));
		IReader root = locator.GetRootStorage();
		// The pool storage is searched first. A storage of the same name at the root is only used
		// when the pool does not hold it.
		if (root.Exists("ObjectPool") && root.GetStorage("ObjectPool").Exists(storageName)) {
			IReader pool = root.GetStorage("ObjectPool");
			LoadFromStorage(pool.GetStorage(storageName));
			return;
		}
		if (root.Exists(storageName)) {
			LoadFromStorage(root.GetStorage(storageName));
			return;
		}
		// As a last resort, the root itself is loaded when it contains the looked-up stream.
		if (root.Exists(WelriTec.BookmarkStart.b("", 4)) || root.Exists(WelriTec.BookmarkStart.b("", 4))) {
			LoadFromStorage(root);
		}
	}

	internal OleObjectData() {
	}

	/// <summary>
	/// Each optional stream is parsed into its field and then closed. The type record must be
	/// loaded before the native stream is examined, because DetectObjectType at the Package check
	/// depends on oleTypeRecord.
	/// </summary>
	internal void LoadFromStorage(IReader storage) {
		if (storage.ContainsStream("\u0001CompObj")) {
			NamedStream stream = storage.GetStream("\u0001CompObj");
			linkInfo = new OleLinkRecord(stream);
			stream.Flush();
			stream.Close();
		}
		if (storage.ContainsStream("\u0003LinkInfo")) {
			NamedStream stream2 = storage.GetStream("\u0003LinkInfo");
			linkHeader = new OleLinkHeader(stream2);
			stream2.Flush();
			stream2.Close();
		}
		if (storage.ContainsStream(WelriTec.BookmarkStart.b("", 3))) {
			NamedStream stream3 = storage.GetStream(WelriTec.BookmarkStart.b("", 3));
			oleTypeRecord = new OleEmbeddedObject(stream3);
			stream3.Flush();
			stream3.Close();
		}
		if (storage.ContainsStream("\u0003ObjInfo")) {
			NamedStream stream4 = storage.GetStream("\u0003ObjInfo");
			objectInfo = new DualEncodedText(stream4);
			stream4.Flush();
			stream4.Close();
		}
		// Without this stream, the payload is taken from the storage's remaining streams by
		// GetStorageData.
		if (!storage.ContainsStream("Ole10Native")) {
			objectData = GetStorageData(storage);
			return;
		}
		NamedStream nativeStream = storage.GetStream("Ole10Native");
		byte[] array = new byte[nativeStream.Length];
		nativeStream.Read(array, 0, array.Length);
		// An empty native stream leaves objectData unchanged.
		if (array.Length > 0) {
			if (DetectObjectType() == WelriTec.Documents.OleObjectType.Package) {
				objectData = ParseNativeData(array);
			} else {
				// Non-package native data is a 4-byte length followed by the bytes. A length that
				// is negative or larger than what remains is clamped. Example: for a 100-byte
				// stream whose prefix claims 500, the offset becomes 4 and the length is clamped
				// to 96.
				int offset = 0;
				int length = BinaryHelper.ReadInt32(array, ref offset);
				if (length < 0 || length > array.Length - offset) {
					length = array.Length - offset;
				}
				objectData = BinaryHelper.ReadBytes(array, length, ref offset);
			}
		}
		nativeStream.Flush();
		nativeStream.Close();
	}

	/// <summary>
	/// Skips the names in the excluded set. If only one content stream remains, or a stream matches
	/// the preferred name (ignoring case), its raw bytes are returned directly and the storage is
	/// disposed. Otherwise every content stream is copied into an in-memory compound file and its
	/// serialized bytes are returned. The result is null when nothing was written.
	/// </summary>
	private byte[] GetStorageData(IReader storage) {
		MemoryStream memoryStream = new MemoryStream();
		CompoundFileStream writer = CompoundFileStream.CreateInMemory();
		int contentCount = CountContentStreams(storage);
		int count = storage.Names().Length;
		for (int i = 0; i < count; i++) {
			string text = storage.Names().GetValue(i).ToString();
			if (text == WelriTec.BookmarkStart.b("", 17) || text == WelriTec.BookmarkStart.b("", 17) || text == WelriTec.BookmarkStart.b("", 17) || text == WelriTec.BookmarkStart.b("", 17) || text == WelriTec.BookmarkStart.b("", 17) || text == WelriTec.BookmarkStart.b("", 17) || text == WelriTec.BookmarkStart.b("", 17)) {
				continue;
			}
			NamedStream stream = storage.GetStream(text);
			// This early return disposes the caller's storage, so the storage must not be used
			// after this call.
			if (contentCount == 1 || text.ToLower() == WelriTec.BookmarkStart.b("", 17).ToLower()) {
				byte[] result = new byte[stream.Length];
				stream.Read(result, 0, result.Length);
				stream.Flush();
				stream.Close();
				storage.Dispose();
				writer.Close();
				writer.Dispose();
				return result;
			}
			writer.Create(stream.Name);
			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			writer.Write(buffer, 0, buffer.Length);
			// An exception from Flush is swallowed so that the loop still closes the writer and
			// moves on to the next stream.
			try {
				writer.Flush();
			} catch {
			}
			writer.Close();
			stream.Close();
		}
		writer.Flush();
		// An empty writer means no content stream was copied, so null is returned instead of an
		// empty compound file.
		if (writer.Length <= 0) {
			writer.Close();
			writer.Dispose();
			memoryStream.Dispose();
			return null;
		}
		writer.WriteFromStream(memoryStream);
		writer.Close();
		writer.Dispose();
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Counts the names that are not in the excluded set. Example: with five names, four of which
	/// are excluded, the result is 1, and GetStorageData then returns that one stream's bytes
	/// unwrapped.
	/// </summary>
	private int CountContentStreams(IReader storage) {
		int result = 0;
		int count = storage.Names().Length;
		for (int i = 0; i < count; i++) {
			string text = storage.Names().GetValue(i).ToString();
			if (text != WelriTec.BookmarkStart.b("", 16) && text != WelriTec.BookmarkStart.b("", 16) && text != WelriTec.BookmarkStart.b("", 16) && text != WelriTec.BookmarkStart.b("", 16) && text != WelriTec.BookmarkStart.b("", 16) && text != WelriTec.BookmarkStart.b("", 16) && text != WelriTec.BookmarkStart.b("", 16)) {
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Drops 4-byte blocks from the front until the buffer starts at the package header, then reads
	/// the record into displayName and filePath. Example: for n bytes made of a 4-byte size prefix
	/// followed by 02 00, one pass copies n−4 bytes from offset 4.
	/// </summary>
	private byte[] ParseNativeData(byte[] nativeData) {
		byte[] array = nativeData;
		int offset = 0;
		int step = 1;
		while (array[0] != 2 && array[1] != 0) {
			// step counts the blocks dropped so far, so each pass copies from the original array.
			// The length shrinks by 4 per pass.
			int length = nativeData.Length - 4 * step;
			offset += 4;
			array = new byte[length];
			Array.Copy(nativeData, offset, array, 0, length);
			step++;
		}
		using (MemoryStream input = new MemoryStream(array)) {
			using (BinaryReader binaryReader = new BinaryReader(input)) {
				return ReadPackage(binaryReader, out displayName, out filePath);
			}
		}
	}

	/// <summary>
	/// Layout: a ushort header that must be 2, a skipped zero-terminated string, the label string,
	/// a skipped ushort, then a kind ushort. Kind 1 holds a ushort and a path, and returns null
	/// data. Kind 3 holds a skipped int32, the path, an int32 byte count and the bytes. Any other
	/// kind returns an empty array.
	/// </summary>
	private byte[] ReadPackage(BinaryReader reader, out string label, out string path) {
		label = string.Empty;
		path = string.Empty;
		byte[] array = new byte[0];
		ushort header = reader.ReadUInt16();
		// A wrong header returns an empty array and leaves label and path empty.
		if (header != 2) {
			return array;
		}
		ReadString(reader);
		label = ReadString(reader);
		reader.ReadUInt16();
		ushort kind = reader.ReadUInt16();
		switch (kind) {
		case 1:
			reader.ReadUInt16();
			path = ReadString(reader);
			array = null;
			break;
		case 3:
			reader.ReadInt32();
			path = ReadString(reader);
			int count = reader.ReadInt32();
			long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
			// The count is clamped to the unread bytes. Example: a claimed count of 2147483647
			// with 50 bytes left reads 50 bytes.
			if (count < 0 || count > remaining) {
				count = (int)remaining;
			}
			array = reader.ReadBytes(count);
			break;
		}
		return array;
	}

	/// <summary>
	/// Reads bytes up to the terminating zero, which is consumed and not included. If no zero is
	/// found, BinaryReader.ReadByte throws EndOfStreamException.
	/// </summary>
	private string ReadString(BinaryReader reader) {
		List<byte> list = new List<byte>();
		byte b = reader.ReadByte();
		while (b != 0) {
			list.Add(b);
			b = reader.ReadByte();
		}
		// Decodes with Encoding.Default, the same encoding WriteString and WritePackage use, so
		// text round-trips with the same byte mapping.
		return Encoding.Default.GetString(list.ToArray(), 0, list.Count);
	}

	/// <summary>
	/// Writes the Encoding.Default bytes followed by a single zero terminator, matching what
	/// ReadString consumes.
	/// </summary>
	private void WriteString(BinaryWriter writer, string value) {
		writer.Write(Encoding.Default.GetBytes(value));
		writer.Write((byte)0);
	}

	/// <summary>
	/// Opens a writer over documentData and creates a pool storage with the object storage inside
	/// it. Link info and link header streams are always attempted. Linked objects also get an
	/// object-info stream holding the path. Embedded objects read the file from disk and get a type
	/// record and content streams.
	/// </summary>
	internal byte[] BuildLinkedObject(byte[] documentData, string sourcePath, string storageName, WelriTec.Documents.OleLinkType linkType, WelriTec.Documents.OleObjectType oleObjectType) {
		filePath = sourcePath;
		if (oleObjectType == WelriTec.Documents.OleObjectType.Package) {
			displayName = sourcePath;
		}
		MemoryStream memoryStream = new MemoryStream(documentData);
		CompoundFileStream writer = new CompoundFileStream(memoryStream, (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		CompoundFileStream poolWriter = writer.CreateStorage(WelriTec.BookmarkStart.b("", 3), (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		CompoundFileStream objectWriter = poolWriter.CreateStorage(storageName, (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		WriteLinkInfo(objectWriter, linkType, oleObjectType, sourcePath);
		WriteLinkHeader(objectWriter, linkType, oleObjectType);
		if (linkType != WelriTec.Documents.OleLinkType.Embed) {
			WriteObjectInfo(objectWriter, oleObjectType, sourcePath);
		} else {
			// For Embed, sourcePath must point to a readable file. File.ReadAllBytes throws if it
			// does not.
			objectData = File.ReadAllBytes(sourcePath);
			WriteTypeRecord(objectWriter, oleObjectType);
			WriteContents(objectWriter, sourcePath, oleObjectType);
		}
		// The inner pool storage is flushed before the outer writer, so that its contents are in
		// place when the writer serializes.
		poolWriter.Flush();
		writer.Flush();
		MemoryStream memoryStream2 = new MemoryStream();
		writer.WriteFromStream(memoryStream2);
		memoryStream2.Flush();
		byte[] array = memoryStream2.ToArray();
		memoryStream2.Close();
		writer.Close();
		writer.Dispose();
		poolWriter.Close();
		poolWriter.Dispose();
		return array;
	}

	/// <summary>
	/// Works like BuildLinkedObject, except the payload comes from contents rather than from disk.
	/// The object storage name is the looked-up prefix followed by OleStorageName.
	/// </summary>
	internal byte[] BuildEmbeddedObject(byte[] documentData, byte[] contents, string sourcePath, WelriTec.Fields.DocOleObject oleObject) {
		MemoryStream memoryStream = new MemoryStream(documentData);
		string str = WelriTec.BookmarkStart.b("", 7) + oleObject.OleStorageName;
		// An object that carries a raw OLE stream but has no known type is copied stream by stream
		// rather than rebuilt from its type.
		if (oleObject.OleStream != null && oleObject.OleObjectType == WelriTec.Documents.OleObjectType.Undefined) {
			return CopyNativeStorage(memoryStream, oleObject, str);
		}
		CompoundFileStream writer = new CompoundFileStream(memoryStream, (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		CompoundFileStream poolWriter = writer.CreateStorage(WelriTec.BookmarkStart.b("", 7), (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		CompoundFileStream objectWriter = poolWriter.CreateStorage(str, (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		WriteLinkInfo(objectWriter, oleObject.LinkType, oleObject.OleObjectType, sourcePath);
		WriteLinkHeader(objectWriter, oleObject.LinkType, oleObject.OleObjectType);
		if (oleObject.LinkType != WelriTec.Documents.OleLinkType.Embed) {
			WriteObjectInfo(objectWriter, oleObject.OleObjectType, sourcePath);
		} else {
			objectData = contents;
			WriteTypeRecord(objectWriter, oleObject.OleObjectType);
			WriteContents(objectWriter, sourcePath, oleObject.OleObjectType);
		}
		poolWriter.Flush();
		writer.Flush();
		MemoryStream memoryStream2 = new MemoryStream();
		writer.WriteFromStream(memoryStream2);
		memoryStream2.Flush();
		byte[] array = memoryStream2.ToArray();
		memoryStream2.Close();
		writer.Close();
		writer.Dispose();
		poolWriter.Close();
		poolWriter.Dispose();
		return array;
	}

	/// <summary>
	/// Writes the object streams straight into the root of documentData, with no pool or object
	/// storage. An empty source path makes WritePackage fall back to filePath.
	/// </summary>
	internal byte[] BuildObjectStorage(byte[] documentData, byte[] contents, WelriTec.Fields.DocOleObject oleObject) {
		MemoryStream memoryStream = new MemoryStream(documentData);
		CompoundFileStream writer = new CompoundFileStream(memoryStream, (StorageMode)(SaveOptions.SectorRecycle | SaveOptions.LeaveOpen));
		if (oleObject.LinkType != WelriTec.Documents.OleLinkType.Embed) {
			WriteObjectInfo(writer, oleObject.OleObjectType, string.Empty);
		} else {
			// Contents are written before the type record, so WriteTypeRecord skips creating its
			// stream when CopyStreams has already copied one with that name.
			WriteContents(writer, string.Empty, oleObject.OleObjectType, contents);
			WriteTypeRecord(writer, oleObject.OleObjectType);
		}
		WriteLinkHeader(writer, oleObject.LinkType, oleObject.OleObjectType);
		MemoryStream memoryStream2 = new MemoryStream();
		writer.WriteFromStream(memoryStream2);
		memoryStream2.Flush();
		byte[] array = memoryStream2.ToArray();
		memoryStream2.Close();
		writer.Close();
		writer.Dispose();
		return array;
	}

	/// <summary>
	/// Copies the source document's pool storage into a new compound file and opens the target
	/// object storage there. It then renames directory entries using StorageNameMap, copies every
	/// root stream of oleObject.OleStream into the target storage, and commits. The serialized
	/// bytes of the new file are returned.
	/// </summary>
	private byte[] CopyNativeStorage(MemoryStream documentStream, WelriTec.Fields.DocOleObject oleObject, string storageName) {
		OleCompoundFile source = new OleCompoundFile(documentStream);
		IReader sourcePool = source.GetRootStorage().GetStorage(WelriTec.BookmarkStart.b("", 13));
		OleCompoundFile target = new OleCompoundFile();
		target.GetRootStorage().CopyFrom(sourcePool);
		IReader targetStorage = target.GetRootStorage().GetStorage(WelriTec.BookmarkStart.b("", 13));
		// When the copied pool lacks the storage, Open is used on it instead of GetStorage.
		if (!sourcePool.Exists(storageName)) {
			targetStorage = targetStorage.Open(storageName);
		} else {
			targetStorage = targetStorage.GetStorage(storageName);
		}
		// The source is disposed before renaming, so the renames only touch entries in the new
		// file.
		source.Dispose();
		foreach (ChunkOptions entry in target.GetDirectory().GetEntries()) {
			if (oleObject.StorageNameMap.ContainsKey(entry.GetName())) {
				entry.SetName(oleObject.StorageNameMap[entry.GetName()]);
			}
		}
		// The map is cleared after use, so a later call does not apply the same renames again.
		oleObject.StorageNameMap.Clear();
		OleCompoundFile native = new OleCompoundFile(oleObject.OleStream);
		// The caller's stream position is reset to 0 after the native reader is built over it.
		oleObject.OleStream.Position = 0L;
		for (int i = 0; i < native.GetRootStorage().Names().Length; i++) {
			NamedStream sourceStream = native.GetRootStorage().GetStream(native.GetRootStorage().Names()[i]);
			NamedStream targetStream = targetStorage.CreateStream(native.GetRootStorage().Names()[i]);
			sourceStream.CopyTo(targetStream);
			targetStream.Flush();
			targetStream.Close();
			sourceStream.Close();
		}
		native.Dispose();
		// Commit must run before the base stream is read, otherwise the returned bytes would not
		// include the copied streams.
		target.Commit();
		byte[] result = (target.GetBaseStream() as MemoryStream).ToArray();
		target.Dispose();
		return result;
	}

	private void WriteContents(CompoundFileStream writer, string sourcePath, WelriTec.Documents.OleObjectType oleObjectType) {
		WriteContents(writer, sourcePath, oleObjectType, objectData);
	}

	/// <summary>
	/// Chooses the layout by object type. Most types get one named stream with the raw bytes.
	/// BitmapImage gets a length-prefixed native stream. The older binary and OpenOffice types must
	/// be compound files, whose root streams are copied one by one. Package builds a package
	/// record. Types not listed write nothing.
	/// </summary>
	private void WriteContents(CompoundFileStream writer, string sourcePath, WelriTec.Documents.OleObjectType oleObjectType, byte[] contents) {
		switch (oleObjectType) {
		case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
			WriteStream(writer, WelriTec.BookmarkStart.b("", 17), contents);
			break;
		case WelriTec.Documents.OleObjectType.BitmapImage:
			WriteNativeData(writer, contents);
			break;
		case WelriTec.Documents.OleObjectType.Equation:
			WriteStream(writer, WelriTec.BookmarkStart.b("", 17), contents);
			break;
		case WelriTec.Documents.OleObjectType.GraphChart:
			WriteStream(writer, WelriTec.BookmarkStart.b("", 17), contents);
			break;
		case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelWorksheet:
		case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
		case WelriTec.Documents.OleObjectType.PowerPointPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointSlide:
		case WelriTec.Documents.OleObjectType.WordDocument:
		case WelriTec.Documents.OleObjectType.WordMacroDocument:
		case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
			WriteStream(writer, WelriTec.BookmarkStart.b("", 17), contents);
			break;
		case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
		case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
			WriteStream(writer, WelriTec.BookmarkStart.b("", 17), contents);
			break;
		case WelriTec.Documents.OleObjectType.WordPadDocument:
			WriteStream(writer, WelriTec.BookmarkStart.b("", 17), contents);
			break;
		case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
		case WelriTec.Documents.OleObjectType.ExcelChart:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
		case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
		case WelriTec.Documents.OleObjectType.VisioDrawing:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
		case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
		case WelriTec.Documents.OleObjectType.OpenOfficeText:
			CopyStreams(writer, new MemoryStream(contents));
			break;
		case WelriTec.Documents.OleObjectType.Package:
			WritePackage(writer, sourcePath, contents);
			break;
		}
	}

	private void WriteStream(CompoundFileStream writer, string streamName) {
		WriteStream(writer, streamName, objectData);
	}

	/// <summary>
	/// Creates the named stream, writes all of contents, and closes it. contents must not be null,
	/// because its Length is read.
	/// </summary>
	private void WriteStream(CompoundFileStream writer, string streamName, byte[] contents) {
		writer.Create(streamName);
		writer.Write(contents, 0, contents.Length);
		writer.Close();
	}

	private void WriteNativeData(CompoundFileStream writer) {
		WriteNativeData(writer, objectData);
	}

	/// <summary>
	/// Writes a 4-byte length followed by the bytes, the same layout LoadFromStorage reads back.
	/// Example: 10 bytes produce a 14-byte stream starting with 10. Null contents produce only a
	/// zero length.
	/// </summary>
	private void WriteNativeData(CompoundFileStream writer, byte[] contents) {
		int offset = 0;
		int length = (contents == null) ? 0 : contents.Length;
		byte[] array = new byte[length + 4];
		BinaryHelper.Write(array, ref offset, length);
		if (contents != null) {
			BinaryHelper.Write(array, ref offset, contents);
		}
		writer.Create(WelriTec.BookmarkStart.b("", 4));
		writer.Write(array, 0, array.Length);
		writer.Close();
	}

	/// <summary>
	/// Opens source as a compound file and copies each name returned by its root's Names() into an
	/// equally named stream in writer, then disposes the source reader.
	/// </summary>
	private void CopyStreams(CompoundFileStream writer, Stream source) {
		OleCompoundFile locator = new OleCompoundFile(source);
		string[] names = locator.GetRootStorage().Names();
		for (int i = 0; i < names.Length; i++) {
			NamedStream stream = locator.GetRootStorage().GetStream(names[i]);
			writer.Create(names[i]);
			byte[] array = new byte[stream.Length];
			stream.Read(array, 0, array.Length);
			writer.Write(array, 0, array.Length);
			// An exception from Flush is ignored so that the remaining streams are still copied.
			try {
				writer.Flush();
			} catch {
			}
			writer.Close();
			stream.Close();
		}
		locator.Dispose();
	}

	/// <summary>
	/// Only the listed types get a type-record stream. That stream is created only if writer does
	/// not already have one with that name. The new record is kept in oleTypeRecord, which
	/// DetectObjectType reads.
	/// </summary>
	private void WriteTypeRecord(CompoundFileStream writer, WelriTec.Documents.OleObjectType oleObjectType) {
		switch (oleObjectType) {
		case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
		case WelriTec.Documents.OleObjectType.BitmapImage:
		case WelriTec.Documents.OleObjectType.Equation:
		case WelriTec.Documents.OleObjectType.GraphChart:
		case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
		case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelChart:
		case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelWorksheet:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
		case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
		case WelriTec.Documents.OleObjectType.PowerPointPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointSlide:
		case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
		case WelriTec.Documents.OleObjectType.WordDocument:
		case WelriTec.Documents.OleObjectType.WordMacroDocument:
		case WelriTec.Documents.OleObjectType.VisioDrawing:
		case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
		case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
		case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
		case WelriTec.Documents.OleObjectType.Package:
		case WelriTec.Documents.OleObjectType.WordPadDocument:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
		case WelriTec.Documents.OleObjectType.OpenOfficeText:
		case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
			if (ContainsName(writer.GetStreamNames(), WelriTec.BookmarkStart.b("", 10))) {
				break;
			}
			writer.Create(WelriTec.BookmarkStart.b("", 10));
			oleTypeRecord = new OleEmbeddedObject(oleObjectType);
			oleTypeRecord.Save(writer);
			writer.Close();
			break;
		}
	}

	/// <summary>
	/// Linear, case-sensitive ordinal comparison over the writer's stream names.
	/// </summary>
	private bool ContainsName(string[] names, string name) {
		for (int i = 0; i < names.Length; i++) {
			if (names[i] == name) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores the source path both in objectInfo and in a new stream in writer. The object type
	/// argument does not affect what is written.
	/// </summary>
	private void WriteObjectInfo(CompoundFileStream writer, WelriTec.Documents.OleObjectType oleObjectType, string sourcePath) {
		writer.Create(WelriTec.BookmarkStart.b("", 0));
		objectInfo = new DualEncodedText(sourcePath);
		objectInfo.WriteTo(writer);
		writer.Close();
	}

	/// <summary>
	/// Only the listed types get this stream. PowerPointPresentation, Word_97_2003_Document,
	/// WordDocument, WordMacroDocument, OpenOfficeSpreadsheet and VisioDrawing_2013 get none.
	/// </summary>
	private void WriteLinkInfo(CompoundFileStream writer, WelriTec.Documents.OleLinkType linkType, WelriTec.Documents.OleObjectType oleObjectType, string sourcePath) {
		switch (oleObjectType) {
		case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
		case WelriTec.Documents.OleObjectType.BitmapImage:
		case WelriTec.Documents.OleObjectType.Equation:
		case WelriTec.Documents.OleObjectType.GraphChart:
		case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
		case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelChart:
		case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
		case WelriTec.Documents.OleObjectType.ExcelWorksheet:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
		case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
		case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
		case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
		case WelriTec.Documents.OleObjectType.PowerPointSlide:
		case WelriTec.Documents.OleObjectType.VisioDrawing:
		case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
		case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
		case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
		case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
		case WelriTec.Documents.OleObjectType.Package:
		case WelriTec.Documents.OleObjectType.WordPadDocument:
		case WelriTec.Documents.OleObjectType.OpenOfficeText:
			writer.Create(WelriTec.BookmarkStart.b("", 15));
			linkInfo = new OleLinkRecord(linkType, sourcePath);
			linkInfo.WriteTo(writer);
			writer.Close();
			break;
		}
	}

	/// <summary>
	/// Always writes the stream. The link and object types decide what OleLinkHeader puts into it.
	/// </summary>
	private void WriteLinkHeader(CompoundFileStream writer, WelriTec.Documents.OleLinkType linkType, WelriTec.Documents.OleObjectType oleObjectType) {
		writer.Create(WelriTec.BookmarkStart.b("", 4));
		linkHeader = new OleLinkHeader();
		linkHeader.CreateGrpprfTabs(writer, linkType, oleObjectType);
		writer.Close();
	}

	private void WritePackage(CompoundFileStream writer, string sourcePath) {
		WritePackage(writer, sourcePath, objectData);
	}

	/// <summary>
	/// Builds the package record that ParseNativeData and ReadPackage read back: a total size,
	/// header 2,0, file name, path, 0,0,3,0, path length, path, content length, contents, and 2
	/// trailing zero bytes. Terminators are zeros left in place by skipping a byte. Example: for
	/// "C:\a.txt" (8 bytes), "a.txt" (5 bytes) and 10 content bytes, size is 54 and the prefix
	/// holds 50. On reading, the label becomes the full path.
	/// </summary>
	private void WritePackage(CompoundFileStream writer, string sourcePath, byte[] contents) {
		if (string.IsNullOrEmpty(sourcePath)) {
			sourcePath = filePath;
		}
		Encoding encoding = Encoding.Default;
		string fileName = Path.GetFileName(sourcePath);
		byte[] nameBytes = encoding.GetBytes(fileName);
		byte[] pathBytes = encoding.GetBytes(sourcePath);
		byte[] header = new byte[2] {
			2,
			0
		};
		byte[] marker = new byte[4] {
			0,
			0,
			3,
			0
		};
		int size = 4;
		size += header.Length;
		size += nameBytes.Length + 1;
		size += pathBytes.Length + 1;
		size += marker.Length;
		size += 4;
		size += pathBytes.Length + 1;
		size += 4;
		size += contents.Length;
		size += 2;
		int offset = 0;
		byte[] buffer = new byte[size];
		// The leading size excludes its own 4 bytes. ParseNativeData removes this prefix before
		// ReadPackage checks the header.
		BinaryHelper.Write(buffer, ref offset, size - 4);
		BinaryHelper.Write(buffer, ref offset, header);
		BinaryHelper.Write(buffer, ref offset, nameBytes);
		offset++;
		BinaryHelper.Write(buffer, ref offset, pathBytes);
		offset++;
		BinaryHelper.Write(buffer, ref offset, marker);
		BinaryHelper.Write(buffer, ref offset, pathBytes.Length + 1);
		BinaryHelper.Write(buffer, ref offset, pathBytes);
		offset++;
		BinaryHelper.Write(buffer, ref offset, contents.Length);
		BinaryHelper.Write(buffer, ref offset, contents);
		writer.Create(WelriTec.BookmarkStart.b("", 16));
		writer.Write(buffer, 0, buffer.Length);
		writer.Close();
	}

	/// <summary>
	/// Overwrites both values returned by DisplayName and FilePath. filePath is also used by
	/// WritePackage when no source path is given.
	/// </summary>
	internal void SetDisplayNames(string name, string path) {
		displayName = name;
		filePath = path;
	}
}
