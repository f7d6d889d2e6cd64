/*
 * Stores one parsed value with a TypeCode that says how to read it, and turns it back into text by
 * unboxing Value as that type.
 */
using System;

internal class FormatToken
{
    #region Fields

    public object Value;
    public TypeCode Kind;

    #endregion


    public override string ToString()
    {
        string ret = string.Empty;

        // Each case unboxes Value as exactly the type Kind names, so a boxed int stored under Kind
        // Double throws InvalidCastException; Empty and any code without a case give an empty
        // string.
        switch (Kind)
        {
            case TypeCode.Empty:
                break;
            case TypeCode.Boolean:
                ret = ((bool)Value).ToString();
                break;
            case TypeCode.Byte:
                ret = ((byte)Value).ToString();
                break;
            case TypeCode.Double:
                ret = ((double)Value).ToString();
                break;
            case TypeCode.Int16:
                ret = ((short)Value).ToString();
                break;
            case TypeCode.Int32:
                ret = ((int)Value).ToString();
                break;
            case TypeCode.Object:
                ret = Value.ToString();
                break;
            case TypeCode.String:
                ret = (string)Value;
                break;
        }

        return ret;
    }
}
