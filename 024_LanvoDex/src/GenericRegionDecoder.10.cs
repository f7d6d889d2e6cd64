internal partial class GenericRegionDecoder : BitmapProcessorBase
{
    public GenericRegionDecoder(BitmapContext context, bool typicalPrediction) : base(context)
    {
        regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        isTypicalPrediction = typicalPrediction;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int keyIndex = 0x6;
        base.__n5feceb66ffc86f38d952786c();
        ReadRegionFlags();
        bool useMmr = (regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0);
        int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        if (!useMmr)
        {
            // A nonzero template reads one adaptive pixel pair and template 0 reads four pairs;
            // entries not read stay 0.
            if (template != 0)
            {
                adaptiveX[0] = kmz();
                adaptiveY[0] = kmz();
            }
            else
            {
                adaptiveX[0] = kmz();
                adaptiveY[0] = kmz();
                adaptiveX[1] = kmz();
                adaptiveY[1] = kmz();
                adaptiveX[2] = kmz();
                adaptiveY[2] = kmz();
                adaptiveX[3] = kmz();
                adaptiveY[3] = kmz();
            }
            BufferRef noBuffer = null;
            kmu.abag(template, noBuffer);
            kmu.abah();
        }

        bool typicalPrediction = (regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) != 0);
        int dataLength = kms.mzh();
        if (dataLength == -1)
        {
            // Unknown length: scan forward for the end marker, then rewind.
            skipFlag = true;
            short firstMarker;
            short secondMarker;
            // MMR data and the other coding end with different two-byte marker sequences.
            if (useMmr)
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
            short current;
            do
            {
                do
                {
                    current = kmw.aocu();
                    bytesRead++;
                }
                while (current != firstMarker);
                current = kmw.aocu();
                bytesRead++;
            }
            while (current != secondMarker);
            // bytesRead also counts the two marker bytes, so they are taken off: markers found
            // after 10 data bytes give bytesRead 12 and dataLength 10. The rewind uses the full
            // bytesRead, marker bytes included, so reading resumes where the scan began.
            dataLength = bytesRead - 2;
            kmw.aocs(-bytesRead);
        }

        DataBlock block = new DataBlock(pst, psu, kmu, kmt, kmv);
        block.amnb(0);
        DataBlock noReference = null;
        int offset;
        if (useMmr)
        {
            offset = 0;
        }
        else
        {
            // Non-MMR data passes dataLength less 18, so 100 bytes give 82; MMR passes 0.
            offset = dataLength - 18;
        }
        block.amnb(useMmr, template, typicalPrediction, false, noReference, adaptiveX, adaptiveY, offset);

        // When the constructor's typicalPrediction argument was false, the block is given
        // kms.mzg() and handed to kmw.aocm. Otherwise it is combined into the block of the page
        // for kms.mzm() at psv and psw, using the combination value read from psx.
        if (!isTypicalPrediction)
        {
            block.ammz = kms.mzg();
            kmw.aocm(block);
        }
        else
        {
            DeviceBitmap page = kmw.aocl(kms.mzm());
            DataBlock pageBlock = page.swl();
            long combination = psx.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            // Before combining, a page whose swm() is -1 has amna called with psw + psu when that
            // sum exceeds pageBlock.amnb().
            if (page.swm() == -1 && psw + psu > pageBlock.amnb())
            {
                pageBlock.amna(psw + psu, page.swk().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)));
            }
            pageBlock.amnb(block, psv, psw, combination);
        }

        // skipFlag is set by the length scan above, and after such a scan aocs(4) is called once
        // decoding is set up.
        if (skipFlag)
        {
            kmw.aocs(4);
        }
    }

    private void ReadRegionFlags()
    {
        // Reads one short from kmw into regionFlags. The main method calls this right after the
        // base step and before it queries any flag.
        short flags = kmw.aocu();
        regionFlags.setFlags(flags);
    }
}
