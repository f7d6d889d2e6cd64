/*
 * Finds the position of a value among the first elements of an array of arrays and returns that
 * zero-based index as a double, or ErrorValue2.NA when nothing fits. The object entry point turns
 * null into 0 and passes errors through. It converts dates to serial numbers and turns other
 * non-string, non-double values into strings. It then picks a search: with isVertical set, a
 * binary search returns the last key equal to the value or else the last key below it; otherwise a
 * linear scan returns the first exact match. Cell3 keys are resolved through the evaluator on
 * first touch and written back into the caller's array.
 */
using System;

internal class LookupFunctions
{
    /// <summary>
    /// A null value is searched as 0. Decimal shares the default branch, so it is matched by its
    /// string form, like every type other than double, DateTime and string.
    /// </summary>
    private static object Lookup(FormulaEvaluator3 chain, object val, object[][] arrayValues, bool isVertical)
    {
        object result = null;
        TypeCode codeOfVal = TypeCode.DBNull;

        if (val == null)
        {
            val = 0d;
        }

        // Error values are handed back unchanged rather than searched for.
        if (val is ErrorValue2)
        {
            return val;
        }

        codeOfVal = Type.GetTypeCode(val.GetType());
        switch (codeOfVal)
        {
            case TypeCode.Double:
                result = Lookup(chain, (double)val, arrayValues, isVertical);
                break;

            case TypeCode.DateTime:
                // Dates are compared as numbers through the workbook's date settings, so a date
                // matches only numeric keys holding the same serial number.
                result = Lookup(chain, DateConverter.DateToSerialNumber((DateTime)val, chain.Context2.GetWorkbook().GetDateTimeSettings()), arrayValues, isVertical);
                break;

            case TypeCode.String:
                if (isVertical)
                {
                    result = Lookup(chain, (string)val, 0, arrayValues.Length - 1, arrayValues);
                }
                else
                {
                    result = Lookup(chain, (string)val, arrayValues);
                }

                break;

            case TypeCode.Decimal:
            default:
                if (isVertical)
                {
                    result = Lookup(chain, val.ToString(), 0, arrayValues.Length - 1, arrayValues);
                }
                else
                {
                    result = Lookup(chain, val.ToString(), arrayValues);
                }

                break;
        }

        return result;
    }

    /// <summary>
    /// Linear scan for the first key whose string form equals val, ignoring case. Null inner arrays
    /// and null keys are skipped. For example, "b" against the keys "A", "B", "b" returns 1.
    /// </summary>
    private static object Lookup(
        FormulaEvaluator3 chain,
        string val,
        object[][] arrayValues)
    {
        object valueRangeStart = null;
        Cell3 cell = null;
        string strVal = val;
        int index = 0;

        while (index < arrayValues.Length)
        {
            if (arrayValues[index] != null)
            {
                valueRangeStart = arrayValues[index][0];
                if (valueRangeStart is Cell3)
                {
                    cell = (Cell3)valueRangeStart;
                    // The resolved value replaces the Cell3 in the array, so later reads of this
                    // entry, including those from other lookups over the same array, skip the
                    // resolution.
                    valueRangeStart = chain.ResolveCell(cell);
                    arrayValues[index][0] = valueRangeStart;
                }

                if (valueRangeStart != null && string.Compare(strVal, valueRangeStart.ToString(), true) == 0)
                {
                    return (double)index;
                }
            }

            index++;
        }

        return ErrorValue2.NA;
    }

    /// <summary>
    /// Binary search of the inclusive range index1..index2, which is expected to be sorted
    /// ascending, comparing upper-cased text. It returns the last index of a run equal to val, or
    /// else the last index whose key sorts below val, or NA when every probed key sorts above it.
    /// Example: keys "APPLE", "BANANA", "CHERRY" and val "blueberry". Mid 1 sorts below, so
    /// position becomes 1 and index1 becomes 2. Mid 2 sorts above, so index2 becomes 1, and 1 is
    /// returned.
    /// </summary>
    private static object Lookup(FormulaEvaluator3 chain, string val, int index1, int index2, object[][] arrayValues)
    {
        object searchTarget = null;
        object result = null;
        Cell3 cell = null;
        string searchVal = val.ToUpper();
        int position = -1;
        int index = -1;
        int compared = 0;

