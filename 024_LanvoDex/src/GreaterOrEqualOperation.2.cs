/// <summary>
/// Pops two values through gvf and pushes whether the deeper one is greater than or equal to the
/// top one.
/// </summary>
internal class GreaterOrEqualOperation : StackOperation, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
		double a = gvf(A_0.Pop());
		double b = gvf(A_0.Pop());
		A_0.Push(b >= a);
    }
}
