/*
 * Pops the top stack value and pushes its negation: the bitwise complement for an int, logical not
 * for a bool.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal class NotOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        object value = A_0.Pop();
        if (value.GetType() == typeof(int))
        {
            int number = (int)hay(value);
            // For example, 5 becomes -6.
            A_0.Push(~number);
            return;
        }
        // Any value that is not an int must be a boxed bool, or this cast throws
        // InvalidCastException.
        bool flag = (bool)value;
        A_0.Push(!flag);
    }
}
