internal sealed partial class StreamPdfImage : LanvoDex.Graphics.PdfImage
{
    #region Private Types
    
    internal partial class ImageBlock : System.Collections.Generic.List<System.Nullable<int>>
    {
        #region Public Methods
        
        /// <summary>
        /// Each positional accessor returns the value at that index, or an empty nullable when the
        /// list is shorter; ReadBlock always adds four values, so all four are set for parsed
        /// blocks.
        /// </summary>
        public System.Nullable<int> FirstValue()
        {
            if (Count > 0)
            {
                return this[0];
            }
            return new System.Nullable<int>();
        }
        
        public System.Nullable<int> SecondValue()
        {
            if (Count > 1)
            {
                return this[1];
            }
            return new System.Nullable<int>();
        }
        
        public System.Nullable<int> ThirdValue()
        {
            if (Count > 2)
            {
                return this[2];
            }
            return new System.Nullable<int>();
        }
        
        public System.Nullable<int> FourthValue()
        {
            if (Count > 3)
            {
                return this[3];
            }
            return new System.Nullable<int>();
        }
        
        /// <summary>
        /// Stays null unless ReadBlock found bytes left in the box after its fixed fields.
        /// </summary>
        public byte[] GetPixelData()
        {
            return pixelData;
        }
        
        #endregion
        #region Internal Methods
        
        internal void SetPixelData(byte[] data)
        {
            pixelData = data;
        }
        
        #endregion
    }
    
    #endregion
    #region Properties
    
    /// <summary>
    /// No thumbnail is produced for this image type.
    /// </summary>
    internal override System.Drawing.Image Thumbnail
    {
        get
        {
            return null;
        }
    }
    
    public override int ImageHeight
    {
        get
        {
            return (int)height;
        }
    }
    
    public override int ImageWidth
    {
        get
        {
            return (int)width;
        }
    }
    
    /// <summary>
    /// Both resolutions are fixed PdfUnitConvertor values and are never read from the image data.
    /// </summary>
    public override float HorizontalDpi { get { return LanvoDex.Graphics.PdfUnitConvertor.clz; } }
    
    public override float VerticalDpi { get { return LanvoDex.Graphics.PdfUnitConvertor.cma; } }
    #endregion
    #region Constructors
    
    /// <summary>
    /// The whole file is read into memory and parsed through the MemoryStream constructor below.
    /// </summary>
    public StreamPdfImage(string path) : this(System.IO.File.ReadAllBytes(path))
    {
        
    }
    
    public StreamPdfImage(byte[] data) : this(new System.IO.MemoryStream(data))
    {
        
    }
    
    public StreamPdfImage(System.IO.Stream stream)
    {
        // These defaults remain when the parsed header does not set them; frameIndex stays -1 on
        // the box path, which makes Save skip its frameIndex entries.
        frameIndex = -1;
        bitDepth = 1;
        sourceStream = stream;
        Stream = new MetadataStream(DictionaryReader.pki(stream));
        // ReadHeader parses the image header and closes sourceStream in all cases, so no open
        // stream is kept after construction.
        ReadHeader();
    }
    #endregion
    #region Private Methods
    
    /// <summary>
    /// Reads byteCount bytes big-endian, first byte most significant (shift &lt;&lt; 3 is shift *
    /// 8); bytes 0x01 0x02 with byteCount 2 give 258. With four bytes, a first byte of 0x80 or more
    /// yields a negative int.
    /// </summary>
    private int ReadInt(int byteCount)
    {
        int result = 0;
        for (int shift = byteCount - 1; shift >= 0; shift--)
        {
            result += sourceStream.ReadByte() << (shift << 3);
        }
        return result;
    }
    
