/*
 * Base for operators that work on an object stack and that implement IEncodingOperator through the
 * abstract SwapTopTwo. It also gives subclasses argument checks and numeric conversion to double.
 */
using System;
using System.Collections.Generic;

internal abstract class Operation : IEncodingOperator
{
    public readonly static object EmptyMarker;
    public abstract void SwapTopTwo(Stack<object> _stack);
    protected void ValidateArguments(object[] _array, int _minLen, params Type[] _types)
    {
        if (_array != null)
        {
            // The length must equal _minLen exactly, and a null array is rejected the same way;
            // types are compared by exact runtime type, so subclasses fail.
            if (_array.Length == _minLen)
            {
                if (_types != null && _types.Length > 0)
                {
                    for (int i = 0; i < _minLen; i++)
                    {
                        if (_array[i].GetType() != _types[i])
                            throw new ArgumentException("Unexpected value type");
                    }
                }
            }
            else throw new ArgumentException("Not enough items");
        }
        else throw new ArgumentException("Not enough items");
    }
    protected double ConvertToDouble(object _value)
    {
        // Only boxed int, long, float and double are accepted; short or decimal, for example,
        // throw.
        if (_value is int)
            return (int)_value;
        else if (_value is long)
            return (long)_value;
        else if (_value is float)
            return (float)_value;
        if (_value is double)
            return (double)_value;
        else throw new ArgumentException("Unexpected value type");
    }
}
