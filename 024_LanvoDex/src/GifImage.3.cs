/*
 * Decodes a GIF byte stream into a list of frames, each holding packed palette-index pixels, its
 * left and top position, bits per pixel and color table, and then writes the active frame into a
 * MetadataStream. Every constructor ends in LoadFrom, which buffers the stream, reads the header,
 * the logical screen descriptor and the optional global color table, and then walks the content
 * blocks. A graphic control extension sets transparency fields that the next image descriptor
 * reads. Each image is LZW-decoded by DecodeImageData, which places pixels through SetPixel into
 * the frame buffer. Per-image state lives in shared fields, so calls must run in that order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.Graphics;

internal sealed partial class GifImage : PdfImage
{
	/// <summary>
	/// The quality argument is ignored; the call goes straight to the parameterless Save.
	/// </summary>
	internal override void Save(int quality)
	{
		Save();
	}
    /// <summary>
    /// Constructs a new GIF image
    /// </summary>
    /// <param name="fileName">The file to decode</param>
    public GifImage(string fileName) : this(File.ReadAllBytes(fileName)) { }

    /// <summary>
    /// Constructs a new GIF image
    /// </summary>
    /// <param name="fileArray">Array of bytes representing the file</param>
    public GifImage(byte[] fileArray) : this(new MemoryStream(fileArray)) { }

    /// <summary>
    /// Constructs a new GIF image
    /// </summary>
    /// <param name="gifStream">The stream containign the element to decode</param>
    public GifImage(Stream gifStream)
    {
        // ReadBlock reads into this buffer a sub-block whose length is a single byte, so no read
        // can exceed 255 bytes.
        this.yvv = new byte[256];   // buffer length muist be 256
        this.ywn = new List<GifFrame>();
        // LoadFrom parses the stream returned by DictionaryReader.pki and throws IOException when
        // no image descriptor is found.
        this.LoadFrom(DictionaryReader.pki(gifStream));
    }
	#region Overridden PdfImage Properties
	public override int FrameCount()
	{
		return ywn.Count;
	}
	public override int ActiveFrame()
	{
		return ywm;
	}
	/// <summary>
	/// Valid indexes run from 0 to FrameCount() - 1; with 3 frames, 2 is accepted and 3 throws.
	/// </summary>
	public override void SetActiveFrame(int A_0)
	{
		if (A_0 < 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (A_0 > ywn.Count - 1)
		{
			throw new ArgumentOutOfRangeException("");
		}
		ywm = A_0;
	}
	internal override Image Preview()
	{
		return null;
	}
	#endregion
	#region Overridden PdfImage Methods
	/// <summary>
	/// This is the logical screen width, not the width of any single frame.
	/// </summary>
	public override Int32 Width()
	{
		return this.yvi;   
	}

	public override Int32 Height()
	{
		return this.yvj;   
	}
    /// <summary>
    /// The resolution is a fixed PdfUnitConvertor value and is not read from the file.
    /// </summary>
    public override float HorizontalResolution()
    {
        return PdfUnitConvertor.clz;
    }
    public override float VerticalResolution()
    {
        return PdfUnitConvertor.cma;
    }
    /// <summary>
    /// Gets the position of a frame at given index
    /// </summary>
    /// <param name="arrayIndex">The one-based index of the frame to get the position</param>
    private int[] GetFramePosition(int arrayIndex)
    {
        // The index is one-based, so index 1 reads ywn[0] and index 0 throws.
        GifFrame frame = ywn[arrayIndex - 1];
        return new int[] { frame.yxa, frame.yxb };
    }

    /// <summary>
    /// Gets the dimension of the loaded image
    /// </summary>
    private int[] GetDimension()
    {
        return new int[] { yvi, yvj };
    }
    #endregion

    #region Private Methods : Processing methods
    /// <summary>
    /// The header must be read before the contents, because ReadImage falls back on the global
    /// color table and its size that ReadHeader stores.
    /// </summary>
    internal void LoadFrom(Stream stream)
    {
        yvh = new BufferedStream(stream);
        ReadHeader();
        ReadContents();
        if (ywn.Count == 0)
            throw new IOException("Unable to decode");     
    }
    
    /**
	 * Reads GIF file header information.
	 */
    private void ReadHeader()
    {
        StringBuilder id = new StringBuilder();

        // The first six bytes are the signature and version, such as GIF87a or GIF89a. Only the
        // GIF8 prefix is checked, so both versions pass.
        for (int n = 0; n < 6; n++)
        {
            id.Append((char)yvh.ReadByte());
        }
        if (!id.ToString().StartsWith("GIF8"))
        {
            throw new IOException("");
        }
        ReadLogicalScreenDescriptor();

        // A global color table is present only when its flag bit is set, and ywh gives its size
        // exponent.
        if (yvk)
            ywi = ReadColorTable(ywh);
    }

    private void ReadLogicalScreenDescriptor()
    {
        yvi = ReadShort();
        yvj = ReadShort();

        int packed = yvh.ReadByte();
        // Bit 7 is the global color table flag and the low three bits N give 2^(N+1) entries;
        // packed 0xF7 yields a set flag and ywh = 8, which is 256 entries.
        yvk = (packed & 0x80) != 0;

        ywh = (packed & 0x07) + 1;
        // Per the GIF layout these two bytes are the background color index and the pixel aspect
        // ratio.
        yvl = yvh.ReadByte();
        yvn = yvh.ReadByte();
    }
    private int ReadShort()
    {
        // Values are little-endian, so the bytes 0x2C, 0x01 give 300.
        return yvh.ReadByte() | (yvh.ReadByte() << 8);
    }
   /**
	 * Reads the next data sub-block into the block buffer.
	 */
	private int ReadBlock()
	{
		// A zero length marks the block terminator, and -1 at end of stream is treated the same
		// way. Read may return fewer bytes than asked, and yvw then holds the actual count.
		yvw = yvh.ReadByte();
        if (yvw <= 0)
            return yvw = 0;

        return yvw = yvh.Read(yvv, 0, yvw);
	}
    /// <summary>
    /// Reads a color table.
    /// </summary>
    private byte[] ReadColorTable(int entrySize)
    {
        // For entrySize 3, 8 colors (24 bytes) are read, but the array is sized for bit depth 4,
        // which is 16 entries or 48 bytes. The extra entries stay zero.
        int colorTableLenth = 1 << entrySize;
        int byteSize = 3 * colorTableLenth;
        // Get bit size of pixel which represented by this palette
        entrySize = GetBitDepth(entrySize);
        byte[] bytes = new byte[(1 << entrySize) * 3];
        this.ReadFully(bytes, 0, byteSize);    // The number of bytes to be read

        return bytes;
    }
    #region Calculation color depth
    /// <summary>
    /// Maps a table size exponent to a pixel width that divides a byte evenly: 1, 2 and 4 stay as
    /// they are, 3 becomes 4, and anything else becomes 8.
    /// </summary>
    private static int GetBitDepth(int entrySize)
    {
        // Calculate the number of bit each pixel take
        switch (entrySize)
        {
            case 1:
            case 2:
            case 4:
                return entrySize;
            case 3:
                return 4;
            default:
                return 8;
        }
    }
    #endregion
    /**
	 * Main file parser.  Reads GIF content blocks.
	 */
	private void ReadContents()
	{
		bool done = false;

        while (!done)
        {
            // The loop ends on the 0x3B trailer, on any unrecognized byte, or on -1 at end of
            // stream.
            int code = yvh.ReadByte();
            switch (code)
            {
                case 0x2C: // image separator
                    ReadImage();
                    break;
                case 0x21: // extension
                    int extensionCode = yvh.ReadByte();
                    switch (extensionCode)
                    {
                        case 0xF9: // graphics control extension
                            ReadGraphicControlExtension();
                            break;
                        case 0xFF: // application extension
                            // The first sub-block holds the application identifier, and SkipBlocks
                            // then consumes the rest through the terminator.
                            ReadBlock();
                            SkipBlocks();
                            break;
                        default:
                            SkipBlocks();
                            break;
                    }
                    break;
                default: // terminator or unknown block
                    done = true;
                    break;
            }
        }
	}
    private void ReadImage()
    {
        yvr = ReadShort(); // Left position(x)
        yvs = ReadShort(); // Top position(y)
        yvt = ReadShort(); // Width
        yvu = ReadShort(); // Height

        int packed = yvh.ReadByte();

        yvo = (packed & 0x80) != 0;       // local_color_table_flag
        yvp = (packed & 0x40) != 0;       // Interlace flag
        // 2 << N equals 2^(N+1), so N = 7 gives 256.
        yvq = 2 << (packed & 0x07);       // Size Of Local Color Table

        // Bits per pixel of the global color table
        ywg = GetBitDepth(ywh);

        if (yvo)
        {
            // A local table replaces both the palette and the bit depth for this frame only.
            // Without one, the frame shares the global table array.
            ywk = ReadColorTable((packed & 0x07) + 1);
            ywg = GetBitDepth((packed & 0x07) + 1);
        }
        else
            ywk = ywi;

        // A transparent index outside the color table is ignored
        if (yvy && ywa >= ywk.Length / 3)
            yvy = false;

        // 1-bit images with transparency are stored with 2 bits per pixel
        if (yvy && ywg == 1)
        {
            // The 12-byte table holds 4 entries: the two original colors are copied, and the two
            // added entries stay zero.
            byte[] table = new byte[12];
            Array.Copy(ywk, 0, table, 0, 6);
            ywk = table;
            ywg = 2;
        }

        // When decoding stops early, at an end code or a full code table, the remaining sub-blocks
        // are skipped. When the sub-blocks ran out, ReadBlock has already consumed the terminator.
        bool blocksEnded = DecodeImageData();
        if (!blocksEnded)
            SkipBlocks();

        // Only the pixel buffer, position, bit depth and table are stored; the frame's own width
        // and height are not.
        GifFrame frame = new GifFrame();
        frame.ywz = ywf;
        frame.yxa = yvr;
        frame.yxb = yvs;
        frame.yxc = ywg;
        frame.yxd = ywk;
        this.ywn.Add(frame);
    }
    #region Parsing extension block
    private void ReadGraphicControlExtension()
    {
        yvh.ReadByte();                 // Block size
        int packed = yvh.ReadByte();

        // Bits 2 to 4 hold the disposal method, and the unspecified value 0 is treated as 1.
        yvx = (packed & 0x1C) >> 2;            // disposal method
        if (yvx == 0)
            yvx = 1;
        yvy = (packed & 0x01) != 0;         // transparency
        // A stored value of 5 hundredths of a second becomes 50 ms.
        yvz = ReadShort() * 10;                // delay - specific in units of 10ms.
        ywa = yvh.ReadByte();           // transparent colour index
        yvh.ReadByte();                 // block terminator
    }
    private void SkipBlocks()
    {
        do
        {
            ReadBlock();
        } while (yvw > 0);
    }
    #endregion
    /// <summary>
    /// Stream.Read may return fewer bytes than requested, so the loop keeps reading until byteSize
    /// bytes have arrived.
    /// </summary>
    private void ReadFully(byte[] destArray, int startPos, int byteSize)
	{
        int remaining = byteSize;
		int pos = startPos;
		while (remaining > 0)
		{
			int count = yvh.Read(destArray, pos, remaining);
			if (count <= 0)
            {
                // Don't do any partially-read arrays
				throw new IOException("Error reading colors");
            }
			remaining -= count;
			pos += count;
		}
	}
    /// <summary>
    /// GIF Image compression: LZW decompression algorithm is used.
    /// </summary>
    /// <returns>True if the data sub-blocks ended before all pixels were read.</returns>
    private bool DecodeImageData()
    {
        int nullCode = -1;
        int npix = yvt * yvu;       // The total number of pixel
        bool blocksEnded = false;

        if (ywb == null)
            ywb = new short[4096];
        if (ywc == null)
            ywc = new byte[4096];
        if (ywd == null)
            ywd = new byte[4097];

        // The row stride rounds bits up to whole bytes; width 10 at 4 bits per pixel gives (40 +
        // 7) / 8 = 5. The new buffer starts zeroed, which SetPixel needs because it ORs values in.
        ywl = (yvt * ywg + 7) / 8;
        ywf = new byte[ywl * yvu];

        int pass = 1;
        // An interlaced image first writes every eighth row.
        int rowStep = yvp ? 8 : 1;
        int row = 0;
        int column = 0;

        // Initialize GIF data stream decoder.
        int dataSize = yvh.ReadByte();    // Minimum code size
        // A minimum code size of 8 gives clear code 256, end code 257, first free code 258, 9-bit
        // codes and mask 511.
        int clearCode = 1 << dataSize;
        int endCode = clearCode + 1;
        int available = clearCode + 2;    // Next available LZW code
        int oldCode = nullCode;
        int codeSize = dataSize + 1;      // Starting LZW code-size
        int codeMask = (1 << codeSize) - 1;
        int code;
        // Root codes stand for themselves and have no prefix.
        for (code = 0; code < clearCode; code++)
        {
            ywb[code] = 0;
            ywc[code] = (byte)code;
        }

        int datum = 0;
        int bits = 0;
        int count = 0;
        int blockPos = 0;
        int first = 0;
        int top = 0;
        int pixelCount = 0;
        while (pixelCount < npix)
        {
            if (top == 0)
            {
                if (bits < codeSize)
                {
                    // Load the next byte of the data sub-block
                    if (count == 0)
                    {
                        count = ReadBlock();
                        if (count <= 0)
                        {
                            blocksEnded = true;
                            break;
                        }
                        blockPos = 0;
                    }
                    // Codes are packed least-significant bit first, so each new byte is placed
                    // above the bits already held in datum.
                    datum += (yvv[blockPos] & 0xff) << bits;
                    bits += 8;
                    blockPos++;
                    count--;
                    continue;
                }

                code = datum & codeMask;
                datum >>= codeSize;
                bits -= codeSize;

                // Interpret the code's "command"
                if (code > available || code == endCode)
                    break;
                if (code == clearCode)
                {
                    codeSize = dataSize + 1;
                    codeMask = (1 << codeSize) - 1;
                    available = clearCode + 2;
                    oldCode = nullCode;
                    continue;
                }
                // The first code after a clear has no predecessor and is emitted as its root byte.
                if (oldCode == nullCode)
                {
                    ywd[top++] = ywc[code];
                    oldCode = code;
                    first = code;
                    continue;
                }

                int inCode = code;
                // A code equal to the next free slot is not in the table yet. Its string is the
                // previous string plus that string's first byte.
                if (code == available)
                {
                    ywd[top++] = (byte)first;
                    code = oldCode;
                }
                // The prefix chain is walked, pushing bytes in reverse. Popping one pixel per pass
                // restores the order.
                while (code > clearCode)
                {
                    ywd[top++] = ywc[code];
                    code = ywb[code];
                }

                first = ywc[code] & 0xff;
                if (available >= 4096)
                    break;
                ywd[top++] = (byte)first;
                ywb[available] = (short)oldCode;
                ywc[available] = (byte)first;
                available++;
                // The code width grows when the next free code reaches a power of two. At 9 bits
                // with mask 511, available 512 gives 10 bits and mask 1023, and widths stop at 12
                // bits.
                if ((available & codeMask) == 0 && available < 4096)
                {
                    codeSize++;
                    codeMask += available;
                }
                oldCode = inCode;
            }

            // Pop a pixel off the pixel stack
            top--;
            pixelCount++;
            this.SetPixel(column, row, ywd[top]);
            column++;
            if (column < yvt)
                continue;

            column = 0;
            row += rowStep;
            if (row < yvu)
                continue;

            if (!yvp)
            {
                // After the last row, extra pixels keep overwriting that row instead of moving
                // past the buffer.
                row = yvu - 1;
                rowStep = 0;
                continue;
            }

            // Move to the next interlace pass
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
                        rowStep = 4;
                        break;
                    case 4:
                        row = 1;
                        rowStep = 2;
                        break;
                    default:
                        row = yvu - 1;
                        rowStep = 0;
                        break;
                }
            } while (row >= yvu);
        }

        return blocksEnded;
    }
    /// <summary>
    /// bufRef holds the column and pixelSize the row.
    /// </summary>
    private void SetPixel(int bufRef, int pixelSize, int value)
    {
        if (ywg == 8)
        {           // 8-bit color value
            int bufPosition = bufRef + yvt * pixelSize;
            ywf[bufPosition] = (byte)value;
        }
        else
        {
            // Sub-byte pixels are packed high bits first. At 4 bits, column 2 goes into byte 1
            // shifted left by 4, and column 3 goes into the same byte unshifted.
            int bufPosition = ywl * pixelSize + (bufRef / (8 / ywg));
            int slidingValue = value << 8 - ywg * (bufRef % (8 / ywg)) - ywg;
            // Saving the color data according to its bit size and its foormat
            ywf[bufPosition] |= (byte)slidingValue;
        }
    }
    #endregion


    internal override void Save()
	{
		// A frame already written is not written again, because its pixels were released
		// afterwards.
		if (ywn[ywm].yxe)
			return;
		byte[] data;
		Stream = new MetadataStream();
		Stream.jqj(Root.__ned5f0f762c841cae8d6673db, new PdfName(Root.__ned5f0f762c841cae8d6673db));
		Stream.jqj(Root.__ned5f0f762c841cae8d6673db, new PdfName(Root.__ned5f0f762c841cae8d6673db));
        Stream.jqj(Root.__n073468e9c590d00a6f719c06, new PdfNumber(yvi));
        Stream.jqj(Root.__n073468e9c590d00a6f719c06, new PdfNumber(yvj));
        Stream.jqj(Root.__n073468e9c590d00a6f719c06, new PdfNumber(ywn[ywm].yxc));
        data = CompressionHelper.alli(ywn[ywm].ywz);
		// The raw pixels are kept when compression does not make them smaller, including a tie.
		// Only the compressed branch adds the extra name entry.
		if (data.Length >= ywn[ywm].ywz.Length)
		{
			Stream.smz(ywn[ywm].ywz);
			Stream.jqj(Root.__n5648d90cbd34c0f56ec58d31, new PdfNumber(ywn[ywm].ywz.Length));
		}
		else
		{
			Stream.smz(data);
			Stream.jqj(Root.__ned5f0f762c841cae8d6673db, new PdfName(Root.__ned5f0f762c841cae8d6673db));
			Stream.jqj(Root.__n5648d90cbd34c0f56ec58d31, new PdfNumber(data.Length));
		}
		PdfArray colorSpace = new PdfArray();
		colorSpace.Add(new PdfName(Root.__ned5f0f762c841cae8d6673db));
		colorSpace.Add(new PdfName(Root.__ned5f0f762c841cae8d6673db));
		int lenght = ywn[ywm].yxd.Length;
		// The array ends with the highest palette index and the palette bytes; a 48-byte table
		// gives 15.
		colorSpace.Add(new PdfNumber(lenght / 3 - 1));
		colorSpace.Add(new PdfString(ywn[ywm].yxd));
		Stream.jqj(Root.__n5648d90cbd34c0f56ec58d31, colorSpace);
	    // Marking the frame as written and dropping its arrays frees memory, so a repeat Save of
	    // this frame returns early.
	    ywn[ywm].yxe = true;
        ywn[ywm].ReleasePixels();
        Stream.smx(false);
	}

	#region Destructing Methods

    /// <summary>
    /// Disposes the buffered input, which stays open after loading until this runs from the
    /// finalizer, and drops every frame's arrays.
    /// </summary>
    private void ReleaseResources()
    {
        if (this.yvh != null)
        {
            yvh.Dispose(); yvh = null;
        }
        if (ywn != null)
        {
            foreach (GifFrame fFrame in ywn)
            {
                fFrame.ReleasePixels();
            }
            ywn.Clear(); ywn = null;
        }
    }
    ~GifImage()
	{
		ReleaseResources();
	}
    #endregion

    internal partial class GifFrame
    {
        internal void ReleasePixels()
        {
            // Only this frame's references are cleared, so a global table shared with other frames
            // stays reachable through them.
            this.ywz = null;
            this.yxd = null;
        }
        public GifFrame()
        {
        }
    }
}
