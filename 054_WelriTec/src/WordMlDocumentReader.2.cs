/*
 * Reads a WordML package into a Document by walking its top-level elements and handing each one to
 * a specialised pass or to this class's own loaders. Binary payloads arrive base64-encoded:
 * LoadStyleMacros decodes them into hxq by name. LoadOleObjectData unpacks one such entry into
 * per-storage OLE data in hxr for ApplyOleObjectData, and LoadVbaProject parses another into the
 * document's VBA fields. ReadStyleEntry fills hxu, which HasStyleEntry and IsPartSkipped consult.
 * Footnote and comment lookups throw here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Convertors.Warning;
using WelriTec.Documents.Convertors.WordXml.Input;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class WordMlDocumentReader : WordMlConverterBase
{
    /// <summary>
    /// All lookup tables start empty. hxp wraps the input stream together with the options' ᜆ()
    /// value and the WordML warning source.
    /// </summary>
    internal WordMlDocumentReader(Stream stream, Document document, sprᢆ options)
        : base(document, options, WarningSource.WordML)
    {
        hxq = new Dictionary<string, byte[]>();
        hxr = new Dictionary<string, byte[]>();
        hxs = new Dictionary<ListStyle, string>();
        hxt = new Dictionary<ListLevel, string>();
        hxu = new Dictionary<string, string>();
        hxp = new sprᷞ(stream, options.ᜆ(), WarningSource.WordML);
    }

    /// <summary>
    /// Does the same setup as the options constructor, then records strictMode, which IsStrictMode
    /// returns.
    /// </summary>
    internal WordMlDocumentReader(Stream stream, Document document, sprᢆ options, bool strictMode)
        : this(stream, document, options)
    {
        ᜆ = strictMode;
    }

    /// <summary>
    /// Variant without options: the base and hxp are built from the document and stream alone, but
    /// the same five tables are created.
    /// </summary>
    internal WordMlDocumentReader(Stream stream, Document document)
        : base(document)
    {
        hxq = new Dictionary<string, byte[]>();
        hxr = new Dictionary<string, byte[]>();
        hxs = new Dictionary<ListStyle, string>();
        hxt = new Dictionary<ListLevel, string>();
        hxu = new Dictionary<string, string>();
        hxp = new sprᷞ(stream);
    }

    /// <summary>
    /// The document's amn flag is held false for the whole walk and set back to true before the
    /// final hxg() and ᜐ() calls, so those two run with it restored. Each child element's name
    /// selects a handler. Names that match no branch go to hxp.ᜂ(), and two matching branches run
    /// no code.
    /// </summary>
    internal void LoadDocumentParts()
    {
        __ne22aa5195d3e052c35b9387e().amn = false;
        ᜁ(hxp.ᜀ(ColumnCollection.b("", 1), "") == ColumnCollection.b("", 1));

        while (hxp.ᜃ(ColumnCollection.b("", 1)))
        {
            string name = hxp.ᜩ();

            if (name == ColumnCollection.b("", 1))
            {
                ReadStyleEntry();
            }
            else if (name == ColumnCollection.b("", 1))
            {
                ColumnPass.ᜁ(this);
            }
            else if (name == ColumnCollection.b("", 1))
            {
                ColumnPass.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 1))
            {
                ShapePass.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 1))
            {
            }
            else if (name == ColumnCollection.b("", 1))
            {
                StylePass.ᜄ(this);
            }
            else if (name == ColumnCollection.b("", 1))
            {
                HeaderPass.ᜃ(this);
                StylePass.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 1))
            {
                LoadOleObjectData();
            }
            else if (name == ColumnCollection.b("", 1))
            {
                LoadVbaProject();
            }
            else if (name == ColumnCollection.b("", 1))
            {
                hxp.ᜂ();
            }
            else if (name == ColumnCollection.b("", 1))
            {
            }
            else if (name == ColumnCollection.b("", 1))
            {
                DocumentStatePass.ᜀ(this);
            }
            else if (name == ColumnCollection.b("", 1))
            {
                FieldPass.ᜁ(this);
            }
            else
            {
                hxp.ᜂ();
            }
        }

        __ne22aa5195d3e052c35b9387e().amn = true;
        hxg();
        ᜐ();
    }

    /// <summary>
    /// A part with a matching entry in hxu is never skipped; otherwise the result is the inverse of
    /// hxp.ᜁ().
    /// </summary>
    internal override bool IsPartSkipped
    {
        get
        {
            if (HasStyleEntry)
                return false;

            return !hxp.ᜁ();
        }
    }

    /// <summary>
    /// Collects two values from the current element's children by name and stores their
    /// concatenation in hxu as both key and value, so HasStyleEntry can test membership later. A
    /// missing value adds nothing to the key. A repeated key overwrites the same entry, and
    /// children with other names get no handling.
    /// </summary>
    private void ReadStyleEntry()
    {
        string first = "";
        string second = "";

        while (hxp.ᜦ())
        {
            string name = hxp.ᜩ();

            if (name == ColumnCollection.b("", 9))
                first = hxp.ᜡ();
            else if (name == ColumnCollection.b("", 9))
                second = hxp.ᜡ();
        }

        string key = string.Concat(first, second);
        hxu[key] = key;
    }

    /// <summary>
    /// Fills hxq through ReadBinaryData first, then opens one named entry as a zip archive and
    /// stores each archive entry's bytes in hxr under the entry's name. GetMacroBytes throws
    /// KeyNotFoundException if that entry was never loaded. An empty entry ends the method without
    /// touching hxr.
    /// </summary>
    private void LoadOleObjectData()
    {
        ReadBinaryData();
        byte[] data = GetMacroBytes(ColumnCollection.b("", 9));

        if (data.Length <= 0)
            return;

        MemoryStream stream = new MemoryStream(data);
        ZipArchiveReader archive = new ZipArchiveReader(stream);

        foreach (DictionaryEntry entry in archive.ᜃ())
        {
            // Archive values are cast to MemoryStream, so any other stream type fails the cast.
            byte[] entryData = ReadOleEntry((MemoryStream)entry.Value);
            hxr[(string)entry.Key] = entryData;
        }
    }

    /// <summary>
    /// Starts reading at byte 4, so the first four bytes of each entry are left out of what goes to
    /// CompressionHelper.ᜀ.
    /// </summary>
    private static byte[] ReadOleEntry(Stream stream)
    {
        stream.Position = 4L;
        byte[] data = CompressionHelper.ᜀ(stream, 0, CompressionMethod.Stored);
        return data;
    }

    /// <summary>
    /// Parses typed records from one named binary entry. After a 10-byte header, each record starts
    /// with an Int32 type. Two types carry two Int32 values that are read and discarded, one
    /// carries the VBA events, an optional signature and a compressed macro archive, and one
    /// carries project data. A type matching no case consumes only its four bytes, so the next
    /// Int32 is read as a type.
    /// </summary>
    private void LoadVbaProject()
    {
        Document document = __ne22aa5195d3e052c35b9387e();
        ReadBinaryData();

        MemoryStream stream = new MemoryStream(GetMacroBytes(ColumnCollection.b("", 8)));
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadBytes(10);

        while (stream.Position < stream.Length)
        {
            int recordType = reader.ReadInt32();

            switch (recordType)
            {
                case -268369920:
                    reader.ReadInt32();
                    reader.ReadInt32();
                    break;
                case -267976704:
                    {
                        int blockSize = reader.ReadInt32();
                        reader.ReadBytes(8);
                        int signatureLength = reader.ReadInt32();
                        document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();

                        if (signatureLength > 0)
                            document.VbaSignature = ReadAvailableBytes(reader, signatureLength);

                        int dataSize = reader.ReadInt32();
                        // The 20 subtracted is the fixed part already read after blockSize: 8
                        // skipped bytes plus the signatureLength, events and dataSize Int32
                        // values. For example, blockSize 120 with a 30-byte signature leaves 70
                        // compressed bytes.
                        int compressedSize = blockSize - signatureLength - 20;

                        if (compressedSize > 0)
                        {
                            byte[] compressed = ReadAvailableBytes(reader, compressedSize);
                            // dataSize is handed to the helper as the decoded length. The result
                            // is opened as a zip, and its entries become document.VbaMacros.
                            byte[] data = CompressionHelper.ᜀ(compressed, dataSize, CompressionMethod.Stored);
                            MemoryStream dataStream = new MemoryStream(data);
                            ZipArchiveReader archive = new ZipArchiveReader(dataStream);
                            document.VbaMacros = archive.ᜃ();
                        }
                        break;
                    }
                case -267714560:
                    reader.ReadInt32();
                    reader.ReadInt32();
                    break;
                case -267583488:
                    {
                        int length = reader.ReadInt32();
                        byte[] projectData = ReadAvailableBytes(reader, length);
                        ReadVbaProjectData(projectData);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Clamps count to the bytes left in the stream, so a declared length that runs past the end
    /// yields a short array. For example, with length 100, position 90 and count 20, it reads 10
    /// bytes. At the end of the stream, remaining is 0 and an empty array is returned.
    /// </summary>
    private static byte[] ReadAvailableBytes(BinaryReader reader, int count)
    {
        Stream stream = reader.BaseStream;
        long remaining = Math.Max(stream.Length - stream.Position, 0L);

        if (count > remaining)
            count = (int)remaining;

        return reader.ReadBytes(count);
    }

    private void ReadVbaProjectData(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        stream.Position = 16L;
    }

    /// <summary>
    /// Moves hxp on with ᜤ() and takes the current element's name, then visits that element's
    /// children. It calls LoadStyleMacros for children with one specific name and gives other
    /// children no handling.
    /// </summary>
    private void ReadBinaryData()
    {
        hxp.ᜤ();
        string element = hxp.ᜩ();

        while (hxp.ᜃ(element))
        {
            if (hxp.ᜩ() == ColumnCollection.b("", 5))
                LoadStyleMacros();
        }
    }

    public override sprἥ GetPackageReader
    {
        get
        {
            return hxp;
        }
    }

    /// <summary>
    /// storageName must be a key that LoadOleObjectData stored in hxr, or the lookup throws
    /// KeyNotFoundException. The bytes are wrapped by sprὌ, whose ᜇ() result is given to a new
    /// sprᴚ, and sprᴚ's ᜃ() result becomes the object's native data. Package objects also receive
    /// the values of package.ᜀ() and package.ᜁ(). The same instance is returned after being
    /// updated.
    /// </summary>
    public override DocOleObject ApplyOleObjectData(string storageName, DocOleObject oleObject)
    {
        // OleStorageName keeps the name with one fixed substring removed, while the hxr lookup
        // below uses the unaltered name.
        oleObject.OleStorageName = storageName.Replace(ColumnCollection.b("", 7), string.Empty);

        MemoryStream stream = new MemoryStream(hxr[storageName]);
        sprὌ storage = new sprὌ(stream);
        sprᴚ package = new sprᴚ();
        package.ᜂ(storage.ᜇ());
        byte[] nativeData = package.ᜃ();

        if (oleObject.OleObjectType == OleObjectType.Package)
            oleObject.ᜀ(package.ᜀ(), package.ᜁ());

        stream.Position = 0L;
        oleObject.SetNativeData(nativeData);
        oleObject.ᜀ(nativeData, string.Empty);
        return oleObject;
    }

    /// <summary>
    /// Plain indexer lookup into hxq: a name never stored by LoadStyleMacros throws
    /// KeyNotFoundException rather than returning null.
    /// </summary>
    public override byte[] GetMacroBytes(string name)
    {
        return hxq[name];
    }

    /// <summary>
    /// Targets come back unchanged; this reader does no mapping.
    /// </summary>
    public override string ResolveTarget(string target)
    {
        return target;
    }

    /// <summary>
    /// Any name lacking one fixed prefix counts as external, and a null name fails in StartsWith.
    /// </summary>
    public override bool IsExternalPart(string name)
    {
        return !name.StartsWith(ColumnCollection.b("", 9));
    }

    /// <summary>
    /// Reads a name from hxp with an empty default; a null or empty name stops here with nothing
    /// stored. Otherwise the element's text is base64-decoded, and invalid base64 makes
    /// Convert.FromBase64String throw FormatException. The lower-cased extension selects a
    /// conversion: two extensions go through spr᪻.ᜁ, one goes through spr᪻.ᜃ, and any other keeps
    /// the decoded bytes. The result of ᜁ then replaces any earlier hxq entry under that name.
    /// </summary>
    public override void LoadStyleMacros()
    {
        string name = hxp.ᜀ(ColumnCollection.b("", 14), "");

        if (string.IsNullOrEmpty(name))
            return;

        string encoded = hxp.bzg();
        byte[] data = Convert.FromBase64String(encoded);
        string extension = Path.GetExtension(name).ToLower();

        if (extension == ColumnCollection.b("", 14) || extension == ColumnCollection.b("", 14))
            data = spr᪻.ᜁ(data);
        else if (extension == ColumnCollection.b("", 14))
            data = spr᪻.ᜃ(data);

        hxq[name] = ᜁ(data);
    }

    /// <summary>
    /// The flag is set before ShapeTextboxHelper.ᜀ runs, so the helper already sees the shape as a
    /// textbox.
    /// </summary>
    public override void MarkAsTextbox(ShapeBase shape)
    {
        shape.IsTextbox = true;
        ShapeTextboxHelper.ᜀ(this, shape);
    }

    /// <summary>
    /// Tests hxu for the concatenation of hxp.bzf() and hxp.ᜩ(). The result is true only if
    /// ReadStyleEntry recorded the same string earlier.
    /// </summary>
    internal override bool HasStyleEntry
    {
        get
        {
            return hxu.ContainsKey(string.Concat(hxp.bzf(), hxp.ᜩ()));
        }
    }

    /// <summary>
    /// This method and the two comment methods below throw InvalidOperationException whenever they
    /// are called.
    /// </summary>
    internal override Footnote CreateFootnote(FootnoteType footnoteType, int index)
    {
        throw new InvalidOperationException(ColumnCollection.b("", 6));
    }

    internal override void AddComment(Comment comment)
    {
        throw new InvalidOperationException(ColumnCollection.b("", 15));
    }

    internal override Comment GetComment(int index)
    {
        throw new InvalidOperationException(ColumnCollection.b("", 1));
    }

    internal override bool IsNoBreakMode
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// These maps are returned as the reader's own dictionaries, so callers that add to them change
    /// the reader's tables.
    /// </summary>
    internal Dictionary<ListStyle, string> GetListStyleNames
    {
        get
        {
            return hxs;
        }
    }

    internal Dictionary<ListLevel, string> GetListLevelNames
    {
        get
        {
            return hxt;
        }
    }

    internal bool IsStrictMode
    {
        get
        {
            return ᜆ;
        }
    }
}