        while (index1 <= index2)
        {
            index = (index1 + index2) / 2;
            searchTarget = null;

            if (arrayValues[index] != null && arrayValues[index][0] != null)
            {
                searchTarget = arrayValues[index][0];
                if (searchTarget is Cell3)
                {
                    cell = (Cell3)searchTarget;
                    searchTarget = chain.ResolveCell(cell);
                    arrayValues[index][0] = searchTarget;
                }
            }

            // An empty key gives no direction. The part above it is searched first, and the part
            // below only when that search yields an error.
            if (searchTarget == null)
            {
                result = Lookup(chain, val, index + 1, index2, arrayValues);
                if (result is ErrorValue2)
                {
                    return Lookup(chain, val, index1, index - 1, arrayValues);
                }

                return result;
            }

            compared = 0;
            // Numbers are treated as sorting below every string, so the search moves right past
            // them and may record one as the approximate position.
            if (searchTarget is double)
            {
                compared = 1;
            }
            else
            {
                string tempStr = searchTarget.ToString().ToUpper();
                // The ordering comes from the current culture's comparison of the upper-cased
                // strings.
                compared = searchVal.CompareTo(tempStr);
            }

            if (compared == 0)
            {
                // On a match the scan continues forward over equal keys, skipping empty ones, so
                // the last duplicate in the run is returned.
                position = index;
                index++;

                while (index <= index2)
                {
                    searchTarget = null;
                    if (arrayValues[index] != null && arrayValues[index][0] != null)
                    {
                        searchTarget = arrayValues[index][0];
                        if (searchTarget is Cell3)
                        {
                            cell = (Cell3)searchTarget;
                            searchTarget = chain.ResolveCell(cell);
                            arrayValues[index][0] = searchTarget;
                        }
                    }

                    if (searchTarget != null)
                    {
                        if (searchTarget.ToString().ToUpper() != searchVal)
                        {
                            return (double)position;
                        }

                        position = index;
                    }

                    index++;
                }

                return (double)position;
            }

            // val sorts after this key, so the key becomes the best candidate so far and the
            // search continues to the right.
            if (compared > 0)
            {
                position = index;
                index1 = index + 1;
            }
            else
            {
                index2 = index - 1;
            }
        }

        if (position == -1)
        {
            return ErrorValue2.NA;
        }

        return (double)position;
    }

    /// <summary>
    /// Same search over numbers: it returns the last index of a run equal to val, else the last
    /// numeric key below val, else NA. Any key that is not a double after resolution, including
    /// empty and text keys, is searched around instead of compared.
    /// </summary>
    private static object Lookup(
        FormulaEvaluator3 chain,
        double val,
        int index1,
        int index2,
        object[][] arrayValues)
    {
        object searchTarget = null;
        object result = null;
        Cell3 cell = null;
        int position = -1;
        int bound = -1;
        int index = -1;
        double dVal = 0;

