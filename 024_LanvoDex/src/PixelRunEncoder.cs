/*
 * Reads a flag word and then decodes the grid width, grid height, translation and two matrix
 * terms. Each value is decoded by valueReader from a fresh Int16 buffer that ExecutionTrace.alib
 * fills. The patterns come from the first ImageSheetList. Each grid cell's pattern index is built
 * from bpc decoded bit planes. The chosen pattern is drawn at a position stepped by the matrix
 * terms, with positions kept as values carrying 8 fractional bits. The finished image is either
 * drawn into a target taken from ExecutionLimits.msc or handed to ExecutionTrace.alib, depending
 * on the compressed flag passed to the constructor.
 */
#pragma warning disable 1591

using System;

internal partial class PixelRunEncoder : DecoderBase
{
    internal PixelRunEncoder(ExecutionContext context, Boolean isCompressed) : base(context) {
        flagSet = new FlagSet();
        valueReader = new FlagCodec();
        compressed = isCompressed;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags must run before any GetFlagValue call below, because it loads flagSet.
        ReadFlags();
        var nums = new Int16[4];
        ExecutionTrace.alib(nums);
        var width = valueReader.pgj(nums);
        nums = new Int16[4];
        ExecutionTrace.alib(nums);
        var height = valueReader.pgj(nums);
        nums = new Int16[4];
        ExecutionTrace.alib(nums);
        var tX = valueReader.pgj(nums);
        nums = new Int16[4];
        ExecutionTrace.alib(nums);
        var tY = valueReader.pgj(nums);
        nums = new Int16[2];
        ExecutionTrace.alib(nums);
        var mtx11 = valueReader.pgk(nums);
        nums = new Int16[2];
        ExecutionTrace.alib(nums);
        var mtx22 = valueReader.pgk(nums);
        var imageStreamList = ExecutionLimits.msb();
        var mksr = ExecutionTrace.alif(imageStreamList[0]);
        var mk = (ImageSheetList)mksr;
        var bpc = 0;
        // bpc becomes the number of bits needed to index every pattern. For example, 5 patterns
        // give 1→2→4→8, so bpc is 3. A single pattern gives 0 planes, which leaves every index at
        // 0.
        var comps = 1;
        while (comps < mk.abor())
        {
            bpc++; comps <<= 1;
        }
        var iImage = mk.abos()[0];
        var iw = iImage.ajvz();
        var ih = iImage.ajwa();
        var interpolate = flagSet.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        var colorspace = flagSet.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (!interpolate)
        {
            kip.zne(colorspace, (ColorPalette2)null);
            kip.znf();
        }
        var intent = flagSet.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        iImage = new BlockRecord(pfy, pfz, kip, kio, kiq);
        iImage.ajwa(intent);
        var hasMask = flagSet.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        BlockRecord sMask = null;
        // A mask cell is set to 1 when the pattern placed for that cell would lie entirely outside
        // the pfy × pfz area after the >>8 shift. Cells with a mask value of 1 are skipped when
        // patterns are drawn.
        if (hasMask)
        {
            sMask = new BlockRecord(width, height, kip, kio, kiq);
            sMask.ajwa(0);
            for (var x = 0; x < height; x++)
            {
                for (var y = 0; y < width; y++)
                {
                    var xu = tX + x * mtx22 + y * mtx11;
                    var yp = tY + x * mtx11 - y * mtx22;
                    if ((xu + iw >> 8) <= 0 || (xu >> 8) >= pfy || (yp + ih >> 8) <= 0 || (yp >> 8) >= pfz)
                    {
                        sMask.ajwa(x, y, 1);
                    }
                }
            }
        }
        // The checked multiplication throws OverflowException instead of allocating a wrapped size
        // when width × height exceeds Int32.
        var maskArray = new Int32[checked(width * height)];
        var bufferX = new Int16[4];
        var bufferY = new Int16[4];
        bufferX[0] = (Int16)(colorspace <= 1 ? 3 : 2);
        bufferY[0] = -1;
        bufferX[1] = -3;
        bufferY[1] = -1;
        bufferX[2] = 2;
        bufferY[2] = -2;
        bufferX[3] = -2;
        bufferY[3] = -2;
        // Planes are decoded from the most significant bit down. Each new bit is XORed with the
        // previous lowest bit before it is shifted in. For example, plane bits 1 then 1 give 1,
        // then 1^1=0, so the index is binary 10, which is 2.
        for (var plane = bpc - 1; plane >= 0; plane--)
        {
            var maskStreams = new BlockRecord(width, height, kip, kio, kiq);
            maskStreams.ajwa(interpolate, colorspace, false, hasMask, sMask, bufferX, bufferY, -1);
            var z = 0;
            for (var j = 0; j < height; j++)
            {
                for (var i = 0; i < width; i++)
                {
                    var n = maskStreams.ajwb(i, j) ^ maskArray[z] & 1;
                    maskArray[z] = maskArray[z] << 1 | n;
                    z++;
                }
            }
        }
        var combination = flagSet.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        var index = 0;
        for (var row = 0; row < height; row++)
        {
            var xu = tX + row * mtx22;
            var yp = tY + row * mtx11;
            for (var column = 0; column < width; column++)
            {
                if (!hasMask || sMask.ajwb(row, column) != 1)
                {
                    var patternIndex = maskArray[index];
                    // Out-of-range indices are clamped to the last pattern. For example, 5
                    // patterns with a decoded index of 6 use index 4.
                    if (patternIndex >= mk.abor())
                    {
                        patternIndex = mk.abor() - 1;
                    }
                    var pattern = mk.abos()[patternIndex];
                    iImage.ajwa(pattern, xu >> 8, yp >> 8, combination);
                }
                // Within a row, x advances by mtx11 and y decreases by mtx22 for each column. The
                // row start moves by mtx22 on x and by mtx11 on y.
                xu += mtx11;
                yp -= mtx22;
                index++;
            }
        }
        // In compressed mode the image is drawn into the sink's target using pga, pgb and a
        // flag-selected operation, and the method returns without storing iImage.
        if (compressed)
        {
            var sink = ExecutionTrace.alia(ExecutionLimits.msc());
            var target = sink.sgx();
            var operation = pgc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
            target.ajwa(iImage, pga, pgb, operation);
            return;
        }
        iImage.ajvy = ExecutionLimits.mrw();
        ExecutionTrace.alib(iImage);
    }

    /// <summary>
    /// Loads a short from ExecutionTrace.alij into flagSet. Every later GetFlagValue call reads
    /// from these flags.
    /// </summary>
    private void ReadFlags() {
        short flags = ExecutionTrace.alij();
        flagSet.setFlags(flags);
    }
}
