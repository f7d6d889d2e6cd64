/// <summary>
/// Builds two 256-entry tables in the supplied buffer, mapping each byte code to a glyph index
/// (nrv) and to that glyph's xyg value (nrw). Offsets above 1 point to an explicit table, which is
/// read from that position; offsets 0 and 1 pick one of two built-in tables from LookupProvider,
/// whose values are then matched against xyg.
/// </summary>
internal class CodeTableDecoder {
    private BitReader reader;
    private DecodeContext2 context;
    public CodeTableDecoder(DecodeContext2 A_0, BitReader A_1) {
        reader = A_1;
        context = A_0;
    }
    public void DecodeTables(ByteBuffer A_0) {
        int glyphCount = context.amic().zyf().apln();
        long tableOffset = context.amif().amhi().zzd;

        // Offsets 0 and 1 select a table rather than a position; any larger value is where the
        // reader seeks to.
        if (tableOffset > 1L) {
            reader.xya(tableOffset);
            byte format = reader.xyb();
            // The low seven bits choose the layout, and the high bit, tested below, flags a
            // trailing supplement list.
            switch ((byte) (format & 0x7f)) {
            case 0:
                byte codeCount = reader.xyb();
                // Codes are listed in glyph order from glyph 1, so glyph 0 gets no code; codes
                // read past the glyph count are consumed but dropped.
                for (int glyph = 1; glyph <= codeCount; glyph++) {
                    byte code = reader.xyb();
                    if (glyph < glyphCount) {
                        A_0.nrv[code] = (ushort) glyph;
                        A_0.nrw[code] = context.amic().zyh().xyg()[glyph];
                    }
                }
                break;
            case 1:
                byte rangeCount = reader.xyb();
                ushort nextGlyph = 1;
                for (int range = 0; range < rangeCount; range++) {
                    byte first = reader.xyb();
                    byte left = reader.xyb();
                    // Each range stores its first code and how many follow. For example, first 65
                    // and left 2 cover codes 65, 66 and 67, which get the next three glyph
                    // numbers.
                    for (int offset = 0; offset < left + 1; offset++) {
                        int code = first + offset;
                        if (code <= 255 && nextGlyph < glyphCount) {
                            A_0.nrv[code] = nextGlyph;
                            A_0.nrw[code] = context.amic().zyh().xyg()[nextGlyph];
                        }
                        // The glyph number advances even when a code is skipped, so later ranges
                        // keep their numbering.
                        nextGlyph++;
                    }
                }
                break;
            }
            if ((format & 0x80) != 0) {
                byte supplementCount = reader.xyb();
                for (int supplement = 0; supplement < supplementCount; supplement++) {
                    byte code = reader.xyb();
                    ushort name = reader.xya();
                    A_0.nrw[code] = name;
                    // The first glyph whose value equals the stored one wins; with no match, nrv
                    // keeps its earlier entry.
                    for (ushort glyph = 0; glyph < glyphCount; glyph++) {
                        if (context.amic().zyh().xyg()[glyph] == name) {
                            A_0.nrv[code] = glyph;
                            break;
                        }
                    }
                }
            }
            return;
        }

        switch ((int) tableOffset) {
        case 0:
            for (int code = 0; code <= 255; code++) {
                A_0.nrw[code] = LookupProvider.aeea().aeef().lbe((byte) code);
            }
            break;
        case 1:
            for (int code = 0; code <= 255; code++) {
                A_0.nrw[code] = LookupProvider.aeea().aeee().lbe((byte) code);
            }
            break;
        }
        // A code whose nonzero value matches no glyph from 1 upward is cleared in both tables.
        for (int code = 0; code <= 255; code++) {
            if (A_0.nrw[code] == 0) {
                continue;
            }
            bool found = false;
            for (ushort glyph = 1; glyph < glyphCount; glyph++) {
                if (context.amic().zyh().xyg()[glyph] == A_0.nrw[code]) {
                    A_0.nrv[code] = glyph;
                    found = true;
                    break;
                }
            }
            if (!found) {
                A_0.nrv[code] = 0;
                A_0.nrw[code] = 0;
            }
        }
    }
}
