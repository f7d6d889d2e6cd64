using System.Collections.Generic;


/// <summary>
/// cvr => Converts the operand on top of the stack to a real number.
/// </summary>
internal class ConvertOperation : OperatorBase, IStackOperation
{
    #region IStackOperation Members

    public override void Execute(Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }

    #endregion
}