        while (index1 <= index2)
        {
            index = (index1 + index2) / 2;
            searchTarget = null;

            if (arrayValues[index] != null && arrayValues[index][0] != null)
            {
                searchTarget = arrayValues[index][0];
                if (searchTarget is Cell3)
                {
                    cell = (Cell3)searchTarget;
                    searchTarget = chain.ResolveCell(cell);
                    arrayValues[index][0] = searchTarget;
                }
            }

            if (!(searchTarget is double))
            {
                // The part above is tried first, with its top trimmed by FindLastFilledRow. An
                // error from it falls through to the part below, and the position found so far is
                // used only when both fail.
                bound = FindLastFilledRow(arrayValues, index + 1, index2);
                if (bound != -1)
                {
                    result = Lookup(chain, val, index + 1, bound, arrayValues);
                    if (!(result is ErrorValue2))
                    {
                        return result;
                    }
                }

                bound = FindLastFilledRow(arrayValues, index1, index - 1);
                if (bound != -1)
                {
                    result = Lookup(chain, val, index1, bound, arrayValues);
                    if (!(result is ErrorValue2))
                    {
                        return result;
                    }
                }

                if (position == -1)
                {
                    return ErrorValue2.NA;
                }

                return (double)position;
            }

            dVal = (double)searchTarget;
            // Because double.Epsilon is the smallest positive double, only a zero difference
            // passes, so this is an exact equality test.
            if (Math.Abs(val - dVal) < double.Epsilon)
            {
                position = index;
                index++;

                while (index <= index2)
                {
                    searchTarget = null;
                    if (arrayValues[index] != null && arrayValues[index][0] != null)
                    {
                        searchTarget = arrayValues[index][0];
                        if (searchTarget is Cell3)
                        {
                            cell = (Cell3)searchTarget;
                            searchTarget = chain.ResolveCell(cell);
                            arrayValues[index][0] = searchTarget;
                        }
                    }

                    // Non-numeric keys inside a run of equal values are skipped rather than ending
                    // it.
                    if (searchTarget is double)
                    {
                        dVal = (double)searchTarget;
                        if (!(Math.Abs(val - dVal) < double.Epsilon))
                        {
                            return (double)position;
                        }

                        position = index;
                    }

                    index++;
                }

                return (double)position;
            }

            if (val > dVal)
            {
                position = index;
                index1 = index + 1;
            }
            else
            {
                index2 = index - 1;
            }
        }

        if (position == -1)
        {
            return ErrorValue2.NA;
        }

        return (double)position;
    }

    /// <summary>
    /// With isVertical set, the whole array goes to the binary search. Otherwise the first key
    /// exactly equal to val is returned, and non-numeric keys never match.
    /// </summary>
    private static object Lookup(FormulaEvaluator3 chain, double val, object[][] arrayValues, bool isVertical)
    {
        object searchTarget = null;
        int index = 0;

        if (isVertical)
        {
            return Lookup(chain, val, 0, arrayValues.Length - 1, arrayValues);
        }

        while (index < arrayValues.Length)
        {
            if (arrayValues[index] != null)
            {
                searchTarget = arrayValues[index][0];
                if (searchTarget is Cell3)
                {
                    searchTarget = chain.ResolveCell((Cell3)searchTarget);
                    arrayValues[index][0] = searchTarget;
                }

                if (searchTarget is double && Math.Abs(val - (double)searchTarget) < double.Epsilon)
                {
                    return (double)index;
                }
            }

            index++;
        }

        return ErrorValue2.NA;
    }

    /// <summary>
    /// Returns -1 when no entry in index1..index2 has a non-null first element. Otherwise it
    /// returns an upper bound that is at least the last filled index, found by halving index2 while
    /// the range midpoint stays above that index. Example: range 0..9 with the last filled key at
    /// 3. Middle 4 is above 3, so index2 becomes 3; middle 1 is not, so 3 is returned. With the
    /// last key at 8, middle 4 is already below it, so 9 is returned.
    /// </summary>
    internal static int FindLastFilledRow(object[][] arrayValues, int index1, int index2)
    {
        int result = -1;
        int index = index2;
        int middle = 0;

        while (index >= index1)
        {
            if (arrayValues[index] != null && arrayValues[index][0] != null)
            {
                // index2 never drops below index here, so this loop always returns.
                while (index1 <= index2)
                {
                    middle = (index1 + index2) / 2;
                    if (middle <= index)
                    {
                        return index2;
                    }

                    index2 = middle - 1;
                }
            }

            index--;
        }

        return result;
    }

    /// <summary>
    /// Linear scan from index1 for the first entry whose inner array and first element are both
    /// non-null, or -1 if the range has none.
    /// </summary>
    internal static int FindFirstFilledRow(object[][] arrayValues, int index1, int index2)
    {
        int result = -1;
        int index = index1;

        while (index <= index2)
        {
            if (arrayValues[index] != null && arrayValues[index][0] != null)
            {
                result = index;
                break;
            }

            index++;
        }

        return result;
    }
}
