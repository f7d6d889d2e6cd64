using System.Diagnostics.CodeAnalysis;
using System.Windows;

class ValueHolder
{
    /// <summary>
    /// The value passed to the constructor.
    /// </summary>
    object value;

    public ValueHolder(object A_0)
    {
        value = A_0;
    }

    public object Value()
    {
        return value;
    }
}
