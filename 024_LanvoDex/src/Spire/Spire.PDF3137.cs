/*
 * Replaces the top stack value with the double that hbk returns for it, leaving stack depth
 * unchanged.
 */
using System.Collections.Generic;

namespace Spire
{
    internal class UnaryDoubleOperation : Spire.StackInstruction, 
        Spire.IStackInstruction
    {
        public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
        {
            A_0.Push(hbk(A_0.Pop()));
        }
    }
}
