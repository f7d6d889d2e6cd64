/*
 * Lets a block visitor walk child blocks inside a rectangle, together with this element's format.
 * Accept calls BeginBounded, passes the same visitor to each child in enumeration order, then
 * calls EndBounded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

internal class BoundedElement : Block
{
	/// <summary>
	/// Stays empty until a caller assigns Bounds.
	/// </summary>
	private RectangleF bounds = RectangleF.Empty;

	internal RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	internal BoundedElement(FormatAttributes A_0) : base(A_0)
	{
	}

	internal override void Accept(BlockVisitor A_0)
	{
		A_0.BeginBounded(this.GetFormat(), this.Bounds);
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
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		A_0.EndBounded();
	}
}
