/*
 * Renders a node with a rectangle bound, RectangleF.Empty by default. Render passes hqx() and
 * Bounds to the visitor's opening call, forwards the visitor to each child in order, and then
 * makes the closing call.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ShapeElement : Node
{
	internal RectangleF Bounds
	{
		get
		{
			return this.pil;
		}
		set
		{
			this.pil = value;
		}
	}

	internal ShapeElement(ParentContext parent) : base(parent)
	{
		this.pil = RectangleF.Empty;
	}

	internal override void Render(Visitor visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(this.hqx(), this.Bounds);
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Node child = (Node)enumerator.Current;
				child.__n5feceb66ffc86f38d952786c(visitor);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		visitor.__ne7f6c011776e8db7cd330b54();
	}
}
