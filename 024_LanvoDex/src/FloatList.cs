/*
 * Keeps a growable list of floats in an array whose first size slots hold the elements, in
 * insertion order unless Insert, Sort or Reverse reorder them. Add and Insert grow the array
 * through EnsureCapacity, which picks a doubled length and applies it via the Capacity setter, and
 * that setter copies the live elements across. Removal shifts the tail left and zeros freed slots,
 * so slots at or past size stay 0. Range methods check index and count against size before passing
 * the live span to Array or ArraySearchHelper routines, and exception messages come from
 * PdfNamedAction.DecodeString.
 */
using System;
using System.Reflection;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Names the indexer as the type's default member, the name reflection and late-bound callers use
/// for it.
/// </summary>
[DefaultMember("Item")]
internal class FloatList
{
    /// <summary>
    /// Used by the parameterless constructor, by the Capacity setter for a value of zero that
    /// passes its checks, and as the first growth step from a zero-length array.
    /// </summary>
    private const int DefaultCapacity = 0x10;
    private float[] items;
    /// <summary>
    /// Number of live elements; slots from size to the end of items are unused and kept at 0.
    /// </summary>
    private int size;

    public FloatList()
    {
        this.items = new float[DefaultCapacity];
    }

    /// <summary>
    /// A capacity of 0 gives a zero-length array; the first Add then grows it to DefaultCapacity
    /// through EnsureCapacity.
    /// </summary>
    public FloatList(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"Ͽ϶Ϲͽ̿ͻɽʿʹɾȯʽȩǿǲȳȾưƶƺŸŦõǻĵķíūůũ", 16));
        }
        this.items = new float[capacity];
    }

    public virtual int Capacity
    {
        get
        {
            return this.items.Length;
        }
        set
        {
            // Setting the current length changes nothing, so no copy is made.
            if (value == this.items.Length)
            {
                return;
            }
            // Shrinking below the element count would drop elements, so it throws; on an empty
            // list a negative value also lands here.
            if (value < this.size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"еЖзЕ", 13));
            }
            if (value > 0)
            {
                float[] destinationArray = new float[value];
                if (this.size > 0)
                {
                    Array.Copy(this.items, 0, destinationArray, 0, this.size);
                }
                this.items = destinationArray;
            }
            else
            {
                // Only reached with value 0 on an empty list, so TrimToSize on an empty list
                // leaves 16 slots rather than none.
                this.items = new float[DefaultCapacity];
            }
        }
    }

    public virtual int Count
    {
        get
        {
            return this.size;
        }
    }

    public virtual bool IsFixedSize
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsSynchronized
    {
        get
        {
            return false;
        }
    }

    public virtual object SyncRoot
    {
        get
        {
            return this;
        }
    }

    /// <summary>
    /// Both accessors accept only 0 to size-1, so slots past size can't be read or written even
    /// when the array has room.
    /// </summary>
    public virtual float this[int index]
    {
        get
        {
            if (index < 0 || index >= this.size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"вЯдЮЪжШТПА", 16));
            }
            return this.items[index];
        }
        set
        {
            if (index < 0 || index >= this.size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"трЪдШўдРЬ", 0));
            }
            this.items[index] = value;
        }
    }

    /// <summary>
    /// Returns the index the value was stored at, which is the old Count; on a list of 3 it stores
    /// at 3 and returns 3.
    /// </summary>
    public virtual int Add(float value)
    {
        if (this.size == this.items.Length)
        {
            this.EnsureCapacity(this.size + 1);
        }
        this.items[this.size] = value;
        int index = this.size;
        this.size = index + 1;
        return index;
    }

    public virtual float Search(int index, int count, float value)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"ѿѳѵБѸџӿщԿ϶ʹ۹˽܉Ѩ", 4));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"ҿЕГҹкЁЦѩТӻ", 4));
        }
        // Rejects ranges running past the live elements: with size 5, index 3 and count 3 fail
        // because only 2 elements remain.
        if ((this.size - index) < count)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString(@"ѷзѨЫѫХжӱŧƮǨшжۯɳǹǓФзюȏǺƨĺڒīħ", 4));
        }
        return ArraySearchHelper.BinarySearchFloat(this.items, index, count, value);
    }

    public virtual float Search(float value)
    {
        // Covers the whole live span.
        return this.Search(0, this.Count, value);
    }

    public virtual void Clear()
    {
        Array.Clear(this.items, 0, this.size);
        this.size = 0;
    }

    /// <summary>
    /// The copy's array is sized exactly to size, so it has no spare room and its next Add grows
    /// it.
    /// </summary>
    public virtual FloatList Clone()
    {
        FloatList list = new FloatList(this.size);
        list.size = this.size;
        Array.Copy(this.items, 0, list.items, 0, this.size);
        return list;
    }

    public virtual bool Contains(int item)
    {
        // Linear scan over live elements only, returning on the first match.
        for (int num = 0; num < this.size; num++)
        {
            if (item == this.items[num])
            {
                return true;
            }
        }
        return false;
    }

    private void EnsureCapacity(int min)
    {
        if (this.items.Length >= min)
        {
            return;
        }
        // Doubles the current length, or starts at DefaultCapacity from a zero-length array, and
        // uses min if that falls short; a full array of 16 becomes 32.
        int num = (this.items.Length == 0) ? DefaultCapacity : (this.items.Length * 2);
        if (num < min)
        {
            num = min;
        }
        // Going through the Capacity setter reuses its copy of the live elements.
        this.Capacity = num;
    }

    public virtual int IndexOf(float item)
    {
        return Array.IndexOf<float>(this.items, item, 0, this.size);
    }

    public virtual int IndexOf(float item, int index)
    {
        // An index equal to size is allowed and searches an empty range, which yields -1.
        if (index > this.size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"дЗжЭЬзЇФиӬ", 2));
        }
        return Array.IndexOf<float>(this.items, item, index, this.size - index);
    }

    public virtual int IndexOf(float item, int index, int count)
    {
        if ((index + count) > this.size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"гҲҪҢҴңҼҪӸӫөԭԷԻӹԩиєзјМѮЭѰ", 15));
        }
        return Array.IndexOf<float>(this.items, item, index, count);
    }

    public virtual void Insert(int index, float value)
    {
        if (index < 0 || index > this.size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"ѳ԰賬ҩѦвѸЭ۫ɬѺѻ", 15));
        }
        if (this.size == this.items.Length)
        {
            this.EnsureCapacity(this.size + 1);
        }
        if (index < this.size)
        {
            // Shifts the tail right by one to open a slot at index; inserting at size skips the
            // shift and appends.
            Array.Copy(this.items, index, this.items, index + 1, this.size - index);
        }
        this.items[index] = value;
        this.size++;
    }

    public virtual int LastIndexOf(float item)
    {
        // On an empty list this passes index -1 and count 0, which the size check in the
        // three-argument overload turns into -1 before any range check.
        return this.LastIndexOf(item, this.size - 1, this.size);
    }

    public virtual int LastIndexOf(float item, int index)
    {
        if (index >= this.size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"", 12));
        }
        // Searches backwards from index to the start, so count is index + 1.
        return this.LastIndexOf(item, index, index + 1);
    }

    public virtual int LastIndexOf(float item, int index, int count)
    {
        if (this.size == 0)
        {
            return -1;
        }
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"Ϳͼφκͼͷ̹ɹյͫ˫˷͹˧ӼΫ", 2));
        }
        // The span may not reach before element 0: with index 2 at most 3 elements are searched.
        if (index >= this.size || count > (index + 1))
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"Ωҽҟͽӿٵӹ", 2));
        }
        return Array.LastIndexOf<float>(this.items, item, index, count);
    }

    public virtual void Remove(float item)
    {
        int index = this.IndexOf(item);
        if (index >= 0)
        {
            this.RemoveAt(index);
        }
    }

    public virtual void RemoveAt(int index)
    {
        if (index < 0 || index >= this.size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"ІѿҭѿөҿϯϿܳʺ˻͚", 19));
        }
        // Decrementing first makes size the index of the last occupied slot, which is zeroed after
        // the tail shifts left over the removed element.
        this.size--;
        if (index < this.size)
        {
            Array.Copy(this.items, index + 1, this.items, index, this.size - index);
        }
        this.items[this.size] = 0F;
    }

    public virtual void RemoveRange(int index, int count)
    {
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"", 8));
        }
        if ((this.size - index) < count)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString(@"", 8));
        }
        // A count of 0 changes nothing.
        if (count > 0)
        {
            int oldSize = this.size;
            this.size -= count;
            if (index < this.size)
            {
                Array.Copy(this.items, index + count, this.items, index, this.size - index);
            }
            // Zeros each slot vacated at the end; removing 2 of 5 elements clears slots 4 and 3.
            while (oldSize > this.size)
            {
                this.items[--oldSize] = 0F;
            }
        }
    }

    public virtual void Reverse()
    {
        this.Reverse(0, this.Count);
    }

    public virtual void Reverse(int index, int count)
    {
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"ЬжБӭѴивӳБҸѥĴނǩČ", 8));
        }
        // With index past size the left side is negative, so even a count of 0 throws.
        if ((this.size - index) < count)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString(@"", 8));
        }
        Array.Reverse(this.items, index, count);
    }

    public virtual void Sort()
    {
        this.Sort(0, this.Count);
    }

    public virtual void Sort(int index, int count)
    {
        if (index < 0 || count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString(@"ϼΨϾҺЯЩӽӺӴӯϿӂүӶӻӿӮ", 0));
        }
        if ((this.size - index) < count)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString(@"эХбŮǯɰͯѿӿӁѯӻϹ", 0));
        }
        // Only the checked span is sorted; elements outside it stay in place.
        Array.Sort<float>(this.items, index, count);
    }

    /// <summary>
    /// The result holds exactly Count elements, without the spare capacity.
    /// </summary>
    public virtual float[] ToArray()
    {
        float[] destinationArray = new float[this.size];
        Array.Copy(this.items, 0, destinationArray, 0, this.size);
        return destinationArray;
    }

    public virtual void TrimToSize()
    {
        this.Capacity = this.size;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // Appends each element with the decoded separator between elements and none after the
        // last; an empty list gives an empty string.
        for (int num = 0; num < this.Count; num++)
        {
            builder.Append(this[num]);
            if (num < (this.Count - 1))
            {
                builder.Append(PdfNamedAction.DecodeString(@"", 6));
            }
        }
        return builder.ToString();
    }
}
