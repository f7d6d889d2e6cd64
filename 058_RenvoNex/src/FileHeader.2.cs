// EntryTable is a node chunk of the PageFile copy of the PST store (PstStore.2 / PageFile / BlockTreeReader, left out in
// RenvoNex.Mime.props); the compiled store is PstStore -> PstWriter -> DataStore.
#if RENVONEX_PAGEFILE_COPY
internal class EntryTable : Chunk {
    private byte formatVersion;
    private byte reserved;
    private ushort itemCount;
    private byte[] payload;
    private StreamEntry2 parent;
    private readonly System.Collections.Generic.SortedList<uint, StreamSet> items = new System.Collections.Generic.SortedList<uint, StreamSet>(UIntComparer.GetInstance());
    public EntryTable() {
        formatVersion = 2;
        reserved = 0;
        itemCount = (ushort)this.items.Count;
    }
    public EntryTable(System.Collections.Generic.SortedList<uint, StreamSet> sortedItems) {
        formatVersion = 2;
        reserved = 0;
        itemCount = (ushort)sortedItems.Count;
        // The given list is kept as is, not copied, so later changes to it show up in this table.
        this.items = sortedItems;
    }
    public EntryTable(System.Collections.Generic.IList<StreamSet> itemList) {
        formatVersion = 2;
        reserved = 0;
        itemCount = (ushort)itemList.Count;
        foreach (StreamSet item in itemList) {
            // Duplicate packed start identifiers throw from SortedList.Add, so the list must not
            // hold two sets with the same start.
            this.items.Add(item.Start.Packed, item);
        }
    }
    public byte FormatVersion {
        get { return formatVersion; }
        set { formatVersion = value; }
    }
    public byte Reserved {
        get { return reserved; }
        set { reserved = value; }
    }
    public ushort ItemCount {
        get { return itemCount; }
        set { itemCount = value; }
    }
    public System.Collections.Generic.IList<StreamSet> Items {
        get { return items.Values; }
    }
    public void AddItem(StreamSet item) {
        items.Add(item.Start.Packed, item);
    }
    public void ReplaceItem(StreamSet item) {
        // Removing first lets the call both insert a new entry and overwrite an existing one
        // without a duplicate-key exception.
        items.Remove(item.Start.Packed);
        items.Add(item.Start.Packed, item);
    }
    public byte[] Serialize(EncryptionMode mode) {
        byte[] result;
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            // The count is taken from the live item list, not the ItemCount property, so entries
            // added after construction are counted.
            ushort count = (ushort)this.items.Count;
            writer.Write((byte)2);
            writer.Write((byte)0);
            writer.Write(count);
            // Header is 8 bytes: version 2, a zero byte, the entry count, then a zero 32-bit int;
            // the fixed values are written regardless of the FormatVersion and Reserved
            // properties.
            writer.Write(0);
            // Entries come out in ascending order of the packed start identifier, because the
            // backing list is sorted on that key.
            foreach (StreamSet item in this.items.Values) {
                // Ansi entries are three 32-bit values (12 bytes); Unicode entries widen each to
                // 64 bits (24 bytes).
                if (mode != EncryptionMode.Unicode) {
                    writer.Write(item.Start.Packed);
                    // The casts keep only the low 32 bits of each raw value in the Ansi layout.
                    writer.Write((uint)item.Fat.RawValue);
                    writer.Write((uint)item.MiniFat.RawValue);
                } else {
                    writer.Write((ulong)item.Start.Packed);
                    writer.Write(item.Fat.RawValue);
                    writer.Write(item.MiniFat.RawValue);
                }
            }
            writer.Flush();
            result = stream.ToArray();
        }
        return result;
    }
    public int Size {
        // Matches the Unicode layout only: 8 header bytes plus 24 bytes per entry, e.g. 3 entries
        // give 80. The Ansi layout from Serialize is 8 + 12 per entry.
        get { return 24 * this.Items.Count + 8; }
    }
    public FilterOperator Kind {
        get { return FilterOperator.Table; }
    }
    public StreamEntry2 Parent {
        get { return parent; }
        set { parent = value; }
    }
    public byte[] Payload {
        get { return payload; }
        set { payload = value; }
    }
    public void Export(PageFile pageFile) {
        LocatorRecord locator = pageFile.FindEntry(this.parent.Stream);
        // Children are only exported when the parent node could be shrunk to the payload length; a
        // null payload counts as zero bytes.
        if (!pageFile.ShrinkNode(locator, this.parent.FirstIndex, this.Payload == null ? 0 : this.Payload.Length)) {
            return;
        }
        foreach (StreamSet item in this.Items) {
            LocatorRecord record = pageFile.FindRecord(item.Fat);
            Chunk chunk = pageFile.ReadNode(record);
            chunk.Export(pageFile);
        }
    }
}
#endif
internal partial class NodeId {
    private readonly ExtendedCodeKind nodeKind;
    private readonly uint index;
    private readonly uint packed;
    /// <summary>
    /// Low 5 bits hold the node kind and the remaining 27 bits the index, e.g. 0x45 gives kind 5
    /// and index 2.
    /// </summary>
    public NodeId(uint packedValue) {
        packed = packedValue;
        index = packedValue >> 5;
        nodeKind = (ExtendedCodeKind)(packedValue & 31u);
    }
    public NodeId(ExtendedCodeKind kind, uint nodeIndex) {
        nodeKind = kind;
        index = nodeIndex;
        // Index bits above 27 are shifted out of the packed value, while Index still returns the
        // full value.
        packed = nodeIndex << 5 | (byte)this.nodeKind;
    }
    public uint Packed {
        get { return packed; }
    }
    public ExtendedCodeKind NodeKind {
        get { return nodeKind; }
    }
    public uint Index {
        get { return index; }
    }
}
// FileHeader of the PageFile copy (CurrentFormat/PropertyStore/NextPage/...): out with PageFile; the compiled header is
// FileHeader.cs (GetFormatKind/RootInfo/BidNext/..., the names DataStore reads).
#if RENVONEX_PAGEFILE_COPY
internal class FileHeader {
    private enum ClientFileFormatVersion : int {
        OstVersion = 12,
        OstVersion55 = 11,
        PstVersion = 19,
    }
    private enum PlatformAccessVersion : int {
        NdbPlatformNt = 1,
        NdbPlatformChi = 2,
        NdbPlatformNt1 = 3,
    }
    private enum PlatformCreateVersion : int {
        NdbPlatformNt = 1,
        NdbPlatformChi = 2,
    }

