/// <summary>
/// Reads a region segment's flag byte, optional adaptive offsets and data length, then builds a
/// CodeBlock from them. A length of -1 means the length is unknown, so the stream is scanned for a
/// two-byte terminator and then rewound. A non-immediate region stores its block through
/// CounterSteps. An immediate region is composited into the CodeBlock of the SegmentHost it refers
/// to.
/// </summary>
class GenericRegionDecoder : CodeTableBase
{
    public GenericRegionDecoder(DecodeContext context, bool immediate) : base(context)
    {
        wdc=new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        wdd=immediate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        bool useMmr = wdc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16))!=0;
        int template = wdc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        // Offsets are read only on the non-MMR path: template 0 reads four X/Y pairs and any other
        // template reads one, each X before its Y.
        if (!useMmr)
        {
            if (template != 0)
            {
                adaptiveX[0]=kit(); adaptiveY[0]=kit();
            }
            else
            {
                adaptiveX[0]=kit(); adaptiveY[0]=kit();
                adaptiveX[1]=kit(); adaptiveY[1]=kit();
                adaptiveX[2]=kit(); adaptiveY[2]=kit();
                adaptiveX[3]=kit(); adaptiveY[3]=kit();
            }
            kio.zsu(template, null);
            kio.zsv();
        }

        bool typicalPrediction = wdc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16))!=0;
        int dataLength = ConfigHelper.mrx();

        // The count covers both terminator bytes, so the length excludes them: if the terminator
        // is read on the 5th and 6th reads, count is 6 and dataLength is 4.
        if (dataLength == -1)
        {
            // Set so that the 4 bytes after the scanned data are skipped once decoding ends.
            wde=true;
            short firstMarker, secondMarker;
            if (useMmr)
            {
                firstMarker=0; secondMarker=0;
            }
            else
            {
                firstMarker=255; secondMarker=172;
            }

            int count = 0;
            short current;
            do
            {
                do
                {
                    current = CounterSteps.alyw();
                    count++;
                } while (current != firstMarker);
                current = CounterSteps.alyw();
                count++;
            } while (current != secondMarker);

            dataLength = count - 2;
            // Rewinds by every byte the scan consumed, so the block decoder starts at the first
            // data byte.
            CounterSteps.alyu(-count);
        }

        CodeBlock block=new CodeBlock(pht, phu, kio, kin, kip);
        block.akmj(0);
        // MMR passes 0; otherwise 18 is subtracted, so a length of 100 gives 82.
        int mmrLength = useMmr ? 0 : dataLength - 18;
        block.akmj(useMmr, template, typicalPrediction, false, null, adaptiveX, adaptiveY, mmrLength);

        if (!wdd)
        {
            block.akmh = ConfigHelper.mrw();
            CounterSteps.alyo(block);
        }
        else
        {
            SegmentHost host = CounterSteps.alyn(ConfigHelper.msc());
            CodeBlock target = host.sht();
            long operation = phx.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
            // When host.shu() is -1, the target grows to phw + phu before compositing: phw 10, phu
            // 20 and a target of 25 resize it to 30.
            if (host.shu() == -1 && phw + phu > target.akmj())
            {
                target.akmi(phw + phu, host.shs().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)));
            }
            target.akmj(block, phv, phw, operation);
        }

        if (wde)
        {
            CounterSteps.alyu(4);
        }
    }

    private void ReadFlags()
    {
        short flags=CounterSteps.alyw(); wdc.setFlags(flags);
    }
}
