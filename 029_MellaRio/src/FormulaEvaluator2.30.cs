/*
 * Tracks which cells depend on which references and recalculates cells through a swappable formula
 * engine. RegisterReference records the current cell, CurrentCellKey, in the dependent list that
 * afrf holds for a reference, and also in the lists of keys linked to that reference in afqz.
 * Recalculate evaluates a cached cell only when its afiz stamp differs from afls, and marks the
 * cell's dependents stale. It then writes the value to the engine and recurses into the keys
 * linked in afqz. The remaining helpers compute a sample variance and strip markers that sit
 * outside brackets.
 */
using System;
using System.Collections;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
    public delegate string FormulaFunction( string s );

    private delegate double UnaryFunction( double value );

    /// <summary>
    /// This comparer sorts the strings the longest firstly
    /// </summary>
    private class KeyComparer : IComparer
    {
        /// <summary>
        /// Returns a positive value when y is longer, so for "A1" and "Sheet1" the result is 4 and
        /// "Sheet1" sorts first; strings of equal length compare as 0.
        /// </summary>
        public int Compare( object x, object y )
        {
            return y.ToString().Length - x.ToString().Length;
        }
    }

    /// <summary>
    /// Records that the current cell depends on the given reference.
    /// </summary>
    internal void RegisterReference( string reference )
    {
        // Dependencies are recorded only while resolving and outside chain processing; in any
        // other state the call does nothing.
        if ( IsProcessingChain || !GetIsResolving() )
            return;

        CalculationContext context = GetContext( formulaEngine );
        string cellKey = CurrentCellKey;

        // When sheets exist, any key without '!' gets the current engine's formulaTexts entry as a
        // prefix, so both sides of the link use the same qualified form.
        if ( context.sheets != null )
        {
            if ( cellKey.IndexOf( '!' ) == -1 )
            {
                string prefix = context.formulaTexts[formulaEngine] as string;
                cellKey = prefix + cellKey;
            }
            if ( reference.IndexOf( '!' ) == -1 )
            {
                string prefix = context.formulaTexts[formulaEngine] as string;
                reference = prefix + reference;
            }
        }

        // For a reference that is already known, the current cell is added once to its dependent
        // list and to the list of each key linked to it in afqz, creating any missing lists.
        if ( afrf().ContainsKey( reference ) )
        {
            ArrayList dependents = (ArrayList)afrf()[reference];
            if ( dependents.IndexOf( cellKey ) == -1 )
                dependents.Add( cellKey );

            RegisterScopedName( reference );
            if ( !afqz().ContainsKey( reference ) )
                return;

            Hashtable linked = (Hashtable)afqz()[reference];
            if ( linked == null )
                return;

            foreach ( object item in linked.Keys )
            {
                string key = item as string;
                ArrayList keyDependents = (ArrayList)afrf()[key];
                if ( keyDependents == null )
                {
                    keyDependents = new ArrayList();
                    afrf().Add( key, keyDependents );
                }
                if ( keyDependents.IndexOf( cellKey ) == -1 )
                    keyDependents.Add( cellKey );
            }
            return;
        }

        // On the first sighting of the reference, a new list starts with the current cell.
        ArrayList newDependents = new ArrayList();
        afrf().Add( reference, newDependents );
        newDependents.Add( cellKey );

        if ( afqz().ContainsKey( reference ) )
        {
            Hashtable linked = (Hashtable)afqz()[reference];
            if ( linked != null )
            {
                foreach ( object item in linked.Keys )
                {
                    string key = item as string;
                    ArrayList keyDependents = (ArrayList)afrf()[key];
                    if ( keyDependents == null )
                    {
                        keyDependents = new ArrayList();
                        afrf().Add( key, keyDependents );
                    }
                    if ( keyDependents.IndexOf( cellKey ) == -1 )
                        keyDependents.Add( cellKey );
                }
            }
        }

        RegisterScopedName( reference );
        // The current cell's own dependents are appended without a duplicate check, so they also
        // become dependents of the reference.
        if ( !afrf().ContainsKey( cellKey ) )
            return;

        ArrayList cellDependents = (ArrayList)afrf()[cellKey];
        if ( cellDependents == null || cellDependents == newDependents )
            return;

        foreach ( object item in cellDependents )
            newDependents.Add( item as string );
    }

    /// <summary>
    /// Calculate and set this cell value.
    /// </summary>
    public void Recalculate( string cellKey )
    {
        // The engine is swapped for the one found under the key's extracted prefix while this cell
        // is calculated, and it is put back after the engine write.
        IFormulaEngine savedEngine = formulaEngine;
        CalculationContext context = GetContext( formulaEngine );
        string engineKey = this.ExtractKey( cellKey );
        if ( engineKey.Length > 0 )
            formulaEngine = context.engines[engineKey] as IFormulaEngine;

        if ( !GetCache().ContainsKey( cellKey ) )
            return;

        Metadata cell = GetCache()[cellKey] as Metadata;
        // When afiz equals afls, the cell was already evaluated for this stamp and evaluation is
        // skipped.
        if ( cell.afiz != afls )
        {
            string previousKey = CurrentCellKey;
            CurrentCellKey = cellKey;

            // While pendingCount is positive, cells listed in afme have their value stored instead
            // of being re-evaluated.
            if ( pendingCount > 0 && afme.IndexOf( CurrentCellKey ) > -1 )
                this.StoreCellValue( cell );
            else
                cell.Author = Evaluate( cell.Subject );

            if ( afrf().ContainsKey( cellKey ) )
            {
                ArrayList dependents = (ArrayList)afrf()[cellKey];
                foreach ( string dependent in dependents )
                {
                    Metadata dependentCell = GetCache()[dependent] as Metadata;
                    if ( dependentCell != null )
                        dependentCell.afiz = int.MinValue;
                }
            }

            cell.afiz = afls;
            CurrentCellKey = previousKey;
        }

        bool wasCalculating = IsCalculating;
        // IsCalculating is raised only around the write back to the engine and then returned to
        // its prior value.
        IsCalculating = true;
        int column = ParseIndex( cellKey );
        int row = afso( cellKey );
        if ( GetIsClosed() )
            formulaEngine.SetCaculateValue( cell.Title, column, row );

        IsCalculating = wasCalculating;
        formulaEngine = savedEngine;

        // afom lets each key spread to its linked keys only once, and since a key is added before
        // recursing, cycles in afqz do not recurse endlessly.
        if ( afom.Contains( cellKey ) )
            return;

        afom.Add( cellKey );
        if ( !afqz().ContainsKey( cellKey ) )
            return;

        Hashtable linked = (Hashtable)afqz()[cellKey];
        foreach ( string key in linked.Keys )
            Recalculate( key );
    }

    /// <summary>
    /// Returns the sample variance of the values.
    /// </summary>
    private double ComputeVariance( double[] values )
    {
        // The method makes two passes: the mean first, then squared deviations divided by count
        // minus one. For {1,2,3} the mean is 2, the sum is 2 and the result is 1; a single value
        // divides 0 by 0 and yields NaN.
        double mean = 0d;
        int count = values.GetLength( 0 );
        for ( int i = 0; i < count; i++ )
            mean += values[i];
        mean /= count;

        double sum = 0d;
        for ( int i = 0; i < count; i++ )
        {
            double diff = values[i] - mean;
            sum += diff * diff;
        }
        return sum / ( count - 1 );
    }

    // To remove the markers outside of brackets.
    private string StripMarkers( string text )
    {
        if ( text.IndexOf( '\u0092' ) > -1 )
        {
            int depth = 0;
            // Scanning from the end means a removal never shifts the indices still to be scanned;
            // a close bracket lowers depth, so depth 0 means outside any bracket pair.
            for ( int i = text.Length - 1; i > 0; i-- )
            {
                if ( text[i] == CloseBracket )
                    depth--;
                else if ( text[i] == OpenBracket )
                    depth++;
                else if ( text[i] == '\u0092' && depth == 0 )
                    text = text.Remove( i, 1 );
            }
        }
        return text;
    }

    private string AdjustRange( string text )
    {
        int start = text.IndexOf( Delimiter );
        while ( start > -1 )
        {
            int end = text.Substring( start + 1 ).IndexOf( Delimiter );
            if ( end > -1 )
            {
                int colon = text.Substring( start + 1 ).IndexOf( ':' );
                while ( colon > -1 && colon < end )
                {
                    text = text.Substring( colon + start ) + RecordTableEnumerator.b( "", 11 ) + text.Substring( colon + start + 1 );
                    colon = text.Substring( start + 1 ).IndexOf( ':' );
                }
            }
            start = end;
        }
        return text;
    }
}
