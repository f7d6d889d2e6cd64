/*
 * Keeps TabState entries in an ArrayList sorted ascending by Version, and offers lookup,
 * get-or-create, insertion and removal by that key. Lookups first try the entry at index key,
 * which hits when versions match positions, and otherwise binary search the sorted list, inserting
 * a new TabState at the position that keeps the order. TotalCount derives an expected entry count
 * from the owner's formula values, and Truncate trims trailing entries down to that count.
 */
using System;
using System.Collections;

internal class ItemList4
{
    /// <summary>
    /// The lookup methods rely on this list staying sorted ascending by Version with one entry per
    /// version, so code that edits it directly must keep that order.
    /// </summary>
    internal ArrayList Items;
    private CellEntry owner;
    internal ItemList4(CellEntry owner)
    {
        this.owner = owner;
        this.Items = new ArrayList();
    }

    /// <summary>
    /// Enumerates the live ArrayList, so adding or removing entries inside a foreach makes the
    /// enumerator throw.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.Items.GetEnumerator();
    }

    public void Clear()
    {
      this.Items.Clear();
    }

    /// <summary>
    /// Linear scan that removes only the first entry whose Version equals key; an absent key leaves
    /// the list unchanged.
    /// </summary>
    public void RemoveByKey(int key)
    {
        for (int index = 0; index < this.Items.Count; ++index)
        {
            TabState state = (TabState)this.Items[index];
            if (state.Version == key)
            {
                this.Items.RemoveAt(index);
                return;
            }
        }
    }

    /// <summary>
    /// Starts from the number of formula values, subtracts each invisible one when only visible
    /// values are plotted, and adds one for a total or subtotal. For example, 5 values with 2
    /// hidden, visible-only on and a subtotal give 5 - 2 + 1 = 4. With no formula the result is 0.
    /// </summary>
    public int TotalCount
      {
        get
      {
        int total = 0;
        if (this.owner.Formula() == null)
            return total;
        bool found = false;
        ArrayList values = this.owner.Formula().ReadValues(true, this.owner.SheetRows().Host.HasReferenceText, ref found);
        total += values.Count;
        if (this.owner.SheetRows().Host.PlotVisibleOnly())
        {
            for (int index = 0; index < values.Count; ++index)
            {
                CellValue2 value = (CellValue2)values[index];
                if (!value.IsVisible)
                    --total;
            }
        }
        if (this.owner.ValueKind() == FunctionId.Total || this.owner.ValueKind() == FunctionId.Subtotal)
            ++total;
        return total;
      }
    }

    /// <summary>
    /// Only a newly created entry gets its observers copied from the owner's dependency handler,
    /// and only when one exists; LookupEntry creates entries without this copy.
    /// </summary>
    public TabState this[int key]
    {
        get
      {
        bool created = false;
        TabState state = this.GetOrCreate(key, out created);
        if (created && this.owner.PeekDependencyHandler() != null)
          state.Observers().CopyFrom(this.owner.DependencyHandler);
        return state;
      }
    }

    /// <summary>
    /// Inserts before the first higher version, replaces an equal version in place, or appends when
    /// every version is lower, which keeps both order and uniqueness.
    /// </summary>
    internal void InsertSorted(TabState state)
    {
      for (int index = 0; index < this.Items.Count; ++index)
      {
            TabState current = (TabState)this.Items[index];
            if (current.Version > state.Version)
            {
                this.Items.Insert(index, state);
                return;
            }

            if (current.Version == state.Version)
            {
                this.Items[index] = state;
                return;
            }
      }

      this.Items.Add(state);
    }

    internal TabState LookupEntry(int key)
    {
      bool created;
      return this.GetOrCreate(key, out created);
    }

    private TabState GetOrCreate(int key, out bool created)
    {
      created = true;
      if (this.Items.Count == 0)
      {
            TabState state = new TabState(this.owner, key);
            this.Items.Add(state);
            return state;
      }

      // Fast path for dense lists where each version equals its index; a mismatch falls back to a
      // binary search over the whole list.
      if (this.Items.Count > key)
      {
        TabState existing = (TabState)this.Items[key];
        if (key == existing.Version)
        {
          created = false;
          return existing;
        }
      }

      return this.GetOrCreateInRange(key, 0, this.Items.Count - 1, out created);
    }

    /// <summary>
    /// Binary search over Items[low..high] that inserts a new TabState where key belongs when
    /// nothing matches. Recursive calls drop the endpoints already compared, so neighbours just
    /// outside the range bound key and the insertion index is right. Example: versions [2,5,9] and
    /// key 7 give middle 1 and pivot 5. Key is above the pivot and high - middle is 1, so the entry
    /// goes to index 2, giving [2,5,7,9].
    /// </summary>
    private TabState GetOrCreateInRange(int key, int low, int high, out bool created)
    {
      created = true;
        TabState state;
        switch (high - low)
        {
            case 0:
                TabState only = (TabState)this.Items[low];
                if (key > only.Version)
                {
                    state = new TabState(this.owner, key);
                    if (high == this.Items.Count - 1)
                        this.Items.Add(state);
                    else
                        this.Items.Insert(high + 1, state);
                    return state;
                }

                if (key == only.Version)
                {
                    created = false;
                    return only;
                }
                state = new TabState(this.owner, key);
                this.Items.Insert(low, state);
                return state;
            case 1:
                TabState first = (TabState)this.Items[low];
                TabState last = (TabState)this.Items[high];
                if (key > last.Version)
                {
                    state = new TabState(this.owner, key);
                    if (high == this.Items.Count - 1)
                        this.Items.Add(state);
                    else
                        this.Items.Insert(high + 1, state);
                    return state;
                }

                if (key == last.Version)
                {
                    created = false;
                    return last;
                }

                if (key > first.Version)
                {
                    state = new TabState(this.owner, key);
                    // Key lies strictly between first and last, so it takes last's index and
                    // pushes last up one.
                    this.Items.Insert(high, state);
                    return state;
                }

                if (key == first.Version)
                {
                    created = false;
                    return first;
                }
                state = new TabState(this.owner, key);
                this.Items.Insert(low, state);
                return state;
            default:
                TabState lowest = (TabState)this.Items[low];
                TabState highest = (TabState)this.Items[high];
                if (key > highest.Version)
                {
                    state = new TabState(this.owner, key);
                    if (high == this.Items.Count - 1)
                        this.Items.Add(state);
                    else
                        this.Items.Insert(high + 1, state);
                    return state;
                }

                if (key == highest.Version)
                {
                    created = false;
                    return highest;
                }

                if (key <= lowest.Version)
                {
                    if (key == lowest.Version)
                    {
                        created = false;
                        return lowest;
                    }
                    state = new TabState(this.owner, key);
                    this.Items.Insert(low, state);
                    return state;
                }

                // The checks above guarantee lowest < key < highest, so only the interior is
                // searched.
                int middle = (high + low) / 2;
                TabState pivot = (TabState)this.Items[middle];
                if (key == pivot.Version)
                {
                    created = false;
                    return pivot;
                }

                if (key < pivot.Version)
                {
                    // No entries lie between lowest and pivot, so key belongs at middle.
                    if (middle - low == 1)
                    {
                        state = new TabState(this.owner, key);
                        this.Items.Insert(middle, state);
                        return state;
                    }
                    return this.GetOrCreateInRange(key, low + 1, middle - 1, out created);
                }

                // No entries lie between pivot and highest, so inserting at high places key just
                // before highest.
                if (high - middle == 1)
                {
                    state = new TabState(this.owner, key);
                    this.Items.Insert(high, state);
                    return state;
                }
                return this.GetOrCreateInRange(key, middle + 1, high - 1, out created);
        }
    }

    internal int Count
      {
        get
      {
        return this.Items.Count;
      }
    }

    /// <summary>
    /// Returns null when no entry has this version; unlike the indexer and LookupEntry, it never
    /// adds one.
    /// </summary>
    internal TabState Find(int key)
    {
        TabState state;
        if (this.Items.Count == 0)
        {
            return null;
        }

        // Uses the same index fast path as GetOrCreate; the assignment in the condition runs only
        // when key is below Count.
        if (this.Items.Count <= key || (state = (TabState)this.Items[key]).Version != key)
            return this.FindInRange(key, 0, this.Items.Count - 1);
        return state;
    }

    /// <summary>
    /// Read-only counterpart of GetOrCreateInRange, with the same endpoint checks and narrowing,
    /// returning null wherever that method would insert.
    /// </summary>
    private TabState FindInRange(int key, int low, int high)
    {
      switch (high - low)
      {
          case 0:
              TabState only = (TabState)this.Items[low];
              if (key != only.Version)
                  return null;
              return only;
          case 1:
              TabState first = (TabState)this.Items[low];
              TabState last = (TabState)this.Items[high];
              if (key == first.Version)
                  return first;
              if (key == last.Version)
                  return last;
              return null;
          default:
              TabState lowest = (TabState)this.Items[low];
              TabState highest = (TabState)this.Items[high];
              if (key > highest.Version)
                  return null;
              if (key == highest.Version)
                  return highest;
              if (key <= lowest.Version)
              {
                  if (key == lowest.Version)
                      return lowest;
                  return null;
              }

              int middle = (high + low) / 2;
              TabState pivot = (TabState)this.Items[middle];
              if (key == pivot.Version)
                  return pivot;
              if (key < pivot.Version)
              {
                  if (middle - low == 1)
                      return null;
                  return this.FindInRange(key, low + 1, middle - 1);
              }

              if (high - middle == 1)
                  return null;
              return this.FindInRange(key, middle + 1, high - 1);
      }
    }

    /// <summary>
    /// Positional access, not by version.
    /// </summary>
    internal TabState GetAt(int index)
    {
      return (TabState) this.Items[index];
    }

    /// <summary>
    /// Trims by position, not by version: a TotalCount of 4 with 6 entries drops indices 4 and 5. A
    /// list already within the count is left as it is.
    /// </summary>
    internal void Truncate()
    {
      int total = this.TotalCount;
      if (total < this.Items.Count)
            this.Items.RemoveRange(total, this.Items.Count - total);
    }

    /// <summary>
    /// Appends a copy of each source entry without clearing first, binding each copy to this list's
    /// owner before filling it through CopyFrom. Sorted order holds when this list starts empty.
    /// </summary>
    internal void CopyItemsFrom(ItemList4 source)
    {
      for (int index = 0; index < source.Count; ++index)
      {
            TabState original = (TabState)source.Items[index];
            TabState copy = new TabState(this.owner, original.Version);
            this.Items.Add(copy);
            copy.CopyFrom(original);
      }
    }
}
