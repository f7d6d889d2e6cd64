/*
 * Decodes a dictionary of bitmap symbols. Decode first calls ReadHeader, which reads the flag
 * bytes, the optional pixel offset pairs and two 4-byte counts: owd, the symbols to export, and
 * owe, the new symbols. Decode then takes the exported symbols of referred kind-0 decoders as
 * imported symbols and places them ahead of the new ones. It reads new symbols in classes of equal
 * height, and an alternating run-length list picks which imported and new symbols go into owf, the
 * array that GetItems returns. Later decoders that refer to this one read its owd, owf, owh and
 * owi.
 */
using System;
using System.Collections;

using LanvoDex;

internal partial class BitmapDecoder  : LoopOperationBase
{

    internal int ItemCount
    {
        get
        {
            return owd;
        }
        set
        {
            owd = value;
        }
    }

    /// <summary>
    /// Allocates the readers and the pixel offset arrays. owm and own hold up to four entries and
    /// owo and owp two, which matches the most pairs ReadHeader can fill.
    /// </summary>
    public BitmapDecoder (ExecutionContext context) : base (context)
    {
        owg = new FlagReader ();
        owj = new GlyphTableSet ();
        owk = new BitReader ();
        owl = new CodeTable ();
        owm = new short[4];
        own = new short[4];
        owo = new short[2];
        owp = new short[2];
    }

