/*
 * Holds text drawing settings with defaults: Helvetica, not bold or italic, black fill and stroke,
 * and no underline or strikethrough.
 */
using Color = System.Drawing.Color;

internal class TextState2
{

    /// <summary>
    /// Left uninitialized, so it starts as FillStrokeText, the enum's first value.
    /// </summary>
    internal RenderingMode RenderMode;

    internal string FontName = "Helvetica";

    internal bool IsBold;

    internal bool IsItalic;

    internal float FontSize = 12.001f;

    internal bool IsUnderlined = false;

    internal bool IsStrikethrough = false;

    internal float CharSpacing;

    internal float WordSpacing;

    internal Color FillColor = Color.Black;

    internal Color StrokeColor = Color.Black;

    internal bool IsVisible;

    internal bool IsClipping;

    internal bool IsFilled = false;

    internal float Tolerance = 0.001f;

    internal enum RenderingMode
    {

        FillStrokeText,

        FillText,

        StrokeText
    }
}
