/*
 * Holds a string property value and resolves it to a Color by hex-parsing it and forcing the alpha
 * byte to fully opaque.
 */
using System;
using System.Collections.Generic;


internal partial class TextValue : ValueBase
{
    public TextValue()
    {

    }
    public TextValue(string value)
    {
        SetValue(value);
    }
    /// <summary>
    /// A null text is replaced with an empty string and stored, so callers never get null.
    /// </summary>
    public string GetValue()
    {
        if (text == null)
        {
            text = string.Empty;
        }

        return text;
    }
    public void SetValue(string value)
    {
        text = value;
    }

    protected override Color Resolve(RenderContext context)
    {
        // Empty text gives Color.Empty without parsing.
        if (GetValue().Length == 0)
            return Color.Empty;

        return ParseColor(GetValue());
    }

    public override Property Clone()
    {
        TextValue copy = new TextValue();
        copy.SetValue(GetValue());
        this.CopyTo(copy);
        return copy;
    }

    internal static Color ParseColor(string value)
    {
        int num = HexParser.Parse(value);
        // ORing with this mask sets the top byte to 0xFF, so 0x00336699 becomes 0xFF336699.
        const int alphaMask = unchecked((int)0xFF000000);
        int i = num | alphaMask;
        return new Color(i);
    }
}
