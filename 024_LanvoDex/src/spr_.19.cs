internal sealed partial class sprᩗ : LanvoDex.Graphics.PdfImage {
    /// <summary>
    /// Produces no System.Drawing image, so callers always get null here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.Image ᜁ() {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Render.Decode.Tiff.Enums.Photometric ᜃ() {
        // Reads the photometric interpretation from the first entry of the PHOTOMETRIC tag. Save
        // calls this twice: once for the switch and once to pick out MINISWHITE.
        return (LanvoDex.General.Render.Decode.Tiff.Enums.Photometric) jus.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.PHOTOMETRIC)[0].ᜋ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ᜇ() {
        // Only the first BITSPERSAMPLE entry is used. Save writes this single value into the image
        // dictionary.
        return jus.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.BITSPERSAMPLE)[0].ᜋ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int ᜀ() {
        return jus.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.IMAGEWIDTH)[0].ᜋ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int ᜉ() {
        return jus.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.IMAGELENGTH)[0].ᜋ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float ᜂ() {
        return jus.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.XRESOLUTION)[0].ᜇ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float ᜄ() {
        return jus.ᜃ(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag.YRESOLUTION)[0].ᜇ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int ᜈ() {
        return jus.gnr();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void ᜀ(int frame) {
        // The frame index is narrowed to short, so it must fit that range.
        jus.ᜂ((short) frame);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int ᜅ() {
        return jus.ᜦ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.SizeF ᜆ() {
        // Point size comes from the pixel size and both resolutions through the base GetPointSize.
        return GetPointSize((float) Width, (float) Height, HorizontalResolution, VerticalResolution);
    }

    /// <summary>
    /// Reads the whole file into memory, then goes through the byte-array and stream constructors.
    /// </summary>
    public sprᩗ(string path) : this(System.IO.File.ReadAllBytes(path)) {
    }

    public sprᩗ(byte[] data) : this((System.IO.Stream) new System.IO.MemoryStream(data)) {
    }

    public sprᩗ(System.IO.Stream stream) {
        bool[] savedFrames;
        int stringKey = 6;
        // Every accessor above reads through jus. It is built from the wrapped stream and a
        // decoded name.
        jus = bo.ᜀ((System.IO.Stream) tz.ᜀ(stream), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Holds one flag per frame, all false at first. The count is jus.ᜦ(), the same value ᜅ
        // returns.
        savedFrames = new bool[(int) jus.ᜦ()];
        jut = new System.Collections.Generic.List<bool>((System.Collections.Generic.IEnumerable<bool>) savedFrames);
    }

    internal override void Save() {
        int stringKey = 12;
        // Each frame is written at most once. A flagged frame returns here without rebuilding
        // Stream.
        if (jut[ActiveFrame])
            return;

        // Save builds a fresh Stream, and its entries are keyed by names decoded with stringKey.
        Stream = new sprᭅ();
        Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azs(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
        Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azs(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
        Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azr(Width));
        Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azr(Height));
        Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azr(ᜇ()));

        LanvoDex.General.Render.Decode.Tiff.Enums.Photometric photometric = ᜃ();
        switch (photometric) {
            case LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISWHITE:
            case LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISBLACK:
                // Both gray modes share this branch, but only MINISWHITE gets a decode array.
                if (ᜃ() == LanvoDex.General.Render.Decode.Tiff.Enums.Photometric.MINISWHITE) {
                    int[] decode;
                    sprᭅ imageStream = Stream;
                    string decodeKey = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    // The array ends as {1, 0}. As a PDF Decode array, [1 0] maps sample 0 to the
                    // maximum, so zero samples show as white.
                    decode = new int[2];
                    decode[0] = 1;
                    imageStream.ᜀ(decodeKey, new cbl(decode));
                }
                Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azs(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
                break;
            default:
                Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azs(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
                break;
        }

        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
            // One row buffer is reused for every row. Each row adds exactly lineSize bytes, so the
            // buffer holds Height times lineSize bytes.
            int lineSize = jus.ᜮ();
            byte[] line = new byte[lineSize];
            for (int row = 0; row < Height; row++) {
                jus.ᜈ(line, row);
                buffer.Write(line, 0, lineSize);
            }
            // The joined rows pass through brw.ᜁ before they become the stream content. The
            // following length entry is read back from Stream.ᜃ() after that.
            Stream.ᜁ(brw.ᜁ(buffer.ToArray()));
            Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azr(Stream.ᜃ().Length));
            Stream.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new azs(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
        }

        Stream.ᜀ(false);
        // The frame is flagged only after the stream is fully built. If an exception is thrown
        // earlier, the flag stays false and a later Save tries again.
        jut[ActiveFrame] = true;
    }

    internal override void Save(int frame) {
        // The frame argument is ignored, and Save works on ActiveFrame.
        Save();
    }

    /// <summary>
    /// The null checks and the resets to null stop jus.ᜭ() and the list clear from running twice.
    /// </summary>
    ~sprᩗ() {
        if (jus != null) {
            jus.ᜭ();
            jus = null;
        }
        if (jut != null) {
            jut.Clear();
            jut = null;
        }
    }
}
