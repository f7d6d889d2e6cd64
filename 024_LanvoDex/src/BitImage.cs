/// <summary>
/// Holds a one-bit-per-pixel image of fixed width in a row-major BitArray and decodes content into
/// it. DecodeRows fills rows either from lists of change positions read through bitStream or pixel
/// by pixel from probabilityModel, using one of four neighbourhood templates. DecodeRegion decodes
/// each pixel using neighbouring pixels of a second image placed at an offset. DecodeTile fills the
/// image with a default value and then draws symbol images strip by strip through Overlay,
/// optionally decoding a modified copy of each symbol with DecodeRegion first. All pixel access
/// goes through SetPixel/SetBit and GetPixel: a write whose flat index is outside the array is
/// ignored, and such a read returns 0. ToPackedBytes, Crop and Resize then turn the result into
/// padded bytes, a sub-image, or a taller or shorter image.
/// </summary>
internal class BitImage
{
    /// <summary>
    /// Columns per row, and also the stride of the flat index y * width + x. Resize changes only
    /// the height, so this stays fixed once pixels exist.
    /// </summary>
    private int width;

    private int height;

    /// <summary>
    /// Bytes per packed row in ToPackedBytes: the width rounded up to whole bytes, e.g. width 10
    /// gives (10 + 7) &gt;&gt; 3 = 2.
    /// </summary>
    private int bytesPerRow;

    /// <summary>
    /// One entry per pixel at index y * width + x, where true means pixel value 1. Resize replaces
    /// the whole array.
    /// </summary>
    private System.Collections.BitArray bits;

    /// <summary>
    /// Passed on, together with the two readers below, to every image this one creates (Crop, and
    /// the refined symbols in DecodeTile), so they all share one model and one input position.
    /// </summary>
    private ProbabilityModel probabilityModel;

    private ArrayReader arrayReader;

    private BitStream bitStream;

    /// <summary>
    /// Packs the context registers used by the decoders. Each image creates its own.
    /// </summary>
    private BitPacker bitPacker;

    internal int Spare;

