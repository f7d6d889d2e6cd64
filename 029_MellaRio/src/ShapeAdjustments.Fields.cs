internal partial class ShapeAdjustments
{
    /// <summary>
    /// The properties below store and return these fields as given, without checks, so Adjustments
    /// may be null or a list shared with the caller.
    /// </summary>
    private System.Collections.ArrayList adjustments;
    private long scale;
    private long offset;

    internal System.Collections.ArrayList Adjustments
    {
        get { return this.adjustments; }
        set { this.adjustments = value; }
    }

    internal long Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    internal long Offset
    {
        get { return this.offset; }
        set { this.offset = value; }
    }
}
