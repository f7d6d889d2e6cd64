/*
 * Wraps a mutable 32-bit integer as an element with no direct objects, exposing the number's
 * decimal string as text and as a single-entry collection.
 */
using System;

internal class ValueWrapper : ElementBase, IValueElement
{

    private Int32 number;

    internal ValueWrapper(Int32 number)
    {
        this.number = number;
    }

    public Int32 Value
    {
        get
        {
            return number;
        }
        set
        {
            number = value;
        }
    }

    public DirectObject[] GetDirectObjects()
    {
        return new DirectObject[0];
    }

    /// <summary>
    /// Explicit interface implementation forwards to the public method, so both calls return a new
    /// empty array.
    /// </summary>
    DirectObject[] ElementBase.GetDirectObjects()
    {
        return this.GetDirectObjects();
    }

    public NamedValue[] GetObjectCollection()
    {
        return new NamedValue[] { new NamedValue("", number.ToString()) };
    }

    public String GetText()
    {
        return number.ToString();
    }

}
