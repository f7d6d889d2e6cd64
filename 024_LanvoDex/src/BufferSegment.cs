/*
 * Holds a one-bit-per-pixel image of width by height pixels in a row-major BitArray and fills it
 * through several decoding paths. DecodeRegion fills the whole image in one of two ways: from
 * change positions built out of reader values (the mmr path), or pixel by pixel from decoder using
 * a context of already decoded neighbours. DecodeBitPlane decodes an image against a second,
 * offset reference image. DecodeTile places many small symbol images onto this one with
 * CombineInto, and can first rebuild a symbol through DecodeBitPlane. All paths write through
 * SetPixel and read through GetPixel, which ignore or zero an index outside the array, so rows
 * above the top read as 0; ToBytes, Crop and Resize then turn the result into packed bytes, a
 * sub-image or a taller or shorter image.
 */
using System.Collections;

internal class BufferSegment
{
    /// <summary>
    /// Row length in pixels and the multiplier in every row-major index y * width + x.
    /// </summary>
    private int width;
    /// <summary>
    /// Row count; Resize is the only method that changes it after construction.
    /// </summary>
    private int height;
    /// <summary>
    /// Bytes per packed row in ToBytes, the width rounded up to whole bytes; Resize keeps width, so
    /// this stays valid after it.
    /// </summary>
    private int stride;
    /// <summary>
    /// Pixel store with one bit per pixel at index y * width + x, where true means 1.
    /// </summary>
    private BitArray bits;
    /// <summary>
    /// Source of the context-decoded values used by DecodeRegion, DecodeBitPlane and DecodeTile.
    /// </summary>
    private sprἦ decoder;
    /// <summary>
    /// Read in DecodeTile only when huffmanCoded is set.
    /// </summary>
    private TemplateSet huffman;
    /// <summary>
    /// Read only in the mmr path of DecodeRegion.
    /// </summary>
    private ValueSource reader;
    internal int level;
    /// <summary>
    /// Used only through its ᜀ method while context windows are built in DecodeRegion and
    /// DecodeBitPlane.
    /// </summary>
    private Layout3 shifter = new Layout3();

