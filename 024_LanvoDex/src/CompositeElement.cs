/*
 * Holds a tree of drawable elements in which each composite node keeps its children in an
 * ArrayList, and Add links each child back to its parent. Draw, GetItems and Serialize walk the
 * tree depth first: they draw every node, collect the items of leaves and write the content of
 * leaves. IsDescendantOf inserts an element through the recursive Merge. Merge may wrap, replace,
 * split, drop or prune children, depending on Matches and on bounds containment. Child lists are
 * changed only after each loop ends, through separate added and removed collections, so indices
 * stay valid while the loop runs.
 */
using LanvoDex.Actions;

internal class CompositeElement : Element5
{
    internal CompositeElement(TextElement A_0) : base(A_0)
    {
        // Replaces the list from the field initializer with a new empty one, so this constructor
        // also starts with no children.
        children = new System.Collections.ArrayList();
    }
    private readonly System.Collections.ArrayList children = new System.Collections.ArrayList();
    internal CompositeElement(Element5 A_0) : base(A_0)
    {
    }
    internal override void Draw(System.Drawing.Graphics A_0, System.Drawing.PointF A_1)
    {
        // The node itself is drawn first, so children paint over it, in list order.
        base.Draw(A_0, A_1);
        for (int a = 0; a < this.Count; a++)
        {
            this[a].Draw(A_0, A_1);
        }
    }
    internal Element5 this[int A_0]
    {
        get
        {
            // Only the upper bound is checked here; a negative index reaches ArrayList, which
            // throws its own ArgumentOutOfRangeException.
            if (A_0 < children.Count)
            {
                return (Element5)children[A_0];
            }
            throw new System.ArgumentOutOfRangeException(
				PdfNamedAction.DecodeString("㩜", 8)
				);
        }
        set
        {
            if (A_0 < children.Count)
            {
                // Unlike Add, this setter doesn't set the parent of the new value.
                children[A_0] = (object)value;
                return;
            }
            throw new System.ArgumentOutOfRangeException(
				PdfNamedAction.DecodeString("㩜", 2)
				);
        }
    }
    internal bool IsDescendantOf(
        Element5 A_0
		)
    {
        // Merges A_0 into this tree and returns true when A_0 was placed in it; it returns false
        // when A_0 doesn't match this node or was left out because of the bounds check.
        return Merge(A_0, (Element5)this);
    }
    internal ElementCollection GetItems()
    {
        ElementCollection a = new ElementCollection();
        CollectItems((Element5)this, a);
        return a;
    }
    internal static void CollectItems(
        Element5 A_0,
        ElementCollection A_1
		)
    {
        if (A_0.IsComposite)
        {
            CompositeElement a = (CompositeElement)(object)A_0;
            for (int b = 0; b < a.Count; b++)
            {
                CollectItems(a[b], A_1);
            }
            return;
        }
        Element5 c;
        if (A_0.TryGetItem(out c))
        {
            // Each leaf's item gets the offset of the leaf's parent, not of the leaf.
            c.SetOffset(A_0.GetParent().GetOffset());
            A_1.Add(c);
        }
    }
    internal ContentWriter2 Serialize()
    {
        ContentWriter2 a = new ContentWriter2();
        WriteContent((Element5)this, a);
        return a;
    }
    private static void WriteContent(
        Element5 A_0,
        ContentWriter2 A_1
		)
    {
        if (A_0.IsComposite)
        {
            CompositeElement a = (CompositeElement)(object)A_0;
            for (int b = 0; b < a.Count; b++)
            {
                WriteContent(a[b], A_1);
            }
            return;
        }
        if (A_0.HasContent())
        {
            A_1.Write(A_0.GetContent());
        }
    }

