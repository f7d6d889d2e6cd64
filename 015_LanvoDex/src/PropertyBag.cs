/// <summary>
/// Stores values only under names already present in the StringList returned by Store, and reports
/// any other name with DomException.Throw using NotFoundException. SetValue checks the name, asks
/// TryAddValue for permission and then stores the value, replacing any earlier one.
/// </summary>
internal class PropertyBag
{
    private StringList names;

    private System.Collections.Generic.Dictionary<string, object> values;

    internal PropertyBag()
    {
        names = new StringList();
        values = new System.Collections.Generic.Dictionary<string, object>();
    }

    public void SetValue(string name, object value)
    {
        if (!Store().Contains3(name))
        {
            DomException.Throw(LanvoDex.General.Paper.Dom.ExceptionCode.NotFoundException);
        }

        if (!TryAddValue(name, value))
        {
            DomException.Throw(LanvoDex.General.Paper.Dom.ExceptionCode.InvalidModificationException);
        }

        values[name] = value;
    }

    public object GetValue(string name)
    {
        if (!Store().Contains3(name))
        {
            DomException.Throw(LanvoDex.General.Paper.Dom.ExceptionCode.NotFoundException);
        }

        // A name that is listed but has never been given a value makes this Dictionary lookup
        // throw KeyNotFoundException.
        return values[name];
    }

    public bool TryAddValue(string name, object value)
    {
        if (!Store().Contains3(name))
        {
            DomException.Throw(LanvoDex.General.Paper.Dom.ExceptionCode.NotFoundException);
        }

        // Once the name check passes, the answer is always true, so the
        // InvalidModificationException branch in SetValue is never taken.
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StringList Store()
    {
        return names;
    }
}
