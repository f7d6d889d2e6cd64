/// <summary>
/// Replaces the top stack value with its ceiling as a boxed double, so 2.1 becomes 3.0 and -2.5
/// becomes -2.0.
/// </summary>
internal class CeilingOperator : PostScriptOperator, IPostScriptOperator {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        A_0.Push((object)System.Math.Ceiling(ToDouble(A_0.Pop())));
    }
    /// <summary>
    /// Interface calls reach the override above through virtual dispatch.
    /// </summary>
    void IPostScriptOperator.Execute(System.Collections.Generic.Stack<object> A_0) {
        ((PostScriptOperator)this).Execute(A_0);
    }
    public CeilingOperator() {
    }
}
