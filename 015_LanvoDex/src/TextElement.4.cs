/*
 * A non-drawing layout element that stores a table of ElementKey-to-integer entries plus a
 * ShapeBuilder, and reports mostly neutral metrics. It has no text or name, zero widths and
 * heights, a fill ratio of 1, and bounds that start empty, so anchor and centroid begin at (0, 0).
 * GetEnumerator hands out an enumerator over the entries table, so a foreach yields
 * DictionaryEntry pairs. The element's own MoveNext, Reset and Current always throw, so it must
 * never be used directly as the enumerator.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.Packages.Packaging;
using LanvoDex.Exceptions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.Actions;

internal class TextElement : LayoutElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// Keyed by ElementKey; each value is the int passed to AddEntry.
	/// </summary>
	private Hashtable entries;

	private ShapeBuilder format;

	private RectangleF bounds;

	internal TextElement()
	{
		entries = new Hashtable();
		format = new ShapeBuilder();
		bounds = RectangleF.Empty;
	}

	internal override PointF Anchor()
	{
		return bounds.Location;
	}

	/// <summary>
	/// Moves the bounds without changing their size.
	/// </summary>
	internal override void SetAnchor(PointF A_0)
	{
		bounds.Location = A_0;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Text()
	{
		return "";
	}

	internal override float AverageWidth()
	{
		return 0f;
	}

	internal override PointF Centroid()
	{
		RectangleF rectangleF = Bounds();
		// The centre of the bounds; for bounds at (10, 20) sized 40 by 8 it is (30, 24).
		return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float AverageHeight()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Name()
	{
		return "";
	}

	internal override float FillRatio()
	{
		return 1f;
	}

	/// <summary>
	/// Enumerates the Hashtable, not this object, so the throwing members below are not reached
	/// through foreach.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return Entries().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	/// <summary>
	/// Always throws; enumeration must go through GetEnumerator.
	/// </summary>
	public override bool MoveNext()
	{
		int key = 1;
		throw new InvalidOperationException(PdfNamedAction.b("ﾒﾝ逐ﾬﾌﾞ蔦ﾆﾄ襦ﾉﾄﾑ", key));
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		int key = 12;
		throw new InvalidOperationException(PdfNamedAction.b("ﾆﾄﾑﾘ那ﾕﾅﾙ覜ﾋﾅﾅءﾒﾀﾊﾞء褥はｺ苍ﾌﾚﾉﾉ諯ﾆﾞﾓﾓ褥は複ﾈﾇﾓく", key));
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	/// <summary>
	/// Draws nothing.
	/// </summary>
	internal override void Render(ElementVisitor A_0)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException when the key is already present, and
	/// ArgumentNullException when the key is null.
	/// </summary>
	internal void AddEntry(ElementKey A_0, int A_1)
	{
		Entries().Add(A_0, A_1);
	}

	internal ShapeBuilder Format()
	{
		return format;
	}

	/// <summary>
	/// Replaces the builder held by this element.
	/// </summary>
	internal void Format(ShapeBuilder A_0)
	{
		format = A_0;
	}

	internal override bool IsTerminal()
	{
		return false;
	}

	public override object Current()
	{
		int key = 1;
		throw new InvalidOperationException(PdfNamedAction.b("ﾬﾒ逬ﾩﾭﾏł蔮ﾛﾇﾅ褡ﾏﾇﾓﾓ速﨟螴ﾋﾍﾛ複ﾈﾇﾓく", key));
	}

	internal override float MaxWidth()
	{
		return 0f;
	}

	internal override bool IsGroup()
	{
		return false;
	}

	internal Hashtable Entries()
	{
		return entries;
	}
}
