/*
 * Decodes one JBIG2 generic region segment: it reads the flag value, then template coordinate
 * pairs unless the MMR flag is set, finds the data length, and decodes into a new Canvas5. The
 * result is either combined into the page bitmap or handed to lgz. When the stored length is -1,
 * the code scans ahead for an end marker to work out the length.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class GenericRegionDecoder : ContextNode
{
    private GenericRegionFlags flags;
    private bool inlineImage;
    private bool unknownLength;

    public GenericRegionDecoder(DecodeContext context, bool inlineImage) : base(context)
    {
        flags = new GenericRegionFlags();
        this.inlineImage = inlineImage;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // Flags are read from lgz right after the base step and before the template values, in
        // stream order.
        ReadFlags();

        bool useMmr = flags.GetFlagValue(PdfNamedAction.b("", 3)) != 0;
        int template = flags.GetFlagValue(PdfNamedAction.b("", 3));
        short[] templateX = new short[4];
        short[] templateY = new short[4];

        if (!useMmr)
        {
            // Template 0 reads four interleaved X/Y pairs, any other template reads one pair;
            // unread slots stay 0.
            if (template == 0)
            {
                templateX[0] = lhc();
                templateY[0] = lhc();
                templateX[1] = lhc();
                templateY[1] = lhc();
                templateX[2] = lhc();
                templateY[2] = lhc();
                templateX[3] = lhc();
                templateY[3] = lhc();
            }
            else
            {
                templateX[0] = lhc();
                templateY[0] = lhc();
            }

            lgx.acgz(template, (PageState)null);
            lgx.achl();
        }

        bool typicalPrediction = flags.GetFlagValue(PdfNamedAction.b("", 3)) != 0;
        int length = lgv.nvo();

        // A length of -1 means unknown, so bytes are read until the two-byte marker appears: 255
        // then 172 without MMR, or 0 then 0 with it. bytesRead counts both marker bytes, so
        // finding the marker after 10 reads gives a length of 8, and the negative count passed to
        // apui matches the bytes consumed.
        if (length == -1)
        {
            unknownLength = true;

            short firstMatch;
            short secondMatch;
            if (useMmr)
            {
                firstMatch = 0;
                secondMatch = 0;
            }
            else
            {
                firstMatch = 255;
                secondMatch = 172;
            }

            int bytesRead = 0;
            while (true)
            {
                short first = lgz.apuk();
                bytesRead++;
                if (first != firstMatch)
                {
                    continue;
                }

                short second = lgz.apuk();
                bytesRead++;
                if (second == secondMatch)
                {
                    length = bytesRead - 2;
                    break;
                }
            }

            lgz.apui(-bytesRead);
        }

        Canvas5 bitmap = new Canvas5(qqz, qra, lgx, lgw, lgy);
        bitmap.aoay(0);
        bitmap.aoay(useMmr, template, typicalPrediction, false, null, templateX, templateY, useMmr ? 0 : length - 18);

        if (inlineImage)
        {
            PageSegment page = lgz.apud(lgv.nvp());
            Canvas5 pageBitmap = page.twr();
            int combinationOperator = qrd.GetFlagValue(PdfNamedAction.b("", 3));

            if (page.tws() == -1 && qrc + qra > pageBitmap.aoay())
            {
                pageBitmap.aoaz(qrc + qra, page.twq().GetFlagValue(PdfNamedAction.b("", 3)));
            }

            pageBitmap.aoay(bitmap, qrb, qrc, combinationOperator);
        }
        else
        {
            bitmap.aoaw = lgv.nvj();
            lgz.apuc(bitmap);
        }

        // Only regions whose length was found by scanning make this extra apui(4) call after
        // decoding.
        if (unknownLength)
        {
            lgz.apui(4);
        }
    }

    private void ReadFlags()
    {
        short value = lgz.apuk();
        flags.setFlags(value);
    }
}
