/*
 * Runs TIFF strip data through codeDecoder: each public hook forwards to a private routine that
 * either inflates raw input into a caller buffer or deflates caller bytes into the context's
 * RawData buffer. When RawData fills, the routine flushes it and reuses it. stateBits records
 * which side is initialised: SetupDecode sets ReadyFlag and SetupEncode sets BusyFlag, each ending
 * the other side first, and Cleanup ends whichever is active. Encoding runs SetupEncode,
 * PreEncode, EncodeData for each chunk, then PostEncode to drain the stream. Decoding runs
 * SetupDecode, PreDecode, then DecodeData.
 */
using LanvoDex.General.Render.Decode.Tiff.Enums;

/// <summary>
/// Codec for TIFF image data compressed with DEFLATE.
/// </summary>
internal class DeflateDecoder : TiffBaseLib
{
    #region Constants

    /// <summary>State bit set once the inflater has been initialised.</summary>
    public const int ReadyFlag = 1;

    /// <summary>State bit set once the deflater has been initialised.</summary>
    public const int BusyFlag = 2;
    #endregion Constants

    #region Fields
    /// <summary>
    /// Passed as the only argument to DeflateInit in PreEncode and SetupEncode. Reset sets it to
    /// -1.
    /// </summary>
    public int currentBlockIndex;
    /// <summary>
    /// Holds 0, ReadyFlag or BusyFlag, never both: each setup clears the value when the other bit
    /// is set, and Cleanup clears it to 0.
    /// </summary>
    public int stateBits;
    public CodeDecoder codeDecoder = new CodeDecoder();

    /// <summary>
    /// Registered with the decode context by every Reset through MergeFieldInfo.
    /// </summary>
    private static readonly TiffField[] TIFF_FIELD_EXT0 =
    {
        new TiffField(TiffTag.ZIPQUALITY, 0, 0, TiffType.NOTYPE, 0, true, false, "ZipQuality")
    };
    /// <summary>
    /// Created once in the constructor and handed to setInputBufferParams on each Reset.
    /// </summary>
    TiffOutputDataStream tiffOutputDataStreamPreviouse;
    #endregion Fields

    #region Constructor

    /// <summary>
    /// Creates the codec for the given image and compression.
    /// </summary>
    public DeflateDecoder(Tiff tif, Compression compression, string modeParam)
        : base(tif, compression, modeParam)
    {
        tiffOutputDataStreamPreviouse = new SlidingWindow();
    }
    #endregion Constructor

    #region Methods

    /// <summary>
    /// Returns the codec to an uninitialised state. Because stateBits is cleared here without
    /// ending any stream, a later setup will not call DeflateEnd or InflateEnd for a stream left
    /// open before the Reset.
    /// </summary>
    public override bool Reset()
    {
        DecodeContext.MergeFieldInfo(TIFF_FIELD_EXT0, TIFF_FIELD_EXT0.Length);
        currentBlockIndex = -1;
        stateBits = 0;
        this.setInputBufferParams(tiffOutputDataStreamPreviouse);
        return true;
    }

    public override bool IsAtEnd()
    {
        return true;
    }

    public override bool IsDone()
    {
        return true;
    }

    public override bool TryDecodeLiteral(short s)
    {
        return PreDecode(s);
    }

    public override bool TryDecodeLength(short s)
    {
        return PreEncode(s);
    }

    public override bool IsComplete()
    {
        return PostEncode();
    }

    public override void Flush()
    {
        Cleanup();
    }

    public override bool Finish()
    {
        return SetupDecode();
    }

    public override bool DecodeBlock(byte[] buf, int bufOffset, int count, short s)
    {
        return DecodeData(buf, bufOffset, count, s);
    }

    public override bool DecodeStream(byte[] buf, int bufOffset, int count, short s)
    {
        return DecodeData(buf, bufOffset, count, s);
    }

    public override bool ReadBlock(byte[] buf, int bufOffset, int count, short s)
    {
        return DecodeData(buf, bufOffset, count, s);
    }

    public override bool HasPendingOutput()
    {
        return SetupEncode();
    }

    public override bool DecodeRange(byte[] bp, int bpOffset, int cc, short s)
    {
        return EncodeData(bp, bpOffset, cc, s);
    }

    public override bool DecodeSegment(byte[] bp, int bpOffset, int cc, short s)
    {
        return EncodeData(bp, bpOffset, cc, s);
    }

    public override bool DecodeChunk(byte[] bp, int bpOffset, int cc, short s)
    {
        return EncodeData(bp, bpOffset, cc, s);
    }

    /// <summary>
    /// BusyFlag is tested first. Since only one bit is ever set, exactly the active stream is
    /// ended.
    /// </summary>
    private void Cleanup()
    {
        CleanupPredictor();
        if ((stateBits & BusyFlag) != 0)
        {
            codeDecoder.DeflateEnd();
            stateBits = 0;
        }
        else if ((stateBits & ReadyFlag) != 0)
        {
            codeDecoder.InflateEnd();
            stateBits = 0;
        }
    }

