/// <summary>
/// Pops two operands and pushes their OR: a bitwise integer OR when the deeper operand is an Int32,
/// otherwise a logical OR of two booleans.
/// </summary>
internal class OrOperator : OperationBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object val1 = stack.Pop();
        object val2 = stack.Pop();
        // Only the second-popped value's type is checked; for example, 5 then 3 pushes 7.
        if (val2.GetType() == typeof(System.Int32))
        {
            int left = (int)ToDouble(val2);
            int right = (int)ToDouble(val1);
            stack.Push(left | right);
        }
        else
        {
            bool leftFlag = (System.Boolean)val2;
            bool rightFlag = (System.Boolean)val1;
            stack.Push(leftFlag || rightFlag);
        }
    }
    public OrOperator() { }
}
