/// <summary>
/// Decodes one generic region segment. After the base step it loads the flag byte, derives the MMR,
/// template and prediction settings, and reads adaptive offsets unless MMR is set. It then fixes
/// the data length, scanning for an end byte pair when none is given. The resulting ContextState is
/// either passed on directly or merged into a region's page state.
/// </summary>
internal class GenericRegionDecoder : RegionDecoderBase {
    private LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags regionFlags;
    private bool useTpgdFlag;
    private bool flagsLoaded;

    public GenericRegionDecoder(DecodingContext context, bool useTpgd) : base(context) {
        regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        useTpgdFlag = useTpgd;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        bool mmr = !(regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) == 0);
        int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
        var atX = new short[4];
        var atY = new short[4];
        if (!mmr) {
            // A nonzero template reads one X,Y offset pair and template 0 reads four; entries not
            // read stay 0.
            if (template != 0) {
                atX[0] = kcs();
                atY[0] = kcs();
            }
            else {
                atX[0] = kcs();
                atY[0] = kcs();
                atX[1] = kcs();
                atY[1] = kcs();
                atX[2] = kcs();
                atY[2] = kcs();
                atX[3] = kcs();
                atY[3] = kcs();
            }
            kcn.zbq(template, (OutputSink)null);
            kcn.zbr();
        }

        bool prediction = !(regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) == 0);
        int dataLength = Limits.mlw();
        // A length of -1 means none was given, so the bytes are scanned for the end pair.
        if (dataLength == -1) {
            flagsLoaded = true;
            short markerHigh;
            short markerLow;
            // The end pair is 255 then 172 without MMR, and two zero bytes with MMR.
            if (!mmr) {
                markerHigh = 255;
                markerLow = 172;
            }
            else {
                markerHigh = 0;
                markerLow = 0;
            }

            int bytesRead = 0;
            short current;
            // Each pass searches for the high byte and then checks the byte right after it; bytes
            // 9, 255, 172 give bytesRead 3, so dataLength is 1.
            do {
                do {
                    current = Diagnostics.akyb();
                    bytesRead++;
                } while (current != markerHigh);
                current = Diagnostics.akyb();
                bytesRead++;
            } while (current != markerLow);

            dataLength = bytesRead - 2;
            Diagnostics.akxz(-bytesRead);
        }

        ContextState state = new ContextState(ozw, ozx, kcn, kcm, kco);
        state.ajlw(0);
        state.ajlw(mmr, template, prediction, false, (ContextState)null, atX, atY, mmr ? 0 : dataLength - 18);

        // Without useTpgdFlag the state is finished here and handed to akxt; with it, the state is
        // merged into the page state of the region found through Limits.mmb().
        if (!useTpgdFlag) {
            state.ajlu = Limits.mlv();
            Diagnostics.akxt(state);
        }
        else {
            RegionInfo region = Diagnostics.akxs(Limits.mmb());
            ContextState pageState = region.rwe();
            int combination = paa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            // The page state grows to ozz + ozx only when rwf() is -1 and that sum exceeds its
            // current ajlw() value.
            if (region.rwf() == -1 && ozz + ozx > pageState.ajlw()) {
                pageState.ajlv(ozz + ozx, region.rwd().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17)));
            }
            pageState.ajlw(state, ozy, ozz, (long)combination);
        }

        // The 4-byte skip applies only when the length was found by scanning.
        if (flagsLoaded) {
            Diagnostics.akxz(4);
        }
    }

    private void ReadFlags() {
        short flags = Diagnostics.akyb();
        regionFlags.setFlags(flags);
    }
}
