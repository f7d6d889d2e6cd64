/*
 * Bundles the untyped hashtables the evaluator reads for each engine, such as name prefixes and
 * engines by key.
 */
using System.Collections;

internal class CalculationContext
{
    internal bool isLoaded;
    public Hashtable formulaTexts;
    internal Hashtable sheetNames;
    internal Hashtable nameIndex;
    internal Hashtable rangeMap;
    public Hashtable sheets;
    public Hashtable cache;
    public Hashtable engines;
}
