/// <summary>
/// Pops the right operand, then the left, converts both with gyi, and pushes whether left ≤ right.
/// </summary>
internal class LessOrEqualOperation : StackInstruction, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        double num = gyi(A_0.Pop());
        var obj = A_0.Pop();
        A_0.Push(gyi(obj) <= num);
    }
}
