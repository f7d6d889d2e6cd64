/*
 * Decodes a generic region segment. After base.Decode, it reads one flags byte and then, unless
 * MMR is used, reads the adaptive template offsets and starts the arithmetic decoder. It takes the
 * data length from the segment header, or finds it by scanning ahead for an end marker and
 * rewinding. It then decodes a fresh bitmap of the region size and either combines it into the
 * page bitmap at the region location or tags it with the segment number and hands it to the
 * decoder.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class GenericRegionDecoder : RegionSegment
{
    /// <summary>
    /// Chooses between drawing the result onto the page bitmap and keeping it as a separate bitmap.
    /// </summary>
    private bool combineWithPage;
    /// <summary>
    /// Set only when the header length is -1; it triggers the extra four-byte skip at the end.
    /// </summary>
    private bool unknownDataLength;
    private GenericRegionFlags genericRegionFlags = new GenericRegionFlags();

    public GenericRegionDecoder(SegmentContext context, bool combineWithPage)
        : base(context)
    {
        this.combineWithPage = combineWithPage;
    }

    public override void Decode()
    {
        int key = 7;
        base.Decode();
        ReadGenericRegionFlags();
        bool useMmr = !(genericRegionFlags.GetFlagValue(PdfNamedAction.b("", key)) == 0);
        int template = genericRegionFlags.GetFlagValue(PdfNamedAction.b("", key));
        // Offsets are read as interleaved x,y bytes: template 0 fills all four pairs, and any
        // other template fills only the first.
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        if (!useMmr)
        {
            if (template == 0)
            {
                adaptiveX[0] = ReadAdaptiveTemplateByte();
                adaptiveY[0] = ReadAdaptiveTemplateByte();
                adaptiveX[1] = ReadAdaptiveTemplateByte();
                adaptiveY[1] = ReadAdaptiveTemplateByte();
                adaptiveX[2] = ReadAdaptiveTemplateByte();
                adaptiveY[2] = ReadAdaptiveTemplateByte();
                adaptiveX[3] = ReadAdaptiveTemplateByte();
                adaptiveY[3] = ReadAdaptiveTemplateByte();
            }
            else
            {
                adaptiveX[0] = ReadAdaptiveTemplateByte();
                adaptiveY[0] = ReadAdaptiveTemplateByte();
            }

            // The MMR path neither resets the arithmetic statistics nor starts the arithmetic
            // decoder.
            arithmeticDecoder.ResetGenericStats(template, null);
            arithmeticDecoder.Start();
        }

        bool typicalPrediction = !(genericRegionFlags.GetFlagValue(PdfNamedAction.b("", key)) == 0);
        int dataLength = segmentHeader.GetDataLength();

        // The scan counts each byte including the two marker bytes (255,172 for arithmetic, 0,0
        // for MMR), so if the marker ends at byte 10, dataLength is 8 and Skip(-10) returns to
        // where the data starts.
        if (dataLength == -1)
        {
            unknownDataLength = true;
            short endMarkerFirst;
            short endMarkerSecond;
            if (!useMmr)
            {
                endMarkerFirst = 255;
                endMarkerSecond = 172;
            }
            else
            {
                endMarkerFirst = 0;
                endMarkerSecond = 0;
            }

            int bytesRead = 0;
            while (true)
            {
                short first = decoder.ReadByte();
                bytesRead++;
                if (first != endMarkerFirst)
                {
                    continue;
                }

                short second = decoder.ReadByte();
                bytesRead++;
                if (second == endMarkerSecond)
                {
                    break;
                }
            }

            dataLength = bytesRead - 2;
            decoder.Skip(-bytesRead);
        }

        ArithmeticDecoderContext bitmap = new ArithmeticDecoderContext(regionBitmapWidth, regionBitmapHeight, arithmeticDecoder, mmrDecoder, huffmanDecoder);
        bitmap.Clear(0);
        // MMR passes zero, and the arithmetic path passes dataLength minus 18.
        int encodedLength = useMmr ? 0 : dataLength - 18;
        bitmap.ReadBitmap(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, encodedLength);

        if (combineWithPage)
        {
            RegionSegmentInfo pageInfo = decoder.FindPageSegment(segmentHeader.GetPageAssociation());
            ArithmeticDecoderContext pageBitmap = pageInfo.GetPageBitmap();
            int combinationOperator = regionFlags.GetFlagValue(PdfNamedAction.b("", key));
            // An unknown page height lets the page grow: a region at y 100 with height 50 on a
            // 120-row page bitmap expands it to 150 rows before combining.
            if (pageInfo.GetPageHeight() == -1 && regionBitmapYLocation + regionBitmapHeight > pageBitmap.GetHeight())
            {
                pageBitmap.Expand(regionBitmapYLocation + regionBitmapHeight, pageInfo.GetPageInfoFlags().GetFlagValue(PdfNamedAction.b("", key)));
            }

            pageBitmap.Combine(bitmap, regionBitmapXLocation, regionBitmapYLocation, combinationOperator);
        }
        else
        {
            bitmap.BitmapNumber = segmentHeader.GetSegmentNumber();
            decoder.AppendBitmap(bitmap);
        }

        if (unknownDataLength)
        {
            // Runs only when the length was found by scanning, and moves four bytes past the
            // decoded data.
            decoder.Skip(4);
        }
    }

    private void ReadGenericRegionFlags()
    {
        short flags = decoder.ReadByte();
        genericRegionFlags.setFlags(flags);
    }
}
