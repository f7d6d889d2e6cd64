/*
 * Represents an OLE object shape in a spreadsheet's drawing layer. It holds the object's payload
 * bytes, a flag byte, a class GUID, a link path and a display name, and converts them to and from
 * OLE compound storage. LoadFromBytes either keeps incoming bytes raw or opens them as a compound
 * document and unpacks an "Ole10Native" stream through ReadPackageBytes. BuildStorageBytes goes
 * the other way, wrapping BuildPackageBytes output or the raw payload in a new compound document.
 * The picture shown for the object is a 1-based index kept in the shape's property table and
 * resolved against the workbook drawing group's store. A cached recordIndex and the object number
 * tie the object to an entry in the workbook's name collection; FindObjectIndex, BuildEntryTag,
 * ParseEntry, BuildRecordBytes and ReadRecordBytes read and write that link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

/// <summary>
/// Creates a drawing object of kind ShapeKind.OleObject; because the flag byte starts at 1, a new
/// object reports IsOpen as true.
/// </summary>
internal class EmbeddedObject : DrawingObject
{
    /// <summary>
    /// Exposed through IsModified and SetModified. ParseEntry sets it, LoadFromBytes clears it for
    /// compound input, and CopyFrom copies it.
    /// </summary>
    private bool m_bOleLink;
    /// <summary>
    /// Payload bytes. Depending on the load path, this is raw input, data unpacked from a package
    /// stream, or a whole compound file kept as is.
    /// </summary>
    private byte[] m_bynOleData;
    /// <summary>
    /// When true, BuildStorageBytes rebuilds an "Ole10Native" package stream from BuildPackageBytes
    /// instead of storing the payload directly.
    /// </summary>
    private bool m_bCompObj;
    private string m_sFullFileName;
    private bool m_iAutoUpdate;
    private string m_sLinkPath;
    /// <summary>
    /// Object number. It is matched against RawIndex of name-collection entries and used to name
    /// streams in the workbook's embedding storage; CopyFrom gives each copy a fresh number.
    /// </summary>
    private int m_iOLEObjectNumber;
    private Guid m_iGuidStream = Guid.Empty;
    /// <summary>
    /// Bit flags. Bit 0 is tested by IsOpen, bit 1 by IsLocked3, bit 3 by IsReadOnly and bit 4 by
    /// IsSignaled; IsPackageName compares the whole byte.
    /// </summary>
    private byte m_byOLEType = 1;
    /// <summary>
    /// None means the state has not been determined yet, so GetState works it out lazily.
    /// </summary>
    private EmbedState m_iIconType = EmbedState.None;
    /// <summary>
    /// Cached position in the workbook's name collection; -1 means unset or not found.
    /// </summary>
    internal int recordIndex = -1;

    internal EmbeddedObject(ShapeCollection parent)
        : base(parent, ShapeKind.OleObject, parent)
    {
        m_bOleLink = false;
        m_iGuidStream = Guid.Empty;
    }

    internal bool IsModified()
    {
        return m_bOleLink;
    }

    internal void SetModified(bool value)
    {
        m_bOleLink = value;
    }

    internal byte Flags()
    {
        return m_byOLEType;
    }

    internal void SetFlags(byte value)
    {
        m_byOLEType = value;
    }

    public bool IsOpen()
    {
        return (m_byOLEType & 0x01) != 0;
    }

    public void SetOpen(bool value)
    {
        if (value)
            m_byOLEType |= 1;
        else
        {
            // Masking with 254 clears only bit 0 and keeps the lock, read-only and other bits.
            m_byOLEType &= 254;
        }
    }

    public bool IsLocked3()
    {
        return (m_byOLEType & 0x02) == 0x02;
    }

    internal void SetLocked(bool value)
    {
        m_byOLEType = (byte)(m_byOLEType | (value ? 1 : 0) << 1);
    }

    public bool IsReadOnly()
    {
        return (m_byOLEType & 0x08) != 0;
    }

    public void SetReadOnly(bool value)
    {
        if (value)
        {
            m_byOLEType |= 8;
        }
        else
            m_byOLEType &= 247;
    }

    internal bool IsSignaled()
    {
        return (m_byOLEType & 0x10) != 0;
    }

    internal Picture2 GetCurrentEntry()
    {
        // The stored index is 1-based, and the default of 0 means no picture. For example, index 3
        // returns store element 2.
        if (GetEntryIndex() > 0)
        {
            return GetColumnInfo().SheetDrawingGroup().EnsureStore()[GetEntryIndex() - 1];
        }
        return null;
    }

    internal PictureRecord GetCurrentImage()
    {
        // GetCurrentEntry is resolved twice here, once for the null test and once for the record.
        if (GetCurrentEntry() != null)
            return GetCurrentEntry().GetRecord();
        return null;
    }

    internal int GetEntryIndex()
    {
        // Reads integer property 16644 and returns 0 when the property is absent.
        return Context.GetPropertyTable().GetInt32(16644, 0);
    }

    internal void SetEntryIndex(int value)
    {
        // The same value is written under keys 16644 and 267; only 16644 is read back in this
        // class.
        Context.GetPropertyTable().SetValue(16644, PropertyKind.Integer, value);
        Context.GetPropertyTable().SetValue(267, PropertyKind.Integer, value);
    }

    public byte[] GetEntryBytes()
    {
        var shape = GetCurrentEntry();
        if (shape == null)
            return null;
        return shape.ExportData();
    }

    public byte[] Payload()
    {
        return m_bynOleData;
    }

    public void SetPayload(byte[] value)
    {
        m_bynOleData = value;
    }

    public string GetDisplayPath()
    {
        // The mask 10 tests bits 1 and 3 of the object type. After SetEntryName stores 14, 14 & 10
        // = 10, so the string is returned.
        if ((GetObjectType() & 10) != 0)
            return Context.GetPropertyTable().GetString(49413);
        return null;
    }

    public void SetEntryName(string value)
    {
        Context.GetPropertyTable().SetValue(49413, PropertyKind.String, value);
        // The type is switched before the picture index is dropped. GetCurrentEntry must run
        // before Remove, because afterwards the index reads as 0 and resolves to null.
        SetObjectType(14);
        if (Context.GetPropertyTable().GetEntry(16644) != null)
        {
            GetCurrentEntry().MarkRevised();
            Context.GetPropertyTable().Remove(16644);
        }
    }

    internal int GetObjectType()
    {
        return Context.GetPropertyTable().GetInt32(262, 0);
    }

    internal void SetObjectType(int value)
    {
        Context.GetPropertyTable().SetValue(262, PropertyKind.Integer, value);
    }

    internal bool IsSupportedExtension()
    {
        // Without a link path, no extension can match.
        if (string.IsNullOrEmpty(m_sLinkPath))
            return false;
        string fileExtension = Path.GetExtension(m_sLinkPath);
        if (fileExtension == null)
            return false;
        // The table is built once into the static LookupTables.LookupTable126 and reused by later
        // calls. Lookup uses the default case-sensitive comparer, so ".PDF" does not match ".pdf".
        if (LookupTables.LookupTable126 == null)
        {
            Dictionary<string, int> definePath = new Dictionary<string, int>(13)
                {
                    {".pdf"	,      0x00},
                    {".doc"	,      0x01},
                    {".odt"	,      0x02},
                    {".odp"	,      0x03},
                    {".ods"	,      0x04},
                    {".ppt"	,      0x05},
                    {".rtf"	,      0x06},
                    {".xls"	,      0x07},
                    {".docx",      0x08},
                    {".pptx",      0x09},
                    {".wps"	,      0x0A},
                    {".txt"	,      0x0B},
                    {".xlsx",      0x0C}
                };
            LookupTables.LookupTable126 = definePath;
        }
        int intValue;
        if (!LookupTables.LookupTable126.TryGetValue(fileExtension, out intValue))
            return false;
        // Every mapped value lies in 0x00..0x0C, so any key found returns true; the result is
        // plain table membership.
        return intValue >= 0x00 && intValue <= 0x0C;
    }

    internal byte[] BuildStorageBytes()
    {
        // For a supported extension, the payload is returned unchanged and is not wrapped.
        if (IsSupportedExtension())
            return m_bynOleData;

        if (m_bCompObj)
        {
            // Builds a fresh compound document carrying the class GUID, with a single
            // "Ole10Native" stream holding the package bytes, and returns its saved image.
            CompoundDocument2 storage = new CompoundDocument2(m_iGuidStream);
            var stream = new MemoryStream(BuildPackageBytes());
            storage.Root().Put("Ole10Native", stream);
            MemoryStream result = new MemoryStream();
            storage.Save(result);
            return result.ToArray();
        }

        // A payload that is already a compound file is returned as is. Otherwise, the block below
        // wraps the raw payload in an "Ole10Native" stream.
        if (SpreadsheetUtilities.IsOleCompoundFile(m_bynOleData))
            return m_bynOleData;

        {
            CompoundDocument2 storage = new CompoundDocument2(m_iGuidStream);
            var stream = new MemoryStream(m_bynOleData);
            storage.Root().Put("Ole10Native", stream);
            MemoryStream result = new MemoryStream();
            storage.Save(result);
            return result.ToArray();
        }
    }

    internal void LoadFromBytes(byte[] value)
    {
        // Non-compound input is stored as the payload, and no other field changes.
        if (!SpreadsheetUtilities.IsOleCompoundFile(value))
        {
            m_bynOleData = value;
            return;
        }

        MemoryStream stream = new MemoryStream(value);
        CompoundDocument2 storage = new CompoundDocument2(stream);
        StreamStore root = storage.Root();
        // The class GUID comes from the root container id.
        m_iGuidStream = root.ContainerId;
        m_bOleLink = false;

        // Package layout: the payload is unpacked from "Ole10Native", and m_bCompObj is set so
        // BuildStorageBytes later rebuilds the same layout.
        if (SpreadsheetUtilities.HasProperty(root))
        {
            stream = root.FindStream("Ole10Native");
            m_bCompObj = true;
            ReadPackageBytes(stream);
            return;
        }

        // In this case, the payload becomes the contents of a single named stream rather than the
        // whole file.
        if (!SpreadsheetUtilities.HasNoProperty(root))
        {
            stream = root.FindStream("");
            m_bynOleData = stream.ToArray();
            return;
        }

        // Each branch sets the state through SetStateDirect, so the class GUID and display name
        // are left untouched. In every one of these cases, the original compound bytes are kept as
        // the payload.
        if (root.FindStream("") != null)
        {
            SetStateDirect(EmbedState.Worksheet);
        }
        else if (root.FindStream("") != null)
        {
            SetStateDirect(EmbedState.Presentation);
        }
        else if (root.FindStream("") != null)
        {
            SetStateDirect(EmbedState.Document);
            root.Remove("");
        }
        else if (root.FindStream("") != null)
        {
            SetStateDirect(EmbedState.Contents);
        }
        m_bynOleData = value;
    }

    internal bool IsPackageName()
    {
        // Compares the whole flag byte, so a set bit 4 turns a listed value into an unlisted one.
        // For example, 1 | 0x10 = 17 returns false.
        switch (m_byOLEType)
        {
            case 0:
            case 1:
            case 5:
            case 8:
            case 9:
                return true;
            case 3:
                if (m_sFullFileName == null)
                    return false;
                return m_sFullFileName == "";
            default:
                return false;
        }
    }

    internal byte[] BuildPackageBytes()
    {
        // Without a link path, the result is a 4-byte length prefix in BitConverter byte order
        // followed by the payload. A 10-byte payload gives 14 bytes, and a null or empty payload
        // gives an empty array.
        if (string.IsNullOrEmpty(m_sLinkPath))
        {
            if (m_bynOleData == null || m_bynOleData.Length == 0)
                return new byte[0];
            int length = m_bynOleData.Length;
            byte[] result = new byte[length + 4];
            Array.Copy(BitConverter.GetBytes(length), 0, result, 0, 4);
            Array.Copy(m_bynOleData, 0, result, 4, m_bynOleData.Length);
            return result;
        }

        string path = m_sLinkPath;
        // LastIndexOf returns -1 when there is no backslash, so Substring(0) makes the whole path
        // the file name.
        int separator = path.LastIndexOf('\\');
        string fileName = path.Substring(separator + 1);
        byte[] nameBytes = Encoding.Default.GetBytes(fileName);
        byte[] pathBytes = Encoding.Default.GetBytes(m_sLinkPath);
        // The layout is: version word, name with terminator, path with terminator, a 4-byte
        // marker, a 4-byte length, the path again with terminator, a 4-byte data length, then the
        // data. For a 5-byte name, an 8-byte path and 3 data bytes, size is 16 + 5 + 19 + 3 = 43
        // while the fields fill 41, leaving two zero bytes at the end.
        int size = pathBytes.Length * 2 + nameBytes.Length + 19 + m_bynOleData.Length;
        byte[] buffer = new byte[size + 4];
        Array.Copy(BitConverter.GetBytes(size), 0, buffer, 0, 4);
        int offset = 4;
        // Writes the little-endian word 2 at bytes 4-5; ReadPackageBytes checks this version.
        buffer[offset] = 2;
        offset += 2;
        Array.Copy(nameBytes, 0, buffer, offset, nameBytes.Length);
        offset += nameBytes.Length + 1;
        Array.Copy(pathBytes, 0, buffer, offset, pathBytes.Length);
        offset += pathBytes.Length + 1;
        // The marker's four bytes are 00 00 03 00.
        buffer[offset + 2] = 3;
        offset += 4;
        Array.Copy(BitConverter.GetBytes(pathBytes.Length + 1), 0, buffer, offset, 4);
        offset += 4;
        Array.Copy(pathBytes, 0, buffer, offset, pathBytes.Length);
        offset += pathBytes.Length + 1;
        Array.Copy(BitConverter.GetBytes(m_bynOleData.Length), 0, buffer, offset, 4);
        offset += 4;
        Array.Copy(m_bynOleData, 0, buffer, offset, m_bynOleData.Length);
        return buffer;
    }

    internal void ReadPackageBytes(MemoryStream oleStream)
    {
        byte[] arrBuff = oleStream.ToArray();
        if (arrBuff.Length == 0)
            return;
        if (arrBuff.Length < 6)
            throw new InvalidDataException();

        // The leading length is used only by the non-version-2 branch; version 2 uses its own
        // inner data length.
        int length = BitConverter.ToInt32(arrBuff, 0);
        int version = BitConverter.ToInt16(arrBuff, 4);
        if (version == 2)
        {
            // Skips the first string (the file name in BuildPackageBytes output), keeps the second
            // as the link path, skips the 8 bytes of marker and length, then skips the second copy
            // of the path.
            int offset = 6;
            ParseAnsiString(arrBuff, ref offset);
            m_sLinkPath = ParseAnsiString(arrBuff, ref offset);
            offset += 8;
            PareNullEnd(arrBuff, ref offset);
            // Bounds checks guard the data length field and the data itself; any overrun raises
            // InvalidDataException.
            if (offset > arrBuff.Length - 4)
                throw new InvalidDataException();
            int dataLength = BitConverter.ToInt32(arrBuff, offset);
            offset += 4;
            if (dataLength < 0 || dataLength > arrBuff.Length - offset)
                throw new InvalidDataException();
            byte[] oleByte = new byte[dataLength];
            Array.Copy(arrBuff, offset, oleByte, 0, dataLength);
            m_bynOleData = oleByte;
        }
        else
        {
            // The plain form is a length prefix plus data, matching the no-link branch of
            // BuildPackageBytes.
            if (length < 0 || length > arrBuff.Length - 4)
                throw new InvalidDataException();
            byte[] data = new byte[length];
            Array.Copy(arrBuff, 4, data, 0, length);
            m_bynOleData = data;
        }
    }

    internal static string ParseAnsiString(byte[] arrBuff, ref int position)
    {
        // Scans to the next zero byte and leaves position just past it, throwing if the end is
        // reached first. Any byte above 0x7F switches decoding to Encoding.Default; otherwise
        // ASCII is used. For example, bytes 41 42 00 at position 6 give "AB" and move position to
        // 9.
        int beginIndex = position;
        bool bIsAscii = false;
        while (true)
        {
            if (position < 0 || position >= arrBuff.Length)
                throw new InvalidDataException();
            if (arrBuff[position] > 0x7F)
            {
                bIsAscii = true;
            }
            if (arrBuff[position++] != 0)
            {
                continue;
            }
            break;
        }
        return bIsAscii ? Encoding.Default.GetString(arrBuff, beginIndex, position - beginIndex - 1) : Encoding.ASCII.GetString(arrBuff, beginIndex, position - beginIndex - 1);
    }

    internal static void PareNullEnd(byte[] arrBuff, ref int position)
    {
        // Advances position past the next zero byte without decoding, and throws if no zero byte
        // is found.
        while (true)
        {
            if (position < 0 || position >= arrBuff.Length)
                throw new InvalidDataException();
            if (arrBuff[position++] == 0)
                break;
        }
    }

    internal bool IsLinked()
    {
        return m_bCompObj;
    }

    internal void SetLinked(bool value)
    {
        m_bCompObj = true;
    }

    public void SetFilePath(string value)
    {
        // Besides storing the path, this turns on package wrapping and resets the class GUID and
        // display name.
        m_sLinkPath = value;
        m_bCompObj = true;
        m_iGuidStream = new Guid("");
        m_sFullFileName = "";
    }

    public string DisplayName()
    {
        if (m_sFullFileName == null)
            return "";
        return m_sFullFileName;
    }

    public void SetDisplayName(string value)
    {
        m_sFullFileName = value;
    }

    public EmbedState GetState()
    {
        // The state is worked out lazily. A class GUID equal to the Package GUID fixes Package,
        // and a matching display name also sets Package. If neither applies, the state stays None
        // and is checked again on the next call.
        if (m_iIconType == EmbedState.None)
        {
            Guid classId = GetClassId();
            if (classId.Equals(GetClassIdForState(EmbedState.Package)))
            {
                m_iIconType = EmbedState.Package;
                return m_iIconType;
            }
            if (!string.IsNullOrEmpty(m_sFullFileName) && m_sFullFileName == "")
            {
                m_iIconType = EmbedState.Package;
            }
        }
        return m_iIconType;
    }

    public void SetState(EmbedState value)
    {
        // Setting the current state again does nothing, so the class GUID and name are kept.
        if (value == m_iIconType)
            return;

        // The class GUID is replaced for every new state, and the display name is reset only for
        // the four listed states.
        m_iGuidStream = GetClassIdForState(value);
        switch (value)
        {
            case EmbedState.Worksheet:
                m_sFullFileName = "";
                break;
            case EmbedState.Document:
                m_sFullFileName = "";
                break;
            case EmbedState.Presentation:
                m_sFullFileName = "";
                break;
            case EmbedState.Package:
                m_sFullFileName = "";
                break;
        }
        m_iIconType = value;
    }

    internal void SetStateDirect(EmbedState value)
    {
        // Stores the state without touching the class GUID or display name; LoadFromBytes relies
        // on this.
        m_iIconType = value;
    }

    internal static Guid GetClassIdForState(EmbedState state)
    {
        if (state == EmbedState.Package)
            return new Guid("");
        if (state == EmbedState.None)
            return new Guid("");
        // Every state other than Package and None maps to Guid.Empty.
        return default(Guid);
    }

    public string FilePath()
    {
        return m_sLinkPath;
    }

    public void SetFilePathAndKind(string value)
    {
        // Applies only while the state is still undetermined.
        if (m_iIconType != EmbedState.None)
            return;

        string fileExtension = Path.GetExtension(value).ToLower();
        if (fileExtension != null && fileExtension == "")
        {
            // On a matching extension, the object becomes a package with flag value 9, which
            // IsPackageName accepts. The link path itself is not stored in this branch.
            m_bCompObj = true;
            m_sFullFileName = "";
            m_byOLEType = 9;
            m_iGuidStream = new Guid("");
            return;
        }

        m_sLinkPath = value;
        m_bCompObj = true;
        m_sFullFileName = "";
    }

    internal void SetSourceInfo(string filePath, bool detectKind, bool option)
    {
        // The path is always stored; kind detection runs only when detectKind is true and the
        // extension is in the table.
        m_sLinkPath = filePath;
        if (!detectKind)
            return;
        if (string.IsNullOrEmpty(m_sLinkPath))
            return;
        string fileExtension = Path.GetExtension(m_sLinkPath);
        if (fileExtension == null)
            return;
        // Built once into the static LookupTables.LookupTable127 and shared by all objects.
        if (LookupTables.LookupTable127 == null)
        {
            Dictionary<string, int> definePath = new Dictionary<string, int>(13);
            definePath.Add("", 0);
            definePath.Add("", 1);
            definePath.Add("", 2);
            definePath.Add("", 3);
            definePath.Add("", 4);
            definePath.Add("", 5);
            definePath.Add("", 6);
            definePath.Add("", 7);
            definePath.Add("", 8);
            definePath.Add("", 9);
            definePath.Add("", 10);
            definePath.Add("", 11);
            definePath.Add("", 12);
            LookupTables.LookupTable127 = definePath;
        }
        int intValue;
        if (!LookupTables.LookupTable127.TryGetValue(fileExtension, out intValue))
            return;
        // Table values 0-3 map to LinkedDocument, 4-7 to LinkedWorkbook and 8-12 to
        // LinkedPresentation. Each branch also sets a class GUID.
        switch (intValue)
        {
            case 0x00:
            case 0x01:
            case 0x02:
            case 0x03:
                SetClassId(new Guid(""));
                m_iIconType = EmbedState.LinkedDocument;
                return;
            case 0x04:
            case 0x05:
            case 0x06:
            case 0x07:
                SetClassId(new Guid(""));
                m_iIconType = EmbedState.LinkedWorkbook;
                return;
            case 0x08:
            case 0x09:
            case 0x0A:
            case 0x0B:
            case 0x0C:
                SetClassId(new Guid(""));
                m_iIconType = EmbedState.LinkedPresentation;
                return;
        }
    }

    internal int FindObjectIndex()
    {
        // When bit 1 is clear, the cached value is returned as is, including -1.
        if (!IsLocked3())
            return recordIndex;
        if (recordIndex != -1)
            return recordIndex;

        WorkbookContext workbook = Sheet.Workbook;
        NameCollection names = workbook.GetNames();
        // Looks for the first OleLink name whose entries include a record whose RawIndex equals
        // this object's number, and caches that name's position. When nothing matches, -1 remains
        // and the scan repeats on every call.
        for (int index = 0; index < names.Count; index++)
        {
            Hyperlink3 link = names.GetEntryAt(index);
            if (link.Kind() != RecordKind2.OleLink)
                continue;
            ArrayList entries = link.Entries();
            if (entries == null || entries.Count < 1)
                continue;
            for (int i = 0; i < entries.Count; i++)
            {
                if (((CellRecord3)entries[i]).RawIndex() == m_iOLEObjectNumber)
                {
                    recordIndex = index;
                    return recordIndex;
                }
            }
        }
        return recordIndex;
    }

    internal void SetObjectIndex(int value)
    {
        recordIndex = value;
    }

    internal string BuildEntryTag()
    {
        // Only locked objects with a resolvable name index produce a tag.
        if (!IsLocked3())
            return null;

        int index = FindObjectIndex();
        if (index == -1)
            return null;

        WorkbookContext workbook = Sheet.Workbook;
        workbook.GetNames();
        // Adds one when the index lies inside the collection, so index 2 with 5 names gives 3. The
        // result is written back to recordIndex and embedded in the tag.
        recordIndex = recordIndex + (workbook.GetNames().Count > index ? 1 : 0);
        return "" + recordIndex + "";
    }

    internal void ParseEntry(string value)
    {
        // Marks the object as modified before parsing, so this holds even when the value is kept
        // only as a plain path.
        m_bOleLink = true;
        int separator = value.IndexOf("");
        if (separator == -1)
        {
            m_sLinkPath = value;
            return;
        }

        // The number is taken from character 1 up to the separator, which skips the first
        // character. When there is no separator or the text is not numeric, the whole value is
        // kept as the link path.
        string number = value.Substring(1, separator - 1);
        if (!SpreadsheetUtilities.IsNumericLiteral(number))
        {
            m_sLinkPath = value;
            return;
        }

        // A numeric reference sets the flag byte to 3, takes the link path from the name entry,
        // and caches the index.
        m_byOLEType = 3;
        int index = int.Parse(number);
        WorkbookContext workbook = Shapes.Workbook;
        Hyperlink3 link = workbook.GetNames().GetEntryAt(index);
        m_sLinkPath = link.BaseAddress();
        recordIndex = index;
        if (link.Kind() != RecordKind2.OleLink)
            return;

        // The embedding storage is created on first use. An empty stream named from the object
        // number is then added.
        if (workbook.GetEmbeddingStorage() == null)
            workbook.SetEmbeddingStorage(new CompoundDocument2(WorkbookContext.StorageClassId));

        MemoryStream stream = new MemoryStream();
        string name = "" + ValueConverter2.IntegerToWideString(m_iOLEObjectNumber);
        workbook.GetEmbeddingStorage().Root().Put(name, stream);

        // An existing first entry is re-pointed at this object and gets bit 0x10 set. Otherwise, a
        // new record is created with fixed flags and data.
        if (link.Entries().Count != 0)
        {
            CellRecord3 existing = (CellRecord3)link.Entries()[0];
            existing.SetRawIndex(m_iOLEObjectNumber);
            existing.SetFlags((ushort)(existing.Flags() | 16));
            return;
        }

        CellRecord3 record = new CellRecord3(link);
        link.Entries().Add(record);
        record.SetRawIndex(m_iOLEObjectNumber);
        record.SetFlags(86);
        byte[] data = new byte[3];
        data[0] = 1;
        data[2] = 39;
        record.SetData(data);
    }

    internal byte[] BuildRecordBytes()
    {
        // A 15-byte record. Bytes 5-6 hold the extern-sheet index and bytes 7-8 the 1-based entry
        // position, each taken from the low two bytes of a little-endian int.
        byte[] data = new byte[15];
        data[0] = 7;
        data[4] = 89;
        WorkbookContext workbook = Sheet.Workbook;
        NameCollection names = workbook.GetNames();
        Hyperlink3 link = names.GetEntryAt(FindObjectIndex());
        ArrayList entries = link.Entries();
        int entryIndex = -1;
        if (entries != null && entries.Count >= 1)
        {
            // The last matching entry wins. With no match, entryIndex stays -1, so 0 is written. A
            // match at position 2 writes 3.
            for (int i = 0; i < entries.Count; i++)
            {
                if (((CellRecord3)entries[i]).RawIndex() == m_iOLEObjectNumber)
                    entryIndex = i;
            }
        }
        int sheetIndex = workbook.GetExternSheets().Add(FindObjectIndex(), 65534, 65534);
        Array.Copy(BitConverter.GetBytes(sheetIndex), 0, data, 5, 2);
        Array.Copy(BitConverter.GetBytes(entryIndex + 1), 0, data, 7, 2);
        return data;
    }

    internal void ReadRecordBytes(byte[] value)
    {
        WorkbookContext workbook = GetColumnInfo();
        byte[] data = value;
        int offset = 5;
        int sheetIndex = BitConverter.ToUInt16(data, offset);
        // Reverses BuildRecordBytes: maps the extern-sheet index to a name position, then reads
        // the 1-based entry position.
        int bookIndex = GetColumnInfo().GetExternSheets().GetBookIndex(sheetIndex);
        Hyperlink3 link = GetColumnInfo().GetNames().GetEntryAt(bookIndex);
        offset += 2;
        int entryIndex = BitConverter.ToUInt16(data, offset);
        // The entry is fetched before the kind check, so the position must be valid even for names
        // that are not OleLink.
        CellRecord3 record = (CellRecord3)link.Entries()[entryIndex - 1];
        if (link.Kind() != RecordKind2.OleLink)
            return;

        if (workbook.GetEmbeddingStorage() == null)
            workbook.SetEmbeddingStorage(new CompoundDocument2(WorkbookContext.StorageClassId));

        MemoryStream stream = new MemoryStream();
        string name = "" + ValueConverter2.IntegerToWideString(m_iOLEObjectNumber);
        workbook.GetEmbeddingStorage().Root().Put(name, stream);
        // As in ParseEntry, an empty stream is added under the object's number, and the record is
        // re-pointed with bit 0x10 set.
        record.SetRawIndex(m_iOLEObjectNumber);
        record.SetFlags((ushort)(record.Flags() | 16));
    }

    internal bool IsDetached()
    {
        return m_iAutoUpdate;
    }

    internal void SetDetached(bool value)
    {
        m_iAutoUpdate = value;
    }

    internal int GetObjectId()
    {
        return m_iOLEObjectNumber;
    }

    internal void SetObjectId(int value)
    {
        m_iOLEObjectNumber = value;
    }

    internal Guid GetClassId()
    {
        return m_iGuidStream;
    }

    internal void SetClassId(Guid value)
    {
        m_iGuidStream = value;
    }

    internal void CopyFrom(EmbeddedObject source, PropertyBag properties)
    {
        base.CopyFrom(source, properties);
        // Workbooks are compared by reference; FindOrAdd receives the result to decide how the
        // source picture is reused or added.
        bool sameWorkbook = ReferenceEquals(source.GetColumnInfo(), GetColumnInfo());
        m_byOLEType = source.m_byOLEType;
        m_iGuidStream = source.m_iGuidStream;
        m_bOleLink = source.m_bOleLink;
        m_sFullFileName = source.m_sFullFileName;
        WorkbookContext workbook = GetColumnInfo();
        // Each copy takes the next counter value. For example, a counter of 7 becomes 8, and the
        // copy's number is 8.
        workbook.SetObjectCounter(workbook.GetObjectCounter() + 1);
        m_iOLEObjectNumber = GetColumnInfo().GetObjectCounter();
        m_iAutoUpdate = source.m_iAutoUpdate;
        m_sLinkPath = source.m_sLinkPath;
        m_bCompObj = source.m_bCompObj;
        // recordIndex is not copied, so a copy starts at -1 and must resolve its own name link.
        m_iIconType = source.m_iIconType;
        SetEntryIndex(GetColumnInfo().SheetDrawingGroup().EnsureStore().FindOrAdd(source.GetCurrentEntry(), source.GetEntryIndex(), sameWorkbook));
        if (source.m_bynOleData != null)
        {
            // The payload is deep-copied, so later changes to either array do not affect the
            // other.
            m_bynOleData = new byte[source.m_bynOleData.Length];
            Array.Copy(source.m_bynOleData, 0, m_bynOleData, 0, m_bynOleData.Length);
        }
    }

    public ImageFormat GetImageFormat()
    {
        Picture2 entry = GetCurrentEntry();
        if (entry != null)
        {
            // Falls back to Bmp when there is no picture entry, no record or no image bytes.
            if (entry.GetRecord() != null && entry.GetRecord().ImageBytes() != null)
            {
                return entry.GetFormat();
            }
        }
        return ImageFormat.Bmp;
    }
}