    private static bool Merge(
        Element5 A_0,
        Element5 A_1
        )
    {
        bool res = false;
        if (!A_0.Matches(A_1))
        {
            return res;
        }
        // For a leaf, A_1 is wrapped in a new composite and A_0 becomes its sibling, unless
        // Contains reports true for A_0's bounds and A_1's bounds; in both cases the result is
        // true.
        if (!A_1.IsComposite)
        {
            if (!FormatValues.Contains(A_0.GetBounds(), A_1.GetBounds()))
            {
                CompositeElement wrapper = Wrap(A_1);
                wrapper.Add(A_0);
            }
            return true;
        }

        CompositeElement composite = (CompositeElement)(object)A_1;
        ElementCollection removed = new ElementCollection();
        ElementCollection added = new ElementCollection();
        for (int i = 0; i < composite.Count; ++i)
        {
            // Children narrower or shorter than one unit are dropped. For example, a 0.5 by 20
            // child is queued for removal.
            if (composite[i].GetPaintBounds().Width < 1f ||
                composite[i].GetPaintBounds().Height < 1f)
            {
                removed.Add(composite[i]);
                continue;
            }
            // The first child that absorbs A_0 ends the loop. Queued additions and removals are
            // still applied below.
            if (Merge(A_0, composite[i]))
            {
                res = true;
                break;
            }
            if (!composite[i].Matches(A_0))
            {
                Distribute(A_0, composite[i], added, removed);
                continue;
            }
            // A matching child is removed when Contains reports true for A_0's bounds and the
            // composite's bounds; otherwise the child is replaced by A_0 in the same position.
            if (FormatValues.Contains(A_0.GetBounds(), composite.GetBounds()))
            {
                removed.Add(composite[i]);
            }
            else
            {
                composite[i] = A_0;
            }
            res = true;
        }
        composite.AddRange(added);
        composite.RemoveRange(removed);
        Prune(composite);

        if (res)
        {
            return res;
        }
        // When nothing absorbed A_0, it is appended, unless Contains reports true for A_0's bounds
        // and the composite's bounds; in that case the result is false.
        if (FormatValues.Contains(A_0.GetBounds(), composite.GetBounds()))
        {
            return res;
        }
        composite.Add(A_0);
        return true;
    }
    
    private static void Prune(CompositeElement A_0)
    {
        // Walks backwards so that RemoveAt doesn't shift indices that are still to be visited.
        for(int i = A_0.Count - 1; i >= 0; --i)
        {
            if(FormatValues.Contains(A_0.GetBounds(), A_0[i].GetBounds()))
            {
                A_0.RemoveAt(i);
            }
        }
    }

	private static void Distribute(Element5 A_0, Element5 A_1, ElementCollection A_2, ElementCollection A_3)
	{
		if(A_1.IsComposite)
		{
			CompositeElement d = (CompositeElement)(object)A_1;
			ElementCollection removed = new ElementCollection();
			ElementCollection added = new ElementCollection();
			// The children are processed first and the composite itself is split afterwards, each
			// level with its own deferred collections.
			for(int i = d.Count - 1; i >= 0; --i)
			{
				Distribute(A_0, d[i], added, removed);
			}
			d.AddRange(added);
			d.RemoveRange(removed);
			Split(A_0, A_1, A_2, A_3);
			return;
		}
		Split(A_0, A_1, A_2, A_3);
	}

    private static void Split(Element5 A_0, Element5 A_1, ElementCollection A_2, ElementCollection A_3)
    {
        ElementCollection pieces = Element5.Split(A_0, A_1);
        // A null result leaves A_1 untouched, while an empty collection removes A_1 with no
        // replacement.
        if (pieces == null)
        {
            return;
        }
        if (pieces.GetCount() == 0)
        {
			A_3.Add(A_1);
			return;
        }
        if (A_1.IsComposite)
        {
            // The old children of a composite are moved into the pieces before the pieces take its
            // place.
            Redistribute(pieces, (CompositeElement)(object)A_1);
        }
        A_2.AddRange(pieces);
        A_3.Add(A_1);
    }

    private static void Redistribute(
        ElementCollection A_0,
        CompositeElement A_1
        )
    {
        for (int j = 0; j < A_1.Count; ++j)
        {
            for (int i = 0; i < A_0.GetCount(); ++i)
            {
                // Each child goes only into the first piece it matches. That piece is replaced by
                // a composite built from it, which then holds the child.
                if (A_1[j].Matches(A_0.GetItem(i)))
                {
                    CompositeElement subList = new CompositeElement(A_0.GetItem(i));
                    A_0.SetItem(i, (Element5)subList);
                    subList.Add(A_1[j]);
                    break;
                }
            }
        }
    }
    
    private static CompositeElement Wrap(Element5 A_0)
    {
        CompositeElement list = new CompositeElement(A_0);
        // The wrapper is appended at the end of the parent's list, not at A_0's old index; when
        // there is no parent, it is returned detached.
        if (Element5.NotEqual((Element5)A_0.GetParent(), (Element5)null))
        {
            A_0.GetParent().Remove(A_0);
            A_0.GetParent().Add((Element5)list);
        }
        return list;
    }

    private void Add(Element5 A_0)
    {
        children.Add((object)A_0);
        A_0.SetParent(this);
    }

    private void AddRange(ElementCollection A_0)
    {
        for (int i = 0; i < A_0.GetCount(); i++)
        {
            this.Add(A_0.GetItem(i));
        }
    }

    private void Remove(Element5 A_0)
    {
        children.Remove((object)A_0);
    }

    private void RemoveAt(int A_0)
    {
        children.RemoveAt(A_0);
    }
    
    private void RemoveRange(ElementCollection A_0)
    {
        for (int i = 0; i < A_0.GetCount(); i++)
        {
            this.Remove(A_0.GetItem(i));
        }
    }

    internal override bool IsComposite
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
