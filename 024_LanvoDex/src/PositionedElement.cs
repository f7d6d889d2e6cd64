/*
 * Gives a block visitor a fixed placement rectangle around this element's children. The rectangle
 * is read once from the format attributes at construction. Accept brackets each child's Accept
 * between BeginPositioned and EndPositioned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

internal class PositionedElement : Block
{
	private RectangleF bounds;

	internal PositionedElement(FormatAttributes A_0) : base(A_0)
	{
		// Arguments follow RectangleF's x, y, width, height order; X=10, Y=20, Width=100,
		// Height=50 spans (10,20) to (110,70).
		this.bounds = new RectangleF((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.X), (float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Y), (float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width), (float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height));
	}

	internal override void Accept(BlockVisitor A_0)
	{
		A_0.BeginPositioned(this.bounds);
		IEnumerator enumerator = base.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Block block = (Block)enumerator.Current;
				block.Accept(A_0);
			}
		}
		finally
		{
			// Runs even if a child's Accept throws, but EndPositioned is then skipped.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		A_0.EndPositioned();
	}
}
