/*
 * Pops two values and pushes whether the top one's Equals accepts the value beneath it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Resources;
using LanvoDex.Native;
using Microsoft.Win32;

internal class EqualityInstruction : OperandConverter, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
