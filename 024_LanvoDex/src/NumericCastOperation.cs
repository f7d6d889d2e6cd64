/// <summary>
/// Replaces the top stack value with its ToNumber conversion.
/// </summary>
internal class NumericCastOperation : StackInstruction, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(ToNumber(stack.Pop()));
    }

    public NumericCastOperation() { }
}