    public override void Decode ()
    {
        int key = 14;

        // The header must be read first, because owe, which it sets, sizes the symbol and width
        // arrays used below.
        ReadHeader ();
        IList collected = new ArrayList ();
        int importedCount = 0;
        int operationCount = kam.mjy ();
        int[] operationIds = kam.mjz ();

        for (int index = 0; index < operationCount; index++)
        {
            LoopOperationBase operation = kaq.aktm (operationIds[index]);
            // Kind-0 operations are other decoders of this type, and each one adds its exported
            // count to importedCount.
            int kind = operation.kam.mjw ();
            if (kind == 0)
                importedCount += ((BitmapDecoder)operation).owd;
            else if (kind == 53)
                collected.Add (operation);
        }

        int codeLength = 0;
        int i;
        // codeLength becomes the smallest bit count that can index every symbol. For a total of 5,
        // i takes the values 1, 2, 4 and 8, so codeLength is 3; a total of 0 or 1 gives 0.
        for (i = 1; i < importedCount + owe; i <<= 1)
            codeLength++;

        // Imported symbols fill the front of the array in referral order, so new symbol i always
        // lives at importedCount + i.
        Block[] symbols = new Block[importedCount + owe];
        int symbolIndex = 0;
        // After this loop, lastDecoder is the last kind-0 decoder referred to. Its stored contexts
        // owh and owi are reused below when useContext is set.
        BitmapDecoder lastDecoder = null;
        for (i = 0; i < operationCount; i++)
        {
            LoopOperationBase operation = kaq.aktm (operationIds[i]);
            if (operation.kam.mjw () == 0)
            {
                lastDecoder = (BitmapDecoder)operation;
                for (int p = 0; p < lastDecoder.owd; p++)
                    symbols[symbolIndex++] = lastDecoder.owf[p];
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool useHuffman = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key)) != 0;
        int heightSelector = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int widthSelector = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int sizeSelector = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int aggregateSelector = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));

        // Table choices apply only in Huffman mode. A selector value not matched here leaves its
        // table null.
        if (useHuffman)
        {
            if (heightSelector == 0)
                heightTable = owj.aegv;
            else if (heightSelector == 1)
                heightTable = owj.aegw;

            if (widthSelector == 0)
                widthTable = owj.aegt;
            else if (widthSelector == 1)
                widthTable = owj.aegu;

            if (sizeSelector == 0)
                sizeTable = owj.aegs;

            if (aggregateSelector == 0)
                aggregateTable = owj.aegs;
        }

        int useContext = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int contextTemplate = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        if (!useHuffman)
        {
            // When useContext is set, the context from the last referred decoder is passed on;
            // otherwise the context starts from null.
            if (useContext != 0 && lastDecoder != null)
                kao.yyk (contextTemplate, lastDecoder.owh);
            else
                kao.yyk (contextTemplate, (Callback)null);
            kao.yyk (codeLength);
            kao.yyl ();
        }

        int refinementAggregate = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int refinementTemplate = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        if (refinementAggregate != 0)
        {
            if (useContext != 0 && lastDecoder != null)
                kao.yxx (refinementTemplate, lastDecoder.owi);
            else
                kao.yxx (refinementTemplate, (Callback)null);
        }

        int[] widths = new int[owe];
        int height = 0;
        i = 0;
        while (i < owe)
        {
            // Each height class adds a delta to the running height, while width starts again from
            // 0 for every class.
            int deltaHeight = useHuffman
                ? kan.aehh (heightTable).yyt ()
                : kao.yxx (kao.yxw ()).yyt ();
            height += deltaHeight;
            int width = 0;
            int totalWidth = 0;
            int firstInClass = i;

            while (true)
            {
                BitStream stream = useHuffman
                    ? kan.aehh (widthTable)
                    : kao.yxx (kao.yxx ());
                // The inner loop ends a height class when yyu on the returned stream reports
                // false. Each symbol that is read moves i forward.
                if (!stream.yyu ())
                    break;

                int deltaWidth = stream.yyt ();
                width += deltaWidth;

                // In Huffman mode without refinement, only widths are recorded here. The bitmaps
                // are cut out of one collective bitmap after the class ends.
                if (useHuffman && refinementAggregate == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate != 1)
                {
                    Block symbol = new Block (width, height, kao, kan, kap);
                    symbol.ajhm (false, contextTemplate, false, false, (Block)null, owm, own, 0);
                    symbols[importedCount + i] = symbol;
                }
                else
                {
                    // With refinement or aggregation, an instance count picks the path: a count of
                    // 1 refines a single existing symbol, and any other count builds an aggregate
                    // from several symbols.
                    int instanceCount = useHuffman
                        ? kan.aehh (aggregateTable).yyt ()
                        : kao.yxx (kao.yxz ()).yyt ();

                    if (instanceCount != 1)
                    {
                        Block aggregate = new Block (width, height, kao, kan, kap);
                        aggregate.ajhm (useHuffman, true, instanceCount, 0, importedCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, owj.aegx, owj.aegz, owj.aehc, owj.aehg, owj.aehg, owj.aehg, owj.aehg, owj.aegs, refinementTemplate, owo, owp, kaq);
                        symbols[importedCount + i] = aggregate;
                    }
                    else
                    {
                        int refIndex;
                        int refDx;
                        int refDy;
                        if (useHuffman)
                        {
                            // The reference index is read with codeLength bits, so it can address
                            // imported symbols or new symbols decoded earlier.
                            refIndex = kaq.aktl (codeLength);
                            refDx = kan.aehh (owj.aehg).yyt ();
                            refDy = kan.aehh (owj.aehg).yyt ();
                            kaq.aktk ();
                            kao.yyl ();
                        }
                        else
                        {
                            refIndex = (int)kao.yyk ((long)codeLength, kao.yyj ());
                            refDx = kao.yxx (kao.yye ()).yyt ();
                            refDy = kao.yxx (kao.yyf ()).yyt ();
                        }

                        // The refined symbol is built from the referenced bitmap, shifted by refDx
                        // and refDy.
                        Block reference = symbols[refIndex];
                        Block refined = new Block (width, height, kao, kan, kap);
                        refined.ajhm (refinementTemplate, false, reference, refDx, refDy, owo, owp);
                        symbols[importedCount + i] = refined;
                    }
                }

                i++;
            }

            if (useHuffman && refinementAggregate == 0)
            {
                // A nonzero size means the collective bitmap is decoded from that many bytes. A
                // size of zero means raw packed rows follow and are read directly.
                int bitmapSize = kan.aehh (sizeTable).yyt ();
                kaq.aktk ();
                Block collective = new Block (totalWidth, height, kao, kan, kap);

                if (bitmapSize != 0)
                {
                    collective.ajhm (true, 0, false, false, (Block)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    // The code unpacks the bytes MSB first and trims the last byte of each row to
                    // the leftover bits. For totalWidth 10, rowBytes is 2 and lastBits is 2, so
                    // bits 7 and 6 of the second byte give pixels 8 and 9. When lastBits is 0, the
                    // whole last byte is used.
                    int lastBits = totalWidth % 8;
                    int rowBytes = (int)Math.Ceiling (totalWidth / 8d);
                    short[] data = new short[height * (totalWidth + 7 >> 3)];
                    kaq.akti (data);
                    short[][] rows = owl.owb (height, rowBytes);

                    int dataIndex = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                            rows[row][column] = data[dataIndex++];
                    }

                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            short current = rows[row][column];
                            if (column != rowBytes - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (current & mask) >> bit;
                                    collective.ajhm (x, y, pixel);
                                    x++;
                                }
                            }
                            else
                            {
                                int lowestBit = lastBits == 0 ? 0 : 8 - lastBits;
                                for (int bit = 7; bit >= lowestBit; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (current & mask) >> bit;
                                    collective.ajhm (x, y, pixel);
                                    x++;
                                }
                                // A row ends only at its last byte, where y moves on and x goes
                                // back to 0.
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                int offset = 0;
                // Each symbol of the class is cut from the collective bitmap at a running x offset
                // equal to the sum of the widths before it.
                for (int k = firstInClass; k < i; k++)
                {
                    symbols[importedCount + k] = collective.ajhm (offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Runs alternate between skipped and exported, starting with skipped. With runs 2 and 3
        // over 5 symbols, symbols 0 and 1 are skipped and symbols 2 to 4 are exported.
        owf = new Block[owd];
        int exportIndex = 0;
        i = 0;
        bool exporting = false;
        while (i < importedCount + owe)
        {
            int runLength = useHuffman
                ? kan.aehh (owj.aegs).yyt ()
                : kao.yxx (kao.yxy ()).yyt ();

            if (exporting)
            {
                for (int k = 0; k < runLength; k++)
                    owf[exportIndex++] = symbols[i++];
            }
            else
            {
                i += runLength;
            }

            exporting = !exporting;
        }

        // When the context is retained, the results of yyq are kept in owh, and in owi when
        // refinement is on. A later decoder picks them up through lastDecoder.
        int retainContext = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        if (!useHuffman && retainContext == 1)
        {
            owh = owh.yyq ();
            if (refinementAggregate == 1)
                owi = owi.yyq ();
        }

        kaq.aktk ();
    }

    private void ReadHeader ()
    {
        int key = 8;

        short[] flagBytes = new short[2];
        kaq.akti (flagBytes);
        // The two flag bytes are combined into one value, and all later GetFlagValue calls in both
        // methods read from it.
        int flags = owk.oxu (flagBytes);
        owg.setFlags (flags);

        int usesHuffman = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int template = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        // Pixel offset pairs are read only for arithmetic coding: one pair for a nonzero template
        // and four pairs for template 0.
        if (usesHuffman == 0)
        {
            if (template != 0)
            {
                owm[0] = kat ();
                own[0] = kat ();
            }
            else
            {
                owm[0] = kat ();
                own[0] = kat ();
                owm[1] = kat ();
                own[1] = kat ();
                owm[2] = kat ();
                own[2] = kat ();
                owm[3] = kat ();
                own[3] = kat ();
            }
        }

        int usesRefinement = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        int refinementTemplate = owg.GetFlagValue (LanvoDex.Actions.PdfNamedAction.b ("", key));
        // Two refinement offset pairs are read only when refinement is used with template 0.
        if (usesRefinement != 0 && refinementTemplate == 0)
        {
            owo[0] = kat ();
            owp[0] = kat ();
            owo[1] = kat ();
            owp[1] = kat ();
        }

        short[] exportedBytes = new short[4];
        kaq.akti (exportedBytes);
        owd = owk.oxt (exportedBytes);

        short[] newBytes = new short[4];
        kaq.akti (newBytes);
        owe = owk.oxt (newBytes);
    }

    public Block[] GetItems ()
    {
        return owf;
    }
}
