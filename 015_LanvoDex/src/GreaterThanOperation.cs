using System.Collections.Generic;

internal class GreaterThanOperation : ArgumentConverterBase, IStackVisitor
{
    // Methods
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double num1 = ConvertNumeric(A_0.Pop());
        double num2 = ConvertNumeric(A_0.Pop());
        A_0.Push(num2 > num1);
    }
}
