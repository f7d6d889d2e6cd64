/*
 * Holds a text item at a point and stores the text only after Normalize has run a regex
 * replacement over it. The pattern and replacement strings come from PdfNamedAction.b with key 12.
 * HasPrefix tests the stored text's start against a string from the same source, and Accept hands
 * the element to the visitor.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class PositionedText : ShapeElement
{
    public PositionedText(System.Drawing.PointF location, string text)
    {
        qoa = PointF.Empty;

        qoa = location;
        qnz = Normalize(text);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.PointF GetLocation()
    {

        for (; ; ) { return this.qoa; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocation(System.Drawing.PointF location)
    {

        for (; ; ) { this.qoa = location; return; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetText()
    {
        for (; ; )
        {
            return this.qnz;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasPrefix()
    {
        int key = 12;
        for (; ; )
        {
            return this.qnz.StartsWith(
                LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    public override void Accept(spr2284 visitor)
    {
        for (; ; ) { visitor.__n5feceb66ffc86f38d952786c(this); return; }
    }

    internal static string Normalize(string text)
    {
        int key = 12;
        for (; ; )
        {
            // A new Regex is built on every call. A null text makes Regex.Replace throw
            // ArgumentNullException, so the constructor needs non-null text.
            System.Text.RegularExpressions.Regex pattern = new Regex(
                LanvoDex.Actions.PdfNamedAction.b("", key));
            return pattern.Replace(text,
                LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }
}
