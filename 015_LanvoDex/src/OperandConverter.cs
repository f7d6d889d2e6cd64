/*
 * Base for operators that consume operands from an object stack: subclasses implement
 * ApplyToStack, and the explicit Restore forwards to it. Helpers let subclasses check an operand
 * array and widen boxed numbers to double.
 */
using System;
using System.Collections.Generic;

internal abstract class OperandConverter : IStackOperation
{
    public static readonly object NullMarker;
    public abstract void ApplyToStack(Stack<object> operands);

    // The stack interface compiled here (024 V.cs IStackConsumer, alias IStackOperation) names its one member Restore.
    void IStackOperation.Restore(Stack<object> operands)
    {
        ApplyToStack(operands);
    }

    /// <summary>
    /// Checks run in order: null, exact count, then exact runtime type per index; GetType equality
    /// means a derived type does not match its base type.
    /// </summary>
    protected void CheckArguments(object[] operands, int expectedCount,
        params Type[] expectedTypes)
    {
        if (operands == null)
        {
            throw new ArgumentException("Operands expected");
        }
        if (operands.Length != expectedCount)
        {
            throw new ArgumentException("Unexpected length of operands");
        }
        // Passing no types skips the type check, so only the count is enforced.
        if (expectedTypes == null || expectedTypes.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < expectedCount; i++)
        {
            if (operands[i].GetType() != expectedTypes[i])
            {
                throw new ArgumentException("Unexpected type of operands");
            }
        }
    }

    /// <summary>
    /// Unboxes by exact type, so a boxed short or decimal throws instead of converting; a boxed int
    /// 3 returns 3.0.
    /// </summary>
    protected double ToDouble(object Rotation)
    {
        if (Rotation is int) return (int)Rotation;
        if (Rotation is long) return (long)Rotation;
        if (Rotation is float) return (float)Rotation;
        if (Rotation is double) return (double)Rotation;
        throw new ArgumentException("Unexpected type of operands");
    }
}
