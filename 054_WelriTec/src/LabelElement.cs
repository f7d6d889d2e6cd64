/*
 * Adds a text string, a font and a style value to the base layout element, each held in its own
 * field behind a get/set property that stores whatever it is given.
 */
using System.Drawing;
using k侌;

internal class LabelElement : LayoutElement2
{
    private string text;
    private Font font;
    private spr䎠 style;

    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    internal Font Font
    {
        get
        {
            return font;
        }
        set
        {
            font = value;
        }
    }

    internal spr䎠 Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }
}
