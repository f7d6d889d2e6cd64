/*
 * Holds integer values keyed by StyleKey in a Hashtable, alongside an ElementStyle, as a layout
 * element that draws nothing. Enumeration goes through GetEnumerator, which hands out the
 * hashtable's own enumerator. The object's own MoveNext, Reset and Current always throw, so
 * callers cannot use it as its own enumerator. Position comes from one bounds rectangle, and every
 * other layout property returns a fixed neutral value.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementCollection : LayoutElement, IEnumerable, IEnumerator
{
	private Hashtable entries;

	private ElementStyle properties;

	private RectangleF bounds;

	public override IEnumerator GetEnumerator()
	{
		// Yields the table's DictionaryEntry items, in whatever order the Hashtable keeps, not in
		// the order they were added.
		return this.Entries.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		// Always throws, as do Reset and Current, so a foreach over this object must go through
		// GetEnumerator.
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ٚٙػٺٽ\u077f\u05c1ۢله٦٧ٰٰ\u05ef\u0606\u0616ٰٯٺܼܮݧ段रউ঳਷८ೣ೦೮൲", 16));
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ٚٙػٺٽ\u077f\u05c1ۢله٦٧ٰٰ\u05ef\u0606\u0616ٰٯٺܼܮݧ段रউ঳਷८ೣ೦೮൲", 17));
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	internal override void Draw(Canvas canvas)
	{
	}

	internal ElementCollection()
	{
		this.entries = new Hashtable();
		this.properties = new ElementStyle();
		// Bounds start empty, and nothing here sets a size, so only the position ever changes.
		this.bounds = RectangleF.Empty;
	}

	internal override PointF Location
	{
		get
		{
			return this.bounds.Location;
		}
		set
		{
			// Writing to the field directly changes the stored struct; writing through a property
			// that returns a copy would be lost.
			this.bounds.Location = value;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
	}

	internal override string Label
	{
		get
		{
			return "";
		}
	}

	internal override float Margin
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
			SizeF size = this.Bounds.Size;
			// For bounds at (10, 20) with size 40 by 8, the centre is (30, 24).
			return new PointF(size.Width / 2f + this.Bounds.X, this.Bounds.Height / 2f + this.Bounds.Y);
		}
	}

	internal override float Offset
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

	internal void AddEntry(StyleKey key, int value)
	{
		// Hashtable.Add throws ArgumentException for a key already present, and throws for a null
		// key.
		this.Entries.Add(key, value);
	}

	internal Hashtable Entries
	{
		get
		{
			return this.entries;
		}
	}

	internal ElementStyle Properties
	{
		get
		{
			return this.properties;
		}
		set
		{
			this.properties = value;
		}
	}

	internal override bool IsFixed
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
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ٚٙػٺٽ\u077f\u05c1ۢله٦٧ٰٰ\u05ef\u0606\u0616ٰٯٺܼܮݧ段रউ঳਷८ೣ೦೮൲", 7));
		}
	}

	internal override float Thickness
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
}
