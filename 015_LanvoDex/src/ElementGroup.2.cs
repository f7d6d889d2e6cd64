/*
 * Keeps a tree of content runs in which a group holds child runs and draws itself, then its
 * children. Inserting a run descends into the first member that takes it and wraps a leaf whose
 * attribute value differs. Otherwise it carves the run out of overlapping siblings, collecting
 * additions and removals and applying them after each pass over a child list. Children whose
 * attribute value matches their group's are pruned afterwards. GetElements and GetValues walk the
 * same tree depth first to flatten leaves into drawables and line segments.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementGroup : ContentRun
{
    internal ElementGroup(GraphicsPath2 owner)
        : base(owner)
    {
    }

    internal ElementGroup(ContentRun parent)
        : base(parent)
    {
    }

    /// <summary>
    /// Children in insertion order; AddChild sets a child's parent, while the indexer setter stores
    /// a run without touching its parent.
    /// </summary>
    private readonly ArrayList children = new ArrayList();

    internal override void Draw(Graphics g, PointF offset)
    {
        // The group's own content is drawn first so its children paint over it, each with the same
        // offset.
        base.Draw(g, offset);
        for (int i = 0; i < Count; i++)
        {
            this[i].Draw(g, offset);
        }
    }

    internal ContentRun this[int index]
    {
        get
        {
            // Only the upper bound is checked here; a negative index reaches the ArrayList, which
            // throws ArgumentOutOfRangeException itself.
            if (index < children.Count)
            {
                return (ContentRun)children[index];
            }

            throw new ArgumentOutOfRangeException("index");
        }
        set
        {
            if (index < children.Count)
            {
                children[index] = value;
                return;
            }

            throw new ArgumentOutOfRangeException("index");
        }
    }

    internal bool Contains(ContentRun run)
    {
        // Returns Insert's result for this group: false when the run is not inside it, or when no
        // child took it and it matches this group's attribute value.
        return Insert(run, this);
    }

    internal DrawableList GetElements()
    {
        DrawableList elements = new DrawableList();
        GetElements(this, elements);
        return elements;
    }

    /// <summary>
    /// Depth first walk: groups add nothing themselves, and each leaf that yields a drawable gets
    /// its parent's transform before being appended, so a leaf reached here needs a parent.
    /// </summary>
    internal static void GetElements(ContentRun run, DrawableList elements)
    {
        if (run.IsGroup)
        {
            ElementGroup group = (ElementGroup)run;
            for (int i = 0; i < group.Count; i++)
            {
                GetElements(group[i], elements);
            }
        }
        else
        {
            ContentRun drawable;
            if (run.TryGetDrawable(out drawable))
            {
                drawable.SetTransform(run.Parent.GetTransform());
                elements.Add(drawable);
            }
        }
    }

    internal LineCollection GetValues()
    {
        LineCollection lines = new LineCollection();
        GetValues(this, lines);
        return lines;
    }

    private static void GetValues(ContentRun run, LineCollection lines)
    {
        if (run.IsGroup)
        {
            ElementGroup group = (ElementGroup)run;
            for (int i = 0; i < group.Count; i++)
            {
                GetValues(group[i], lines);
            }
        }
        else if (run.IsSegment())
        {
            // Leaves that are not segments are skipped.
            lines.AddSegment(run.GetSegment());
        }
    }

    private static bool Insert(ContentRun run, ContentRun target)
    {
        bool result = false;
        // A run not inside the target leaves the tree unchanged.
        if (!run.IsInside(target))
        {
            return result;
        }

        if (!target.IsGroup)
        {
            // A leaf with the same attribute value already covers the run, so nothing is added,
            // yet true still reports the run as placed.
            if (!AttributeValue.AreEqual(run.GetAttributeValue(), target.GetAttributeValue()))
            {
                ElementGroup wrapper = Wrap(target);
                wrapper.AddChild(run);
            }

            return true;
        }

        ElementGroup group = (ElementGroup)target;
        DrawableList removed = new DrawableList();
        DrawableList added = new DrawableList();
        for (int i = 0; i < group.Count; i++)
        {
            // Children narrower or shorter than one unit are dropped, so a child with 0.5 by 20
            // bounds is removed and not examined further.
            if (group[i].GetBounds().Width < 1f || group[i].GetBounds().Height < 1f)
            {
                removed.Add(group[i]);
                continue;
            }

            // The first child that takes the run ends the pass; edits queued from earlier children
            // are still applied below.
            if (Insert(run, group[i]))
            {
                result = true;
                break;
            }

            if (group[i].IsInside(run))
            {
                // A child that lies inside the run is redundant when the run matches the group;
                // otherwise the run takes that child's slot.
                if (AttributeValue.AreEqual(run.GetAttributeValue(), group.GetAttributeValue()))
                {
                    removed.Add(group[i]);
                }
                else
                {
                    group[i] = run;
                }

                result = true;
            }
            else
            {
                // A child the run overlaps without covering has the run's area cut out of it.
                CutOut(run, group[i], added, removed);
            }
        }

        // Edits are deferred until after the loop so the indexes used while iterating stay valid.
        group.AddChildren(added);
        group.RemoveChildren(removed);
        Prune(group);
        if (result)
        {
            return true;
        }

        // A run matching the group's own attribute value adds nothing and reports false to the
        // caller.
        if (AttributeValue.AreEqual(run.GetAttributeValue(), group.GetAttributeValue()))
        {
            return false;
        }

        group.AddChild(run);
        return true;
    }

    private static void Prune(ElementGroup group)
    {
        // Iterating backwards keeps the indexes of unvisited children stable across RemoveChildAt.
        for (int i = group.Count - 1; i >= 0; i--)
        {
            if (AttributeValue.AreEqual(group.GetAttributeValue(), group[i].GetAttributeValue()))
            {
                group.RemoveChildAt(i);
            }
        }
    }

    private static void CutOut(ContentRun run, ContentRun target, DrawableList added, DrawableList removed)
    {
        if (target.IsGroup)
        {
            ElementGroup group = (ElementGroup)target;
            DrawableList childRemoved = new DrawableList();
            DrawableList childAdded = new DrawableList();
            // The target's children are cut first, then the target itself is replaced by its
            // remainder.
            for (int i = group.Count - 1; i >= 0; i--)
            {
                CutOut(run, group[i], childAdded, childRemoved);
            }

            group.AddChildren(childAdded);
            group.RemoveChildren(childRemoved);
        }

        ReplaceWithRemainder(run, target, added, removed);
    }

    private static void ReplaceWithRemainder(ContentRun run, ContentRun target, DrawableList added, DrawableList removed)
    {
        DrawableList pieces = ContentRun.Subtract(run, target);
        // A null result from Subtract leaves the target as it is; an empty list means nothing of
        // it remains, so it is removed.
        if (pieces == null)
        {
            return;
        }

        if (pieces.Count != 0)
        {
            if (target.IsGroup)
            {
                // Before the group is swapped for its pieces, its children are moved into the
                // pieces that hold them.
                Distribute(pieces, (ElementGroup)target);
            }

            added.Add(pieces);
            removed.Add(target);
        }
        else
        {
            removed.Add(target);
        }
    }

    private static void Distribute(DrawableList pieces, ElementGroup group)
    {
        for (int i = 0; i < group.Count; i++)
        {
            for (int j = 0; j < pieces.Count; j++)
            {
                // Each child goes to the first piece it is inside, and that piece is replaced in
                // the list by a new group built from it.
                if (group[i].IsInside(pieces[j]))
                {
                    ElementGroup wrapper = new ElementGroup(pieces[j]);
                    pieces[j] = wrapper;
                    wrapper.AddChild(group[i]);
                    break;
                }
            }
        }
    }

    private static ElementGroup Wrap(ContentRun run)
    {
        ElementGroup wrapper = new ElementGroup(run);
        // Without a parent the wrapper is returned detached; otherwise it takes the run's place at
        // the end of the parent's children, not at the run's old index.
        if (ContentRun.AreNotEqual(run.Parent, null))
        {
            run.Parent.RemoveChild(run);
            run.Parent.AddChild(wrapper);
        }

        return wrapper;
    }

    private void AddChild(ContentRun child)
    {
        children.Add(child);
        child.SetParent(this);
    }

    private void AddChildren(DrawableList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            AddChild(items[i]);
        }
    }

    private void RemoveChild(ContentRun child)
    {
        // ArrayList.Remove drops only the first match and does nothing if the child is absent; the
        // child's parent is left unchanged.
        children.Remove(child);
    }

    private void RemoveChildAt(int index)
    {
        children.RemoveAt(index);
    }

    private void RemoveChildren(DrawableList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            RemoveChild(items[i]);
        }
    }

    internal override bool IsGroup
    {
        get
        {
            return true;
        }
    }

    internal int Count
    {
        get
        {
            return children.Count;
        }
    }
}
