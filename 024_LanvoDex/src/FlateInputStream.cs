/*
 * Decompresses zlib-wrapped or raw deflate data into caller buffers on demand. The constructor
 * reads the optional zlib header and the first block header. ReadDecompressed then alternates
 * between two steps: copying unread bytes out of a 65535-byte circular output window, and
 * refilling that window, either with raw bytes from a stored block or through InflateBlock, which
 * decodes literal/length and distance symbols with the current trees. All bit-level input passes
 * through a 32-bit buffer that FillBitBuffer fills least significant bit first, and PeekBits,
 * ReadBits, SkipBits and the multi-byte readers consume from it. readPosition and writePosition
 * count the bytes ever taken from and put into the window, so their difference is what is still
 * unread, and each newly written range feeds the running checksum that is compared with the
 * trailer after the last block.
 */
using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Only one block's state is held at a time: ReadBlockHeader sets the stored-block flag, the
/// remaining stored length and the trees, and ReadDecompressed and InflateBlock use them until the
/// next header replaces them.
/// </summary>
internal class FlateInputStream
{
    /// <summary>
    /// In the big-endian 16-bit header value this selects the low four bits of the first byte,
    /// which must equal 8.
    /// </summary>
    private const int CompressionMethodMask = 0xf00;
    /// <summary>
    /// Selects the upper four bits of the first header byte, from which the window size is derived.
    /// </summary>
    private const int CompressionInfoMask = 0xf000;
    /// <summary>
    /// The two header bytes read as one big-endian number must divide by 31: 0x789C is 30876, which
    /// is 31 × 996, so it passes.
    /// </summary>
    private const int HeaderCheckDivisor = 0x1f;
    /// <summary>
    /// Bit 5 of the second header byte, which is set when a preset dictionary follows.
    /// </summary>
    private const int PresetDictionaryFlag = 0x20;
    /// <summary>
    /// Selects the top two bits of the second header byte.
    /// </summary>
    private const int CompressionLevelMask = 0xc0;

    /// <summary>
    /// The low 32 bits all set; a trailer with this value is accepted even when it does not match
    /// the checksum.
    /// </summary>
    private const long UInt32Mask = 0xffffffffL;

    /// <summary>
    /// Both the length of the output window and the modulus that maps the running positions onto
    /// it, so at most 65535 unread bytes can be held.
    /// </summary>
    private const int WindowSize = 0xffff;

    /// <summary>
    /// InflateBlock keeps at least this many free bytes before decoding another symbol, so even the
    /// longest match fits without overwriting unread output.
    /// </summary>
    private const int MaxMatchLength = 0x102;

    private const int EndOfBlock = 0x100;
    /// <summary>
    /// Length symbols index CPLENB and CPLEXTB by symbol minus this value: symbol 285 gives index
    /// 28, which is length 258 with no extra bits.
    /// </summary>
    private const int FirstLengthCode = 0x101;
    private const int LastLengthCode = 0x11d;

    /// <summary>
    /// Number of length symbols from 257 to 285, matching the entry count of CPLENB and CPLEXTB.
    /// </summary>
    private const int LengthCodeCount = 0x1d;

    /// <summary>
    ///		Base repeat counts for the code length symbols 16..18
    /// </summary>
    private static readonly int[] CPLENS =
    {
        3, 3, 11
    };

    /// <summary>
    ///		Extra bits for the code length symbols 16..18
    /// </summary>
    private static readonly int[] CPLEXT =
    {
        2, 3, 7
    };

    /// <summary>
    ///		Base lengths for length codes 257..285
    /// </summary>
    private static readonly int[] CPLENB =
    {
        3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
        35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
    };

    /// <summary>
    ///		Extra bits for length codes 257..285
    /// </summary>
    private static readonly int[] CPLEXTB =
    {
        0, 0, 0, 0, 0, 0, 0, 0, 1, 1,
        1, 1, 2, 2, 2, 2, 3, 3, 3, 3,
        4, 4, 4, 4, 5, 5, 5, 5, 0
    };

    /// <summary>
    ///		Base distances for distance codes 0..29
    /// </summary>
    private static readonly int[] EXPLENB =
    {
        1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
        33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
        1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
    };

    /// <summary>
    ///		Extra bits for distance codes 0..29
    /// </summary>
    private static readonly int[] EXPLEXTB =
    {
        0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10,
        10, 11, 11, 12, 12, 13, 13
    };

    /// <summary>
    /// The input stream to read from
    /// </summary>
    private Stream instr;

