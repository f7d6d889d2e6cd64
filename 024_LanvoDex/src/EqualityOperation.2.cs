/*
 * Compares the two topmost stack values for equality and pushes the boolean result.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex.General.Graphics.Fonts;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class EqualityOperation : StackOperation, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    	{
    		// The top value's Equals receives the value beneath it, so a null top throws.
    		stack.Push(stack.Pop().Equals(stack.Pop()));
    	}
}
