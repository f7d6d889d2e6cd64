/*
 * Acts as a layout element whose only real geometry is a settable rectangle: location and centre
 * come from it, while the other metrics return fixed values. It also carries a table mapping paths
 * to integers and a replaceable drawing element. The public GetEnumerator walks that table's
 * entries, while the cursor's own MoveNext, Reset and Current throw instead of iterating.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementCursor : LayoutElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// Starts with an empty table, a fresh drawing element and an empty rectangle, so the location
	/// is (0,0) until SetPosition moves it.
	/// </summary>
	internal ElementCursor()
	{
		this.entries = new Hashtable();
		this.renderer = new DrawingElement();
		this.bounds = RectangleF.Empty;
	}

	internal override PointF IsEnabled()
	{
		return this.bounds.Location;
	}

	/// <summary>
	/// Moves the rectangle but keeps its size, so a zero-size rectangle stays zero-size.
	/// </summary>
	internal override void SetPosition(PointF A_0)
	{
		this.bounds.Location = A_0;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	internal override string Label()
	{
		return "";
	}

	internal override RectangleF GetArea()
	{
		return Rectangle.Empty;
	}

	internal override void SetArea(RectangleF A_0)
	{
	}

	internal override float Width()
	{
		return 0f;
	}

	/// <summary>
	/// Centre of the stored rectangle: for bounds at (10,20) sized 40x30 the anchor is (30,35).
	/// </summary>
	internal override PointF Anchor()
	{
		RectangleF rectangleF = this.Bounds();
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	internal override float Scale()
	{
		return 0f;
	}

	internal override FontStyle Style()
	{
		return FontStyle.Undefined;
	}

	internal override string Caption()
	{
		return "";
	}

	internal override float Opacity()
	{
		return 1f;
	}

	/// <summary>
	/// Yields DictionaryEntry items of the table in Hashtable order, not in the order AddEntry was
	/// called.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return this.GetEntries().GetEnumerator();
	}

	public override bool MoveNext()
	{
		// The cursor itself cannot be stepped; iteration has to go through the enumerator returned
		// by GetEnumerator.
		throw new InvalidOperationException(PdfNamedAction.DecryptString("ocɱ\u06f5Üh\uf6fcÚ쑸\ud7cb\ue5bbᯯ힜ǌǒ\ubdc0땀ﯴ눟", 14));
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.DecryptString("ocּե䡤뾫렙\ue11d벱䇉Ŗ\uf384", 11));
	}

	internal override void Render(SizedShape A_0)
	{
	}

	/// <summary>
	/// Hashtable.Add throws on a null path or a path already present, so each path can be
	/// registered only once.
	/// </summary>
	internal void AddEntry(GraphicsPath2 A_0, int A_1)
	{
		this.GetEntries().Add(A_0, A_1);
	}

	internal DrawingElement GetRenderer()
	{
		return this.renderer;
	}

	internal void SetRenderer(DrawingElement A_0)
	{
		this.renderer = A_0;
	}

	internal override bool IsSelected()
	{
		return false;
	}

	public override object Current { get {
		throw new InvalidOperationException(PdfNamedAction.DecryptString("ɴ\u1afcɞɘḞ\u001c歱峳", 9));
	} }

	internal override float Weight()
	{
		return 0f;
	}

	internal override bool IsVisible()
	{
		return false;
	}

	internal Hashtable GetEntries()
	{
		return this.entries;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator3();
	}

	object IEnumerator.Current
	{
		get
		{
			return this.Current;
		}
	}

	void IEnumerator.Reset()
	{
		this.Reset4();
	}

	/// <summary>
	/// Keys are the paths passed to AddEntry and values their integers.
	/// </summary>
	private Hashtable entries;

	private DrawingElement renderer;

	private RectangleF bounds;
}
