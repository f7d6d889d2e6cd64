/// <summary>
/// Decodes one collective bitmap of fixed-width patterns and cuts it into separate pattern bitmaps.
/// The entry method reads the flags, the pattern size and a gray maximum, checks their range,
/// decodes the strip, and stores the slices that Glyphs returns.
/// </summary>
internal class PathBuilder3 : ImageHandle {
    private FlagSet flags;
    private short patternWidth;
    private short patternHeight;
    private int grayMax;
    private BitmapSurface[] glyphs;
    private int rowCount;
    private FlagCodec codec;

    [System.Runtime.CompilerServices.SpecialName]
    internal int RowCount() {
        return rowCount;
    }

    public PathBuilder3(Jbig2Document2 document) : base(document) {
        flags = new FlagSet();
        codec = new FlagCodec();
    }

    public override void __n5feceb66ffc86f38d952786c() {
        ReadFlags();
        patternWidth = ByteUtil.ReadShort();
        patternHeight = ByteUtil.ReadShort();
        short[] grayValue = new short[4];
        ByteUtil.WriteShorts(grayValue);
        grayMax = codec.pzv(grayValue);
        if (patternWidth <= 0 || patternHeight <= 0 || grayMax < 0) {
            throw new System.IO.InvalidDataException();
        }
        // The sizes are computed as long so the size check cannot overflow: grayMax 255 and width
        // 8 give a 2048-pixel strip, which is then multiplied by the height.
        long collectiveWidth = ((long)grayMax + 1) * patternWidth;
        if (collectiveWidth > int.MaxValue || collectiveWidth * patternHeight > int.MaxValue) {
            throw new System.IO.InvalidDataException();
        }
        bool isMmr = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) == 1;
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (!isMmr) {
            Renderer.abpl(template, (RenderSlot)null);
            Renderer.abpm();
        }
        short[] adaptiveX = new short[] {(short)-patternWidth, -3, 2, -2};
        short[] adaptiveY = new short[] {0, -1, -2, -2};
        // There is one pattern per gray value from 0 to grayMax, so the strip holds grayMax + 1
        // patterns side by side.
        rowCount = grayMax + 1;
        BitmapSurface collective = new BitmapSurface(rowCount * patternWidth, patternHeight, Renderer, Reader, Layout2);
        collective.anio(0);
        collective.anio(isMmr, template, false, false, (BitmapSurface)null, adaptiveX, adaptiveY, Counter2.ned() - 7);
        BitmapSurface[] patterns = new BitmapSurface[rowCount];
        int x = 0;
        // Each slice starts where the previous one ends: with width 8, the patterns begin at x 0,
        // 8, 16 and so on.
        for (int i = 0; i < rowCount; i++) {
            patterns[i] = collective.anio(x, 0, patternWidth, patternHeight);
            x += patternWidth;
        }
        glyphs = patterns;
    }

    internal BitmapSurface[] Glyphs() {
        return glyphs;
    }

    private void ReadFlags() {
        short value = ByteUtil.ReadShort();
        flags.setFlags(value);
    }
}
