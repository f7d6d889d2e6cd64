/*
 * An ElementGroup is a flow element with no text or drawing of its own. It holds an attribute
 * table keyed by AttributeKey and a LayoutManager, and it reports fixed neutral values for label,
 * style, angle, padding and scale. Enumerating it walks the attribute table, while its own
 * IEnumerator members throw.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ElementGroup : FlowElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// Maps AttributeKey to the int values added through AddEntry. GetEnumerator hands out this
	/// table's enumerator, so a foreach over the group yields DictionaryEntry pairs.
	/// </summary>
	private Hashtable attributes;

	private LayoutManager layout;

	/// <summary>
	/// Starts as RectangleF.Empty, and only its location is ever changed here, so the size stays 0
	/// by 0.
	/// </summary>
	private RectangleF bounds;

	internal ElementGroup()
	{
		attributes = new Hashtable();
		layout = new LayoutManager();
		bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return bounds.Location;
	}

	internal override void SetLocation(PointF location)
	{
		bounds.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Label()
	{
		return "";
	}

	internal override float Padding()
	{
		return 0f;
	}

	/// <summary>
	/// Gives the midpoint of the bounds: for bounds at (10, 20) sized 40 by 30, the result is (30,
	/// 35).
	/// </summary>
	internal override PointF Center()
	{
		RectangleF area = Bounds();
		return new PointF(area.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Angle()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Title()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		return Attributes().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// The group cannot act as its own cursor, so callers must use GetEnumerator, which returns the
	/// attribute table's enumerator.
	/// </summary>
	public override bool MoveNext()
	{
		int key = 17;
		throw new InvalidOperationException(PdfNamedAction.b("", key));
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		int key = 6;
		throw new InvalidOperationException(PdfNamedAction.b("", key));
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override void Draw(RenderContext context)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException if the key is already present, so each key can be
	/// added only once.
	/// </summary>
	internal void AddEntry(AttributeKey key, int value)
	{
		Attributes().Add(key, value);
	}

	internal LayoutManager Layout()
	{
		return layout;
	}

	internal void SetLayout(LayoutManager value)
	{
		layout = value;
	}

	internal override bool IsCollapsed()
	{
		return false;
	}

	public override object Current
	{
		get
		{
			int key = 4;
			throw new InvalidOperationException(PdfNamedAction.b("", key));
		}
	}

	internal override float Indent()
	{
		return 0f;
	}

	internal override bool IsItalic()
	{
		return false;
	}

	internal Hashtable Attributes()
	{
		return attributes;
	}
}
