internal partial class LabelAnnotation : DrawingObject
{
    public LabelAnnotation(System.Drawing.PointF location, string text)
    {
        origin = System.Drawing.PointF.Empty;
        origin = location;
        // Text is stored only after ReplaceMatches rewrites it, so Label never returns the raw
        // input; null text makes Regex.Replace throw.
        label = ReplaceMatches(text);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.PointF Origin()
    {
        return origin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Origin(System.Drawing.PointF value)
    {
        origin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasPrefix()
    {
        // The prefix test runs against the rewritten label, not the text given to the constructor.
        return label.StartsWith(LanvoDex.Actions.PdfNamedAction.b("",13));
    }

    public override void Accept(ShapeVisitor visitor)
    {
        // The visitor picks its overload from the static type LabelAnnotation, giving double
        // dispatch.
        visitor.Visit(this);
    }

    internal static string ReplaceMatches(string text)
    {
        // The pattern and the replacement come from the same lookup call with the same arguments,
        // and a new Regex is built on each call.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("",3));
        return regex.Replace(text, LanvoDex.Actions.PdfNamedAction.b("",3));
    }
}
