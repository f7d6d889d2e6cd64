/*
 * Decodes a generic region segment into a bitmap and either draws it onto its page or stores it as
 * a segment. Process runs the base processing, reads the flags byte, and reads adaptive template
 * bytes and restarts the arithmetic coder when MMR is off. If the stream reports no data length,
 * it scans ahead for an end marker to find one. The decoded bitmap is then combined onto the page
 * bitmap, growing the page first if needed, or tagged with its segment number and added to the
 * reader.
 */
using LanvoDex.General.Render.Decode.JBIG2;
using LanvoDex.Actions;

internal class Immediate_lossless_generic_region_segment : Generic_region_segment
{
    /// <summary>
    /// When true the bitmap is combined onto the page; when false it is kept as a segment.
    /// </summary>
    private bool isSeg;
    /// <summary>
    /// Set only when the length had to be found by scanning, which triggers the final extra
    /// WriteCount.
    /// </summary>
    private bool unknownLength;
    private GenericRegionFlags genericRegionFlags = new GenericRegionFlags();

    public Immediate_lossless_generic_region_segment(Jbig2Document processor, bool isSeg)
        : base(processor)
    {
        this.isSeg = isSeg;
    }

    public override void Process()
    {
        base.Process();
        // Must precede every GetFlagValue call below, because the flags are empty until this byte
        // is read.
        SetFlags();
        bool MMR = (genericRegionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 0)) == 0) ? false : true;
        int GBTEMPLATE = genericRegionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 0));

        short[] AT = new short[4];
        short[] AT_packet = new short[4];

        if (MMR == false)
        {
            // Template 0 reads four pairs (eight bytes); any other template reads one pair (two
            // bytes).
            if (GBTEMPLATE == 0)
            {
                AT[0] = Get_one_byte();
                AT_packet[0] = Get_one_byte();
                AT[1] = Get_one_byte();
                AT_packet[1] = Get_one_byte();
                AT[2] = Get_one_byte();
                AT_packet[2] = Get_one_byte();
                AT[3] = Get_one_byte();
                AT_packet[3] = Get_one_byte();
            }
            else
            {
                AT[0] = Get_one_byte();
                AT_packet[0] = Get_one_byte();
            }

            // Statistics are reset for this template before Start, so no context state carries
            // over from earlier regions.
            ArithmeticCoder.ResetGenericStats(GBTEMPLATE, (ImageData)null);
            ArithmeticCoder.Start();
        }

        bool TPGDON = (genericRegionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 0)) == 0) ? false : true;
        int length = BitStream.GetDataLength();

        // A length of -1 means unknown. Bytes are read until the marker pair is found (0,0 for
        // MMR, 255,172 otherwise), and length excludes both marker bytes. For example, finding the
        // marker after 10 reads gives 8. WriteCount(-bytesRead) then steps back over the scanned
        // bytes.
        if (length == -1)
        {
            unknownLength = true;

            short firstMarker;
            short secondMarker;
            if (MMR)
            {
                firstMarker = 0;
                secondMarker = 0;
            }
            else
            {
                firstMarker = 255;
                secondMarker = 172;
            }

            int bytesRead = 0;
            while (true)
            {
                short first = DataReader.ReadByte();
                bytesRead++;
                if (first == firstMarker)
                {
                    short second = DataReader.ReadByte();
                    bytesRead++;
                    if (second == secondMarker)
                    {
                        break;
                    }
                }
            }

            length = bytesRead - 2;
            DataReader.WriteCount(-bytesRead);
        }

        PlaneBitmap bitmap = new PlaneBitmap(width_, height_, ArithmeticCoder, HuffmanCoder, MmrCoder);
        bitmap.Clear(0);
        // Non-MMR decoding receives length minus 18 (100 becomes 82), and MMR receives 0.
        bitmap.ReadBitmap(MMR, GBTEMPLATE, TPGDON, false, null, AT, AT_packet, MMR ? 0 : length - 18);

        if (isSeg)
        {
            PageInformationSegment page = DataReader.GetPage(BitStream.GetPageAssociation());
            PlaneBitmap pageBitmap = page.GetPageBitmap();
            int combinationOperator = regionFlags_.GetFlagValue(PdfNamedAction.DecryptString("", 0));

            // A page height of -1 lets the page grow. With ylocation_ 50, height_ 30 and a page
            // bitmap 60 high, it expands to 80.
            if (page.GetPageBitmapHeight() == -1 && ylocation_ + base.height_ > pageBitmap.GetHeight())
            {
                pageBitmap.Expand(ylocation_ + base.height_, page.GetPageInfoFlags().GetFlagValue(PdfNamedAction.DecryptString("", 0)));
            }

            pageBitmap.Combine(bitmap, base.xlocation_, ylocation_, combinationOperator);
        }
        else
        {
            // The segment number is stored in Depth before the bitmap is handed to the reader.
            bitmap.Depth = BitStream.GetSegmentNumber();
            DataReader.AddSegment(bitmap);
        }

        if (unknownLength)
        {
            // Runs only after a scanned length and moves the reader 4 further.
            DataReader.WriteCount(4);
        }
    }

    private void SetFlags()
    {
        short flags = DataReader.ReadByte();
        genericRegionFlags.setFlags(flags);
    }
}
