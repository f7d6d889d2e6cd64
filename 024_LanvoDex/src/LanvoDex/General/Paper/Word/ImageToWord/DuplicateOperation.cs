using System.Collections.Generic;

namespace LanvoDex.General.Paper.Word.ImageToWord
{
    class DuplicateOperation : OperationBase, IOperation
    {
        /// <summary>
        /// Throws on an empty stack. The same reference is pushed twice, not a copy.
        /// </summary>
        public override void Execute(Stack<object> stack)
        {
            object a = stack.Pop();
            stack.Push(a);
            stack.Push(a);
        }
    }
}
