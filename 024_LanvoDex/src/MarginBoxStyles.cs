/*
 * Maps each page margin box to its style collection and returns StyleContext objects for them.
 * GetMarginBoxStyle does the lookup, and each named getter passes one fixed MarginBox value to it.
 * The dictionary is stored by reference, so later changes the caller makes to it show up in later
 * lookups.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarginBoxStyles
{
    /// <summary>
    /// A null dictionary is not rejected here; the first lookup would then throw
    /// NullReferenceException.
    /// </summary>
    private Dictionary<MarginBox, StyleCollection> marginBoxes;
    internal MarginBoxStyles(Dictionary<MarginBox, StyleCollection> A_0)
    {
        marginBoxes = A_0;
    }

    internal StyleContext GetMarginBoxStyle(MarginBox A_0)
    {
        // An absent box returns null rather than an empty context. A present box gets a new
        // StyleContext on each call, so two calls return distinct objects over the same
        // collection.
        if (marginBoxes.ContainsKey(A_0))
        {
            return new StyleContext(marginBoxes[A_0]);
        }
        return null;
    }

    /// <summary>
    /// The five top getters run from the left corner to the right corner.
    /// </summary>
    public StyleContext GetTopLeftCorner()
    {
        return GetMarginBoxStyle(MarginBox.TopLeftCorner);
    }

    public StyleContext GetTopLeft()
    {
        return GetMarginBoxStyle(MarginBox.TopLeft);
    }

    public StyleContext GetTopCenter()
    {
        return GetMarginBoxStyle(MarginBox.TopCenter);
    }

    public StyleContext GetTopRight()
    {
        return GetMarginBoxStyle(MarginBox.TopRight);
    }

    public StyleContext GetTopRightCorner()
    {
        return GetMarginBoxStyle(MarginBox.TopRightCorner);
    }

    /// <summary>
    /// The bottom getters follow the same left-to-right order as the top ones.
    /// </summary>
    public StyleContext GetBottomLeftCorner()
    {
        return GetMarginBoxStyle(MarginBox.BottomLeftCorner);
    }

    public StyleContext GetBottomLeft()
    {
        return GetMarginBoxStyle(MarginBox.BottomLeft);
    }

    public StyleContext GetBottomCenter()
    {
        return GetMarginBoxStyle(MarginBox.BottomCenter);
    }

    public StyleContext GetBottomRight()
    {
        return GetMarginBoxStyle(MarginBox.BottomRight);
    }

    public StyleContext GetBottomRightCorner()
    {
        return GetMarginBoxStyle(MarginBox.BottomRightCorner);
    }

    /// <summary>
    /// The left-side getters run from top to bottom.
    /// </summary>
    public StyleContext GetLeftTop()
    {
        return GetMarginBoxStyle(MarginBox.LeftTop);
    }

    public StyleContext GetLeftMiddle()
    {
        return GetMarginBoxStyle(MarginBox.LeftMiddle);
    }

    public StyleContext GetLeftBottom()
    {
        return GetMarginBoxStyle(MarginBox.LeftBottom);
    }

    /// <summary>
    /// The right-side getters mirror the left side, making sixteen getters in all.
    /// </summary>
    public StyleContext GetRightTop()
    {
        return GetMarginBoxStyle(MarginBox.RightTop);
    }

    public StyleContext GetRightMiddle()
    {
        return GetMarginBoxStyle(MarginBox.RightMiddle);
    }

    public StyleContext GetRightBottom()
    {
        return GetMarginBoxStyle(MarginBox.RightBottom);
    }
}
