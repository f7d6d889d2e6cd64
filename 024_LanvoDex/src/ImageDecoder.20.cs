/*
 * Decodes one dictionary of glyph bitmaps and keeps the glyphs it exports so that later
 * dictionaries can use them. DecodeImage first calls ReadHeader to get the flags, the adaptive
 * pixel offsets and the exported and new image counts. It then gathers the exported images of
 * every referenced dictionary whose ByteSource.mla() is 0 and decodes the new images in height
 * classes, using either Huffman tables or BufferWriter. The new images follow the imported ones in
 * one array, and alternating skip and export runs over that array fill subImages. Another
 * ImageDecoder reads GetSegmentCount and subImages when it imports this one, so DecodeImage must
 * have run first.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using LanvoDex.Actions;
using Spire.License;

/// <summary>
/// Decodes a dictionary of glyph images.
/// </summary>

internal class ImageDecoder : DecoderBase
{
    /// <summary>
    /// Number of images this dictionary exports, taken from the header; importing dictionaries add
    /// it to their own imported count.
    /// </summary>
    private int segmentCount;
    /// <summary>
    /// Number of images decoded here, as distinct from images imported from referenced
    /// dictionaries.
    /// </summary>
    private int newSegmentCount;
    /// <summary>
    /// Exported images, filled only at the end of DecodeImage; stays null until then.
    /// </summary>
    private BlockWriter[] subImages;
    private FlagSet flags;
    /// <summary>
    /// Stored states that a later dictionary hands to BufferWriter when its context flag is set and
    /// it takes this decoder as lastDictionary.
    /// </summary>
    private Handle arithmeticState;
    private Handle refinementState;
    private ReferenceTable tables;
    private BitDecoder bitDecoder;
    private GridBuilder gridBuilder;
    /// <summary>
    /// Adaptive pixel offsets. The header fills four pairs for template 0 and one pair otherwise;
    /// entries it does not fill keep the zero from the constructor.
    /// </summary>
    private short[] atX;
    private short[] atY;
    private short[] refinementAtX;
    private short[] refinementAtY;

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetSegmentCount()
    {
        {
            return this.segmentCount;
        }
    }
    /// <summary>
    /// Overwriting this changes how many images a dictionary that imports this one copies out of
    /// subImages, so it must not exceed the length of subImages.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSegmentCount(int value)
    {
        {
            this.segmentCount = value;
        }
    }

    /// <summary>
    /// Only helper objects and offset arrays are created here; no stream data is read until
    /// DecodeImage.
    /// </summary>
    public ImageDecoder(DecoderContext context)
        : base(context)
    {
        this.flags = new FlagSet();
        this.tables = new ReferenceTable();
        this.bitDecoder = new BitDecoder();
        this.gridBuilder = new GridBuilder();
        this.atX = new short[4];
        this.atY = new short[4];
        this.refinementAtX = new short[2];
        this.refinementAtY = new short[2];
    }

    /// <summary>Decodes the images of the dictionary.</summary>
    public override void DecodeImage()
    {
        int stringKey = 0;
        // The header must be read before anything else, because every later read depends on the
        // flags and counts it stores.
        this.ReadHeader();
        int importedCount = 0;
        // referenceIds is indexed up to segmentTotal, so it must hold at least that many ids.
        int segmentTotal = this.ByteSource.mlc();
        int[] referenceIds = this.ByteSource.mld();
        for (int index = 0; index < segmentTotal; index++)
        {
            DecoderBase referenced = this.RasterIO.akvv(referenceIds[index]);
            // Only referenced decoders whose ByteSource.mla() is 0 count as dictionaries; each one
            // is cast to ImageDecoder and adds its exported count.
            if (referenced.ByteSource.mla() == 0)
            {
                importedCount += ((ImageDecoder)referenced).segmentCount;
            }
        }

        /* 
		 * bits needed for an image index. 
		 */
        int codeLength = 0;
        // Finds the smallest codeLength with 2^codeLength at least the total image count. For 5
        // images, i goes 1, 2, 4, 8, which gives codeLength 3; for 0 or 1 images it stays 0.
        int i = 1;
        while (i < importedCount + this.newSegmentCount)
        {
            codeLength++;
            i <<= 1;
        }

        /* 
		 * collect imported images. 
		 */
        BlockWriter[] images = new BlockWriter[importedCount + this.newSegmentCount];
        // Imported images take slots 0 to importedCount - 1, in the order of referenceIds; new
        // image i goes in slot importedCount + i.
        int imageIndex = 0;
        // Ends up as the last referenced dictionary, whose stored states can be reused below.
        ImageDecoder lastDictionary = null;
        for (i = 0; i < segmentTotal; i++)
        {
            DecoderBase referenced = this.RasterIO.akvv(referenceIds[i]);
            if (referenced.ByteSource.mla() == 0)
            {
                lastDictionary = (ImageDecoder)referenced;
                for (int p = 0; p < lastDictionary.segmentCount; p++)
                {
                    images[imageIndex++] = lastDictionary.subImages[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] instanceTable = null;
        // Every setting is read from the flag bits that ReadHeader stored in flags; the variable
        // names show which setting each value is used as.
        bool useHuffman = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int heightSelection = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int widthSelection = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int sizeSelection = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int instanceSelection = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        i = 0;
        if (useHuffman)
        {
            /* 
			 * select coding tables. 
			 */
            if (heightSelection == 0)
            {
                // Only selections 0 and 1 assign a height or width table, and only selection 0
                // assigns the size and instance tables; any other value leaves the table null.
                heightTable = this.tables.aein;
            }
            else if (heightSelection == 1)
            {
                heightTable = this.tables.aeio;
            }
            if (widthSelection == 0)
            {
                widthTable = this.tables.aeil;
            }
            else if (widthSelection == 1)
            {
                widthTable = this.tables.aeim;
            }
            if (sizeSelection == 0)
            {
                sizeTable = this.tables.aeik;
            }
            if (instanceSelection == 0)
            {
                instanceTable = this.tables.aeik;
            }
        }

        int contextUsed = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int template = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        if (!useHuffman)
        {
            // Stored state is reused only when the context flag is set and a referenced dictionary
            // exists; otherwise a null handle is passed.
            if (contextUsed != 0 && lastDictionary != null)
            {
                this.BufferWriter.zaa(template, lastDictionary.arithmeticState);
            }
            else
            {
                this.BufferWriter.zaa(template, (Handle)null);
            }
            // This runs only on the arithmetic path, after the template is set, and also passes
            // codeLength.
            this.BufferWriter.zaa(codeLength);
            this.BufferWriter.zab();
        }

        int refine = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int refinementTemplate = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        // Refinement setup happens whether or not Huffman coding is in use, and uses the
        // refinement template and lastDictionary's refinementState under the same condition as
        // above.
        if (refine != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                this.BufferWriter.yzn(refinementTemplate, lastDictionary.refinementState);
            }
            else
            {
                this.BufferWriter.yzn(refinementTemplate, (Handle)null);
            }
        }

        /* 
		 * decode new images by height class. 
		 */
        int[] widths = new int[this.newSegmentCount];
        // Height is cumulative across classes, with each class adding its delta. For example,
        // deltas 7 then 2 give classes of height 7 and 9.
        int height = 0;
        i = 0;
        while (i < this.newSegmentCount)
        {
            int heightDelta;
            if (useHuffman)
            {
                heightDelta = this.RasterPalette.aeiz(heightTable).zaj();
            }
            else
            {
                heightDelta = this.BufferWriter.yzn(this.BufferWriter.yzm()).zaj();
            }
            // All images in the class share this height; only the width changes within it.
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            // Marks the first new image of this class, so the collective bitmap can later be
            // sliced into slots classStart to i - 1.
            int classStart = i;
            // Width deltas are read until widthValue.zak() returns false, which ends the class;
            // width restarts at 0 for each class.
            while (true)
            {
                ValueReader widthValue;
                if (useHuffman)
                {
                    widthValue = this.RasterPalette.aeiz(widthTable);
                }
                else
                {
                    widthValue = this.BufferWriter.yzn(this.BufferWriter.yzn());
                }
                if (!widthValue.zak())
                {
                    break;
                }
                // This check comes before any slot is written, so a class that reports more images
                // than newSegmentCount throws instead of writing past the array.
                if (i >= this.newSegmentCount)
                {
                    throw new IndexOutOfRangeException("Image count exceeds the declared number of new images.");
                }
                width += widthValue.zaj();
                // With Huffman coding and no refinement, only widths are recorded here; the
                // bitmaps come from the collective bitmap of the class after the loop.
                if (useHuffman && refine == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if (refine != 1)
                {
                    // Every refine value except 1 that reaches this branch decodes the image
                    // directly with the template and the atX/atY offsets.
                    BlockWriter image = new BlockWriter(width, height, this.BufferWriter, this.RasterPalette, this.RasterOptions);
                    image.ajju(false, template, false, false, (BlockWriter)null, this.atX, this.atY, 0);
                    images[importedCount + i] = image;
                }
                else
                {
                    int instanceCount;
                    if (useHuffman)
                    {
                        instanceCount = this.RasterPalette.aeiz(instanceTable).zaj();
                    }
                    else
                    {
                        instanceCount = this.BufferWriter.yzn(this.BufferWriter.yzp()).zaj();
                    }
                    // With refinement, an instance count other than 1 builds the image from the
                    // images already in the array, with codeLength bits per image index.
                    if (instanceCount != 1)
                    {
                        BlockWriter image = new BlockWriter(width, height, this.BufferWriter, this.RasterPalette, this.RasterOptions);
                        image.ajju(useHuffman, true, instanceCount, 0, importedCount + i, (int[][])null, codeLength, images, 0, 0, false, 1, 0, this.tables.aeip, this.tables.aeir, this.tables.aeiu, this.tables.aeiy, this.tables.aeiy, this.tables.aeiy, this.tables.aeiy, this.tables.aeik, refinementTemplate, this.refinementAtX, this.refinementAtY, this.RasterIO);
                        images[importedCount + i] = image;
                    }
                    else
                    {
                        // Exactly one instance means a single refinement of an earlier image,
                        // shifted by deltaX and deltaY.
                        int referenceIndex;
                        int deltaX;
                        int deltaY;
                        if (useHuffman)
                        {
                            referenceIndex = this.RasterIO.akvu(codeLength);
                            deltaX = this.RasterPalette.aeiz(this.tables.aeiy).zaj();
                            deltaY = this.RasterPalette.aeiz(this.tables.aeiy).zaj();
                            // On the Huffman path, the reference index and the two deltas are
                            // followed by RasterIO.akvt and BufferWriter.zab.
                            this.RasterIO.akvt();
                            this.BufferWriter.zab();
                        }
                        else
                        {
                            referenceIndex = (int)this.BufferWriter.zaa((long)codeLength, this.BufferWriter.yzz());
                            deltaX = this.BufferWriter.yzn(this.BufferWriter.yzu()).zaj();
                            deltaY = this.BufferWriter.yzn(this.BufferWriter.yzv()).zaj();
                        }
                        // The reference may only name an imported image or a new image already
                        // decoded in this call. For example, with importedCount 3 and i 2, valid
                        // indexes are 0 to 4.
                        if (referenceIndex < 0 || referenceIndex >= importedCount + i)
                        {
                            throw new IndexOutOfRangeException("Reference image index out of range.");
                        }
                        BlockWriter reference = images[referenceIndex];
                        BlockWriter image = new BlockWriter(width, height, this.BufferWriter, this.RasterPalette, this.RasterOptions);
                        image.ajju(refinementTemplate, false, reference, deltaX, deltaY, this.refinementAtX, this.refinementAtY);
                        images[importedCount + i] = image;
                    }
                }
                i++;
            }

            // Runs once per height class, after the class ends, to fill the slots whose widths
            // were recorded above.
            if (useHuffman && refine == 0)
            {
                /* 
				 * collective bitmap of the height class. 
				 */
                int collectiveSize = this.RasterPalette.aeiz(sizeTable).zaj();
                // The collective size is read from sizeTable before RasterIO.akvt and before the
                // bitmap is created.
                this.RasterIO.akvt();
                // The collective bitmap is as wide as the sum of the glyph widths in this class.
                BlockWriter collective = new BlockWriter(totalWidth, height, this.BufferWriter, this.RasterPalette, this.RasterOptions);
                // A nonzero size decodes the bitmap from that many bytes; zero means the pixels
                // follow as raw packed bytes.
                if (collectiveSize != 0)
                {
                    collective.ajju(true, 0, false, false, (BlockWriter)null, (short[])null, (short[])null, collectiveSize);
                }
                else
                {
                    int remainder = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    // The raw byte count is height times the rounded-up bytes per row. totalWidth
                    // + 7 >> 3 equals bytesPerRow, so the copy below uses every byte read.
                    short[] raw = new short[height * (totalWidth + 7 >> 3)];
                    this.RasterIO.akvr(raw);
                    // The flat bytes are copied row by row into a height by bytesPerRow grid
                    // before unpacking.
                    short[][] rows = this.gridBuilder.oxe(height, bytesPerRow);
                    int rawIndex = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = raw[rawIndex];
                            rawIndex++;
                        }
                    }
                    // Pixels are unpacked from the most significant bit down. For totalWidth 16,
                    // remainder is 0 and each row has 2 bytes, giving 16 pixels per row.
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            // The last byte of a row is handled on its own. Its loop stops at bit
                            // remainder, and then y advances and x returns to 0 for the next row.
                            if (column == bytesPerRow - 1)
                            {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= remainder; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajju(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                            else
                            {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajju(x, y, pixel);
                                    x++;
                                }
                            }
                        }
                    }
                }
                // The glyphs are cut out of the collective bitmap side by side. For widths 3 and
                // 5, the slices start at offsets 0 and 3.
                int offset = 0;
                for (int k = classStart; k < i; k++)
                {
                    images[importedCount + k] = collective.ajju(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        /* 
		 * select exported images. 
		 */
        this.subImages = new BlockWriter[this.segmentCount];
        // exportIndex counts filled export slots, and i walks the combined array of imported and
        // new images.
        int exportIndex = 0;
        i = 0;
        // Runs alternate, starting with a run that is skipped. For example, with 4 images, runs 1,
        // 2, 1 skip image 0, export images 1 and 2, and skip image 3.
        bool exporting = false;
        while (i < importedCount + this.newSegmentCount)
        {
            int runLength;
            if (useHuffman)
            {
                runLength = this.RasterPalette.aeiz(this.tables.aeik).zaj();
            }
            else
            {
                runLength = this.BufferWriter.yzn(this.BufferWriter.yzo()).zaj();
            }
            // A run may not be negative or go past the images that are left.
            if (runLength < 0 || runLength > importedCount + this.newSegmentCount - i)
            {
                throw new IndexOutOfRangeException("Export run length out of range.");
            }
            // An export run may not overflow subImages, whose length is the exported count from
            // the header.
            if (exporting && runLength > this.segmentCount - exportIndex)
            {
                throw new IndexOutOfRangeException("Exported image count exceeds the declared number of images.");
            }
            if (exporting)
            {
                for (int k = 0; k < runLength; k++)
                {
                    this.subImages[exportIndex++] = images[i++];
                }
            }
            else
            {
                i += runLength;
            }
            // The mode flips after every run, including a run of length 0, so a zero-length run
            // only changes whether the next run is skipped or exported.
            exporting = !exporting;
        }

        // Keeping states happens only on the arithmetic path: each state is replaced by its own
        // zag() result, and the refinement state only when refine is 1.
        int retained = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        if (!useHuffman && retained == 1)
        {
            this.arithmeticState = this.arithmeticState.zag();
            if (refine == 1)
            {
                this.refinementState = this.refinementState.zag();
            }
        }
        // One final RasterIO.akvt runs after all images and export runs have been read.
        this.RasterIO.akvt();
    }

    /// <summary>Reads the header flags, pixel offsets and image counts.</summary>
    private void ReadHeader()
    {
        // Unlike DecodeImage, this method reads its flag settings with stringKey 19.
        int stringKey = 19;
        {
            // Two bytes are read and combined by bitDecoder.oyu into the value that every later
            // GetFlagValue call reads.
            short[] flagBytes = new short[2];
            this.RasterIO.akvr(flagBytes);
            int flagValue = this.bitDecoder.oyu(flagBytes);
            this.flags.setFlags(flagValue);
        }
        int useHuffman;
        int template;
        useHuffman = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        template = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        // Pixel offsets are read only on the arithmetic path, as alternating x and y values: four
        // pairs for template 0, one pair for any other template.
        if (useHuffman == 0)
        {
            if (template == 0)
            {
                this.atX[0] = this.kbv();
                this.atY[0] = this.kbv();
                this.atX[1] = this.kbv();
                this.atY[1] = this.kbv();
                this.atX[2] = this.kbv();
                this.atY[2] = this.kbv();
                this.atX[3] = this.kbv();
                this.atY[3] = this.kbv();
            }
            else
            {
                this.atX[0] = this.kbv();
                this.atY[0] = this.kbv();
            }
        }
        int refine = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int refinementTemplate = this.flags.GetFlagValue(PdfNamedAction.b("", stringKey));
        // Refinement offsets, two pairs, are read only when refinement is on and the refinement
        // template is 0.
        if (refine != 0 && refinementTemplate == 0)
        {
            this.refinementAtX[0] = this.kbv();
            this.refinementAtY[0] = this.kbv();
            this.refinementAtX[1] = this.kbv();
            this.refinementAtY[1] = this.kbv();
        }
        // Two 4-byte counts follow, combined by bitDecoder.oyt: the exported count first, then the
        // new count.
        short[] countBytes = new short[4];
        this.RasterIO.akvr(countBytes);
        int count = this.bitDecoder.oyt(countBytes);
        this.segmentCount = count;
        int newCount;
        short[] newCountBytes = new short[4];
        this.RasterIO.akvr(newCountBytes);
        newCount = this.bitDecoder.oyt(newCountBytes);
        this.newSegmentCount = newCount;
    }

    /// <summary>Returns the exported images.</summary>
    public BlockWriter[] GetSubImages()
    {
        {
            // Returns null if DecodeImage has not run yet.
            return this.subImages;
        }
    }
}
