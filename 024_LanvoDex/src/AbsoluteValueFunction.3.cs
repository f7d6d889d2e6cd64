/*
 * Pops one operand from the function stack, passes it through hum, and pushes its absolute value
 * back.
 */
using System.Collections.Generic;
using PdfStack = System.Collections.Generic.Stack<object>;

/// <summary>
/// Represents 'abs' operator.
/// </summary>
internal class AbsoluteValueFunction : StackOperation, IStackConsumer
{
    #region IStackConsumer Members

    public override void __n5feceb66ffc86f38d952786c(PdfStack stack)
    {
        double result = System.Math.Abs(hum(stack.Pop()));

        // Pushed as a double, whatever type was popped.
        stack.Push(result);
    }

    #endregion
}
