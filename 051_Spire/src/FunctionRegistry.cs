/*
 * Builds one shared table of formula functions when the type is first used and answers lookups by
 * numeric id or by name. The private constructor registers each entry under both keys with
 * Register, then copies every entry's Text into a name list. The static Instance property hands
 * out that single object. FunctionToken uses GetFunction when reading bytes and FindFunction when
 * parsing by name, so both tables must describe the same entries.
 */
using System;
using System.Collections;
using Spire.DataExport.Common;
using Spire.DataExport.XLS.Formula;

internal class FunctionRegistry
{
    /// <summary>
    /// Assigned only in the static constructor, so it exists before Instance is first read.
    /// </summary>
    private static FunctionRegistry m_instance;

    /// <summary>
    /// Keys are boxed ushort ids; GetFunction takes a ushort, so its lookup key has the same boxed
    /// type.
    /// </summary>
    private readonly Hashtable m_functionsById = new Hashtable();
    /// <summary>
    /// Keys are the decoded names exactly as passed to Register, with no change of case.
    /// </summary>
    private readonly Hashtable m_functionsByName = new Hashtable();
    /// <summary>
    /// Filled once at the end of the constructor and not changed afterwards by code in this class.
    /// </summary>
    private readonly ArrayList m_functionNames = new ArrayList();

    static FunctionRegistry()
    {
        m_instance = new FunctionRegistry();
    }

    private FunctionRegistry()
    {
        int key = 8;
        // Each call adds one FormulaToken2 to both tables; a repeated id or name replaces the
        // earlier entry in that table only.
        Register( 0, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 1, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable );
        Register( 4, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 5, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 6, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 7, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 8, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        // Calls with a fifth argument pass the operand size that FunctionToken.GetFunctionClass
        // later reads back; the others use the overload without it.
        Register( 9, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable, 1 );
        Register( 15, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 16, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 19, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 0 );
        Register( 20, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 21, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 22, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 24, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 25, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 26, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 27, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 2 );
        Register( 31, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 3 );
        Register( 32, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 33, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 34, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 0 );
        Register( 35, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 0 );
        Register( 36, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 37, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 38, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 39, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 2 );
        Register( 46, FormatsExport.DecodeString( "", key ), FormulaTokenCode.Func, FormulaTokenClass.Variable );
        Register( 48, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 2 );
        Register( 63, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 0 );
        Register( 65, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 3 );
        Register( 66, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 3 );
        Register( 67, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 68, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 69, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 70, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable );
        Register( 71, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 72, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 73, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 1 );
        Register( 74, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable, 0 );
        // Ids above 255, such as 344, fit only in a two-byte id; FunctionToken reads ids as
        // UInt16.
        Register( 344, FormatsExport.DecodeString( "", key ), FormulaTokenCode.FuncVar, FormulaTokenClass.Variable );

        // Hashtable returns its values in no defined order, so the name list is sorted neither by
        // id nor by registration order.
        foreach ( FormulaToken2 info in m_functionsById.Values )
        {
            m_functionNames.Add( info.Text );
        }
    }

    /// <summary>
    /// Always returns the same object, the one created in the static constructor.
    /// </summary>
    public static FunctionRegistry Instance
    {
        get
        {
            return m_instance;
        }
    }

    public FormulaToken2 GetFunction( ushort id )
    {
        // Returns null for an id that was never registered.
        return m_functionsById[id] as FormulaToken2;
    }

    /// <summary>
    /// The query is upper-cased but stored names are not, so a match needs a stored name equal to
    /// the upper-cased query; a null name throws NullReferenceException.
    /// </summary>
    public FormulaToken2 FindFunction( string name )
    {
        return m_functionsByName[name.ToUpper()] as FormulaToken2;
    }

    /// <summary>
    /// Returns the registry's own list, not a copy, so a caller that changes it changes what later
    /// callers see.
    /// </summary>
    public ArrayList GetFunctionNames()
    {
        return m_functionNames;
    }

    /// <summary>
    /// Follows the same casing rule and null behaviour as FindFunction.
    /// </summary>
    public bool Contains( string name )
    {
        return FindFunction( name ) != null;
    }

    private void Register( ushort id, string name, FormulaTokenCode code, FormulaTokenClass tokenClass, byte operandSize )
    {
        FormulaToken2 info = new FormulaToken2( id, name, code, tokenClass, operandSize );
        m_functionsById[id] = info;
        m_functionsByName[name] = info;
    }

    /// <summary>
    /// Same as the other overload, but builds the FormulaToken2 without an operand size.
    /// </summary>
    private void Register( ushort id, string name, FormulaTokenCode code, FormulaTokenClass tokenClass )
    {
        FormulaToken2 info = new FormulaToken2( id, name, code, tokenClass );
        m_functionsById[id] = info;
        m_functionsByName[name] = info;
    }
}
