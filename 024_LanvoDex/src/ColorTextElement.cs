/*
 * Holds a text value and produces a color from it through sprᶮ.ᜀ, ignoring the source argument;
 * copies carry the same text.
 */
using System;

internal class ColorTextElement : sprḴ
{
    private string colorText;

    public ColorTextElement()
    {
    }

    public ColorTextElement(string text)
    {
        colorText = text;
    }

    public string ColorText
    {
        get
        {
            // Lazily replaces a null field with an empty string, so the getter never returns null.
            if (colorText == null)
            {
                colorText = String.Empty;
            }
            return colorText;
        }
        set
        {
            colorText = value;
        }
    }

    protected override Color ᜀ(sp source)
    {
        return sprᶮ.ᜀ(ColorText);
    }

    public override spr៤ ᜆ()
    {
        ColorTextElement copy = new ColorTextElement();
        copy.ColorText = ColorText;
        ᜀ(copy);
        return copy;
    }
}
