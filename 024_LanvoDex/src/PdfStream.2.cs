using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using LanvoDex;
using LanvoDex.Security;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Actions;

/// <summary>
/// Represents a stream.
/// </summary>
internal class PdfStream : PdfDictionary, IToggleSink, IDisposable, PdfObject2
{
    /// <summary>
    /// Marker for the beginning of a stream.
    /// </summary>
    private const string StreamHeader = "stream";

    /// <summary>
    /// Marker for the end of a stream.
    /// </summary>
    private const string StreamEnd = "endstream";

    /// <summary>
    /// Stores stream data.
    /// </summary>
    private MemoryStream dataStream = null;

    /// <summary>
    /// Indicates whether encryption of the stream data is disabled.
    /// </summary>
    private bool encryptionDisabled = false;

    /// <summary>
    /// Indicates whether the stream data has been decrypted.
    /// </summary>
    private bool isDecrypted = false;

    /// <summary>
    /// Indicates whether the stream data is stored without filters.
    /// </summary>
    private bool isEmpty = true;

    /// <summary>
    /// Image format.
    /// </summary>
    private PdfImageFormat imageFormat;

    #region Accessors

    #region DataStream

    /// <summary>
    /// Gets the stream data.
    /// </summary>
    internal MemoryStream GetDataStream()
    {
        return this.dataStream;
    }

    /// <summary>
    /// Sets the stream data.
    /// </summary>
    internal void SetDataStream(MemoryStream value)
    {
        if (dataStream != null)
        {
            dataStream.Dispose();
        }

        dataStream = value;
    }

    #endregion

    #region DataStreamBytes

    /// <summary>
    /// Gets the stream data as bytes.
    /// </summary>
    internal Byte[] GetBytes()
    {
        return this.dataStream.ToArray();
    }

    /// <summary>
    /// Replaces the stream data with the specified bytes.
    /// </summary>
    internal void SetBytes(Byte[] value)
    {
        this.dataStream.SetLength(0);
        this.dataStream.Write(value, 0, value.Length);
        this.MarkModified();
    }

    #endregion

    #region IsEmpty

    /// <summary>
    /// Gets a value indicating whether the stream data is stored without filters.
    /// </summary>
    internal bool GetIsEmpty()
    {
        return this.isEmpty;
    }

    /// <summary>
    /// Sets a value indicating whether the stream data is stored without filters.
    /// </summary>
    internal void SetIsEmpty(bool value)
    {
        isEmpty = value;
        this.MarkModified();
    }

    #endregion

    #region ImageFormat

    /// <summary>
    /// Gets the image format.
    /// </summary>
    internal PdfImageFormat GetImageFormat()
    {
        return this.imageFormat;
    }

