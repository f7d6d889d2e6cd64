/*
 * Turns a paragraph layout into a tree of nested flow containers whose direction alternates
 * between horizontal and vertical. Build gets the line layout from the engine, and Arrange then
 * walks its elements. An element that nothing crosses on the current axis goes straight into the
 * container. Otherwise its crossing elements are arranged into a nested container of the opposite
 * direction. The engine field is shared by every helper, and Normalize finally rebuilds all
 * containers from the innermost outward.
 */
#region namespace

using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
#endregion

internal partial class LayoutBuilder
{
    internal LayoutBuilder()
    {
        engine = new ParagraphLayout();
    }

    internal FlowContainer Build(ParagraphLayout layout)
    {
        // Replaces the engine made by the constructor, so this layout drives all later Split,
        // CreateBranch and FindCrossing calls.
        engine = layout;
        FlowContainer root = new FlowContainer(false);

        // The root is arranged with horizontal false, so the containers nested directly under it
        // are created horizontal.
        this.Arrange(root, engine.BuildLineLayout(PageElementSortDimensionEnum.Default, false), false);

        root.ArrangeChildren();

        Normalize(root);

        return root;
    }

    private void Arrange(FlowContainer container, ElementList3 items, bool horizontal)
    {
        foreach (ElementWrapper current in items)
        {
            FlowContainer nested = null;
            ElementList3 crossing = FindCrossing(current, items, horizontal);

            LayoutElement layoutElement = current.GetCurrent() as LayoutElement;
            // Marked layout elements are placed directly even when other elements cross them;
            // AddBlankItem follows each time an element is moved into a container.
            if (crossing.IsEmpty() || (layoutElement != null && layoutElement.IsMarked))
            {
                container.Add(current.GetCurrent());
                current.AddBlankItem();
            }
            else
            {
                // Crossing elements recurse with the axis flipped, so each nesting level
                // alternates direction.
                nested = new FlowContainer(!horizontal);
                Arrange(nested, crossing, !horizontal);
                container.Add(nested);
            }

            // When a nested container was made and the current element is not a placeholder, that
            // element is appended after the crossing elements it gathered.
            if (!(current.GetCurrent() is PlaceholderElement) && nested != null)
            {
                nested.Add(current.GetCurrent());
                current.AddBlankItem();
            }
        }
    }

    private void Normalize(FlowContainer container)
    {
        // Children are normalized before their parent, so each Rebuild sees nested containers that
        // are already rebuilt.
        foreach (ElementWrapper current in container)
        {
            var child = current.GetCurrent() as FlowContainer;
            if (child != null)
            {
                Normalize(child);
            }
        }

        Rebuild(container);
    }

    private void Rebuild(FlowContainer container)
    {
        // Elements are copied out in order, ArrangeChildren runs on the container, and then the
        // same elements are added back through AddAllElements.
        ArrayList elements = new ArrayList();
        foreach (ElementWrapper current in container)
        {
            elements.Add(current.GetCurrent());
            current.AddBlankItem();
        }

        container.ArrangeChildren();
        container.AddAllElements(elements);
    }

    private ElementList3 FindCrossing(ElementWrapper current, ElementList3 items, bool horizontal)
    {
        ElementList3 result = this.Split(current, items, horizontal);

        if (horizontal || result.IsEmpty())
        {
            return result;
        }

        // In vertical mode the set grows: the crossed bounds are joined with the current element's
        // bounds and laid out again. The candidate replaces the result only if it has strictly
        // more elements than the result and strictly fewer than all items. With 10 items and 3
        // crossing, a candidate of 5 is kept and the loop repeats, while a candidate of 3 or 10
        // ends it. A null layout also stops the loop.
        bool grown;
        do
        {
            grown = false;
            RectangleF area = result.GetCrossedBounds();
            area = RectangleF.Union(area, current.GetCurrent().Bounds);

            ElementList3 candidate = engine.LayoutWithin(area);
            if (candidate == null)
            {
                break;
            }

            candidate.SetParent(items);
            if (result.ElementCount() < candidate.ElementCount() && candidate.ElementCount() < items.ElementCount())
            {
                grown = true;
                result = candidate;
            }
        } while (grown);

        return result;
    }

    private ElementList3 Split(ElementWrapper current, ElementList3 items, bool horizontal)
    {
        ElementList3 result = new ElementList3();
        // Side 0 and side 1 give the two branches, each built along the opposite axis.
        for (int side = 0; side < 2; side++)
        {
            result.AddChild(this.CreateBranch(current, items, !horizontal, side));
        }

        return result;
    }

    private void Sort(ElementList3 list, bool horizontal, int side)
    {
        PageElementSortDimensionEnum dimension;
        // Side 0 sorts ascending by Top or Left; side 1 sorts descending by Bottom or Right.
        bool ascending = side == 0;

        if (horizontal == false)
        {
            if (side == 0)
            {
                dimension = PageElementSortDimensionEnum.Top;
            }
            else
            {
                dimension = PageElementSortDimensionEnum.Bottom;
            }
        }
        else
        {
            if (side == 0)
            {
                dimension = PageElementSortDimensionEnum.Left;
            }
            else
            {
                dimension = PageElementSortDimensionEnum.Right;
            }
        }

        list.SortBy(dimension, ascending);
    }

    private ElementList3 CreateBranch(ElementWrapper current, ElementList3 items, bool horizontal, int side)
    {
        ElementList3 branch;

        if (horizontal)
        {
            // Both sides span the engine's full width from 0, using fixed flow for side 1 and
            // flowing layout for side 0.
            if (side != 0)
            {
                branch = engine.LayoutFixedFlow(current, 0f, engine.Bounds.Width);
            }
            else
            {
                branch = engine.LayoutFlowing(current, 0f, engine.Bounds.Width);
            }
        }
        else
        {
            // The span is the distance to the bottom of all items' crossed bounds, measured from
            // the element's top for side 1 and from its bottom for side 0. With top 20, bottom 50
            // and an area bottom of 100, side 1 gets 80 and side 0 gets 50.
            RectangleF area = items.GetCrossedBounds();
            if (side != 0)
            {
                branch = engine.GetWrappedLines(current, Math.Abs(current.GetCurrent().Bounds.Top - area.Bottom), 0f);
            }
            else
            {
                branch = engine.GetUnwrappedLines(current, Math.Abs(area.Bottom - current.GetCurrent().Bounds.Bottom), 0f);
            }
        }

        // Only candidates that overlap the current element on this axis are kept, and empty
        // branches are not sorted.
        branch.ReplaceWith(SelectOverlapping(current, horizontal, branch));
        branch.SetParent(items);

        if (!branch.IsEmpty())
        {
            Sort(branch, horizontal, side);
        }

        return branch;
    }

    private static ElementList3 SelectOverlapping(ElementWrapper current, bool horizontal, ElementList3 candidates)
    {
        ElementList3 result = new ElementList3();
        foreach (ElementWrapper candidate in candidates)
        {
            bool overlaps;
            if (horizontal)
            {
                overlaps = !GeometryHelper3.IsApartHorizontally(candidate.GetCurrent(), current.GetCurrent());
            }
            else
            {
                overlaps = !GeometryHelper3.IsApartVertically(candidate.GetCurrent(), current.GetCurrent());
            }

            if (overlaps)
            {
                result.Add(candidate);
            }
        }
        return result;
    }
}
