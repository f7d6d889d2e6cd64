/*
 * A solid brush holding one color, which must not be null. The brush reports itself transparent
 * when that color is empty.
 */
using System;
using LanvoDex.General.Paper.Drawing;

internal class SolidPaintBrush : PsBrush
{
    private ArgbColor _pattern;

    public SolidPaintBrush(ArgbColor pattern) : base(PsBrushType.Solid)
    {
        Pattern(pattern);
    }

    public ArgbColor Pattern()
    {
        return _pattern;
    }

    public void Pattern(ArgbColor pattern)
    {
        // Rejects null here, so IsTransparent can always read the color.
        if (pattern == null)
        {
            throw new ArgumentNullException(nameof(pattern));
        }

        _pattern = pattern;
    }

    public override bool IsTransparent()
    {
        return _pattern.IsEmpty;
    }
}
