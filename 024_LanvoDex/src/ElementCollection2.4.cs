/*
 * Represents a page element that holds a table of graphics paths, each mapped to an integer index,
 * instead of child elements. Enumerating it walks that table, so entries arrive in the hash
 * table's own order rather than insertion order. Its own IEnumerator members all throw, so callers
 * must get an enumerator through GetEnumerator. Most drawing properties return fixed values, and
 * only the location of its bounds can change.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementCollection2 : PageElementBase, IEnumerable, IEnumerator
{
	internal ElementCollection2()
	{
		this.table = new Hashtable();
		this.layout = new AxisLine();
		// Starts with zero size; SetLocation only moves it and SetBounds ignores its argument, so
		// the size stays zero and Center equals Location.
		this.bounds = RectangleF.Empty;
	}

	internal override PointF Location
	{
		get
		{
			return this.bounds.Location;
		}
	}

	internal override void SetLocation(PointF value)
	{
		this.bounds.Location = value;
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	internal override string Text
	{
		get
		{
			return "";
		}
	}

	internal override RectangleF EmptyBounds
	{
		get
		{
			return Rectangle.Empty;
		}
	}

	internal override void SetBounds(RectangleF value)
	{
	}

	internal override float Rotation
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
			RectangleF rectangleF = this.Bounds;
			return new PointF(rectangleF.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
		}
	}

	internal override float Opacity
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

	internal override string FontName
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
		// Returns the table's enumerator, whose Current is a DictionaryEntry with the path as key
		// and its index as value.
		return this.Table.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException("");
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	internal override void Apply(DrawingContext context)
	{
	}

	internal void Add2(GraphicsPath path, int index)
	{
		// Hashtable.Add throws on a null path or on a path already present, so each path can be
		// registered only once.
		this.Table.Add(path, index);
	}

	internal AxisLine Layout
	{
		get
		{
			return this.layout;
		}
	}

	internal void SetLayout(AxisLine value)
	{
		this.layout = value;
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
			throw new InvalidOperationException("");
		}
	}

	internal override float Padding
	{
		get
		{
			return 0f;
		}
	}

	internal override bool HasChildren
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
			return this.table;
		}
	}

	private RectangleF bounds;

	private AxisLine layout;

	private Hashtable table;
}
