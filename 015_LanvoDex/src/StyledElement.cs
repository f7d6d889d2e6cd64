/*
 * A layout element that holds only a position, a style node and a table mapping bitmap data to
 * integers, with fixed neutral values for its text, font and scale properties. Enumerating it
 * walks ElementIndex, while its own IEnumerator members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class StyledElement : LayoutItem2, IEnumerable, IEnumerator
{
	/// <summary>
	/// Starts empty; only Location can change it here, so the size stays zero.
	/// </summary>
	private RectangleF bounds;

	private Node2 style;

	private Hashtable elementIndex;

	internal StyledElement()
	{
		elementIndex = new Hashtable();
		style = new Node2();
		bounds = RectangleF.Empty;
	}

	internal override PointF Location
	{
		get
		{
			return bounds.Location;
		}
		set
		{
			bounds.Location = value;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal override string Label
	{
		get
		{
			return "";
		}
	}

	internal override float FontSize
	{
		get
		{
			return 0f;
		}
	}

	internal override PointF Center
	{
		get
		{
			RectangleF rectangleF = Bounds;
			// A rectangle at (10, 20) sized 40 by 30 gives (30, 35).
			return new PointF(rectangleF.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
		}
	}

	internal override float Margin
	{
		get
		{
			return 0f;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyleSetting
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
	/// Yields DictionaryEntry pairs in hashtable order, not insertion order.
	/// </summary>
	public override IEnumerator GetEnumerator2()
	{
		return ElementIndex.GetEnumerator();
	}

	/// <summary>
	/// The element is not its own cursor; use GetEnumerator2 instead.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}

	public override void Reset()
	{
		throw new InvalidOperationException("");
	}

	internal override void Render(Document A_0)
	{
	}

	internal void AddElement(BitmapData2 A_0, int A_1)
	{
		// Hashtable.Add throws ArgumentException when an equal key is already present.
		ElementIndex.Add((object)A_0, (object)A_1);
	}

	internal Node2 Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	internal override bool IsReadOnly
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
			throw new InvalidOperationException("");
		}
	}

	internal override float Offset
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsUnderlined
	{
		get
		{
			return false;
		}
	}

	internal Hashtable ElementIndex
	{
		get
		{
			return elementIndex;
		}
	}
}
