/// <summary>
/// Pops the false branch, then the true branch, then a boolean condition, and runs the chosen
/// StackOperation against the same stack; the condition must be pushed first.
/// </summary>
internal class ConditionalBranch : StackInstruction, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        object obj = A_0.Pop();
        var obj2 = A_0.Pop();
        object obj3 = A_0.Pop();
        if ((bool)obj3)
        {
            ((StackOperation)obj2).__n3fdba35f04dc8c462986c992(A_0);
            return;
        }
        ((StackOperation)obj).__n3fdba35f04dc8c462986c992(A_0);
    }
}
