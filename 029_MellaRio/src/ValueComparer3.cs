/// <summary>
/// Orders mixed cell values for sorting. In ascending mode numbers sort before strings, strings
/// before DateTime values, and null after all of these. Values of the same kind use their own
/// CompareTo. Descending mode swaps the operands instead of negating a result, so it returns the
/// reverse sign for every pair, and two equal values still give 0. An int compared with a double is
/// turned into an invariant string and parsed back as a double first. For example, ascending
/// Compare(3, 2.5) turns 3 into "3" and then 3.0, and 3.0.CompareTo(2.5) gives 1. An x of any other
/// type is placed after y, and so is a y of any other type against a known x. Between two nulls the
/// result is 0.
/// </summary>
internal class ValueComparer3 : System.Collections.IComparer {
    private bool ascending;
    internal ValueComparer3(bool ascending) {
        this.ascending = ascending;
    }
    public int Compare(object x, object y) {
        if (x is string) {
            if (y is string) {
                return ascending ? ((string)x).CompareTo((string)y) : ((string)y).CompareTo((string)x);
            }
            if (y is double || y is int) {
                return ascending ? 1 : -1;
            }
            if (y is System.DateTime) {
                return ascending ? -1 : 1;
            }
            if (y == null) {
                return ascending ? -1 : 1;
            }
            return ascending ? 1 : -1;
        }
        if (x is double) {
            if (y is string) {
                return ascending ? -1 : 1;
            }
            if (y is double) {
                return ascending ? ((double)x).CompareTo((double)y) : ((double)y).CompareTo((double)x);
            }
            if (y is int) {
                double other = CellTokenMapper.ParseDouble(CellTokenMapper.ToInvariantString((int)y));
                return ascending ? ((double)x).CompareTo(other) : other.CompareTo((double)x);
            }
            if (y is System.DateTime) {
                return ascending ? -1 : 1;
            }
            if (y == null) {
                return ascending ? -1 : 1;
            }
            return ascending ? 1 : -1;
        }
        if (x is int) {
            if (y is string) {
                return ascending ? -1 : 1;
            }
            if (y is double) {
                double value = CellTokenMapper.ParseDouble(CellTokenMapper.ToInvariantString((int)x));
                return ascending ? value.CompareTo((double)y) : ((double)y).CompareTo(value);
            }
            if (y is int) {
                return ascending ? ((int)x).CompareTo((int)y) : ((int)y).CompareTo((int)x);
            }
            if (y is System.DateTime) {
                return ascending ? -1 : 1;
            }
            if (y == null) {
                return ascending ? -1 : 1;
            }
            return ascending ? 1 : -1;
        }
        if (x is System.DateTime) {
            if (y is string || y is double || y is int) {
                return ascending ? 1 : -1;
            }
            if (y is System.DateTime) {
                return ascending ? ((System.DateTime)x).CompareTo((System.DateTime)y) : ((System.DateTime)y).CompareTo((System.DateTime)x);
            }
            if (y == null) {
                return ascending ? -1 : 1;
            }
            return ascending ? 1 : -1;
        }
        // Two nulls are equal; otherwise a null or unrecognised x sorts after any y.
        if (x == null && y == null) {
            return 0;
        }
        return ascending ? 1 : -1;
    }
}