    /// <summary>
    /// Running Adler-32 checksum of the decompressed data
    /// </summary>
    private long checksum = 1L;

    /// <summary>
    /// The bit buffer for the deflated stream
    /// </summary>
    private uint bitsRead;

    /// <summary>
    /// The number of bits left in the buffer
    /// </summary>
    private int bitsInBuffer = 0;

    /// <summary>
    /// Temporary buffer used when refilling the bit buffer
    /// </summary>
    private byte[] fillBuffer = new byte[4];

    /// <summary>
    ///		Output window holding decompressed data
    /// </summary>
    private byte[] EXPLEN = new byte[WindowSize];

    /// <summary>
    /// True if the data has no zlib header and trailer
    /// </summary>
    private bool noHeader;

    /// <summary>
    /// Window size announced by the zlib header
    /// </summary>
    private int windowSize;

    /// <summary>
    /// Total number of bytes handed out to the caller
    /// </summary>
    private long readPosition;

    /// <summary>
    /// Total number of bytes written to the output window
    /// </summary>
    private long writePosition;

    /// <summary>
    /// True if the current block is stored without compression
    /// </summary>
    private bool isStoredBlock;

    /// <summary>
    /// True once a block with dynamic Huffman codes has been read
    /// </summary>
    private bool dynamicBlockRead;

    /// <summary>
    /// Number of bytes left in the current stored block
    /// </summary>
    private int storedBytesRemaining;

    /// <summary>
    /// False once the final block header has been read
    /// </summary>
    private bool hasMoreBlocks = true;

    /// <summary>
    /// True while a block is available for decoding
    /// </summary>
    private bool blockAvailable = true;

    /// <summary>
    /// Literal/length tree
    /// </summary>
    private HuffmanTree EXPLEN_CODES;

    /// <summary>
    ///		Distance tree
    /// </summary>
    private HuffmanTree EXPLEX1_CODES;

    /// <summary>
    /// True once the end of the compressed data has been reached
    /// </summary>
    private bool finished;

    #region Constructors

    /// <summary>
    /// Treats the data as zlib-wrapped, so a header is expected and the trailer check can run.
    /// </summary>
    public FlateInputStream(Stream stream)
        : this(stream, false)
    {
    }

