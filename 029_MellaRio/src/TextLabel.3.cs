/*
 * Holds a label's text, font, colour and display state, with plain getter and setter methods for
 * the first three.
 */
using System.Drawing;

internal class TextLabel
{
    internal TextState State;
    internal SizeF Size;
    private Font font;
    private Color foreColor;
    internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);
    private string text = "";

    internal TextLabel(string text, Font font, Color foreColor, TextState state)
    {
        this.text = text;
        this.font = font;
        this.foreColor = foreColor;
        State = state;
        // A Filled state with null or empty text is stored as Empty. The check runs only here, so
        // a later SetText does not change State.
        if (state == TextState.Filled && (text == null || text == ""))
        {
            State = TextState.Empty;
        }
    }

    public string Text()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public Font Font()
    {
        return font;
    }

    public void SetFont(Font value)
    {
        font = value;
    }

    public Color ForeColor()
    {
        return foreColor;
    }

    public void SetForeColor(Color value)
    {
        foreColor = value;
    }
}
