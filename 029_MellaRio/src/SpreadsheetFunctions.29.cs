/*
 * Tracks and replays dependencies between named cells. CollectDependencies records the cell being
 * evaluated (afok) in the list that GetCellNames() keeps for each referenced name, and also in the
 * lists for every key of that name's GetRowNames() table. RecalculateDependents later re-evaluates
 * a name on the engine its prefix selects. It then marks the cells in its list stale, pushes the
 * value to the engine and recurses over its GetRowNames() keys, with afra preventing repeat
 * expansion. Smaller helpers compute a sample variance, strip marker characters, rewrite colons
 * inside delimited text and order strings longest first.
 */
using System;
using System.Collections;
using MellaRio.Calculation;

internal partial class SpreadsheetFunctions : IDisposable
{
    #region Internal methods
    internal void CollectDependencies(string name)
    {
        // Dependencies are recorded only while isDirty is false and IsHidden() returns true;
        // otherwise the call does nothing.
        if (this.isDirty || !this.IsHidden())
        {
            return;
        }
        CalculationContext context = GetCacheForEngine(this.afps);
        string current = this.afok;
        // Both names get the same qualification, so an unqualified and a qualified spelling of one
        // cell do not become separate keys. A name that already contains '!' is left unchanged.
        if (context.sheetCache != null && current.IndexOf('!') == -1)
        {
            current = (context.sheetNames[this.afps] as string) + current;
        }
        if (context.sheetCache != null && name.IndexOf('!') == -1)
        {
            name = (context.sheetNames[this.afps] as string) + name;
        }
        // For an existing entry, current is added once (IndexOf prevents duplicates) and is then
        // propagated to each key of the name's GetRowNames() table.
        if (this.GetCellNames().ContainsKey(name))
        {
            ArrayList dependents = (ArrayList)this.GetCellNames()[name];
            if (dependents.IndexOf(current) == -1)
            {
                dependents.Add(current);
            }
            this.RegisterSheetReference(name);
            if (!this.GetRowNames().ContainsKey(name))
            {
                return;
            }
            Hashtable rows = (Hashtable)this.GetRowNames()[name];
            if (rows == null)
            {
                return;
            }
            // Each row key gets its own list, created on first use, and receives current at most
            // once.
            foreach (object key in rows.Keys)
            {
                string keyName = key as string;
                ArrayList list = (ArrayList)this.GetCellNames()[keyName];
                if (list == null)
                {
                    list = new ArrayList();
                    this.GetCellNames().Add(keyName, list);
                }
                if (list.IndexOf(current) == -1)
                {
                    list.Add(current);
                }
            }
            return;
        }
        // On the first reference to name, its list starts with current.
        ArrayList created = new ArrayList();
        this.GetCellNames().Add(name, created);
        created.Add(current);
        if (this.GetRowNames().ContainsKey(name))
        {
            Hashtable rows = (Hashtable)this.GetRowNames()[name];
            if (rows != null)
            {
                foreach (object key in rows.Keys)
                {
                    string keyName = key as string;
                    ArrayList list = (ArrayList)this.GetCellNames()[keyName];
                    if (list == null)
                    {
                        list = new ArrayList();
                        this.GetCellNames().Add(keyName, list);
                    }
                    if (list.IndexOf(current) == -1)
                    {
                        list.Add(current);
                    }
                }
            }
        }
        this.RegisterSheetReference(name);
        if (!this.GetCellNames().ContainsKey(current))
        {
            return;
        }
        // Cells already listed as depending on current are appended to name's new list, so a
        // change to name also reaches them.
        ArrayList source = (ArrayList)this.GetCellNames()[current];
        // The identity check covers the case where name equals current. Source would then be the
        // list being filled, and adding to it while enumerating it would throw
        // InvalidOperationException.
        if (source == null || source == created)
        {
            return;
        }
        foreach (object item in source)
        {
            created.Add(item as string);
        }
    }
    #endregion

