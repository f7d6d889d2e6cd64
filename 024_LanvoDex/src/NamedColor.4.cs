/*
 * Holds a color as text and resolves it to an ArgbColor. Empty text gives transparent, and an
 * unset value counts as empty because the getter turns null into an empty string. Any other text
 * is parsed as RGB and forced fully opaque. Clone copies the text, then lets CopyTo carry over the
 * base state.
 */
using System;
using System.Collections.Generic;

internal class NamedColor : ColorSourceBase
{
    private string value;

    public NamedColor()
    {
    }

    public NamedColor(string value)
    {
        this.Value(value);
    }

    public string Value()
    {
        if (this.value == null)
        {
            this.value = string.Empty;
        }
        return this.value;
    }

    public void Value(string value)
    {
        this.value = value;
    }

    protected override ArgbColor ResolveColor(ColorContext context)
    {
        if (this.Value().Length == 0)
        {
            return ArgbColor.Transparent;
        }
        return ParseColor(this.Value());
    }

    public override ColorSource Clone()
    {
        NamedColor copy = new NamedColor();
        copy.Value(this.Value());
        this.CopyTo(copy);
        return copy;
    }

    internal static ArgbColor ParseColor(string text)
    {
        // ORing with -16777216, which is 0xFF000000, sets the top byte, so alpha is always 255
        // whatever ParseRgb returns in it.
        int argb = ColorMath.ParseRgb(text) | -16777216;
        return new ArgbColor(argb);
    }
}
