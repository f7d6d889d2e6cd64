/*
 * Implements a growable list of object references that keeps its elements in the array items, with
 * size counting the used slots and version incremented by the mutating methods shown here. Add,
 * Insert and InsertRange grow the array through EnsureCapacity before writing, then shift the tail
 * where needed. The search methods hand the used range to Array.IndexOf, Array.LastIndexOf or
 * Array.BinarySearch. The static ReadOnly, Synchronized and FixedSize factories and GetRange,
 * GetEnumerator and GetEnumerator2 construct nested types around a list. Remove combines IndexOf
 * with RemoveAt.
 */
using System;
using System.Collections;

internal partial class ObjectList : IList
{
    public ObjectList()
    {
        // Starts with the emptyArray field as the backing store, so the first write goes through
        // EnsureCapacity.
        this.items = this.emptyArray;
    }

    /// <summary>
    /// Assigns no fields.
    /// </summary>
    internal ObjectList(bool trusted)
    {
    }

    public ObjectList(ICollection collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13));
        }
        // Allocating exactly Count slots means the AddRange call below, which inserts at index 0,
        // finds enough capacity and does not grow the array.
        this.items = new object[collection.Count];
        this.AddRange(collection);
    }

    public ObjectList(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 17), WelriTec.Collections.ColumnCollection.b("", 17));
        }
        // A capacity of 0 is accepted; EnsureCapacity later grows a zero-length array straight to
        // 4 slots.
        this.items = new object[capacity];
    }

    public static ObjectList ReadOnly(IList list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 11));
        }
        // Constructs the nested ReadOnlyList from list.
        return new ObjectList.ReadOnlyList(list);
    }

    public virtual int Add(object value)
    {
        if (this.size == this.items.Length)
        {
            this.EnsureCapacity(this.size + 1);
        }
        this.items[this.size] = value;
        this.version++;
        // Returns the index the value was stored at, then increments size; with size 3 the value
        // lands in slot 3, 3 is returned and size becomes 4.
        return this.size++;
    }

    public virtual void AddRange(System.Collections.ICollection collection)
    {
        // Appending is inserting at the current end, so all range checks and growth happen in
        // InsertRange.
        this.InsertRange(this.size, collection);
    }

    public virtual int BinarySearch(object value)
    {
        return BinarySearch(0, Count, value, null);
    }

    public virtual int BinarySearch(object value, System.Collections.IComparer comparer)
    {
        return BinarySearch(0, Count, value, comparer);
    }

    public virtual int BinarySearch(int index, int count, object value, System.Collections.IComparer comparer)
    {
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 3), WelriTec.Collections.ColumnCollection.b("", 3));
        }
        if ((this.size - index) < count)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 3));
        }
        // The range must already be sorted in the comparer's order; a null comparer makes
        // Array.BinarySearch use each element's IComparable, and a miss returns the bitwise
        // complement of the insertion point.
        return Array.BinarySearch(this.items, index, count, value, comparer);
    }

    public virtual void Clear()
    {
        if (this.size > 0)
        {
            // Nulls the used slots so the list drops its references; capacity is kept.
            System.Array.Clear(this.items, 0, this.size);
            this.size = 0;
        }
        // Bumped even when the list was already empty.
        this.version++;
    }

    public virtual object Clone()
    {
        // The clone's capacity equals this list's size.
        ObjectList list = new ObjectList(this.size);
        list.size = this.size;
        list.version = this.version;
        // Copies references only, so both lists share the same element objects.
        System.Array.Copy(this.items, 0, list.items, 0, this.size);
        return list;
    }

    public virtual bool Contains(object value)
    {
        int index;
        // Nulls are matched with ==, since calling Equals on a null slot is not possible.
        if (value == null)
        {
            for (index = 0; index < this.size; index++)
            {
                if (this.items[index] == null)
                {
                    return true;
                }
            }
            return false;
        }
        index = 0;
        while (index < this.size)
        {
            // The stored element's Equals decides the match, not the argument's.
            if (this.items[index] != null && this.items[index].Equals(value))
            {
                return true;
            }
            index++;
        }
        return false;
    }

    public virtual void CopyTo4(System.Array array)
    {
        this.CopyTo(array, 0);
    }

    public virtual void CopyTo(System.Array array, int arrayIndex)
    {
        // The rank check runs only for a non-null array; exactly size elements are copied starting
        // at arrayIndex.
        if ((array != null) && (array.Rank != 1))
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 12));
        }
        System.Array.Copy(this.items, 0, array, arrayIndex, this.size);
    }

    public virtual void CopyTo3(int index, System.Array array, int arrayIndex, int count)
    {
        // Rejects a range that would run past the used slots; with size 5, index 3 and count 3, 5
        // - 3 = 2 < 3 throws.
        if ((this.size - index) < count)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 6));
        }
        if ((array != null) && (array.Rank != 1))
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 6));
        }
        System.Array.Copy(this.items, index, array, arrayIndex, count);
    }

    private void EnsureCapacity(int min)
    {
        if (this.items.Length >= min)
        {
            return;
        }
        // Grows by doubling, with 4 as the first size: length 0 and min 1 gives 4, length 4 and
        // min 5 gives 8, and length 4 and min 20 gives 20 because doubling is too small.
        int num = 4;
        if (this.items.Length != 0)
        {
            num = this.items.Length * 2;
        }
        if (num < min)
        {
            num = min;
        }
        this.SetCapacity(num);
    }

    public static ObjectList Synchronized(ObjectList list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 18));
        }
        return new ObjectList.SynchronizedObjectList(list);
    }

    public static IList Synchronized(IList list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 2));
        }
        return new ObjectList.SynchronizedList(list);
    }

    public virtual IEnumerator GetEnumerator()
    {
        return new ObjectList.Enumerator(this);
    }

    public virtual IEnumerator GetEnumerator2(int index, int count)
    {
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        }
        if ((this.size - index) < count)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 0));
        }
        // Rejects ranges that extend past size before constructing the RangeEnumerator.
        return new ObjectList.RangeEnumerator(this, index, count);
    }

    public virtual ObjectList GetRange(int index, int count)
    {
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 5), WelriTec.Collections.ColumnCollection.b("", 5));
        }
        if ((this.size - index) < count)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 5));
        }
        // Constructs a nested Range over this list with the checked index and count.
        return new ObjectList.Range(this, index, count);
    }

    // Returns the index of the first occurrence of a value.
    public virtual int IndexOf(object value)
    {
        // Searches only the first size slots, so unused capacity is never matched; returns -1 when
        // absent.
        return System.Array.IndexOf<object>(this.items, value, 0, this.size);
    }

    public virtual int IndexOf3(object value, int startIndex)
    {
        if (startIndex > this.size)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 13), WelriTec.Collections.ColumnCollection.b("", 13));
        }
        // startIndex equal to size is allowed and searches zero elements, giving -1.
        return System.Array.IndexOf<object>(this.items, value, startIndex, this.size - startIndex);
    }

    public virtual int IndexOf2(object value, int startIndex, int count)
    {
        if (startIndex > this.size)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 11), WelriTec.Collections.ColumnCollection.b("", 11));
        }
        // Requires startIndex + count to stay within size; startIndex > size - count is used
        // instead of that sum.
        if ((count < 0) || (startIndex > (this.size - count)))
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 11), WelriTec.Collections.ColumnCollection.b("", 11));
        }
        return System.Array.IndexOf<object>(this.items, value, startIndex, count);
    }

    public virtual void Insert(int index, object value)
    {
        if ((index < 0) || (index > this.size))
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
        }
        if (this.size == this.items.Length)
        {
            this.EnsureCapacity(this.size + 1);
        }
        if (index < this.size)
        {
            // Shifts the tail right by one to open the slot; with size 3 and index 1, slots 1 and
            // 2 move to 2 and 3.
            System.Array.Copy(this.items, index, this.items, index + 1, this.size - index);
        }
        this.items[index] = value;
        this.size++;
        this.version++;
    }

    public virtual void InsertRange(int index, System.Collections.ICollection collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 5), WelriTec.Collections.ColumnCollection.b("", 5));
        }
        if ((index < 0) || (index > this.size))
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 5), WelriTec.Collections.ColumnCollection.b("", 5));
        }
        int num = collection.Count;
        // An empty collection returns early and leaves version unchanged.
        if (num <= 0)
        {
            return;
        }
        this.EnsureCapacity(this.size + num);
        if (index < this.size)
        {
            // Moves the tail right by num; with size 5, index 2 and num 3, slots 2 to 4 move to 5
            // to 7.
            System.Array.Copy(this.items, index, this.items, index + num, this.size - index);
        }
        // The collection is first copied into a new array of exactly num slots, and that array is
        // then copied into items at index.
        object[] destinationArray = new object[num];
        collection.CopyTo(destinationArray, 0);
        destinationArray.CopyTo(this.items, index);
        this.size += num;
        this.version++;
    }

    // Summary:
    //     Returns the index of the last occurrence of a value.
    public virtual int LastIndexOf(object value)
    {
        // Searches backward from the last element across all of them; an empty list passes
        // startIndex -1 and count 0, which the three-argument overload turns into -1.
        return this.LastIndexOf(value, this.size - 1, this.size);
    }

    public virtual int LastIndexOf(object value, int startIndex)
    {
        if (startIndex >= this.size)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 16), WelriTec.Collections.ColumnCollection.b("", 16));
        }
        // count is startIndex + 1 so the backward search covers every slot from startIndex down to
        // 0.
        return this.LastIndexOf(value, startIndex, startIndex + 1);
    }

    public virtual int LastIndexOf(object value, int startIndex, int count)
    {
        // Negative arguments are rejected only when the list is non-empty, so the empty case can
        // reach the -1 return below.
        if ((Count != 0) && ((startIndex < 0) || (count < 0)))
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 1), WelriTec.Collections.ColumnCollection.b("", 1));
        }
        if (this.size == 0)
        {
            return -1;
        }
        // count greater than startIndex + 1 would reach below index 0 during the backward search.
        if ((startIndex >= this.size) || (count > (startIndex + 1)))
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 1), WelriTec.Collections.ColumnCollection.b("", 1));
        }
        return System.Array.LastIndexOf<object>(this.items, value, startIndex, count);
    }

    public static ObjectList FixedSize(ObjectList list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 1));
        }
        return new ObjectList.FixedSizeObjectList(list);
    }

    public static IList FixedSize(IList list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 1));
        }
        return new ObjectList.FixedSizeList(list);
    }

    // Removes the first occurrence of a specific object from the System.Collections.IList.
    public virtual void Remove(object value)
    {
        // Only the first match is removed, and a value that is absent leaves the list unchanged.
        int num = this.IndexOf(value);
        if (num >= 0)
        {
            this.RemoveAt(num);
        }
    }
}
