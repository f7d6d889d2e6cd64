/*
 * Replaces the top stack operand with the ceiling of its hum-converted value, so the stack depth
 * is unchanged.
 */
using System.Collections.Generic;
using PdfStack = System.Collections.Generic.Stack<object>;

/// <summary>
/// Represents 'ceiling' operator.
/// </summary>
internal class CeilingFunction : StackOperation, IStackConsumer
{
    #region IStackConsumer Members

    public override void __n5feceb66ffc86f38d952786c(PdfStack stack)
    {
        stack.Push(System.Math.Ceiling(hum(stack.Pop())));
    }

    #endregion

}
