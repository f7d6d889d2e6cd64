/*
 * Represents a layout element whose content is a hashtable mapping GraphicsState keys to integers,
 * along with a DrawingGroup format and a rectangle of which only the location can change. Its text
 * and metric properties return fixed neutral values such as an empty caption, zero spacing and a
 * scale of 1. Enumerating it walks the hashtable. MoveNext, Reset and Value throw, so callers must
 * get an enumerator from GetEnumerator rather than step the block itself.
 */
using System.Collections;
using System.Drawing;
internal class LayoutBlock : LayoutElement, IEnumerable, IEnumerator
{
	private RectangleF bounds;

	private DrawingGroup format;

	private Hashtable entries;

	internal LayoutBlock()
	{
		entries = new Hashtable();
		format = new DrawingGroup();
		// Only Location is assigned afterwards, so width and height stay zero.
		bounds = System.Drawing.RectangleF.Empty;
	}

	internal override System.Drawing.PointF Location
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

	internal override System.Drawing.RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal override string Caption
	{
		get
		{
			return "";
		}
	}

	internal override System.Drawing.RectangleF Area
	{
		get
		{
			return System.Drawing.Rectangle.Empty;
		}
		set
		{
		}
	}

	internal override float Spacing
	{
		get
		{
			return 0f;
		}
	}

	internal override System.Drawing.PointF Center
	{
		get
		{
			// With zero size the centre equals Location: a location of (10, 20) gives (0/2 + 10,
			// 0/2 + 20) = (10, 20).
			System.Drawing.RectangleF rectangleF = Bounds;
			return new System.Drawing.PointF(rectangleF.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
		}
	}

	internal override float Baseline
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
		// Items come out as DictionaryEntry pairs in the hashtable's own unspecified order.
		return Entries.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((LayoutElement)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new System.InvalidOperationException("");
	}

	bool IEnumerator.MoveNext()
	{
		return ((LayoutElement)this).MoveNext();
	}

	public override void Reset()
	{
		throw new System.InvalidOperationException("");
	}

	void IEnumerator.Reset()
	{
		((LayoutElement)this).Reset();
	}

	internal override void Apply(RenderContext A_0)
	{
	}

	internal void RegisterChild(GraphicsState A_0, int A_1)
	{
		// Hashtable.Add throws ArgumentException for a key already present and
		// ArgumentNullException for a null key.
		Entries.Add(A_0, A_1);
	}

	internal DrawingGroup Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	internal override bool IsEmpty
	{
		get
		{
			return false;
		}
	}

	public override object Value
	{
		get
		{
			throw new System.InvalidOperationException("");
		}
	}

	internal override float Weight
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsFixed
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
