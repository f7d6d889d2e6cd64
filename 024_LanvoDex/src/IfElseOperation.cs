/// <summary>
/// Pops the else branch, the then branch and the condition, and runs one branch on the same stack.
/// </summary>
internal class IfElseOperation : OperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        object a = stack.Pop();    // false
        object b = stack.Pop();
        object c = stack.Pop();
        // A condition that is not a boxed bool throws InvalidCastException before either branch
        // runs.
        bool d = (bool)c;
        if (d) {
            ((IStackExecutable)b).Execute(stack);
            return;
        }
        ((IStackExecutable)a).Execute(stack);
        return;
    }
}
