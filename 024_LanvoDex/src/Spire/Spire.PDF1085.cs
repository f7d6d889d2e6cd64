/*
 * Pops two operands, converts each through hbk, and pushes a bool.
 */
using System.Collections.Generic;

namespace Spire
{
    internal class LessOrEqualOperation : Spire.StackInstruction, 
        Spire.IStackInstruction
    {
        public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
        {
            double a = hbk(A_0.Pop());
            double b = hbk(A_0.Pop());
            // The earlier-pushed value is the left side: pushing 2 then 5 gives true.
            A_0.Push(b <= a);
        }
    }
}
