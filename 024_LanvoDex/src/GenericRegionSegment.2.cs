/*
 * Decodes one JBIG2 generic region segment. It runs the inherited header step, reads a flags byte,
 * reads any adaptive pixel offsets and, for arithmetic coding, resets the coder. It then decodes a
 * regionWidth by regionHeight bitmap. If the data length is -1, it first scans ahead for a
 * two-byte end marker to measure the data and then rewinds. The constructor's inlineImage flag
 * decides whether the bitmap is combined into the page bitmap or stored on the engine.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class GenericRegionSegment : BaseSource
{
    /// <summary>
    /// Holds the flags byte read by DecodeGenericRegionFlags; the MMR, template and
    /// typical-prediction settings are all taken from it.
    /// </summary>
    private GenericRegionFlags reuseFlags;
    private bool inlineImage;
    /// <summary>
    /// Set only when the length had to be found by scanning; it makes the decoder step four bytes
    /// past the data at the end.
    /// </summary>
    private bool unknownLength;

    public GenericRegionSegment(DecodeContext decoder, bool inlineImage)
        : base(decoder)
    {
        reuseFlags = new GenericRegionFlags();
        this.inlineImage = inlineImage;
    }

    public override void DecodeBitmap()
    {
        bool useMmr;
        int template;
        short[] adaptiveX, adaptiveY;
        bool typicalPrediction;
        int dataLength;
        short first, second;
        short value;
        int count;
        BitmapBuffer bitmap;
        ContextTable page;
        BitmapBuffer pageBitmap;
        int combinationOperator;

        // The base step runs first, so the flags byte read next comes after whatever the base has
        // consumed from the engine.
        base.DecodeBitmap();
        DecodeGenericRegionFlags();
        useMmr = !(reuseFlags.GetFlagValue(PdfNamedAction.b("", 0)) == 0);
        template = reuseFlags.GetFlagValue(PdfNamedAction.b("", 0));

        adaptiveX = new short[4];
        adaptiveY = new short[4];

        if (!useMmr)
        {
            // Template 0 carries four adaptive (x, y) pairs and any other template carries one;
            // unused array slots stay 0.
            if (template == 0)
            {
                adaptiveX[0] = ReadTemplateValue();
                adaptiveY[0] = ReadTemplateValue();
                adaptiveX[1] = ReadTemplateValue();
                adaptiveY[1] = ReadTemplateValue();
                adaptiveX[2] = ReadTemplateValue();
                adaptiveY[2] = ReadTemplateValue();
                adaptiveX[3] = ReadTemplateValue();
                adaptiveY[3] = ReadTemplateValue();
            }
            else
            {
                adaptiveX[0] = ReadTemplateValue();
                adaptiveY[0] = ReadTemplateValue();
            }

            // Statistics are reset for the template just read, before any bitmap data is decoded.
            arithDecoder.ResetGenericStats(template, null);
            arithDecoder.ResetArithCoder();
        }

        typicalPrediction = !(reuseFlags.GetFlagValue(PdfNamedAction.b("", 0)) == 0);
        dataLength = Limits.GetDataLength();

        // Scans byte by byte for the pair (0, 0) with MMR or (255, 172) otherwise. If the first
        // byte matches but the next does not, scanning resumes after that next byte.
        if (dataLength == -1)
        {
            unknownLength = true;

            if (useMmr)
            {
                first = 0;
                second = 0;
            }
            else
            {
                first = 255;
                second = 172;
            }

            count = 0;
            while (true)
            {
                value = Engine.ReadByte();
                count++;
                if (value != first)
                {
                    continue;
                }

                value = Engine.ReadByte();
                count++;
                if (value == second)
                {
                    break;
                }
            }

            // The count includes both marker bytes. For example, data A B 255 172 gives a count of
            // 4 and a dataLength of 2, and rewinding by the count returns to A.
            dataLength = count - 2;
            Engine.MovePointer(-count);
        }

        bitmap = new BitmapBuffer(regionWidth, regionHeight, arithDecoder, huffmanDecoder, mmrDecoder);
        bitmap.Clear(0);
        // MMR decoding is passed a length of 0; arithmetic decoding gets dataLength minus 18.
        bitmap.ReadBitmap(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, useMmr ? 0 : dataLength - 18);

        if (inlineImage)
        {
            page = Engine.FindPageSegment(Limits.GetPageAssociation());
            pageBitmap = page.GetPageBitmap();
            combinationOperator = regionFlags.GetFlagValue(PdfNamedAction.b("", 0));

            // A page height of -1 lets the page bitmap grow. If the region reaches below the
            // bitmap's current height, the bitmap is expanded to regionY + regionHeight, using a
            // value from the page information flags.
            if (page.GetPageBitmapHeight() == -1 && regionY + regionHeight > pageBitmap.GetHeight())
            {
                pageBitmap.Expand(regionY + regionHeight, page.GetPageInformationFlags().GetFlagValue(PdfNamedAction.b("", 0)));
            }

            pageBitmap.Combine(bitmap, regionX, regionY, combinationOperator);
        }
        else
        {
            // Tags the stored bitmap with this segment's number so it can be identified among the
            // engine's bitmaps.
            bitmap.BitmapNumber = Limits.GetSegmentNumber();
            Engine.AppendBitmap(bitmap);
        }

        if (unknownLength)
        {
            Engine.MovePointer(4);
        }
    }

    private void DecodeGenericRegionFlags()
    {
        short value;
        value = Engine.ReadByte();
        reuseFlags.setFlags(value);
    }
}
