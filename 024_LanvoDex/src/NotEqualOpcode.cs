/*
 * Pops two values and pushes true unless the top value's Equals accepts the value beneath it.
 */
using System.Collections.Generic;

internal class NotEqualOpcode : OpcodeBase, IOpcode
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
