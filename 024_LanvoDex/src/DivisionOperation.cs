/// <summary>
/// Pops the divisor from the top of the stack, then the dividend, and pushes their quotient, so
/// pushing 8 then 2 leaves 4.
/// </summary>
internal class DivisionOperation : StackInstruction, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> tokenList) {
        double num = hbc(tokenList.Pop());
        double num2 = hbc(tokenList.Pop());
        tokenList.Push(num2 / num);
    }
}
