/*
 * Keeps the CellRecord2 nodes of one Cell2 in an ArrayList ordered by ascending iia key, and every
 * lookup depends on that order. Obtain and the indexer return the node for a key and insert a new
 * one at its sorted place when it is missing. Search finds a node without inserting and returns
 * null on a miss. Store adds or replaces a given node, RemoveAt drops one by key, and
 * TruncateToTotal cuts the list to the length that TotalCount derives from the owner's content.
 */
using System.Collections;

internal class NodeList
{

    #region Fields

    /// <summary>
    /// Ordered by iia ascending; the range searches below assume that order and give wrong answers
    /// if it is broken.
    /// </summary>
    internal ArrayList nodes;
    /// <summary>
    /// Passed to every CellRecord2 this list creates, and queried by TotalCount and the indexer.
    /// </summary>
    private Cell2 owner;

    #endregion

    #region Constructors

    internal NodeList(Cell2 owner)
    {
        this.owner = owner;
        nodes = new ArrayList();
    }

    #endregion

    /// <summary>
    /// Lets callers use foreach, which visits the nodes in key order.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return nodes.GetEnumerator();
    }

    /// <summary>
    /// Clears the list of nodes.
    /// </summary>
    public void Clear()
    {
        nodes.Clear();
    }

    /// <summary>
    /// Removes the node with the given index from the collection.
    /// </summary>
    /// <param name="index"></param>
    public void RemoveAt(int index)
    {
        // Matches by key, not by position: with keys [0,4,7], RemoveAt(4) removes the second
        // entry. Only the first match is removed, and an absent key leaves the list unchanged.
        for (int i = 0; i < nodes.Count; i++)
        {
            if (((CellRecord2)nodes[i]).iia == index)
            {
                nodes.RemoveAt(i);
                return;
            }
        }
    }

    #region Properties

    /// <summary>
    /// Gets the number of nodes the owner's content calls for.
    /// </summary>
    public int TotalCount
    {
        get
        {
            int total = 0;
            // Without xck content the total stays 0.
            if (owner.xck() != null)
            {
                bool converted = false;
                // The fragment count is the starting total.
                ArrayList fragments = owner.xck().__n5feceb66ffc86f38d952786c(true, owner.xbz().ieh().apjc(), ref converted);
                total += fragments.Count;
                // When apjj is set, fragments whose aamm is false are not counted.
                if (owner.xbz().ieh().apjj())
                {
                    for (int i = 0; i < fragments.Count; i++)
                    {
                        Fragment fragment = (Fragment)fragments[i];
                        if (!fragment.aamm)
                        {
                            total--;
                        }
                    }
                }
                // Either of these two CellChar values adds one node. Example: 5 fragments, 2 with
                // aamm false, apjj set and xdb apcx gives 5 - 2 + 1 = 4.
                if (owner.xdb() == CellChar.apcx || owner.xdb() == CellChar.apdb)
                {
                    total++;
                }
            }
            return total;
        }
    }

    /// <summary>
    /// Gets a node by index from the collection, creating it when missing.
    /// </summary>
    /// <value></value>
    public CellRecord2 this[int index]
    {
        get
        {
            bool created = false;
            CellRecord2 node = ObtainCore(index, out created);
            // Only a node that was just inserted gets the zhc call, so nodes that already existed
            // are not touched again.
            if (created && owner.xew() != null)
            {
                node.iji().zhc(owner.xev());
            }
            return node;
        }
    }

    internal int Count
    {
        get
        {
            // The number of nodes actually stored, which can differ from TotalCount.
            return nodes.Count;
        }
    }

    #endregion

    #region INTERNAL METHODS

    internal void Store(CellRecord2 node)
    {
        // Linear scan for the first larger key. Example: keys [1,5], storing key 3 inserts at
        // position 1, and storing key 5 replaces the existing entry.
        for (int i = 0; i < nodes.Count; i++)
        {
            CellRecord2 current = (CellRecord2)nodes[i];
            if (current.iia > node.iia)
            {
                nodes.Insert(i, node);
                return;
            }
            if (current.iia == node.iia)
            {
                nodes[i] = node;
                return;
            }
        }
        // Reached on an empty list or when the key exceeds every stored key.
        nodes.Add(node);
    }

    /// <summary>
    /// Same lookup as the indexer but without the zhc step on creation.
    /// </summary>
    internal CellRecord2 Obtain(int index)
    {
        bool created = false;
        return ObtainCore(index, out created);
    }

    private CellRecord2 ObtainCore(int index, out bool created)
    {
        // Defaults to true, and only the paths that find an existing node clear it.
        created = true;
        if (nodes.Count == 0)
        {
            CellRecord2 node = new CellRecord2(owner, index);
            nodes.Add(node);
            return node;
        }
        // Fast path for keys that run densely from zero: with keys [0,1,2,3], key 2 sits at
        // position 2. The key is used directly as a position, so it must not be negative.
        if (nodes.Count > index)
        {
            CellRecord2 candidate = (CellRecord2)nodes[index];
            if (index == candidate.iia)
            {
                created = false;
                return candidate;
            }
        }
        // Keys with gaps fall through to the range search over the whole list.
        return ObtainInRange(index, 0, nodes.Count - 1, out created);
    }

    private CellRecord2 ObtainInRange(int index, int low, int high, out bool created)
    {
        created = true;
        CellRecord2 node;
        // Ranges of one or two entries are settled directly, and wider ranges are halved.
        switch (high - low)
        {
            case 0:
                CellRecord2 only = (CellRecord2)nodes[low];
                if (index > only.iia)
                {
                    node = new CellRecord2(owner, index);
                    // Appends when high is the last position, otherwise inserts right after high.
                    if (high == nodes.Count - 1)
                    {
                        nodes.Add(node);
                    }
                    else
                    {
                        nodes.Insert(high + 1, node);
                    }
                    return node;
                }
                if (index == only.iia)
                {
                    created = false;
                    return only;
                }
                node = new CellRecord2(owner, index);
                nodes.Insert(low, node);
                return node;
            case 1:
                CellRecord2 first = (CellRecord2)nodes[low];
                CellRecord2 last = (CellRecord2)nodes[high];
                if (index > last.iia)
                {
                    node = new CellRecord2(owner, index);
                    if (high == nodes.Count - 1)
                    {
                        nodes.Add(node);
                    }
                    else
                    {
                        nodes.Insert(high + 1, node);
                    }
                    return node;
                }
                if (index == last.iia)
                {
                    created = false;
                    return last;
                }
                // A key strictly between the two entries goes between them, at high.
                if (index > first.iia)
                {
                    node = new CellRecord2(owner, index);
                    nodes.Insert(high, node);
                    return node;
                }
                if (index == first.iia)
                {
                    created = false;
                    return first;
                }
                node = new CellRecord2(owner, index);
                nodes.Insert(low, node);
                return node;
            // Both ends are compared first, so a key outside the range is placed without
            // bisecting.
            default:
                CellRecord2 lowest = (CellRecord2)nodes[low];
                CellRecord2 highest = (CellRecord2)nodes[high];
                if (index > highest.iia)
                {
                    node = new CellRecord2(owner, index);
                    if (high == nodes.Count - 1)
                    {
                        nodes.Add(node);
                    }
                    else
                    {
                        nodes.Insert(high + 1, node);
                    }
                    return node;
                }
                if (index == highest.iia)
                {
                    created = false;
                    return highest;
                }
                if (index <= lowest.iia)
                {
                    if (index == lowest.iia)
                    {
                        created = false;
                        return lowest;
                    }
                    node = new CellRecord2(owner, index);
                    nodes.Insert(low, node);
                    return node;
                }
                // Example: keys [0,2,5,9] and key 4 give middle 1 (key 2); 4 > 2, so the search
                // continues on range 2..2, where 4 < 5 and the new node is inserted at position 2.
                int middle = (high + low) / 2;
                CellRecord2 center = (CellRecord2)nodes[middle];
                if (index == center.iia)
                {
                    created = false;
                    return center;
                }
                if (index < center.iia)
                {
                    // No entry lies between low and middle, so the new key belongs at middle.
                    if (middle - low == 1)
                    {
                        node = new CellRecord2(owner, index);
                        nodes.Insert(middle, node);
                        return node;
                    }
                    // Low and middle are already compared, so both are excluded from the next
                    // range.
                    return ObtainInRange(index, low + 1, middle - 1, out created);
                }
                // No entry lies between middle and high, so the new key belongs at high.
                if (high - middle == 1)
                {
                    node = new CellRecord2(owner, index);
                    nodes.Insert(high, node);
                    return node;
                }
                return ObtainInRange(index, middle + 1, high - 1, out created);
        }
    }

    /// <summary>
    /// Same lookup as Obtain but read-only: a missing key returns null and the list is not changed.
    /// </summary>
    internal CellRecord2 Search(int index)
    {
        if (nodes.Count == 0)
            return null;
        // Same dense-key fast path as ObtainCore.
        if (nodes.Count > index)
        {
            CellRecord2 candidate = (CellRecord2)nodes[index];
            if (candidate.iia == index)
                return candidate;
        }

        return SearchInRange(index, 0, nodes.Count - 1);
    }

    private CellRecord2 SearchInRange(int index, int low, int high)
    {
        if (high - low == 0)
        {
            CellRecord2 only = (CellRecord2)nodes[low];
            if (index == only.iia)
                return only;
            return null;
        }
        if (high - low == 1)
        {
            CellRecord2 f = (CellRecord2)nodes[low];
            CellRecord2 g = (CellRecord2)nodes[high];
            if (index == f.iia)
                return f;
            if (index == g.iia)
                return g;
            return null;
        }

        CellRecord2 first = (CellRecord2)nodes[low];
        CellRecord2 last = (CellRecord2)nodes[high];
        // A key above the last or below the first entry cannot be in the range.
        if (index > last.iia)
            return null;
        if (index == last.iia)
            return last;
        if (index <= first.iia)
        {
            if (index == first.iia)
                return first;
            return null;
        }

        // Example: keys [1,3,7] and key 3 give middle 1, whose key matches.
        int middle = (high + low) / 2;
        CellRecord2 temp = (CellRecord2)nodes[middle];
        if (index == temp.iia)
            return temp;
        if (index < temp.iia)
        {
            // Low and middle are adjacent, so no entry lies between them and the key is absent.
            if (middle - low == 1)
                return null;
            return SearchInRange(index, low + 1, middle - 1);
        }

        if (high - middle == 1)
            return null;
        return SearchInRange(index, middle + 1, high - 1);
    }

    /// <summary>
    /// Takes a list position, not a key.
    /// </summary>
    internal CellRecord2 GetAt(int position)
    {
        return (CellRecord2)nodes[position];
    }

    internal void TruncateToTotal()
    {
        int total = TotalCount;
        if (total < nodes.Count)
        {
            // Drops entries by position after the first total, whatever their keys; a TotalCount
            // of 0 empties the list.
            nodes.RemoveRange(total, nodes.Count - total);
        }
    }

    internal void CopyFrom(NodeList source)
    {
        // Appends to the existing entries without clearing them first.
        for (int i = 0; i < source.Count; i++)
        {
            CellRecord2 original = (CellRecord2)source.nodes[i];
            // Each copy gets this list's owner, not the source's owner.
            CellRecord2 copy = new CellRecord2(owner, original.iia);
            nodes.Add(copy);
            // Called after the copy is added, so the copy is already in this list when iim runs.
            copy.iim(original);
        }
    }

    #endregion

}
