/*
 * PartCollection of ImageRecord items searched by the unsigned value apa() returns. Appending or
 * inserting clears the sorted flag, and BinarySearch re-sorts with SortKeyComparer before
 * searching.
 */
using System.Collections;

internal class SortedItemList : PartCollection {
    private bool sorted;
    public SortedItemList(SheetStream stream)
        : base(stream) {
    }
    /// <summary>
    /// Appends through AddPart and returns its result; the list is marked unsorted for the next
    /// search.
    /// </summary>
    public int IndexOfItem(ImageRecord record) {
        sorted = false;
        return AddPart(record);
    }
    public void SetItemAt(int index, ImageRecord record) {
        sorted = false;
        InsertPart(index, record);
    }
    /// <summary>
    /// Lower-bound search: index receives the first position whose key is not below key, whether or
    /// not it is found. With keys 2, 5, 5, 9, key 5 gives index 1 and true, while key 6 gives index
    /// 3 and false.
    /// </summary>
    public bool BinarySearch(uint key, ref int index) {
        if (!sorted) {
            SortItems();
        }
        bool result = false;
        int low = 0;
        int high = Count - 1;
        while (low <= high) {
            int mid = low + high >> 1;
            int cmp;
            if (this[mid].apa() < key) {
                cmp = -1;
            } else if (this[mid].apa() > key) {
                cmp = 1;
            } else {
                cmp = 0;
            }
            if (cmp >= 0) {
                high = mid - 1;
                if (cmp == 0) {
                    result = true;
                    low = mid;
                }
                continue;
            }
            low = mid + 1;
        }
        index = low;
        return result;
    }
    public void SortItems() {
        Sort(new SortKeyComparer());
        sorted = true;
    }
    public ImageRecord this[int index] {
        get => nr(index) as ImageRecord;
        set {
            nr(index, value);
        }
    }
    private class SortKeyComparer : IComparer {
        int IComparer.Compare(object x, object y) {
            if ((x as ImageRecord).apa() < (y as ImageRecord).apa()) {
                return -1;
            }
            if ((x as ImageRecord).apa() > (y as ImageRecord).apa()) {
                return 1;
            }
            return 0;
        }
    }
}
