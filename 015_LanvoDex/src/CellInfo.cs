/*
 * Holds one table cell as four edge line segments, a bounding rectangle derived from them,
 * selection, enabled, style and lock flags, and a list of nested child cells. The rectangle is
 * computed only in the constructor and in SetBounds, so it changes when the edges are replaced
 * through SetBounds and at no other time. AddChild links each child back to this cell as its
 * parent.
 */
#region

using System;

#endregion

internal class CellInfo
{
    private System.Drawing.RectangleF bounds;
    private LineSegment3 left;
    private LineSegment3 right;
    private LineSegment3 top;
    private LineSegment3 bottom;
    private bool selected;
    private ElementGroup2 style;
    /// <summary>
    /// Cells start enabled; selected starts false and style starts null.
    /// </summary>
    private bool enabled = true;
    private CellInfo parent;
    /// <summary>
    /// Children keep insertion order and are never removed here; the indexer casts entries back to
    /// CellInfo and throws ArgumentOutOfRangeException outside 0 to GetChildCount() - 1.
    /// </summary>
    private readonly System.Collections.ArrayList children = new System.Collections.ArrayList();
    private readonly bool locked;

    internal CellInfo(LineSegment3 leftLine, LineSegment3 topLine, LineSegment3 rightLine, LineSegment3 bottomLine, bool isLocked)
    {
        left = leftLine;
        right = rightLine;
        top = topLine;
        bottom = bottomLine;
        locked = isLocked;
        // Left and right come from the X of the left and right lines, top from the top line's
        // Lower() Y and bottom from the bottom line's Upper() Y; FromLTRB yields a negative width
        // or height if the edges are out of order.
        bounds = System.Drawing.RectangleF.FromLTRB(leftLine.Left().X, topLine.Lower().Y, rightLine.Right().X, bottomLine.Upper().Y);
    }

    internal void SetBounds(LineSegment3 leftLine, LineSegment3 topLine, LineSegment3 rightLine, LineSegment3 bottomLine)
    {
        left = leftLine;
        right = rightLine;
        top = topLine;
        bottom = bottomLine;
        bounds = System.Drawing.RectangleF.FromLTRB(leftLine.Left().X, topLine.Lower().Y, rightLine.Right().X, bottomLine.Upper().Y);
    }

    internal void AddChild(CellInfo child)
    {
        children.Add(child);
        // Adding the same child twice lists it twice; adding it to a second cell moves its parent
        // link but leaves it in the first cell's list.
        child.parent = this;
    }

    internal CellInfo this[int index] => (CellInfo) children[index];

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetChildCount()
    {
        return children.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetLocked()
    {
        return locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineSegment3 GetLeft()
    {
        return left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineSegment3 GetRight()
    {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineSegment3 GetTop()
    {
        return top;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineSegment3 GetBottom()
    {
        return bottom;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.RectangleF GetBounds()
    {
        return bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementGroup2 GetStyle()
    {
        // Style has no default, so SetStyle must run before this getter; while style is null,
        // including after SetStyle(null), the call throws ArgumentNullException.
        return style ?? throw new ArgumentNullException(string.Empty);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(ElementGroup2 value)
    {
        style = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetEnabled()
    {
        return enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEnabled(bool value)
    {
        enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetSelected()
    {
        return selected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSelected(bool value)
    {
        selected = value;
    }
}
