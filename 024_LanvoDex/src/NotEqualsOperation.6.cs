using System;
using System.Collections.Generic;
 

/// <summary>
/// ne => Returns true if the two operands are not equal, false otherwise.
/// </summary>
internal class NotEqualsOperation : OperatorBase, IStackOperation
{
    #region IStackOperation Members

    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }

    #endregion
}
