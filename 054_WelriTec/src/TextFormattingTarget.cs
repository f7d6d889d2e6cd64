/*
 * Extends FormattingTarget with nine string properties, each a plain get/set over its own field
 * with no checks. Only value6 and value7 are given initial values, from BookmarkStart.b with key
 * 19 in the constructor; the other seven stay null until assigned.
 */
using WelriTec;

internal class TextFormattingTarget : FormattingTarget
{
    private string value1;
    private string value2;
    private string value3;
    private string value4;
    private string value5;
    private string value6;
    private string value7;
    private string value8;
    private string value9;

    internal TextFormattingTarget()
    {
        // The same key goes to both calls, so Value6 and Value7 start with whatever
        // BookmarkStart.b returns rather than null.
        int key = 19;
        this.value6 = BookmarkStart.b(string.Empty, key);
        this.value7 = BookmarkStart.b(string.Empty, key);
    }

    /// <summary>
    /// Returns null until assigned, as the constructor leaves value1 unset; the same holds for
    /// Value2 to Value5, Value8 and Value9.
    /// </summary>
    internal string Value1
    {
        get
        {
            return this.value1;
        }
        set
        {
            this.value1 = value;
        }
    }

    internal string Value2
    {
        get
        {
            return this.value2;
        }
        set
        {
            this.value2 = value;
        }
    }

    internal string Value3
    {
        get
        {
            return this.value3;
        }
        set
        {
            this.value3 = value;
        }
    }

    internal string Value4
    {
        get
        {
            return this.value4;
        }
        set
        {
            this.value4 = value;
        }
    }

    internal string Value5
    {
        get
        {
            return this.value5;
        }
        set
        {
            this.value5 = value;
        }
    }

    /// <summary>
    /// Starts with the constructor's value; a setter call replaces it, and null is accepted.
    /// </summary>
    internal string Value6
    {
        get
        {
            return this.value6;
        }
        set
        {
            this.value6 = value;
        }
    }

    /// <summary>
    /// Like Value6, keeps the constructor's value until it is overwritten.
    /// </summary>
    internal string Value7
    {
        get
        {
            return this.value7;
        }
        set
        {
            this.value7 = value;
        }
    }

    internal string Value8
    {
        get
        {
            return this.value8;
        }
        set
        {
            this.value8 = value;
        }
    }

    /// <summary>
    /// Reads return null until the setter is called, since the constructor never touches value9.
    /// </summary>
    internal string Value9
    {
        get
        {
            return this.value9;
        }
        set
        {
            this.value9 = value;
        }
    }
}
