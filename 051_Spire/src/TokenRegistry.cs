/*
 * TokenRegistry is a single shared table of function definitions, built once in the static
 * constructor. Each Register call adds the same FormulaTokenData under its numeric id and under
 * its name. After that, the constructor copies every entry's text into Names. Lookups by id return
 * the entry for that exact id. Lookups by name are case-insensitive, and when a name is registered
 * more than once, the last registration wins.
 */
using System;
using System.Collections;
using Spire.DataExport.XLS.Formula;
class TokenRegistry
{
    //===============================================================
    // Fields
    //===============================================================
    static readonly TokenRegistry instance;
    /// <summary>
    /// Keys are boxed ushort values, so lookups must also use ushort. A boxed int with the same
    /// value does not compare equal.
    /// </summary>
    readonly Hashtable byId = new Hashtable();
    /// <summary>
    /// Keys are stored as passed to Register, and every name passed there is upper case or empty.
    /// </summary>
    readonly Hashtable byName = new Hashtable();
    /// <summary>
    /// Built from byId.Values, so its order follows Hashtable enumeration, not registration order.
    /// It includes the empty names and both copies of duplicated names.
    /// </summary>
    readonly ArrayList names = new ArrayList();
    //===============================================================
    // Properties
    //===============================================================
    // Public
    //===============================================================
    public static TokenRegistry Instance
    {
        get
        {
            return instance;
        }
    }
    //===============================================================
    public FormulaTokenData this[ushort id]
    {
        get
        {
            // Returns null when the id was never registered.
            return byId[id] as FormulaTokenData;
        }
    }
    public FormulaTokenData this[string name]
    {
        get
        {
            // A null name throws on ToUpper. Because "" is registered several times, looking up ""
            // returns the last one, id 0x4A.
            return byName[name.ToUpper()] as FormulaTokenData;
        }
    }
    public ArrayList Names
    {
        get
        {
            return names;
        }
    }
    //===============================================================
    // Constructor
    //===============================================================
    private TokenRegistry()
    {
        // Every id in this list is distinct, so byId keeps one entry per call. Some names are
        // empty or repeated, so byName ends up with fewer entries.
        Register((ushort)0x00, "", FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x01, "IF", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable);
        Register((ushort)0x04, "SUM", FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x05, "AVERAGE", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x06, "MIN", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x07, "MAX", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x08, "ROW", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x09, "COLUMN", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable, 1);
        Register((ushort)0x0F, "TRUNC", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x10, "ROUND", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x13, "PV", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 0);
        Register((ushort)0x14, "FV", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x15, "NPER", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x16, "PMT", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x18, "IRR", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x19, "", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x1A, "", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x1B, "", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 2);
        Register((ushort)0x1F, "CHOOSE", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 3);
        Register((ushort)0x20, "HLOOKUP", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 1);
        Register((ushort)0x21, "VLOOKUP", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 1);
        Register((ushort)0x22, "ISNA", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 0);
        Register((ushort)0x23, "ISERROR", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 0);
        Register((ushort)0x24, "NA", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x25, "NPV", FormulaTokenCode.Array, 
            FormulaTokenClass.Variable);
        Register((ushort)0x26, "ASIN", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x27, "CHAR", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 2);
        Register((ushort)0x2E, "TRIM", 
            FormulaTokenCode.Array, FormulaTokenClass.Variable);
        Register((ushort)0x30, "SUBSTITUTE", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 2);
        // HLOOKUP was already registered at 0x20. This call replaces the name entry, so looking up
        // "HLOOKUP" yields 0x3F, while id 0x20 still resolves by id.
        Register((ushort)0x3F, "HLOOKUP", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 0);
        // Likewise, the name "VLOOKUP" now maps to 0x41, replacing 0x21, which stays reachable by
        // id.
        Register((ushort)0x41, "VLOOKUP", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 3);
        Register((ushort)0x42, "ISREF", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 3);
        Register((ushort)0x43, "SEARCH", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 1);
        Register((ushort)0x44, "", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 1);
        Register((ushort)0x45, "", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable, 1);
        Register((ushort)0x46, "MID", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable);
        Register((ushort)0x47, "LEN", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x48, "VALUE", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x49, "", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 1);
        Register((ushort)0x4A, "", 
            FormulaTokenCode.FunctionVarR, FormulaTokenClass.Variable, 0);
        Register((ushort)0x0158, "USDOLLAR", FormulaTokenCode.FunctionVarR, 
            FormulaTokenClass.Variable);
        // Runs after all Register calls so that every id's text is included, one item per id.
        foreach (
            FormulaTokenData data in byId.Values)
        {
            names.Add(data.Text);
        }
    }
    //===============================================================
    // Public
    //===============================================================
    public bool Contains(string name)
    {
        // Uses the case-insensitive name indexer, so "sum" counts as present. A null name throws.
        return (this[name] != null);
    }
    //===============================================================
    // Private
    //===============================================================
    private void Register(
        ushort id, string name,
            FormulaTokenCode code,
                FormulaTokenClass tokenClass, byte parameter)
    {
        FormulaTokenData data = new FormulaTokenData(id, name, code, tokenClass, parameter);

        // Indexer assignment rather than Add, so a repeated key replaces the earlier entry instead
        // of throwing.
        byId[id] = data;
        byName[name] = data;
    }
    private void Register(
        ushort id, string name,
            FormulaTokenCode code,
                FormulaTokenClass tokenClass)
    {
        FormulaTokenData data = new FormulaTokenData(id, name, code, tokenClass);

        // Same replace-on-repeat rule as the overload that takes a parameter byte.
        byId[id] = data;
        byName[name] = data;
    }
    //===============================================================
    static TokenRegistry()
    {
        // The instance field initializers for the two tables and the list run before the
        // constructor body, so Register can use them as soon as it is called.
        instance = new TokenRegistry();
    }
}
