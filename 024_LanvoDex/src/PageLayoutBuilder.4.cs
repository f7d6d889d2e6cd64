/*
 * Decodes one region segment into a bitmap. ReadSegment first reads the base header, then calls
 * ReadFlags for the region flags, an optional Huffman flags word and optional refinement offsets,
 * then a four-byte instance count. It gathers symbols from referred type 0 segments and sets up
 * either Huffman code tables or arithmetic statistics. It then decodes the region into a new
 * Canvas2, which it either combines into the page bitmap or appends as a numbered bitmap. The flag
 * stores and template arrays are filled by ReadFlags and read later in ReadSegment, so that order
 * must hold.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Fonts;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Objects;
using LanvoDex.General;
using LanvoDex.Graphics.Structures.AlternateText;
using LanvoDex.General.Find;
using LanvoDex.Primitives;
using LanvoDex.Exceptions;
using LanvoDex.Barcode;
using LanvoDex.Security;
using LanvoDex.Lists;
using LanvoDex.Texts;

#endregion

internal class PageLayoutBuilder : LayoutBase
{
    #region Variant
    /// <summary>
    /// When true, the decoded region is drawn straight into its page bitmap; when false, it is kept
    /// as a separate bitmap tagged with this segment's number.
    /// </summary>
    private bool inlineImage;
    private FlagStore textRegionFlags;
    private ArrayFactory arrayFactory;
    private CodeReader codeReader;
    /// <summary>
    /// Set only when the region flags select Huffman coding; otherwise it keeps its freshly
    /// constructed state.
    /// </summary>
    private FlagRegistry huffmanFlags;
    private int symbolInstanceCount;
    /// <summary>
    /// Two refinement template offsets read as signed bytes only for refinement with template 0;
    /// otherwise they keep the zeros from the constructor.
    /// </summary>
    private short[] templateX;
    private short[] templateY;
    private TableSet tables;
    #endregion;

    #region Constructor
    public PageLayoutBuilder(DecodeContext context, bool inline)
        : base(context)
    {
        this.textRegionFlags = new FlagStore();
        this.huffmanFlags = new FlagRegistry();
        this.templateX = new short[2];
        this.templateY = new short[2];
        tables = new TableSet();
        codeReader = new CodeReader();
        arrayFactory = new ArrayFactory();
        this.inlineImage = inline;
    }
    #endregion;

    public override void ReadSegment()
    {
        int flagKey = 10;
        base.ReadSegment();
        this.ReadFlags();

        short[] buffer = new short[4];
        this.Bits.ReadBytes(buffer);
        // The four bytes are combined by codeReader into one 32-bit instance count that is passed
        // on to ReadTextRegion.
        this.symbolInstanceCount = this.codeReader.ToInt32(buffer);

        int referredCount = this.Host.GetReferredCount();
        int[] referredSegments = this.Host.GetReferredSegments();
        IList tableSegments = new ArrayList();
        IList dictionaries = new ArrayList();
        int symbolCount = 0;
        // Only referred segments of type 0 add symbols, and symbolCount is the sum of their
        // declared Count values; type 53 segments are collected apart, and any other type is
        // ignored.
        for (int i = 0; i < referredCount; i++)
        {
            DecoderBase segment = this.Bits.FindSegment(referredSegments[i]);
            int segmentType = segment.Host.GetSegmentType();
            if (segmentType == 0)
            {
                dictionaries.Add(segment);
                symbolCount += ((ImageDecoder)segment).Count();
            }
            else if (segmentType == 53)
            {
                tableSegments.Add(segment);
            }
        }

        int codeLength = 0;
        // codeLength becomes the fewest bits that can index every symbol: for 5 symbols, count
        // runs 1, 2, 4, 8, giving 3; for 4 it gives 2; for 0 or 1 symbol the loop never runs and
        // it stays 0.
        for (int count = 1; count < symbolCount; count <<= 1)
        {
            codeLength++;
        }

        int symbolIndex = 0;
        Canvas2[] symbols = new Canvas2[symbolCount];
        // Copies the sections of each dictionary, in referral order, into one flat array, so a
        // symbol's index is its position across all dictionaries together. The check throws when
        // the sections outnumber the declared counts, which keeps the array from overflowing.
        foreach (DecoderBase dictionary in dictionaries)
        {
            if (dictionary.Host.GetSegmentType() != 0)
            {
                continue;
            }
            Canvas2[] sections = ((ImageDecoder)dictionary).GetSections();
            for (int j = 0; j < sections.Length; j++)
            {
                if (symbolIndex >= symbolCount)
                {
                    throw new InvalidDataException("Referred dictionaries hold more symbols than they declare.");
                }
                symbols[symbolIndex] = sections[j];
                symbolIndex++;
            }
        }

        int[][] tableFs = null;
        int[][] tableDs = null;
        int[][] tableDt = null;
        int[][] tableRdw = null;
        int[][] tableRdh = null;
        int[][] tableRdx = null;
        int[][] tableRdy = null;
        int[][] tableRsize = null;
        bool huffman = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        // Each selection value picks one predefined table from tables; a value with no matching
        // branch leaves that table null when it is handed to ReadTextRegion.
        if (huffman)
        {
            int fsSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (fsSelection == 0)
            {
                tableFs = this.tables.TableF;
            }
            else if (fsSelection == 1)
            {
                tableFs = this.tables.TableG;
            }

            int dsSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (dsSelection == 0)
            {
                tableDs = this.tables.TableH;
            }
            else if (dsSelection == 1)
            {
                tableDs = this.tables.TableI;
            }
            else if (dsSelection == 2)
            {
                tableDs = this.tables.TableJ;
            }

            int dtSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (dtSelection == 0)
            {
                tableDt = this.tables.TableK;
            }
            else if (dtSelection == 1)
            {
                tableDt = this.tables.TableL;
            }
            else if (dtSelection == 2)
            {
                tableDt = this.tables.TableM;
            }

            int rdwSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (rdwSelection == 0)
            {
                tableRdw = this.tables.TableN;
            }
            else if (rdwSelection == 1)
            {
                tableRdw = this.tables.TableO;
            }

            int rdhSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (rdhSelection == 0)
            {
                tableRdh = this.tables.TableN;
            }
            else if (rdhSelection == 1)
            {
                tableRdh = this.tables.TableO;
            }

            int rdxSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (rdxSelection == 0)
            {
                tableRdx = this.tables.TableN;
            }
            else if (rdxSelection == 1)
            {
                tableRdx = this.tables.TableO;
            }

            int rdySelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (rdySelection == 0)
            {
                tableRdy = this.tables.TableN;
            }
            else if (rdySelection == 1)
            {
                tableRdy = this.tables.TableO;
            }

            int rsizeSelection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            // Only selection 0 sets a table here; any other value leaves tableRsize null.
            if (rsizeSelection == 0)
            {
                tableRsize = this.tables.TableA;
            }
        }

        // runLengthTable holds 32 literal rows, three run rows and one out-of-band row;
        // symbolCodeTable holds one row per symbol plus a final terminator row.
        int[][] runLengthTable = this.arrayFactory.Create(36, 4);
        int[][] symbolCodeTable = this.arrayFactory.Create(symbolCount + 1, 4);
        if (huffman)
        {
            // Drops any partly read byte before the bit-level reads of the 4-bit code lengths.
            this.Bits.SkipRemainingBits();
            for (int i = 0; i < 32; i++)
            {
                runLengthTable[i] = new int[] { i, this.Bits.ReadBits(4), 0, 0 };
            }
            // Rows 32 to 34 map the values 259, 515 and 523 to run codes, each with its own 4-bit
            // length read from the stream.
            runLengthTable[32] = new int[] { 259, this.Bits.ReadBits(4), 2, 0 };
            runLengthTable[33] = new int[] { 515, this.Bits.ReadBits(4), 3, 0 };
            runLengthTable[34] = new int[] { 523, this.Bits.ReadBits(4), 7, 0 };
            runLengthTable[35] = new int[] { 0, 0, this.tables.Oob };
            runLengthTable = this.tables.BuildTable(runLengthTable, 35);

            for (int i = 0; i < symbolCount; i++)
            {
                symbolCodeTable[i] = new int[] { i, 0, 0, 0 };
            }

            int position = 0;
            while (position < symbolCount)
            {
                // Values up to 256 give the next symbol's code length directly. Values from 257 to
                // 512 repeat the previous length (value minus 256) times. Larger values give
                // (value minus 512) symbols length 0. For example, 259 after a length of 5 gives
                // three more symbols of length 5. Every run is clipped at symbolCount.
                int runCode = this.Reader.DecodeInt(runLengthTable).GetValue();
                if (runCode <= 512)
                {
                    if (runCode <= 256)
                    {
                        symbolCodeTable[position++][1] = runCode;
                    }
                    else
                    {
                        // A repeat needs an earlier length, so a repeat on the first symbol would
                        // read index -1.
                        if (position == 0)
                        {
                            throw new InvalidDataException("Symbol code length repeat has no previous length.");
                        }
                        runCode -= 256;
                        while (runCode != 0 && position < symbolCount)
                        {
                            symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
                            position++;
                            runCode--;
                        }
                    }
                }
                else
                {
                    runCode -= 512;
                    while (runCode != 0 && position < symbolCount)
                    {
                        symbolCodeTable[position++][1] = 0;
                        runCode--;
                    }
                }
            }

            // The terminator row gets length 0 and the out-of-band value before the table is built
            // over symbolCount entries.
            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = this.tables.Oob;
            symbolCodeTable = this.tables.BuildTable(symbolCodeTable, symbolCount);
            // Leaves the stream on a byte boundary after the variable-length code data.
            this.Bits.SkipRemainingBits();
        }
        else
        {
            // The arithmetic path needs no code table: symbol statistics are reset for codeLength
            // bits and the decoder is started.
            symbolCodeTable = null;
            this.Allocator.ResetIntStats(codeLength);
            this.Allocator.Start();
        }

        bool refine = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int stripSize = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int corner = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int transposed = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        bool defaultPixel = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int operation = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int offset = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int template = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (refine)
        {
            // Refinement statistics are reset only when refinement is flagged, and they depend on
            // the template value.
            this.Allocator.ResetRefinementStats(template, (Node)null);
        }

        // The bitmap is sized by the region width and height read in the base header.
        Canvas2 bitmap = new Canvas2(this.RegionWidth, this.RegionHeight, this.Allocator, this.Reader, this.Options);
        bitmap.ReadTextRegion(huffman, refine, this.symbolInstanceCount, stripSize, symbolCount, symbolCodeTable, codeLength, symbols, corner, transposed, defaultPixel, operation, offset, tableFs, tableDs, tableDt, tableRdw, tableRdh, tableRdx, tableRdy, tableRsize, template, this.templateX, this.templateY, this.Bits);

        if (this.inlineImage)
        {
            // The page is found through this segment's page association; the combination operator
            // from the region flags decides how the region merges at RegionX and RegionY.
            RenderTarget page = this.Bits.FindPageSegment(this.Host.GetPageAssociation());
            Canvas2 pageBitmap = page.GetPageBitmap();
            int combination = this.RegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            pageBitmap.Combine(bitmap, this.RegionX, this.RegionY, (long)combination);
        }
        else
        {
            bitmap.BitmapNumber = this.Host.GetSegmentNumber();
            this.Bits.AppendBitmap(bitmap);
        }

        // Aligns the stream to a byte boundary once the region has been decoded.
        this.Bits.SkipRemainingBits();
    }

    /// <summary>
    /// Reads the two-byte region flags word, then a two-byte Huffman flags word only when Huffman
    /// is flagged. It then reads four signed bytes, in the order x0, y0, x1, y1, only for
    /// refinement with template 0. How far the stream moves depends on those flags.
    /// </summary>
    private void ReadFlags()
    {
        int flagKey = 19;

        short[] buffer = new short[2];
        this.Bits.ReadBytes(buffer);
        int flags = this.codeReader.ToInt16(buffer);
        this.textRegionFlags.setFlags(flags);

        bool huffman = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        if (huffman)
        {
            short[] huffmanBuffer = new short[2];
            this.Bits.ReadBytes(huffmanBuffer);
            flags = this.codeReader.ToInt16(huffmanBuffer);
            this.huffmanFlags.setFlags(flags);
        }

        bool refine = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int template = this.textRegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (refine && template == 0)
        {
            this.templateX[0] = ReadSignedByte();
            this.templateY[0] = ReadSignedByte();
            this.templateX[1] = ReadSignedByte();
            this.templateY[1] = ReadSignedByte();
        }
    }
}
