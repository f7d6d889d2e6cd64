/*
 * Clip rectangle value that holds, for each side, a term plus either a length or a flag marking
 * the side as given by a keyword term. The two-argument setters store a length and clear the flag,
 * and the one-argument setters set a flag. The Has…Value methods report the flags and the …Length
 * methods return the stored lengths. ToCssString writes all four sides, and CreateDefault flags
 * every side with the ykm() term.
 */
using System.Text;
using LanvoDex.Actions;

internal partial class ClipRect : CssValue
{
    /// <summary>
    /// The base value starts from the ykm() term, and the side setters fill in each side
    /// afterwards.
    /// </summary>
    internal ClipRect() : base(CssTerm.ykm())
    {
    }

    /// <summary>
    /// Storing a length clears the keyword flag, so HasTopValue then returns false and TopLength is
    /// what ToCssString writes.
    /// </summary>
    internal void SetTop(CssTerm term, CssLength length)
    {
        topValue = term;
        topLength = length;
        topIsValue = false;
    }

    internal void SetRight(CssTerm term, CssLength length)
    {
        rightValue = term;
        rightLength = length;
        rightIsValue = false;
    }

    internal void SetBottom(CssTerm term, CssLength length)
    {
        bottomValue = term;
        bottomLength = length;
        bottomIsValue = false;
    }

    internal void SetLeft(CssTerm term, CssLength length)
    {
        leftValue = term;
        leftLength = length;
        leftIsValue = false;
    }

    /// <summary>
    /// Leaves any earlier length in place but sets the flag, so the keyword path is the one
    /// ToCssString takes.
    /// </summary>
    internal void SetTop(CssTerm term)
    {
        topValue = term;
        topIsValue = true;
    }

    internal void SetLeft(CssTerm term)
    {
        rightValue = term;
        rightIsValue = true;
    }

    internal void SetBottom(CssTerm term)
    {
        bottomValue = term;
        bottomIsValue = true;
    }

    internal void SetRight(CssTerm term)
    {
        leftValue = term;
        leftIsValue = true;
    }

    public bool HasTopValue()
    {
        return topIsValue;
    }

    public bool HasRightValue()
    {
        return rightIsValue;
    }

    public bool HasBottomValue()
    {
        return bottomIsValue;
    }

    public bool HasLeftValue()
    {
        return leftIsValue;
    }

    /// <summary>
    /// Returns the last stored length even when the side is flagged, so check the matching
    /// Has…Value method first.
    /// </summary>
    public CssLength TopLength()
    {
        return topLength;
    }

    public CssLength RightLength()
    {
        return rightLength;
    }

    public CssLength BottomLength()
    {
        return bottomLength;
    }

    public CssLength LeftLength()
    {
        return leftLength;
    }

    /// <summary>
    /// Appends one formatted piece per side in the order top, right, bottom, left. A flagged side
    /// writes a fixed text instead of calling ToString on its length.
    /// </summary>
    protected override string ToCssString()
    {
        int key = 15;
        var builder = new StringBuilder();
        builder.AppendFormat(PdfNamedAction.b("", key), HasTopValue() ? PdfNamedAction.b("", key) : TopLength().ToString());
        builder.AppendFormat(PdfNamedAction.b("", key), HasRightValue() ? PdfNamedAction.b("", key) : RightLength().ToString());
        builder.AppendFormat(PdfNamedAction.b("", key), HasBottomValue() ? PdfNamedAction.b("", key) : BottomLength().ToString());
        builder.AppendFormat(PdfNamedAction.b("", key), HasLeftValue() ? PdfNamedAction.b("", key) : LeftLength().ToString());
        return builder.ToString();
    }

    /// <summary>
    /// All four one-argument setters run with the same term, so every Has…Value check returns true
    /// and no length is stored.
    /// </summary>
    public static ClipRect CreateDefault()
    {
        var clip = new ClipRect();
        clip.SetTop(CssTerm.ykm());
        clip.SetLeft(CssTerm.ykm());
        clip.SetBottom(CssTerm.ykm());
        clip.SetRight(CssTerm.ykm());
        return clip;
    }
}
