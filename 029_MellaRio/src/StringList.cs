/// <summary>
/// Holds strings in an array whose first count slots are in use; InsertGap grows or shrinks that
/// array. Add opens a one-slot gap at the end and fills it. TryBinarySearch is correct only if the
/// strings were added in string.Compare order.
/// </summary>
internal class StringList
{
    private string[] items;
    private int count;

    public StringList()
    {
        this.items = new string[8];
        this.count = 0;
    }

    public void Add(string s)
    {
        InsertGap(this.count, 1);
        this.items[this.count++] = s;
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public int Capacity
    {
        get
        {
            return this.items.Length;
        }
        set
        {
            // A value below Count is ignored, so no stored string is lost, and only the first
            // Count slots are copied.
            if (value >= this.count)
            {
                var newList = new string[value];
                System.Array.Copy(this.items, newList, this.count);
                this.items = newList;
            }
        }
    }
    
    public string this[int index]
    {
        get
        {
            return this.items[index];
        }
    }
    
//     Returns whether there is an equal string
//     Sets the parameter to the subscript, or the position to insert
    public bool TryBinarySearch(string sk, out int index)
    {
        if (this.count != 0)
        {
            var low = 0;
            var high = this.count - 1;
            
            while (low <= high)
            {
                int avgOfAB1 = (low + high) / 2;
                var skAvgOfAB2 = this.items[avgOfAB1];
                var ascii3 = string.Compare(sk, skAvgOfAB2);

                if (ascii3 == 0)
                {
                    index = avgOfAB1;
                    return true;
                }

                if (ascii3 > 0)
                {
                    low = avgOfAB1 + 1;
                }
                else
                {
                    high = avgOfAB1 - 1;
                }
            }
            
            // On a miss, low is the insertion point: searching for "c" in ["b","d"] ends with low
            // = 1.
            index = low;
            return false;
        }

        index = 0;
        return false;
    }

    internal void Clear()
    {
        this.count = 0;
        this.items = new string[8];
    }

    /// <summary>
    /// Frees increment slots at index and shifts the later items right, but leaves count unchanged;
    /// the caller fills the gap and raises count.
    /// </summary>
    internal void InsertGap(int index, int increment)
    {
        var num = this.count + increment;
        string[] newArray;
        
        if (num > this.items.Length)
        {
            // Grows to twice the needed size: a ninth Add on capacity 8 allocates 18 slots.
            newArray = new string[num * 2];
            System.Array.Copy(this.items, 0, newArray, 0, index);
        }
        else if (increment > 0 && num > 8 && this.items.Length / 3 > num)
        {
            // Shrinks when the capacity exceeds three times the need: capacity 60 with 11 needed
            // becomes 30.
            newArray = new string[this.items.Length / 2];
            System.Array.Copy(this.items, 0, newArray, 0, index);
        }
        else
        {
            if (this.count > index)
            {
                System.Array.Copy(this.items, index, this.items, index + increment, this.count - index);
            }

            return;
        }

        if (this.count > index)
        {
            System.Array.Copy(this.items, index, newArray, index + increment, this.count - index);
        }

        this.items = newArray;
    }
}
