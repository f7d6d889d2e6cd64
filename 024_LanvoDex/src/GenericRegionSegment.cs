/*
 * Decodes a generic region segment into a bitmap, then either combines it into its page bitmap or
 * stores it under the segment number. ReadSegment first reads the common part through the base
 * class and then one flags byte. For arithmetic coding it also reads the adaptive template pixels
 * and resets the arithmetic statistics. When the header gives no data length, the length is found
 * by scanning for an end marker and the read position is moved back before decoding. The
 * isMmrCoded constructor flag, not the flags byte, picks which of the two destinations gets the
 * bitmap.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

/// <summary>
/// Segment holding a generic region.
/// </summary>
internal partial class GenericRegionSegment : PdfWriterBase
{
    public GenericRegionSegment(Document document, bool isMmrCoded) : base(document)
    {
        // The flags object must exist before ReadSegment, which fills it from the byte that
        // follows what the base read consumes.
        regionFlags = new GenericRegionFlags();
        this.isMmrCoded = isMmrCoded;
    }

    public override void ReadSegment()
    {
        int key = 0;
        // The base read must come first, so the flags byte read next is the one right after the
        // part the base class handles.
        base.ReadSegment();
        ReadRegionFlags();

        bool useMmr = regionFlags.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        int template = regionFlags.GetFlagValue(PdfNamedAction.b("", key));
        short[] adaptiveTemplateX = new short[4];
        short[] adaptiveTemplateY = new short[4];

        // The adaptive template pixels are only present for arithmetic coding.
        if (!useMmr)
        {
            // Template 0 reads four adaptive pixels as four X,Y pairs. Any other template reads
            // one pair and leaves the other three entries at 0.
            if (template == 0)
            {
                adaptiveTemplateX[0] = ReadATValue();
                adaptiveTemplateY[0] = ReadATValue();
                adaptiveTemplateX[1] = ReadATValue();
                adaptiveTemplateY[1] = ReadATValue();
                adaptiveTemplateX[2] = ReadATValue();
                adaptiveTemplateY[2] = ReadATValue();
                adaptiveTemplateX[3] = ReadATValue();
                adaptiveTemplateY[3] = ReadATValue();
            }
            else
            {
                adaptiveTemplateX[0] = ReadATValue();
                adaptiveTemplateY[0] = ReadATValue();
            }
            // The reset happens only on the arithmetic path and before any region data is decoded.
            arithmeticDecoder.ResetGenericStats(template, null);
            arithmeticDecoder.ResetArithmeticCoder();
        }

        bool typicalPrediction = regionFlags.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        int dataLength = segmentHeader.GetDataLength();

        // An unknown data length is found by searching for the end marker.
        if (dataLength == -1)
        {
            // This marks that the length was found by scanning, which makes the pointer skip four
            // more bytes once decoding is done.
            flagsLoaded = true;
            short endMarkerFirst;
            short endMarkerSecond;
            if (useMmr)
            {
                endMarkerFirst = 0;
                endMarkerSecond = 0;
            }
            else
            {
                endMarkerFirst = 255;
                endMarkerSecond = 172;
            }

            // The loop has no limit and ends only when the second marker byte directly follows the
            // first. For example, if the pair is read as the 9th and 10th bytes, bytesRead is 10,
            // dataLength becomes 8, and the pointer moves back 10 bytes to where the data starts.
            int bytesRead = 0;
            while (true)
            {
                short first = decoder.ReadByte();
                bytesRead++;
                if (first != endMarkerFirst)
                    continue;
                short second = decoder.ReadByte();
                bytesRead++;
                if (second == endMarkerSecond)
                    break;
            }
            dataLength = bytesRead - 2;
            decoder.MovePointer(-bytesRead);
        }

        Bitmap2 bitmap = new Bitmap2(regionBitmapWidth, regionBitmapHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
        bitmap.Clear(0);
        // The bitmap is cleared so every pixel starts at 0. The last argument is 0 for MMR and
        // dataLength minus 18 otherwise.
        bitmap.ReadBitmap(useMmr, template, typicalPrediction, false, null, adaptiveTemplateX, adaptiveTemplateY, useMmr ? 0 : dataLength - 18);

        if (isMmrCoded)
        {
            ContextEntry pageSegment = decoder.FindPageSegment(segmentHeader.GetPageAssociation());
            Bitmap2 pageBitmap = pageSegment.GetPageBitmap();
            int combinationOperator = regionInfoFlags.GetFlagValue(PdfNamedAction.b("", key));
            // The page grows only when its height is recorded as -1 and the region's bottom edge
            // (Y plus height) passes the current height. For example, Y 40 and height 30 on a
            // 50-row page expand it to 70 rows.
            if (pageSegment.GetPageBitmapHeight() == -1 && regionBitmapYLocation + regionBitmapHeight > pageBitmap.GetHeight())
            {
                pageBitmap.Expand(regionBitmapYLocation + regionBitmapHeight, pageSegment.GetPageInformationFlags().GetFlagValue(PdfNamedAction.b("", key)));
            }
            pageBitmap.Combine(bitmap, regionBitmapXLocation, regionBitmapYLocation, combinationOperator);
        }
        else
        {
            // Here the bitmap is not drawn onto a page but kept by the decoder under this
            // segment's number.
            bitmap.BitmapNumber = segmentHeader.GetSegmentNumber();
            decoder.AppendBitmap(bitmap);
        }

        if (flagsLoaded)
            decoder.MovePointer(4);
    }

    private void ReadRegionFlags()
    {
        short flags = decoder.ReadByte();
        regionFlags.setFlags(flags);
    }
}
