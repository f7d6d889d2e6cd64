/*
 * Abstract base for stack operations with argument helpers. CheckArguments throws
 * ArgumentException for a null array, a length other than i, or an element whose runtime type
 * differs from the matching types entry; ConvertToDouble widens a boxed int, long, float or double
 * and throws for anything else.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

abstract class OperationBase : IOperation
{
    public static readonly object SharedSentinel;

    public abstract void Serialize(Stack<object> stack);

    protected void CheckArguments(object[] list, int i, params Type[] types)
    {
        int j = 0;

        bool wrong_type = false;

        // Check list null
        if (list == null)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 14));

        // Check list size
        if (list.Length != i)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 14));

        // Check types size
        if (types != null && types.Length > 0)
        {
            // The types array needs at least i entries.
            for (j = 0; j < i; ++j)
            {
                // This is an exact type match: a derived type fails, and a null element throws on
                // GetType.
                if (list[j].GetType() != types[j])
                {
                    wrong_type = true;
                    break;
                }
            }
        }

        if (wrong_type == true)
            throw new ArgumentException(PdfNamedAction.DecryptString("", 14));
    }

    protected double ConvertToDouble(object num)
    {
        if ((num is int) == true)
            return (int)num;

        if ((num is long) == true)
            return (long)num;

        if ((num is float) == true)
            return (float)num;

        if ((num is double) == true)
            return (double)num;

        throw new ArgumentException(PdfNamedAction.DecryptString("", 18));
    }
}
