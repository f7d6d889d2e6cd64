/*
 * Decodes a GIF stream into a list of frames, each holding LZW-decoded palette indices packed at
 * 1, 2, 4 or 8 bits per pixel together with its palette, and writes the active frame out as an
 * indexed image stream. The stream constructor hands the input to LoadStream. LoadStream reads the
 * header and global palette, then ReadContents walks the blocks. Each image descriptor goes
 * through ReadImage, DecodeImageData and SetPixel and ends up as a GifFrame. The per-image fields
 * are overwritten for each frame, and the LZW tables are reused across frames. Save later emits
 * the frame chosen through SetActiveFrame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Holds the parse state as fields, so the private read methods must run in stream order on the
/// single shared input stream.
/// </summary>
internal sealed class GifImage : PdfImage
{
    /// <summary>
    /// Holds one GIF data sub-block; 256 bytes covers the largest sub-block, whose length byte is
    /// at most 255.
    /// </summary>
    private byte[] blockBuffer;
    private List<GifFrame> frames;
    private int activeFrame;
    private BufferedStream input;
    private int width;
    private int height;
    private bool hasGlobalColorTable;
    /// <summary>
    /// Holds the size exponent from the screen descriptor: the global palette has 2 to the power of
    /// this value entries.
    /// </summary>
    private int globalColorTixneNex;
    private int backgroundIndex;
    private int pixelAspect;
    private int blockSize;
    private byte[] globalColorTable;
    private int frameLeft;
    private int frameTop;
    private int frameWidth;
    private int frameHeight;
    private bool hasLocalColorTable;
    private bool interlaced;
    private int localColorTableSize;
    private int bitsPerComponent;
    private byte[] colorTable;
    /// <summary>
    /// The transparency, index, disposal and delay fields keep the values from the most recent
    /// graphic control extension until another one is read.
    /// </summary>
    private bool transparency;
    private int transparentIndex;
    private int disposal;
    private int delay;
    private byte[] pixels;
    private int bytesPerRow;
    /// <summary>
    /// The LZW prefix, suffix and pixel stack tables are allocated on first decode and reused by
    /// later frames.
    /// </summary>
    private short[] prefix;
    private byte[] suffix;
    private byte[] pixelStack;

    /// <summary>
    /// Reads the whole file into memory and passes it through the byte-array constructor.
    /// </summary>
    public GifImage(string A_0) : this(File.ReadAllBytes(A_0))
    {
    }

    public GifImage(byte[] A_0) : this((Stream) new MemoryStream(A_0))
    {
    }

    public GifImage(Stream A_0)
    {
        // Block buffer and frame list must exist before LoadStream starts parsing.
        blockBuffer = new byte[256];
        frames = new List<GifFrame>();
        LoadStream((Stream) StreamDecoder.ᜀ(A_0));
    }

    /// <summary>
    /// Gets the number of frames in the image.
    /// </summary>
    public override int GetFrameCount()
    {
        return frames.Count;
    }

    /// <summary>
    /// Gets the index of the frame that is displayed.
    /// </summary>
    public override int GetActiveFrame()
    {
        return activeFrame;
    }

    /// <summary>
    /// Sets the index of the frame that is displayed.
    /// </summary>
    public override void SetActiveFrame(int A_0)
    {
        // Valid indices run from 0 to Count - 1; with no frames every value is rejected.
        if (A_0 < 0 || A_0 > frames.Count - 1)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
        }

        activeFrame = A_0;
    }

    internal override Image GetThumbnail()
    {
        return null;
    }

    /// <summary>Gets Width of the image in pixels</summary>
    public override int GetWidth()
    {
        return width;
    }

    /// <summary>Gets Height of the image in pixels</summary>
    public override int GetHeight()
    {
        return height;
    }

    public override float GetHorizontalResolution()
    {
        return PdfUnitConvertor.eak;
    }

    public override float GetVerticalResolution()
    {
        return PdfUnitConvertor.ᜁ;
    }

    /// <summary>
    /// Takes a 1-based frame number, so 1 addresses frames[0]; the result is {left, top}.
    /// </summary>
    private int[] GetFrameOffset(int A_0)
    {
        GifFrame frame = frames[A_0 - 1];
        return new int[2] {frame.Left, frame.Top};
    }

    private int[] GetScreenSize()
    {
        int[] result = new int[2] {width, height};
        return result;
    }

    /// <summary>
    /// Runs the whole parse eagerly, so a constructed instance already holds every frame, or the
    /// constructor has thrown.
    /// </summary>
    internal void LoadStream(Stream A_0)
    {
        input = new BufferedStream(A_0);
        ReadHeader();
        ReadContents();
        // A stream whose blocks contain no image descriptor is rejected here, so later callers can
        // index frames[0].
        if (frames.Count == 0)
        {
            throw new IOException(PdfNamedAction.b("", 0));
        }
    }

    private void ReadHeader()
    {
        StringBuilder stringBuilder = new StringBuilder();
        int num = 0;
        // Reads exactly six bytes as characters; an end of stream yields -1, which casts to a
        // non-matching character, so a truncated header fails the prefix check.
        while (num < 6)
        {
            stringBuilder.Append((char) input.ReadByte());
            num++;
        }

        if (!stringBuilder.ToString().StartsWith(PdfNamedAction.b("", 1)))
        {
            throw new IOException(PdfNamedAction.b("", 1));
        }

        ReadScreenDescriptor();
        if (hasGlobalColorTable)
        {
            globalColorTable = ReadColorTable(globalColorTixneNex);
        }
    }

    /// <summary>
    /// Reads the logical screen size as little-endian shorts, then the packed byte. For example,
    /// 0xF7 sets the global-palette flag and gives (7 &amp; 7) + 1 = 8, which means 256 entries.
    /// </summary>
    private void ReadScreenDescriptor()
    {
        width = ReadShort();
        height = ReadShort();
        int num = input.ReadByte();
        hasGlobalColorTable = (num & 0x80) != 0;
        globalColorTixneNex = (num & 7) + 1;
        backgroundIndex = input.ReadByte();
        pixelAspect = input.ReadByte();
    }

    private int ReadShort()
    {
        // Low byte first: bytes 0x40, 0x01 give 0x140 = 320.
        int result = input.ReadByte() | (input.ReadByte() << 8);
        return result;
    }

    /// <summary>
    /// Returns the number of bytes actually read into blockBuffer. A zero terminator or the end of
    /// the stream both give 0, which callers treat as the end of a block sequence.
    /// </summary>
    private int ReadBlock()
    {
        blockSize = input.ReadByte();
        if (blockSize <= 0)
        {
            return blockSize = 0;
        }

        blockSize = input.Read(blockBuffer, 0, blockSize);
        return blockSize;
    }

    /// <summary>
    /// Reads 3 * 2^n palette bytes but sizes the array for the bit depth the frame will use. For
    /// example, n = 3 reads 24 bytes into a 48-byte array (4 bits per pixel), and n = 5 reads 96
    /// bytes into 768 bytes. The unread tail stays zero (black).
    /// </summary>
    private byte[] ReadColorTable(int A_0)
    {
        int num = 1 << A_0;
        int num2 = 3 * num;
        A_0 = GetBitsPerComponent(A_0);
        byte[] array = new byte[(1 << A_0) * 3];
        ReadFully(array, 0, num2);
        return array;
    }

    /// <summary>
    /// Rounds a palette exponent up to a depth that divides 8 evenly: 1, 2 and 4 stay the same, 3
    /// becomes 4, and anything larger becomes 8.
    /// </summary>
    private static int GetBitsPerComponent(int A_0)
    {
        switch (A_0)
        {
        case 1:
        case 2:
        case 4:
            return A_0;
        case 3:
            return 4;
        default:
            return 8;
        }
    }

    /// <summary>
    /// 33 (0x21) introduces an extension and 44 (0x2C) an image descriptor. Any other byte,
    /// including the trailer or -1 at the end of the stream, stops the loop.
    /// </summary>
    private void ReadContents()
    {
        bool done = false;
        while (!done)
        {
            int code = input.ReadByte();
            if (code == 33)
            {
                int label = input.ReadByte();
                // Label 249 is a graphic control extension. Label 255, an application extension,
                // has its first sub-block consumed and the rest skipped. Other labels are skipped
                // whole.
                if (label == 249)
                {
                    ReadGraphicControlExtension();
                }
                else if (label == 255)
                {
                    ReadBlock();
                    SkipBlocks();
                }
                else
                {
                    SkipBlocks();
                }
            }
            else if (code == 44)
            {
                ReadImage();
            }
            else
            {
                done = true;
            }
        }
    }

    private void ReadImage()
    {
        frameLeft = ReadShort();
        frameTop = ReadShort();
        frameWidth = ReadShort();
        frameHeight = ReadShort();
        int num = input.ReadByte();
        hasLocalColorTable = (num & 0x80) != 0;
        interlaced = (num & 0x40) != 0;
        // Computed from the packed byte but not read anywhere in this class.
        localColorTableSize = 2 << (num & 7);
        // Starts from the global palette depth and switches to the local one when the frame
        // carries its own palette.
        bitsPerComponent = GetBitsPerComponent(globalColorTixneNex);
        if (hasLocalColorTable)
        {
            colorTable = ReadColorTable((num & 7) + 1);
            bitsPerComponent = GetBitsPerComponent((num & 7) + 1);
        }
        else
        {
            colorTable = globalColorTable;
        }

        if (colorTable == null)
        {
            throw new IOException(PdfNamedAction.b("", 1));
        }

        // An index beyond the palette's entry count cannot mark a colour, so transparency is
        // dropped for this frame. For example, index 20 with a 48-byte table (16 entries) turns it
        // off.
        if (transparency && transparentIndex >= colorTable.Length / 3)
        {
            transparency = false;
        }

        // A 1-bit frame with transparency is widened to a 4-entry, 2-bit palette. The two real
        // colours are copied and entries 2 and 3 are left zero.
        if (transparency && bitsPerComponent == 1)
        {
            byte[] expanded = new byte[12];
            Array.Copy(colorTable, 0, expanded, 0, 6);
            colorTable = expanded;
            bitsPerComponent = 2;
        }

        // When decoding stopped before the zero terminator (end-of-information code, full table or
        // all pixels written), the leftover sub-blocks are skipped so the next read lands on a
        // block introducer.
        bool endOfData = DecodeImageData();
        if (!endOfData)
        {
            SkipBlocks();
        }

        GifFrame frame = new GifFrame();
        frame.ImageData = pixels;
        frame.Left = frameLeft;
        frame.Top = frameTop;
        frame.BitsPerComponent = bitsPerComponent;
        frame.Palette = colorTable;
        frames.Add(frame);
    }

    /// <summary>
    /// Decodes the frame's LZW sub-blocks into a fresh, zeroed pixel buffer. Returns true only when
    /// a sub-block read returned 0, meaning the terminator or the end of the stream has already
    /// been consumed.
    /// </summary>
    private bool DecodeImageData()
    {
        int nullCode = -1;
        int pixelCount = frameWidth * frameHeight;
        bool endOfData = false;
        if (prefix == null)
        {
            prefix = new short[4096];
        }

        if (suffix == null)
        {
            suffix = new byte[4096];
        }

        if (pixelStack == null)
        {
            pixelStack = new byte[4097];
        }

        // Row length rounds up to whole bytes: width 10 at 4 bits gives (40 + 7) / 8 = 5 bytes.
        bytesPerRow = (frameWidth * bitsPerComponent + 7) / 8;
        pixels = new byte[bytesPerRow * frameHeight];
        int pass = 1;
        int step = interlaced ? 8 : 1;
        int row = 0;
        int column = 0;
        int dataSize = input.ReadByte();
        // A minimum code size above 11 would start with codes wider than the 12-bit, 4096-entry
        // tables.
        if (dataSize < 0 || dataSize > 11)
        {
            throw new IOException(PdfNamedAction.b("", 1));
        }

        // With dataSize 8: clear = 256, end = 257, the first free code is 258, codes start at 9
        // bits and the mask is 511.
        int clear = 1 << dataSize;
        int endOfInformation = clear + 1;
        int available = clear + 2;
        int oldCode = nullCode;
        int codeSize = dataSize + 1;
        int codeMask = (1 << codeSize) - 1;
        int code;
        // Single-pixel root codes: each code below clear maps to itself with no prefix.
        for (code = 0; code < clear; code++)
        {
            prefix[code] = 0;
            suffix[code] = (byte) code;
        }

        int first = 0;
        int top = 0;
        int count = 0;
        int bits = 0;
        int datum = 0;
        int blockIndex = 0;
        int decoded = 0;
        while (decoded < pixelCount)
        {
            if (top == 0)
            {
                if (bits < codeSize)
                {
                    if (count == 0)
                    {
                        count = ReadBlock();
                        if (count <= 0)
                        {
                            endOfData = true;
                            break;
                        }

                        blockIndex = 0;
                    }

                    // Appends the next input byte above the bits already buffered, since GIF packs
                    // codes least-significant bit first.
                    datum += (blockBuffer[blockIndex] & 255) << bits;
                    bits += 8;
                    blockIndex++;
                    count--;
                    continue;
                }

                code = datum & codeMask;
                datum >>= codeSize;
                bits -= codeSize;
                // A code beyond the next free slot cannot be decoded, so it ends the frame just as
                // end-of-information does.
                if (code > available || code == endOfInformation)
                {
                    break;
                }

                if (code == clear)
                {
                    codeSize = dataSize + 1;
                    codeMask = (1 << codeSize) - 1;
                    available = clear + 2;
                    oldCode = nullCode;
                    continue;
                }

                // The first code after a clear is a root, so it is emitted directly and becomes
                // the previous code for the next table entry.
                if (oldCode == nullCode)
                {
                    pixelStack[top++] = suffix[code];
                    oldCode = code;
                    first = code;
                    continue;
                }

                int inCode = code;
                // The code being defined by this very step (the KwKwK case) decodes as the
                // previous string plus its own first pixel; that first pixel is pushed now and the
                // walk starts from oldCode.
                if (code == available)
                {
                    pixelStack[top++] = (byte) first;
                    code = oldCode;
                }

                // Walks the prefix chain from the end of the string, so pixels land on the stack
                // in reverse and pop out in order.
                while (code > clear)
                {
                    pixelStack[top++] = suffix[code];
                    code = prefix[code];
                }

                first = suffix[code] & 255;
                if (available >= 4096)
                {
                    break;
                }

                pixelStack[top++] = (byte) first;
                prefix[available] = (short) oldCode;
                suffix[available] = (byte) first;
                available++;
                // Code width grows once the next free slot exceeds the mask. For example,
                // available 512 with mask 511 gives 512 & 511 = 0, so codes become 10 bits and the
                // mask becomes 511 + 512 = 1023.
                if ((available & codeMask) == 0 && available < 4096)
                {
                    codeSize++;
                    codeMask += available;
                }

                oldCode = inCode;
            }

            // Pops one pixel per loop pass; while the stack is non-empty, no new code is read.
            top--;
            decoded++;
            SetPixel(column, row, pixelStack[top]);
            column++;
            if (column < frameWidth)
            {
                continue;
            }

            column = 0;
            row += step;
            if (row < frameHeight)
            {
                continue;
            }

            // For a non-interlaced frame past the last row, the row is pinned to the last row with
            // step 0, so surplus pixels overwrite that row rather than run past the buffer.
            if (!interlaced)
            {
                row = frameHeight - 1;
                step = 0;
                continue;
            }

            // Interlaced passes start at rows 0, 4, 2 and 1 with steps 8, 8, 4 and 2. The loop
            // skips passes whose start row is beyond the height; for height 3, pass 2 (row 4) is
            // skipped and pass 3 starts at row 2.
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
                    step = 4;
                    break;
                case 4:
                    row = 1;
                    step = 2;
                    break;
                default:
                    row = frameHeight - 1;
                    step = 0;
                    break;
                }
            }
            while (row >= frameHeight);
        }

        return endOfData;
    }

    /// <summary>
    /// Arguments are column, row and palette index.
    /// </summary>
    private void SetPixel(int A_0, int A_1, int A_2)
    {
        if (bitsPerComponent == 8)
        {
            int position = A_0 + frameWidth * A_1;
            pixels[position] = (byte) A_2;
            return;
        }

        // Sub-byte depths pack 8 / bpc pixels per byte, leftmost in the high bits. With 2 bits and
        // column 5, the byte is row * bytesPerRow + 1 and the shift is 8 - 2 * 1 - 2 = 4. OR-ing
        // is correct only because each frame gets a newly zeroed buffer.
        int index = bytesPerRow * A_1 + A_0 / (8 / bitsPerComponent);
        int value = A_2 << (8 - bitsPerComponent * (A_0 % (8 / bitsPerComponent)) - bitsPerComponent);
        pixels[index] |= (byte) value;
    }

    private void ReadGraphicControlExtension()
    {
        // Skips the block-size byte, then reads the packed flags: disposal in bits 2 to 4 (0 is
        // treated as 1) and transparency in bit 0.
        input.ReadByte();
        int num = input.ReadByte();
        disposal = (num & 0x1C) >> 2;
        if (disposal == 0)
        {
            disposal = 1;
        }

        transparency = (num & 1) != 0;
        // The delay is stored in hundredths of a second; multiplying by 10 gives milliseconds.
        delay = ReadShort() * 10;
        transparentIndex = input.ReadByte();
        // Consumes the block terminator that ends the extension.
        input.ReadByte();
    }

    /// <summary>
    /// Consumes sub-blocks until one of length 0, or the end of the stream.
    /// </summary>
    private void SkipBlocks()
    {
        do
        {
            ReadBlock();
        }
        while (blockSize > 0);
    }

    /// <summary>
    /// Loops because Stream.Read may return fewer bytes than requested; running out before A_2
    /// bytes are read throws.
    /// </summary>
    private void ReadFully(byte[] A_0, int A_1, int A_2)
    {
        while (A_2 > 0)
        {
            int read = input.Read(A_0, A_1, A_2);
            if (read <= 0)
            {
                throw new IOException(PdfNamedAction.b("", 19));
            }

            A_2 -= read;
            A_1 += read;
        }
    }

    /// <summary>
    /// Writes only the active frame. Its pixel data and palette are released afterwards, so a
    /// second Save of the same frame returns early.
    /// </summary>
    internal override void Save()
    {
        GifFrame frame = frames[activeFrame];
        if (frame.IsSaved)
        {
            return;
        }

        Stream = new ContentStream();
        ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
        ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
        ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfInteger(width));
        ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfInteger(height));
        ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfInteger(frame.BitsPerComponent));
        // The compressed form is kept only if it is strictly smaller than the raw pixel data;
        // otherwise the raw bytes are written.
        byte[] compressed = BitZalnenor.ᜁ(frame.ImageData);
        if (compressed.Length >= frame.ImageData.Length)
        {
            Stream.ᜁ(frame.ImageData);
            ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfInteger(frame.ImageData.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
            ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), new PdfInteger(compressed.Length));
        }

        PdfArray colorSpace = new PdfArray();
        colorSpace.ᜃ(new PdfName(PdfNamedAction.b("", 16)));
        colorSpace.ᜃ(new PdfName(PdfNamedAction.b("", 16)));
        int paletteLength = frame.Palette.Length;
        // The colour-space array stores the highest palette index: a 48-byte palette gives 48 / 3
        // - 1 = 15.
        colorSpace.ᜃ(new PdfInteger(paletteLength / 3 - 1));
        colorSpace.ᜃ(new PdfByteString(frame.Palette));
        ((ContentWriter) Stream).ᜀ(PdfNamedAction.b("", 16), colorSpace);
        frame.IsSaved = true;
        frame.Reset();
        Stream.ᜀ(false);
    }

    /// <summary>
    /// The argument is ignored; this always saves the active frame.
    /// </summary>
    internal override void Save(int A_0)
    {
        Save();
    }

    /// <summary>
    /// Disposes the input stream and drops every frame's buffers; the null checks let it run on a
    /// partly built instance.
    /// </summary>
    private void Cleanup()
    {
        if (input != null)
        {
            input.Dispose();
            input = null;
        }

        if (frames != null)
        {
            foreach (GifFrame item in frames)
            {
                item.Reset();
            }

            frames.Clear();
            frames = null;
        }
    }

    ~GifImage()
    {
        Cleanup();
    }

    /// <summary>
    /// One decoded image: packed pixel bytes, its position on the logical screen, its bit depth and
    /// its palette.
    /// </summary>
    internal class GifFrame
    {
        internal byte[] ImageData;
        internal int Left;
        internal int Top;
        internal int BitsPerComponent;
        internal byte[] Palette;
        internal bool IsSaved;

        /// <summary>
        /// Drops the buffers while keeping position, depth and the saved flag.
        /// </summary>
        internal void Reset()
        {
            ImageData = null;
            Palette = null;
        }

        public GifFrame()
        {
        }
    }
}
