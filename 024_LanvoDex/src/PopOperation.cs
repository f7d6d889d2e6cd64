/*
 * Discards the top stack value. Stack.Pop throws an InvalidOperationException when the stack is
 * empty.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Collections;
using LanvoDex;
using LanvoDex.Security;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;

class PopOperation : Operation2, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Pop();
    }
}