    /// <summary>
    /// Inflates the pending input into <paramref name="buf"/>.
    /// </summary>
    private bool DecodeData(byte[] buf, int bufOffset, int numBytesToDecode, short s)
    {
        // Output goes straight into the caller's buffer, so success means exactly numBytesToDecode
        // bytes were written from bufOffset.
        codeDecoder.NextOut = buf;
        codeDecoder.NextOutIndex = bufOffset;
        codeDecoder.AvailOut = numBytesToDecode;

        do
        {
            // Status 1 ends the loop even if output space remains, which the check below then
            // reports. Status -3 is reported, and the loop continues only if InflateSync returns
            // 0. Any other nonzero status fails at once.
            int lastState = codeDecoder.Inflate(1);
            if (lastState == 1)
            {
                break;
            }

            if (lastState == -3)
            {
                Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                    new object[] { DecodeContext.FileName, DecodeContext.Row, codeDecoder.Message });
                if (codeDecoder.InflateSync() != 0)
                {
                    return false;
                }
            }
            else if (lastState != 0)
            {
                Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                    new object[] { DecodeContext.FileName, codeDecoder.Message });
                return false;
            }
        }
        while (codeDecoder.AvailOut > 0);

        // For example, asking for 100 bytes when the stream ends after 60 leaves AvailOut at 40,
        // and the error reports the row and the 40.
        if (codeDecoder.AvailOut != 0)
        {
            Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                new object[] { DecodeContext.FileName, DecodeContext.Row, codeDecoder.AvailOut });
            return false;
        }

        return true;
    }

    /// <summary>
    /// Deflates <paramref name="cc"/> bytes of <paramref name="bp"/> into the raw data buffer.
    /// </summary>
    private bool EncodeData(byte[] bp, int bpOffset, int cc, short s)
    {
        // Input comes from the caller, and output goes to the RawData buffer that PreEncode
        // pointed codeDecoder at.
        codeDecoder.NextIn = bp;
        codeDecoder.NextInIndex = bpOffset;
        codeDecoder.AvailIn = cc;

        do
        {
            if (codeDecoder.Deflate(0) != 0)
            {
                Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                    new object[] { DecodeContext.FileName, codeDecoder.Message });
                return false;
            }

            // A full buffer is flushed whole (RawCc = RawDataSize), then reused from index 0 with
            // full space.
            if (codeDecoder.AvailOut == 0)
            {
                DecodeContext.RawCc = DecodeContext.RawDataSize;
                DecodeContext.FlushData();
                codeDecoder.NextOut = DecodeContext.RawData;
                codeDecoder.NextOutIndex = 0;
                codeDecoder.AvailOut = DecodeContext.RawDataSize;
            }
        }
        while (codeDecoder.AvailIn > 0);

        return true;
    }

    private bool PostEncode()
    {
        // No more input is given, and Deflate(4) is repeated until it returns 1. Each pass flushes
        // only what was produced: with RawDataSize 8192 and AvailOut 8000, RawCc is 192. When
        // AvailOut still equals RawDataSize, nothing was produced, so there is no flush.
        codeDecoder.AvailIn = 0;
        int state;
        do
        {
            state = codeDecoder.Deflate(4);
            switch (state)
            {
                case 0:
                case 1:
                    if (codeDecoder.AvailOut != DecodeContext.RawDataSize)
                    {
                        DecodeContext.RawCc = DecodeContext.RawDataSize - codeDecoder.AvailOut;
                        DecodeContext.FlushData();
                        codeDecoder.NextOut = DecodeContext.RawData;
                        codeDecoder.NextOutIndex = 0;
                        codeDecoder.AvailOut = DecodeContext.RawDataSize;
                    }
                    break;
                default:
                    Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                        new object[] { DecodeContext.FileName, codeDecoder.Message });
                    return false;
            }
        }
        while (state != 1);

        return true;
    }

    /// <summary>
    /// Setup runs through InvokeSetupDecode only while ReadyFlag is clear. The input is then the
    /// RawCc bytes of RawData from index 0, and InflateInit runs again for each call, with 0
    /// meaning success.
    /// </summary>
    private bool PreDecode(short s)
    {
        if ((stateBits & ReadyFlag) == 0)
        {
            InvokeSetupDecode();
        }

        codeDecoder.NextIn = DecodeContext.RawData;
        codeDecoder.NextInIndex = 0;
        codeDecoder.AvailIn = DecodeContext.RawCc;
        return codeDecoder.InflateInit() == 0;
    }

    private bool PreEncode(short s)
    {
        // This is an equality test, so a stateBits of 0 or ReadyFlag both trigger encode setup
        // before the output buffer is reset.
        if (stateBits != BusyFlag)
        {
            InvokeSetupEncode();
        }

        codeDecoder.NextOut = DecodeContext.RawData;
        codeDecoder.NextOutIndex = 0;
        codeDecoder.AvailOut = DecodeContext.RawDataSize;
        return codeDecoder.DeflateInit(currentBlockIndex) == 0;
    }

    /// <summary>
    /// An active deflate stream is ended before inflate is initialised. On failure, ReadyFlag stays
    /// clear, so PreDecode will try setup again.
    /// </summary>
    private bool SetupDecode()
    {
        if ((stateBits & BusyFlag) != 0)
        {
            codeDecoder.DeflateEnd();
            stateBits = 0;
        }

        if (codeDecoder.InflateInit() != 0)
        {
            Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                new object[] { DecodeContext.FileName, codeDecoder.Message });
            return false;
        }

        stateBits |= ReadyFlag;
        return true;
    }

    /// <summary>
    /// Mirror of SetupDecode: an active inflate stream is ended first, and BusyFlag is set only
    /// after DeflateInit returns 0.
    /// </summary>
    private bool SetupEncode()
    {
        if ((stateBits & ReadyFlag) != 0)
        {
            codeDecoder.InflateEnd();
            stateBits = 0;
        }

        if (codeDecoder.DeflateInit(currentBlockIndex) != 0)
        {
            Tiff.ErrorExt(DecodeContext, DecodeContext.ClientData, "", "",
                new object[] { DecodeContext.FileName, codeDecoder.Message });
            return false;
        }

        stateBits |= BusyFlag;
        return true;
    }

    #endregion Methods
}
