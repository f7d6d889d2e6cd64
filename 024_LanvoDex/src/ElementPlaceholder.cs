/*
 * Models an element that draws nothing: it holds a rectangle for its position, an AxisLabel
 * context and a Hashtable that maps brushes to indexes. It answers the ElementEnumerator queries
 * with fixed neutral values: empty label and caption, zero rotation, spacing and padding, and
 * scale 1. Enumerating it walks the Hashtable through Attributes(). Its own MoveNext, Reset and
 * Current throw InvalidOperationException, so callers must go through GetEnumerator and cannot use
 * the object as its own cursor.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;


internal partial class ElementPlaceholder : ElementEnumerator, IEnumerable, IEnumerator
{
	#region constructors and destructors

	/// <summary>
	/// Every field gets a value here, so Attributes(), Context() and Bounds() can be used right
	/// after construction without null checks.
	/// </summary>
	internal ElementPlaceholder()
	{
		this.hcr = new Hashtable();
		this.hcq = new AxisLabel();
		this.hcp = RectangleF.Empty;
	}

	#endregion //constructors and destructors

	#region enumeration

	public override System.Collections.IEnumerator GetEnumerator()
	{
		// The Hashtable enumerator yields DictionaryEntry items, each with a registered brush as
		// key and its index as value, in no set order.
		return this.Attributes().GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}

	bool System.Collections.IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	void System.Collections.IEnumerator.Reset()
	{
		this.Reset();
	}

	#endregion //IEnumerable.GetEnumerator, IEnumerator.Current, IEnumerator.MoveNext, IEnumerator.Reset

	#region implemented abstract members of ElementEnumerator

	internal override PointF Location()
	{
		return this.hcp.Location;
	}

	internal override void SetLocation(PointF location)
	{
		// hcp is a field, so setting Location on it changes the stored rectangle in place; if the
		// struct were read through a property, the change would be made to a copy and lost.
		this.hcp.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return this.hcp;
	}

	internal override string Label()
	{
		return "";
	}

	internal override RectangleF Area()
	{
		return Rectangle.Empty;
	}

	internal override void SetBounds(RectangleF bounds)
	{
		// The stored rectangle is left unchanged here; within this class only SetLocation changes
		// it, so its size stays empty.
		return;
	}

	internal override float Rotation()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		// Adds half the width and height to the corner, so bounds at (10, 20) of size 40 by 30
		// give a center of (30, 35).
		RectangleF rectangleF = Bounds();
		return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Spacing()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Caption()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1f;
	}

	#endregion //ElementEnumerator

	#region methods

	internal override void ApplyStyle(sprὦ target)
	{
		return;
	}

	internal void Register(Brush brush, int index)
	{
		// Hashtable.Add throws ArgumentException if the brush is already registered and
		// ArgumentNullException if it is null, so each brush can be registered at most once.
		this.Attributes().Add(brush, index);
	}

	#endregion // methods

	#region context

	internal AxisLabel Context()
	{
		return this.hcq;
	}

	internal void SetContext(AxisLabel context)
	{
		this.hcq = context;
	}

	#endregion // context

	#region members

	internal override bool IsReadOnly()
	{
		return false;
	}

	public override object Current()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	internal override float Padding()
	{
		return 0f;
	}

	internal override bool IsHidden()
	{
		return false;
	}

	internal Hashtable Attributes()
	{
		return this.hcr;
	}

	#endregion // members
}
