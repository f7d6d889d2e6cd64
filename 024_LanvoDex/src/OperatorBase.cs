/*
 * Serves as the base for stack operators. A subclass implements Execute, which also answers
 * IOperator's Restore. It has helpers to check an argument array and to widen numeric operands to
 * double. ValidateArgumentTypes throws ArgumentException when the array is null or its length
 * differs from count, and otherwise compares each element's exact runtime type.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal abstract class OperatorBase : IOperator
{
    #region Constructor

    static OperatorBase()
    {

    }

    #endregion

    #region Fields

    public static readonly object EmptyValue;

    #endregion

    #region Methods

    public abstract void Execute(Stack<object> objects);

    // The stack interface compiled here (024 V.cs IStackConsumer, named IOperator) names its one member Restore.
    void IOperator.Restore(Stack<object> objects)
    {
        Execute(objects);
    }

    /// <summary>
    /// Types must match exactly, so an int passed where double is expected throws. A null or empty
    /// types array skips the type check, and only the count is enforced.
    /// </summary>
    protected void ValidateArgumentTypes(object[] values, int count, params Type[] types)
    {

        if (values == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 16));
        }

        if (values.Length == count)
        {
            if (types == null || types.Length <= 0)
            {
                return;
            }

            switch (count)
            {
                case 1:
                    if (values[0].GetType() != types[0])
                    {
                        throw new ArgumentException(PdfNamedAction.b("", 16));
                    }
                    break;

                default:
                    for (int i = 0; i < count; i++)
                    {
                        if (values[i].GetType() != types[i])
                        {
                            throw new ArgumentException(PdfNamedAction.b("", 16));
                        }
                    }
                    break;
            }
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// For example, 3L yields 3.0, while a decimal, short or string throws. Long values beyond 2^53
    /// may round.
    /// </summary>
    protected double ToDouble(object value)
    {
        if (value is int)
        {
            return (int)value;
        }
        else if (value is float)
        {
            return (float)value;
        }
        else if (value is double)
        {
            return (double)value;
        }
        else if (value is long)
        {
            return (long)value;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }
    }

    #endregion
}
