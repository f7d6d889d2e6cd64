/// <summary>
/// Pops a degree angle, converts it to radians, and pushes its sine.
/// </summary>
internal class SinOperator : PostScriptOperator, IPostScriptOperator {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Sin(ToDouble(stack.Pop()) / 57.29577951308232));
    }
}
