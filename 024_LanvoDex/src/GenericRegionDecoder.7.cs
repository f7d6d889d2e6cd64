/*
 * Decodes one generic region segment. It reads the flag word and, unless MMR coding is set, the
 * adaptive-template pixel offsets. It then finds the data length, scanning for an end marker when
 * the segment header gives -1. A RasterBuffer is built and given the coding options and that
 * length. The buffer is then either combined into the page bitmap at the region's position or
 * stored on fym. When the length came from scanning, aehs stays set and fxg(4) is called at the
 * very end.
 */
using LanvoDex.General;
using LanvoDex.General.Render.Decode.JBIG2;

partial class GenericRegionDecoder : ColorRenderBase
{
    public GenericRegionDecoder(ColorSpaceInfo info, bool immediate)

        : base(info)
    {

        this.aehq = new GenericRegionFlags();

        this.aehr = immediate;

    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        // Flags must be read first, since every later GetFlagValue call reads from aehq as set
        // here.
        ReadRegionFlags();

        bool useMmr = aehq.GetFlagValue("12") != 0;

        int template = aehq.GetFlagValue("12");

        // Adaptive template pixel coordinates
        short[] adaptiveX = new short[4];

        short[] adaptiveY = new short[4];

        // Offsets are read as x then y pairs: four pairs for template 0 and one pair for any other
        // template. Unused entries stay 0.
        if (!useMmr)
        {
            if (template == 0)
            {
                adaptiveX[0] = fyp();
                adaptiveY[0] = fyp();
                adaptiveX[1] = fyp();
                adaptiveY[1] = fyp();
                adaptiveX[2] = fyp();
                adaptiveY[2] = fyp();
                adaptiveX[3] = fyp();
                adaptiveY[3] = fyp();
            }
            else
            {
                adaptiveX[0] = fyp();
                adaptiveY[0] = fyp();
            }

            this.fyk.pqf(template, (ColorProfile2)null);

            this.fyk.pqg();
        }

        bool typicalPrediction = aehq.GetFlagValue("12") != 0;

        int dataLength = this.fyi.hoz();

        // Figuring out how long the section should be

        if (dataLength == -1)
        {
            // A length of -1 means the header gave no length, and aehs records this so the
            // trailing fxg(4) call runs.
            aehs = true;

            short firstMarker;

            short secondMarker;

            if (useMmr)
            {
                firstMarker = 0;
                secondMarker = 0;
            }
            else
            {
                // Not a MMR decoder
                firstMarker = 255;
                secondMarker = 172;
            }

            // Every byte read counts toward bytesRead, including both marker bytes.
            int bytesRead = 0;

            while (true)
            {
                short first = this.fym.fxi();

                bytesRead++;

                if (first != firstMarker)
                {
                    continue;
                }

                short second = this.fym.fxi();

                bytesRead++;

                if (second == secondMarker)
                {
                    break;
                }
            }

            // Marker bytes are excluded from the length. If the pair ends on the tenth byte read,
            // dataLength is 8 and fxg then receives -10.
            dataLength = bytesRead - 2;

            this.fym.fxg(-bytesRead);
        }

        RasterBuffer bitmap = new RasterBuffer(this.kpy, this.kpz, this.fyk, this.fyj, this.fyl);

        bitmap.ecq(0);

        // MMR coding is passed a length of 0. Otherwise the length is dataLength minus 18, so a
        // length of 40 gives 22.
        bitmap.ecq(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, useMmr ? 0 : dataLength - 18);

        if (aehr)
        {
            // Get the region segment information
            PageInfo page = this.fym.fwz(this.fyi.hpe());

            RasterBuffer pageBitmap = page.obo();

            int combinationOperator = kqc.GetFlagValue("12");

            // When page.obp() is -1 and the region's bottom edge kqb + kpz passes the page
            // bitmap's current ecq() value, the page bitmap is first grown to that edge.
            if (page.obp() == -1 && this.kqb + this.kpz > pageBitmap.ecq())
            {
                pageBitmap.ecp(this.kqb + this.kpz, page.obn().GetFlagValue("12"));
            }

            pageBitmap.ecq(bitmap, this.kqa, this.kqb, (long)combinationOperator);
        }
        else
        {
            // In the non-immediate path the bitmap takes hoy() from the segment header and is
            // handed to fym instead of being drawn.
            bitmap.eco = this.fyi.hoy();

            this.fym.fxa(bitmap);
        }

        if (aehs)
        {
            this.fym.fxg(4);
        }
    }
    private void ReadRegionFlags()
    {
        short flags = this.fym.fxi();

        this.aehq.setFlags(flags);
    }
}
