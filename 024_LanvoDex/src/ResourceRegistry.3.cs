/*
 * Keeps a table that maps text elements to integers, along with a ShapeGroup and a bounding
 * rectangle, inside a layout element that is never drawn. Register fills the table, and
 * enumerating the registry walks the table's entries. The IEnumerator members implemented directly
 * on the registry all throw, so callers must use GetEnumerator. Most layout properties return
 * fixed neutral values.
 */
using System;
using System.Drawing;
using System.Collections;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
internal class ResourceRegistry : LayoutElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// Keyed by TextElement, with each value being the int passed to Register.
	/// </summary>
	private Hashtable entries;
	private ShapeGroup options;
	private RectangleF bounds;
	internal ResourceRegistry()
	{
		entries = new Hashtable();
		options = new ShapeGroup();
		bounds = RectangleF.Empty;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Position()
	{
		return bounds.Location;
	}
	/// <summary>
	/// Moves the rectangle without changing its size.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void Position(PointF A_0)
	{
		bounds.Location = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Bounds()
	{
		return bounds;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Label()
	{
		return "";
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Extent()
	{
		return Rectangle.Empty;
	}
	/// <summary>
	/// Setting the bounds does nothing, so only Position can change the rectangle.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void Bounds(RectangleF A_0)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Padding()
	{
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Center()
	{
		RectangleF rectangleF = Bounds();
		return new PointF((float)rectangleF.Width / 2f + Bounds().X, (float)Bounds().Height / 2f + Bounds().Y);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Rotation()
	{
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override FontStyle TextStyle()
	{
		return FontStyle.Undefined;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Name()
	{
		return "";
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Scale()
	{
		return 1f;
	}
	/// <summary>
	/// Yields the table's DictionaryEntry pairs in hash order, not in the order they were
	/// registered.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return Entries().GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	/// <summary>
	/// The registry is not its own cursor; iteration works only through GetEnumerator.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}
	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}
	public override void Reset()
	{
		throw new InvalidOperationException("");
	}
	void IEnumerator.Reset()
	{
		Reset();
	}
	internal override void Render(RenderContext A_0)
	{
	}
	/// <summary>
	/// Hashtable.Add throws ArgumentException if the same text element is registered twice.
	/// </summary>
	internal void Register(TextElement A_0, int A_1)
	{
		Entries().Add(A_0, A_1);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeGroup Options()
	{
		return options;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void Options(ShapeGroup A_0)
	{
		options = A_0;
	}
	/// <summary>
	/// Always reports invisible, and Render draws nothing.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible()
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object Current()
	{
		throw new InvalidOperationException("");
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Indent()
	{
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsLocked()
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Hashtable Entries()
	{
		return entries;
	}
}
