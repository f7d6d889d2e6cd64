/*
 * Stores named configuration values in a dictionary, with a ValueTable deciding which names are
 * recognised. Set, Get and Require each check the name through the table's ᜀ method first and
 * report NotFoundErr through ErrorHandler when the table does not recognise it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;

internal class DomConfiguration
{
    private ValueTable table;

    private Dictionary<string, object> values;

    internal DomConfiguration()
    {
        table = new ValueTable();
        values = new Dictionary<string, object>();
    }

    public void Set(string name, object value)
    {
        if (!Table().ᜀ(name))
        {
            ErrorHandler.ᜀ(ExceptionCode.NotFoundErr);
        }
        if (!Require(name, value))
        {
            ErrorHandler.ᜀ(ExceptionCode.NotSupportedErr);
        }
        values[name] = value;
    }

    public object Get(string name)
    {
        if (!Table().ᜀ(name))
        {
            ErrorHandler.ᜀ(ExceptionCode.NotFoundErr);
        }
        // A recognised name that was never Set is missing from the dictionary, so the indexer
        // throws KeyNotFoundException.
        return values[name];
    }

    public bool Require(string name, object value)
    {
        if (!Table().ᜀ(name))
        {
            ErrorHandler.ᜀ(ExceptionCode.NotFoundErr);
        }
        return true;
    }

    public ValueTable Table()
    {
        return table;
    }
}
