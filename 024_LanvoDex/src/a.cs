using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal class TileSetDecoder : ImageHandle
{
    private int tileWidth;
    private int newTileCount;
    private BitPlane[] tiles;
    private FlagStore flags;
    private ByteSink genericContexts;
    private ByteSink refinementContexts;
    private ContextTable tables;
    private BitReader reader;
    private GridAllocator gridAllocator;
    private short[] atX;
    private short[] atY;
    private short[] refinementAtX;
    private short[] refinementAtY;

    internal int TileWidth
    {
        get
        {
            return tileWidth;
        }
        set
        {
            tileWidth = value;
        }
    }

    /// <summary>
    /// Allocates the lookup objects and the fixed-size offset arrays so that ReadHeader can fill
    /// them in place: four generic pairs and two refinement pairs.
    /// </summary>
    public TileSetDecoder(DocumentContext documentContext) : base(documentContext)
    {
        flags = new FlagStore();
        tables = new ContextTable();
        reader = new BitReader();
        gridAllocator = new GridAllocator();
        atX = new short[4];
        atY = new short[4];
        refinementAtX = new short[2];
        refinementAtY = new short[2];
    }

    /// <summary>
    /// Reads the header, then gathers the tiles exported by every referred type-0 segment. It
    /// decodes newTileCount new tiles class by class, either through the Huffman decoder or through
    /// the arithmetic decoder. Finally it reads alternating skip and export runs over the combined
    /// list to fill tiles, which later dictionaries read through their own lastInput.
    /// </summary>
    public override void Decode()
    {
        int key = 14;
        // ReadHeader must run first, because it consumes the flag word, the offset bytes and both
        // counts from context, and everything below depends on them.
        ReadHeader();

        int inputTileCount = 0;
        int referredCount = header.GetReferredCount();
        int[] referredSegments = header.GetReferredSegments();
        // This first pass only sums the sizes so that allTiles can be allocated once. A referred
        // segment counts only when its type is 0, and it then contributes its tileWidth, which is
        // the length of its exported tiles array.
        for (int e = 0; e < referredCount; e++)
        {
            ImageHandle segment = context.FindSegment(referredSegments[e]);
            if (segment.header.GetSegmentType() == 0)
            {
                inputTileCount += ((TileSetDecoder)segment).tileWidth;
            }
        }

        // The sum is widened to long so that two large counts cannot wrap past int.MaxValue
        // unnoticed. Exporting more tiles than exist in total is also rejected.
        if (newTileCount < 0 || tileWidth < 0 || (long)inputTileCount + newTileCount > int.MaxValue || tileWidth > inputTileCount + newTileCount)
        {
            throw new InvalidDataException("Invalid symbol count in symbol dictionary.");
        }

        // codeLength is the number of bits needed to index any tile, that is, the ceiling of log2
        // of the total. For a total of 5, bitCount steps through 1, 2 and 4, giving 3. A total of
        // 1 or 0 gives 0.
        int codeLength = 0;
        for (int bitCount = 1; bitCount < inputTileCount + newTileCount; bitCount <<= 1)
        {
            codeLength++;
        }

        BitPlane[] allTiles = new BitPlane[inputTileCount + newTileCount];
        int count = 0;
        TileSetDecoder lastInput = null;
        // The second pass copies input tiles in referral order, so indices 0 to inputTileCount-1
        // address them. lastInput ends up as the last type-0 segment seen, and its saved contexts
        // are the ones reused below.
        for (int e = 0; e < referredCount; e++)
        {
            ImageHandle segment = context.FindSegment(referredSegments[e]);
            if (segment.header.GetSegmentType() == 0)
            {
                lastInput = (TileSetDecoder)segment;
                for (int p = 0; p < lastInput.tileWidth; p++)
                {
                    allTiles[count++] = lastInput.tiles[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = flags.GetFlagValue(PdfNamedAction.DecryptString("", key)) != 0;
        int heightSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int widthSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int sizeSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int aggregateSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));

        // Table choices apply only in Huffman mode. A selection value other than the ones tested
        // leaves its table null here.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = tables.TableB4;
            }
            else if (heightSelection == 1)
            {
                heightTable = tables.TableB5;
            }

            if (widthSelection == 0)
            {
                widthTable = tables.TableB2;
            }
            else if (widthSelection == 1)
            {
                widthTable = tables.TableB3;
            }

            if (sizeSelection == 0)
            {
                sizeTable = tables.TableB1;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = tables.TableB1;
            }
        }

        int contextUsed = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int contextRetained = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));

        // In arithmetic mode, the generic contexts are inherited from lastInput only when the
        // context-used flag is set and such a segment exists. Otherwise they start fresh. The code
        // length is set before Start so that ID decoding knows its width.
        if (!huffman)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                arithmeticDecoder.InitGeneric(contextRetained, lastInput.genericContexts);
            }
            else
            {
                arithmeticDecoder.InitGeneric(contextRetained, (ByteSink)null);
            }
            arithmeticDecoder.SetCodeLength(codeLength);
            arithmeticDecoder.Start();
        }

        int refineAggregate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int refinementTemplate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));

        // Refinement contexts are set up only when refinement or aggregation is enabled, with the
        // same inheritance rule as the generic ones.
        if (refineAggregate != 0)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                arithmeticDecoder.InitRefinement(refinementTemplate, lastInput.refinementContexts);
            }
            else
            {
                arithmeticDecoder.InitRefinement(refinementTemplate, (ByteSink)null);
            }
        }

        // classWidths is filled only on the Huffman path without refinement, where the widths are
        // needed later to cut the shared class bitmap apart.
        int[] classWidths = new int[newTileCount];
        int classHeight = 0;
        int i = 0;
        // Each outer iteration decodes one height class. The height is a running sum of deltas, so
        // deltas of 5 and then 2 give classes of height 5 and 7.
        while (i < newTileCount)
        {
            int heightDelta;
            if (huffman)
            {
                heightDelta = huffmanDecoder.Decode(heightTable).GetValue();
            }
            else
            {
                heightDelta = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetHeightContext()).GetValue();
            }
            classHeight += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstIndex = i;

            // Widths within a class are also cumulative deltas. The inner loop runs until the
            // decoder returns a cursor without a value.
            while (true)
            {
                SegmentCursor cursor;
                if (huffman)
                {
                    cursor = huffmanDecoder.Decode(widthTable);
                }
                else
                {
                    cursor = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetWidthContext());
                }
                if (!cursor.HasValue())
                {
                    break;
                }
                width += cursor.GetValue();

                // This check comes after the terminator test, so the terminator itself is never
                // counted as a tile; only a real extra width overflows.
                if (i >= newTileCount)
                {
                    throw new InvalidDataException("Too many symbols in symbol dictionary.");
                }

                // Three cases follow. Huffman without refinement only records widths for the
                // collective bitmap. Without refinement, each tile is decoded directly as a
                // generic region. With refinement, an aggregate count chooses between a composed
                // tile and a single refined reference.
                if (huffman && refineAggregate == 0)
                {
                    classWidths[i] = width;
                    totalWidth += width;
                }
                else if (refineAggregate != 1)
                {
                    BitPlane tile = new BitPlane(width, classHeight, arithmeticDecoder, huffmanDecoder, bitmapContext);
                    tile.DecodeBlock(false, contextRetained, false, false, null, atX, atY, 0);
                    allTiles[inputTileCount + i] = tile;
                }
                else
                {
                    int aggregateCount;
                    if (huffman)
                    {
                        aggregateCount = huffmanDecoder.Decode(aggregateTable).GetValue();
                    }
                    else
                    {
                        aggregateCount = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetAggregateContext()).GetValue();
                    }

                    // A count other than 1 builds the tile from several existing tiles through
                    // DecodeTile, passing allTiles and codeLength so that references can be
                    // resolved.
                    if (aggregateCount != 1)
                    {
                        BitPlane tile = new BitPlane(width, classHeight, arithmeticDecoder, huffmanDecoder, bitmapContext);
                        tile.DecodeTile(huffman, true, aggregateCount, 0, inputTileCount + i, null, codeLength, allTiles, 0, 0, false, 1, 0, tables.TableB6, tables.TableB8, tables.TableB11, tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB1, refinementTemplate, refinementAtX, refinementAtY, context);
                        allTiles[inputTileCount + i] = tile;
                    }
                    else
                    {
                        int referenceIndex;
                        int offsetX;
                        int offsetY;
                        if (huffman)
                        {
                            // The reference index is read as raw bits of width codeLength.
                            // Afterwards the stream is byte-aligned and the arithmetic decoder is
                            // restarted, so that DecodeRegion, which reads through the arithmetic
                            // decoder, begins at a byte boundary.
                            referenceIndex = context.ReadBits(codeLength);
                            offsetX = huffmanDecoder.Decode(tables.TableB15).GetValue();
                            offsetY = huffmanDecoder.Decode(tables.TableB15).GetValue();
                            context.AlignToByte();
                            arithmeticDecoder.Start();
                        }
                        else
                        {
                            referenceIndex = (int)arithmeticDecoder.DecodeId((long)codeLength, arithmeticDecoder.GetIdContext());
                            offsetX = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetRefinementXContext()).GetValue();
                            offsetY = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetRefinementYContext()).GetValue();
                        }
                        // A reference may point only to an input tile or to a new tile already
                        // decoded in this segment. With 4 inputs and i = 2, the valid range is 0
                        // to 5.
                        if (referenceIndex < 0 || referenceIndex >= inputTileCount + i)
                        {
                            throw new InvalidDataException("Invalid symbol reference in symbol dictionary.");
                        }
                        BitPlane reference = allTiles[referenceIndex];
                        BitPlane tile = new BitPlane(width, classHeight, arithmeticDecoder, huffmanDecoder, bitmapContext);
                        tile.DecodeRegion(refinementTemplate, false, reference, offsetX, offsetY, refinementAtX, refinementAtY);
                        allTiles[inputTileCount + i] = tile;
                    }
                }
                i++;
            }

            // In Huffman mode without refinement, the whole class is stored as one bitmap that is
            // totalWidth wide. It is then sliced into the tiles recorded above.
            if (huffman && refineAggregate == 0)
            {
                // A size of zero means the class bitmap follows as uncompressed bytes. Any other
                // size is the compressed length handed to DecodeBlock.
                int compressedSize = huffmanDecoder.Decode(sizeTable).GetValue();
                context.AlignToByte();
                BitPlane collective = new BitPlane(totalWidth, classHeight, arithmeticDecoder, huffmanDecoder, bitmapContext);
                if (compressedSize != 0)
                {
                    collective.DecodeBlock(true, 0, false, false, null, null, null, compressedSize);
                }
                else
                {
                    int lastBits = totalWidth % 8;
                    int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                    // Rows are padded to whole bytes. A width of 10 with a height of 3 needs 2
                    // bytes per row, so 6 bytes in all.
                    int size = classHeight * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    context.ReadBytes(data);
                    short[][] grid = gridAllocator.Allocate(classHeight, rowBytes);
                    int index = 0;
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            grid[row][column] = data[index];
                            index++;
                        }
                    }

                    // Pixels are unpacked from the most significant bit first. y advances and x
                    // resets only after the last byte of each row, so padding never spills into
                    // the next row.
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            if (column != rowBytes - 1)
                            {
                                short value = grid[row][column];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.WriteBit(x, y, pixel);
                                    x++;
                                }
                            }
                            else
                            {
                                short value = grid[row][column];
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.WriteBit(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // The slices are taken left to right at running offsets. Widths of 3 and 5 produce
                // subregions starting at x = 0 and x = 3.
                int offset = 0;
                for (; firstIndex < i; firstIndex++)
                {
                    allTiles[inputTileCount + firstIndex] = collective.Subregion(offset, 0, classWidths[firstIndex], classHeight);
                    offset += classWidths[firstIndex];
                }
            }
        }

        // Export runs alternate, starting with a skip run. For 5 tiles with runs 2 and 3, the
        // first two tiles are skipped and the last three are exported.
        tiles = new BitPlane[tileWidth];
        int exported = 0;
        i = 0;
        bool exporting = false;
        while (i < inputTileCount + newTileCount)
        {
            int runLength;
            if (huffman)
            {
                runLength = huffmanDecoder.Decode(tables.TableB1).GetValue();
            }
            else
            {
                runLength = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetExportContext()).GetValue();
            }

            // A run may not pass the end of the combined list. While exporting, it also may not
            // overfill the tiles array, which is sized by tileWidth.
            if (runLength < 0 || runLength > inputTileCount + newTileCount - i || (exporting && runLength > tileWidth - exported))
            {
                throw new InvalidDataException("Invalid export run in symbol dictionary.");
            }

            if (exporting)
            {
                for (int n = 0; n < runLength; n++)
                {
                    tiles[exported++] = allTiles[i++];
                }
            }
            else
            {
                i += runLength;
            }
            exporting = !exporting;
        }

        int contextsKept = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        if (!huffman && contextsKept == 1)
        {
            genericContexts = genericContexts.Copy();
            if (refineAggregate == 1)
            {
                refinementContexts = refinementContexts.Copy();
            }
        }
        // Aligning at the end leaves context on a byte boundary for whatever segment is read next.
        context.AlignToByte();
    }

    /// <summary>
    /// Fields are read in a fixed order: the flag word, then the generic offsets, then the
    /// refinement offsets, then the exported count, then the new count. Reordering these reads
    /// would misalign every later field.
    /// </summary>
    private void ReadHeader()
    {
        int key = 16;
        short[] flagBytes = new short[2];
        context.ReadBytes(flagBytes);
        // The two flag bytes are combined into one value, which every later GetFlagValue call on
        // flags reads from.
        int flagValue = reader.ToInt16(flagBytes);
        flags.setFlags(flagValue);
        int huffman = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int template = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));

        if (huffman == 0)
        {
            // A nonzero template reads one offset pair and template 0 reads four. The offsets are
            // present only in arithmetic mode.
            if (template != 0)
            {
                atX[0] = ReadSignedByte();
                atY[0] = ReadSignedByte();
            }
            else
            {
                atX[0] = ReadSignedByte();
                atY[0] = ReadSignedByte();
                atX[1] = ReadSignedByte();
                atY[1] = ReadSignedByte();
                atX[2] = ReadSignedByte();
                atY[2] = ReadSignedByte();
                atX[3] = ReadSignedByte();
                atY[3] = ReadSignedByte();
            }
        }

        int refineAggregate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int refinementTemplate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        // Refinement offsets are stored only when refinement or aggregation is on and the
        // refinement template is 0.
        if (refineAggregate != 0 && refinementTemplate == 0)
        {
            refinementAtX[0] = ReadSignedByte();
            refinementAtY[0] = ReadSignedByte();
            refinementAtX[1] = ReadSignedByte();
            refinementAtY[1] = ReadSignedByte();
        }

        short[] exportedBytes = new short[4];
        context.ReadBytes(exportedBytes);
        // The exported count is stored in tileWidth. Decode then uses it as the export limit and
        // as the length of tiles.
        tileWidth = reader.ToInt32(exportedBytes);
        short[] newBytes = new short[4];
        context.ReadBytes(newBytes);
        newTileCount = reader.ToInt32(newBytes);
    }

    /// <summary>
    /// Returns the exported tiles array itself, not a copy. The result is null until Decode has
    /// run.
    /// </summary>
    public BitPlane[] GetTiles()
    {
        return tiles;
    }
}