    /// <summary>
    /// Consumes input at once, first the zlib header unless noHeader is set and then the first
    /// block header, so the stream must already be positioned at the start of the compressed data.
    /// </summary>
    public FlateInputStream(Stream stream, bool noHeader)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        // Reading Length requires a stream that supports it; empty input is rejected before any
        // bits are read.
        if (stream.Length == 0L)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0));
        }

        instr = stream;
        this.noHeader = noHeader;

        if (!this.noHeader)
        {
            ReadZlibHeader();
        }

        // Sets the block flags and trees for the first block before the first ReadDecompressed
        // call.
        ReadBlockHeader();
    }

    #endregion

    #region Input handling

    protected internal int BitCount
    {
        get
        {
            return bitsInBuffer;
        }
    }

    /// <summary>
    /// Counts the remaining stream bytes plus the whole bytes still in the bit buffer; partial bits
    /// are not counted, so 13 buffered bits add 1.
    /// </summary>
    protected internal long AvailableBytes
    {
        get
        {
            return instr.Length - instr.Position + (bitsInBuffer >> 3);
        }
    }

    /// <summary>
    /// Restores the starting value 1 of the running checksum.
    /// </summary>
    protected void ResetChecksum()
    {
        checksum = 1L;
    }

    /// <summary>
    /// Passes the running checksum by reference to Adler32.aawl together with the given range of
    /// the buffer.
    /// </summary>
    protected void UpdateChecksum(byte[] buffer, int offset, int count)
    {
        Adler32.aawl(ref checksum, buffer, offset, count);
    }

    protected internal void AlignToByte()
    {
        // Drops the bits left over from the current partial byte so that only whole bytes remain:
        // with 13 bits buffered, 5 are shifted out and 8 remain.
        bitsRead >>= bitsInBuffer & 7;
        bitsInBuffer &= ~7;
    }

    /// <summary>
    /// Copies bytes without using the bit decoder. Whole bytes still held in the bit buffer come
    /// first, lowest byte first, and then bytes are read straight from the stream. The result can
    /// be smaller than count when the stream ends.
    /// </summary>
    protected internal int ReadRawBytes(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }

        if (offset > buffer.Length - 1)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }

        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }

        if (count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }

        // Raw copying works only on a byte boundary; callers must call AlignToByte first, as the
        // stored-block path does.
        if ((bitsInBuffer & 7) != 0)
        {
            throw new NotSupportedException(PdfNamedAction.b("", 18));
        }

        if (count == 0)
        {
            return 0;
        }

        int read = 0;

        // Buffered bytes come from before the stream's current position, so they must be handed
        // out first to keep the bytes in order.
        while (bitsInBuffer > 0 && count > 0)
        {
            buffer[offset++] = (byte)bitsRead;
            bitsInBuffer -= 8;
            bitsRead >>= 8;
            count--;
            read++;
        }

        if (count > 0)
        {
            read += instr.Read(buffer, offset, count);
        }

        return read;
    }

    protected void FillBitBuffer()
    {
        // Reads only as many bytes as fit above the bits already held, counting a partial byte as
        // taken: with 13 bits held, 4 - 1 - 1 = 2 bytes are read, giving 29 bits.
        int bytesToRead = 4 - (bitsInBuffer >> 3) - ((bitsInBuffer & 7) != 0 ? 1 : 0);

        if (bytesToRead == 0)
        {
            return;
        }

        // Near the end of the stream fewer bytes may arrive, which just leaves fewer bits; callers
        // see the shortage through bitsInBuffer.
        int bytesRead = instr.Read(fillBuffer, 0, bytesToRead);

        for (int i = 0; i < bytesRead; i++)
        {
            // New bytes go above the existing bits, so bits are consumed least significant first,
            // which is how deflate packs them.
            bitsRead |= (uint)fillBuffer[i] << bitsInBuffer;
            bitsInBuffer += 8;
        }
    }

    /// <summary>
    /// Returns the next count bits without consuming them, or -1 when the stream cannot supply that
    /// many even after one refill.
    /// </summary>
    protected internal int PeekBits(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }

        if (count > 32)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }

        if (bitsInBuffer < count)
        {
            FillBitBuffer();
        }

        if (bitsInBuffer < count)
        {
            return -1;
        }

        // Builds a mask of count low one-bits: count 3 gives 0b111.
        uint mask = ~(uint.MaxValue << count);
        return (int)(bitsRead & mask);
    }

    /// <summary>
    /// Inside the buffer this is just a shift. Otherwise the buffer is emptied, the stream is
    /// seeked over the whole bytes still to skip, and then a refill drops the leftover bits. For
    /// example, with 5 bits buffered, skipping 20 leaves 15, which seeks 1 byte and then drops 7
    /// bits after the refill. Setting Position requires a seekable stream.
    /// </summary>
    protected internal void SkipBits(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }

        if (count == 0)
        {
            return;
        }

        if (count < bitsInBuffer)
        {
            bitsInBuffer -= count;
            bitsRead >>= count;
            return;
        }

        count -= bitsInBuffer;
        bitsInBuffer = 0;
        bitsRead = 0u;

        if (count > 0)
        {
            instr.Position += count >> 3;
            count &= 7;

            if (count > 0)
            {
                FillBitBuffer();
                bitsInBuffer -= count;
                bitsRead >>= count;
            }
        }
    }

    /// <summary>
    /// A -1 from PeekBits is passed on and consumes nothing.
    /// </summary>
    protected internal int ReadBits(int count)
    {
        int value = PeekBits(count);

        if (value == -1)
        {
            return -1;
        }

        bitsInBuffer -= count;
        bitsRead >>= count;
        return value;
    }

    /// <summary>
    /// Combines two bytes with the first as the high byte; the zlib header is read this way.
    /// </summary>
    protected internal int ReadUInt16BigEndian()
    {
        int value = ReadBits(8) << 8;
        value |= ReadBits(8);
        return value;
    }

    /// <summary>
    /// Combines two bytes with the first as the low byte; the stored-block LEN and NLEN fields are
    /// read this way.
    /// </summary>
    protected internal int ReadUInt16LittleEndian()
    {
        int value = ReadBits(8);
        value |= ReadBits(8) << 8;
        return value;
    }

    /// <summary>
    /// Each byte is cast to uint before widening, so a top byte of 0x80 or more shifted into bit 31
    /// does not sign-extend: 0x80 &lt;&lt; 24 is negative as an int but 2147483648 as a uint.
    /// </summary>
    protected internal long ReadUInt32BigEndian()
    {
        long value = (uint)(ReadBits(8) << 24);
        value |= (uint)(ReadBits(8) << 16);
        value |= (uint)(ReadBits(8) << 8);
        value |= (uint)ReadBits(8);
        return value;
    }

    #endregion

    /// <summary>
    /// Checks the two-byte zlib header and records the window size. It rejects end of input, a
    /// failed check value, a method other than 8, a window larger than the output buffer, and a
    /// preset dictionary.
    /// </summary>
    protected void ReadZlibHeader()
    {
        int header = ReadUInt16BigEndian();

        if (header == -1)
        {
            throw new Exception(PdfNamedAction.b("", 2));
        }

        if (header % HeaderCheckDivisor != 0)
        {
            throw new FormatException(PdfNamedAction.b("", 2));
        }

        if ((header & CompressionMethodMask) != 0x800)
        {
            throw new FormatException(PdfNamedAction.b("", 2));
        }

        // The window exponent is the field plus 8: a field of 7 gives 2^15 = 32768, which fits,
        // while 8 gives 65536, which exceeds WindowSize and is rejected below.
        windowSize = (int)Math.Pow(2d, (double)(((header & CompressionInfoMask) >> 12) + 8));

        if (windowSize > WindowSize)
        {
            throw new FormatException(PdfNamedAction.b("", 2));
        }

        if ((header & PresetDictionaryFlag) >> 5 == 1)
        {
            throw new NotImplementedException(PdfNamedAction.b("", 2));
        }
    }

    /// <summary>
    /// Formats the low length bits of value with the most significant bit first. The piece returned
    /// by PdfNamedAction.b follows each group of eight counted from the low end, so 16 bits come
    /// out as bits 15..8, the piece, bits 7..0 and the piece again.
    /// </summary>
    protected string ToBinaryString(int value, int length)
    {
        string s = "";

        for (int i = 0; i < length; i++)
        {
            if ((i & 7) == 0)
            {
                s = PdfNamedAction.b("", 4) + s;
            }

            int bit = value & 1;
            s = bit.ToString() + s;
            value >>= 1;
        }

        return s;
    }

    protected void ReadDynamicTables(out HuffmanTree literalTree, out HuffmanTree distanceTree)
    {
        byte lastLength = 0;
        int literalCount = ReadBits(5);
        int distanceCount = ReadBits(5);
        int codeLengthCount = ReadBits(4);

        // A -1 from any of these reads means the input ended inside the block header.
        if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
        {
            throw new FormatException(PdfNamedAction.b("", 10));
        }

        // The 5-bit field stores the literal count minus 257: a field of 29 gives 286 codes. The
        // distance count adds 1 and the code-length count adds 4, giving 4 to 19.
        literalCount += FirstLengthCode;
        distanceCount++;
        int totalCount = literalCount + distanceCount;
        byte[] lengths = new byte[totalCount];
        byte[] codeLengths = new byte[19];
        codeLengthCount += 4;

        int position = 0;
        while (position < codeLengthCount)
        {
            int length = ReadBits(3);

            if (length < 0)
            {
                throw new FormatException(PdfNamedAction.b("", 10));
            }

            // Each 3-bit length goes to the slot that DeflateConstants.aonk gives for its
            // position; slots that are never reached stay 0.
            codeLengths[DeflateConstants.aonk[position++]] = (byte)length;
        }

        HuffmanTree codeLengthTree = new HuffmanTree(codeLengths);
        position = 0;

        // Lengths for the literal and distance codes are decoded as one sequence, so a repeat may
        // run from the literal part into the distance part.
        while (position < totalCount)
        {
            int symbol = codeLengthTree.afwz(this);

            // Symbols 0..15 are lengths used directly, and the last one is kept for symbol 16 to
            // repeat.
            if ((symbol & -16) == 0)
            {
                lengths[position++] = lastLength = (byte)symbol;
                continue;
            }

            if (symbol < 0)
            {
                throw new FormatException(PdfNamedAction.b("", 10));
            }

            // Symbol 16 repeats the previous length, so it cannot come first; 17 and 18 repeat
            // zero and reset lastLength.
            if (symbol < 17)
            {
                if (position == 0)
                {
                    throw new FormatException(PdfNamedAction.b("", 10));
                }
            }
            else
            {
                lastLength = 0;
            }

            // The repeat is base plus extra bits: 16 gives 3..6, 17 gives 3..10 and 18 gives
            // 11..138, so symbol 18 with an extra value of 5 writes 16 zeros.
            int index = symbol - 16;
            int repeat = ReadBits(CPLEXT[index]);

            if (repeat < 0)
            {
                throw new FormatException(PdfNamedAction.b("", 10));
            }

            repeat += CPLENS[index];

            if (position + repeat > totalCount)
            {
                throw new FormatException(PdfNamedAction.b("", 10));
            }

            while (repeat-- > 0)
            {
                lengths[position++] = lastLength;
            }
        }

        // The first literalCount lengths build the literal/length tree and the rest build the
        // distance tree.
        byte[] treeLengths = new byte[literalCount];
        Array.Copy(lengths, 0, treeLengths, 0, literalCount);
        literalTree = new HuffmanTree(treeLengths);

        treeLengths = new byte[distanceCount];
        Array.Copy(lengths, literalCount, treeLengths, 0, distanceCount);
        distanceTree = new HuffmanTree(treeLengths);
    }

    /// <summary>
    /// Reads BFINAL and BTYPE and prepares the block. It returns true when a new block is ready and
    /// returns false without throwing once the final block has been passed or the input ends.
    /// </summary>
    protected bool ReadBlockHeader()
    {
        if (!hasMoreBlocks)
        {
            return false;
        }

        int finalBlock = ReadBits(1);

        if (finalBlock == -1)
        {
            return false;
        }

        int blockType = ReadBits(2);

        if (blockType == -1)
        {
            return false;
        }

        // This is recorded before the type is handled, so the call after a final block returns
        // false at once.
        hasMoreBlocks = finalBlock == 0;

        switch (blockType)
        {
            case 0:
                {
                    isStoredBlock = true;
                    // A stored block's header padding is skipped by aligning. LEN must then equal
                    // the inverse of NLEN: LEN 5 needs NLEN 0xFFFA.
                    AlignToByte();
                    int length = ReadUInt16LittleEndian();
                    int lengthComplement = ReadUInt16LittleEndian();

                    if (length != (lengthComplement ^ 0xffff))
                    {
                        throw new FormatException(PdfNamedAction.b("", 2));
                    }

                    if (length > 0xffff)
                    {
                        throw new FormatException(PdfNamedAction.b("", 2));
                    }

                    storedBytesRemaining = length;
                    // Stored blocks use no trees; their bytes are copied raw by ReadDecompressed.
                    EXPLEN_CODES = null;
                    EXPLEX1_CODES = null;
                    return true;
                }
            case 1:
                isStoredBlock = false;
                // A value of -1 marks a compressed block; the type 1 trees come from HuffmanTree's
                // static afxa and afwz.
                storedBytesRemaining = -1;
                EXPLEN_CODES = HuffmanTree.afxa();
                EXPLEX1_CODES = HuffmanTree.afwz();
                return true;
            case 2:
                isStoredBlock = false;
                // This stays true for the rest of the stream and later decides whether the trailer
                // is checked.
                dynamicBlockRead = true;
                storedBytesRemaining = -1;
                ReadDynamicTables(out EXPLEN_CODES, out EXPLEX1_CODES);
                return true;
            // Block type 3 is rejected.
            default:
                throw new FormatException(PdfNamedAction.b("", 2));
        }
    }

    /// <summary>
    /// Decodes symbols of the current compressed block into the window until free space falls below
    /// MaxMatchLength or the block ends. It returns true when it wrote bytes or a following block
    /// started, and false when nothing came out and no block follows.
    /// </summary>
    private bool InflateBlock()
    {
        // Free space is the window size minus the unread bytes: 1000 unread bytes leave 64535
        // free.
        int free = WindowSize - (int)(writePosition - readPosition);
        bool dataWritten = false;

        while (free >= MaxMatchLength)
        {
            int symbol;

            // Symbols 0..255 are literal bytes; any other value, including a -1 from the tree,
            // leaves this loop.
            while (((symbol = EXPLEN_CODES.afwz(this)) & -256) == 0)
            {
                EXPLEN[writePosition % WindowSize] = (byte)symbol;
                writePosition++;
                dataWritten = true;

                // Returning with fewer than 258 bytes free lets the caller drain the window before
                // any more decoding.
                if (--free < MaxMatchLength)
                {
                    return true;
                }
            }

            // Symbol 256 ends the block, and a negative symbol also lands here. The next header is
            // read at once, so the following call continues with the new block.
            if (symbol < FirstLengthCode)
            {
                bool hasBlock = ReadBlockHeader();
                blockAvailable = hasBlock;
                return dataWritten | hasBlock;
            }

            if (symbol > LastLengthCode)
            {
                throw new FormatException(PdfNamedAction.b("", 16));
            }

            // Symbol 265 gives index 8, which is base 11 plus 1 extra bit, so the length is 11 or
            // 12.
            int length = CPLENB[symbol - FirstLengthCode];
            int extraBits = CPLEXTB[symbol - FirstLengthCode];

            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);

                if (extra < 0)
                {
                    throw new FormatException(PdfNamedAction.b("", 16));
                }

                length += extra;
            }

            symbol = EXPLEX1_CODES.afwz(this);

            if (symbol < 0 || symbol >= EXPLENB.Length)
            {
                throw new FormatException(PdfNamedAction.b("", 16));
            }

            // Distance symbol 4 gives base 5 plus 1 extra bit, so the distance is 5 or 6.
            int distance = EXPLENB[symbol];
            extraBits = EXPLEXTB[symbol];

            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);

                if (extra < 0)
                {
                    throw new FormatException(PdfNamedAction.b("", 16));
                }

                distance += extra;
            }

            // Copying byte by byte lets a distance shorter than the length repeat bytes written
            // earlier in the same copy: distance 1 with length 4 writes the last byte four times.
            // The modulo wraps both positions around the window.
            for (int i = 0; i < length; i++)
            {
                EXPLEN[writePosition % WindowSize] = EXPLEN[(writePosition - distance) % WindowSize];
                writePosition++;
                free--;
            }

            dataWritten = true;
        }

        return dataWritten;
    }

    /// <summary>
    /// Fills buffer with up to count decompressed bytes and returns how many it copied. The result
    /// is smaller only when the data runs out or decoding stops.
    /// </summary>
    public int ReadDecompressed(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }

        if (offset > buffer.Length - 1)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }

        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }

        if (count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
        }

        int requested = count;

        while (count > 0)
        {
            // Unread window bytes go out first. A copy stops at the end of the window array, so a
            // wrapped range takes two passes.
            if (readPosition < writePosition)
            {
                int windowOffset = (int)(readPosition % WindowSize);
                int copied = Math.Min(WindowSize - windowOffset, (int)(writePosition - readPosition));
                copied = Math.Min(copied, count);
                Array.Copy(EXPLEN, windowOffset, buffer, offset, copied);
                readPosition += copied;
                offset += copied;
                count -= copied;
                continue;
            }

            if (!blockAvailable)
            {
                break;
            }

            long start = writePosition;

            // Stored bytes are read straight into the window, again stopping at the end of the
            // array. A short read means the input is truncated.
            if (isStoredBlock)
            {
                if (storedBytesRemaining != 0)
                {
                    int windowOffset = (int)(writePosition % WindowSize);
                    int toRead = Math.Min(storedBytesRemaining, WindowSize - windowOffset);
                    int read = ReadRawBytes(EXPLEN, windowOffset, toRead);

                    if (toRead != read)
                    {
                        throw new FormatException(PdfNamedAction.b("", 0));
                    }

                    storedBytesRemaining -= read;
                    writePosition += read;
                }
                else
                {
                    // When a stored block is used up, decoding moves on to the next block header.
                    blockAvailable = ReadBlockHeader();

                    if (!blockAvailable)
                    {
                        break;
                    }
                }
            }
            else if (!InflateBlock())
            {
                break;
            }

            // Bytes added in this pass feed the checksum in output order. A wrapped range is
            // split: a start at 65000 and an end at 200 update 65000..65534 and then 0..199.
            if (start < writePosition)
            {
                int from = (int)(start % WindowSize);
                int to = (int)(writePosition % WindowSize);

                if (from >= to)
                {
                    UpdateChecksum(EXPLEN, from, WindowSize - from);

                    if (to > 0)
                    {
                        UpdateChecksum(EXPLEN, 0, to);
                    }
                }
                else
                {
                    UpdateChecksum(EXPLEN, from, to - from);
                }
            }
        }

        // Runs once, after the last block is consumed and only for zlib-wrapped data; finished
        // prevents a second trailer read.
        if (!blockAvailable && !finished && !noHeader)
        {
            AlignToByte();

            // The trailer is read only when the last block was compressed and no dynamic block
            // appeared in the stream.
            if (!isStoredBlock && !dynamicBlockRead)
            {
                long storedChecksum = ReadUInt32BigEndian();

                if (storedChecksum != checksum && storedChecksum != UInt32Mask)
                {
                    throw new Exception(PdfNamedAction.b("", 0));
                }
            }

            finished = true;
        }

        // count now holds the part of the request that was left unfilled, so the difference is the
        // number of bytes copied.
        return requested - count;
    }
}
