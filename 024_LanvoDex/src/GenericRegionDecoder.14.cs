/*
 * Decodes a generic-region segment. One flags value is read first. Unless MMR is selected,
 * adaptive pixel offsets are read (four x/y pairs for template 0, one pair otherwise) and handed
 * to kee. The data length comes from kec.mnm(); when that is -1, it is found by scanning ahead for
 * an end marker and rewinding. The decoded ImageRow then goes either to keg.akxw or into the page
 * bitmap at pbc, pbd.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

/// <summary>
/// Generic region decoding procedure.
/// </summary>
internal class GenericRegionDecoder : FilterBase
{
    private GenericRegionFlags flags;
    private bool inlineImage;
    /// <summary>
    /// Set in Run only when the length had to be found by scanning; it makes Run move the stream on
    /// by 4 at its end.
    /// </summary>
    private bool unknownLength;

    public GenericRegionDecoder(DecodeContext context, bool inlineImage)
        : base(context)
    {
        flags = new GenericRegionFlags();
        this.inlineImage = inlineImage;
    }

    #region FilterBase Members

    public override void Run()
    {
        base.Run();
        ReadFlags();

        bool useMMR = flags.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        int template = flags.GetFlagValue(PdfNamedAction.b("", 5));
        short[] gbAtx = new short[4];
        short[] gbAty = new short[4];
        if (!useMMR)
        {
            if (template == 0)
            {
                gbAtx[0] = kej();
                gbAty[0] = kej();
                gbAtx[1] = kej();
                gbAty[1] = kej();
                gbAtx[2] = kej();
                gbAty[2] = kej();
                gbAtx[3] = kej();
                gbAty[3] = kej();
            }
            else
            {
                gbAtx[0] = kej();
                gbAty[0] = kej();
            }
            kee.zcb(template, null);
            kee.zcc();
        }

        bool typicalPrediction = flags.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        int dataLength = kec.mnm();
        // The inner loop reads until firstMarker, and the byte after it must be secondMarker or
        // the search starts again. bytesRead counts both marker bytes, so 10 data bytes followed
        // by 255, 172 give bytesRead 12, dataLength 10, and a seek of -12 back to the start.
        if (dataLength == -1)
        {
            /* The length is unknown, so search for the end marker. */
            unknownLength = true;
            short firstMarker, secondMarker;
            if (useMMR)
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
            short first, second;
            do
            {
                do
                {
                    first = keg.akye();
                    bytesRead++;
                } while (first != firstMarker);
                second = keg.akye();
                bytesRead++;
            } while (second != secondMarker);
            dataLength = bytesRead - 2;
            keg.akyc(-bytesRead);
        }

        ImageRow region = new ImageRow(pba, pbb, kee, ked, kef);
        region.ajma(0);
        region.ajma(useMMR, template, typicalPrediction, false, null, gbAtx, gbAty, useMMR ? 0 : dataLength - 18);

        if (!inlineImage)
        {
            region.ajly = kec.mnl();
            keg.akxw(region);
        }
        else
        {
            ObjectHandle pageInfo = keg.akxv(kec.mnr());
            ImageRow pageBitmap = pageInfo.rxf();
            int combination = pbe.GetFlagValue(PdfNamedAction.b("", 5));
            // When rxg() is -1 and pbd + pbb exceeds ajma(), the bitmap is extended to pbd + pbb
            // first, so the region fits before it is combined.
            if (pageInfo.rxg() == -1 && pbd + pbb > pageBitmap.ajma())
            {
                pageBitmap.ajlz(pbd + pbb, pageInfo.rxe().GetFlagValue(PdfNamedAction.b("", 5)));
            }
            pageBitmap.ajma(region, pbc, pbd, combination);
        }

        if (unknownLength)
        {
            keg.akyc(4);
        }
    }

    #endregion

    /// <summary>
    /// Must run before any GetFlagValue call in Run, because it loads the single value that flags
    /// reads from.
    /// </summary>
    private void ReadFlags()
    {
        short value = keg.akye();
        flags.setFlags(value);
    }
}
