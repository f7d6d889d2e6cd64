/*
 * Decodes bilevel images into a row-major bit array, where pixel (column, row) is bit
 * row*width+column. DecodeSegment fills a plane in one of two ways: from run-change positions read
 * through the syntax reader, or pixel by pixel through the arithmetic decoder using contexts of
 * already decoded neighbours. DecodeTile decodes a plane against a reference plane shifted by an
 * offset. DecodeFrame places stored or refined symbol planes onto this plane strip by strip
 * through CombinePlane. Every plane built here gets the same arithmetic decoder, context models
 * and syntax reader, so symbol and crop planes read from the same streams as their parent.
 */
using System.Collections;

/// <summary>
/// Holds one width-by-height plane of pixels and the decoders it reads from. Reads whose bit index
/// throws yield 0, and writes outside the plane are dropped, so neighbour lookups near the edges
/// need no special cases.
/// </summary>
internal class BitPlane
{
    private int width;
    private int height;
    /// <summary>
    /// Bytes per packed row, rounded up to whole bytes; only PackBits uses it.
    /// </summary>
    private int bytesPerLine;

    /// <summary>
    /// Pixel storage, row-major, true meaning 1; a new array starts with every pixel 0.
    /// </summary>
    private BitArray bits;
    private ArithmeticDecoder arithmeticDecoder;
    private ContextModels contextModels;
    private SyntaxReader syntaxReader;
    internal int Mode;
    private BitMixer bitMixer = new BitMixer();

    internal BitPlane(int width, int height, ArithmeticDecoder arithmeticDecoder, ContextModels contextModels, SyntaxReader syntaxReader)
    {
        this.width = width;
        this.height = height;
        this.arithmeticDecoder = arithmeticDecoder;
        this.contextModels = contextModels;
        this.syntaxReader = syntaxReader;
        // Rounds up to whole bytes: width 10 gives 17>>3 = 2, and width 8 gives 15>>3 = 1.
        bytesPerLine = (width + 7) >> 3;
        // checked makes an oversized width*height throw OverflowException instead of wrapping to a
        // small or negative length.
        this.bits = new BitArray(checked(width * height));
    }

    internal int Width()
    {
        return width;
    }

    internal int Height()
    {
        return height;
    }

