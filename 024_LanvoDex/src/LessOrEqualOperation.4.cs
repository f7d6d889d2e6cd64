using System.Collections.Generic;


/// <summary>
/// le => Return true if num1 is less than or equal to num2, false otherwise.
///</summary>
///<remarks>
/// Example:10 10.0 le 
/// returns true because 10 equals 10.0.
///</remarks>
internal class LessOrEqualOperation : OperatorBase, IStackOperation
{
    #region IStackOperation Members

    public override void Execute(Stack<object> stack)
    {
        double num2 = ToDouble(stack.Pop());
        double num1 = ToDouble(stack.Pop());
        stack.Push(num1 <= num2);
    }

    #endregion
}
