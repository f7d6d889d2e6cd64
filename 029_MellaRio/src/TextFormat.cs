/*
 * Holds text layout settings: horizontal and vertical StringAlignment, an Effect, and a
 * BorderStyle8 mode. Each has a plain get/set pair with no validation, so values take effect
 * exactly as stored.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class TextFormat
{
    private StringAlignment horizontalAlignment;

    private StringAlignment verticalAlignment;

    private Effect layout;

    /// <summary>
    /// Mode starts at BorderStyle8.Default. The alignments start at StringAlignment.Near, their
    /// enum zero value, and layout stays null until it is set.
    /// </summary>
    private BorderStyle8 mode = BorderStyle8.Default;

    [SpecialName]
    public StringAlignment GetHorizontalAlignment()
    {
        return horizontalAlignment;
    }

    [SpecialName]
    public void SetHorizontalAlignment(StringAlignment value)
    {
        horizontalAlignment = value;
    }

    [SpecialName]
    public StringAlignment GetVerticalAlignment()
    {
        return verticalAlignment;
    }

    [SpecialName]
    public void SetVerticalAlignment(StringAlignment value)
    {
        verticalAlignment = value;
    }

    [SpecialName]
    public Effect GetLayout()
    {
        return layout;
    }

    [SpecialName]
    public void SetLayout(Effect value)
    {
        layout = value;
    }

    [SpecialName]
    public BorderStyle8 GetMode()
    {
        return mode;
    }

    [SpecialName]
    public void SetMode(BorderStyle8 value)
    {
        mode = value;
    }
}
