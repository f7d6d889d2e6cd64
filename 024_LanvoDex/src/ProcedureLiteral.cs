/*
 * ProcedureLiteral pushes the Procedure it was built with onto the stack as one object, without
 * calling that Procedure's PushValues.
 */
using System.Collections.Generic;

internal partial class ProcedureLiteral : StackOperation, IStackOperation
{
    #region 构造函数

    public ProcedureLiteral(Procedure A_0)
    {
        this.oxj = A_0;
    }

    #endregion

    #region 方法

    public override void PushValues(Stack<object> A_0)
    {
        A_0.Push(this.oxj);
    }

    #endregion
}
