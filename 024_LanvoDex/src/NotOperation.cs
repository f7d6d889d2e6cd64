/// <summary>
/// Pops one value; an exact int is replaced by its bitwise complement (5 becomes -6), and anything
/// else is cast to bool and replaced by its logical negation.
/// </summary>
internal class NotOperation : StackOperationBase, IUndoStack
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object operand = stack.Pop();
        if (operand.GetType() == typeof(int))
        {
            int value = (int)hwv(operand);
            stack.Push((object)~value);
            return;
        }
        bool flag = (bool)operand;
        stack.Push((object)!flag);
    }
}