    private const ushort UnicodeVersion = 23;
    private const byte MagicByteValue = 128;
    private const uint SignatureValue = 1313096225u;
    private const ushort AnsiVersion = 15;
    private const ushort AnsiVersionLegacy = 14;
    private const ushort FormatMarkerPst = 19795;
    private const ushort FormatMarkerOst = 20307;
    private const int UnicodeHeaderOffset = 516;
    private const int AnsiHeaderOffset = 24;
    private const int UnicodeCountOffset = 32;
    private const int AnsiCountOffset = 28;
    private const int UnicodeTrailerOffset = 44;
    private const int AnsiTrailerOffset = 36;
    private const int UnicodeMapOffset = 248;
    private const int AnsiMapOffset = 200;
    private const int UnicodePageOffset = 232;
    private const int AnsiPageOffset = 192;
    private const int UnicodeSizeOffset = 216;
    private const int AnsiSizeOffset = 184;
    private const int UnicodeCryptOffset = 184;
    private const int AnsiCryptOffset = 168;
    private const int UnicodeNodeOffset = 192;
    private const int AnsiNodeOffset = 172;
    private const int UnicodeAltBlockSize = 200;
    private const int AnsiAltBlockSize = 176;
    private const int UnicodeDataOffset = 208;
    private const int AnsiDataOffset = 180;
    private int effectiveVersion;
    private OnOff compression;
    private uint signature;
    private uint storedCrc;
    private ushort formatMarker;
    private ushort clientVersion;
    private ushort creatorVersion;
    private byte platformCreate;
    private byte platformAccess;
    private ulong fileSize;
    private ulong sequence;
    private uint bodyCrc;
    private uint[] rootIndexes;
    private ulong nextPage;
    private TreeNode propertyStore;
    private uint freeSpace;
    private byte magicByte2;
    private byte cryptFormat;
    private uint headerCrc;
    public uint HeaderCrc {
        get { return headerCrc; }
        set { headerCrc = value; }
    }
    public CryptFormat CryptFormat {
        get { return (CryptFormat)cryptFormat; }
        set { cryptFormat = (byte)value; }
    }
    public byte MagicByte2 {
        get { return magicByte2; }
        set {
            if (value != MagicByteValue) {
                throw new MailFormatException("The file is not in PST format");
            }
            magicByte2 = value;
        }
    }
    public uint FreeSpace {
        get { return freeSpace; }
        set { freeSpace = value; }
    }
    public TreeNode PropertyStore {
        get { return propertyStore; }
        set { propertyStore = value; }
    }
    public ulong NextPage {
        get { return nextPage; }
        set { nextPage = value; }
    }
    public uint[] RootIndexes {
        get { return rootIndexes; }
        set { rootIndexes = value; }
    }
    public uint BodyCrc {
        get { return bodyCrc; }
        set { bodyCrc = value; }
    }
    public ulong Sequence {
        get { return sequence; }
        set { sequence = value; }
    }
    public ulong FileSize {
        get { return fileSize; }
        set { fileSize = value; }
    }
    public byte PlatformAccess {
        get { return platformAccess; }
        set {
            // The widening to ushort keeps the value unchanged; only values defined in the
            // matching enum are accepted.
            if (!this.IsValidPlatformAccess((ushort)value)) {
                throw new MailFormatException("The file is not in PST format");
            }
            platformAccess = value;
        }
    }
    public byte PlatformCreate {
        get { return platformCreate; }
        set {
            if (!this.IsValidPlatformCreate((ushort)value)) {
                throw new MailFormatException("The file is not in PST format");
            }
            platformCreate = value;
        }
    }
    public ushort CreatorVersion {
        get { return creatorVersion; }
        set {
            if (!this.IsKnownCreatorVersion(value)) {
                throw new MailFormatException("The file is not in PST format");
            }
            creatorVersion = value;
            // Compression depends on FormatMarker, so the marker must be set before the creator
            // version or this stays off.
            this.compression = (this.formatMarker == FormatMarkerOst && this.IsOstVersion(this.creatorVersion)) ? OnOff.On : OnOff.Off;
        }
    }
    public ushort ClientVersion {
        get { return clientVersion; }
        set {
            // Only 14, 15 and 23 get through, so the fallback below to Unicode never fires and the
            // effective version always equals the client version.
            if (value != AnsiVersion && value != AnsiVersionLegacy && value != UnicodeVersion) {
                throw new MailFormatException("The file is not in PST format");
            }
            clientVersion = value;
            if (this.clientVersion != AnsiVersion && this.clientVersion != AnsiVersionLegacy && this.clientVersion != UnicodeVersion) {
                this.effectiveVersion = UnicodeVersion;
                return;
            }
            this.effectiveVersion = this.clientVersion;
        }
    }
    public ushort FormatMarker {
        get { return formatMarker; }
        set {
            if (!this.IsValidFormatMarker(value)) {
                throw new MailFormatException("The file is not in PST format");
            }
            formatMarker = value;
        }
    }
    public uint StoredCrc {
        get { return storedCrc; }
        set { storedCrc = value; }
    }
    public uint Signature {
        get { return signature; }
        set {
            if (value != SignatureValue) {
                throw new MailFormatException("The file is not in PST format");
            }
            signature = value;
        }
    }
    /// <summary>
    /// Versions 14 and 15 mean Ansi; everything else, including an unset version of zero, counts as
    /// Unicode.
    /// </summary>
    public EncryptionMode CurrentFormat {
        get {
            if (effectiveVersion == AnsiVersion || effectiveVersion == AnsiVersionLegacy) {
                return EncryptionMode.Ansi;
            }
            return EncryptionMode.Unicode;
        }
    }
    public OnOff Compression {
        get { return compression; }
    }
    /// <summary>
    /// All the offset properties below choose the Ansi or Unicode constant from CurrentFormat, so
    /// ClientVersion must be set before they are read.
    /// </summary>
    public int GetAltBlockSize {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiAltBlockSize;
            }
            return UnicodeAltBlockSize;
        }
    }
    public int GetDataOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiDataOffset;
            }
            return UnicodeDataOffset;
        }
    }
    public int GetCryptOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiCryptOffset;
            }
            return UnicodeCryptOffset;
        }
    }
    public int GetNodeOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiNodeOffset;
            }
            return UnicodeNodeOffset;
        }
    }
    public int GetSizeOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiSizeOffset;
            }
            return UnicodeSizeOffset;
        }
    }
    public int GetPageOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiPageOffset;
            }
            return UnicodePageOffset;
        }
    }
    public int GetMapOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiMapOffset;
            }
            return UnicodeMapOffset;
        }
    }
    public int GetTrailerOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiTrailerOffset;
            }
            return UnicodeTrailerOffset;
        }
    }
    public int GetCountOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiCountOffset;
            }
            return UnicodeCountOffset;
        }
    }
    public int GetHeaderOffset {
        get {
            if (this.CurrentFormat != EncryptionMode.Unicode) {
                return AnsiHeaderOffset;
            }
            return UnicodeHeaderOffset;
        }
    }
    /// <summary>
    /// The first CRC covers the 471 bytes after the first 8; Unicode files also need a match on a
    /// wider CRC over 516 bytes starting at the same place.
    /// </summary>
    internal bool VerifyChecksum(System.IO.BinaryReader reader) {
        // The reader is repositioned; callers cannot rely on its position afterwards.
        reader.BaseStream.Seek(8L, System.IO.SeekOrigin.Begin);
        byte[] data = reader.ReadBytes(471);
        uint crc = ByteUtil.ComputeCrc(data);
        if (crc != this.storedCrc) {
            return false;
        }
        if (this.CurrentFormat != EncryptionMode.Unicode) {
            return true;
        }
        reader.BaseStream.Seek(8L, System.IO.SeekOrigin.Begin);
        data = reader.ReadBytes(516);
        crc = ByteUtil.ComputeCrc(data);
        return crc == this.headerCrc;
    }
    /// <summary>
    /// Both the PST and OST markers are accepted here; the marker alone does not decide the format.
    /// </summary>
    private bool IsValidFormatMarker(ushort value) {
        if (value != FormatMarkerPst) {
            return value == FormatMarkerOst;
        }
        return true;
    }
    private bool IsKnownCreatorVersion(ushort value) {
        // Accepts only the values defined in ClientFileFormatVersion: 11, 12 and 19.
        return System.Enum.IsDefined(typeof(FileHeader.ClientFileFormatVersion), (FileHeader.ClientFileFormatVersion)value);
    }
    private bool IsValidPlatformCreate(ushort value) {
        return System.Enum.IsDefined(typeof(FileHeader.PlatformCreateVersion), (FileHeader.PlatformCreateVersion)value);
    }
    private bool IsValidPlatformAccess(ushort value) {
        return System.Enum.IsDefined(typeof(FileHeader.PlatformAccessVersion), (FileHeader.PlatformAccessVersion)value);
    }
    /// <summary>
    /// 11 and 12 are the OST creator versions that turn compression on.
    /// </summary>
    private bool IsOstVersion(ushort value) {
        if (value != 12) {
            return value == 11;
        }
        return true;
    }
}
#endif
// MessageHolder of the left-out SerializerFactory family (ContentLine2/ContentLineCollection, StreamStorage writers): named by
// nothing compiled but the Outlook side's AttachmentCollection4 (itself named only by the left-out src/ResourceScope.cs), so kept out.
#if RENVONEX_SERIALIZER_COPY
internal sealed class MessageHolder : ICurrentItem {
    private ContentLineCollection contentLines;
    private Folder folder;
    private BlobStore attachment;
    public ContentLineCollection ContentLines {
        get { return contentLines; }
    }
    /// <summary>
    /// Folder and Attachment are mutually exclusive: setting one clears the other, so at most one
    /// is non-null.
    /// </summary>
    public Folder Folder {
        get { return folder; }
        set {
            folder = value;
            attachment = null;
        }
    }
    public BlobStore Attachment {
        get { return attachment; }
        set {
            attachment = value;
            folder = null;
        }
    }
    public MessageHolder() {
        contentLines = new ContentLineCollection();
    }
    /// <summary>
    /// The collection passed in is shared, not copied.
    /// </summary>
    internal MessageHolder(ContentLineCollection lines) {
        contentLines = lines;
    }
}
#endif
internal sealed class TextEncodingSettings {
    private System.Text.Encoding encoding;
    public System.Text.Encoding Encoding {
        get { return encoding; }
        set { encoding = value; }
    }
}
// UnicodeTextWriter of the left-out SerializerFactory family (StreamStorage/ContentLine2); the compiled one is UnicodeTextWriter.cs
// (PropertySerializerFactory's, on CompoundStorage/PropertyItem2), so this copy is kept out.
#if RENVONEX_SERIALIZER_COPY
internal class UnicodeTextWriter : PropertyWriter {
    public override void Write(StreamStorage storage, System.IO.Stream stream, ContentLine2 line, TextEncodingSettings settings) {
        base.Write(storage, stream, line, settings);
        // Text is stored as UTF-16 little-endian regardless of the encoding in settings; a null
        // value is written as an empty stream.
        System.IO.MemoryStream content = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(line.AsTextOrEmpty()));
        // The stream name comes from the property key, so two lines with the same key aim at the
        // same stream name.
        storage.AddStream(MapiStreamNames.FormatPropertyStreamName(line.Key), content);
    }
}
#endif
