/// <summary>
/// Wraps an OLE storage whose named streams are looked up by key, and writes the object's payload
/// to a target stream. Save prefers the native stream, whose header decides whether the bytes after
/// a four-byte prefix or a length-bounded data block are copied. Otherwise SaveEmbedded picks a
/// stream by the prefix of the format string, or serializes a whole storage as a compound file.
/// GetExtension and GetFileName derive a file extension from a header string, the type mapping and
/// the native header's file name.
/// </summary>
internal class OleObjectData : OleObjectBase
{
    /// <summary>
    /// Every stream property reads its entry from this storage, so after Storage is set all of them
    /// read the new storage.
    /// </summary>
    private OleStorage storage;

    internal OleObjectData(OleStorage storage)
        : this(0, storage)
    {
    }

    /// <summary>
    /// Stores the storage before passing the embedding type to the base class; the one-argument
    /// constructor passes type 0.
    /// </summary>
    internal OleObjectData(int embeddingType, OleStorage storage)
    {
        this.storage = storage;
        base.SetEmbeddingType(embeddingType);
    }

    /// <summary>
    /// Tests the prefixes in order and returns the first match, falling back to ".ext4"; for
    /// example "--abc" gives ".docx".
    /// </summary>
    internal override string GetExtensionFromType(string typeName)
    {
        System.String result;
        if (typeName.StartsWith("--"))
            result = ".docx";
        else if (typeName.StartsWith("PK"))
            result = ".xlsx";
        else if (typeName.StartsWith("prefix3"))
            result = ".ext3";
        else
            result = ".ext4";

        return result;
    }

    internal override string GetExtension(string header)
    {
        string result;
        // The header prefixes are only tested when the type mapping resolves to the generic
        // "application/octet-stream"; any other mapping result is returned as it stands.
        if (!(MimeTypeMap.GetMimeType(GetExtensionFromType(header)) != "application/octet-stream"))
        {
            // Prefixes are tested from top to bottom and the first match wins, so a header
            // starting with "777" yields ".ai" only after every earlier prefix has failed.
            if (header.StartsWith("00 00"))
                result = ".jpg";
            else if (header.StartsWith("89 50 4E 47"))
                result = ".png";
            else if (header.StartsWith("es"))
                result = ".emf";
            else if (header.StartsWith("89 50 4E 47"))
                result = ".png";
            else if (header.StartsWith("489 50 4E 47"))
                result = ".png";
            else if (header.StartsWith("4D 53 46 54"))
                result = ".png";
            else if (header.StartsWith("777"))
                result = ".ai";
            else if (header.StartsWith("7B 5C 70 6"))
                result = ".emf";
            else if (header.StartsWith("prefix9") || header.StartsWith("prefix10"))
                result = ".ext9";
            else
            {
                // Without a native stream the fallback is ".ext10"; otherwise it is the
                // lower-cased extension of the native header's file name, so "Data.XLSX" gives
                // ".xlsx" and an empty file name gives an empty string.
                if (!(HasOleNative))
                    result = ".ext10";
                else
                    result = System.IO.Path.GetExtension(GetFileName()).ToLower();
            }
        }
        else
            result = MimeTypeMap.GetMimeType(GetExtensionFromType(header));
        return result;
    }

    internal override void Save(System.IO.Stream stream, string oleFormat)
    {
        // Native data takes precedence, and the format string is ignored whenever the native
        // stream exists.
        if (HasOleNative)
        {
            SaveOleNative(stream);
            return;
        }
        SaveEmbedded(stream, oleFormat);
    }

    /// <summary>
    /// Gets the file name.
    /// </summary>
    internal string GetFileName()
    {
        // OleNativeStream must exist here because its length is read; a null reader means the
        // stream is empty.
        System.IO.BinaryReader binaryReader = GetOleNativeReader();
        string result;
        if (binaryReader != null)
        {
            Ole10NativeHeader oLE = new Ole10NativeHeader(binaryReader);
            // Only header type 2 carries a file name, so any other type, like an empty stream,
            // gives an empty string.
            if (oLE.HeaderType == 2)
                result = oLE.FileName;
            else
                result = "";
        }
        else
            result = "";

        return result;
    }

    private void SaveOleNative(System.IO.Stream memoryStream)
    {
        System.IO.BinaryReader binaryReader = GetOleNativeReader();
        if (binaryReader == null)
            return;
        Ole10NativeHeader oLE = new Ole10NativeHeader(binaryReader);
        // For header types other than 2 the parsed header is ignored and the stream is copied from
        // offset 4 onward, leaving out its first four bytes.
        if (oLE.HeaderType != 2)
        {
            System.IO.MemoryStream memoryStream2 = OleNativeStream;
            memoryStream2.Position = 4L;
            StreamBlockHelper.Copy(memoryStream2, memoryStream);
        }
        else if (oLE.LinkType == 3)
        {
            // Only link type 3 writes anything for header type 2, and its data block starts where
            // the reader stopped after the header.
            System.IO.Stream baseStream = binaryReader.BaseStream;
            // Both values are clamped to be non-negative and the smaller one is used, so with 60
            // bytes left and DataLength 80 only 60 bytes are copied, and a negative length copies
            // nothing.
            long available = System.Math.Max(baseStream.Length - baseStream.Position, 0L);
            long dataLength = System.Math.Max((long)oLE.DataLength, 0L);
            byte[] buffer = new byte[(int)System.Math.Min(dataLength, available)];
            binaryReader.Read(buffer, 0, buffer.Length);
            memoryStream.Write(buffer, 0, buffer.Length);
        }
    }

