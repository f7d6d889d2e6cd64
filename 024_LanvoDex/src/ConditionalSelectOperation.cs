/*
 * Pops three values: the deepest is cast to a bool condition, the middle to the true-branch block
 * and the top to the false-branch block.
 */
using System.Collections.Generic;

internal class ConditionalSelectOperation : OperationBase, IEqualityOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object obj1 = stack.Pop();
        object obj2 = stack.Pop();
        object obj3 = stack.Pop();
        // The cast throws if the condition is not a boxed bool. Only the chosen block runs, and it
        // runs against the same stack.
        bool value = (bool)obj3;
        if (value)
        {
            ((OperationBlock)obj2).__n3fdba35f04dc8c462986c992(stack);
        }
        else
        {
            ((OperationBlock)obj1).__n3fdba35f04dc8c462986c992(stack);
        }
    }
}
