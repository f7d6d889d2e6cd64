using System.Diagnostics.CodeAnalysis;
using System.Windows;

class ValueHolder
{
    /// <summary>
    /// The constructor ignores its argument, so this is always null.
    /// </summary>
    object value;

    public ValueHolder(object A_0)
    {
    }

    public object Value()
    {
        return value;
    }
}
