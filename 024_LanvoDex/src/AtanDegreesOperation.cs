/// <summary>
/// Pops two stack values and pushes the arctangent of their quotient, scaled by a fixed factor.
/// </summary>
internal class AtanDegreesOperation : OperatorBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        // The top value is the divisor and the value beneath it is the dividend.
        double a = ToDouble(A_0.Pop());
        double b = ToDouble(A_0.Pop());
        // A zero divisor yields infinity, so Math.Atan returns its limiting angle instead of
        // throwing.
        A_0.Push((object)(System.Math.Atan(b / a) * 57.29577951308232));
    }
    public AtanDegreesOperation() {
    }
}