    /// <summary>
    /// Rejects a negative width or height, and any pair whose product exceeds int.MaxValue. The
    /// product is taken in long so that it cannot wrap: 70000 by 70000 is about 4.9e9 and is
    /// rejected. A zero size is allowed and gives an empty image. The new BitArray starts all
    /// false, so every pixel starts at 0.
    /// </summary>
    internal BitImage(int width, int height, ProbabilityModel probabilityModel, ArrayReader arrayReader, BitStream bitStream)
    {
        if (width < 0)
        {
            throw new System.ArgumentOutOfRangeException("width");
        }
        if (height < 0 || (long)width * height > int.MaxValue)
        {
            throw new System.ArgumentOutOfRangeException("height");
        }
        this.bitPacker = new BitPacker();
        this.width = width;
        this.height = height;
        this.probabilityModel = probabilityModel;
        this.arrayReader = arrayReader;
        this.bitStream = bitStream;
        // Adding 7 before the shift rounds up, so width 8 needs 1 byte and width 9 needs 2. The
        // long cast keeps a width near int.MaxValue from wrapping.
        this.bytesPerRow = (int)((long)width + 7 >> 3);
        this.bits = new System.Collections.BitArray(width * height);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Width()
    {
        return this.width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Height()
    {
        return this.height;
    }

    /// <summary>
    /// Decodes all rows into this image. Decoding writes only pixels that come out as 1, plus the
    /// rows copied by typical prediction, so the image is expected to start cleared. With useMmr
    /// set, the template, typical, skip and adaptive arguments are not read. Otherwise
    /// mmrDataLength is not read. adaptiveX and adaptiveY hold offsets of adaptive pixels relative
    /// to the current pixel: template 0 reads four entries and templates 1 to 3 read one.
    /// </summary>
    internal void DecodeRows(bool useMmr, int template, bool typicalPrediction, bool useSkip, BitImage skipImage, short[] adaptiveX, short[] adaptiveY, int mmrDataLength)
    {
        if (useMmr)
        {
            // ahor is called once, before any row is decoded.
            this.bitStream.ahor();
            // Each line holds ascending columns where the pixel value changes. An even-indexed
            // entry starts a run of 1s and the next odd entry ends it. The two extra slots leave
            // room for the width sentinels.
            int[] referenceLine = new int[this.width + 2];
            int[] codingLine = new int[this.width + 2];
            // Seeding the coding line with two width sentinels makes the first reference line
            // empty, so the row above row 0 counts as all 0.
            codingLine[0] = codingLine[1] = this.width;
            for (int row = 0; row < this.height; row++)
            {
                // Copies the previous row's changes up to the first entry at or past width, then
                // closes the list with two sentinels. The lookups at refIndex + 1 therefore stay
                // inside the list.
                int index = 0;
                while (codingLine[index] < this.width)
                {
                    referenceLine[index] = codingLine[index];
                    index++;
                }
                referenceLine[index] = referenceLine[index + 1] = this.width;
                // refIndex walks the reference line, codingIndex counts the entries written for
                // this row, and position is the current column. Every mode below moves position
                // on, and the row ends once position reaches width.
                int refIndex = 0;
                int codingIndex = 0;
                int position = 0;
                do
                {
                    // Mode values from ahot: 0 skips past a pair of reference changes without
                    // recording anything. 1 records two explicit runs. 2 to 8 record one change at
                    // the reference change offset by 0, +1, -1, +2, -2, +3 and -3 respectively.
                    // Any other value changes nothing.
                    int mode = this.bitStream.ahot();
                    switch (mode)
                    {
                        case 0:
                            // Mode 0 moves position to the second of the next two reference
                            // changes. For example, reference [4, 9, ...] with refIndex 0 puts
                            // position at 9 and refIndex at 2. Nothing is added to codingLine, so
                            // the current colour carries on.
                            if (referenceLine[refIndex] < this.width)
                            {
                                position = referenceLine[refIndex + 1];
                                refIndex += 2;
                            }
                            break;
                        case 1:
                        {
                            int run1 = 0;
                            int run2 = 0;
                            int chunk;
                            // The parity of codingIndex gives the colour at position, and an even
                            // count means the next run is of 0s. With an even count the first run
                            // is read with ahou and the second with ahov; with an odd count the
                            // order is reversed.
                            if ((codingIndex & 1) == 0)
                            {
                                do
                                {
                                    // A run is the sum of its chunks, and a chunk of 64 or more
                                    // means another chunk follows. For example, chunks 128 then 5
                                    // give a run of 133.
                                    run1 += chunk = this.bitStream.ahou();
                                }
                                while (chunk >= 64);
                                do
                                {
                                    run2 += chunk = this.bitStream.ahov();
                                }
                                while (chunk >= 64);
                            }
                            else
                            {
                                do
                                {
                                    run1 += chunk = this.bitStream.ahov();
                                }
                                while (chunk >= 64);
                                do
                                {
                                    run2 += chunk = this.bitStream.ahou();
                                }
                                while (chunk >= 64);
                            }
                            // When both runs are zero, no change is recorded and position stays
                            // where it is.
                            if (run1 > 0 || run2 > 0)
                            {
                                codingLine[codingIndex++] = position = position + run1;
                                codingLine[codingIndex++] = position = position + run2;
                                // Steps refIndex by two, which keeps its parity and so its colour,
                                // until the reference change lies right of position. The next mode
                                // then measures from a change further along.
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                                {
                                    refIndex += 2;
                                }
                            }
                            break;
                        }
                        case 2:
                            // Mode 2 puts the change exactly on the reference change. refIndex
                            // moves one step past it unless it already sits on a sentinel.
                            codingLine[codingIndex++] = position = referenceLine[refIndex];
                            if (referenceLine[refIndex] < this.width)
                            {
                                refIndex++;
                            }
                            break;
                        case 3:
                            // Mode 3 puts the change one column right of the reference change,
                            // e.g. a reference change at 6 gives a change at 7. The loop below
                            // then drops any reference changes at or left of 7.
                            codingLine[codingIndex++] = position = referenceLine[refIndex] + 1;
                            if (referenceLine[refIndex] < this.width)
                            {
                                refIndex++;
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                                {
                                    refIndex += 2;
                                }
                            }
                            break;
                        case 4:
                            try
                            {
                                // Mode 4 puts the change one column left of the reference change.
                                // refIndex steps back one, or forward one when it is already at 0,
                                // before the skip loop runs.
                                codingLine[codingIndex++] = position = referenceLine[refIndex] - 1;
                                if (refIndex <= 0)
                                {
                                    refIndex++;
                                }
                                else
                                {
                                    refIndex--;
                                }
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                                {
                                    refIndex += 2;
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case 5:
                            // Modes 5 and 7 work like mode 3 with offsets of +2 and +3.
                            codingLine[codingIndex++] = position = referenceLine[refIndex] + 2;
                            if (referenceLine[refIndex] < this.width)
                            {
                                refIndex++;
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                                {
                                    refIndex += 2;
                                }
                            }
                            break;
                        case 6:
                            // Modes 6 and 8 work like mode 4 with offsets of -2 and -3, including
                            // the step forward when refIndex is 0.
                            codingLine[codingIndex++] = position = referenceLine[refIndex] - 2;
                            if (refIndex <= 0)
                            {
                                refIndex++;
                            }
                            else
                            {
                                refIndex--;
                            }
                            while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                            {
                                refIndex += 2;
                            }
                            break;
                        case 7:
                            codingLine[codingIndex++] = position = referenceLine[refIndex] + 3;
                            if (referenceLine[refIndex] < this.width)
                            {
                                refIndex++;
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                                {
                                    refIndex += 2;
                                }
                            }
                            break;
                        case 8:
                            codingLine[codingIndex++] = position = referenceLine[refIndex] - 3;
                            if (refIndex <= 0)
                            {
                                refIndex++;
                            }
                            else
                            {
                                refIndex--;
                            }
                            while (referenceLine[refIndex] <= position && referenceLine[refIndex] < this.width)
                            {
                                refIndex += 2;
                            }
                            break;
                    }
                }
                while (position < this.width);
                // Closing the row's list with width stops both the fill loop below and the copy
                // into the next row's reference line.
                codingLine[codingIndex++] = this.width;
                // Sets pixels from each even entry up to, but not including, the following odd
                // entry. With width 8 and entries [3, 5, 8], columns 3 and 4 become 1, and the
                // loop stops at entry 8.
                for (int change = 0; codingLine[change] < this.width; change += 2)
                {
                    for (int column = codingLine[change]; column < codingLine[change + 1]; column++)
                    {
                        this.SetPixel(column, row, 1);
                    }
                }
            }
            // A negative mmrDataLength calls the parameterless ahos. Otherwise the length is
            // passed to ahos. Both cases return before the template path below.
            if (mmrDataLength < 0)
            {
                this.bitStream.ahos();
                return;
            }
            this.bitStream.ahos(mmrDataLength);
            return;
        }

        // Each window is positioned with the two-argument ajju at the start of a row and then read
        // with the no-argument ajju as the row goes on. The windows are bound to this image, so
        // they see pixels already decoded.
        ContextWindow line1Window = new ContextWindow(this);
        ContextWindow line2Window = new ContextWindow(this);
        ContextWindow adaptive1Window = new ContextWindow(this);
        ContextWindow adaptive2Window = new ContextWindow(this);
        ContextWindow adaptive3Window = new ContextWindow(this);
        ContextWindow adaptive4Window = new ContextWindow(this);
        // Fixed context for decoding each row's typical flag. There is one value per template; any
        // other template keeps 0.
        long typicalContext = 0L;
        if (typicalPrediction)
        {
            switch (template)
            {
                case 0:
                    typicalContext = 14675L;
                    break;
                case 1:
                    typicalContext = 1946L;
                    break;
                case 2:
                    typicalContext = 227L;
                    break;
                case 3:
                    typicalContext = 394L;
                    break;
            }
        }
        // Persists across rows and flips whenever a row's decoded flag is nonzero. A run of
        // repeated rows therefore keeps it true while each of those rows decodes a 0 flag.
        bool lineTypical = false;
        long line1;
        long line2;
        long line3;
        long context;
        int pixel;
        for (int row = 0; row < this.height; row++)
        {
            if (typicalPrediction)
            {
                int bit = this.probabilityModel.abno(typicalContext, this.probabilityModel.abnl());
                if (bit != 0)
                {
                    lineTypical = !lineTypical;
                }
                if (lineTypical)
                {
                    // A typical row is a copy of the row above and decodes no pixels. For row 0
                    // the source row is -1, whose negative indexes read as 0 through GetPixel.
                    this.CopyRow(row, row - 1);
                    continue;
                }
            }
            switch (template)
            {
                case 0:
                    // Template 0: line1 takes pixels from two rows up and gets two reads before
                    // the loop. line2 takes the row above and gets three reads. line3 collects the
                    // pixels already decoded in this row and starts at 0 for column 0.
                    line1Window.ajju(0, row - 2);
                    line1 = line1Window.ajju();
                    line1 = this.bitPacker.pym(line1, 1, 0) | line1Window.ajju();
                    line2Window.ajju(0, row - 1);
                    line2 = line2Window.ajju();
                    line2 = this.bitPacker.pym(line2, 1, 0) | line2Window.ajju();
                    line2 = this.bitPacker.pym(line2, 1, 0) | line2Window.ajju();
                    line3 = 0L;
                    // Each of the four adaptive pixels has its own offset: adaptiveY is added to
                    // the row, and adaptiveX is used as the window's start column.
                    adaptive1Window.ajju((int)adaptiveX[0], row + adaptiveY[0]);
                    adaptive2Window.ajju((int)adaptiveX[1], row + adaptiveY[1]);
                    adaptive3Window.ajju((int)adaptiveX[2], row + adaptiveY[2]);
                    adaptive4Window.ajju((int)adaptiveX[3], row + adaptiveY[3]);
                    for (int column = 0; column < this.width; column++)
                    {
                        // The four adaptive pixels sit directly in bits 3 to 0 through the shifts.
                        // The three registers go in through pym at offsets 13, 8 and 4, and the
                        // masks below keep them 3, 5 and 4 bits wide.
                        context = this.bitPacker.pym(line1, 13, 0) | this.bitPacker.pym(line2, 8, 0) | this.bitPacker.pym(line3, 4, 0) | adaptive1Window.ajju() << 3 | adaptive2Window.ajju() << 2 | adaptive3Window.ajju() << 1 | adaptive4Window.ajju();
                        // A pixel set in skipImage is not decoded and not written. Its 0 still
                        // enters line3, so the next pixel's context sees a 0 in that place.
                        if (useSkip && skipImage.GetPixel(column, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = this.probabilityModel.abno(context, this.probabilityModel.abnl());
                            if (pixel != 0)
                            {
                                this.SetPixel(column, row, 1);
                            }
                        }
                        // The masks bound each register (7 keeps three bits, 31 five, 15 four).
                        // Without them, older pixels would carry into the higher context fields.
                        line1 = (this.bitPacker.pym(line1, 1, 0) | line1Window.ajju()) & 7L;
                        line2 = (this.bitPacker.pym(line2, 1, 0) | line2Window.ajju()) & 31L;
                        line3 = (this.bitPacker.pym(line3, 1, 0) | pixel) & 15L;
                    }
                    break;
                // Template 1: three reads before the loop for each row above and one adaptive
                // pixel. The masks keep 4, 5 and 3 bits, placed through pym at offsets 9, 4 and 1,
                // with the adaptive pixel at bit 0.
                case 1:
                    line1Window.ajju(0, row - 2);
                    line1 = line1Window.ajju();
                    line1 = this.bitPacker.pym(line1, 1, 0) | line1Window.ajju();
                    line1 = this.bitPacker.pym(line1, 1, 0) | line1Window.ajju();
                    line2Window.ajju(0, row - 1);
                    line2 = line2Window.ajju();
                    line2 = this.bitPacker.pym(line2, 1, 0) | line2Window.ajju();
                    line2 = this.bitPacker.pym(line2, 1, 0) | line2Window.ajju();
                    line3 = 0L;
                    adaptive1Window.ajju((int)adaptiveX[0], row + adaptiveY[0]);
                    for (int column = 0; column < this.width; column++)
                    {
                        context = this.bitPacker.pym(line1, 9, 0) | this.bitPacker.pym(line2, 4, 0) | this.bitPacker.pym(line3, 1, 0) | adaptive1Window.ajju();
                        if (useSkip && skipImage.GetPixel(column, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = this.probabilityModel.abno(context, this.probabilityModel.abnl());
                            if (pixel != 0)
                            {
                                this.SetPixel(column, row, 1);
                            }
                        }
                        line1 = (this.bitPacker.pym(line1, 1, 0) | line1Window.ajju()) & 15L;
                        line2 = (this.bitPacker.pym(line2, 1, 0) | line2Window.ajju()) & 31L;
                        line3 = (this.bitPacker.pym(line3, 1, 0) | pixel) & 7L;
                    }
                    break;
                // Template 2: two reads before the loop for each row above and one adaptive pixel.
                // The masks keep 3, 4 and 2 bits, placed at offsets 7, 3 and 1.
                case 2:
                    line1Window.ajju(0, row - 2);
                    line1 = line1Window.ajju();
                    line1 = this.bitPacker.pym(line1, 1, 0) | line1Window.ajju();
                    line2Window.ajju(0, row - 1);
                    line2 = line2Window.ajju();
                    line2 = this.bitPacker.pym(line2, 1, 0) | line2Window.ajju();
                    line3 = 0L;
                    adaptive1Window.ajju((int)adaptiveX[0], row + adaptiveY[0]);
                    for (int column = 0; column < this.width; column++)
                    {
                        context = this.bitPacker.pym(line1, 7, 0) | this.bitPacker.pym(line2, 3, 0) | this.bitPacker.pym(line3, 1, 0) | adaptive1Window.ajju();
                        if (useSkip && skipImage.GetPixel(column, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = this.probabilityModel.abno(context, this.probabilityModel.abnl());
                            if (pixel != 0)
                            {
                                this.SetPixel(column, row, 1);
                            }
                        }
                        line1 = (this.bitPacker.pym(line1, 1, 0) | line1Window.ajju()) & 7L;
                        line2 = (this.bitPacker.pym(line2, 1, 0) | line2Window.ajju()) & 15L;
                        line3 = (this.bitPacker.pym(line3, 1, 0) | pixel) & 3L;
                    }
                    break;
                // Template 3 uses only the row above (two reads before the loop, five bits kept)
                // and four bits of the current row. These are placed at offsets 5 and 1, with one
                // adaptive pixel at bit 0.
                case 3:
                    line2Window.ajju(0, row - 1);
                    line2 = line2Window.ajju();
                    line2 = this.bitPacker.pym(line2, 1, 0) | line2Window.ajju();
                    line3 = 0L;
                    adaptive1Window.ajju((int)adaptiveX[0], row + adaptiveY[0]);
                    for (int column = 0; column < this.width; column++)
                    {
                        context = this.bitPacker.pym(line2, 5, 0) | this.bitPacker.pym(line3, 1, 0) | adaptive1Window.ajju();
                        if (useSkip && skipImage.GetPixel(column, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = this.probabilityModel.abno(context, this.probabilityModel.abnl());
                            if (pixel != 0)
                            {
                                this.SetPixel(column, row, 1);
                            }
                        }
                        line2 = (this.bitPacker.pym(line2, 1, 0) | line2Window.ajju()) & 31L;
                        line3 = (this.bitPacker.pym(line3, 1, 0) | pixel) & 15L;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes each pixel of this image from its own neighbours and from reference, where pixel (x,
    /// y) here lines up with reference pixel (x - offsetX, y - offsetY). Apart from typical
    /// prediction, only pixels that come out as 1 are written, so the image is expected to start
    /// cleared. Template 0 reads two adaptive offsets: index 0 in this image and index 1 in
    /// reference. Any other template value uses the smaller layout, which reads no adaptive
    /// offsets.
    /// </summary>
    internal void DecodeRegion(int template, bool typicalPrediction, BitImage reference, int offsetX, int offsetY, short[] adaptiveX, short[] adaptiveY)
    {
        // Fixed context for each row's typical flag, decoded with abnm() just like the pixels.
        long typicalContext;
        if (template == 0)
        {
            typicalContext = 16L;
        }
        else
        {
            typicalContext = 8L;
        }
        ContextWindow aboveWindow = new ContextWindow(this);
        ContextWindow leftWindow = new ContextWindow(this);
        ContextWindow refAboveWindow = new ContextWindow(reference);
        ContextWindow refWindow = new ContextWindow(reference);
        ContextWindow refBelowWindow = new ContextWindow(reference);
        ContextWindow adaptiveWindow = new ContextWindow(this);
        // For template 0, the second adaptive pixel is read from reference rather than from this
        // image.
        ContextWindow refAdaptiveWindow = new ContextWindow(template == 0 ? reference : this);
        // These three windows read the reference rows above, at and below the matching row, for
        // the typical check on each pixel.
        ContextWindow typicalAboveWindow = new ContextWindow(reference);
        ContextWindow typicalWindow = new ContextWindow(reference);
        ContextWindow typicalBelowWindow = new ContextWindow(reference);
        long aboveBits;
        long refAboveBits = 0L;
        long refBits;
        long refBelowBits;
        long typicalAboveBits;
        long typicalBits;
        long typicalBelowBits;
        long context;
        bool lineTypical = false;
        for (int row = 0; row < this.height; row++)
        {
            if (template == 0)
            {
                // The left window starts at column -1 so that it trails the current pixel. The
                // reference windows start at -offsetX or -1 - offsetX. ref and refBelow get two
                // reads before the loop; above and refAbove get one.
                aboveWindow.ajju(0, row - 1);
                aboveBits = aboveWindow.ajju();
                leftWindow.ajju(-1, row);
                refAboveWindow.ajju(-offsetX, row - 1 - offsetY);
                refAboveBits = refAboveWindow.ajju();
                refWindow.ajju(-1 - offsetX, row - offsetY);
                refBits = refWindow.ajju();
                refBits = this.bitPacker.pym(refBits, 1, 0) | refWindow.ajju();
                refBelowWindow.ajju(-1 - offsetX, row + 1 - offsetY);
                refBelowBits = refBelowWindow.ajju();
                refBelowBits = this.bitPacker.pym(refBelowBits, 1, 0) | refBelowWindow.ajju();
                adaptiveWindow.ajju((int)adaptiveX[0], row + adaptiveY[0]);
                refAdaptiveWindow.ajju(adaptiveX[1] - offsetX, row + adaptiveY[1] - offsetY);
            }
            else
            {
                // In the smaller layout, refAbove gets no read before the loop. Only one of its
                // pixels is read per column, directly inside the context.
                aboveWindow.ajju(0, row - 1);
                aboveBits = aboveWindow.ajju();
                leftWindow.ajju(-1, row);
                refAboveWindow.ajju(-offsetX, row - 1 - offsetY);
                refWindow.ajju(-1 - offsetX, row - offsetY);
                refBits = refWindow.ajju();
                refBits = this.bitPacker.pym(refBits, 1, 0) | refWindow.ajju();
                refBelowWindow.ajju(-offsetX, row + 1 - offsetY);
                refBelowBits = refBelowWindow.ajju();
            }
            // Reset every row. When typicalPrediction is off they stay 0 and are never compared.
            typicalAboveBits = 0L;
            typicalBits = 0L;
            typicalBelowBits = 0L;
            if (typicalPrediction)
            {
                // Each typical window starts one column left of the matching reference column and
                // gets three reads before the loop. The loop keeps three bits of each.
                typicalAboveWindow.ajju(-1 - offsetX, row - 1 - offsetY);
                typicalAboveBits = typicalAboveWindow.ajju();
                typicalAboveBits = this.bitPacker.pym(typicalAboveBits, 1, 0) | typicalAboveWindow.ajju();
                typicalAboveBits = this.bitPacker.pym(typicalAboveBits, 1, 0) | typicalAboveWindow.ajju();
                typicalWindow.ajju(-1 - offsetX, row - offsetY);
                typicalBits = typicalWindow.ajju();
                typicalBits = this.bitPacker.pym(typicalBits, 1, 0) | typicalWindow.ajju();
                typicalBits = this.bitPacker.pym(typicalBits, 1, 0) | typicalWindow.ajju();
                typicalBelowWindow.ajju(-1 - offsetX, row + 1 - offsetY);
                typicalBelowBits = typicalBelowWindow.ajju();
                typicalBelowBits = this.bitPacker.pym(typicalBelowBits, 1, 0) | typicalBelowWindow.ajju();
                typicalBelowBits = this.bitPacker.pym(typicalBelowBits, 1, 0) | typicalBelowWindow.ajju();
                // Decoded after the windows are positioned. A nonzero flag flips lineTypical,
                // which carries on into later rows.
                if (this.probabilityModel.abno(typicalContext, this.probabilityModel.abnm()) != 0)
                {
                    lineTypical = !lineTypical;
                }
            }
            if (template == 0)
            {
                for (int column = 0; column < this.width; column++)
                {
                    aboveBits = (this.bitPacker.pym(aboveBits, 1, 0) | aboveWindow.ajju()) & 3L;
                    refAboveBits = (this.bitPacker.pym(refAboveBits, 1, 0) | refAboveWindow.ajju()) & 3L;
                    refBits = (this.bitPacker.pym(refBits, 1, 0) | refWindow.ajju()) & 7L;
                    refBelowBits = (this.bitPacker.pym(refBelowBits, 1, 0) | refBelowWindow.ajju()) & 7L;
                    if (typicalPrediction)
                    {
                        typicalAboveBits = (this.bitPacker.pym(typicalAboveBits, 1, 0) | typicalAboveWindow.ajju()) & 7L;
                        typicalBits = (this.bitPacker.pym(typicalBits, 1, 0) | typicalWindow.ajju()) & 7L;
                        typicalBelowBits = (this.bitPacker.pym(typicalBelowBits, 1, 0) | typicalBelowWindow.ajju()) & 7L;
                        // While lineTypical is set, a uniform 3 by 3 reference neighbourhood
                        // decides the pixel with no decoding: nine 0s write 0 and nine 1s write 1.
                        // A mixed neighbourhood falls through to normal decoding.
                        if (lineTypical && typicalAboveBits == 0L && typicalBits == 0L && typicalBelowBits == 0L)
                        {
                            this.SetPixel(column, row, 0);
                            continue;
                        }
                        if (lineTypical && typicalAboveBits == 7L && typicalBits == 7L && typicalBelowBits == 7L)
                        {
                            this.SetPixel(column, row, 1);
                            continue;
                        }
                    }
                    // Template 0 context layout: above (2 bits, offset 11), the left pixel at bit
                    // 10, refAbove (2 bits, offset 8), ref (3 bits, offset 5), refBelow (3 bits,
                    // offset 2), the adaptive pixel at bit 1 and the reference adaptive pixel at
                    // bit 0.
                    context = this.bitPacker.pym(aboveBits, 11, 0) | leftWindow.ajju() << 10 | this.bitPacker.pym(refAboveBits, 8, 0) | this.bitPacker.pym(refBits, 5, 0) | this.bitPacker.pym(refBelowBits, 2, 0) | adaptiveWindow.ajju() << 1 | refAdaptiveWindow.ajju();
                    // Only a result of exactly 1 writes the pixel; any other result leaves it as
                    // it was.
                    if (this.probabilityModel.abno(context, this.probabilityModel.abnm()) == 1)
                    {
                        this.SetPixel(column, row, 1);
                    }
                }
            }
            else
            {
                for (int column = 0; column < this.width; column++)
                {
                    aboveBits = (this.bitPacker.pym(aboveBits, 1, 0) | aboveWindow.ajju()) & 7L;
                    refBits = (this.bitPacker.pym(refBits, 1, 0) | refWindow.ajju()) & 7L;
                    refBelowBits = (this.bitPacker.pym(refBelowBits, 1, 0) | refBelowWindow.ajju()) & 3L;
                    if (typicalPrediction)
                    {
                        typicalAboveBits = (this.bitPacker.pym(typicalAboveBits, 1, 0) | typicalAboveWindow.ajju()) & 7L;
                        typicalBits = (this.bitPacker.pym(typicalBits, 1, 0) | typicalWindow.ajju()) & 7L;
                        typicalBelowBits = (this.bitPacker.pym(typicalBelowBits, 1, 0) | typicalBelowWindow.ajju()) & 7L;
                        if (lineTypical && typicalAboveBits == 0L && typicalBits == 0L && typicalBelowBits == 0L)
                        {
                            this.SetPixel(column, row, 0);
                            continue;
                        }
                        if (lineTypical && typicalAboveBits == 7L && typicalBits == 7L && typicalBelowBits == 7L)
                        {
                            this.SetPixel(column, row, 1);
                            continue;
                        }
                    }
                    // Smaller layout: above (3 bits, offset 7), the left pixel at bit 6, one
                    // refAbove pixel at bit 5, ref (3 bits, offset 2) and refBelow (2 bits) in the
                    // lowest positions.
                    context = this.bitPacker.pym(aboveBits, 7, 0) | leftWindow.ajju() << 6 | refAboveWindow.ajju() << 5 | this.bitPacker.pym(refBits, 2, 0) | refBelowBits;
                    if (this.probabilityModel.abno(context, this.probabilityModel.abnm()) == 1)
                    {
                        this.SetPixel(column, row, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the image with defaultPixel, then reads symbol instances strip by strip and draws them
    /// with Overlay. useHuffman chooses, for every value, between table reads through arrayReader
    /// and decoderContext and reads from probabilityModel. The T coordinate is the strip position
    /// across strips; S is the position along a strip. A refined instance is built as a new image
    /// by DecodeRegion from the chosen symbol.
    /// </summary>
    internal void DecodeTile(bool useHuffman, bool useRefinement, int instanceCount, int logStripSize, int symbolCount, int[][] symbolCodeTable, int symbolCodeLength, BitImage[] symbols, int defaultPixel, int combinationOperator, bool transposed, int referenceCorner, int separation, int[][] firstSTable, int[][] deltaSTable, int[][] deltaTTable, int[][] refinementWidthTable, int[][] refinementHeightTable, int[][] refinementXTable, int[][] refinementYTable, int[][] refinementSizeTable, int refinementTemplate, short[] refinementAdaptiveX, short[] refinementAdaptiveY, DecoderContext decoderContext)
    {
        // Strip height in pixels, e.g. logStripSize 2 gives strips 4 high.
        int stripSize = 1 << logStripSize;
        // Any defaultPixel other than 1 clears the image.
        this.SetSingleBit(defaultPixel);
        int stripT;
        if (useHuffman)
        {
            stripT = this.arrayReader.ahpp(deltaTTable).abok();
        }
        else
        {
            stripT = this.probabilityModel.abno(this.probabilityModel.abnr()).abok();
        }
        // The starting strip coordinate is the first decoded value times -stripSize. For example,
        // 3 with stripSize 4 gives -12, and each strip then adds deltaT * stripSize.
        stripT *= -stripSize;
        int instance = 0;
        int firstS = 0;
        // instanceCount is checked only when a new strip begins. Within a strip, instances are
        // read until deltaS reports the end.
        while (instance < instanceCount)
        {
            int deltaT;
            if (useHuffman)
            {
                deltaT = this.arrayReader.ahpp(deltaTTable).abok();
            }
            else
            {
                deltaT = this.probabilityModel.abno(this.probabilityModel.abnr()).abok();
            }
            stripT += deltaT * stripSize;
            int deltaFirstS;
            if (useHuffman)
            {
                deltaFirstS = this.arrayReader.ahpp(firstSTable).abok();
            }
            else
            {
                deltaFirstS = this.probabilityModel.abno(this.probabilityModel.abnt()).abok();
            }
            // firstS accumulates across strips. Each strip starts at the previous strip's first S
            // plus deltaFirstS, not at where the previous strip ended.
            firstS += deltaFirstS;
            int currentS = firstS;
            while (true)
            {
                int currentT;
                // With a strip height of 1, no T offset is read, so every instance sits at stripT.
                if (stripSize == 1)
                {
                    currentT = 0;
                }
                else if (useHuffman)
                {
                    currentT = decoderContext.apau(logStripSize);
                }
                else
                {
                    currentT = this.probabilityModel.abno(this.probabilityModel.abns()).abok();
                }
                int instanceT = stripT + currentT;
                long symbolId;
                if (useHuffman)
                {
                    // A null symbolCodeTable turns the id into a direct apau read of
                    // symbolCodeLength bits.
                    if (symbolCodeTable == null)
                    {
                        symbolId = decoderContext.apau(symbolCodeLength);
                    }
                    else
                    {
                        symbolId = this.arrayReader.ahpp(symbolCodeTable).abok();
                    }
                }
                else
                {
                    symbolId = this.probabilityModel.abob((long)symbolCodeLength, this.probabilityModel.aboa());
                }
                // An id at or past symbolCount draws nothing and does not move currentS, but it
                // still counts as an instance and still reads deltaS.
                if (symbolId < symbolCount)
                {
                    BitImage symbol = null;
                    int refine;
                    if (!useRefinement)
                    {
                        refine = 0;
                    }
                    else if (useHuffman)
                    {
                        refine = decoderContext.apay();
                    }
                    else
                    {
                        refine = this.probabilityModel.abno(this.probabilityModel.abnz()).abok();
                    }
                    if (refine == 0)
                    {
                        // An unrefined instance is drawn straight from the symbols array. Overlay
                        // only reads its source, so the shared symbol is not changed.
                        symbol = symbols[(int)symbolId];
                    }
                    else
                    {
                        int deltaWidth;
                        int deltaHeight;
                        int deltaX;
                        int deltaY;
                        if (useHuffman)
                        {
                            deltaWidth = this.arrayReader.ahpp(refinementWidthTable).abok();
                            deltaHeight = this.arrayReader.ahpp(refinementHeightTable).abok();
                            deltaX = this.arrayReader.ahpp(refinementXTable).abok();
                            deltaY = this.arrayReader.ahpp(refinementYTable).abok();
                            // The value read from refinementSizeTable is discarded, and apat and
                            // aboc are then called. Both happen only on the Huffman path.
                            this.arrayReader.ahpp(refinementSizeTable);
                            decoderContext.apat();
                            this.probabilityModel.aboc();
                        }
                        else
                        {
                            deltaWidth = this.probabilityModel.abno(this.probabilityModel.abnx()).abok();
                            deltaHeight = this.probabilityModel.abno(this.probabilityModel.abny()).abok();
                            deltaX = this.probabilityModel.abno(this.probabilityModel.abnv()).abok();
                            deltaY = this.probabilityModel.abno(this.probabilityModel.abnw()).abok();
                        }
                        // Adds the floor of half the size change to the offset. C# division
                        // truncates toward zero, so subtracting 1 first makes odd negative values
                        // round down: deltaWidth -3 gives -4 / 2 = -2, while 3 gives 1.
                        int halfWidth = deltaWidth >= 0 ? deltaWidth : deltaWidth - 1;
                        deltaX = halfWidth / 2 + deltaX;
                        int halfHeight = deltaHeight >= 0 ? deltaHeight : deltaHeight - 1;
                        deltaY = halfHeight / 2 + deltaY;
                        BitImage original = symbols[(int)symbolId];
                        // checked makes an overflowing size throw OverflowException. A negative
                        // result, such as a shrink larger than the original, is rejected by the
                        // constructor.
                        symbol = new BitImage(checked(deltaWidth + original.width), checked(deltaHeight + original.height), this.probabilityModel, this.arrayReader, this.bitStream);
                        // The refined symbol is decoded from the original at the adjusted offsets
                        // without typical prediction, into a new image, so symbols itself is
                        // untouched.
                        symbol.DecodeRegion(refinementTemplate, false, original, deltaX, deltaY, refinementAdaptiveX, refinementAdaptiveY);
                    }
                    // These hold the size minus one. Placing by the bottom or right edge therefore
                    // puts the last row or column exactly on instanceT.
                    int symbolWidth = symbol.width - 1;
                    int symbolHeight = symbol.height - 1;
                    if (!transposed)
                    {
                        // Not transposed, so S runs along columns. Corners 0 and 2 put the
                        // symbol's bottom row on instanceT, and corners 1 and 3 its top row. Any
                        // other corner value draws nothing but still advances currentS.
                        switch (referenceCorner)
                        {
                            case 0:
                            case 2:
                                this.Overlay(symbol, currentS, instanceT - symbolHeight, combinationOperator);
                                break;
                            case 1:
                            case 3:
                                this.Overlay(symbol, currentS, instanceT, combinationOperator);
                                break;
                        }
                        currentS += symbolWidth;
                    }
                    else
                    {
                        // Transposed, so S runs down rows and T across columns. Corners 0 and 1
                        // put the left column on instanceT, and corners 2 and 3 the right column.
                        switch (referenceCorner)
                        {
                            case 0:
                            case 1:
                                this.Overlay(symbol, instanceT, currentS, combinationOperator);
                                break;
                            case 2:
                            case 3:
                                this.Overlay(symbol, instanceT - symbolWidth, currentS, combinationOperator);
                                break;
                        }
                        currentS += symbolHeight;
                    }
                }
                instance++;
                BitCursor deltaS;
                if (useHuffman)
                {
                    deltaS = this.arrayReader.ahpp(deltaSTable);
                }
                else
                {
                    deltaS = this.probabilityModel.abno(this.probabilityModel.abnu());
                }
                // A false abol ends the strip, and the outer loop goes on to read the next deltaT.
                if (!deltaS.abol())
                {
                    break;
                }
                // The next S is the previous start plus size minus one, plus separation and
                // deltaS. For example, width 5 at S 10 with separation 0 and deltaS 1 gives 10 + 4
                // + 0 + 1 = 15, right after the symbol's last column, 14.
                currentS += separation + deltaS.abok();
            }
        }
    }

    /// <summary>
    /// Exactly 1 sets every pixel; any other value clears all of them.
    /// </summary>
    internal void SetSingleBit(int value)
    {
        this.bits.SetAll(value == 1);
    }

    /// <summary>
    /// Combines source into this image with the source's top-left pixel at (left, top). Operation 0
    /// is OR, 1 is AND, 2 is XOR, 3 writes 1 where both pixels are equal, and 4 replaces the pixel.
    /// Any other value leaves the target unchanged. Placements that are negative or run past the
    /// edges are clipped pixel by pixel.
    /// </summary>
    internal void Overlay(BitImage source, int left, int top, long operation)
    {
        int sourceWidth = source.width;
        int sourceHeight = source.height;
        int sourceRow = 0;
        int sourceColumn = 0;
        for (int row = top; row < top + sourceHeight; row++)
        {
            for (int column = left; column < left + sourceWidth; column++)
            {
                int sourcePixel = source.GetPixel(sourceColumn, sourceRow);
                // The clip is done here because SetPixel checks only the flat index, so a column
                // past width would otherwise land in the next row. sourceColumn still advances on
                // a clipped pixel, which keeps later source pixels aligned.
                if (column < 0 || column >= this.width || row < 0 || row >= this.height)
                {
                    sourceColumn++;
                    continue;
                }
                switch ((int)operation)
                {
                    case 0:
                        this.SetPixel(column, row, this.GetPixel(column, row) | sourcePixel);
                        break;
                    case 1:
                        this.SetPixel(column, row, this.GetPixel(column, row) & sourcePixel);
                        break;
                    case 2:
                        this.SetPixel(column, row, this.GetPixel(column, row) ^ sourcePixel);
                        break;
                    case 3:
                        // Equality: target 0 with source 0 gives 1, and target 1 with source 0
                        // gives 0.
                        if ((this.GetPixel(column, row) == 1 && sourcePixel == 1) || (this.GetPixel(column, row) == 0 && sourcePixel == 0))
                        {
                            this.SetPixel(column, row, 1);
                        }
                        else
                        {
                            this.SetPixel(column, row, 0);
                        }
                        break;
                    case 4:
                        this.SetPixel(column, row, sourcePixel);
                        break;
                }
                sourceColumn++;
            }
            sourceColumn = 0;
            sourceRow++;
        }
    }

    /// <summary>
    /// Copies one row column by column. A source row outside the image reads as 0, and target
    /// indexes outside the array are ignored by SetBit.
    /// </summary>
    private void CopyRow(int targetRow, int sourceRow)
    {
        for (int column = 0; column < this.width; column++)
        {
            this.SetPixel(column, targetRow, this.GetPixel(column, sourceRow));
        }
    }

    /// <summary>
    /// Packs each row most-significant bit first into bytesPerRow bytes, so each row starts on a
    /// byte boundary and its unused trailing bits stay 0 until inversion.
    /// </summary>
    internal byte[] ToPackedBytes(bool invert)
    {
        byte[] packed = new byte[this.height * this.bytesPerRow];
        int bitIndex = 0;
        int padding = 0;
        for (int row = 0; row < this.height; row++)
        {
            for (int column = 0; column < this.width; column++)
            {
                if (this.bits.Get(bitIndex))
                {
                    // bitIndex counts pixels, and padding adds the unused bits of all earlier rows
                    // so that each row lands at its byte-aligned offset.
                    int byteIndex = (bitIndex + padding) / 8;
                    int bitOffset = (bitIndex + padding) % 8;
                    packed[byteIndex] |= (byte)(1 << 7 - bitOffset);
                }
                bitIndex++;
            }
            // With width 10 and bytesPerRow 2, after row 0 the padding is 16 - 10 = 6. Pixel (0,
            // 1) then has bitIndex 10, which maps to bit 16: byte 2, mask 0x80.
            padding = this.bytesPerRow * 8 * (row + 1) - bitIndex;
        }
        // Inverting flips every byte, including the row padding, whose bits then become 1.
        if (invert)
        {
            for (int i = 0; i < packed.Length; i++)
            {
                packed[i] ^= 255;
            }
        }
        return packed;
    }

    /// <summary>
    /// Copies a cropWidth by cropHeight window starting at (x, y) into a new image that shares this
    /// image's model and readers. Source indexes outside the array read as 0, while a column past
    /// width that is still inside the array reads from the next row. A negative size throws from
    /// the constructor.
    /// </summary>
    internal BitImage Crop(int x, int y, int cropWidth, int cropHeight)
    {
        BitImage slice = new BitImage(cropWidth, cropHeight, this.probabilityModel, this.arrayReader, this.bitStream);
        int sliceRow = 0;
        int sliceColumn = 0;
        for (int row = y; row < y + cropHeight; row++)
        {
            for (int column = x; column < x + cropWidth; column++)
            {
                slice.SetPixel(sliceColumn, sliceRow, this.GetPixel(column, row));
                sliceColumn++;
            }
            sliceColumn = 0;
            sliceRow++;
        }
        return slice;
    }

    /// <summary>
    /// Computes the index with this.width even when target is a different array; Resize depends on
    /// that because the width never changes. An out-of-range index is silently ignored, so (width,
    /// y) still writes pixel (0, y + 1) when that index exists. A value of exactly 1 sets the bit
    /// and anything else clears it.
    /// </summary>
    private void SetBit(int x, int y, System.Collections.BitArray target, int value)
    {
        int index = y * this.width + x;
        if (index < 0 || index >= target.Length)
        {
            return;
        }
        target.Set(index, value == 1);
    }

    internal void SetPixel(int x, int y, int value)
    {
        this.SetBit(x, y, this.bits, value);
    }

    /// <summary>
    /// BitArray.Get throws ArgumentOutOfRangeException for an index outside the array, and the
    /// catch turns that into 0. Rows above row 0 therefore read as 0, while column -1 of a later
    /// row reads the last pixel of the row before it.
    /// </summary>
    internal int GetPixel(int x, int y)
    {
        int pixel;
        try
        {
            pixel = this.bits.Get(y * this.width + x) ? 1 : 0;
        }
        catch
        {
            pixel = 0;
        }
        return pixel;
    }

    /// <summary>
    /// Changes the height and keeps the width. New rows take defaultPixel (exactly 1 sets them,
    /// anything else clears them) and existing rows are copied up to the new height. Growing from 3
    /// to 5 rows with default 1 keeps rows 0 to 2 and makes rows 3 and 4 all 1. When shrinking,
    /// rows past the new height are dropped, because SetBit ignores their indexes.
    /// </summary>
    internal void Resize(int newHeight, int defaultPixel)
    {
        if (newHeight < 0 || (long)newHeight * this.width > int.MaxValue)
        {
            throw new System.ArgumentOutOfRangeException("newHeight");
        }
        System.Collections.BitArray resized = new System.Collections.BitArray(newHeight * this.width);
        resized.SetAll(defaultPixel == 1);
        for (int row = 0; row < this.height; row++)
        {
            for (int column = 0; column < this.width; column++)
            {
                this.SetBit(column, row, resized, this.GetPixel(column, row));
            }
        }
        // Height and bits are swapped only after the copy, because GetPixel reads the old array
        // throughout the loop above.
        this.height = newHeight;
        this.bits = resized;
    }
}
