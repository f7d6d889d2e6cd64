/*
 * Stands in the page as an element that holds a table mapping Anchor keys to integer values, added
 * through AddEntry. Its geometry comes only from its bounds field, and its other display
 * properties are fixed defaults. It enumerates over its table's entries, while its own IEnumerator
 * members always throw.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ShapeCursor : DocumentElement, IEnumerable, IEnumerator
{
	private Hashtable entries;

	private RectangleF bounds;

	private FigureData format;

	internal ShapeCursor()
	{
		this.entries = new Hashtable();
		this.bounds = RectangleF.Empty;
		this.format = new FigureData();
	}

	internal override PointF Location
	{
		get
		{
			return this.bounds.Location;
		}
		// Moving the location shifts the stored rectangle and keeps its size.
		set
		{
			this.bounds.Location = value;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
		// Assignments are discarded, so only setting Location changes the bounds.
		set
		{
		}
	}

	internal override string Label
	{
		get
		{
			return "";
		}
	}

	internal override RectangleF DefaultBounds
	{
		get
		{
			return Rectangle.Empty;
		}
	}

	internal override float Rotation
	{
		get
		{
			return 0f;
		}
	}

	/// <summary>
	/// The midpoint of the bounds: for bounds at (10, 20) sized 40 by 30, the center is (30, 35).
	/// </summary>
	internal override PointF Center
	{
		get
		{
			RectangleF rectangleF = this.Bounds;
			return new PointF(rectangleF.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
		}
	}

	internal override float Margin
	{
		get
		{
			return 0f;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Emphasis
	{
		get
		{
			return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
	}

	internal override string Caption
	{
		get
		{
			return "";
		}
	}

	internal override float Scale
	{
		get
		{
			return 1f;
		}
	}

	/// <summary>
	/// Enumerating yields the Hashtable's DictionaryEntry pairs, not layout items.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return this.Table.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	/// <summary>
	/// The element cannot act as its own cursor. Callers must use GetEnumerator instead.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 6));
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	internal override void Render(RenderContext A_0)
	{
	}

	/// <summary>
	/// Hashtable.Add throws when the same anchor is added twice.
	/// </summary>
	internal void AddEntry(Anchor A_0, int A_1)
	{
		this.Table.Add(A_0, A_1);
	}

	internal FigureData Format
	{
		get
		{
			return this.format;
		}
		set
		{
			this.format = value;
		}
	}

	internal override bool IsHidden
	{
		get
		{
			return false;
		}
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 15));
		}
	}

	internal override float Indent
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsLocked
	{
		get
		{
			return false;
		}
	}

	internal Hashtable Table
	{
		get
		{
			return this.entries;
		}
	}
}
