/*
 * Holds a Hashtable that maps spr᪼ keys to int values, along with one sprᷙ format and a bounds
 * rectangle. Most of the cu overrides return fixed values: empty strings, zero, 1, false or an
 * undefined font style. Iteration goes through the Hashtable's own enumerator, so callers receive
 * DictionaryEntry items. Calling MoveNext, Reset or ᜄ on the group itself throws
 * InvalidOperationException, so callers must go through GetEnumerator.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class IndexedElementGroup : cu, IEnumerable, IEnumerator
{
	private Hashtable elementIndexes;

	private sprᷙ format;

	private RectangleF bounds;

	internal IndexedElementGroup()
	{
		this.elementIndexes = new Hashtable();
		this.format = new sprᷙ();
		this.bounds = RectangleF.Empty;
	}

	internal override PointF ᜂ()
	{
		return this.bounds.Location;
	}

	internal override void ᜀ(PointF A_0)
	{
		// Only the location changes; the size is kept, so bounds that start empty keep zero width
		// and height.
		this.bounds.Location = A_0;
	}

	internal override RectangleF ᜆ()
	{
		return this.bounds;
	}

	internal override string ᜋ()
	{
		return "";
	}

	internal override float ᜅ()
	{
		return 0f;
	}

	internal override PointF ᜑ()
	{
		RectangleF rectangle = this.ᜆ();
		// Returns the centre of the bounds: bounds (10, 20, 40, 8) give (10 + 20, 20 + 4) = (30,
		// 24), and empty bounds give (0, 0).
		return new PointF(rectangle.Width / 2f + this.ᜆ().X, this.ᜆ().Height / 2f + this.ᜆ().Y);
	}

	internal override float ᜍ()
	{
		return 0f;
	}

	internal override PageFontStyle ᜈ()
	{
		return PageFontStyle.Undefined;
	}

	internal override string ᜏ()
	{
		return "";
	}

	internal override float ᜐ()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		return this.GetElementIndexes().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.b("", 19));
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.b("", 15));
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	internal override void ᜀ(sprᱫ A_0)
	{
	}

	internal void AddElement(spr᪼ A_0, int A_1)
	{
		// Hashtable.Add throws ArgumentException when the same element is added twice, and
		// ArgumentNullException when the element is null.
		this.GetElementIndexes().Add(A_0, A_1);
	}

	internal sprᷙ GetFormat()
	{
		return this.format;
	}

	internal void SetFormat(sprᷙ A_0)
	{
		this.format = A_0;
	}

	internal override bool ᜎ()
	{
		return false;
	}

	public override object ᜄ()
	{
		throw new InvalidOperationException(PdfNamedAction.b("", 18));
	}

	internal override float ᜉ()
	{
		return 0f;
	}

	internal override bool ᜊ()
	{
		return false;
	}

	internal Hashtable GetElementIndexes()
	{
		return this.elementIndexes;
	}
}
