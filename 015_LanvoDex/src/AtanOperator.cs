/// <summary>
/// Pops the denominator from the top of the stack, then the numerator, and pushes atan(numerator /
/// denominator) in degrees. For example, 1 and 1 give 45, and a nonzero numerator over zero gives
/// ±90.
/// </summary>
internal class AtanOperator : PostScriptOperator, IPostScriptOperator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        double denominator = base.ToDouble(stack.Pop());
        double numerator = base.ToDouble(stack.Pop());
        stack.Push((object)(System.Math.Atan(numerator / denominator) * 57.29577951308232));
    }

    void IPostScriptOperator.Execute(System.Collections.Generic.Stack<object> stack)
    {
        this.Execute(stack);
    }
}
