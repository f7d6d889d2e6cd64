using System.Collections.Generic;

namespace LanvoDex.General.Paper.Word.ImageToWord
{
    internal class AddOperation : OperationBase, IOperation
    {
        public override void Execute(Stack<object> stack)
        {
            // The first pop is the right operand because it was pushed last. Both operands are
            // converted to double.
            double right = base.ᜀ(stack.Pop());
            double left = base.ᜀ(stack.Pop());
            stack.Push(left + right);
        }
    }
}