    private System.IO.BinaryReader GetOleNativeReader()
    {
        System.IO.BinaryReader result;
        if (OleNativeStream.Length == 0L)
            result = null;
        else
        {
            // Rewinds the shared stream so each new reader starts at the header, whatever position
            // an earlier read left behind.
            OleNativeStream.Position = 0L;
            result = new System.IO.BinaryReader(OleNativeStream, System.Text.Encoding.ASCII);
        }
        return result;
    }

    private void SaveEmbedded(System.IO.Stream memoryStream, string oleFormat)
    {
        System.IO.MemoryStream memoryStream2 = null;
        OleStorage innerStorage = null;
        // Branches are tested in order and the first matching prefix decides which storage entry
        // is used.
        if (oleFormat.StartsWith("format1"))
        {
            System.IO.MemoryStream source = ((System.Collections.SortedList)storage)["StreamKey1"] as System.IO.MemoryStream;
            PackageConverter.Convert(source);
        }
        else if (oleFormat.StartsWith("format2"))
        {
            memoryStream2 = new System.IO.MemoryStream();
            PackageConverter.Convert((System.IO.Stream)(((System.Collections.SortedList)storage)["StreamKey2"] as System.IO.MemoryStream), (System.IO.Stream)memoryStream2);
        }
        else if (oleFormat.StartsWith("format3") || oleFormat.StartsWith("format4"))
        {
            memoryStream2 = ((System.Collections.SortedList)storage)["StreamKey3"] as System.IO.MemoryStream;
        }
        else if (oleFormat.StartsWith("format5") || oleFormat.StartsWith("format6") || oleFormat.StartsWith("format7"))
        {
            memoryStream2 = ((System.Collections.SortedList)storage)["StreamKey4"] as System.IO.MemoryStream;
        }
        else if (oleFormat.StartsWith("format8"))
        {
            memoryStream2 = ((System.Collections.SortedList)storage)["StreamKey5"] as System.IO.MemoryStream;
        }
        else if (oleFormat.StartsWith("format9"))
        {
            memoryStream2 = ((System.Collections.SortedList)storage)["StreamKey6"] as System.IO.MemoryStream;
        }
        else if (oleFormat.StartsWith("format10") || oleFormat.StartsWith("format11"))
        {
            innerStorage = ((System.Collections.SortedList)storage)["StreamKey7"] as OleStorage;
        }

        // A selected stream is rewound and copied unchanged, and the method returns without
        // writing any storage.
        if (memoryStream2 != null)
        {
            memoryStream2.Position = 0L;
            StreamBlockHelper.Copy(memoryStream2, memoryStream);
            return;
        }

        // When no stream was chosen, the inner storage picked by the format10/format11 branch is
        // serialized if present, otherwise the whole storage.
        OleStorage source2;
        if (innerStorage != null)
            source2 = innerStorage;
        else
            source2 = storage;
        WriteStorage(memoryStream, source2);
    }

    private static void WriteStorage(System.IO.Stream memoryStream, OleStorage oleStorage)
    {
        // Serializes the given storage as a compound file into the target stream.
        CompoundFileWriter writer = new CompoundFileWriter(oleStorage);
        writer.Save(memoryStream);
    }

    internal System.IO.MemoryStream DocumentStream
    {
        // Each stream property indexes the storage by key; a missing key yields null, which
        // HasOleNative depends on.
        get { return (System.IO.MemoryStream)((System.Collections.SortedList)storage)["DocumentStream"]; }
    }

    internal System.IO.MemoryStream PackageStream
    {
        get { return (System.IO.MemoryStream)((System.Collections.SortedList)storage)["PackageStream"]; }
    }

    internal System.IO.MemoryStream OleNativeStream
    {
        get { return (System.IO.MemoryStream)((System.Collections.SortedList)storage)["OleNativeStream"]; }
    }

    internal System.IO.MemoryStream ContentsStream
    {
        get { return (System.IO.MemoryStream)((System.Collections.SortedList)storage)["ContentsStream"]; }
    }

    /// <summary>
    /// Determines whether the object holds native OLE data.
    /// </summary>
    internal bool HasOleNative
    {
        get { return OleNativeStream != null; }
    }

    internal OleStorage Storage
    {
        get { return storage; }
        set { storage = value; }
    }
}
