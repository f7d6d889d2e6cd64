/*
 * Lays out a horizontal run of text pieces. Each added piece is placed at the running cursor,
 * which then advances by the piece's value, and the extent follows the cursor. CreateSpanLayout
 * gathers the pieces' drawables into one element shifted along x by Offset.
 */
using System;

internal abstract class LayoutSpanBase : LayoutNode
{
	private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

	private readonly LayoutBox2 layout = new LayoutBox2();

	private double extent;

	private double cursor;

	private double offset;

	[System.Runtime.CompilerServices.SpecialName]
	public abstract LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType();

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.ArrayList Items()
	{
		// The live list is returned. Adding to it directly skips the cursor, extent and layout
		// updates done by AddChild.
		return items;
	}

	public DrawingElement CreateSpanLayout()
	{
		DrawingElement obj = new DrawingElement();
		System.Collections.IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				TextPiece piece = (TextPiece)enumerator.Current;
				TextRun5 obj2 = piece.__n4fc82b26aecb47d2868c4efb();
				// Pieces that yield no drawable are skipped rather than added as null.
				if (obj2 != null)
				{
					obj.hvf((IDrawable)obj2);
				}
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
		obj.Next(new TransformMatrix());
		// Offset becomes the x value with a y of 0 on the fresh transform.
		obj.Source().agyn((float)Offset(), 0f);
		return obj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Offset()
	{
		return offset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(double A_0)
	{
		offset = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Cursor()
	{
		return cursor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IRectangle4 Layout()
	{
		return layout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Extent()
	{
		return extent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetExtent(double A_0)
	{
		// A later AddChild resets the extent to the cursor, replacing any value set here.
		extent = A_0;
	}

	public override string ToString()
	{
		return string.Concat(Items().ToArray());
	}

	public void AddChild(TextPiece A_0)
	{
		A_0.__n4b227777d4dd1fc61c6f884f(Cursor());
		// Pieces with values 10 and 15 are placed at 0 and 10, leaving the cursor and the extent
		// at 25.
		cursor += A_0.__n2c624232cdd221771294dfbb();
		extent = cursor;
		layout.agwe((IRectangle4)A_0);
		items.Add(A_0);
	}
}
