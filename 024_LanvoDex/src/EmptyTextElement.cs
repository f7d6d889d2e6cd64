/*
 * Represents text that has no content. Every position, size and font getter returns a fixed
 * neutral value, the location setter and Paint do nothing, and Location and Origin both return the
 * same shared point. All four enumeration members throw InvalidOperationException with a message
 * made of a PdfNamedAction.DecryptString result followed by ToString(). The explicit IEnumerable
 * and IEnumerator members cast to TextElement and call the virtual override, so they reach the
 * throwing methods here too, and no enumeration path over this element yields an item.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal	partial class	EmptyTextElement
:	TextElement
,	IEnumerable
,	IEnumerator
{
	/// <summary>
	/// Both shared fields start as the all-zero default point and rectangle, and nothing in this
	/// class changes them afterwards.
	/// </summary>
	static EmptyTextElement()
	{
		EmptyTextElement.emptyLocation = default(PointF);
		EmptyTextElement.emptyBounds = default(RectangleF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Location()
	{
		return emptyLocation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void Location(PointF location)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Bounds()
	{
		return emptyBounds;
	}

	internal override void Paint(Painter painter)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float FontSize()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Origin()
	{
		return emptyLocation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float HorizontalScale()
	{
		// Returns one rather than zero because one is the identity scale, while spacing and font
		// size report zero.
		return 1f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float CharacterSpacing()
	{
		return 0f;
	}

	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.DecryptString("", 5), this.ToString()));
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		// Casting to the base still dispatches to the virtual override above, which throws.
		return ((TextElement)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.DecryptString("", 4), this.ToString()));
	}

	bool System.Collections.IEnumerator.MoveNext()
	{
		return ((TextElement)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.DecryptString("", 19), this.ToString()));
	}

	void System.Collections.IEnumerator.Reset()
	{
		((TextElement)this).Reset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVertical()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CurrentItem()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.DecryptString("", 16), this.ToString()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float WordSpacing()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsHidden()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string FontName()
	{
		return "";
	}
}
