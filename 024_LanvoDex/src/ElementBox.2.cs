/*
 * Acts as an element that carries a table of graphics paths mapped to integers, plus an AxisPart
 * layout, rather than drawable content. Apart from Location, Bounds and Center, its overridden
 * properties return fixed neutral values, and Render and SetBounds do nothing. Enumerating it
 * walks the Entries hashtable, while MoveNext, Reset and Current throw, so callers must go through
 * GetEnumerator.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementBox : Element, IEnumerable, IEnumerator
{
	/// <summary>
	/// Starts as RectangleF.Empty and only its location is ever changed, because SetBounds ignores
	/// its argument, so width and height stay zero.
	/// </summary>
	private RectangleF bounds;

	private AxisPart layout;

	private Hashtable entries;

	internal ElementBox()
	{
		entries = new Hashtable();
		layout = new AxisPart();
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

	internal override string Text
	{
		get
		{
			return "";
		}
	}

	internal override RectangleF Padding
	{
		get
		{
			return Rectangle.Empty;
		}
	}

	internal override void SetBounds(RectangleF value)
	{
	}

	internal override float Opacity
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
			RectangleF box = Bounds;
			// With zero size the center equals Location; for example a box at (10, 20) of size 0
			// by 0 yields (10, 20).
			return new PointF(box.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
		}
	}

	internal override float Rotation
	{
		get
		{
			return 0f;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
	}

	internal override string Name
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

	public override IEnumerator GetEnumerator()
	{
		// Yields DictionaryEntry items whose Key is the registered path and whose Value is its
		// integer, in Hashtable order, which is not insertion order.
		return Entries.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((Element)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}

	bool IEnumerator.MoveNext()
	{
		return ((Element)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}

	void IEnumerator.Reset()
	{
		((Element)this).Reset();
	}

	internal override void Render(RenderContext context)
	{
	}

	internal void Register(IGraphicsPath path, int value)
	{
		// Hashtable.Add throws if the same path is registered twice or if the path is null.
		Entries.Add(path, value);
	}

	internal AxisPart Layout
	{
		get
		{
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	internal override bool IsEmpty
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
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
	}

	internal override float Weight
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsHidden
	{
		get
		{
			return false;
		}
	}

	internal Hashtable Entries
	{
		get
		{
			return entries;
		}
	}
}
