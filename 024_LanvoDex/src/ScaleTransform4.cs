/// <summary>
/// Holds a source and target size and scales a SizeF by the target-to-source ratio, each axis on
/// its own. The four sizes are fixed at construction and only read afterwards.
/// </summary>
internal class ScaleTransform4 {
    private readonly int sourceWidth;
    private readonly int targetWidth;
    private readonly int sourceHeight;
    private readonly int targetHeight;

    /// <summary>
    /// Parameters come heights first, then widths, so callers must not pass width before height.
    /// </summary>
    public ScaleTransform4(int sourceHeight, int targetHeight, int sourceWidth, int targetWidth) {
        this.sourceHeight = sourceHeight;
        this.targetHeight = targetHeight;
        this.sourceWidth = sourceWidth;
        this.targetWidth = targetWidth;
    }

    public int SourceHeight {
        get { return sourceHeight; }
    }

    public int TargetHeight {
        get { return targetHeight; }
    }

    public int SourceWidth {
        get { return sourceWidth; }
    }

    public int TargetWidth {
        get { return targetWidth; }
    }

    public System.Drawing.SizeF Scale(System.Drawing.SizeF size) {
        // A zero source dimension is rejected here because it would be a divisor below.
        if (SourceHeight == 0 || SourceWidth == 0) throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", (byte)14));
        // The arithmetic stays in float, so width 10 with target 3 and source 4 gives 7.5, not 7.
        return new System.Drawing.SizeF(size.Width * TargetWidth / SourceWidth, size.Height * TargetHeight / SourceHeight);
    }
}