    public void RecalculateDependents(string name)
    {
        // A prefixed name is evaluated on the engine registered for that prefix in enginesByName,
        // and savedEngine puts the original engine back after the value is pushed.
        IFormulaEngine savedEngine = this.afps;
        CalculationContext context = GetCacheForEngine(this.afps);
        string prefix = this.ExtractPrefix(name);
        if (prefix.Length > 0)
        {
            this.afps = context.enginesByName[prefix] as IFormulaEngine;
        }
        if (!this.SymbolTable().ContainsKey(name))
        {
            return;
        }
        TextLabels cell = this.SymbolTable()[name] as TextLabels;
        // A lowestSentinel equal to afog means the cell is already current for this pass. Setting
        // dependents to int.MinValue makes them differ from any afog other than int.MinValue,
        // which forces them to be recomputed.
        if (cell.lowestSentinel != this.afog)
        {
            // afok is switched to name during evaluation, so any CollectDependencies call made
            // meanwhile records this cell as the dependent; the previous value is restored
            // afterwards.
            string previous = this.afok;
            this.afok = name;
            if (this.pendingCount > 0 && this.afos.IndexOf(this.afok) > -1)
            {
                this.RecalculateCell(cell);
            }
            else
            {
                cell.Subtitle = this.ResolveReference(cell.Caption);
            }
            if (this.GetCellNames().ContainsKey(name))
            {
                ArrayList dependents = (ArrayList)this.GetCellNames()[name];
                foreach (string dependent in dependents)
                {
                    TextLabels label = this.SymbolTable()[dependent] as TextLabels;
                    if (label != null)
                    {
                        label.lowestSentinel = int.MinValue;
                    }
                }
            }
            cell.lowestSentinel = this.afog;
            this.afok = previous;
        }
        // HasErrors is forced to true only around SetCaculateValue and then restored. The row and
        // column passed to the engine come from parsing name.
        bool savedFlag = this.HasErrors;
        this.HasErrors = true;
        int row = this.ParseIndexSuffix(name);
        int column = this.ParseColumnIndex(name);
        if (this.IsExported())
        {
            this.afps.SetCaculateValue(cell.Title, row, column);
        }
        this.HasErrors = savedFlag;
        this.afps = savedEngine;
        // afra acts as a visited set: a name is expanded into its GetRowNames() keys only the
        // first time, which ends the recursion even when those keys form a cycle.
        if (this.afra.Contains(name))
        {
            return;
        }
        this.afra.Add(name);
        if (!this.GetRowNames().ContainsKey(name))
        {
            return;
        }
        Hashtable rows = (Hashtable)this.GetRowNames()[name];
        foreach (string key in rows.Keys)
        {
            this.RecalculateDependents(key);
        }
    }

    /// <summary>
    /// Sample variance with an n-1 divisor. For {1, 2, 3} the mean is 2, the squared deviations sum
    /// to 2, and the result is 2 / 2 = 1. A single value gives 0 / 0, which is NaN.
    /// </summary>
    private double ComputeVariance(double[] values)
    {
        double mean = 0;
        int count = values.GetLength(0);
        for (int i = 0; i < count; i++)
        {
            mean += values[i];
        }
        mean /= count;

        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            double diff = values[i] - mean;
            sum += diff * diff;
        }
        return sum / (count - 1);
    }

    private string RemoveMarkers(string text)
    {
        // Strings that contain no marker are returned unchanged.
        if (text.IndexOf('\u0092') <= -1)
        {
            return text;
        }
        int depth = 0;
        // Walking right to left means a removal never shifts characters that are still to be
        // visited. Depth counts CloseBracketReplacement and afrr characters, and a marker is
        // removed only where depth is zero, so markers enclosed between them are kept.
        for (int i = text.Length - 1; i > 0; i--)
        {
            if (text[i] == this.CloseBracketReplacement)
            {
                depth--;
            }
            else if (text[i] == this.afrr)
            {
                depth++;
            }
            else if (text[i] == '\u0092' && depth == 0)
            {
                text = text.Remove(i, 1);
            }
        }
        return text;
    }

    private string NormalizeReference(string text)
    {
        // next and colon are offsets into the text after the delimiter at start, found with
        // IndexOf on that substring. Colons are rewritten only while they come before the next
        // delimiter.
        int start = text.IndexOf(this.afsh);
        int next = 0;
        int colon = 0;
        while (start > -1)
        {
            next = text.Substring(start + 1).IndexOf(this.afsh);
            if (next > -1)
            {
                colon = text.Substring(start + 1).IndexOf(':');
                while (colon > -1 && colon < next)
                {
                    text = text.Substring(colon + start) + ("").PadLeft(3, ' ') + text.Substring(colon + start + 1);
                    colon = text.Substring(start + 1).IndexOf(':');
                }
            }
            start = next;
        }
        return text;
    }

    private sealed class LengthComparer : IComparer
    {
        /// <summary>
        /// Orders longer strings first. Compare("ABC", "A") returns 1 - 3 = -2, so "ABC" sorts
        /// ahead. Equal lengths return 0, and a null argument throws NullReferenceException.
        /// </summary>
        public int Compare(object x, object y)
        {
            return y.ToString().Length - x.ToString().Length;
        }
    }

    public delegate string StringTransform(string value);

    private delegate double DoubleFunction(double value);
}
