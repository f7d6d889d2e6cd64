/*
 * Runs two routines on formula state. The first re-evaluates a labelled value over and over,
 * writing each result into the function cache under CurrentKey. It stops after IterationCount
 * passes, or earlier once two successive numeric results fall within tolerance, and keeps
 * SkipRecalc set while it runs. The second rewrites a formula string, turning each first:last!cell
 * sheet-span reference into one reference per known sheet whose stored index lies between the two
 * ends.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable
{
    private void ApplyCellStyle(LabelSet labels)
    {
        int value = 5;
        double previous, current;
        int iteration;
        bool first;

        SkipRecalc = true;
        previous = 0d;
        current = 0d;
        // Starting at 1 with a strict less-than test gives at most IterationCount - 1 passes, so a
        // count of 3 gives two.
        iteration = 1;
        first = true;
        while (iteration < IterationCount)
        {
            // The first pass skips the tolerance test because previous and current both start at
            // zero.
            if (!first && IsWithinTolerance(current, previous))
            {
                break;
            }
            first = false;
            if (!EnsureFunctionCache().ContainsKey(CurrentKey))
            {
                EnsureFunctionCache().Add(CurrentKey, CellsColor.b("", value));
            }
            // An empty Secondary value is replaced by the fallback string from CellsColor.b before
            // it is cached.
            EnsureFunctionCache()[CurrentKey] = (labels.Secondary().Length == 0 ? CellsColor.b("", value) : labels.Secondary());
            labels.Secondary(LookupCachedValue(labels.Tertiary()));
            previous = current;
            // Text that does not parse leaves current at 0.
            double.TryParse(labels.Secondary(), System.Globalization.NumberStyles.Any, null, out current);
            iteration++;
        }
        // Stores the last evaluated value, because the loop can exit right after Secondary was
        // updated.
        EnsureFunctionCache()[CurrentKey] = (labels.Secondary().Length == 0 ? CellsColor.b("", value) : labels.Secondary());
        SkipRecalc = false;
    }

    private void ExpandRange(ref string pref, FormulaCache cache)
    {
        int value = 19;

        string sheetV2, sheetV1, endStr, minSheet, maxSheet, swap, expanded, sheetName, sheetIndex;
        int v1, v2, pos1, pos2, pos3, minv, maxv, midv;
        System.Collections.IEnumerator myEnumerator;
        //1. find the part for process
        pos3 = pref.IndexOf('!');
        pos2 = 0;
        while (pos3 > 0)
        {
            // Searching only up to the '!' finds the nearest colon before it, and the text between
            // them names the span's last sheet.
            pos1 = pref.Substring(pos2, pos3).LastIndexOf(':');
            if (pos1 <= -1)
            {
                pos2 = pos3 + pos2;
            }
            else
            {
                sheetV2 = pref.Substring(pos2 + pos1 + 1, pos3 - pos1 - 1).ToUpper().Replace(CellsColor.b("", value), "");
                if (!cache.pdata.ContainsKey(sheetV2.Trim()))
                {
                    pos2 = pos3 + pos2;
                }
                else
                {
                    v1 = pos2 + pos1 - 1;
                    // Walks back until it reaches a character in allowedChars, which marks the
                    // start of the first sheet name.
                    while (v1 > 0 && allowedChars.IndexOf(pref[v1]) == -1)
                    {
                        v1--;
                    }
                    sheetV1 = pref.Substring(v1 + 1, pos1 - v1 + pos2 - 1).ToUpper().Replace(CellsColor.b("", value), "");
                    if (!cache.pdata.ContainsKey(sheetV1.Trim()))
                    {
                        pos2 = pos3 + pos2;
                    }
                    else
                    {
                        v2 = pos3 + pos2 + 1;
                        // The same scan, run forward from the '!', bounds the cell part that is
                        // kept as endStr.
                        while (v2 < pref.Length && allowedChars.IndexOf(pref[v2]) == -1)
                        {
                            v2++;
                        }
                        endStr = pref.Substring(pos2 + pos3 + 1, v2 - pos2 - pos3 - 1);
                        minSheet = cache.pdata[sheetV1.Trim()].ToString();
                        maxSheet = cache.pdata[sheetV2.Trim()].ToString();
                        // Ordering the ends lets a reversed span cover the same sheets as the
                        // forward one.
                        if (maxSheet.CompareTo(minSheet) == -1)
                        {
                            swap = minSheet;
                            minSheet = maxSheet;
                            maxSheet = swap;
                        }

                        expanded = "";
                        myEnumerator = GetSortedKeys().GetEnumerator();
                        try
                        {
                            while (myEnumerator.MoveNext())
                            {
                                sheetName = (string)myEnumerator.Current;
                                sheetIndex = cache.pdata[sheetName].ToString();
                                midv = int.Parse(sheetIndex.Replace(CellsColor.b("", value), string.Empty));
                                minv = int.Parse(minSheet.Replace(CellsColor.b("", value), string.Empty));
                                maxv = int.Parse(maxSheet.Replace(CellsColor.b("", value), string.Empty));
                                // For example, ends with indexes 1 and 3 take in sheets indexed 1,
                                // 2 and 3 and leave out one indexed 4. Each included sheet is
                                // written as name, marker and endStr, joined by the list
                                // separator.
                                if (midv >= minv && midv <= maxv)
                                {
                                    if (expanded.Length > 0)
                                    {
                                        expanded = expanded + GetListSeparator();
                                    }
                                    expanded = expanded + sheetName + '\u0083' + endStr;
                                }
                            }
                        }
                        finally
                        {
                            IDisposable disposable = myEnumerator as IDisposable;
                            if (disposable != null) disposable.Dispose();
                        }
                        pref = pref.Substring(0, v1 + 1) + expanded + pref.Substring(v2);
                        pos2 = pref.Length - v2;
                    }
                }
            }
            // Adding 1 turns an offset measured from pos2 + 1 back into one from pos2, and a miss
            // gives 0.
            pos3 = pref.Substring(pos2 + 1).IndexOf('!') + 1;
        }
        pref = pref.Replace('\u0083', '!');
    }
}
