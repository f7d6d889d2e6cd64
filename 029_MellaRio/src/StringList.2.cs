/// <summary>
/// Keeps strings in a growable array of which only the first size entries are in use. BinarySearch
/// reports either a match or the insertion point for a missing value, so a caller can keep the list
/// sorted by opening a gap with InsertSpace and writing into it. Add only appends at the end.
/// InsertSpace moves entries without changing size, so the caller must fill the gap and count it.
/// </summary>
internal class StringList
{
    private string[] items;
    private int size;

    public StringList()
    {
        items = new string[8];
        size = 0;
    }

    public void Add(string value)
    {
        InsertSpace(size, 1);
        items[size++] = value;
    }

    public int Count
    {
        get
        {
            return size;
        }
    }

    public int Capacity
    {
        get
        {
            return items.Length;
        }
        set
        {
            // Requests smaller than the current count are ignored, so no stored entry is dropped.
            if (value < size)
            {
                return;
            }
            string[] resized = new string[value];
            System.Array.Copy(items, resized, size);
            items = resized;
        }
    }

    public string this[int index]
    {
        get
        {
            return items[index];
        }
    }

    public bool BinarySearch(string value, out int index)
    {
        if (size == 0)
        {
            index = 0;
            return false;
        }
        int low = 0;
        int high = size - 1;
        int middle = 0;
        int comparison = 0;
        while (low <= high)
        {
            middle = (low + high) / 2;
            string current = items[middle];
            comparison = string.Compare(value, current);
            if (comparison == 0)
            {
                index = middle;
                return true;
            }
            if (comparison <= 0)
            {
                high = middle - 1;
            }
            else
            {
                low = middle + 1;
            }
        }
        // On a miss, the last probe decides the insertion point: a value that sorts before
        // items[middle] goes at middle, and a value that sorts after it goes at middle+1.
        if (comparison <= 0)
        {
            index = middle;
        }
        else
        {
            index = middle + 1;
        }
        return false;
    }

    internal void Clear()
    {
        size = 0;
        items = new string[8];
    }

    internal void InsertSpace(int index, int count)
    {
        int required = size + count;
        if (required > items.Length)
        {
            // Growth doubles the needed size and copies around the gap in one pass: adding to
            // eight full slots gives 18.
            string[] grown = new string[required * 2];
            System.Array.Copy(items, 0, grown, 0, index);
            if (size > index)
            {
                System.Array.Copy(items, index, grown, index + count, size - index);
            }
            items = grown;
            return;
        }
        // Halves a storage array that is more than three times the needed size, for example 60
        // slots with 11 needed shrink to 30.
        if (count > 0 && required > 8 && required < items.Length / 3)
        {
            string[] shrunk = new string[items.Length / 2];
            System.Array.Copy(items, 0, shrunk, 0, index);
            if (size > index)
            {
                System.Array.Copy(items, index, shrunk, index + count, size - index);
            }
            items = shrunk;
            return;
        }
        if (size > index)
        {
            System.Array.Copy(items, index, items, index + count, size - index);
        }
    }
}
