/// <summary>
/// Pops the right operand and then the left, converts both through hcz and pushes left &gt; right,
/// so pushing 3 then 5 yields false.
/// </summary>
internal class GreaterThanOperator : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        double num1 = this.hcz(A_0.Pop());
        double num2 = this.hcz(A_0.Pop());
        A_0.Push((object)(num2 > num1));
    }

    public GreaterThanOperator()
    {
    }
}