    /// <summary>
    /// A new image starts with every pixel 0, because a new BitArray is all false; DecodeRegion
    /// only turns pixels on, so it expects this all-0 start.
    /// </summary>
    internal BufferSegment(int width, int height, sprἦ decoder, TemplateSet huffman, ValueSource reader)
    {
        this.width = width;
        this.height = height;
        this.decoder = decoder;
        this.huffman = huffman;
        this.reader = reader;
        // Example: width 10 gives (10 + 7) >> 3 = 2 bytes, and width 16 gives 23 >> 3 = 2 bytes.
        stride = width + 7 >> 3;
        // checked makes a width * height product beyond the int range throw OverflowException
        // instead of allocating a wrapped size.
        bits = new BitArray(checked(width * height));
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
    /// Fills the image from row 0 downwards. With mmr set, each row is rebuilt as a list of change
    /// positions read through reader, and template, typical prediction, skip and AT arguments are
    /// ignored. Otherwise each pixel is decoded through decoder with a context chosen by template 0
    /// to 3. dataLength is used only in the mmr path, after the last row.
    /// </summary>
    internal void DecodeRegion(bool mmr, int template, bool typicalPrediction, bool useSkip, BufferSegment skipBitmap, short[] atX, short[] atY, int dataLength)
    {
        if (mmr)
        {
            reader.ᜄ();
            // Both lines hold ascending x positions where the pixel value changes, ended by width.
            // The four spare slots make room for the end markers and for the stop test codingIndex
            // + 3 < length.
            int[] referenceLine = new int[width + 4];
            int[] codingLine = new int[width + 4];
            // Two width entries make an empty coding line, so row 0 is coded against a reference
            // line with no changes.
            codingLine[0] = codingLine[1] = width;
            for (int row = 0; row < height; row++)
            {
                // Copies the previous row's change positions up to the first one at or past width,
                // then closes the reference with two width sentinels so that reads at refIndex + 1
                // stay in range. Example: previous coding line [2, 5, width] becomes reference [2,
                // 5, width, width].
                int copied = 0;
                for (; codingLine[copied] < width; copied++)
                {
                    referenceLine[copied] = codingLine[copied];
                }
                referenceLine[copied] = referenceLine[copied + 1] = width;

                // refIndex walks the reference line, codingIndex counts entries written for this
                // row and position is the current x; all three restart at 0 for each row.
                int refIndex = 0;
                int codingIndex = 0;
                int position = 0;
                do
                {
                    // The value from reader.ᜂ selects one of the steps below; a value outside 0 to
                    // 8 changes nothing and the loop reads again.
                    int mode = reader.ᜂ();
                    switch (mode)
                    {
                        // Moves position to the second entry of the current reference pair and
                        // skips the whole pair without writing a change position. Once the
                        // reference entry has reached width, nothing changes.
                        case 0:
                            if (referenceLine[refIndex] < width)
                            {
                                position = referenceLine[refIndex + 1];
                                refIndex += 2;
                            }
                            break;
                        // Reads two run lengths and writes two change positions. The parity of
                        // codingIndex, meaning whether the next entry starts or ends a run of set
                        // pixels, decides whether reader.ᜃ or reader.ᜁ supplies the first run.
                        case 1:
                            {
                                int firstRun = 0;
                                int secondRun = 0;
                                int code;
                                if ((codingIndex & 1) == 0)
                                {
                                    // Each run keeps summing codes while a code is 64 or more, so
                                    // codes 128 then 5 give a run of 133.
                                    do
                                    {
                                        code = reader.ᜃ();
                                        firstRun += code;
                                    }
                                    while (code >= 64);
                                    do
                                    {
                                        code = reader.ᜁ();
                                        secondRun += code;
                                    }
                                    while (code >= 64);
                                }
                                else
                                {
                                    do
                                    {
                                        code = reader.ᜁ();
                                        firstRun += code;
                                    }
                                    while (code >= 64);
                                    do
                                    {
                                        code = reader.ᜃ();
                                        secondRun += code;
                                    }
                                    while (code >= 64);
                                }
                                // Two zero runs add nothing. Otherwise, position 3 with runs 4 and
                                // 2 writes 7 and 9 and leaves position at 9, and reference pairs
                                // at or before 9 are then skipped.
                                if (firstRun > 0 || secondRun > 0)
                                {
                                    codingLine[codingIndex++] = position = position + firstRun;
                                    codingLine[codingIndex++] = position = position + secondRun;
                                    while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
                                    {
                                        refIndex += 2;
                                    }
                                }
                                break;
                            }
                        case 2:
                            // Writes a change exactly at the reference entry and advances refIndex
                            // by one, unless the reference has reached width.
                            codingLine[codingIndex++] = position = referenceLine[refIndex];
                            if (referenceLine[refIndex] < width)
                            {
                                refIndex++;
                            }
                            break;
                        case 3:
                            // Cases 3, 5 and 7 write the reference entry plus 1, 2 or 3. They then
                            // skip reference pairs at or before the new position, so the next step
                            // compares against an entry to its right.
                            codingLine[codingIndex++] = position = referenceLine[refIndex] + 1;
                            if (referenceLine[refIndex] < width)
                            {
                                refIndex++;
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
                                {
                                    refIndex += 2;
                                }
                            }
                            break;
                        case 4:
                            try
                            {
                                // Cases 4, 6 and 8 write the reference entry minus 1, 2 or 3.
                                // refIndex then steps back by one, or forward when it is at 0,
                                // before the same skip of passed pairs.
                                codingLine[codingIndex++] = position = referenceLine[refIndex] - 1;
                                if (refIndex <= 0)
                                {
                                    refIndex++;
                                }
                                else
                                {
                                    refIndex--;
                                }
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
                                {
                                    refIndex += 2;
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case 5:
                            codingLine[codingIndex++] = position = referenceLine[refIndex] + 2;
                            if (referenceLine[refIndex] < width)
                            {
                                refIndex++;
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
                                {
                                    refIndex += 2;
                                }
                            }
                            break;
                        case 6:
                            codingLine[codingIndex++] = position = referenceLine[refIndex] - 2;
                            if (refIndex <= 0)
                            {
                                refIndex++;
                            }
                            else
                            {
                                refIndex--;
                            }
                            while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
                            {
                                refIndex += 2;
                            }
                            break;
                        case 7:
                            codingLine[codingIndex++] = position = referenceLine[refIndex] + 3;
                            if (referenceLine[refIndex] < width)
                            {
                                refIndex++;
                                while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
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
                            while (referenceLine[refIndex] <= position && referenceLine[refIndex] < width)
                            {
                                refIndex += 2;
                            }
                            break;
                    }
                }
                while (position < width && codingIndex + 3 < codingLine.Length);

                // A row stops once position reaches width or codingLine is within three slots of
                // full. width is then appended so the fill loop below and the next row's copy both
                // find an end marker.
                codingLine[codingIndex++] = width;
                // Even-indexed entries start runs of set pixels and the following entry ends them:
                // entries [2, 5, width] set x = 2, 3 and 4 only. Filling stops at the first start
                // at or past width.
                for (int k = 0; k + 1 < codingIndex && codingLine[k] < width; k += 2)
                {
                    for (int x = codingLine[k]; x < codingLine[k + 1]; x++)
                    {
                        SetPixel(x, row, 1);
                    }
                }
            }
            // After the last row, a negative dataLength selects the parameterless reader.ᜀ call;
            // any other value is passed to reader.ᜀ.
            if (dataLength < 0)
            {
                reader.ᜀ();
            }
            else
            {
                reader.ᜀ(dataLength);
            }
            return;
        }

        // Each reader walks one row of this image: line2 two rows up, line1 one row up, and at1 to
        // at4 the rows and columns given by the AT offsets.
        SequenceReader line2 = new SequenceReader(this);
        SequenceReader line1 = new SequenceReader(this);
        SequenceReader at1 = new SequenceReader(this);
        SequenceReader at2 = new SequenceReader(this);
        SequenceReader at3 = new SequenceReader(this);
        SequenceReader at4 = new SequenceReader(this);
        // Fixed context passed to decoder.ᜁ for the per-row typical flag; it stays 0 when typical
        // prediction is off or the template is outside 0 to 3.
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
        // lineTypical flips each time the per-row decode returns nonzero, so it carries over to
        // later rows until the next nonzero result.
        bool lineTypical = false;
        for (int row = 0; row < height; row++)
        {
            if (typicalPrediction)
            {
                if (decoder.ᜁ(typicalContext, decoder.ᜌ()) != 0)
                {
                    lineTypical = !lineTypical;
                }
                if (lineTypical)
                {
                    // A typical row is a copy of the row above; for row 0 the source row -1 reads
                    // as all 0 through GetPixel.
                    CopyRow(row, row - 1);
                    continue;
                }
            }
            long line2Context;
            long line1Context;
            long pixelContext;
            long context;
            int pixel;
            // A template outside 0 to 3 leaves the row unchanged.
            switch (template)
            {
                case 0:
                    // Primes the windows from x = 0 with two pixels two rows up and three pixels
                    // one row up. One more pixel is read from each per column, so after masking
                    // with 7, 31 and 15 the line2, line1 and own-row windows hold 3, 5 and 4
                    // pixels.
                    line2.Seek(0, row - 2);
                    line2Context = line2.ReadNext();
                    line2Context = shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext();
                    line1.Seek(0, row - 1);
                    line1Context = line1.ReadNext();
                    line1Context = shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext();
                    line1Context = shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext();
                    pixelContext = 0L;
                    // AT readers start at (atX[i], row + atY[i]) and each gives one pixel per
                    // column for the lowest four context bits, at1 highest.
                    at1.Seek(atX[0], row + atY[0]);
                    at2.Seek(atX[1], row + atY[1]);
                    at3.Seek(atX[2], row + atY[2]);
                    at4.Seek(atX[3], row + atY[3]);
                    for (int x = 0; x < width; x++)
                    {
                        // The context joins the three running windows with the four AT pixels;
                        // changing a mask or a shift count here changes which decoder.ᜁ context
                        // each pixel uses.
                        context = shifter.ᜀ(line2Context, 13, 0) | shifter.ᜀ(line1Context, 8, 0) | shifter.ᜀ(pixelContext, 4, 0) | at1.ReadNext() << 3 | at2.ReadNext() << 2 | at3.ReadNext() << 1 | at4.ReadNext();
                        // A set pixel at the same place in skipBitmap forces 0 without calling
                        // decoder, and that 0 still enters pixelContext as the left neighbour.
                        if (useSkip && skipBitmap.GetPixel(x, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = decoder.ᜁ(context, decoder.ᜌ());
                            if (pixel != 0)
                            {
                                SetPixel(x, row, 1);
                            }
                        }
                        // Windows slide one pixel right, taking new bits from the readers; the
                        // masks keep 3, 5 and 4 bits.
                        line2Context = (shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext()) & 7L;
                        line1Context = (shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext()) & 31L;
                        pixelContext = (shifter.ᜀ(pixelContext, 1, 0) | pixel) & 15L;
                    }
                    break;
                case 1:
                    // Template 1 keeps 4 bits from two rows up, 5 from one row up and 3 from this
                    // row, plus one AT pixel.
                    line2.Seek(0, row - 2);
                    line2Context = line2.ReadNext();
                    line2Context = shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext();
                    line2Context = shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext();
                    line1.Seek(0, row - 1);
                    line1Context = line1.ReadNext();
                    line1Context = shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext();
                    line1Context = shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext();
                    pixelContext = 0L;
                    at1.Seek(atX[0], row + atY[0]);
                    for (int x = 0; x < width; x++)
                    {
                        context = shifter.ᜀ(line2Context, 9, 0) | shifter.ᜀ(line1Context, 4, 0) | shifter.ᜀ(pixelContext, 1, 0) | at1.ReadNext();
                        if (useSkip && skipBitmap.GetPixel(x, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = decoder.ᜁ(context, decoder.ᜌ());
                            if (pixel != 0)
                            {
                                SetPixel(x, row, 1);
                            }
                        }
                        line2Context = (shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext()) & 15L;
                        line1Context = (shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext()) & 31L;
                        pixelContext = (shifter.ᜀ(pixelContext, 1, 0) | pixel) & 7L;
                    }
                    break;
                case 2:
                    // Template 2 keeps 3, 4 and 2 bits in the same roles, plus one AT pixel.
                    line2.Seek(0, row - 2);
                    line2Context = line2.ReadNext();
                    line2Context = shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext();
                    line1.Seek(0, row - 1);
                    line1Context = line1.ReadNext();
                    line1Context = shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext();
                    pixelContext = 0L;
                    at1.Seek(atX[0], row + atY[0]);
                    for (int x = 0; x < width; x++)
                    {
                        context = shifter.ᜀ(line2Context, 7, 0) | shifter.ᜀ(line1Context, 3, 0) | shifter.ᜀ(pixelContext, 1, 0) | at1.ReadNext();
                        if (useSkip && skipBitmap.GetPixel(x, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = decoder.ᜁ(context, decoder.ᜌ());
                            if (pixel != 0)
                            {
                                SetPixel(x, row, 1);
                            }
                        }
                        line2Context = (shifter.ᜀ(line2Context, 1, 0) | line2.ReadNext()) & 7L;
                        line1Context = (shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext()) & 15L;
                        pixelContext = (shifter.ᜀ(pixelContext, 1, 0) | pixel) & 3L;
                    }
                    break;
                case 3:
                    // Template 3 has no window two rows up: it uses 5 bits from one row up, 4 from
                    // this row and one AT pixel.
                    line1.Seek(0, row - 1);
                    line1Context = line1.ReadNext();
                    line1Context = shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext();
                    pixelContext = 0L;
                    at1.Seek(atX[0], row + atY[0]);
                    for (int x = 0; x < width; x++)
                    {
                        context = shifter.ᜀ(line1Context, 5, 0) | shifter.ᜀ(pixelContext, 1, 0) | at1.ReadNext();
                        if (useSkip && skipBitmap.GetPixel(x, row) != 0)
                        {
                            pixel = 0;
                        }
                        else
                        {
                            pixel = decoder.ᜁ(context, decoder.ᜌ());
                            if (pixel != 0)
                            {
                                SetPixel(x, row, 1);
                            }
                        }
                        line1Context = (shifter.ᜀ(line1Context, 1, 0) | line1.ReadNext()) & 31L;
                        pixelContext = (shifter.ᜀ(pixelContext, 1, 0) | pixel) & 15L;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes this image pixel by pixel against reference, where pixel (x, row) lines up with
    /// reference pixel (x - offsetX, row - offsetY). Template 0 builds its context from two
    /// row-above pixels of this image, the left pixel, reference windows of 2, 3 and 3 pixels on
    /// the rows above, at and below, and two AT pixels. Any other template uses 3, 1, 1, 3 and 2
    /// pixels in those roles and no AT pixels. Decoding only turns pixels on, except where typical
    /// prediction writes 0 or 1 directly.
    /// </summary>
    internal void DecodeBitPlane(int template, bool typicalPrediction, BufferSegment reference, int offsetX, int offsetY, short[] atX, short[] atY)
    {
        long typicalContext;
        SequenceReader current;
        SequenceReader left;
        SequenceReader refAbove;
        SequenceReader refMiddle;
        SequenceReader refBelow;
        SequenceReader at1;
        SequenceReader at2;
        if (template == 0)
        {
            // Fixed context for the per-row typical flag; for template 0, at1 reads this image and
            // at2 reads reference.
            typicalContext = 16L;
            current = new SequenceReader(this);
            left = new SequenceReader(this);
            refAbove = new SequenceReader(reference);
            refMiddle = new SequenceReader(reference);
            refBelow = new SequenceReader(reference);
            at1 = new SequenceReader(this);
            at2 = new SequenceReader(reference);
        }
        else
        {
            typicalContext = 8L;
            current = new SequenceReader(this);
            left = new SequenceReader(this);
            refAbove = new SequenceReader(reference);
            refMiddle = new SequenceReader(reference);
            refBelow = new SequenceReader(reference);
            at1 = new SequenceReader(this);
            at2 = new SequenceReader(this);
        }
        // Three extra readers on reference scan a 3x3 block centred on (x - offsetX, row -
        // offsetY) for typical prediction, separate from the context readers.
        SequenceReader tpAbove = new SequenceReader(reference);
        SequenceReader tpMiddle = new SequenceReader(reference);
        SequenceReader tpBelow = new SequenceReader(reference);

        bool lineTypical = false;
        for (int row = 0; row < height; row++)
        {
            long currentContext;
            long aboveContext = 0L;
            long middleContext;
            long belowContext;
            if (template == 0)
            {
                // current starts at x = 0 of the row above and left starts one pixel before x = 0
                // of this row.
                current.Seek(0, row - 1);
                currentContext = current.ReadNext();
                left.Seek(-1, row);
                // Reference rows above, at and below are reached by subtracting the offsets.
                // Middle and below start one column further left and are primed with two pixels;
                // above is primed with one.
                refAbove.Seek(-offsetX, row - 1 - offsetY);
                aboveContext = refAbove.ReadNext();
                refMiddle.Seek(-1 - offsetX, row - offsetY);
                middleContext = refMiddle.ReadNext();
                middleContext = shifter.ᜀ(middleContext, 1, 0) | refMiddle.ReadNext();
                refBelow.Seek(-1 - offsetX, row + 1 - offsetY);
                belowContext = refBelow.ReadNext();
                belowContext = shifter.ᜀ(belowContext, 1, 0) | refBelow.ReadNext();
                at1.Seek(atX[0], row + atY[0]);
                at2.Seek(atX[1] - offsetX, row + atY[1] - offsetY);
            }
            else
            {
                current.Seek(0, row - 1);
                currentContext = current.ReadNext();
                left.Seek(-1, row);
                refAbove.Seek(-offsetX, row - 1 - offsetY);
                refMiddle.Seek(-1 - offsetX, row - offsetY);
                middleContext = refMiddle.ReadNext();
                middleContext = shifter.ᜀ(middleContext, 1, 0) | refMiddle.ReadNext();
                refBelow.Seek(-offsetX, row + 1 - offsetY);
                belowContext = refBelow.ReadNext();
            }

            long tpAboveContext = 0L;
            long tpMiddleContext = 0L;
            long tpBelowContext = 0L;
            if (typicalPrediction)
            {
                tpAbove.Seek(-1 - offsetX, row - 1 - offsetY);
                tpAboveContext = tpAbove.ReadNext();
                tpAboveContext = shifter.ᜀ(tpAboveContext, 1, 0) | tpAbove.ReadNext();
                tpAboveContext = shifter.ᜀ(tpAboveContext, 1, 0) | tpAbove.ReadNext();
                tpMiddle.Seek(-1 - offsetX, row - offsetY);
                tpMiddleContext = tpMiddle.ReadNext();
                tpMiddleContext = shifter.ᜀ(tpMiddleContext, 1, 0) | tpMiddle.ReadNext();
                tpMiddleContext = shifter.ᜀ(tpMiddleContext, 1, 0) | tpMiddle.ReadNext();
                tpBelow.Seek(-1 - offsetX, row + 1 - offsetY);
                tpBelowContext = tpBelow.ReadNext();
                tpBelowContext = shifter.ᜀ(tpBelowContext, 1, 0) | tpBelow.ReadNext();
                tpBelowContext = shifter.ᜀ(tpBelowContext, 1, 0) | tpBelow.ReadNext();
                // The flag flips on a nonzero decode result, as in DecodeRegion, and then applies
                // to every pixel of the row.
                if (decoder.ᜁ(typicalContext, decoder.ᜃ()) != 0)
                {
                    lineTypical = !lineTypical;
                }
            }

            if (template == 0)
            {
                for (int x = 0; x < width; x++)
                {
                    // Each window slides one column per pixel and is masked to 2, 2, 3 and 3 bits
                    // before use.
                    currentContext = (shifter.ᜀ(currentContext, 1, 0) | current.ReadNext()) & 3L;
                    aboveContext = (shifter.ᜀ(aboveContext, 1, 0) | refAbove.ReadNext()) & 3L;
                    middleContext = (shifter.ᜀ(middleContext, 1, 0) | refMiddle.ReadNext()) & 7L;
                    belowContext = (shifter.ᜀ(belowContext, 1, 0) | refBelow.ReadNext()) & 7L;
                    if (typicalPrediction)
                    {
                        tpAboveContext = (shifter.ᜀ(tpAboveContext, 1, 0) | tpAbove.ReadNext()) & 7L;
                        tpMiddleContext = (shifter.ᜀ(tpMiddleContext, 1, 0) | tpMiddle.ReadNext()) & 7L;
                        tpBelowContext = (shifter.ᜀ(tpBelowContext, 1, 0) | tpBelow.ReadNext()) & 7L;
                        // Inside a typical row, a 3x3 reference block that is all 0 or all 1
                        // decides the pixel directly, and decoder is not called for it.
                        if (lineTypical && tpAboveContext == 0L && tpMiddleContext == 0L && tpBelowContext == 0L)
                        {
                            SetPixel(x, row, 0);
                            continue;
                        }
                        if (lineTypical && tpAboveContext == 7L && tpMiddleContext == 7L && tpBelowContext == 7L)
                        {
                            SetPixel(x, row, 1);
                            continue;
                        }
                    }
                    // A pixel is set only when decoder.ᜁ returns exactly 1.
                    long context = shifter.ᜀ(currentContext, 11, 0) | left.ReadNext() << 10 | shifter.ᜀ(aboveContext, 8, 0) | shifter.ᜀ(middleContext, 5, 0) | shifter.ᜀ(belowContext, 2, 0) | at1.ReadNext() << 1 | at2.ReadNext();
                    if (decoder.ᜁ(context, decoder.ᜃ()) == 1)
                    {
                        SetPixel(x, row, 1);
                    }
                }
            }
            else
            {
                for (int x = 0; x < width; x++)
                {
                    // The windows are masked to 3, 3 and 2 bits; the reference row above adds a
                    // single unwindowed pixel per column.
                    currentContext = (shifter.ᜀ(currentContext, 1, 0) | current.ReadNext()) & 7L;
                    middleContext = (shifter.ᜀ(middleContext, 1, 0) | refMiddle.ReadNext()) & 7L;
                    belowContext = (shifter.ᜀ(belowContext, 1, 0) | refBelow.ReadNext()) & 3L;
                    if (typicalPrediction)
                    {
                        tpAboveContext = (shifter.ᜀ(tpAboveContext, 1, 0) | tpAbove.ReadNext()) & 7L;
                        tpMiddleContext = (shifter.ᜀ(tpMiddleContext, 1, 0) | tpMiddle.ReadNext()) & 7L;
                        tpBelowContext = (shifter.ᜀ(tpBelowContext, 1, 0) | tpBelow.ReadNext()) & 7L;
                        if (lineTypical && tpAboveContext == 0L && tpMiddleContext == 0L && tpBelowContext == 0L)
                        {
                            SetPixel(x, row, 0);
                            continue;
                        }
                        if (lineTypical && tpAboveContext == 7L && tpMiddleContext == 7L && tpBelowContext == 7L)
                        {
                            SetPixel(x, row, 1);
                            continue;
                        }
                    }
                    // Ten-pixel context: own row above, left, reference above, the reference
                    // middle window and the reference below window.
                    long context = shifter.ᜀ(currentContext, 7, 0) | left.ReadNext() << 6 | refAbove.ReadNext() << 5 | shifter.ᜀ(middleContext, 2, 0) | belowContext;
                    if (decoder.ᜁ(context, decoder.ᜃ()) == 1)
                    {
                        SetPixel(x, row, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the image with defaultPixel, then places instanceCount symbol instances in strips 1
    /// &lt;&lt; logStripSize rows tall. Every number comes from huffman tables plus bitReader when
    /// huffmanCoded is set, and from decoder otherwise. Each instance is a stored symbol, or with
    /// refinement on possibly a new image decoded from one by DecodeBitPlane, merged at its
    /// position by CombineInto using combinationOperator.
    /// </summary>
    internal void DecodeTile(bool huffmanCoded, bool refinement, int instanceCount, int logStripSize, int symbolCount, int[][] symbolCodeTable, int symbolCodeLength, BufferSegment[] symbols, int defaultPixel, int combinationOperator, bool transposed, int referenceCorner, int separation, int[][] firstSTable, int[][] deltaSTable, int[][] deltaTTable, int[][] widthTable, int[][] heightTable, int[][] offsetXTable, int[][] offsetYTable, int[][] sizeTable, int refinementTemplate, short[] refinementAtX, short[] refinementAtY, sprᩯ bitReader)
    {
        // Example: logStripSize 3 gives strips 8 rows tall.
        int stripSize = 1 << logStripSize;
        SetFirstBit(defaultPixel);
        int stripT;
        if (huffmanCoded)
        {
            stripT = huffman.ᜀ(deltaTTable).ᜀ();
        }
        else
        {
            stripT = decoder.ᜁ(decoder.ᜆ()).ᜀ();
        }
        // The first decoded value is negated and scaled by stripSize, so 2 with stripSize 8 gives
        // -16; each strip's delta is then added on top.
        stripT *= -stripSize;
        int decoded = 0;
        int firstS = 0;
        // decoded counts every instance read, including ones with an out-of-range symbol id. It is
        // checked only between strips, so a strip is finished even after instanceCount is reached.
        while (decoded < instanceCount)
        {
            int deltaT;
            if (huffmanCoded)
            {
                deltaT = huffman.ᜀ(deltaTTable).ᜀ();
            }
            else
            {
                deltaT = decoder.ᜁ(decoder.ᜆ()).ᜀ();
            }
            // Example: stripT -16 and deltaT 3 with stripSize 8 gives 8.
            stripT += deltaT * stripSize;

            int deltaFirstS;
            if (huffmanCoded)
            {
                deltaFirstS = huffman.ᜀ(firstSTable).ᜀ();
            }
            else
            {
                deltaFirstS = decoder.ᜁ(decoder.ᜇ()).ᜀ();
            }
            // firstS accumulates across strips; currentS starts each strip from it and then moves
            // along the strip.
            firstS += deltaFirstS;
            int currentS = firstS;

            while (true)
            {
                int currentT;
                // With one-row strips no offset within the strip is read; otherwise it comes from
                // bitReader.ᜁ(logStripSize) or from decoder.
                if (stripSize == 1)
                {
                    currentT = 0;
                }
                else if (huffmanCoded)
                {
                    currentT = bitReader.ᜁ(logStripSize);
                }
                else
                {
                    currentT = decoder.ᜁ(decoder.ᜏ()).ᜀ();
                }
                int t = stripT + currentT;

                long symbolId;
                if (!huffmanCoded)
                {
                    symbolId = decoder.ᜀ((long)symbolCodeLength, decoder.ᜎ());
                }
                else if (symbolCodeTable == null)
                {
                    symbolId = bitReader.ᜁ(symbolCodeLength);
                }
                else
                {
                    symbolId = huffman.ᜀ(symbolCodeTable).ᜀ();
                }

                // An id at or past symbolCount places nothing but still counts as an instance and
                // still reads the gap to the next one.
                if (symbolId < symbolCount)
                {
                    BufferSegment symbol = null;
                    int refine;
                    if (!refinement)
                    {
                        refine = 0;
                    }
                    else if (huffmanCoded)
                    {
                        refine = bitReader.ᜇ();
                    }
                    else
                    {
                        refine = decoder.ᜁ(decoder.ᜊ()).ᜀ();
                    }

                    // refine 0 uses the stored symbol itself; CombineInto only reads from it.
                    if (refine == 0)
                    {
                        symbol = symbols[(int)symbolId];
                    }
                    else
                    {
                        int deltaWidth;
                        int deltaHeight;
                        int refOffsetX;
                        int refOffsetY;
                        if (huffmanCoded)
                        {
                            deltaWidth = huffman.ᜀ(widthTable).ᜀ();
                            deltaHeight = huffman.ᜀ(heightTable).ᜀ();
                            refOffsetX = huffman.ᜀ(offsetXTable).ᜀ();
                            refOffsetY = huffman.ᜀ(offsetYTable).ᜀ();
                            huffman.ᜀ(sizeTable);
                            bitReader.ᜌ();
                            decoder.ᜅ();
                        }
                        else
                        {
                            deltaWidth = decoder.ᜁ(decoder.ᜍ()).ᜀ();
                            deltaHeight = decoder.ᜁ(decoder.ᜈ()).ᜀ();
                            refOffsetX = decoder.ᜁ(decoder.ᜐ()).ᜀ();
                            refOffsetY = decoder.ᜁ(decoder.ᜑ()).ᜀ();
                        }
                        // The offset is the size change halved with rounding down, plus the
                        // decoded offset: deltaWidth 3 adds 1, and deltaWidth -3 adds -4 / 2 = -2
                        // where plain division would give -1.
                        int halfWidth = deltaWidth >= 0 ? deltaWidth : deltaWidth - 1;
                        refOffsetX = halfWidth / 2 + refOffsetX;
                        int halfHeight = deltaHeight >= 0 ? deltaHeight : deltaHeight - 1;
                        refOffsetY = halfHeight / 2 + refOffsetY;

                        BufferSegment baseSymbol = symbols[(int)symbolId];
                        // The refined image is the base symbol's size plus the deltas, decoded
                        // against the base with typical prediction off.
                        symbol = new BufferSegment(deltaWidth + baseSymbol.width, deltaHeight + baseSymbol.height, decoder, huffman, reader);
                        symbol.DecodeBitPlane(refinementTemplate, false, baseSymbol, refOffsetX, refOffsetY, refinementAtX, refinementAtY);
                    }

                    // The next position moves by width - 1 or height - 1 before separation and the
                    // decoded gap are added.
                    int symbolWidth = symbol.width - 1;
                    int symbolHeight = symbol.height - 1;
                    // When transposed, t is the x coordinate and currentS the y, and corners 2 and
                    // 3 put t at the symbol's right edge. A referenceCorner outside 0 to 3 places
                    // nothing but still advances currentS.
                    if (transposed)
                    {
                        switch (referenceCorner)
                        {
                            case 0:
                            case 1:
                                CombineInto(symbol, t, currentS, combinationOperator);
                                break;
                            case 2:
                            case 3:
                                CombineInto(symbol, t - symbolWidth, currentS, combinationOperator);
                                break;
                        }
                        currentS += symbolHeight;
                    }
                    else
                    {
                        // currentS is x here, and corners 0 and 2 put t on the bottom row: t 20
                        // with a 5-row symbol puts its top row at 16.
                        switch (referenceCorner)
                        {
                            case 0:
                            case 2:
                                CombineInto(symbol, currentS, t - symbolHeight, combinationOperator);
                                break;
                            case 1:
                            case 3:
                                CombineInto(symbol, currentS, t, combinationOperator);
                                break;
                        }
                        currentS += symbolWidth;
                    }
                }

                decoded++;
                RunCounter deltaS;
                if (huffmanCoded)
                {
                    deltaS = huffman.ᜀ(deltaSTable);
                }
                else
                {
                    deltaS = decoder.ᜁ(decoder.ᜋ());
                }
                // When deltaS.ᜁ() is false the strip ends and the outer loop reads the next
                // strip's delta. Otherwise the next instance starts separation plus deltaS.ᜀ()
                // further along.
                if (!deltaS.ᜁ())
                {
                    break;
                }
                currentS += separation + deltaS.ᜀ();
            }
        }
    }

    /// <summary>
    /// Sets every pixel, not only the first, to 1 when value is 1 and to 0 for any other value.
    /// </summary>
    internal void SetFirstBit(int value)
    {
        bits.SetAll(value == 1);
    }

    /// <summary>
    /// Merges source into this image with its top-left corner at (x, y). Operations 0 to 4 give OR,
    /// AND, XOR, XNOR (1 where both agree) and replace; any other value leaves the target
    /// unchanged. Source pixels that land outside this image are dropped.
    /// </summary>
    internal void CombineInto(BufferSegment source, int x, int y, long operation)
    {
        int sourceWidth = source.width;
        int sourceHeight = source.height;
        int sourceRow = 0;
        int sourceCol = 0;
        for (int row = y; row < y + sourceHeight; row++)
        {
            for (int col = x; col < x + sourceWidth; col++)
            {
                // The source pixel is read before the bounds test so that sourceCol also advances
                // for clipped columns and later columns stay aligned.
                int value = source.GetPixel(sourceCol, sourceRow);
                if (col < 0 || col >= width || row < 0 || row >= height)
                {
                    sourceCol++;
                    continue;
                }
                switch ((int)operation)
                {
                    case 0:
                        SetPixel(col, row, GetPixel(col, row) | value);
                        break;
                    case 1:
                        SetPixel(col, row, GetPixel(col, row) & value);
                        break;
                    case 2:
                        SetPixel(col, row, GetPixel(col, row) ^ value);
                        break;
                    case 3:
                        {
                            int existing = GetPixel(col, row);
                            if ((existing == 1 && value == 1) || (existing == 0 && value == 0))
                            {
                                SetPixel(col, row, 1);
                            }
                            else
                            {
                                SetPixel(col, row, 0);
                            }
                            break;
                        }
                    case 4:
                        SetPixel(col, row, value);
                        break;
                }
                sourceCol++;
            }
            sourceCol = 0;
            sourceRow++;
        }
    }

    /// <summary>
    /// Reads through GetPixel, so a source row above the image, such as row -1 when row 0 is
    /// typical, copies as 0.
    /// </summary>
    private void CopyRow(int targetRow, int sourceRow)
    {
        for (int x = 0; x < width; x++)
        {
            SetPixel(x, targetRow, GetPixel(x, sourceRow));
        }
    }

    /// <summary>
    /// Packs rows most significant bit first, each row starting on a fresh byte and taking stride
    /// bytes. With width 10, stride is 2 and row 0 uses bits 0 to 9; padding then becomes 16 - 10 =
    /// 6, so pixel 0 of row 1 (bitIndex 10) lands at bit 16, the top bit of byte 2.
    /// </summary>
    internal byte[] ToBytes(bool invert)
    {
        byte[] result = new byte[height * stride];
        int bitIndex = 0;
        int padding = 0;
        for (int row = 0; row < height; row++)
        {
            for (int col = 0; col < width; col++)
            {
                if (bits.Get(bitIndex))
                {
                    int byteIndex = (bitIndex + padding) / 8;
                    int bitOffset = (bitIndex + padding) % 8;
                    result[byteIndex] |= (byte)(1 << 7 - bitOffset);
                }
                bitIndex++;
            }
            // Padding bits at the end of each row are never set, so they stay 0 before any
            // inversion.
            padding = stride * 8 * (row + 1) - bitIndex;
        }
        // Inversion flips whole bytes, so the padding bits at row ends become 1 as well.
        if (invert)
        {
            for (int i = 0; i < result.Length; i++)
            {
                result[i] ^= 255;
            }
        }
        return result;
    }

    /// <summary>
    /// Copies a cropWidth by cropHeight window starting at (x, y) into a new image; a source
    /// position whose index falls outside the array reads as 0.
    /// </summary>
    internal BufferSegment Crop(int x, int y, int cropWidth, int cropHeight)
    {
        BufferSegment result = new BufferSegment(cropWidth, cropHeight, decoder, huffman, reader);
        int targetRow = 0;
        int targetCol = 0;
        for (int sourceRow = y; sourceRow < y + cropHeight; sourceRow++)
        {
            for (int sourceCol = x; sourceCol < x + cropWidth; sourceCol++)
            {
                result.SetPixel(targetCol, targetRow, GetPixel(sourceCol, sourceRow));
                targetCol++;
            }
            targetCol = 0;
            targetRow++;
        }
        return result;
    }

    /// <summary>
    /// Uses this image's width as the row length even when target is another array, as in Resize.
    /// An index outside target is ignored rather than thrown.
    /// </summary>
    private void SetBit(int x, int y, BitArray target, int value)
    {
        int index = y * width + x;
        if (index < 0 || index >= target.Length)
        {
            return;
        }
        target.Set(index, value == 1);
    }

    internal void SetPixel(int x, int y, int value)
    {
        SetBit(x, y, bits, value);
    }

    /// <summary>
    /// BitArray.Get throws ArgumentOutOfRangeException for an index outside the array, and the
    /// catch turns that into 0; this is why rows above the top or below the bottom read as 0.
    /// </summary>
    internal int GetPixel(int x, int y)
    {
        try
        {
            return bits.Get(y * width + x) ? 1 : 0;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Changes the height and keeps width and stride. The new array is filled with defaultPixel
    /// before the old rows are copied, so growing leaves the added rows at defaultPixel. Shrinking
    /// drops rows at or past newHeight because SetBit ignores their indices.
    /// </summary>
    internal void Resize(int newHeight, int defaultPixel)
    {
        // checked makes a newHeight * width product beyond the int range throw OverflowException
        // rather than allocate a wrapped size.
        BitArray resized = new BitArray(checked(newHeight * width));
        resized.SetAll(defaultPixel == 1);
        for (int row = 0; row < height; row++)
        {
            for (int col = 0; col < width; col++)
            {
                SetBit(col, row, resized, GetPixel(col, row));
            }
        }
        height = newHeight;
        bits = resized;
    }
}
