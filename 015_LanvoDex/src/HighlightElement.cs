/*
 * Groups child elements into three lists owned by this element and draws them in first, second,
 * third order. Layout is routed to one of the lists according to the context's orientation. After
 * each dispatch the element grows a running bounding rectangle from the context's points and
 * thickness, and CheckBoundsWithin tests that rectangle against a context. CopyChildrenFrom and
 * AppendElements pull another element's children into this one, while LinkChildren and Unlink
 * connect the first and second lists to each other.
 */
using System;
using System.Drawing;

internal class HighlightElement : ElementBase
{
    /// <summary>
    /// Running area covered by dispatched layouts; a zero width and zero height means nothing has
    /// been recorded yet.
    /// </summary>
    private RectangleF bounds;
    private readonly ElementList firstList;
    private readonly ElementList secondList;
    private readonly ElementList thirdList;

    internal Color highlightColor = Color.OrangeRed;

    internal HighlightElement()
    {
        bounds = RectangleF.Empty;
        // Each list is created with this element as its owner.
        firstList = new ElementList(this);
        secondList = new ElementList(this);
        thirdList = new ElementList(this);
    }

    internal override void Draw(Graphics graphics, PointF origin)
    {
        FirstList.Draw(graphics, origin);
        SecondList.Draw(graphics, origin);
        ThirdList.Draw(graphics, origin);
    }

    internal void CopyChildrenFrom(HighlightElement other)
    {
        // Appends the other element's lists in second, first, third order, which differs from the
        // order Draw uses; each child goes through AddElement rather than into a chosen list.
        AppendElements(other.SecondList);
        AppendElements(other.FirstList);
        AppendElements(other.ThirdList);
    }

    internal void AppendElements(ElementList elements)
    {
        // Children are read by index, and the count is re-read on every pass.
        for (Int32 i = 0; i < elements.GetCount(); i++)
        {
            AddElement(elements[i]);
        }
    }

    internal Boolean CheckBoundsWithin(LayoutContext context)
    {
        // An element with no recorded bounds is treated as fitting any context.
        if (Bounds.Width == 0F && Bounds.Height == 0F)
        {
            return true;
        }

        return context.Contains(Bounds);
    }

    internal void DispatchToChildren(LayoutContext context)
    {
        // Horizontal layouts go to the second list and vertical ones to the first, and any other
        // orientation goes to the third; bounds are updated only after the children have been
        // dispatched.
        if (context.IsHorizontal())
        {
            SecondList.Dispatch(context);
        }
        else if (context.IsVertical())
        {
            FirstList.Dispatch(context);
        }
        else
        {
            ThirdList.Dispatch(context);
        }

        UpdateBounds(context);
    }

    internal void UpdateBounds(LayoutContext context)
    {
        RectangleF area;

        if (context.IsHorizontal())
        {
            // Horizontal band: it starts one thickness left of and above the left and top points,
            // spans right minus left plus one thickness, and is one thickness tall. Example: left
            // X 10, right X 50, top Y 20 and thickness 2 give (8, 18, 42, 2).
            Single x = context.GetLeftPoint().X - context.GetThickness();
            Single y = context.GetTopPoint().Y - context.GetThickness();
            Single right = context.GetRightPoint().X;
            Single left = context.GetLeftPoint().X;
            area = new RectangleF(x, y, right - left + context.GetThickness(), context.GetThickness());
        }
        else if (context.IsVertical())
        {
            // Vertical band: it is one thickness wide and spans bottom minus top plus one
            // thickness. Example: left X 10, top Y 20, bottom Y 60 and thickness 2 give (8, 18, 2,
            // 42).
            Single x = context.GetLeftPoint().X - context.GetThickness();
            Single y = context.GetTopPoint().Y - context.GetThickness();
            Single width = context.GetThickness();
            Single bottom = context.GetBottomPoint().Y;
            Single top = context.GetTopPoint().Y;
            area = new RectangleF(x, y, width, bottom - top + context.GetThickness());
        }
        else
        {
            // For any other orientation, the box spanned by the four points is widened by one
            // thickness on every side.
            Single left = context.GetLeftPoint().X - context.GetThickness();
            Single top = context.GetTopPoint().Y - context.GetThickness();
            Single right = context.GetRightPoint().X + context.GetThickness();
            Single bottom = context.GetBottomPoint().Y + context.GetThickness();
            area = RectangleF.FromLTRB(left, top, right, bottom);
        }

        // The first area replaces the empty rectangle instead of being unioned, because a union
        // with the empty rectangle at (0,0) would stretch the bounds out to the origin.
        if (bounds.Width == 0F && bounds.Height == 0F)
        {
            bounds = area;
        }
        else
        {
            bounds = RectangleF.Union(bounds, area);
        }
    }

    internal void LinkChildren()
    {
        // The second list is linked to the first with true, and the first to the second with
        // false; Unlink undoes the links with the same flags in the same order.
        secondList.Link(true, firstList);
        firstList.Link(false, secondList);
    }

    internal void Unlink()
    {
        secondList.Unlink(true);
        firstList.Unlink(false);
    }

    internal ElementList FirstList
    {
        get
        {
            return firstList;
        }
    }

    internal ElementList SecondList
    {
        get
        {
            return secondList;
        }
    }

    internal ElementList ThirdList
    {
        get
        {
            return thirdList;
        }
    }

    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }
}
