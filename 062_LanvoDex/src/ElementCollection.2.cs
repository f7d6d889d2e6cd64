/*
 * Keeps a Hashtable that maps element properties to integers, plus a shape style and a rectangle,
 * behind the BaseElement interface. Enumeration works only through GetEnumerator, which hands out
 * the Hashtable's own enumerator over its entries. The collection's own MoveNext, Reset and
 * Current throw InvalidOperationException. Most layout and font members return fixed neutral
 * values, and Location is the only member here that changes the rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ElementCollection : BaseElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// The rectangle starts empty, and Location only moves it, so its width and height stay zero
	/// here.
	/// </summary>
	internal ElementCollection()
	{
		this.propertyTable = new Hashtable();
		this.styles = new DrawingShape();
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

	internal override string Caption
	{
		get
		{
			return "";
		}
	}

	internal override float Padding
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
			// Midpoint of the bounds: X 10, Y 20, width 100 and height 40 give (60, 40).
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

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle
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

	internal override float ZoomFactor
	{
		get
		{
			return 1f;
		}
	}

	/// <summary>
	/// Yields DictionaryEntry pairs of ElementProperty key and int value, in the Hashtable's own
	/// order rather than insertion order.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return this.PropertyTable.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		int num = 10;
		// The collection is not its own cursor, so callers must go through GetEnumerator instead.
		throw new InvalidOperationException(PdfNamedAction.b("", num));
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		int num = 8;
		throw new InvalidOperationException(PdfNamedAction.b("", num));
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	/// <summary>
	/// Does nothing, so a visitor gets no output for this element.
	/// </summary>
	internal override void Accept(ElementVisitor A_0)
	{
	}

	internal void AddProperty(ElementProperty A_0, int A_1)
	{
		// Hashtable.Add throws ArgumentException when the same property is added twice and
		// ArgumentNullException for a null key.
		this.PropertyTable.Add(A_0, A_1);
	}

	internal DrawingShape Styles
	{
		get
		{
			return this.styles;
		}
		set
		{
			this.styles = value;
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
			int num = 16;
			throw new InvalidOperationException(PdfNamedAction.b("", num));
		}
	}

	internal override float Indent
	{
		get
		{
			return 0f;
		}
	}

	internal override bool IsItalic
	{
		get
		{
			return false;
		}
	}

	internal Hashtable PropertyTable
	{
		get
		{
			return this.propertyTable;
		}
	}

	private Hashtable propertyTable;

	private DrawingShape styles;

	private RectangleF bounds;
}
