/*
 * Reads one region segment and places its decoded block. After the base step, it reads a flag word
 * into regionFlags and, outside MMR mode, reads adaptive offsets. It then gets the data length,
 * scanning ahead for a closing byte pair when the length is given as -1. Finally it builds a
 * BlockDescriptor and either hands it to lgx or composites it into the page taken from a
 * FontTableLoader. The yes field records that the length was scanned, which makes the method skip
 * 4 more bytes at the end.
 */
using System;

internal partial class GenericRegionDecoder : PageWriterBase
{
    public GenericRegionDecoder(ByteBuffer2 buffer, bool useTemplate) : base(buffer)
    {
        this.regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        this.useTemplate = useTemplate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        this.ReadRegionFlags();
        bool isMmr = this.regionFlags.GetFlagValue("") != 0;
        int template = this.regionFlags.GetFlagValue("");
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        if (!isMmr)
        {
            // Template 0 reads four X/Y offset pairs and any other template reads one pair, so
            // unused entries stay 0.
            if (template == 0)
            {
                adaptiveX[0] = this.lha();
                adaptiveY[0] = this.lha();
                adaptiveX[1] = this.lha();
                adaptiveY[1] = this.lha();
                adaptiveX[2] = this.lha();
                adaptiveY[2] = this.lha();
                adaptiveX[3] = this.lha();
                adaptiveY[3] = this.lha();
            }
            else
            {
                adaptiveX[0] = this.lha();
                adaptiveY[0] = this.lha();
            }
            this.lgv.acgr(template, (Marker2)null);
            this.lgv.achd();
        }
        bool typicalPrediction = this.regionFlags.GetFlagValue("") != 0;
        int dataLength = this.lgt.nvn();
        // A length of -1 means the length is unknown, so it is found by reading ahead to the
        // marker pair and then rewinding.
        if (dataLength == -1)
        {
            this.yes = true;
            short firstMarker;
            short secondMarker;
            if (isMmr)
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
            // Each byte equal to firstMarker is followed by one more read. If that byte is not
            // secondMarker, scanning resumes after it. For example, the bytes 7, 255, 172 end the
            // loop with bytesRead 3.
            while (true)
            {
                short first = this.lgx.aptw();
                bytesRead++;
                if (first != firstMarker)
                {
                    continue;
                }
                short second = this.lgx.aptw();
                bytesRead++;
                if (second == secondMarker)
                {
                    break;
                }
            }
            // The two marker bytes are excluded, so the example above gives dataLength 1. The
            // relative move of -bytesRead then returns to where scanning began.
            dataLength = bytesRead - 2;
            this.lgx.aptu(-bytesRead);
        }
        BlockDescriptor block = new BlockDescriptor(this.qqz, this.qra, this.lgv, this.lgu, this.lgw);
        block.aoak(0);
        // MMR mode passes 0; otherwise 18 is taken off, so a dataLength of 100 passes 82.
        block.aoak(isMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, isMmr ? 0 : dataLength - 18);
        if (!this.useTemplate)
        {
            block.aoai = this.lgt.nvi();
            this.lgx.apto(block);
        }
        else
        {
            FontTableLoader loader = this.lgx.aptp(this.lgt.nvo());
            BlockDescriptor page = loader.Glyphs;
            int combination = this.qrd.GetFlagValue("");
            // With loader.Index -1, the page is enlarged when qrc + qra exceeds page.aoak(); for
            // example, 40 + 30 against 60 resizes it to 70.
            if (loader.Index == -1 && this.qrc + this.qra > page.aoak())
            {
                page.aoal(this.qrc + this.qra, loader.Flags.GetFlagValue(""));
            }
            page.aoak(block, this.qrb, this.qrc, (long)combination);
        }
        if (this.yes)
        {
            this.lgx.aptu(4);
        }
    }

    /// <summary>
    /// Must run before any regionFlags.GetFlagValue call, since those values come from this word.
    /// </summary>
    private void ReadRegionFlags()
    {
        short flags = this.lgx.aptw();
        this.regionFlags.setFlags(flags);
    }
}
