/*
 * Extends List<int> with minimum, maximum, total, inclusive range sums, slices and element-wise
 * comparison. Both range methods accept their indices in either order and swap them, but on an
 * index outside the list SumRange throws IndexOutOfRangeException while Slice returns null.
 */
using System;
using GaldeVik.WebUI;

internal class IntList3 : System.Collections.Generic.List<int> {
    internal IntList3() {
    }

    internal IntList3(int capacity) : base(capacity) {
    }

    /// <summary>
    /// This hides the base indexer rather than overriding it, so it runs only through an IntList3
    /// reference; Convert.ToInt32 leaves an int value unchanged.
    /// </summary>
    internal new int this[int index] {
        get {
            return base[index];
        }
        set {
            base[index] = ToInt((object)value);
        }
    }

    internal int[] ToIntArray() {
        return ToArray();
    }

    private int ToInt(object value) {
        return Convert.ToInt32(value);
    }

    internal int Size {
        get {
            return Count;
        }
    }

    /// <summary>
    /// An empty list throws, since the int.MaxValue seed would otherwise come back as the minimum.
    /// </summary>
    internal int Minimum() {
        if (Count == 0) {
            throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("\u0019\u001d\u001b'-\u001d#9\":=\u001a(&\u0019-'4", 1));
        }
        int result = int.MaxValue;
        foreach (int item in this) {
            if (result > item) {
                result = item;
            }
        }
        return result;
    }

    /// <summary>
    /// An empty list throws, since the int.MinValue seed would otherwise come back as the maximum.
    /// </summary>
    internal int Maximum() {
        if (Count == 0) {
            throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("M?Kq\u001f\\!\u000e\u0017d! \"7'\u000018;:,", 5));
        }
        int result = int.MinValue;
        foreach (int item in this) {
            if (result < item) {
                result = item;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns false for null or a different count, otherwise compares position by position.
    /// </summary>
    internal bool SequenceEquals(IntList3 other) {
        if (other == null) {
            return false;
        }
        if (other.Count != Count) {
            return false;
        }
        for (int i = 0; i < other.Count; i++) {
            if (other[i] != this[i]) {
                return false;
            }
        }
        return true;
    }

    internal int Sum() {
        int sum = 0;
        foreach (int item in this) {
            sum += item;
        }
        return sum;
    }

    /// <summary>
    /// Both indices are inclusive, so SumRange(3, 1) swaps them and adds items 1, 2 and 3.
    /// </summary>
    internal int SumRange(int start, int end) {
        if (start < 0 || end < 0 || start > Count - 1 || end > Count - 1) {
            throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("\u0019\u001d\u001b'-\u001d#9\":=\u001a(&\u0019-'4", 14));
        }
        int from = start;
        int to = end;
        if (to == from) {
            return this[from];
        }
        if (to < from) {
            from = end;
            to = start;
        }
        int sum = 0;
        for (int i = from; i <= to; i++) {
            sum += this[i];
        }
        return sum;
    }

    /// <summary>
    /// Copies items start to end inclusive into a new list, so Slice(4, 2) on [5, 6, 7, 8, 9] gives
    /// [7, 8, 9].
    /// </summary>
    internal IntList3 Slice(int start, int end) {
        if (start < 0) {
            return null;
        }
        if (end < 0) {
            return null;
        }
        if (start > Count - 1) {
            return null;
        }
        if (end > Count - 1) {
            return null;
        }
        if (end < start) {
            int temp = end;
            end = start;
            start = temp;
        }
        IntList3 result = new IntList3();
        for (int i = start; i <= end; i++) {
            result.Add(this[i]);
        }
        return result;
    }
}