    /// <summary>
    /// Sets the shared chunkLength and chunkType fields that callers test right after; a length of
    /// 1 means an eight-byte length follows, whose upper four bytes must be zero and whose lower
    /// four replace chunkLength, and a length of 0 is rejected.
    /// </summary>
    private void ReadBoxHeader()
    {
        chunkLength = ReadInt(4);
        chunkType = ReadInt(4);
        if (chunkLength == 1)
        {
            if (ReadInt(4) != 0)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
            chunkLength = ReadInt(4);
            if (chunkLength == 0)
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
        }
        else if (chunkLength == 0)
        {
            throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }
    
    private void ReadHeader()
    {
        try
        {
            chunkLength = ReadInt(4);
            if (chunkLength != 12)
            {
                // A first value other than 12 must equal this negative constant, which ReadInt can
                // produce when the first byte is 0x80 or more; anything else is rejected.
                if (chunkLength != -11534511)
                {
                    throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
                }
                spr4265.allj(sourceStream, 4);
                int a = ReadInt(4);
                int b = ReadInt(4);
                int c = ReadInt(4);
                int d = ReadInt(4);
                spr4265.allj(sourceStream, 16);
                frameIndex = ReadInt(2);
                bitDepth = 8;
                // Width and height are differences of the four values read above; for example b =
                // 640 and d = 0 give width 640. The return still runs the finally block.
                width = b - d;
                height = a - c;
                return;
            }
            
            // headerSeen is set only on the box path, never on the path above.
            headerSeen = true;
            chunkType = ReadInt(4);
            if (chunkType != 1783636000)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            if (ReadInt(4) != 218793738)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            // The next box must have this type, and its body is skipped by subtracting the eight
            // header bytes from its length.
            ReadBoxHeader();
            if (chunkType != 1718909296)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            spr4265.allj(sourceStream, chunkLength - 8);
            ReadBoxHeader();
            // Boxes are skipped until the wanted type appears; meeting the other checked type
            // first is treated as an error.
            while (chunkType != 1785737832)
            {
                if (chunkType == 1785737827)
                {
                    throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
                }
                spr4265.allj(sourceStream, chunkLength - 8);
                ReadBoxHeader();
            }
            // The found box is not skipped, so this reads the header of the first box inside it,
            // which must have the required type.
            ReadBoxHeader();
            if (chunkType != 1768449138)
            {
                throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            // The fields are read in this fixed order, and the three skipped bytes complete a
            // fourteen-byte record.
            width = ReadInt(4);
            height = ReadInt(4);
            flags = ReadInt(2);
            bitDepth = ReadInt(1);
            spr4265.allj(sourceStream, 3);
            ReadBoxHeader();
            // Either one box supplies the whole payload as rawData, or a run of consecutive boxes
            // of another type is read as ImageBlock entries.
            if (chunkType == 1651532643)
            {
                int payloadLength = CheckPayloadLength(chunkLength - 8);
                rawData = new byte[payloadLength];
                sourceStream.Read(rawData, 0, payloadLength);
            }
            else if (chunkType == 1668246642)
            {
                do
                {
                    if (blocks == null)
                    {
                        blocks = new System.Collections.Generic.List<StreamPdfImage.ImageBlock>();
                    }
                    blocks.Add(ReadBlock());
                    // A failure while reading the next header is ignored; the loop then ends as
                    // soon as chunkType, as left by that read, is no longer the block type.
                    try
                    {
                        ReadBoxHeader();
                    }
                    catch (System.Exception)
                    {
                    }
                }
                while (chunkType == 1668246642);
            }
        }
        finally
        {
            // Runs on success and on failure; errors from Close are ignored, and nulling the field
            // lets ReleaseResources skip it later.
            if (sourceStream != null)
            {
                try
                {
                    sourceStream.Close();
                }
                catch
                {
                }
                sourceStream = null;
            }
        }
    }
    
    /// <summary>
    /// consumed starts at 8 for the box header, and each field read adds its size, so the bytes
    /// left in the box become pixel data. With chunkLength 20 and a first value of 1, three
    /// one-byte values and one four-byte value make consumed 15, leaving 5 bytes.
    /// </summary>
    private StreamPdfImage.ImageBlock ReadBlock()
    {
        int consumed = 8;
        StreamPdfImage.ImageBlock block = new StreamPdfImage.ImageBlock();
        for (int index = 0; index < 3; index++)
        {
            block.Add(new System.Nullable<int>(ReadInt(1)));
            consumed++;
        }
        System.Nullable<int> method = block.FirstValue();
        // The four-byte value is read only when the first value is 1; otherwise 0 is stored
        // without reading, so every block holds four values.
        if (method.GetValueOrDefault() == 1 && method.HasValue)
        {
            block.Add(new System.Nullable<int>(ReadInt(4)));
            consumed += 4;
        }
        else
        {
            block.Add(new System.Nullable<int>(0));
        }
        if (chunkLength - consumed > 0)
        {
            int payloadLength = CheckPayloadLength(chunkLength - consumed);
            byte[] data = new byte[payloadLength];
            sourceStream.Read(data, 0, payloadLength);
            block.SetPixelData(data);
        }
        return block;
    }
    
    private int CheckPayloadLength(int length)
    {
        // Rejects negative lengths and, on seekable streams only, lengths longer than the bytes
        // left; a non-seekable stream gets only the sign check.
        if (length < 0 || (sourceStream.CanSeek && length > sourceStream.Length - sourceStream.Position))
        {
            throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        return length;
    }
    
    private int GetFlags()
    {
        return flags;
    }
    
    private byte[] GetRawData()
    {
        return rawData;
    }
    
    private System.Collections.Generic.List<StreamPdfImage.ImageBlock> GetBlocks()
    {
        return blocks;
    }
    
    private bool IsHeaderSeen()
    {
        return headerSeen;
    }
    #endregion
    #region Internal Methods
    
    internal override void Save()
    {
        // Save runs once; later calls return at once because saved is set before the resources are
        // released.
        if (saved)
        {
            return;
        }
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfNumber(Width));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfNumber(Height));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)));
        // These extra entries are written only on the non-box header path, the only place
        // frameIndex becomes positive; the name chosen depends on whether frameIndex is 1, 3 or
        // another value.
        if (frameIndex > 0)
        {
            switch (frameIndex)
            {
            case 1:
                Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)));
                break;
            case 3:
                Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)));
                break;
            default:
                Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 13)));
                break;
            }
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", 13), new PdfNumber(bitDepth));
        }
        saved = true;
        Stream.smx(false);
        // After this, GetRawData and GetBlocks return null, so any use of the parsed payload must
        // come before Save.
        ReleaseResources();
    }
    
    /// <summary>
    /// The argument is ignored, and the call behaves like Save().
    /// </summary>
    internal override void Save(int value)
    {
        Save();
    }
    #endregion
    #region Private Methods
    
    /// <summary>
    /// sourceStream is normally already null here because ReadHeader closes it; the parsed payload
    /// and blocks are dropped, and the block list is cleared first.
    /// </summary>
    private void ReleaseResources()
    {
        if (sourceStream != null)
        {
            sourceStream.Dispose();
            sourceStream = null;
        }
        if (rawData != null)
        {
            rawData = null;
        }
        if (blocks != null)
        {
            blocks.Clear();
            blocks = null;
        }
    }
    #endregion
}
