/*
 * Wraps a map from margin-box positions to their content and offers one accessor per position,
 * each of which delegates to GetBox. Each call builds a new PseudoElementStyle around the stored
 * content, so two calls give two distinct wrappers over the same content. A position with no entry
 * yields null. Sixteen accessors cover the four corners and the three boxes along each of the four
 * edges.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginBoxes
{
    /// <summary>
    /// The map is kept by reference and not copied, so later changes made through the caller's
    /// dictionary show up here.
    /// </summary>
    private Dictionary<MarginBox, MarginBoxContent> boxes;

    internal MarginBoxes(Dictionary<MarginBox, MarginBoxContent> boxes)
    {
        this.boxes = boxes;
    }

    internal PseudoElementStyle GetBox(MarginBox box)
    {
        // Checks ContainsKey before indexing, so a missing position returns null instead of the
        // KeyNotFoundException the indexer would throw.
        if (boxes.ContainsKey(box))
        {
            return new PseudoElementStyle(boxes[box]);
        }

        return null;
    }

    public PseudoElementStyle TopLeftCorner()
    {
        // Each accessor maps one-to-one onto the MarginBox value with the same name.
        return GetBox(MarginBox.TopLeftCorner);
    }

    public PseudoElementStyle TopLeft()
    {
        return GetBox(MarginBox.TopLeft);
    }

    public PseudoElementStyle TopCenter()
    {
        return GetBox(MarginBox.TopCenter);
    }

    public PseudoElementStyle TopRight()
    {
        return GetBox(MarginBox.TopRight);
    }

    public PseudoElementStyle TopRightCorner()
    {
        return GetBox(MarginBox.TopRightCorner);
    }

    public PseudoElementStyle BottomLeftCorner()
    {
        return GetBox(MarginBox.BottomLeftCorner);
    }

    public PseudoElementStyle BottomLeft()
    {
        return GetBox(MarginBox.BottomLeft);
    }

    public PseudoElementStyle BottomCenter()
    {
        return GetBox(MarginBox.BottomCenter);
    }

    public PseudoElementStyle BottomRight()
    {
        return GetBox(MarginBox.BottomRight);
    }

    public PseudoElementStyle BottomRightCorner()
    {
        return GetBox(MarginBox.BottomRightCorner);
    }

    public PseudoElementStyle LeftTop()
    {
        return GetBox(MarginBox.LeftTop);
    }

    public PseudoElementStyle LeftMiddle()
    {
        return GetBox(MarginBox.LeftMiddle);
    }

    public PseudoElementStyle LeftBottom()
    {
        return GetBox(MarginBox.LeftBottom);
    }

    public PseudoElementStyle RightTop()
    {
        return GetBox(MarginBox.RightTop);
    }

    public PseudoElementStyle RightMiddle()
    {
        return GetBox(MarginBox.RightMiddle);
    }

    public PseudoElementStyle RightBottom()
    {
        return GetBox(MarginBox.RightBottom);
    }
}
