using System.Collections.Generic;

internal class UnaryOperation : OperationBase, IStackOperation {
    public override void Execute(Stack<object> stack) {
        stack.Push(ToDouble(stack.Pop()));
    }
}
