/// <summary>
/// A line end style that passes the result of ToPsLineStyle to a sprỞ's options; Clone copies state
/// through CopyTo.
/// </summary>
internal class PenLineEndStyle : LineEndStyle2
{
    public override void ApplyTo(sprỞ pen)
    {
        pen.GetOptions().ᜁ(ToPsLineStyle());
    }

    public override LineEndStyle2 Clone()
    {
        var style = new PenLineEndStyle();
        CopyTo(style);
        return style;
    }
}
