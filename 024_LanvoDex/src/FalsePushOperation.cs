/*
 * Pushes the Boolean value false onto the given object stack when executed.
 */
using System.Collections.Generic;

internal class FalsePushOperation : StackOperation, IStackOperator
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(false);
    }

    public FalsePushOperation()
    {
    }
}
