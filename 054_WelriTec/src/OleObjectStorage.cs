/*
 * Reads and writes embedded OLE object data held in compound files or in a bare native block. On
 * the read side, the constructor either parses a bare block or checks the compound signature and
 * finds a storage by name. ReadStorage then loads the metadata streams and the payload into
 * fields, which ObjectData, ObjectType, FileName and FilePath expose. On the write side, each
 * Build method opens a CompoundWriter over template bytes, writes link info, object info and
 * CompObj, then either the contents or a native block, and serializes the result to a byte array.
 * The fields objectData, fileName and filePath carry data between steps, so they must be set
 * before the contents writers run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal class OleObjectStorage
{
    /// <summary>
    /// Stream names as they appear inside an OLE compound storage; the leading control character is
    /// part of each name.
    /// </summary>
    private const string OleStreamName = "" + "\u0001" + "Ole";

    private const string ContentsUpperStreamName = "CONTENTS";
    private const string ContentsStreamName = "Contents";
    private const string ObjInfoStreamName = "" + "\u0003" + "ObjInfo";

    /// <summary>
    /// Filled by ParseOle10Native from the native block, by BuildOleBytes for Package objects, or
    /// by SetFileNames; empty until then.
    /// </summary>
    private string fileName = string.Empty;
    /// <summary>
    /// WritePackage falls back to this path when it is given an empty entry name, so it must be set
    /// before a Package is written with no name.
    /// </summary>
    private string filePath = string.Empty;

    private const string CompObjStreamName = "" + "\u0001" + "CompObj";
    private const string LinkInfoStreamName = "" + "\u0003" + "LinkInfo";
    private const string Ole10NativeStreamName = "" + "\u0001" + "Ole10Native";
    private const string EprintStreamName = "" + "\u0003" + "EPRINT";
    private const string OlePres000StreamName = "" + "\u0002" + "OlePres000";
    private const string UnknownStreamName = "???";
    private const string EquationNativeStreamName = "Equation Native";
    private const string WorkbookStreamName = "Workbook";
    private const string PackageStreamName = "Package";
    private const string PowerPointDocumentStreamName = "PowerPoint Document";
    private const string WordDocumentStreamName = "WordDocument";
    private const string VisioDocumentStreamName = "VisioDocument";
    private const string EmbeddedOdfStreamName = "EmbeddedOdf";
    private const string PackageLowerStreamName = "package_stream";

    private const string SummaryInformationStreamName = "" + "\u0005" + "SummaryInformation";
    private const string DocumentSummaryInformationStreamName = "" + "\u0005" + "DocumentSummaryInformation";
    private const string ObjectPoolStorageName = "ObjectPool";

    /// <summary>
    /// Populated either by ReadStorage from the streams found in a storage, or by the Write methods
    /// as they emit each stream.
    /// </summary>
    private LinkInfo linkInfo;
    /// <summary>
    /// Holds the payload that was read. The two-argument WriteContents, WriteStream,
    /// WriteNativeData and WritePackage overloads read it, so it must be assigned before they run.
    /// </summary>
    private byte[] objectData;
    private ObjInfo objInfo;
    private Ole10Native ole10Native;
    private sprẵ compObj;
    /// <summary>
    /// Recomputed on every ObjectType call, so the value stored by the constructor is replaced once
    /// ObjectType runs.
    /// </summary>
    private OleObjectType objectType;

    internal byte[] ObjectData()
    {
        return objectData;
    }

    /// <summary>
    /// Maps the program id from compObj through ProgIdMapper. The result is refined by checking
    /// whether the payload itself starts with the first two compound-file signature bytes. Without
    /// compObj the result is always Undefined, even for data the constructor marked as Package.
    /// </summary>
    internal OleObjectType ObjectType()
    {
        if (compObj != null)
        {
            objectType = ProgIdMapper.ᜀ(compObj.ᜂ());
        }
        else
        {
            objectType = OleObjectType.Undefined;
            return objectType;
        }

        // Compound file data of an old binary format
        if (objectData != null && objectData.Length > 2)
        {
            // Only the Word, PowerPoint and Excel families are remapped; any other type keeps the
            // mapped value. These 97-2003 types are the ones WriteContents copies stream by stream
            // as a compound file.
            if (objectData[0] == 208 && objectData[1] == 207)
            {
                switch (objectType)
                {
                    case OleObjectType.WordDocument:
                    case OleObjectType.WordMacroDocument:
                        objectType = OleObjectType.Word_97_2003_Document;
                        break;
                    case OleObjectType.PowerPointMacroPresentation:
                    case OleObjectType.PowerPointPresentation:
                        objectType = OleObjectType.PowerPoint_97_2003_Presentation;
                        break;
                    case OleObjectType.ExcelMacroWorksheet:
                    case OleObjectType.ExcelWorksheet:
                        objectType = OleObjectType.Excel_97_2003_Worksheet;
                        break;
                }
            }
        }

        return objectType;
    }

    internal string FileName()
    {
        return fileName;
    }

    internal string FilePath()
    {
        return filePath;
    }

    /// <summary>
    /// Null or empty input leaves every field at its default. file is the storage name looked up in
    /// the compound file and is not a disk path.
    /// </summary>
    internal OleObjectStorage(byte[] oleData, string file)
    {
        if (null == oleData)
            return;

        if (oleData.Length == 0)
            return;

        if (oleData.Length > 2)
        {
            // A leading 2, 0 is read as a native block with no compound wrapper.
            // ParseOle10Native's skip loop does not run for it, and the type is fixed to Package.
            if ((oleData[0] == 0x02) && (oleData[1] == 0x00))
            {
                // pure ole10 without compoundfile

                objectData = ParseOle10Native(oleData);
                objectType = OleObjectType.Package;

                return;
            }
        }

        // Needs at least eight input bytes; the copy throws for shorter data that did not match
        // the branch above.
        byte[] start = new byte[8];

        Buffer.BlockCopy(oleData, 0, start, 0, 8);

        // Input that CompoundSignature.ᜀ rejects leaves the instance empty rather than throwing.
        if (!CompoundSignature.ᜀ(start))
            return;

        System.IO.MemoryStream stream = new System.IO.MemoryStream(oleData);

        CompoundFile2 root = new CompoundFile2(stream);

        // First looks for the named storage under a parent storage, then directly under the root.
        // As a last resort it reads the root itself; if none match, nothing is loaded.
        if (root.ᜇ().ᜇ(BookmarkStart.b("", 13)) && root.ᜇ().ᜅ(BookmarkStart.b("", 13)).ᜇ(file))
        {
            CompoundStorage lockedStream = root.ᜇ().ᜅ(BookmarkStart.b("", 13));

            if (lockedStream.ᜇ(file))
            {
                lockedStream = lockedStream.ᜅ(file);
                ReadStorage(lockedStream);
            }
        }
        else if (root.ᜇ().ᜇ(file))
        {
            CompoundStorage subRoot = root.ᜇ().ᜅ(file);
            ReadStorage(subRoot);
        }
        else if (root.ᜇ().ᜇ(BookmarkStart.b("", 13)) || root.ᜇ().ᜇ(BookmarkStart.b("", 13)))
        {
            ReadStorage(root.ᜇ());
        }
    }

    /// <summary>
    /// Used before BuildOleBytes, BuildDocOleBytes or BuildPackageBytes, which fill the fields as
    /// they write.
    /// </summary>
    internal OleObjectStorage()
    {
    }

    /// <summary>
    /// Each metadata stream is optional and is parsed only if present. compObj must be loaded
    /// before the payload step, because that step calls ObjectType, which depends on compObj.
    /// </summary>
    internal void ReadStorage(CompoundStorage lockedStream)
    {
        if (lockedStream.ᜃ(BookmarkStart.b("", 13)))
        {
            CompoundStream linkInfoStream = lockedStream.ᜁ(BookmarkStart.b("", 13));
            linkInfo = new LinkInfo(linkInfoStream);
            linkInfoStream.Flush();
            linkInfoStream.Close();
        }

        if (lockedStream.ᜃ(BookmarkStart.b("", 13)))
        {
            CompoundStream objInfoStream = lockedStream.ᜁ(BookmarkStart.b("", 13));
            objInfo = new ObjInfo(objInfoStream);
            objInfoStream.Flush();
            objInfoStream.Close();
        }

        if (lockedStream.ᜃ(BookmarkStart.b("", 13)))
        {
            CompoundStream compObjStream = lockedStream.ᜁ(BookmarkStart.b("", 13));
            compObj = new sprẵ(compObjStream);
            compObjStream.Flush();
            compObjStream.Close();
        }

        if (lockedStream.ᜃ(BookmarkStart.b("", 13)))
        {
            CompoundStream ole10Stream = lockedStream.ᜁ(BookmarkStart.b("", 13));
            ole10Native = new Ole10Native(ole10Stream);
            ole10Stream.Flush();
            ole10Stream.Close();
        }

        // If the payload stream exists, its bytes decide objectData. Otherwise the whole storage
        // is repackaged by CopyStorage, which may also return a single stream's raw bytes or null.
        if (lockedStream.ᜃ(BookmarkStart.b("", 13)))
        {
            CompoundStream nativeStream = lockedStream.ᜁ(BookmarkStart.b("", 13));
            byte[] buff = new byte[nativeStream.Length];
            nativeStream.Read(buff, 0, buff.Length);

            if (buff.Length > 0)
            {
                // Package payloads go through ParseOle10Native, which also sets fileName and
                // filePath.
                if (ObjectType() == OleObjectType.Package)
                {
                    objectData = ParseOle10Native(buff);
                }
                else
                {
                    // For other types, the first BufferHelper call advances offset and returns the
                    // count passed to the second call, which reads from the same offset.
                    int offset = 0;
                    int length = BufferHelper.ᜃ(buff, ref offset);
                    objectData = BufferHelper.ᜀ(buff, length, ref offset);
                }
            }

            nativeStream.Flush();
            nativeStream.Close();
        }
        else
            objectData = CopyStorage(lockedStream);
    }

    /// <summary>
    /// Builds a new compound file from the storage's entries, skipping the names in the exclusion
    /// list. If only one counted stream exists, or a particular name is met, that stream's raw
    /// bytes are returned instead. It returns null when nothing was written.
    /// </summary>
    private byte[] CopyStorage(CompoundStorage stream)
    {
        string name;
        int number;
        int length;
        int count;

        CompoundStream currentEntry;

        System.IO.MemoryStream result = new System.IO.MemoryStream();
        CompoundWriter newStorage = CompoundWriter.ᜆ();
        // CountStreams applies its own exclusion list; the count decides only whether the
        // single-stream shortcut applies.
        number = CountStreams(stream);
        count = 0;
        length = stream.ᜁ().Length;

        while (count < length)
        {
            name = stream.ᜁ().GetValue(count).ToString();
            count++;

            if (name == BookmarkStart.b("", 9)
                || name == BookmarkStart.b("", 9)
                || name == BookmarkStart.b("", 9)
                || name == BookmarkStart.b("", 9)
                || name == BookmarkStart.b("", 9)
                || name == BookmarkStart.b("", 9)
                || name == BookmarkStart.b("", 9))
            {
                continue;
            }

            currentEntry = stream.ᜁ(name);

            // With number == 1 the first non-excluded entry is returned as-is. For example, a
            // storage whose only non-metadata stream holds a PDF yields the PDF bytes directly.
            if (number == 1 || name.ToLower() == BookmarkStart.b("", 9).ToLower())
            {
                byte[] data = new byte[currentEntry.Length];
                currentEntry.Read(data, 0, data.Length);
                currentEntry.Flush();
                currentEntry.Close();
                // This early return disposes the storage passed in by the caller, so the caller
                // must not use it afterwards.
                stream.Dispose();
                newStorage.Close();
                newStorage.Dispose();
                return data;
            }

            // Each entry is written under its own name with its full length. A Flush failure is
            // swallowed so that one entry cannot abort the copy.
            newStorage.ᜁ(currentEntry.ᜋ());
            byte[] bytes = new byte[currentEntry.Length];
            currentEntry.Read(bytes, 0, bytes.Length);
            newStorage.Write(bytes, 0, bytes.Length);
            try
            {
                newStorage.Flush();
            }
            catch
            {
            }
            newStorage.Close();
            currentEntry.Close();
        }

        newStorage.Flush();

        // An empty writer means every entry was excluded, and callers receive null in objectData.
        if (newStorage.Length <= 0)
        {
            newStorage.Close();
            newStorage.Dispose();
            result.Dispose();
            return null;
        }

        newStorage.ᜀ(result);
        newStorage.Close();
        newStorage.Dispose();

        return result.ToArray();
    }

    /// <summary>
    /// Counts the entries of the storage that are not in its exclusion list; an empty storage gives
    /// 0.
    /// </summary>
    private int CountStreams(CompoundStorage stream)
    {
        string name;
        int length;
        int num2;
        int count = 0;
        length = stream.ᜁ().Length;
        for (num2 = 0; num2 < length; num2++)
        {
            name = stream.ᜁ().GetValue(num2).ToString();

            if (name != BookmarkStart.b("", 12)
                && name != BookmarkStart.b("", 12)
                && name != BookmarkStart.b("", 12)
                && name != BookmarkStart.b("", 12)
                && name != BookmarkStart.b("", 12)
                && name != BookmarkStart.b("", 12)
                && name != BookmarkStart.b("", 12))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Ole10Native header is 4 byte if not 0
    /// </summary>
    private byte[] ParseOle10Native(byte[] buff)
    {
        // Strips four bytes at a time from the front of the buffer, each pass copying again from
        // the original buff at offset 4 × passes. This continues while result[0] is not 2 and
        // result[1] is not 0. Example: a 4-byte header followed by 2, 0 stops after one pass with
        // result = buff[4..].
        int count = 1;
        int i = 0;
        byte[] result = buff;
        // Null or one-byte input gives an empty array rather than null.
        if (result == null || result.Length < 2)
            return new byte[0];
        while (result[0] != 0x02 && result[1] != 0x00)
        {
            int lengthToCopy = buff.Length - (4 * count);
            // Once fewer than two bytes would remain, the search gives up with an empty array.
            if (lengthToCopy < 2)
                return new byte[0];
            i += 4;
            result = new byte[lengthToCopy];
            Array.Copy(buff, i, result, 0, lengthToCopy);
            count++;
        }

        using (MemoryStream stream = new MemoryStream(result))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Writes the parsed name and path straight into the fileName and filePath fields.
                // The return value can be null (type 1), empty, or the embedded bytes.
                return ReadOle10NativeBlock(reader, out fileName, out filePath);
            }
        }
    }

    /// <summary>
    /// Parses the next block of the ole object stream.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="name">Name of the file.</param>
    /// <param name="path">Path of the file.</param>
    /// <returns></returns>
    private byte[] ReadOle10NativeBlock(BinaryReader reader, out string name, out string path)
    {
        // Name and path default to empty, and the result defaults to an empty array. Any early
        // exit therefore leaves empty values, not null.
        name = string.Empty;
        path = string.Empty;
        byte[] result = new byte[0];

        // Reads the block fields in order: a UInt16 that must be 2, a skipped string, the name, a
        // skipped UInt16, then the type that selects the layout of the rest.
        UInt16 signature = reader.ReadUInt16();
        if (signature != 2)
            return result;

        ReadString(reader);
        name = ReadString(reader);
        reader.ReadUInt16();
        UInt16 Type = reader.ReadUInt16();
        switch (Type)
        {
            // Type 1 carries only a path and no data, so the result is null and callers get null
            // as objectData.
            case 1:
                reader.ReadUInt16();
                path = ReadString(reader);
                result = null;
                break;

            // Type 3 skips an Int32, reads the path, then reads a length-prefixed payload.
            case 3:
                reader.ReadInt32();
                path = ReadString(reader);
                int length = reader.ReadInt32();
                // A negative length leaves the empty array in place.
                if (length < 0)
                    break;
                // The length is clamped to the bytes left. Example: a declared length of 500 with
                // 120 bytes remaining reads 120 bytes rather than throwing.
                long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
                if (length > remaining)
                    length = (int)Math.Max(0L, remaining);
                result = reader.ReadBytes(length);
                break;
        }

        return result;
    }

    /// <summary>
    /// Reads a zero-terminated string.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns></returns>
    private string ReadString(BinaryReader reader)
    {
        // BinaryReader.ReadByte throws EndOfStreamException if no zero terminator is found before
        // the end of the stream.
        List<byte> buffer = new List<byte>();
        while (true)
        {
            byte tmp = reader.ReadByte();
            if (tmp != 0)
            {
                buffer.Add(tmp);
                continue;
            }
            else
            {
                break;
            }
        }

        // Decoded with Encoding.Default, the same encoding WriteString and WritePackage use, so
        // names round-trip only on the same platform encoding.
        return Encoding.Default.GetString(buffer.ToArray(), 0, buffer.Count);
    }

    /// <summary>
    /// Writes the bytes followed by one zero byte, the layout ReadString expects.
    /// </summary>
    private void WriteString(BinaryWriter writer, string str)
    {
        writer.Write(Encoding.Default.GetBytes(str));
        writer.Write((Byte)0);
    }

    /// <summary>
    /// data is the template compound file that is modified in memory. file is used as the link
    /// path, the package name and, for embedding, a disk path read with File.ReadAllBytes.
    /// </summary>
    internal byte[] BuildOleBytes(byte[] data, string file, string storageName, OleLinkType type, OleObjectType objType)
    {
        CompoundWriter root;
        CompoundWriter result;
        CompoundWriter objectStorage;
        byte[] structuredStorage;
        MemoryStream root_stream;
        // Set before the contents are written, so WritePackage can fall back to it when the entry
        // name is empty.
        filePath = file;

        if (objType == OleObjectType.Package)
        {
            fileName = file;
        }

        root_stream = new MemoryStream(data);
        root = new CompoundWriter(root_stream, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
        result = null;
        result = root.ᜀ(BookmarkStart.b("", 10), Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
        objectStorage = result.ᜀ(storageName, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
        WriteLinkInfo(objectStorage, type, objType, file);
        WriteObjInfo(objectStorage, type, objType);

        if (type == OleLinkType.Embed)
        {
            // objectData must be loaded before WriteContents, because the three-argument overload
            // writes from this field. CompObj is written first so its name is present before any
            // copied streams.
            objectData = File.ReadAllBytes(file);
            WriteCompObj(objectStorage, objType);
            WriteContents(objectStorage, file, objType);
        }
        else
        {
            WriteOle10Native(objectStorage, objType, file);
        }

        // The child writer is flushed before the root, and the root is serialized into structData
        // before anything is closed; closing first would lose the written streams.
        result.Flush();
        root.Flush();
        MemoryStream structData = new MemoryStream();
        root.ᜀ(structData);
        structData.Flush();
        structuredStorage = structData.ToArray();
        structData.Close();
        root.Close();
        root.Dispose();
        result.Close();
        result.Dispose();
        return structuredStorage;
    }

    /// <summary>
    /// Same write sequence as BuildOleBytes, except that the payload comes from data2 rather than
    /// from disk, and the storage name is built from docOle.OleStorageName.
    /// </summary>
    internal byte[] BuildDocOleBytes(byte[] data, byte[] data2, string file, DocOleObject docOle)
    {
        byte[] rtn;
        MemoryStream source_stream;
        string rootName;
        MemoryStream structData;
        CompoundWriter result;
        CompoundWriter outputRoot;
        CompoundWriter root;
        source_stream = new MemoryStream(data);
        rootName = BookmarkStart.b("", 9) + docOle.OleStorageName;

        // When docOle.mzu is set and the type is Undefined, the existing storage is copied instead
        // of regenerated, because no type-specific writer could produce its streams.
        if (docOle.mzu != null && docOle.OleObjectType == OleObjectType.Undefined)
        {
            rtn = CopyObjectStorage(source_stream, docOle, rootName);
            return rtn;
        }

        outputRoot = new CompoundWriter(source_stream, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
        result = null;
        result = outputRoot.ᜀ(BookmarkStart.b("", 9), Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
        root = result.ᜀ(rootName, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
        WriteLinkInfo(root, docOle.LinkType, docOle.OleObjectType, file);
        WriteObjInfo(root, docOle.LinkType, docOle.OleObjectType);

        if (docOle.LinkType == OleLinkType.Embed)
        {
            // Assigned before WriteContents for the same reason as in BuildOleBytes.
            objectData = data2;
            WriteCompObj(root, docOle.OleObjectType);
            WriteContents(root, file, docOle.OleObjectType);
        }
        else
        {
            WriteOle10Native(root, docOle.OleObjectType, file);
        }

        result.Flush();
        outputRoot.Flush();
        structData = new MemoryStream();
        outputRoot.ᜀ(structData);
        structData.Flush();
        rtn = structData.ToArray();
        structData.Close();
        outputRoot.Close();
        outputRoot.Dispose();
        result.Close();
        result.Dispose();
        return rtn;
    }

    /// <summary>
    /// Writes straight into the root of data, with no nested storages and no LinkInfo. For
    /// embedding, the contents go in before CompObj, so WriteCompObj's existence check keeps any
    /// same-named stream that was already copied in.
    /// </summary>
    internal byte[] BuildPackageBytes(byte[] data, byte[] data2, DocOleObject docOle)
    {
        byte[] rtn;
        MemoryStream source_stream;
        MemoryStream structData;
        CompoundWriter workingRoot;
        source_stream = new MemoryStream(data);
        workingRoot = new CompoundWriter(source_stream, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);

        if (docOle.LinkType == OleLinkType.Embed)
        {
            // The empty name sends a Package write to the filePath fallback, so filePath should be
            // set first, for example through SetFileNames.
            WriteContents(workingRoot, string.Empty, docOle.OleObjectType, data2);
            WriteCompObj(workingRoot, docOle.OleObjectType);
        }
        else
        {
            WriteOle10Native(workingRoot, docOle.OleObjectType, string.Empty);
        }

        // ObjInfo is written for both link types, after the payload streams.
        WriteObjInfo(workingRoot, docOle.LinkType, docOle.OleObjectType);
        structData = new MemoryStream();
        workingRoot.ᜀ(structData);
        structData.Flush();
        rtn = structData.ToArray();
        structData.Close();
        workingRoot.Close();
        workingRoot.Dispose();
        return rtn;
    }

    /// <summary>
    /// Сopies the object contents to a new storage.
    /// </summary>
    /// <param name="source">The source compound file.</param>
    /// <param name="docOle">The doc ole.</param>
    /// <param name="rootName">Name of the root.</param>
    /// <returns></returns>
    private byte[] CopyObjectStorage(MemoryStream source, DocOleObject docOle, string rootName)
    {
        // Builds a new compound file from a child storage of the source. It then applies the
        // replacement values held in docOle.mzv to matching entries and copies every stream of
        // docOle.mzu into the storage named rootName.
        CompoundStream stream;
        CompoundStream destinationStream;
        int num;
        byte[] result;

        // Open our source and destination components
        CompoundFile2 sourceDocument = new CompoundFile2(source);
        CompoundStorage sourceCollection = sourceDocument.ᜇ().ᜅ(BookmarkStart.b("", 1));

        CompoundFile2 destinationDocument = new CompoundFile2();
        destinationDocument.ᜇ().ᜀ(sourceCollection);
        CompoundStorage destinationCollection = destinationDocument.ᜇ().ᜅ(BookmarkStart.b("", 1));

        // The target storage is reused if the copied tree already has it, and created otherwise.
        if (sourceCollection.ᜇ(rootName))
            destinationCollection = destinationCollection.ᜅ(rootName);
        else
            destinationCollection = destinationCollection.ᜄ(rootName);

        // The source is disposed here, after its storage has been copied; it is not used again.
        sourceDocument.Dispose();

        // Only entries whose key appears in docOle.mzv are changed; the rest keep their copied
        // value.
        foreach (var storageEntry in destinationDocument.ᜍ().ᜁ())
        {
            if (docOle.mzv.ContainsKey(storageEntry.ᜀ()))
                storageEntry.ᜀ(docOle.mzv[storageEntry.ᜀ()]);
        }

        // mzv is emptied, so a later call applies none of these values again.
        docOle.mzv.Clear();

        CompoundFile2 data = new CompoundFile2(docOle.mzu);
        // The position is reset after the compound file is opened over mzu, so later readers of
        // mzu start from the beginning.
        docOle.mzu.Position = 0;
        num = 0;

        // Each stream of the root of mzu is copied into the target storage under the same name.
        while (num < data.ᜇ().ᜁ().Length)
        {
            stream = data.ᜇ().ᜁ(data.ᜇ().ᜁ()[num]);
            destinationStream = destinationCollection.ᜀ(data.ᜇ().ᜁ()[num]);

            stream.ᜀ(destinationStream);
            destinationStream.Flush();
            destinationStream.Close();
            stream.Close();
            num++;
        }

        data.Dispose();

        // save the compound file
        destinationDocument.ᜆ();
        result = (destinationDocument.ᜉ() as MemoryStream).ToArray();
        destinationDocument.Dispose();

        return result;
    }

    /// <summary>
    /// Writes from objectData, so that field must already hold the payload.
    /// </summary>
    private void WriteContents(CompoundWriter destRoot, string objName, OleObjectType objType)
    {
        WriteContents(destRoot, objName, objType, objectData);
    }

    /// <summary>
    /// Chooses the layout by type. Most types get one named stream with the raw bytes. BitmapImage
    /// gets a length-prefixed native stream, compound-file types have their streams copied one by
    /// one, and Package gets a packaged block. Types not listed write nothing.
    /// </summary>
    private void WriteContents(CompoundWriter destRoot, string objName, OleObjectType objType, byte[] sourceData)
    {
        MemoryStream stream;
        switch (objType)
        {
            case OleObjectType.AdobeAcrobatDocument:
                {
                    WriteStream(destRoot, BookmarkStart.b("", 11), sourceData);
                    break;
                }
            case OleObjectType.BitmapImage:
                {
                    WriteNativeData(destRoot, sourceData);
                    break;
                }
            case OleObjectType.Equation:
                {
                    WriteStream(destRoot, BookmarkStart.b("", 11), sourceData);
                    break;
                }
            case OleObjectType.GraphChart:
                {
                    WriteStream(destRoot, BookmarkStart.b("", 11), sourceData);
                    break;
                }
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.VisioDrawing_2013:
                {
                    WriteStream(destRoot, BookmarkStart.b("", 11), sourceData);
                    break;
                }
            // For these types sourceData must itself be a compound file, since CopyCompoundStreams
            // opens it as one.
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.OpenOfficeSpreadsheet1_1:
            case OleObjectType.OpenOfficeSpreadsheet:
            case OleObjectType.OpenOfficeText_1_1:
            case OleObjectType.OpenOfficeText:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.VisioDrawing:
            case OleObjectType.Word_97_2003_Document:
                {
                    stream = new MemoryStream(sourceData);
                    CopyCompoundStreams(destRoot, stream);
                    break;
                }
            // objName may be empty; WritePackage then uses filePath.
            case OleObjectType.Package:
                {
                    WritePackage(destRoot, objName, sourceData);
                    break;
                }
            case OleObjectType.OpenDocumentPresentation:
            case OleObjectType.OpenDocumentSpreadsheet:
                {
                    WriteStream(destRoot, BookmarkStart.b("", 11), sourceData);
                    break;
                }
            case OleObjectType.WordPadDocument:
                {
                    WriteStream(destRoot, BookmarkStart.b("", 11), sourceData);
                    break;
                }
        }
    }

    private void WriteStream(CompoundWriter destRoot, string entryName)
    {
        WriteStream(destRoot, entryName, objectData);
    }

    /// <summary>
    /// Creates the entry, writes all of buffer and closes it; a null buffer throws on
    /// buffer.Length.
    /// </summary>
    private void WriteStream(CompoundWriter destRoot, string entryName, byte[] buffer)
    {
        destRoot.ᜁ(entryName);
        destRoot.Write(buffer, 0, buffer.Length);
        destRoot.Close();
    }

    private void WriteNativeData(CompoundWriter destRoot)
    {
        WriteNativeData(destRoot, objectData);
    }

    /// <summary>
    /// Writes a buffer four bytes longer than the data, with the count written first. Example: 10
    /// data bytes give a 14-byte entry. Null data writes only the four-byte prefix with a count of
    /// 0.
    /// </summary>
    private void WriteNativeData(CompoundWriter destRoot, byte[] data)
    {
        int valOffset = 0;

        byte[] buffer;
        int byteCount;
        if (data != null)
        {
            byteCount = data.Length;
        }
        else
        {
            byteCount = 0;
        }
        buffer = new byte[byteCount + 4];
        BufferHelper.ᜀ(buffer, ref valOffset, byteCount);
        if (data != null)
        {
            BufferHelper.ᜀ(buffer, ref valOffset, data);
        }
        destRoot.ᜁ(BookmarkStart.b("", 19));
        destRoot.Write(buffer, 0, buffer.Length);
        destRoot.Close();
    }

    /// <summary>
    /// Copies each stream name listed by the source root into destRoot under the same name, reading
    /// each stream in full. Nested storages are not walked here.
    /// </summary>
    private void CopyCompoundStreams(CompoundWriter destRoot, Stream source)
    {
        int i, num;
        string[] array;
        byte[] buffer;
        CompoundStream sourceStream;
        CompoundFile2 sourceStorage;

        sourceStorage = new CompoundFile2(source);
        array = sourceStorage.ᜇ().ᜁ();
        i = 0;
        num = (int)array.Length;

        while (i < num)
        {
            sourceStream = sourceStorage.ᜇ().ᜁ(array[i]);
            destRoot.ᜁ(array[i]);
            buffer = new byte[sourceStream.Length];
            sourceStream.Read(buffer, 0, buffer.Length);
            destRoot.Write(buffer, 0, buffer.Length);
            // A Flush failure is swallowed so that the remaining streams are still copied.
            try
            {
                destRoot.Flush();
            }
            catch
            {
            }
            destRoot.Close();
            sourceStream.Close();
            i++;
        }
        sourceStorage.Dispose();
    }

    /// <summary>
    /// Types outside the list write no CompObj stream.
    /// </summary>
    private void WriteCompObj(CompoundWriter destRoot, OleObjectType objType)
    {
        switch (objType)
        {
            case OleObjectType.AdobeAcrobatDocument:
            case OleObjectType.BitmapImage:
            case OleObjectType.Equation:
            case OleObjectType.GraphChart:
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.Word_97_2003_Document:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.VisioDrawing:
            case OleObjectType.OpenDocumentPresentation:
            case OleObjectType.OpenDocumentSpreadsheet:
            case OleObjectType.OpenOfficeSpreadsheet1_1:
            case OleObjectType.OpenOfficeText_1_1:
            case OleObjectType.Package:
            case OleObjectType.WordPadDocument:
            case OleObjectType.OpenOfficeSpreadsheet:
            case OleObjectType.OpenOfficeText:
            case OleObjectType.VisioDrawing_2013:
                {
                    // An existing entry of this name is kept, so CompObj is never written twice
                    // into the same storage.
                    if (Contains(destRoot.ᜎ(), BookmarkStart.b("", 9)))
                        return;
                    destRoot.ᜁ(BookmarkStart.b("", 9));
                    // The compObj field is replaced, so a later ObjectType call on this instance
                    // maps the type written here.
                    compObj = new sprẵ(objType);
                    compObj.ᜀ(destRoot);
                    destRoot.Close();
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Linear search with exact, case-sensitive string equality; a null array throws.
    /// </summary>
    private bool Contains(string[] text, string valuetoFind)
    {
        bool isExist = false;

        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == valuetoFind)
            {
                isExist = true;
                break;
            }
        }

        return isExist;
    }

    /// <summary>
    /// Writes one entry built from objName, whatever objType is, and keeps the object in the
    /// ole10Native field.
    /// </summary>
    private void WriteOle10Native(CompoundWriter destRoot, OleObjectType objType, string objName)
    {
        var entryName = BookmarkStart.b("", 0);
        destRoot.ᜁ(entryName);
        ole10Native = new Ole10Native(objName);
        ole10Native.ᜀ(destRoot);
        destRoot.Close();
        return;
    }

    /// <summary>
    /// Only the listed types get a LinkInfo stream. WordDocument, WordMacroDocument,
    /// PowerPointPresentation, Word_97_2003_Document, OpenOfficeSpreadsheet and VisioDrawing_2013,
    /// for example, get none.
    /// </summary>
    private void WriteLinkInfo(CompoundWriter destRoot, OleLinkType linkType, OleObjectType objType, string docPath)
    {
        switch (objType)
        {
            case OleObjectType.AdobeAcrobatDocument:
            case OleObjectType.BitmapImage:
            case OleObjectType.Equation:
            case OleObjectType.GraphChart:
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.VisioDrawing:
            case OleObjectType.OpenDocumentPresentation:
            case OleObjectType.OpenDocumentSpreadsheet:
            case OleObjectType.OpenOfficeSpreadsheet1_1:
            case OleObjectType.OpenOfficeText_1_1:
            case OleObjectType.Package:
            case OleObjectType.WordPadDocument:
            case OleObjectType.OpenOfficeText:
                destRoot.ᜁ(BookmarkStart.b("", 8));
                linkInfo = new LinkInfo(linkType, docPath);
                linkInfo.ᜀ(destRoot);
                destRoot.Close();
                break;
        }
    }

    /// <summary>
    /// Writes an ObjInfo stream for every type and link type, and keeps the object in the objInfo
    /// field.
    /// </summary>
    private void WriteObjInfo(CompoundWriter destRoot, OleLinkType linkType, OleObjectType objType)
    {
        int num = 9;

        destRoot.ᜁ(BookmarkStart.b("", num));
        objInfo = new ObjInfo();
        objInfo.ᜀ(destRoot, linkType, objType);
        destRoot.Close();
    }

    private void WritePackage(CompoundWriter destRoot, string lockbytesName)
    {
        this.WritePackage(destRoot, lockbytesName, objectData);
    }

    /// <summary>
    /// Builds one packaged block: a size prefix, the marker 2, 0, the file name, the entry name, a
    /// four-byte field, the entry name again with its length, and then the data length and the
    /// data. Strings are zero-terminated through the skipped bytes.
    /// </summary>
    private void WritePackage(CompoundWriter destRoot, string entryName, byte[] buffer)
    {
        int num1;
        int num2;
        byte[] buffer2;
        byte[] buffer3;
        Encoding encoding0;
        string name;
        byte[] buffer1;

        // An empty or null name falls back to filePath, and Path.GetFileName supplies the short
        // name.
        if (string.IsNullOrEmpty(entryName))
        {
            entryName = filePath;
        }
        encoding0 = Encoding.Default;
        name = System.IO.Path.GetFileName(entryName);
        buffer1 = encoding0.GetBytes(name);
        buffer2 = encoding0.GetBytes(entryName);
        byte[] buffer5 = new byte[2];
        buffer5[0] = 2;
        buffer3 = buffer5;
        byte[] buffer6 = new byte[4];
        buffer6[2] = 3;
        byte[] buffer4 = buffer6;
        // Four bytes are reserved for each of the three integer fields; each string adds one byte
        // for its terminator.
        num1 = 4;
        num1 += buffer3.Length;
        num1 += buffer1.Length + 1;
        num1 += buffer2.Length + 1;
        num1 += buffer4.Length;
        num1 += 4;
        num1 += buffer2.Length + 1;
        num1 += 4;
        num1 += buffer.Length;
        // Example: name "a.txt" (5 bytes), entry "docs\a.txt" (10 bytes) and 100 data bytes give
        // 4+2+6+11+4+4+11+4+100+2 = 148, and a prefix of 144. The final two bytes are left zero.
        num1 += 2;
        num2 = 0;
        byte[] buffer7 = new byte[num1];
        BufferHelper.ᜀ(buffer7, ref num2, num1 - 4);
        BufferHelper.ᜀ(buffer7, ref num2, buffer3);
        BufferHelper.ᜀ(buffer7, ref num2, buffer1);
        // Skipping a byte leaves a zero from the new array as the string terminator, because the
        // array starts zeroed.
        num2++;
        BufferHelper.ᜀ(buffer7, ref num2, buffer2);
        num2++;
        BufferHelper.ᜀ(buffer7, ref num2, buffer4);
        BufferHelper.ᜀ(buffer7, ref num2, buffer2.Length + 1);
        BufferHelper.ᜀ(buffer7, ref num2, buffer2);
        num2++;
        BufferHelper.ᜀ(buffer7, ref num2, buffer.Length);
        BufferHelper.ᜀ(buffer7, ref num2, buffer);
        destRoot.ᜁ(BookmarkStart.b("", 13));
        destRoot.Write(buffer7, 0, buffer7.Length);
        destRoot.Close();
    }

    /// <summary>
    /// Overrides the values returned by FileName and FilePath, and sets the fallback path
    /// WritePackage uses for an empty name.
    /// </summary>
    internal void SetFileNames(string file, string path)
    {
        fileName = file;
        filePath = path;
    }
}
