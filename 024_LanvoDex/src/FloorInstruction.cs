using System;
using System.Collections.Generic;
using System.Collections;

internal class FloorInstruction : OperatorBase, IStackConsumer
{
    
    #region Methods
    public override void Invoke(Stack<object> stack)
    {
        stack.Push(Math.Floor(Convert(stack.Pop())));
    }
    #endregion
}
