/*
 * Pushes the boolean false onto the evaluation stack when executed.
 */
using System.Collections.Generic;

class FalseConstant : StackInstruction, IStackEvaluator
{
    public override void Execute(Stack<object> stack)
    {
        //false
        stack.Push(false);
    }
}
