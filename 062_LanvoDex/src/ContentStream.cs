/*
 * Represents a PDF stream object: a dictionary whose body bytes live in a private MemoryStream.
 * Content is appended through WriteChar, WriteString and WriteBytes, or replaced through SetBytes.
 * On save, WriteTo raises the begin-save event, then CompressContent may Flate-compress the body
 * and add FlateDecode to Filter. EncryptContent then encrypts the result unless the stream was
 * flushed. The final byte count is stored as Length before the dictionary and body are written.
 * The compress flag carries state between these steps: it marks the body as raw data that may
 * still be compressed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal partial class ContentStream : PdfDictionary, IBoolLong, IDisposable
{
    private const string StreamPrefix = "stream";

    private const string StreamSuffix = "endstream";

    /// <summary>
    /// Body bytes owned by this instance; SetBuffer, LoadFrom and Dispose dispose the previous
    /// stream before dropping it.
    /// </summary>
    private MemoryStream buffer;

    /// <summary>
    /// Set by MarkFlushed; while true, EncryptContent returns the body unencrypted on save.
    /// </summary>
    private bool isFlushed;

    /// <summary>
    /// Set on the first Write call that has a non-null handler, so later calls never encrypt the
    /// body a second time.
    /// </summary>
    private bool isEncrypted;

    /// <summary>
    /// True while the body holds raw bytes that CompressContent or GetCompressedData may
    /// Flate-compress; constructors for loaded data and LoadFrom set it false, WriteObjectTree and
    /// Reset set it back to true.
    /// </summary>
    private bool compress;

    /// <summary>
    /// Returns the live stream rather than a copy, so writes made through it skip MarkChanged.
    /// </summary>
    internal MemoryStream GetBuffer()
    {
        return this.buffer;
    }

    internal void SetBuffer(MemoryStream stream)
    {
        if (this.buffer != null)
        {
            this.buffer.Dispose();
        }
        this.buffer = stream;
    }

    /// <summary>
    /// ToArray copies the whole contents regardless of the current Position.
    /// </summary>
    internal byte[] ToBytes()
    {
        return this.buffer.ToArray();
    }

    /// <summary>
    /// Truncates before writing, so Position ends at data.Length and later WriteBytes calls append
    /// after the new data.
    /// </summary>
    internal void SetBytes(byte[] data)
    {
        this.buffer.SetLength(0L);
        this.buffer.Write(data, 0, data.Length);
        this.MarkChanged();
    }

    internal bool IsEmpty()
    {
        return this.compress;
    }

    internal void SetEmpty(bool value)
    {
        this.compress = value;
        this.MarkChanged();
    }

    /// <summary>
    /// A new stream starts empty with compress set, so content written later is Flate-compressed on
    /// save when the document's level allows it.
    /// </summary>
    internal ContentStream()
    {
        this.buffer = new MemoryStream();
        this.compress = true;
    }

    /// <summary>
    /// The buffer is pre-sized to the data, and compress is cleared afterwards so loaded bytes,
    /// already encoded per their Filter entry, are not compressed again.
    /// </summary>
    internal ContentStream(PdfDictionary dictionary, byte[] data) : base(dictionary)
    {
        this.buffer = new MemoryStream(data.Length);
        this.SetBytes(data);
        this.compress = false;
    }

    /// <summary>
    /// Nulling the buffer makes repeated Dispose calls harmless; any later body access then fails
    /// with NullReferenceException.
    /// </summary>
    public void Dispose()
    {
        if (this.buffer != null)
        {
            this.buffer.Dispose();
            this.buffer = null;
        }
    }

    public static byte[] ReadAllBytes(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // With wholeStream false, ReadBytes copies from offset 0 up to the current Position, or
        // the whole stream when Position is 0.
        return ContentStream.ReadBytes(stream, false);
    }

    /// <summary>
    /// Example: Length 100, Position 40, wholeStream false reads 40 bytes from offset 0, then
    /// restores Position to 40; at Position 0 it reads all 100. The stream must be seekable, and
    /// the count is cast to int.
    /// </summary>
    public static byte[] ReadBytes(Stream stream, bool wholeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        long position = stream.Position;
        long num = (stream.Position != 0L) ? stream.Position : stream.Length;
        if (wholeStream)
        {
            num = stream.Length;
        }
        byte[] array = new byte[num];
        stream.Position = 0L;
        stream.Read(array, 0, (int)num);
        stream.Position = position;
        return array;
    }

    /// <summary>
    /// Reads the bytes as little-endian UTF-16 and re-encodes them big-endian, so a character
    /// stored as 41 00 becomes 00 41.
    /// </summary>
    public static byte[] ToBigEndianUnicode(Stream stream)
    {
        byte[] bytes = ContentStream.ReadAllBytes(stream);
        return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
    }

    /// <summary>
    /// Once capacity reaches 4194304 bytes and the next write would not fit, capacity grows by a
    /// fixed 51200 bytes instead of MemoryStream's doubling. The char itself is UTF-8 encoded by
    /// WriteString.
    /// </summary>
    internal void WriteChar(char value)
    {
        if (this.buffer.Capacity >= 4194304 && this.buffer.Capacity < this.buffer.Position + 1)
        {
            this.buffer.Capacity += 51200;
        }
        this.WriteString(value.ToString());
    }

    /// <summary>
    /// The capacity test here counts characters, not encoded bytes; WriteBytes repeats the test
    /// with the real UTF-8 byte count. Null or empty text throws.
    /// </summary>
    internal void WriteString(string text)
    {
        if (this.buffer.Capacity >= 4194304 && this.buffer.Capacity < this.buffer.Position + text.Length)
        {
            this.buffer.Capacity += 51200;
        }
        if (text == null)
        {
            throw new ArgumentNullException("str");
        }
        if (text.Length < 1)
        {
            throw new ArgumentException("str is empty.", "str");
        }
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        this.WriteBytes(bytes);
    }

    /// <summary>
    /// Example: capacity 4194304, Position 4194300 and 10 bytes to write grows capacity to 4245504
    /// before appending at the current Position.
    /// </summary>
    internal void WriteBytes(byte[] data)
    {
        if (this.buffer.Capacity >= 4194304 && this.buffer.Capacity < this.buffer.Position + data.Length)
        {
            this.buffer.Capacity += 51200;
        }
        if (data == null)
        {
            throw new ArgumentNullException("buffer");
        }
        if (data.Length <= 0)
        {
            throw new ArgumentException("buffer is empty.", "buffer");
        }
        this.buffer.Write(data, 0, data.Length);
        this.MarkChanged();
    }

    internal void MarkFlushed()
    {
        this.isFlushed = true;
    }

    /// <summary>
    /// Passes the body through EncodeFilter once for a single Filter entry, or once per array
    /// element in array order, replacing the body each time. Length is then dropped and compress
    /// set, so the next save recomputes both.
    /// </summary>
    internal void WriteObjectTree()
    {
        // When the entry is a spr᳸, its ᜅ() result is examined instead.
        PdfObject filter = this.ᜈ("Filter");
        if (filter is spr᳸)
        {
            filter = ((spr᳸)filter).ᜅ();
        }
        if (filter != null)
        {
            if (filter is sprិ)
            {
                sprិ name = filter as sprិ;
                this.SetBytes(this.EncodeFilter(this.ToBytes(), name.ᜅ()));
            }
            else if (filter is PdfArray)
            {
                foreach (PdfObject item in ((PdfArray)filter))
                {
                    string text = (item as sprិ).ᜅ();
                    if (text == null)
                    {
                        throw new PdfDocumentException("Can not detect the length of the stream.");
                    }
                    this.SetBytes(this.EncodeFilter(this.ToBytes(), text));
                }
            }
            else
            {
                // A Filter entry that is neither a sprិ nor a PdfArray stops the rewrite with an
                // exception; a missing entry skips straight to removing Length.
                throw new PdfDocumentException("Can not detect the length of the stream.");
            }
        }
        this.Remove("Length");
        this.compress = true;
    }

    /// <summary>
    /// Empties the body and drops Length so the next WriteTo recomputes it from the new contents.
    /// </summary>
    internal void Reset()
    {
        this.GetBuffer().SetLength(0L);
        this.GetBuffer().Position = 0L;
        this.Remove("Length");
        this.compress = true;
        this.MarkChanged();
    }

    /// <summary>
    /// Replaces the buffer with GetCompressedData's output. Clearing compress afterwards keeps
    /// WriteTo from compressing these bytes a second time.
    /// </summary>
    internal void LoadFrom(IPdfWriter writer)
    {
        byte[] array = this.GetCompressedData(writer);
        if (this.buffer != null)
        {
            this.buffer.Dispose();
        }
        this.buffer = new MemoryStream();
        this.buffer.Position = 0L;
        this.buffer.Write(array, 0, array.Length);
        this.compress = false;
    }

    /// <summary>
    /// Compression runs before encryption, and Length is set only after both, so it matches the
    /// byte count actually written.
    /// </summary>
    public override void WriteTo(sprỘ writer)
    {
        ResourceEventArgs beginArgs = new ResourceEventArgs(writer);
        this.OnBeginSave(beginArgs);
        byte[] array = this.CompressContent(writer);
        array = this.EncryptContent(array, writer);

        base.ᜀ("Length", new PdfNumber(array.Length));
        base.WriteTo(writer, false);

        writer.WriteName(PdfNamedAction.DecryptString("", 15));
        writer.WriteName(PdfNamedAction.DecryptString("", 15));

        // An empty body writes only the surrounding markers.
        if (array.Length > 0)
        {
            writer.WriteBytes(array);
            writer.WriteName(PdfNamedAction.DecryptString("", 15));
        }
        writer.WriteName(PdfNamedAction.DecryptString("", 15));
        writer.WriteName(PdfNamedAction.DecryptString("", 15));
        ResourceEventArgs endArgs = new ResourceEventArgs(writer);
        this.OnEndSave(endArgs);
        if (this.compress)
        {
            this.Remove(PdfNamedAction.DecryptString("", 15));
        }
    }

    public bool CheckSupported()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    bool IBoolLong.GetStatus()
    {
        return this.CheckSupported();
    }

    /// <summary>
    /// Reports whether Write has already processed this stream; IBoolLong.IsModified returns the
    /// same flag.
    /// </summary>
    public bool EncodedFlag()
    {
        return this.isEncrypted;
    }

    bool IBoolLong.IsModified()
    {
        return this.EncodedFlag();
    }

    /// <summary>
    /// Does nothing for a null handler or once isEncrypted is set. The flag is set before the Type
    /// check, so a stream skipped by that check also counts as processed.
    /// </summary>
    public void Write(EncryptionHandler handler, long objectNumber)
    {
        if (handler == null)
        {
            return;
        }
        if (!this.isEncrypted)
        {
            this.isEncrypted = true;
            bool flag = true;
            // When the handler's IsMd5Enabled is false and the Type entry matches one specific
            // name, the body is left as it is.
            if (!handler.IsMd5Enabled && this.ᜆ("Type"))
            {
                sprិ type = this.ᜈ("Type") as sprិ;
                if (sprិ.ᜀ(type, (sprិ)null) && type.ᜅ() == PdfNamedAction.DecryptString("", 11))
                {
                    flag = false;
                }
            }
            if (flag)
            {
                // The third argument is false here, whereas EncryptContent passes true.
                byte[] details = handler.ComputeObjectKey(objectNumber, this.ToBytes(), false);
                this.SetBytes(details);
            }
        }
    }

    /// <summary>
    /// Rejects null input and returns an empty array unchanged. Otherwise the body is run through
    /// the codec's Decompress and then through ApplyPredictor.
    /// </summary>
    internal byte[] EncodeFilter(byte[] data, string filter)
    {
        if (data == null)
        {
            throw new ArgumentNullException("buffer");
        }
        if (filter == null)
        {
            throw new ArgumentNullException("filter");
        }
        if (data.Length == 0)
        {
            return data;
        }
        sprἦ decoder = this.GetDecoder(filter);
        return this.ApplyPredictor(decoder.Decompress(data), filter);
    }

    /// <summary>
    /// Builds the shared LookupTables.StringCodeTable27 on the first call and reuses it afterwards.
    /// Codes 0–7 map in pairs to four codec types. Codes 8 and 9, and names missing from the table,
    /// fall through to the exception, which includes the name.
    /// </summary>
    private sprἦ GetDecoder(string name)
    {
        if (name != null)
        {
            int num;
            if (LookupTables.StringCodeTable27 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add(PdfNamedAction.DecryptString("", 10), 0);
                dictionary.Add("DCTDecode", 1);
                dictionary.Add(PdfNamedAction.DecryptString("", 10), 2);
                dictionary.Add("CCITTFaxDecode", 3);
                dictionary.Add("Crypt", 4);
                dictionary.Add(PdfNamedAction.DecryptString("", 10), 5);
                dictionary.Add(PdfNamedAction.DecryptString("", 10), 6);
                dictionary.Add("Fl", 7);
                dictionary.Add("LZW", 8);
                dictionary.Add("RunLengthDecode", 9);
                LookupTables.StringCodeTable27 = dictionary;
            }
            // Example: "DCTDecode" maps to code 1, so a PdfStreamCompressor is returned.
            if (LookupTables.StringCodeTable27.TryGetValue(name, out num))
            {
                switch (num)
                {
                    case 0:
                    case 1:
                        return new PdfStreamCompressor();
                    case 2:
                    case 3:
                        return new Ascii85Decoder();
                    case 4:
                    case 5:
                        return new Ascii85Encoder();
                    case 6:
                    case 7:
                        return new LzwCodec();
                }
            }
            throw new PdfDocumentException(PdfNamedAction.DecryptString("", 10) + name + "'");
        }
        throw new ArgumentNullException("name");
    }

    /// <summary>
    /// Applies only to one filter name and only when a parameters entry exists. The entry must be a
    /// dictionary, or an array whose first element supplies the dictionary. Predictor 1, also the
    /// default, returns the data unchanged.
    /// </summary>
    private byte[] ApplyPredictor(byte[] data, string filter)
    {
        if (!(filter == PdfNamedAction.DecryptString("", 14)))
        {
            return data;
        }
        PdfObject parameters = this.ᜈ(PdfNamedAction.DecryptString("", 14));
        if (parameters == null)
        {
            return data;
        }
        PdfDictionary dictionary = parameters as PdfDictionary;
        PdfArray array = parameters as PdfArray;
        if (dictionary == null && array == null)
        {
            throw new PdfDocumentException(PdfNamedAction.DecryptString("", 14));
        }
        int predictor = 1;
        if (dictionary != null && dictionary.ᜆ(PdfNamedAction.DecryptString("", 14)))
        {
            predictor = (dictionary.ᜈ(PdfNamedAction.DecryptString("", 14)) as PdfNumber).GetStatus();
        }
        else if (array != null && !(array.ᜂ(0) is PrimitiveState))
        {
            dictionary = array.ᜂ(0) as PdfDictionary;
            predictor = dictionary.GetInt(PdfNamedAction.DecryptString("", 14));
        }
        if (predictor == 1)
        {
            return data;
        }
        if (predictor == 2)
        {
            throw new PdfDocumentException(PdfNamedAction.DecryptString("", 14));
        }
        // Only predictors 3 to 15 reach the PNG step; larger values throw with the value in the
        // message.
        if (predictor >= 16 || predictor <= 2)
        {
            throw new PdfDocumentException(PdfNamedAction.DecryptString("", 14) + predictor.ToString());
        }
        // Defaults apply when the matching entries are absent. For example, predictor 12 with only
        // a columns entry of 5 calls FilterImage(data, 1, 5, 8).
        int colors = 1;
        int columns = 1;
        int bitsPerComponent = 8;
        PdfObject value = dictionary.ᜈ(PdfNamedAction.DecryptString("", 14));
        if (value != null)
        {
            colors = (value as PdfNumber).GetStatus();
        }
        value = dictionary.ᜈ(PdfNamedAction.DecryptString("", 14));
        if (value != null)
        {
            columns = (value as PdfNumber).GetStatus();
        }
        value = dictionary.ᜈ(PdfNamedAction.DecryptString("", 14));
        if (value != null)
        {
            bitsPerComponent = (value as PdfNumber).GetStatus();
        }
        return PngPredictor.FilterImage(data, colors, columns, bitsPerComponent);
    }

    /// <summary>
    /// Matches three literal filter names.
    /// </summary>
    private bool IsFlateFilter(string name)
    {
        return name == "Fl" || name == "FlateDecode" || name == "Crypt";
    }

    /// <summary>
    /// When the Filter entry, or any element of a Filter array (checking stops at the first match),
    /// is one of IsFlateFilter's names, the body is rewritten through WriteObjectTree and another
    /// entry is removed. CompressContent calls this only for PDF/A-1b and PDF/X-1a:2001 documents.
    /// </summary>
    private void DecompressIfNeeded()
    {
        PdfObject filter = this.ᜈ("Filter");
        if (filter is spr᳸)
        {
            filter = ((spr᳸)filter).ᜅ();
        }
        bool flag = false;
        if (filter is sprិ)
        {
            flag = this.IsFlateFilter(((sprិ)filter).ᜅ());
        }
        else if (filter is PdfArray)
        {
            foreach (PdfObject item in ((PdfArray)filter))
            {
                string text = (item as sprិ).ᜅ();
                if (text == null)
                {
                    throw new PdfDocumentException(PdfNamedAction.DecryptString("", 6));
                }
                flag = this.IsFlateFilter(text);
                if (flag)
                {
                    break;
                }
            }
        }
        if (flag)
        {
            this.WriteObjectTree();
            this.Remove(PdfNamedAction.DecryptString("", 6));
        }
    }

    /// <summary>
    /// The level comes from writer.Document and stays None when there is no document. The first
    /// branch compresses only when the level is not None, compress is set and the body is
    /// non-empty.
    /// </summary>
    private byte[] CompressContent(sprỘ writer)
    {
        LanvoDex.PdfCompressionLevel compressionLevel = LanvoDex.PdfCompressionLevel.None;
        if (writer.Document != null)
        {
            compressionLevel = writer.Document.CompressionLevel;
            if (writer.Document is LanvoDex.PdfNewDocument)
            {
                LanvoDex.PdfNewDocument document = (LanvoDex.PdfNewDocument)writer.Document;
                if (document.Conformance == LanvoDex.PdfConformanceLevel.Pdf_A1B || document.Conformance == LanvoDex.PdfConformanceLevel.Pdf_X1A2001)
                {
                    this.DecompressIfNeeded();
                }
            }
        }
        bool flag = compressionLevel != LanvoDex.PdfCompressionLevel.None;
        byte[] array = this.ToBytes();
        if (flag && this.compress && this.ToBytes().Length > 0)
        {
            array = new PdfStreamCompressor(compressionLevel).Compress(array);
            this.AddFilter("FlateDecode");
            return array;
        }
        if (!flag && writer.Document is LanvoDex.PdfNewDocument)
        {
            LanvoDex.PdfNewDocument newDocument = (LanvoDex.PdfNewDocument)writer.Document;
            if (newDocument.Conformance != LanvoDex.PdfConformanceLevel.Pdf_A1B
                && newDocument.Conformance != LanvoDex.PdfConformanceLevel.Pdf_X1A2001
                && !this.ᜆ(PdfNamedAction.DecryptString("", 1))
                && this.ᜆ(PdfNamedAction.DecryptString("", 1)))
            {
                sprិ name = this.ᜈ(PdfNamedAction.DecryptString("", 1)) as sprិ;
                if (sprិ.ᜀ(name, (sprិ)null) && name.ᜅ() == PdfNamedAction.DecryptString("", 1))
                {
                    array = new PdfStreamCompressor(LanvoDex.PdfCompressionLevel.Normal).Compress(array);
                    this.AddFilter("FlateDecode");
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Always uses the Normal level when compress is set, independent of any document settings.
    /// </summary>
    private byte[] GetCompressedData(IPdfWriter writer)
    {
        byte[] array = this.ToBytes();
        if (this.compress)
        {
            array = new PdfStreamCompressor(LanvoDex.PdfCompressionLevel.Normal).Compress(array);
            this.AddFilter("FlateDecode");
        }
        return array;
    }

    /// <summary>
    /// Inserts the new name at index 0 because PDF lists filters in decoding order, so the encoding
    /// applied last must be decoded first. Example: an existing single filter X becomes the array
    /// [FlateDecode, X].
    /// </summary>
    private void AddFilter(string filterName)
    {
        PdfObject filter = this.ᜈ("Filter");
        if (filter is spr᳸)
        {
            filter = ((spr᳸)filter).ᜅ();
        }
        PdfArray array = filter as PdfArray;
        sprិ name = filter as sprិ;
        // When the sprិ.ᜀ test on the existing entry passes, that entry is moved into a new
        // PdfArray stored as Filter, and the new name is inserted before it.
        if (sprិ.ᜀ(name, (sprិ)null))
        {
            array = new PdfArray();
            array.Insert(0, name);
            base.ᜀ("Filter", array);
        }
        name = new sprិ(filterName);
        if (array != null)
        {
            array.Insert(0, name);
        }
        else
        {
            // With no existing array, the new name becomes the sole Filter entry.
            base.ᜀ("Filter", name);
        }
    }

    /// <summary>
    /// Encrypts the already-compressed bytes with the object number of the document's
    /// CurrentSavingObj, but only when the encryptor is enabled and the stream was not flushed.
    /// </summary>
    private byte[] EncryptContent(byte[] data, sprỘ writer)
    {
        LanvoDex.PdfDocumentBase document = writer.Document;
        EncryptionHandler encryptor = document.Security.Encryptor;
        if (encryptor.EncryptionEnabled && !this.isFlushed)
        {
            data = encryptor.ComputeObjectKey(document.CurrentSavingObj.ObjectNumber, data, true);
        }
        return data;
    }
}
