/*
 * Keeps an optional GDI+ Region as this shape's clip and passes it to the base class through
 * ClipRegion, where null means no clip is set. Reset clears the clip, Combine merges a region in
 * by CombineMode, and Translate moves the clip. Each of them raises OnChanged once the clip
 * changes, and Clone copies the bounds along with a separate copy of the region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClippedShape : RectangleShape
{
    // Fields
    private Region _clip;

    // Methods
    public ClippedShape(RectangleF bounds) : base(bounds)
    {
    }

    public void Reset()
    {
        _clip = null;
        OnChanged();
    }

    public void Combine(Region region, CombineMode mode)
    {
        // With no clip yet, the first Combine starts from new Region(), which is infinite, so
        // Intersect leaves just the given region and Union stays infinite.
        EnsureClip();
        switch (mode)
        {
            case CombineMode.Replace:
                // Stores the caller's Region object itself, so later changes made through either
                // reference affect the clip.
                _clip = region;
                break;
            case CombineMode.Intersect:
                _clip.Intersect(region);
                break;
            case CombineMode.Union:
                _clip.Union(region);
                break;
            case CombineMode.Xor:
                _clip.Xor(region);
                break;
            case CombineMode.Exclude:
                _clip.Exclude(region);
                break;
            case CombineMode.Complement:
                _clip.Complement(region);
                break;
            default:
                throw new ArgumentOutOfRangeException("mode");
        }
        OnChanged();
    }

    public void Translate(SizeF offset)
    {
        if (offset.IsEmpty)
        {
            return;
        }
        if (_clip == null)
        {
            return;
        }
        _clip.Translate(offset.Width, offset.Height);
        OnChanged();
    }

    public ClippedShape Clone()
    {
        ClippedShape copy = new ClippedShape(Bounds);
        if (_clip != null)
        {
            copy._clip = _clip.Clone();
        }
        return copy;
    }

    private void EnsureClip()
    {
        if (_clip == null)
        {
            _clip = new Region();
        }
    }

    protected override Region ClipRegion()
    {
        return _clip;
    }
}
