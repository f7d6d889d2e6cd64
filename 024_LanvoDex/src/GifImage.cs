/*
 * Decodes a GIF held in a stream into per-frame palette-indexed pixel data and writes the active
 * frame out as a PDF image stream. Load drives the parse: ReadHeader checks the signature and
 * reads the logical screen and the optional global palette, then ReadFrames walks the block
 * sequence, feeding graphic control extensions into shared fields that ReadBitmap uses for the
 * next image descriptor. GetGifImage runs LZW decoding and SetBitmap packs each index into a
 * row-aligned buffer stored as a GifFrame. Save must come after Load; it emits the frame at
 * CurrentFrame once and then drops that frame's arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Drawing;

/// <summary>
/// Class for handling GIF images.
/// </summary>
internal sealed class GifImage : PdfImage
{
    /// <summary>
    /// Holds one data sub-block; 256 bytes always fit, because a sub-block length byte is at most
    /// 255.
    /// </summary>
    private byte[] fileBuffer;
    private List<GifFrame> imgData;
    /// <summary>
    /// Index of the frame that Save writes; CurrentFrame keeps it within the loaded frames.
    /// </summary>
    private int activeFrame;
    private BufferedStream bReader;
    private int width;
    private int height;
    private bool gctFlag;
    private int gctBits;
    private int bgIndex;
    private int pixelAspect;
    private byte[] gct;
    /// <summary>
    /// Length of the sub-block most recently read by ReadByte; Skip loops on it and stops at zero.
    /// </summary>
    private int block;
    /// <summary>
    /// The fields from here to cDelay hold the state of the frame being parsed; they are
    /// overwritten by each image descriptor or graphic control extension.
    /// </summary>
    private int cIXPosition;
    private int cIYPosition;
    private int cWidth;
    private int cHeight;
    private bool lctFlag;
    private bool Interlacing;
    private int lctSize;
    private int cBitsPerPixel;
    private byte[] cGetct;
    /// <summary>
    /// Set by the most recent graphic control extension and not cleared here, so ReadBitmap sees it
    /// for every later image until another extension changes it.
    /// </summary>
    private bool cTrans;
    private int TransparentIndex;
    private int cDispose;
    private int cDelay;
    /// <summary>
    /// LZW dictionary: for each code, the code it extends (prefix) and the byte it appends
    /// (suffix); 4096 entries cover all 12-bit codes, and the arrays are reused across frames.
    /// </summary>
    private short[] extPrefix;
    private byte[] extSuffix;
    /// <summary>
    /// Decoded bytes waiting to be emitted; a dictionary chain is pushed last-to-first so popping
    /// yields pixels in order.
    /// </summary>
    private byte[] pixelStack;
    /// <summary>
    /// Bytes per packed row of the current frame, rounded up to a whole byte.
    /// </summary>
    private int lineStride;
    private byte[] pixelIndex;

    /// <summary>
    /// Load the image from file.
    /// </summary>
    /// <param name="filename">File to encode</param>
    public GifImage(string filename) : this(File.ReadAllBytes(filename)) { }

    /// <summary>
    /// Load image from byte array.
    /// </summary>
    /// <param name="stream">Stream to encode</param>
    public GifImage(byte[] stream) : this(new MemoryStream(stream)) { }

    /// <summary>
    /// Load image from a stream.
    /// </summary>
    /// <param name="st">The stream to encode.</param>
    public GifImage(Stream st)
    {
        fileBuffer = new byte[256];
        imgData = new List<GifFrame>();
        // Load receives whatever ReadToMemory returns for the caller's stream.
        Load(PdfNumberReader.ReadToMemory(st));
    }

    public override int FrameCount
    {
        get { return imgData.Count; }
    }

    public override int CurrentFrame
    {
        get
        {
            return activeFrame;
        }
        set
        {
            // Only indices 0 to FrameCount-1 are accepted; with no frames every value throws,
            // though Load already rejects files without frames.
            if (value <= FrameCount - 1 && value >= 0)
                activeFrame = value;
            else
                throw new System.ArgumentOutOfRangeException(PdfNamedAction.GetString("", 2));
        }
    }

    internal override System.Drawing.Image Thumbnail
    {
        get
        {
            return null;
        }
    }

    public override int Width
    {
        get { return width; }
    }

    public override int Height
    {
        get { return height; }
    }

    public override float HorizontalDpi
    {
        get
        {
            return PdfUnitConvertor.PointsPerInchF;
        }
    }

    public override float VerticalDpi
    {
        get
        {
            return PdfUnitConvertor.NativePointsPerInchF;
        }
    }

    /// <summary>
    /// Get the GIF from the byte input stream and 
    /// save the image and all additional information.
    /// </summary>
    /// <param name="stream">Bytestream to read from</param>
    internal void Load(Stream stream)
    {
        // All reads below go through this buffered reader, so the header, screen, extensions and
        // image data must be consumed strictly in file order.
        bReader = new BufferedStream(stream);
        // Get the header.
        ReadHeader();
        // Get the frames.
        ReadFrames();
        // A file whose block sequence ends before any image descriptor produces no frame and is
        // rejected.
        if (imgData.Count == 0)
        {
            throw new IOException(SR.get("InvalidGIFFile"));
        }
    }

    /// <summary>
    /// Read the header from the GIF file.
    /// </summary>
    private void ReadHeader()
    {
        // Read in header.
        StringBuilder headerString = new StringBuilder();
        // The signature and version take the first six bytes; ReadByte returns -1 at the end of
        // the stream, so a short file gives a string that fails the check.
        for (int idx = 0; idx < 6; idx++)
        {
            headerString.Append((char)bReader.ReadByte());
        }
        if (!headerString.ToString().StartsWith(SR.get("GIFStarter")))
        {
            throw new IOException(SR.get("InvalidGIFFile"));
        }
        ReadScreen();
        // The global palette directly follows the logical screen descriptor, so it is read only
        // when the flag says one is present.
        if (gctFlag)
        {
            gct = GetGct(gctBits);
        }
    }

    /// <summary>
    /// Read the logical screen description from the file.
    /// </summary>
    private void ReadScreen()
    {
        width = ReadShort();
        height = ReadShort();
        int bitField = bReader.ReadByte();
        // In the packed byte, bit 7 marks a global palette and the low three bits give its size as
        // a power of two minus one, e.g. 0xF7 gives flag true and gctBits 8 (256 colours).
        gctFlag = (bitField & 128) != 0;
        gctBits = (bitField & 7) + 1;
        bgIndex = bReader.ReadByte();
        pixelAspect = bReader.ReadByte();
    }

    // Read a value of short.
    private int ReadShort()
    {
        // GIF stores 16-bit values low byte first.
        return bReader.ReadByte() | bReader.ReadByte() << 8;
    }

    /// <summary>
    /// Read the next data block into the block buffer.
    /// </summary>
    /// <returns>Number of bytes read</returns>
    private int ReadByte()
    {
        // The first byte is the sub-block length; a zero terminator or the end of the stream (-1)
        // both give 0.
        block = bReader.ReadByte();
        if (block > 0)
        {
            // The byte count actually read is kept, which can be less than the length byte near
            // the end of the stream.
            block = bReader.Read(fileBuffer, 0, block);
        }
        else
        {
            block = 0;
        }
        return block;
    }

    /// <summary>
    /// Get the palette for the current GIF.
    /// </summary>
    /// <param name="bits">Bit-depth for the image</param>
    /// <returns>Sets up the palete for the current image</returns>
    private byte[] GetGct(int bits)
    {
        // The file holds 2^bits RGB triples, but the buffer is sized for the padded bit depth,
        // e.g. bits 3 reads 24 bytes into a 48-byte (16-entry) array whose extra entries stay
        // zero.
        int cSize = 1 << bits;
        int size = 3 * cSize;
        bits = GetBitCost(bits);
        byte[] gct = new byte[(1 << bits) * 3];
        Read(gct, 0, size);
        return gct;
    }

    /// <summary>
    /// Get the cost of the bits.
    /// </summary>
    /// <param name="bits">Bits for the GIF</param>
    /// <returns>New cost for the bits</returns>
    private static int GetBitCost(int bits)
    {
        // Maps a colour-table depth to a bits-per-component value the packed pixel layout
        // supports: 1, 2 and 4 stay, 3 becomes 4, anything else becomes 8.
        switch (bits)
        {
            case 1:
            case 2:
            case 4:
                return bits;
            case 3:
                return 4;
            default:
                return 8;
        }
    }

    /// <summary>
    /// Read the extensions and images until the end of the file.
    /// </summary>
    private void ReadFrames()
    {
        bool done = false;
        while (!done)
        {
            int code = bReader.ReadByte();
            // 33 (0x21) introduces an extension, 249 labels a graphic control extension, 255 an
            // application extension and 44 (0x2C) an image descriptor; any other byte, including
            // the trailer and end of stream, ends the loop.
            if (code == 33)
            {
                int label = bReader.ReadByte();
                if (label == 249)
                {
                    // Graphic control extension.
                    ReadGraphicControlExtension();
                }
                else if (label == 255)
                {
                    // Application extension.
                    ReadByte();
                    // Consumes the remaining sub-blocks of the application extension up to its
                    // terminator.
                    Skip();
                }
                else
                {
                    // Other extensions carry nothing used here and are skipped block by block.
                    Skip();
                }
            }
            else if (code == 44)
            {
                ReadBitmap();
            }
            else
            {
                done = true;
            }
        }
    }

    /// <summary>
    /// Reads the bitmap.
    /// </summary>
    private void ReadBitmap()
    {
        cIXPosition = ReadShort();
        cIYPosition = ReadShort();
        cWidth = ReadShort();
        cHeight = ReadShort();
        int bitField = bReader.ReadByte();
        lctFlag = (bitField & 128) != 0;
        Interlacing = (bitField & 64) != 0;
        // Packed byte layout matches the screen descriptor: bit 7 local palette, bit 6 interlace,
        // low three bits the palette size.
        lctSize = 2 << (bitField & 7);
        // Without a local palette the frame uses the global palette's depth; a local palette
        // replaces both the table and the depth.
        cBitsPerPixel = GetBitCost(gctBits);
        if (lctFlag)
        {
            cGetct = GetGct((bitField & 7) + 1);
            cBitsPerPixel = GetBitCost((bitField & 7) + 1);
        }
        else
        {
            cGetct = gct;
        }
        // A transparent index that points past the palette's entries is ignored.
        if (cTrans && cGetct != null && TransparentIndex >= cGetct.Length / 3)
        {
            cTrans = false;
        }
        // A 1-bit palette is widened to four entries at 2 bits, copying the two original colours
        // and leaving the new two black.
        if (cTrans && cBitsPerPixel == 1)
        {
            byte[] table = new byte[12];
            Array.Copy(cGetct, 0, table, 0, 6);
            cGetct = table;
            cBitsPerPixel = 2;
        }
        // When decoding stops on the end code, a full pixel count or a bad code, the rest of the
        // image data is still in the stream and is skipped up to its terminator; when the data
        // blocks ran out the terminator has already been read.
        if (!GetGifImage())
        {
            Skip();
        }
        // A frame is recorded even when the data ended early; undecoded pixels remain index 0.
        GifFrame img = new GifFrame();
        img.Data = pixelIndex;
        img.X = cIXPosition;
        img.Y = cIYPosition;
        img.BitsPerComponent = cBitsPerPixel;
        img.Palette = cGetct;
        imgData.Add(img);
    }

    /// <summary>
    /// Get the GIF image data.
    /// </summary>
    /// <returns>Whether the data blocks ended before the image was complete</returns>
    private bool GetGifImage()
    {
        int nullCode = -1;
        int pixelCount = cWidth * cHeight;
        bool endOfData = false;
        // The tables are allocated on the first frame and reused; only the root entries are reset
        // per frame below.
        if (extPrefix == null)
            extPrefix = new short[4096];
        if (extSuffix == null)
            extSuffix = new byte[4096];
        if (pixelStack == null)
            pixelStack = new byte[4097];
        lineStride = (cWidth * cBitsPerPixel + 7) / 8;
        // A fresh zeroed buffer is needed because SetBitmap ORs bits into it for depths below 8.
        pixelIndex = new byte[lineStride * cHeight];

        int pass = 1;
        int yStep = Interlacing ? 8 : 1;
        int row = 0;
        int column = 0;
        int dataSizeCode = bReader.ReadByte();
        // A minimum code size above 11 would put the clear code at or beyond the 4096-entry table.
        if (dataSizeCode > 11)
        {
            throw new IOException(SR.get("InvalidGIFFile"));
        }
        // E.g. a minimum code size of 8 gives clear code 256, end code 257, first free code 258,
        // and 9-bit codes with mask 511.
        int clearCode = 1 << dataSizeCode;
        int endCode = clearCode + 1;
        int nextCode = clearCode + 2;
        int oldCode = nullCode;
        int gifCodeSize = dataSizeCode + 1;
        int mask = (1 << gifCodeSize) - 1;
        for (int code = 0; code < clearCode; code++)
        {
            extPrefix[code] = 0;
            extSuffix[code] = (byte)code;
        }

        int gifColumn = 0;
        int returnValues = 0;
        int remaining = 0;
        int firstChar = 0;
        int top = 0;
        int position = 0;
        int pixel = 0;
        // Each pass either refills the bit accumulator, decodes one code onto the pixel stack, or
        // emits one pixel from the stack.
        while (pixel < pixelCount)
        {
            if (top == 0)
            {
                // Codes are packed least significant bit first, so each new byte is shifted in
                // above the bits already held.
                if (returnValues < gifCodeSize)
                {
                    if (remaining == 0)
                    {
                        remaining = ReadByte();
                        if (remaining <= 0)
                        {
                            endOfData = true;
                            break;
                        }
                        position = 0;
                    }
                    gifColumn += (fileBuffer[position] & 0xFF) << returnValues;
                    returnValues += 8;
                    position++;
                    remaining--;
                    continue;
                }

                int code = gifColumn & mask;
                gifColumn >>= gifCodeSize;
                returnValues -= gifCodeSize;

                // A code beyond the next free slot cannot be decoded, and the end code marks the
                // end of the image, so both stop decoding.
                if (code > nextCode || code == endCode)
                    break;
                if (code == clearCode)
                {
                    gifCodeSize = dataSizeCode + 1;
                    mask = (1 << gifCodeSize) - 1;
                    nextCode = clearCode + 2;
                    oldCode = nullCode;
                    continue;
                }
                // The first code after a clear is always a root code and is output directly
                // without adding a dictionary entry.
                if (oldCode == nullCode)
                {
                    pixelStack[top++] = extSuffix[code];
                    oldCode = code;
                    firstChar = code;
                    continue;
                }

                int iCode = code;
                // A code equal to the next free slot is the case where the string is the previous
                // string plus its own first byte, so that byte is pushed first and the previous
                // code is expanded.
                if (code == nextCode)
                {
                    pixelStack[top++] = (byte)firstChar;
                    code = oldCode;
                }
                // Walks the prefix chain down to a root code, pushing suffix bytes in reverse
                // order.
                while (code > clearCode)
                {
                    pixelStack[top++] = extSuffix[code];
                    code = extPrefix[code];
                }
                firstChar = extSuffix[code] & 0xFF;
                // Once the dictionary holds 4096 entries no more can be added, and decoding stops.
                if (nextCode >= 4096)
                    break;

                // Save the GIF records.
                pixelStack[top++] = (byte)firstChar;
                extPrefix[nextCode] = (short)oldCode;
                extSuffix[nextCode] = (byte)firstChar;
                nextCode++;
                // When the next free code reaches a power of two the code width grows, e.g.
                // nextCode 512 with mask 511 gives 10-bit codes and mask 1023; widths stop growing
                // at 12 bits.
                if ((nextCode & mask) == 0 && nextCode < 4096)
                {
                    gifCodeSize++;
                    mask += nextCode;
                }
                oldCode = iCode;
            }

            top--;
            pixel++;
            SetBitmap(column, row, pixelStack[top]);
            column++;
            // Rows advance by yStep, which is 8 for interlaced images and 1 otherwise.
            if (column >= cWidth)
            {
                column = 0;
                row += yStep;
                if (row >= cHeight)
                {
                    // Interlaced passes start at rows 0, 4, 2 and 1 with steps 8, 8, 4 and 2; the
                    // do-while skips a pass whose start row is outside the image, e.g. height 3
                    // jumps from pass 2 to pass 3 at row 2.
                    if (Interlacing)
                    {
                        do
                        {
                            pass++;
                            switch (pass)
                            {
                                case 2:
                                    row = 4;
                                    break;
                                case 3:
                                    row = 2;
                                    yStep = 4;
                                    break;
                                case 4:
                                    row = 1;
                                    yStep = 2;
                                    break;
                                default:
                                    // Past the last pass, or past the last row of a non-interlaced
                                    // image, row is pinned to the final row with step 0, so
                                    // surplus pixels overwrite that row and never write out of
                                    // bounds.
                                    row = cHeight - 1;
                                    yStep = 0;
                                    break;
                            }
                        }
                        while (row >= cHeight);
                    }
                    else
                    {
                        row = cHeight - 1;
                        yStep = 0;
                    }
                }
            }
        }
        return endOfData;
    }

    /// <summary>
    /// Binding the bitmap to bitmap file.
    /// </summary>
    /// <param name="x">x co-ordinates</param>
    /// <param name="y">y co-ordinates</param>
    /// <param name="c">color</param>
    private void SetBitmap(int x, int y, int c)
    {
        // At 8 bits the row stride equals the width, so the index is simply x plus width times y.
        if (cBitsPerPixel == 8)
        {
            int bitmapInfo = x + cWidth * y;
            pixelIndex[bitmapInfo] = (byte)c;
            return;
        }
        // Lower depths pack 8/bits pixels per byte, leftmost pixel in the highest bits; e.g. 2
        // bits at x=5 uses byte 1 of the row with a shift of 4.
        int bitmapInfo1 = lineStride * y + x / (8 / cBitsPerPixel);
        int set = c << 8 - cBitsPerPixel * (x % (8 / cBitsPerPixel)) - cBitsPerPixel;
        pixelIndex[bitmapInfo1] |= (byte)set;
    }

    /// <summary>
    /// Read the graphic control extension.
    /// </summary>
    private void ReadGraphicControlExtension()
    {
        // Read the block size.
        bReader.ReadByte();
        int packed = bReader.ReadByte();
        // Bits 2 to 4 of the packed byte hold the disposal method; 0 (unspecified) is stored as 1.
        cDispose = (packed & 28) >> 2;
        if (cDispose == 0)
            cDispose = 1;
        // Determine the presence of a transparent color.
        cTrans = (packed & 1) != 0;
        // The delay is stored in hundredths of a second and converted to milliseconds.
        cDelay = ReadShort() * 10;
        // Store the transparent color.
        TransparentIndex = bReader.ReadByte();
        // Drop the terminator byte.
        bReader.ReadByte();
    }

    /// <summary>
    /// Skip the data blocks up to the block terminator.
    /// </summary>
    private void Skip()
    {
        // Reads and discards sub-blocks until a zero length; the end of the stream also gives
        // zero, so the loop cannot run forever.
        do
        {
            ReadByte();
        }
        while (block > 0);
    }

    //Read method
    private void Read(byte[] buffer, int offset, int length)
    {
        int leftToRead = length;
        while (leftToRead > 0)
        {
            // Stream.Read may return fewer bytes than asked, so reading repeats until the whole
            // length arrives and fails if the stream ends first.
            int chunkSize = bReader.Read(buffer, offset, leftToRead);
            if (chunkSize <= 0)
                throw new IOException(PdfNamedAction.GetString("", 17));
            leftToRead -= chunkSize;
            offset += chunkSize;
        }
    }

    /// <summary>
    /// Writes the frame selected by CurrentFrame as an image stream with its dimensions and bits
    /// per component, then the palette.
    /// </summary>
    internal override void Save()
    {
        GifFrame img = imgData[activeFrame];
        // A frame is written only once; its arrays are cleared afterwards, so a second save could
        // not rebuild it.
        if (img.Saved)
            return;

        Stream = new PdfStream();
        Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfName(PdfNamedAction.GetString("", 2)));
        Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfName(PdfNamedAction.GetString("", 2)));
        Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfNumber(width));
        Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfNumber(height));
        Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfNumber(img.BitsPerComponent));

        byte[] bytes = FlateCompressor.Compress(img.Data);
        // Flate-compressed bytes are used only when smaller than the raw indices; otherwise the
        // raw data goes in with its own length.
        if (bytes.Length >= img.Data.Length)
        {
            Stream.SetData(img.Data);
            Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfNumber(img.Data.Length));
        }
        else
        {
            Stream.SetData(bytes);
            Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfName(PdfNamedAction.GetString("", 2)));
            Stream.SetProperty(PdfNamedAction.GetString("", 2), new PdfNumber(bytes.Length));
        }

        // Create the palette
        PdfArray indexed = new PdfArray();
        indexed.Add(new PdfName(Name.INDEXED));
        indexed.Add(new PdfName(Name.DEVICERGB));
        // The length of the data array, 
        int length = img.Palette.Length;
        // The indexed colour space takes the highest palette index, e.g. a 48-byte palette has 16
        // entries and gives 15.
        indexed.Add(new PdfNumber(length / 3 - 1));
        indexed.Add(new PdfString(img.Palette));
        Stream.SetProperty(PdfNamedAction.GetString("", 2), indexed);

        img.Saved = true;
        img.ClearData();
        Stream.SetCompression(false);
    }

    /// <summary>
    /// The index argument is not used; this saves the frame selected by CurrentFrame.
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// Releases the reader and the frames.
    /// </summary>
    private void ReleaseResources()
    {
        // Every step checks for null, so running this more than once does no harm.
        if (bReader != null)
        {
            bReader.Dispose();
            bReader = null;
        }
        if (imgData != null)
        {
            foreach (GifFrame img in imgData)
            {
                img.ClearData();
            }
            imgData.Clear();
            imgData = null;
        }
    }

    /// <summary>
    /// The finalizer is the only caller of ReleaseResources.
    /// </summary>
    ~GifImage()
    {
        ReleaseResources();
    }

    #region Nested Classes
    /// <summary>
    /// A class representing a single GIF to be drawn.
    /// </summary>
    internal class GifFrame
    {
        /// <summary>
        /// Data holds packed palette indices, rows padded to whole bytes; X and Y are the frame's
        /// offset within the logical screen; Palette holds RGB triples.
        /// </summary>
        internal byte[] Data;
        internal int X;
        internal int Y;
        internal int BitsPerComponent;
        internal byte[] Palette;
        internal bool Saved;

        /// <summary>
        /// Dropping the arrays lets a saved frame's buffers be collected while the frame entry
        /// stays in the list.
        /// </summary>
        internal void ClearData()
        {
            Data = null;
            Palette = null;
        }
    }
    #endregion
}
