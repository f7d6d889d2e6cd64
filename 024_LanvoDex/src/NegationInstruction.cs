/*
 * Pops one value and pushes its negation: an int gets its bitwise complement (5 becomes -6), and
 * anything else is cast to bool and inverted.
 */
using System.Collections.Generic;

internal class NegationInstruction : Operation2, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object value = stack.Pop();

        if (value.GetType() == typeof(int))
            stack.Push(~(int)cer(value));
        else
            stack.Push(!(bool)value);
    }
}
