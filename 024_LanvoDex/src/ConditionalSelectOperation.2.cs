/// <summary>
/// Pops the else block, then the then block, then the condition, which sits deepest on the stack.
/// It casts the condition to bool and runs exactly one block against the same stack.
/// </summary>
internal class ConditionalSelectOperation : StackInstruction, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        object elseBlock = stack.Pop();
        object thenBlock = stack.Pop();
        object condition = stack.Pop();
        bool isTrue = (bool)condition;
        if (isTrue) {
            ((StackBlock)thenBlock).Run(stack);
            return;
        }
        ((StackBlock)elseBlock).Run(stack);
    }

    public ConditionalSelectOperation() { }
}
