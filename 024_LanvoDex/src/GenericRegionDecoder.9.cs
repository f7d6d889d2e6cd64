/*
 * Decodes one generic bitmap region from a segment and either stores it as a standalone bitmap or
 * draws it onto the page bitmap. Execute reads the flag byte first, because the MMR choice, the
 * template and typical prediction all come from it. If arithmetic coding is used, it reads the
 * adaptive pixel offsets and resets the coder. When the segment length is unknown, the data is
 * scanned for an end marker and the pointer is rewound. The bitmap is then decoded from the shared
 * Executor stream.
 */
using LanvoDex.General.Render.Decode.JBIG2;

internal partial class GenericRegionDecoder : ContextBase
{
    public GenericRegionDecoder(Context context, bool adaptiveTemplate)
        : base(context)
    {
        regionFlags = new GenericRegionFlags();
        useAdaptiveTemplate = adaptiveTemplate;
    }

    public override void Execute()
    {
        int key = 3;

        base.Execute();
        ReadFlags();
        // The flag names come from the same decoder call and key, so the flag each line reads is
        // fixed only by its returned string.
        bool useMmr = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        if (!useMmr)
        {
            // Template 0 takes four adaptive pixel pairs. Any other template takes one pair and
            // leaves the other slots at zero.
            if (template != 0)
            {
                adaptiveX[0] = ReadSignedByte();
                adaptiveY[0] = ReadSignedByte();
            }
            else
            {
                adaptiveX[0] = ReadSignedByte();
                adaptiveY[0] = ReadSignedByte();
                adaptiveX[1] = ReadSignedByte();
                adaptiveY[1] = ReadSignedByte();
                adaptiveX[2] = ReadSignedByte();
                adaptiveY[2] = ReadSignedByte();
                adaptiveX[3] = ReadSignedByte();
                adaptiveY[3] = ReadSignedByte();
            }

            ArithmeticCoder.ResetGenericStats(template, (ContextTable)null);
            ArithmeticCoder.Start();
        }

        bool typicalPrediction = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int dataLength = Limits.GetDataLength();

        // A length of -1 means the length is unknown. The bytes are scanned up to the end marker:
        // 0,0 for MMR and 255,172 for arithmetic data.
        if (dataLength == -1)
        {
            hasFixedTemplate = true;

            short firstMarker;
            short secondMarker;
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

            int count = 0;
            while (true)
            {
                short value = Executor.ReadByte();
                count++;
                if (value != firstMarker)
                {
                    continue;
                }

                value = Executor.ReadByte();
                count++;
                // A first-marker byte followed by any other byte does not end the scan. For
                // example, if the pair ends at the tenth byte read, count is 10 and dataLength is
                // 8.
                if (value == secondMarker)
                {
                    break;
                }
            }

            dataLength = count - 2;
            // Rewinds to the start of the data so that ReadBitmap reads it from its first byte.
            Executor.MovePointer(-count);
        }

        Frame currentRegion = new Frame(RegionWidth, RegionHeight, ArithmeticCoder, HuffmanDecoder, MmrDecoder);
        currentRegion.Clear(0);
        currentRegion.ReadBitmap(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, useMmr ? 0 : dataLength - 18);

        if (!useAdaptiveTemplate)
        {
            currentRegion.BitmapNumber = Limits.GetSegmentNumber();
            Executor.AppendBitmap(currentRegion);
        }
        else
        {
            ArithmeticDecoder page = Executor.FindPageSegment(Limits.GetPageAssociation());
            Frame pageBitmap = page.GetPageBitmap();
            int combination = RegionInfoFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));

            // The page grows only when its height is unknown (-1) and the region reaches past its
            // current bottom.
            if (page.GetPageBitmapHeight() == -1 && RegionY + RegionHeight > pageBitmap.GetHeight())
            {
                pageBitmap.Expand(RegionY + RegionHeight, page.GetPageFlags().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)));
            }

            pageBitmap.Combine(currentRegion, RegionX, RegionY, combination);
        }

        // After an unknown-length scan, four bytes are skipped once the bitmap has been decoded.
        if (hasFixedTemplate)
        {
            Executor.MovePointer(4);
        }
    }

    private void ReadFlags()
    {
        short num = this.Executor.ReadByte();
        this.regionFlags.setFlags(num);
    }
}
