/*
 * Keeps values in a dictionary keyed by index, but only for indexes that its own PropertyTable
 * contains. Each access checks the table first and reports an unknown index through
 * CssException.Throw with NotFound.
 */
using LanvoDex.General.Paper.Dom;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Stores values for the properties known to its property table.
/// </summary>
internal class PropertyStore
{
    #region Fields

    private PropertyTable _functions;
    private Dictionary<string, object> _variations;

    #endregion

    #region ctor

    internal PropertyStore()
    {
        _functions = new PropertyTable();
        _variations = new Dictionary<string, object>();
    }

    #endregion

    #region Functions

    public void SetValue(string index, object function)
    {
        if (!_functions.Contains(index))
            CssException.Throw(ExceptionCode.NotFound);

        if (!CanSetValue(index, function))
            CssException.Throw(ExceptionCode.NotSupported);

        // Setting an index again replaces the earlier value.
        _variations[index] = function;
    }

    public object GetValue(string index)
    {
        if (!_functions.Contains(index))
            CssException.Throw(ExceptionCode.NotFound);

        // A known index that was never set has no entry, so the dictionary indexer throws
        // KeyNotFoundException.
        return _variations[index];
    }

    public bool CanSetValue(string index, object function)
    {
        if (!_functions.Contains(index))
            CssException.Throw(ExceptionCode.NotFound);

        // For a known index, any value is accepted, null included.
        return true;
    }

    #endregion

    #region Properties

    public PropertyTable Table
    {
        get { return _functions; }
    }

    #endregion
}
