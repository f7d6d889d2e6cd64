/*
 * Rearranges stack items: pops a shift count and then an item count, takes that many items from
 * below them and rotates them before pushing them back. Either number may be an int or a double,
 * and doubles are truncated.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using LanvoDex.General.Render.ViewLayer.SpecialOperator;
using LanvoDex.General.Paper.Uof;
using LanvoDex.General.Paper;
using System.Drawing.Drawing2D;

internal class StackProgram : StackOperation, IStackOperator
{
	public override void Execute(Stack<object> A_0)
	{
		object a = A_0.Pop();
		object @object = A_0.Pop();
		int num = (a is int) ? (int)a : (int)(double)a;
		int type = (@object is int) ? (int)@object : (int)(double)@object;
		if (A_0.Count < type)
		{
			throw new ArgumentException(string.Empty);
		}
		object[] array = new object[type];
		for (int num4 = type - 1; num4 >= 0; num4--)
		{
			array[num4] = A_0.Pop();
		}
		// A positive shift rotates toward the top: items a b c with c on top, count 3 and shift 1
		// become c a b, while shift -1 gives b c a.
		if (num < 0)
		{
			for (int num3 = Math.Abs(num); num3 > 0; num3--)
			{
				object value4 = array[0];
				for (int k = 0; k < type - 1; k++)
				{
					array[k] = array[k + 1];
				}
				array[type - 1] = value4;
			}
		}
		else
		{
			for (; num > 0; num--)
			{
				object value5 = array[type - 1];
				for (int l = type - 1; l >= 1; l--)
				{
					array[l] = array[l - 1];
				}
				array[0] = value5;
			}
		}
		int num5 = 0;
		while (num5 < array.Length)
		{
			object o = array[num5];
			A_0.Push(o);
			num5++;
		}
	}

	public StackProgram()
	{
	}
}