    /// <summary>
    /// Only pixels decoded as 1 are written in both paths, so pixels decoded as 0 keep whatever the
    /// plane already held. The arithmetic path can copy whole rows when typical prediction is on,
    /// and can skip pixels set in skipPlane.
    /// </summary>
    internal void DecodeSegment(bool useMmr, int template, bool typicalPrediction, bool useSkip, BitPlane skipPlane, short[] adaptiveX, short[] adaptiveY, int mmrDataLength)
    {
        if (useMmr)
        {
            syntaxReader.ᜄ();
            // Both lines hold ascending change positions in pairs: where a run of 1s starts and
            // where it ends. Width acts as the terminator. Seeding the coding line with two width
            // entries makes the first row's reference an empty line.
            int[] referenceLine = new int[width + 2];
            int[] codingLine = new int[width + 2];
            codingLine[0] = codingLine[1] = width;

            for (int row = 0; row < height; row++)
            {
                int index = 0;
                // Copies the previous row's changes into the reference line up to its terminator,
                // then writes two width entries so lookups at referenceIndex+1 stay inside the
                // filled part.
                for (; codingLine[index] < width; index++)
                {
                    referenceLine[index] = codingLine[index];
                }
                referenceLine[index] = referenceLine[index + 1] = width;

                int referenceIndex = 0;
                int codingIndex = 0;
                // a0 is the current column in the row; the do loop below runs until a code moves
                // it to width or beyond.
                int a0 = 0;
                do
                {
                    // Each code moves a0 and usually appends one or two change positions to
                    // codingLine. The reference line is walked forward through referenceIndex
                    // alongside it.
                    int code = syntaxReader.ᜂ();
                    switch (code)
                    {
                        // Jumps a0 to the reference entry after the current one and skips that
                        // pair without appending a change, so the current colour carries on past
                        // it. At the terminator nothing moves.
                        case 0:
                            if (referenceLine[referenceIndex] < width)
                            {
                                a0 = referenceLine[referenceIndex + 1];
                                referenceIndex += 2;
                            }
                            break;
                        case 1:
                        {
                            // Two run lengths follow, and the parity of codingIndex decides which
                            // reader supplies the first. An even index means the next change opens
                            // a run of 1s. Each length is summed over parts for as long as a part
                            // is 64 or more: parts 128 then 5 give 133.
                            int run1 = 0;
                            int run2 = 0;
                            int part;
                            if ((codingIndex & 1) == 0)
                            {
                                do
                                {
                                    run1 += part = syntaxReader.ᜃ();
                                } while (part >= 64);
                                do
                                {
                                    run2 += part = syntaxReader.ᜁ();
                                } while (part >= 64);
                            }
                            else
                            {
                                do
                                {
                                    run1 += part = syntaxReader.ᜁ();
                                } while (part >= 64);
                                do
                                {
                                    run2 += part = syntaxReader.ᜃ();
                                } while (part >= 64);
                            }
                            // Two zero runs add nothing. Otherwise both changes are appended, and
                            // referenceIndex moves forward in pairs past every reference entry at
                            // or before the new a0, stopping at the terminator.
                            if (run1 > 0 || run2 > 0)
                            {
                                a0 = codingLine[codingIndex++] = a0 + run1;
                                a0 = codingLine[codingIndex++] = a0 + run2;
                                while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                                {
                                    referenceIndex += 2;
                                }
                            }
                            break;
                        }
                        case 2:
                            // Puts the change exactly on the current reference entry, then steps
                            // to the next entry unless that entry is the terminator.
                            a0 = codingLine[codingIndex++] = referenceLine[referenceIndex];
                            if (referenceLine[referenceIndex] < width)
                            {
                                referenceIndex++;
                            }
                            break;
                        case 3:
                            // Cases 3, 5 and 7 put the change 1, 2 or 3 columns right of the
                            // reference entry: a reference entry at 10 gives a0 = 11, 12 or 13.
                            // Then referenceIndex steps once and moves forward in pairs past
                            // entries at or before a0.
                            a0 = codingLine[codingIndex++] = referenceLine[referenceIndex] + 1;
                            if (referenceLine[referenceIndex] < width)
                            {
                                referenceIndex++;
                                while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                                {
                                    referenceIndex += 2;
                                }
                            }
                            break;
                        case 4:
                            try
                            {
                                // Cases 4, 6 and 8 put the change 1, 2 or 3 columns left of the
                                // reference entry. referenceIndex then steps back one, or forward
                                // one when it is already 0, and moves forward in pairs past
                                // entries at or before a0.
                                a0 = codingLine[codingIndex++] = referenceLine[referenceIndex] - 1;
                                if (referenceIndex > 0)
                                {
                                    referenceIndex--;
                                }
                                else
                                {
                                    referenceIndex++;
                                }
                                while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                                {
                                    referenceIndex += 2;
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case 5:
                            a0 = codingLine[codingIndex++] = referenceLine[referenceIndex] + 2;
                            if (referenceLine[referenceIndex] < width)
                            {
                                referenceIndex++;
                                while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                                {
                                    referenceIndex += 2;
                                }
                            }
                            break;
                        case 6:
                            a0 = codingLine[codingIndex++] = referenceLine[referenceIndex] - 2;
                            if (referenceIndex > 0)
                            {
                                referenceIndex--;
                            }
                            else
                            {
                                referenceIndex++;
                            }
                            while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                            {
                                referenceIndex += 2;
                            }
                            break;
                        case 7:
                            a0 = codingLine[codingIndex++] = referenceLine[referenceIndex] + 3;
                            if (referenceLine[referenceIndex] < width)
                            {
                                referenceIndex++;
                                while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                                {
                                    referenceIndex += 2;
                                }
                            }
                            break;
                        case 8:
                            a0 = codingLine[codingIndex++] = referenceLine[referenceIndex] - 3;
                            if (referenceIndex > 0)
                            {
                                referenceIndex--;
                            }
                            else
                            {
                                referenceIndex++;
                            }
                            while (referenceLine[referenceIndex] <= a0 && referenceLine[referenceIndex] < width)
                            {
                                referenceIndex += 2;
                            }
                            break;
                    }
                } while (a0 < width);

                // Terminates this row's change list, which stops both the fill loop below and the
                // next row's copy into referenceLine.
                codingLine[codingIndex++] = width;

                // Fills each start/end pair with 1s: changes [2, 5, width] set columns 2, 3 and 4,
                // then stop at the terminator.
                for (int run = 0; codingLine[run] < width; run += 2)
                {
                    for (int column = codingLine[run]; column < codingLine[run + 1]; column++)
                    {
                        SetPixel(column, row, 1);
                    }
                }
            }

            // After all rows, a non-negative mmrDataLength is passed to the syntax reader; a
            // negative one selects its parameterless call instead.
            if (mmrDataLength >= 0)
            {
                syntaxReader.ᜀ(mmrDataLength);
            }
            else
            {
                syntaxReader.ᜀ();
            }
            return;
        }

        // Registers over this plane that feed the context windows. Each row they are given a start
        // column and a row (row-2, row-1, or row plus an adaptive offset) and are then read once
        // per column.
        Register lineAbove2 = new Register(this);
        Register lineAbove1 = new Register(this);
        Register adaptive1 = new Register(this);
        Register adaptive2 = new Register(this);
        Register adaptive3 = new Register(this);
        Register adaptive4 = new Register(this);
        // Fixed context per template for the typical-prediction bit; a template outside 0 to 3
        // leaves it 0.
        long predictionContext = 0L;

        if (typicalPrediction)
        {
            switch (template)
            {
                case 0:
                    predictionContext = 0x3953;
                    break;
                case 1:
                    predictionContext = 0x079A;
                    break;
                case 2:
                    predictionContext = 0x0E3;
                    break;
                case 3:
                    predictionContext = 0x18A;
                    break;
            }
        }

        // Persists across rows: it only flips when a decoded toggle is nonzero.
        bool lineTypical = false;
        for (int row = 0; row < height; row++)
        {
            if (typicalPrediction)
            {
                // A nonzero toggle flips lineTypical. A typical row is copied from the row above
                // and nothing more is decoded for it. For row 0 the source is row -1, whose
                // negative indexes throw inside GetPixel and read 0, so that row is cleared.
                int toggle = arithmeticDecoder.ᜁ(predictionContext, arithmeticDecoder.ᜌ());
                if (toggle != 0)
                {
                    lineTypical = !lineTypical;
                }
                if (lineTypical)
                {
                    CopyRow(row, row - 1);
                    continue;
                }
            }

            switch (template)
            {
                case 0:
                {
                    // Primes the windows before the column loop with two reads from two rows up
                    // and three from the row above, so each column step then adds exactly one more
                    // read per window.
                    lineAbove2.ᜀ(0, row - 2);
                    long context2 = lineAbove2.ᜀ();
                    context2 = bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ();
                    lineAbove1.ᜀ(0, row - 1);
                    long context1 = lineAbove1.ᜀ();
                    context1 = bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ();
                    context1 = bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ();
                    long context0 = 0L;
                    // Template 0 uses four adaptive entries, so adaptiveX and adaptiveY must each
                    // hold at least four.
                    adaptive1.ᜀ(adaptiveX[0], row + adaptiveY[0]);
                    adaptive2.ᜀ(adaptiveX[1], row + adaptiveY[1]);
                    adaptive3.ᜀ(adaptiveX[2], row + adaptiveY[2]);
                    adaptive4.ᜀ(adaptiveX[3], row + adaptiveY[3]);

                    for (int column = 0; column < width; column++)
                    {
                        // Template 0 context: the windows of two rows up, one row up and the
                        // current row are passed to bitMixer with 13, 8 and 4. The four adaptive
                        // reads occupy bits 3, 2, 1 and 0.
                        long context = bitMixer.ᜀ(context2, 13, 0) | bitMixer.ᜀ(context1, 8, 0) | bitMixer.ᜀ(context0, 4, 0) | adaptive1.ᜀ() << 3 | adaptive2.ᜀ() << 2 | adaptive3.ᜀ() << 1 | adaptive4.ᜀ();
                        int bit;
                        // A set pixel in skipPlane forces 0 without reading from the arithmetic
                        // decoder. That 0 still enters context0, so later contexts see it as a
                        // decoded pixel.
                        if (useSkip && skipPlane.GetPixel(column, row) != 0)
                        {
                            bit = 0;
                        }
                        else
                        {
                            bit = arithmeticDecoder.ᜁ(context, arithmeticDecoder.ᜌ());
                            if (bit != 0)
                            {
                                SetPixel(column, row, 1);
                            }
                        }
                        // Each window takes the next read and is masked to its width: 3 bits from
                        // two rows up, 5 from the row above, and the last 4 decoded pixels of this
                        // row.
                        context2 = (bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ()) & 7L;
                        context1 = (bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ()) & 31L;
                        context0 = (bitMixer.ᜀ(context0, 1, 0) | bit) & 15L;
                    }
                    break;
                }
                case 1:
                {
                    // Template 1 primes three reads from two rows up. Its windows are masked to 4,
                    // 5 and 3 bits, passed to bitMixer with 9, 4 and 1, with one adaptive read in
                    // the low bit.
                    lineAbove2.ᜀ(0, row - 2);
                    long context2 = lineAbove2.ᜀ();
                    context2 = bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ();
                    context2 = bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ();
                    lineAbove1.ᜀ(0, row - 1);
                    long context1 = lineAbove1.ᜀ();
                    context1 = bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ();
                    context1 = bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ();
                    long context0 = 0L;
                    adaptive1.ᜀ(adaptiveX[0], row + adaptiveY[0]);

                    for (int column = 0; column < width; column++)
                    {
                        long context = bitMixer.ᜀ(context2, 9, 0) | bitMixer.ᜀ(context1, 4, 0) | bitMixer.ᜀ(context0, 1, 0) | adaptive1.ᜀ();
                        int bit;
                        if (useSkip && skipPlane.GetPixel(column, row) != 0)
                        {
                            bit = 0;
                        }
                        else
                        {
                            bit = arithmeticDecoder.ᜁ(context, arithmeticDecoder.ᜌ());
                            if (bit != 0)
                            {
                                SetPixel(column, row, 1);
                            }
                        }
                        context2 = (bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ()) & 15L;
                        context1 = (bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ()) & 31L;
                        context0 = (bitMixer.ᜀ(context0, 1, 0) | bit) & 7L;
                    }
                    break;
                }
                case 2:
                {
                    // Template 2 has windows of 3, 4 and 2 bits, passed to bitMixer with 7, 3 and
                    // 1, and one adaptive read in the low bit.
                    lineAbove2.ᜀ(0, row - 2);
                    long context2 = lineAbove2.ᜀ();
                    context2 = bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ();
                    lineAbove1.ᜀ(0, row - 1);
                    long context1 = lineAbove1.ᜀ();
                    context1 = bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ();
                    long context0 = 0L;
                    adaptive1.ᜀ(adaptiveX[0], row + adaptiveY[0]);

                    for (int column = 0; column < width; column++)
                    {
                        long context = bitMixer.ᜀ(context2, 7, 0) | bitMixer.ᜀ(context1, 3, 0) | bitMixer.ᜀ(context0, 1, 0) | adaptive1.ᜀ();
                        int bit;
                        if (useSkip && skipPlane.GetPixel(column, row) != 0)
                        {
                            bit = 0;
                        }
                        else
                        {
                            bit = arithmeticDecoder.ᜁ(context, arithmeticDecoder.ᜌ());
                            if (bit != 0)
                            {
                                SetPixel(column, row, 1);
                            }
                        }
                        context2 = (bitMixer.ᜀ(context2, 1, 0) | lineAbove2.ᜀ()) & 7L;
                        context1 = (bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ()) & 15L;
                        context0 = (bitMixer.ᜀ(context0, 1, 0) | bit) & 3L;
                    }
                    break;
                }
                case 3:
                {
                    // Template 3 has no window two rows up: the row above keeps 5 bits and the
                    // current row 4, passed with 5 and 1, plus one adaptive read.
                    lineAbove1.ᜀ(0, row - 1);
                    long context1 = lineAbove1.ᜀ();
                    context1 = bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ();
                    long context0 = 0L;
                    adaptive1.ᜀ(adaptiveX[0], row + adaptiveY[0]);

                    for (int column = 0; column < width; column++)
                    {
                        long context = bitMixer.ᜀ(context1, 5, 0) | bitMixer.ᜀ(context0, 1, 0) | adaptive1.ᜀ();
                        int bit;
                        if (useSkip && skipPlane.GetPixel(column, row) != 0)
                        {
                            bit = 0;
                        }
                        else
                        {
                            bit = arithmeticDecoder.ᜁ(context, arithmeticDecoder.ᜌ());
                            if (bit != 0)
                            {
                                SetPixel(column, row, 1);
                            }
                        }
                        context1 = (bitMixer.ᜀ(context1, 1, 0) | lineAbove1.ᜀ()) & 31L;
                        context0 = (bitMixer.ᜀ(context0, 1, 0) | bit) & 15L;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Decodes this plane with contexts drawn from its own decoded neighbours and from reference.
    /// This plane's pixel (column, row) lines up with reference pixel (column-offsetX,
    /// row-offsetY). Template 0 uses two adaptive entries; any other template uses none.
    /// </summary>
    internal void DecodeTile(int template, bool typicalPrediction, BitPlane reference, int offsetX, int offsetY, short[] adaptiveX, short[] adaptiveY)
    {
        // Context for the typical-prediction toggle: 16 for template 0 and 8 for any other
        // template.
        long predictionContext = template == 0 ? 16L : 8L;
        Register above = new Register(this);
        Register current = new Register(this);
        Register referenceAbove = new Register(reference);
        Register referenceCurrent = new Register(reference);
        Register referenceBelow = new Register(reference);
        Register adaptive = new Register(this);
        Register adaptiveReference = template == 0 ? new Register(reference) : new Register(this);
        Register typicalAboveRegister = new Register(reference);
        Register typicalCurrentRegister = new Register(reference);
        Register typicalBelowRegister = new Register(reference);

        bool lineTypical = false;
        for (int row = 0; row < height; row++)
        {
            // Every register is repositioned each row. Rows row-1 and row come from this plane,
            // and rows row-1, row and row+1 come from reference, shifted by the offsets. The
            // current-row register starts one column left.
            above.ᜀ(0, row - 1);
            long contextAbove = above.ᜀ();
            current.ᜀ(-1, row);
            referenceAbove.ᜀ(-offsetX, row - 1 - offsetY);
            // Only template 0 keeps a window on the reference row above; the other template reads
            // that register straight into bit 5 of the context.
            long contextReferenceAbove = template == 0 ? referenceAbove.ᜀ() : 0;
            referenceCurrent.ᜀ(-1 - offsetX, row - offsetY);
            long contextReference = referenceCurrent.ᜀ();
            contextReference = bitMixer.ᜀ(contextReference, 1, 0) | referenceCurrent.ᜀ();
            long contextReferenceBelow;
            if (template == 0)
            {
                referenceBelow.ᜀ(-1 - offsetX, row + 1 - offsetY);
                contextReferenceBelow = referenceBelow.ᜀ();
                contextReferenceBelow = bitMixer.ᜀ(contextReferenceBelow, 1, 0) | referenceBelow.ᜀ();
                adaptive.ᜀ(adaptiveX[0], row + adaptiveY[0]);
                adaptiveReference.ᜀ(adaptiveX[1] - offsetX, row + adaptiveY[1] - offsetY);
            }
            else
            {
                referenceBelow.ᜀ(-offsetX, row + 1 - offsetY);
                contextReferenceBelow = referenceBelow.ᜀ();
            }

            long typicalAbove = 0L;
            long typicalCurrent = 0L;
            long typicalBelow = 0L;
            if (typicalPrediction)
            {
                // Three windows on reference rows row-1, row and row+1, each primed with three
                // reads here and advanced by one read per column.
                typicalAboveRegister.ᜀ(-1 - offsetX, row - 1 - offsetY);
                typicalAbove = typicalAboveRegister.ᜀ();
                typicalAbove = bitMixer.ᜀ(typicalAbove, 1, 0) | typicalAboveRegister.ᜀ();
                typicalAbove = bitMixer.ᜀ(typicalAbove, 1, 0) | typicalAboveRegister.ᜀ();
                typicalCurrentRegister.ᜀ(-1 - offsetX, row - offsetY);
                typicalCurrent = typicalCurrentRegister.ᜀ();
                typicalCurrent = bitMixer.ᜀ(typicalCurrent, 1, 0) | typicalCurrentRegister.ᜀ();
                typicalCurrent = bitMixer.ᜀ(typicalCurrent, 1, 0) | typicalCurrentRegister.ᜀ();
                typicalBelowRegister.ᜀ(-1 - offsetX, row + 1 - offsetY);
                typicalBelow = typicalBelowRegister.ᜀ();
                typicalBelow = bitMixer.ᜀ(typicalBelow, 1, 0) | typicalBelowRegister.ᜀ();
                typicalBelow = bitMixer.ᜀ(typicalBelow, 1, 0) | typicalBelowRegister.ᜀ();
                // As in DecodeSegment, a nonzero bit flips lineTypical, which carries across rows.
                // Here the flag only enables the per-pixel shortcut below, and the row is still
                // decoded.
                if (arithmeticDecoder.ᜁ(predictionContext, arithmeticDecoder.ᜃ()) != 0)
                {
                    lineTypical = !lineTypical;
                }
            }

            for (int column = 0; column < width; column++)
            {
                if (template == 0)
                {
                    // Template 0 windows: 2 bits from the row above, 2 from the reference row
                    // above, 3 from the reference row and 3 from the reference row below.
                    contextAbove = (bitMixer.ᜀ(contextAbove, 1, 0) | above.ᜀ()) & 3L;
                    contextReferenceAbove = (bitMixer.ᜀ(contextReferenceAbove, 1, 0) | referenceAbove.ᜀ()) & 3L;
                    contextReference = (bitMixer.ᜀ(contextReference, 1, 0) | referenceCurrent.ᜀ()) & 7L;
                    contextReferenceBelow = (bitMixer.ᜀ(contextReferenceBelow, 1, 0) | referenceBelow.ᜀ()) & 7L;
                }
                else
                {
                    // Other template windows: 3 bits from the row above, 3 from the reference row
                    // and 2 from the reference row below.
                    contextAbove = (bitMixer.ᜀ(contextAbove, 1, 0) | above.ᜀ()) & 7L;
                    contextReference = (bitMixer.ᜀ(contextReference, 1, 0) | referenceCurrent.ᜀ()) & 7L;
                    contextReferenceBelow = (bitMixer.ᜀ(contextReferenceBelow, 1, 0) | referenceBelow.ᜀ()) & 3L;
                }

                if (typicalPrediction)
                {
                    typicalAbove = (bitMixer.ᜀ(typicalAbove, 1, 0) | typicalAboveRegister.ᜀ()) & 7L;
                    typicalCurrent = (bitMixer.ᜀ(typicalCurrent, 1, 0) | typicalCurrentRegister.ᜀ()) & 7L;
                    typicalBelow = (bitMixer.ᜀ(typicalBelow, 1, 0) | typicalBelowRegister.ᜀ()) & 7L;
                    // In a typical row, a pixel takes the value directly, without decoding, when
                    // all three reference windows are 0, or all are 7 (every bit 1). Mixed windows
                    // fall through to normal decoding.
                    if (lineTypical && typicalAbove == 0L && typicalCurrent == 0L && typicalBelow == 0L)
                    {
                        SetPixel(column, row, 0);
                        continue;
                    }
                    if (lineTypical && typicalAbove == 7L && typicalCurrent == 7L && typicalBelow == 7L)
                    {
                        SetPixel(column, row, 1);
                        continue;
                    }
                }

                long context;
                if (template == 0)
                {
                    // Template 0 context: the windows are passed to bitMixer with 11, 8, 5 and 2.
                    // The current-row read sits at bit 10, and the two adaptive reads at bits 1
                    // and 0.
                    context = bitMixer.ᜀ(contextAbove, 11, 0) | current.ᜀ() << 10 | bitMixer.ᜀ(contextReferenceAbove, 8, 0) | bitMixer.ᜀ(contextReference, 5, 0) | bitMixer.ᜀ(contextReferenceBelow, 2, 0) | adaptive.ᜀ() << 1 | adaptiveReference.ᜀ();
                }
                else
                {
                    // Other template: the row-above window is passed with 7, the current-row read
                    // goes to bit 6, and the reference-above read to bit 5. The reference window
                    // is passed with 2, and the 2-bit reference-below window fills the low bits.
                    context = bitMixer.ᜀ(contextAbove, 7, 0) | current.ᜀ() << 6 | referenceAbove.ᜀ() << 5 | bitMixer.ᜀ(contextReference, 2, 0) | contextReferenceBelow;
                }

                // Only a decoded 1 is written. A freshly built plane, such as a refined symbol
                // from DecodeFrame, starts all 0, so this is enough for it.
                if (arithmeticDecoder.ᜁ(context, arithmeticDecoder.ᜃ()) == 1)
                {
                    SetPixel(column, row, 1);
                }
            }
        }
    }

    /// <summary>
    /// Draws symbol instances onto this plane. Every value is read either through Huffman tables
    /// and the raw stream (useHuffman) or through the arithmetic decoder. Instances are grouped in
    /// strips of 1&lt;&lt;logStripSize along T. Within a strip, each instance advances S, and its T
    /// is the strip's T plus a read offset.
    /// </summary>
    internal void DecodeFrame(bool useHuffman, bool useRefinement, int instanceCount, int logStripSize, int symbolCount, int[][] symbolCodeTable, int symbolCodeLength, BitPlane[] symbols, int defaultPixel, int combinationOperator, bool transposed, int referenceCorner, int separation, int[][] firstSTable, int[][] deltaSTable, int[][] deltaTTable, int[][] refinementWidthTable, int[][] refinementHeightTable, int[][] refinementXTable, int[][] refinementYTable, int[][] refinementSizeTable, int refinementTemplate, short[] adaptiveX, short[] adaptiveY, StreamSource stream)
    {
        int stripSize = 1 << logStripSize;
        // Fills the whole plane with defaultPixel before any symbol is combined onto it.
        SetFlag(defaultPixel);

        int stripT;
        if (useHuffman)
        {
            stripT = contextModels.ᜀ(deltaTTable).ᜀ();
        }
        else
        {
            stripT = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜆ()).ᜀ();
        }
        // The first value read is scaled by -stripSize. With logStripSize 2, a read of 1 gives
        // stripT -4, and a later deltaT of 3 then moves it to -4 + 12 = 8.
        stripT *= -stripSize;

        int instance = 0;
        int firstS = 0;
        // instanceCount is checked only between strips; a strip goes on until its deltaS read ends
        // it, even past instanceCount.
        while (instance < instanceCount)
        {
            int deltaT;
            if (useHuffman)
            {
                deltaT = contextModels.ᜀ(deltaTTable).ᜀ();
            }
            else
            {
                deltaT = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜆ()).ᜀ();
            }
            stripT += deltaT * stripSize;

            int deltaFirstS;
            if (useHuffman)
            {
                deltaFirstS = contextModels.ᜀ(firstSTable).ᜀ();
            }
            else
            {
                deltaFirstS = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜇ()).ᜀ();
            }
            // firstS accumulates across strips, so each strip's first S is relative to the
            // previous strip's first S, not to that strip's last instance.
            firstS += deltaFirstS;
            int currentS = firstS;

            while (true)
            {
                int currentT;
                // With one-row strips the in-strip offset is 0 and nothing is read for it.
                if (stripSize == 1)
                {
                    currentT = 0;
                }
                else if (useHuffman)
                {
                    currentT = stream.ᜁ(logStripSize);
                }
                else
                {
                    currentT = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜏ()).ᜀ();
                }
                int t = stripT + currentT;

                long symbolId;
                if (useHuffman)
                {
                    if (symbolCodeTable == null)
                    {
                        // Without a symbol code table, the id comes from the stream using
                        // symbolCodeLength.
                        symbolId = stream.ᜁ(symbolCodeLength);
                    }
                    else
                    {
                        symbolId = contextModels.ᜀ(symbolCodeTable).ᜀ();
                    }
                }
                else
                {
                    symbolId = arithmeticDecoder.ᜀ((long)symbolCodeLength, arithmeticDecoder.ᜎ());
                }

                // An id outside symbolCount or the symbols array draws nothing and leaves currentS
                // unchanged. It still counts as an instance and still reads a deltaS below.
                if (symbolId >= 0 && symbolId < symbolCount && symbolId < symbols.Length)
                {
                    BitPlane symbol = null;
                    int refine;
                    if (useRefinement)
                    {
                        if (useHuffman)
                        {
                            refine = stream.ᜇ();
                        }
                        else
                        {
                            refine = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜊ()).ᜀ();
                        }
                    }
                    else
                    {
                        refine = 0;
                    }

                    if (refine != 0)
                    {
                        int deltaWidth;
                        int deltaHeight;
                        int referenceX;
                        int referenceY;
                        if (useHuffman)
                        {
                            deltaWidth = contextModels.ᜀ(refinementWidthTable).ᜀ();
                            deltaHeight = contextModels.ᜀ(refinementHeightTable).ᜀ();
                            referenceX = contextModels.ᜀ(refinementXTable).ᜀ();
                            referenceY = contextModels.ᜀ(refinementYTable).ᜀ();
                            contextModels.ᜀ(refinementSizeTable);
                            stream.ᜌ();
                            arithmeticDecoder.ᜅ();
                        }
                        else
                        {
                            deltaWidth = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜍ()).ᜀ();
                            deltaHeight = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜈ()).ᜀ();
                            referenceX = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜐ()).ᜀ();
                            referenceY = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜑ()).ᜀ();
                        }
                        // Shifts the reference offset by half the size change, rounded toward
                        // minus infinity, because C# division truncates toward zero: deltaWidth 3
                        // adds 1, -1 adds -1 and -3 adds -2.
                        referenceX = (deltaWidth >= 0 ? deltaWidth : deltaWidth - 1) / 2 + referenceX;
                        referenceY = (deltaHeight >= 0 ? deltaHeight : deltaHeight - 1) / 2 + referenceY;

                        BitPlane source = symbols[(int)symbolId];
                        // The refined symbol is a fresh all-0 plane sized as the stored symbol
                        // plus the deltas. It is decoded against the stored symbol without typical
                        // prediction; the stored symbol itself is only read.
                        symbol = new BitPlane(deltaWidth + source.width, deltaHeight + source.height, arithmeticDecoder, contextModels, syntaxReader);
                        symbol.DecodeTile(refinementTemplate, false, source, referenceX, referenceY, adaptiveX, adaptiveY);
                    }
                    else
                    {
                        symbol = symbols[(int)symbolId];
                    }

                    // Extents are size minus 1, so S first moves onto the symbol's last column (or
                    // last row when transposed). The separation and deltaS added below then give
                    // the gap to the next instance.
                    int extentWidth = symbol.width - 1;
                    int extentHeight = symbol.height - 1;
                    if (transposed)
                    {
                        // Transposed: T is the x coordinate and S the y. Corners 2 and 3 put the
                        // symbol's right column at t, corners 0 and 1 its left column. Any other
                        // corner draws nothing but still advances S.
                        switch (referenceCorner)
                        {
                            case 0:
                                CombinePlane(symbol, t, currentS, combinationOperator);
                                break;
                            case 1:
                                CombinePlane(symbol, t, currentS, combinationOperator);
                                break;
                            case 2:
                                CombinePlane(symbol, t - extentWidth, currentS, combinationOperator);
                                break;
                            case 3:
                                CombinePlane(symbol, t - extentWidth, currentS, combinationOperator);
                                break;
                        }
                        currentS += extentHeight;
                    }
                    else
                    {
                        // Not transposed: S is x. Corners 0 and 2 put the symbol's bottom row at
                        // t, corners 1 and 3 its top row. Any other corner draws nothing but still
                        // advances S.
                        switch (referenceCorner)
                        {
                            case 0:
                                CombinePlane(symbol, currentS, t - extentHeight, combinationOperator);
                                break;
                            case 1:
                                CombinePlane(symbol, currentS, t, combinationOperator);
                                break;
                            case 2:
                                CombinePlane(symbol, currentS, t - extentHeight, combinationOperator);
                                break;
                            case 3:
                                CombinePlane(symbol, currentS, t, combinationOperator);
                                break;
                        }
                        currentS += extentWidth;
                    }
                }

                instance++;

                BitCursor deltaS;
                if (useHuffman)
                {
                    deltaS = contextModels.ᜀ(deltaSTable);
                }
                else
                {
                    deltaS = arithmeticDecoder.ᜁ(arithmeticDecoder.ᜋ());
                }
                // A false result from deltaS.ᜁ() ends the strip, and the next strip starts by
                // reading its deltaT.
                if (!deltaS.ᜁ())
                {
                    break;
                }
                // With separation 1, a 5-wide symbol placed at S 10 leaves currentS at 14; a
                // deltaS of 2 then puts the next instance at 17.
                currentS += separation + deltaS.ᜀ();
            }
        }
    }

    /// <summary>
    /// Any value other than 1 clears every pixel.
    /// </summary>
    internal void SetFlag(int value)
    {
        this.bits.SetAll(value == 1);
    }

    /// <summary>
    /// Combines source onto this plane with its top-left corner at (x, y). Operation 0 is OR, 1
    /// AND, 2 XOR, 3 XNOR (1 where both pixels match, so 0 over 0 gives 1) and 4 replace; any other
    /// value leaves the plane unchanged. Writes landing outside this plane are dropped by SetPixel.
    /// </summary>
    internal void CombinePlane(BitPlane source, int x, int y, long operation)
    {
        int sourceWidth = source.width;
        int sourceHeight = source.height;
        int sourceRow = 0;
        int sourceColumn = 0;

        for (int row = y; row < y + sourceHeight; row++)
        {
            for (int column = x; column < x + sourceWidth; column++)
            {
                int pixel = source.GetPixel(sourceColumn, sourceRow);
                switch (operation)
                {
                    case 0:
                        this.SetPixel(column, row, this.GetPixel(column, row) | pixel);
                        break;
                    case 1:
                        this.SetPixel(column, row, this.GetPixel(column, row) & pixel);
                        break;
                    case 2:
                        this.SetPixel(column, row, this.GetPixel(column, row) ^ pixel);
                        break;
                    case 3:
                    {
                        int existing = this.GetPixel(column, row);
                        if ((existing == 1 && pixel == 1) || (existing == 0 && pixel == 0))
                        {
                            this.SetPixel(column, row, 1);
                        }
                        else
                        {
                            this.SetPixel(column, row, 0);
                        }
                        break;
                    }
                    case 4:
                        this.SetPixel(column, row, pixel);
                        break;
                }
                sourceColumn++;
                // the destination column advances with the source column
            }
            sourceColumn = 0;
            sourceRow++;
        }
    }

    /// <summary>
    /// Copies one full row. A sourceRow of -1 reads 0 throughout, because the negative indexes
    /// throw inside GetPixel.
    /// </summary>
    private void CopyRow(int targetRow, int sourceRow)
    {
        for (int column = 0; column < width; column++)
        {
            this.SetPixel(column, targetRow, this.GetPixel(column, sourceRow));
        }
    }

    /// <summary>
    /// Packs rows into bytes most significant bit first, each row padded to bytesPerLine bytes,
    /// with padding counting the pad bits inserted so far. For width 10 (2 bytes per row), row 0
    /// uses bits 0 to 9 and padding becomes 6. Row 1 column 0, at bitIndex 10, then lands on bit
    /// 16, the top bit of byte 2.
    /// </summary>
    internal byte[] PackBits(bool invert)
    {
        byte[] packed = new byte[this.height * this.bytesPerLine];
        int bitIndex = 0;
        int padding = 0;

        for (int row = 0; row < height; row++)
        {
            for (int column = 0; column < width; column++)
            {
                if (this.bits.Get(bitIndex))
                {
                    int bytePosition = (bitIndex + padding) / 8;
                    int bitPosition = (bitIndex + padding) % 8;
                    packed[bytePosition] |= (byte)(1 << (7 - bitPosition));
                }
                bitIndex++;
            }
            padding = bytesPerLine * 8 * (row + 1) - bitIndex;
        }

        // Inversion flips every byte, pad bits included, so pad bits come out as 1.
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
    /// Copies a cropWidth-by-cropHeight region starting at (x, y) into a new plane that shares this
    /// plane's decoders. Source reads whose index throws give 0.
    /// </summary>
    internal BitPlane Crop(int x, int y, int cropWidth, int cropHeight)
    {
        BitPlane slice = new BitPlane(cropWidth, cropHeight, this.arithmeticDecoder, this.contextModels, this.syntaxReader);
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

    private void SetPixel(int column, int row, BitArray data, int value)
    {
        // Drops writes with a column outside 0 to width-1, a negative row, or an index past the
        // array; a value other than 1 clears the pixel.
        if (column < 0 || column >= this.width || row < 0)
        {
            return;
        }
        // Computed as long so a large row*width cannot wrap to a negative int before the bounds
        // check.
        long index = (long)row * this.width + column;
        if (index >= data.Length)
        {
            return;
        }
        data.Set((int)index, value == 1);
    }

    internal void SetPixel(int column, int row, int value)
    {
        this.SetPixel(column, row, this.bits, value);
    }

    /// <summary>
    /// Any exception from the bit array, such as a negative index or one past the end, yields 0;
    /// this is how rows above the top and below the bottom read as 0 for the context windows.
    /// </summary>
    internal int GetPixel(int column, int row)
    {
        try
        {
            return this.bits.Get(row * this.width + column) ? 1 : 0;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Changes the height and keeps the width. Rows that still fit are copied, new rows take
    /// defaultPixel, and rows past a smaller newHeight are dropped by the bounds check in the
    /// private SetPixel.
    /// </summary>
    internal void Resize(int newHeight, int defaultPixel)
    {
        BitArray newBits = new BitArray(checked(newHeight * this.width));
        newBits.SetAll(defaultPixel == 1);

        for (int row = 0; row < height; row++)
        {
            for (int column = 0; column < width; column++)
            {
                this.SetPixel(column, row, newBits, this.GetPixel(column, row));
            }
        }

        // height and bits change only after the copy, because the copy reads the old rows through
        // GetPixel from the old array.
        this.height = newHeight;
        this.bits = newBits;
    }
}
