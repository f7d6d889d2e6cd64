/*
 * Pops one operand, converts it numerically, and pushes it back as an int.
 */
using System.Collections.Generic;

internal class IntConversion : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        stack.Push((int)ConvertNumeric(stack.Pop()));
    }

    public IntConversion()
    {
    }
}
