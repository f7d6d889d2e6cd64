using System;
using System.Collections.Generic;

internal class CosineOperation : StackOperation, IStackOperation
{
    // Pops an angle in degrees, converts it to radians and pushes its cosine.
    public override void ᜀ(Stack<Object> _objectStack)
    {
        Object _obj = _objectStack.Pop();
        // Dividing by 57.29577951308232 (degrees per radian) converts degrees to radians, e.g. 180
        // gives pi, cosine -1.
        Double cosVal = Math.Cos(this.ᜀ(_obj) / 57.29577951308232);
        _objectStack.Push(cosVal);
    }
}