internal class IndexedMaskSource : PageWriterBase
{
    private bool inverted;
    private int[] indices;
    private int count;

    public IndexedMaskSource(DocumentContext documentContext, bool inverted, int[] indices, int count) : base(documentContext)
    {
        this.inverted = inverted;
        this.indices = indices;
        this.count = count;
    }
}

internal class BoundedGroupNode : GroupNodeBase
{
    private RectangleF bounds;

    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    internal BoundedGroupNode(ParentContext parent) : base(parent)
    {
        // Bounds start as RectangleF.Empty until the Bounds setter assigns a real rectangle, and
        // Accept passes whichever value is current to BeginGroup.
        bounds = RectangleF.Empty;
    }

    /// <summary>
    /// Calls BeginGroup with the group's transform and bounds, then visits each child in order,
    /// then calls EndGroup, so a visitor sees a properly nested bracket. Each child is cast to
    /// GroupNodeBase, so any other child type throws InvalidCastException.
    /// </summary>
    internal override void Accept(NodeVisitor visitor)
    {
        visitor.BeginGroup(GetTransform(), Bounds);
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                GroupNodeBase child = (GroupNodeBase)enumerator.Current;
                child.Visit(visitor);
            }
        }
        finally
        {
            // The enumerator is disposed in finally, so this happens even when a child's Visit
            // throws. In that case EndGroup is not called.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        visitor.EndGroup();
    }
}