    /// <summary>
    /// Sets the image format.
    /// </summary>
    internal void SetImageFormat(PdfImageFormat value)
    {
        this.imageFormat = value;
    }

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfStream"/> class.
    /// Creates a new PDF stream.
    /// </summary>
    internal PdfStream()
        : base()
    {
        this.dataStream = new MemoryStream();
        this.isEmpty = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfStream"/> class with a specified stream.
    /// </summary>
    /// <param name="stream">Stream object.</param>
    internal PdfStream(MemoryStream stream)
        : base()
    {
        this.dataStream = stream;
        this.isEmpty = true;
    }

    /// <summary>
    /// Creates the stream from the primitive.
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="buffer">The buffer.</param>
    internal PdfStream(PdfDictionary dictionary, byte[] buffer)
        : base(dictionary)
    {
        this.dataStream = new MemoryStream(buffer.Length);
        this.SetBytes(buffer);
        this.isEmpty = false;
    }

    #endregion

    #region IDisposable Members
    public void Dispose()
    {
        if (this.dataStream != null)
        {
            this.dataStream.Dispose();
            this.dataStream = null;
        }
    }

    #endregion

    #region Additional methods

    /// <summary>
    /// Converts a specified stream to a byte array.
    /// </summary>
    /// <param name="stream">The stream to be converted.</param>
    /// <returns>The byte aray representing the stream.</returns>
    public static byte[] ReadAllBytes(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        return ReadStreamContent(stream, false);
    }
    /// <summary>
    /// Converts a specified stream to a byte array.
    /// </summary>
    /// <param name="stream">The stream to be converted.</param>
    /// <param name="resetPosition">Indicates whether the whole stream is read
    /// instead of the bytes before the current position.</param>
    /// <returns>The byte aray representing the stream.</returns>
    public static byte[] ReadStreamContent(Stream stream, bool resetPosition)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));

        long currentPos = stream.Position;
        long totalBytes = 0L;

        if (stream.Position != 0)
            totalBytes = stream.Position;
        else
            totalBytes = stream.Length;

        if (resetPosition)
            totalBytes = stream.Length;

        byte[] bytes = new byte[totalBytes];

        stream.Position = 0;
        stream.Read(bytes, 0, (int)totalBytes);

        stream.Position = currentPos;

        return bytes;
    }

    /// <summary>
    /// Changes a stream encoding from Unicode to BigEndianUnicode.
    /// </summary>
    /// <param name="stream">The stream to be converted.</param>
    /// <returns>The byte aray representing the converted stream.</returns>
    public static byte[] ToBigEndianUnicode(Stream stream)
    {
        byte[] bytes = ReadAllBytes(stream);
        return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
    }

    /// <summary>
    /// Updates stream by adding a specified character.
    /// </summary>
    /// <param name="ch">The character to be added.</param>
    internal void AppendChar(char ch)
    {
        if (this.dataStream.Capacity >= 4194304)
        {
            if (this.dataStream.Capacity < (this.dataStream.Position + 1))
            {
                this.dataStream.Capacity += 50 * 1024;
            }
        }
        this.AppendText(ch.ToString());
    }

    /// <summary>
    /// Updates stream by adding a specified string.
    /// </summary>
    /// <param name="str">The string to be added.</param>
    internal void AppendText(string str)
    {
        if (this.dataStream.Capacity >= 4194304)
        {
            if (this.dataStream.Capacity < (this.dataStream.Position + str.Length))
            {
                this.dataStream.Capacity += 50 * 1024;
            }
        }
        if (str != null)
        {
            if (str.Length > 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                this.AppendBytes(bytes);
                bytes = null;
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            }
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// Updates stream by adding a specified sequence of bytes.
    /// </summary>
    /// <param name="bytes">The bytes to be added.</param>
    internal void AppendBytes(byte[] bytes)
    {
        if (this.dataStream.Capacity >= 4194304)
        {
            if (this.dataStream.Capacity < (this.dataStream.Position + bytes.Length))
            {
                this.dataStream.Capacity += 50 * 1024;
            }
        }
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        if (bytes.Length > 0)
        {
            this.dataStream.Write(bytes, 0, bytes.Length);
            this.MarkModified();
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
    }

    /// <summary>
    /// Disables encryption of the stream data.
    /// </summary>
    internal void DisableEncryption()
    {
        this.encryptionDisabled = true;
    }

    /// <summary>
    /// Decodes the stream data with all of its filters and removes the filter entry.
    /// </summary>
    internal void WriteObjectTree()
    {
        PdfObject2 filter = this.GetItem(PdfNamedAction.b("", 19));
        if (filter is PdfReference)
        {
            filter = (filter as PdfReference).GetObject();
        }

        if (filter != null)
        {
            if (filter is PdfName2)
            {
                PdfName2 filterName = filter as PdfName2;
                this.SetBytes(this.ApplyFilter(this.GetBytes(), filterName.GetValue()));
            }
            else if (filter is PdfArray)
            {
                PdfArray filterArray = filter as PdfArray;
                foreach (PdfObject2 item in filterArray)
                {
                    string key = (item as PdfName2).GetValue();
                    if (key == null)
                    {
                        throw new PdfDocumentException(PdfNamedAction.b("", 19));
                    }
                    this.SetBytes(this.ApplyFilter(this.GetBytes(), key));
                }
            }
            else
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 19));
            }
        }

        this.RemoveKey(PdfNamedAction.b("", 19));
        this.isEmpty = true;
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    internal void ResetStream()
    {
        this.GetDataStream().SetLength(0);
        this.GetDataStream().Position = 0;
        this.RemoveKey(PdfNamedAction.b("", 4));
        this.isEmpty = true;
        this.MarkModified();
    }

    /// <summary>
    /// Replaces the stream data with its encoded bytes.
    /// </summary>
    /// <param name="writer">The writer.</param>
    internal void LoadFromWriter(IPdfWriter writer)
    {
        byte[] data = this.GetEncodedBytes(writer);
        if (this.dataStream != null)
        {
            this.dataStream.Dispose();
        }
        this.dataStream = new MemoryStream();
        this.dataStream.Position = 0;
        this.dataStream.Write(data, 0, data.Length);
        this.isEmpty = false;
    }

    #endregion

    #region IPdfWrapper Members

    /// <summary>
    /// Saves the object data to the specified stream.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public override void WriteContent(IPdfWriter writer)
    {
        ItemEventArgs args = new ItemEventArgs(writer);
        this.OnSaved(args);
        byte[] data = this.CompressContent(writer);
        data = this.EncryptContent(data, writer);
        this.SetProperty(PdfNamedAction.b("", 14), new PdfNumber(data.Length));
        // Write the stream dictionary using the base clase Save method.
        this.SaveObject(writer, false);
        // Write the stream data.
        writer.Write(PdfNamedAction.b("", 14));
        writer.Write(PdfNamedAction.b("", 14));
        if (data.Length > 0)
        {
            writer.Write(data);
            writer.Write(PdfNamedAction.b("", 14));
        }
        writer.Write(PdfNamedAction.b("", 14));
        writer.Write(PdfNamedAction.b("", 14));
        ItemEventArgs savingArgs = new ItemEventArgs(writer);
        this.OnSaving(savingArgs);
        if (this.isEmpty)
        {
            this.RemoveKey(PdfNamedAction.b("", 14));
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Not supported for streams.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            throw new Exception(PdfNamedAction.b("", 9));
        }
    }

    /// <summary>
    /// Gets a value indicating whether the stream data has been decrypted.
    /// </summary>
    public bool IsDecrypted
    {
        get
        {
            return this.isDecrypted;
        }
    }

    #endregion

    #region Decryption

    /// <summary>
    /// Decrypts the stream data once with the specified security handler.
    /// </summary>
    /// <param name="security">The security handler.</param>
    /// <param name="objectNumber">The object number.</param>
    public void Enable(PdfSecurityHandler security, long objectNumber)
    {
        if (security == null || this.isDecrypted)
        {
            return;
        }

        this.isDecrypted = true;
        bool decrypt = true;
        if (!security.GetIsActive() && this.HasKey(PdfNamedAction.b("", 18)))
        {
            PdfName2 name = this.GetItem(PdfNamedAction.b("", 18)) as PdfName2;
            if (name != null && name.GetValue() == PdfNamedAction.b("", 18))
            {
                decrypt = false;
            }
        }

        if (decrypt)
        {
            this.SetBytes(security.ComputeObjectKey(objectNumber, this.GetBytes(), false));
        }
    }

    #endregion

    #region Filters

    /// <summary>
    /// Decodes data with the specified filter.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="filterName">The filter name.</param>
    /// <returns>The decoded data.</returns>
    internal byte[] ApplyFilter(byte[] data, string filterName)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (data.Length == 0)
        {
            return data;
        }

        PdfFilter filter = this.GetFilter(filterName);
        return this.ApplyDecodeParameters(filter.Decode(data), filterName);
    }

    /// <summary>
    /// Creates the filter for the specified name.
    /// </summary>
    private PdfFilter GetFilter(string filterName)
    {
        if (filterName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        if (LookupTables.StringIndexTableAuhu == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(10);
            table.Add(PdfNamedAction.b("", 17), 0);
            table.Add(PdfNamedAction.b("", 17), 1);
            table.Add(PdfNamedAction.b("", 17), 2);
            table.Add(PdfNamedAction.b("", 17), 3);
            table.Add(PdfNamedAction.b("", 17), 4);
            table.Add(PdfNamedAction.b("", 17), 5);
            table.Add(PdfNamedAction.b("", 17), 6);
            table.Add(PdfNamedAction.b("", 17), 7);
            table.Add(PdfNamedAction.b("", 17), 8);
            table.Add(PdfNamedAction.b("", 17), 9);
            LookupTables.StringIndexTableAuhu = table;
        }

        int index;
        if (LookupTables.StringIndexTableAuhu.TryGetValue(filterName, out index))
        {
            switch (index)
            {
                case 0:
                case 1:
                    return new FlateFilter();
                case 2:
                case 3:
                    return new AsciiHexFilter();
                case 4:
                case 5:
                    return new FlateDecoder();
                case 6:
                case 7:
                    return new Ascii85Filter();
            }
        }

        throw new PdfDocumentException(string.Concat(PdfNamedAction.b("", 17), filterName, PdfNamedAction.b("", 17)));
    }

    /// <summary>
    /// Applies the predictor from the decode parameters to decoded data.
    /// </summary>
    private byte[] ApplyDecodeParameters(byte[] data, string filterName)
    {
        if (!(filterName == PdfNamedAction.b("", 18)))
        {
            return data;
        }

        PdfObject2 parameters = this.GetItem(PdfNamedAction.b("", 18));
        if (parameters == null)
        {
            return data;
        }

        PdfDictionary decodeParamsDictionary = parameters as PdfDictionary;
        PdfArray decodeParamsArray = parameters as PdfArray;
        if (decodeParamsDictionary == null && decodeParamsArray == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18));
        }

        int predictor = 1;
        if (decodeParamsDictionary != null)
        {
            if (decodeParamsDictionary.HasKey(PdfNamedAction.b("", 18)))
            {
                predictor = (decodeParamsDictionary.GetItem(PdfNamedAction.b("", 18)) as PdfNumber).GetIntValue();
            }
        }
        else if (!(decodeParamsArray.GetItem(0) is ObjectState))
        {
            decodeParamsDictionary = decodeParamsArray.GetItem(0) as PdfDictionary;
            predictor = decodeParamsDictionary.GetInteger(PdfNamedAction.b("", 18));
        }

        if (predictor == 1)
        {
            return data;
        }
        if (predictor == 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18));
        }
        if (predictor >= 16 || predictor <= 2)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 18) + predictor.ToString());
        }

        int colors = 1;
        int columns = 1;
        int bitsPerComponent = 8;

        PdfObject2 primitive = decodeParamsDictionary.GetItem(PdfNamedAction.b("", 18));
        if (primitive != null)
            colors = (primitive as PdfNumber).GetIntValue();

        primitive = decodeParamsDictionary.GetItem(PdfNamedAction.b("", 18));
        if (primitive != null)
            columns = (primitive as PdfNumber).GetIntValue();

        primitive = decodeParamsDictionary.GetItem(PdfNamedAction.b("", 18));
        if (primitive != null)
            bitsPerComponent = (primitive as PdfNumber).GetIntValue();

        return PngPredictor.UnfilterImage(data, colors, columns, bitsPerComponent);
    }

    /// <summary>
    /// Checks whether the specified filter is one that gets decoded.
    /// </summary>
    private bool IsDecodableFilter(string filterName)
    {
        bool result = false;
        if (filterName == PdfNamedAction.b("", 8))
        {
            result = true;
        }
        else if (filterName == PdfNamedAction.b("", 8))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Decodes the stream data if one of its filters is decodable.
    /// </summary>
    private void DecodeForConformance()
    {
        PdfObject2 filter = this.GetItem(PdfNamedAction.b("", 0));
        if (filter is PdfReference)
        {
            filter = (filter as PdfReference).GetObject();
        }

        bool decode = false;
        if (filter is PdfName2)
        {
            PdfName2 filterName = filter as PdfName2;
            decode = this.IsDecodableFilter(filterName.GetValue());
        }
        else if (filter is PdfArray)
        {
            PdfArray filterArray = filter as PdfArray;
            foreach (PdfObject2 item in filterArray)
            {
                string key = (item as PdfName2).GetValue();
                if (key == null)
                {
                    throw new PdfDocumentException(PdfNamedAction.b("", 0));
                }
                decode = this.IsDecodableFilter(key);
                if (decode)
                {
                    break;
                }
            }
        }

        if (decode)
        {
            this.WriteObjectTree();
            this.RemoveKey(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Gets the stream data, compressed according to the document settings.
    /// </summary>
    private byte[] CompressContent(IPdfWriter writer)
    {
        PdfCompressionLevel compressionLevel = PdfCompressionLevel.None;
        if (writer.GetDocument() != null)
        {
            compressionLevel = writer.GetDocument().CompressionLevel;
            PdfNewDocument document = writer.GetDocument() as PdfNewDocument;
            if (document != null
                && (document.Conformance == PdfConformanceLevel.Pdf_A1B
                    || document.Conformance == PdfConformanceLevel.Pdf_X1A2001))
            {
                this.DecodeForConformance();
            }
        }

        bool compress = !(compressionLevel == PdfCompressionLevel.None);
        byte[] data = this.GetBytes();

        if (compress && this.isEmpty && this.GetBytes().Length > 0)
        {
            FlateFilter flateFilter = new FlateFilter(compressionLevel);
            data = flateFilter.Encode(data);
            this.AddFilter(PdfNamedAction.b("", 9));
            return data;
        }

        if (compress)
        {
            return data;
        }

        PdfNewDocument newDocument = writer.GetDocument() as PdfNewDocument;
        if (newDocument == null
            || newDocument.Conformance == PdfConformanceLevel.Pdf_A1B
            || newDocument.Conformance == PdfConformanceLevel.Pdf_X1A2001)
        {
            return data;
        }

        if (this.HasKey(PdfNamedAction.b("", 9)) || !this.HasKey(PdfNamedAction.b("", 9)))
        {
            return data;
        }

        PdfName2 name = this.GetItem(PdfNamedAction.b("", 9)) as PdfName2;
        if (name != null && name.GetValue() == PdfNamedAction.b("", 9))
        {
            FlateFilter normalFilter = new FlateFilter(PdfCompressionLevel.Normal);
            data = normalFilter.Encode(data);
            this.AddFilter(PdfNamedAction.b("", 9));
        }

        return data;
    }

    /// <summary>
    /// Gets the stream data, compressed if it is stored without filters.
    /// </summary>
    private byte[] GetEncodedBytes(IPdfWriter writer)
    {
        byte[] data = this.GetBytes();
        if (this.isEmpty)
        {
            FlateFilter flateFilter = new FlateFilter(PdfCompressionLevel.Normal);
            data = flateFilter.Encode(data);
            this.AddFilter(PdfNamedAction.b("", 2));
        }
        return data;
    }

    /// <summary>
    /// Adds the specified filter in front of the existing filters.
    /// </summary>
    private void AddFilter(string filterName)
    {
        PdfObject2 filter = this.GetItem(PdfNamedAction.b("", 3));
        if (filter is PdfReference)
        {
            filter = (filter as PdfReference).GetObject();
        }

        PdfArray filterArray = filter as PdfArray;
        PdfName2 name = filter as PdfName2;
        if (name != null)
        {
            filterArray = new PdfArray();
            filterArray.Insert(0, name);
            this.SetProperty(PdfNamedAction.b("", 3), filterArray);
        }

        name = new PdfName2(filterName);
        if (filterArray != null)
        {
            filterArray.Insert(0, name);
        }
        else
        {
            this.SetProperty(PdfNamedAction.b("", 3), name);
        }
    }

    #endregion

    #region Encryption

    /// <summary>
    /// Encrypts the data if the document security is enabled.
    /// </summary>
    private byte[] EncryptContent(byte[] data, IPdfWriter writer)
    {
        PdfDocumentBase document = writer.GetDocument();
        PdfSecurity security = document.Security;
        if (security.Enabled && !this.encryptionDisabled)
        {
            data = security.EncryptData(document.CurrentSavingObj.ObjectNumber, data, true);
        }
        return data;
    }

    #endregion
}
