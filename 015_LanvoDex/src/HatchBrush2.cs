/*
 * Holds a hatch pattern style with a foreground color and a background color, and registers with
 * the base brush as the hatch type. The constructor assigns through the property setters, so the
 * same null checks apply at construction and on later changes.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

/// <summary>Hatch brush with foreground and background colors.</summary>
internal class HatchBrush2 : PsBrush
{
    private ArgbColor backgroundBrush;

    private ArgbColor foregroundBrush;

    private HatchStyle style;

    public HatchBrush2(HatchStyle style, ArgbColor foregroundBrush, ArgbColor backgroundBrush)
        : base(PsBrushType.Hatch)
    {
        Style = style;
        ForegroundBrush = foregroundBrush;
        BackgroundBrush = backgroundBrush;
    }

    public HatchStyle Style
    {
        get
        {
            return style;
        }
        set
        {
            // The style is stored without any check.
            style = value;
        }
    }

    public ArgbColor ForegroundBrush
    {
        get
        {
            return foregroundBrush;
        }
        set
        {
            // Null colors are rejected here. Because the constructor also goes through the
            // setters, the color getters never return null once an instance exists.
            if (value == null)
            {
                throw new ArgumentNullException("");
            }

            foregroundBrush = value;
        }
    }

    public ArgbColor BackgroundBrush
    {
        get
        {
            return backgroundBrush;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("");
            }

            backgroundBrush = value;
        }
    }
}
