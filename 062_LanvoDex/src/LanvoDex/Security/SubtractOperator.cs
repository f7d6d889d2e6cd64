/*
 * Pops two operands and pushes the lower minus the top, so 7 then 3 gives 4; the interface method
 * delegates to the override.
 */
using System.Collections.Generic;

namespace LanvoDex.Security
{
    internal class SubtractOperator : PostScriptOperator, IPostScriptOperator
    {
        public override void Execute(Stack<object> stack)
        {
            double a = ToDouble(stack.Pop());
            double b = ToDouble(stack.Pop());
            stack.Push(b - a);
        }

        void IPostScriptOperator.Execute(Stack<object> stack)
        {
            ((PostScriptOperator)this).Execute(stack);
        }
    }
}
