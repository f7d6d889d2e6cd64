/*
 * Keeps a clip as a System.Drawing Region that is absent until the first combine, and merges new
 * regions into it using the requested CombineMode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class ClipRegion : sprό
{
    private Region region;

    public ClipRegion(RectangleF frame)
        : base(frame)
    {
    }

    public void ResetRegion()
    {
        // Null marks the reset state. The next Combine starts from a parameterless Region, which
        // is infinite, so a first Intersect yields just the new region.
        region = null;
        ᜄ();
    }

    public void Combine(Region other, CombineMode mode)
    {
        EnsureRegion();
        switch (mode)
        {
            case CombineMode.Replace:
                // Replace keeps the passed region itself rather than a copy, so callers hand in
                // regions they no longer use.
                region = other;
                break;
            case CombineMode.Intersect:
                region.Intersect(other);
                break;
            case CombineMode.Union:
                region.Union(other);
                break;
            case CombineMode.Xor:
                region.Xor(other);
                break;
            case CombineMode.Exclude:
                region.Exclude(other);
                break;
            case CombineMode.Complement:
                region.Complement(other);
                break;
            default:
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("\u0006\u5487", 3));
        }
        ᜄ();
    }

    public void TranslateRegion(SizeF offset)
    {
        // An empty offset or a reset clip is left untouched.
        if (offset.IsEmpty)
        {
            return;
        }
        if (region == null)
        {
            return;
        }
        region.Translate(offset.Width, offset.Height);
        ᜄ();
    }

    public ClipRegion CloneClip()
    {
        var copy = new ClipRegion(gps);
        if (region != null)
        {
            // Cloning keeps later changes to the copy apart from this region.
            copy.region = region.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        if (region == null)
        {
            region = new Region();
        }
    }

    protected override Region GetRegion()
    {
        return region;
    }
}
