internal partial class GenericRegionDecoder : MatrixWriterBase
{
    /// <summary>
    /// Stores the mode flag that decides, after decoding, whether the region tile is stored on its
    /// own (false) or drawn straight into the current page image (true).
    /// </summary>
    public GenericRegionDecoder(DecodingContext context, bool mmrCoded) : base(context)
    {
        regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        isMmrCoded = mmrCoded;
    }

    /// <summary>
    /// Decodes one generic region: the base call reads first, then the flags byte, then the
    /// adaptive pixel offsets and the data length, and finally it builds the tile and either stores
    /// it or composes it onto the page.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        int flagKey = 18;

        base.__n5feceb66ffc86f38d952786c();

        // Must come before any GetFlagValue call, since every later flag lookup reads the value
        // loaded here.
        ReadRegionFlags();
        bool useMmr = !(regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) == 0);
        int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        if (!useMmr)
        {
            // Template 0 reads four X/Y offset pairs and any other template reads one; slots not
            // read stay 0.
            if (template != 0)
            {
                adaptiveX[0] = hji();
                adaptiveY[0] = hji();
            }
            else
            {
                adaptiveX[0] = hji();
                adaptiveY[0] = hji();
                adaptiveX[1] = hji();
                adaptiveY[1] = hji();
                adaptiveX[2] = hji();
                adaptiveY[2] = hji();
                adaptiveX[3] = hji();
                adaptiveY[3] = hji();
            }

            hjd.thk(template, (MatrixSink)null);
            hjd.thl();
        }

        bool typicalPrediction = !(regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) == 0);
        int dataLength = LoopLimits.jlc();

        // A length of -1 means unknown, so the reader scans ahead for a two-byte terminator and
        // then rewinds; if the terminator ends after 10 bytes, dataLength becomes 8 and the reader
        // moves back 10.
        if (dataLength == -1)
        {
            // Set here so that the 4-byte skip at the end moves the reader past the terminator.
            isComplete = true;

            short markerFirst;
            short markerSecond;
            if (!useMmr)
            {
                markerFirst = 255;
                markerSecond = 172;
            }
            else
            {
                markerFirst = 0;
                markerSecond = 0;
            }

            int bytesRead = 0;
            while (true)
            {
                short current;
                do
                {
                    current = ScriptRunner.adur();
                    bytesRead++;
                }
                while (current != markerFirst);

                // If this byte is not the second marker, the search starts again from the next
                // byte, so this byte is not checked as a first marker.
                current = ScriptRunner.adur();
                bytesRead++;
                if (current == markerSecond)
                {
                    break;
                }
            }

            dataLength = bytesRead - 2;
            ScriptRunner.adup(-bytesRead);
        }

        ImageTile region = new ImageTile(ltz, lua, hjd, hjc, hje);
        region.acol(0);

        int encodedLength;
        if (useMmr)
        {
            encodedLength = 0;
        }
        else
        {
            // Only the non-MMR path subtracts 18 bytes, so a dataLength of 100 gives 82.
            encodedLength = dataLength - 18;
        }

        region.acol(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, encodedLength);

        if (!isMmrCoded)
        {
            region.acoj = LoopLimits.jlb();
            ScriptRunner.aduj(region);
        }
        else
        {
            BitmapSource page = ScriptRunner.adui(LoopLimits.jlh());
            ImageTile pageImage = page.nig();
            long combination = lud.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));

            // Grows the page image when nih() is -1 and the region's bottom edge goes past it;
            // with luc 50, lua 30 and a height of 60, it resizes to 80.
            if (page.nih() == -1 && luc + lua > pageImage.acol())
            {
                pageImage.acok(luc + lua, page.nif().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)));
            }

            // Draws the region at (lub, luc) with the combination operator taken from lud.
            pageImage.acol(region, lub, luc, combination);
        }

        if (isComplete)
        {
            ScriptRunner.adup(4);
        }
    }

    private void ReadRegionFlags()
    {
        short flags = ScriptRunner.adur();
        regionFlags.setFlags(flags);
    }
}
