using System.Collections.Generic;

internal class AbsOperator : ArgumentConverterBase, IStackVisitor {public override void __n5feceb66ffc86f38d952786c(Stack<object> sptr)
{ double num1 = ConvertNumeric(sptr.Pop());
sptr.Push(System.Math.Abs(num1));
}
}
