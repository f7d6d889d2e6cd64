using System.Drawing;

/// <summary>
/// Holds horizontal and vertical string alignment. Both default to StringAlignment.Near, the enum's
/// zero value.
/// </summary>
internal partial class TextFormat
{
    private StringAlignment alignment;
    private StringAlignment lineAlignment;

    // the chart text half (MellaRio.Wpf.25.cs) declares a constructor; alignment-only callers construct it bare
    internal TextFormat()
    {
    }

    public StringAlignment Alignment
    {
        get { return this.alignment; }
        set { this.alignment = value; }
    }

    public StringAlignment LineAlignment
    {
        get { return this.lineAlignment; }
        set { this.lineAlignment = value; }
    }
}
