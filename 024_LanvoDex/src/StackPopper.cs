/*
 * An instruction that discards the top value of the stack it is given.
 */
using System.Collections.Generic;

internal class StackPopper : InstructionBase, IInstruction
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Pop();
    }
}
