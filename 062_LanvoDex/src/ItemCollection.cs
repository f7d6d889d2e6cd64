/*
 * Keeps a set of Extent values merged as they are added. AddItem finds every stored extent that
 * intersects the new one, folds them into one union, appends that union and removes the absorbed
 * entries. FindIntersecting is the linear scan behind both adding and the two lookups.
 * ComputeOffset and ComputeExtent probe a single position and answer from the one stored extent
 * that meets it. They throw when several extents meet the probe.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class ItemCollection
{
    public ItemCollection()
    {
        this.items = new ArrayList();
    }

    public void AddItem(Extent A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        // The scan runs before the union is added, so the merged result is never matched against
        // itself or removed afterwards.
        Extent[] intersecting = this.FindIntersecting(A_0);
        Extent merged = this.Merge(intersecting, A_0);
        // The union is added first and the absorbed entries are removed after; ArrayList.Remove
        // drops the first equal entry, and the new one sits last.
        this.items.Add(merged);
        this.RemoveItems(intersecting);
    }

    public float ComputeOffset(float A_0)
    {
        float result = A_0;
        Extent probe = new Extent(A_0, 1f);
        // With exactly one hit, the result is that extent's Start minus 1; with no hits, the input
        // comes back unchanged.
        Extent[] found = this.FindIntersecting(probe);
        if (found != null && found.Length == 1)
        {
            result = found[0].Start - 1f;
        }
        else if (found != null && found.Length > 1)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 1));
        }
        return result;
    }

    internal float ComputeExtent(float A_0)
    {
        float result = A_0;
        Extent probe = new Extent(A_0, 1f);
        // This uses the same probe as ComputeOffset but yields Start itself rather than Start
        // minus 1; with no hits, it returns the input.
        Extent[] found = this.FindIntersecting(probe);
        if (found != null && found.Length == 1)
        {
            result = found[0].Start;
        }
        else if (found != null && found.Length > 1)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0));
        }
        else if (found == null)
        {
            result = 0f;
        }
        return result;
    }

    public void Clear()
    {
        this.items.Clear();
    }

    private Extent[] FindIntersecting(Extent A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        }
        ArrayList arrayList = new ArrayList();
        int count = this.items.Count;
        for (int i = 0; i < count; i++)
        {
            Extent item = (Extent)this.items[i];
            if (A_0.IntersectsWith(item))
            {
                arrayList.Add(item);
            }
        }
        // An empty array, not null, comes back when nothing matches, so callers see Length 0.
        return (Extent[])arrayList.ToArray(typeof(Extent));
    }

    private void RemoveItems(Extent[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            this.items.Remove(A_0[i]);
        }
    }

    private Extent Merge(Extent[] A_0, Extent A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            Extent item = A_0[i];
            // Each intersecting item is folded into the running union A_1, so later tests compare
            // against the grown extent.
            if (A_1.IntersectsWith(item))
            {
                A_1 = Extent.Union(A_1, item);
            }
        }
        return A_1;
    }

    /// <summary>
    /// This holds Extent objects only; the cast in FindIntersecting fails on anything else.
    /// </summary>
    private ArrayList items;
}
