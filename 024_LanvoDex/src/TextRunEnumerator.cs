/*
 * Wraps one text element as a layout item. Position, bounds, content and font queries are
 * forwarded to the element, while the item keeps its own cached bounds and a style computed once
 * at construction. Merging another run appends that run's text and width to the element and grows
 * the cached bounds to the union of both. Every enumeration member throws, so the item cannot be
 * iterated. Scale and threshold are statics shared by all instances.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextRunEnumerator : LayoutItem, IEnumerable, IEnumerator
{
	/// <summary>
	/// Holds the element's bounds as read at construction. After that it changes only through
	/// merging or ClearBounds; the bounds setter writes to the element alone, so Bounds and
	/// CurrentBounds can differ.
	/// </summary>
	private RectangleF currentBounds;

	private TextElement2 textElement;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	/// <summary>
	/// Shared by every instance. Both values are set in the static constructor: threshold 0.3 and
	/// scale 1.
	/// </summary>
	internal static float threshold;

	internal static float scale;

	internal TextRunEnumerator(TextElement2 element)
	{
		textElement = element;
		currentBounds = textElement.jbd();
		ApplyFontStyle();
	}

	internal override void __n5feceb66ffc86f38d952786c(PageSizeItem item)
	{
		return;
	}

	/// <summary>
	/// Translates the drawing style flags into page-element flags. Regular is assigned only when no
	/// flags are set; Bold and Italic are ORed in, so Bold|Italic yields both. Underline and
	/// strikeout are not carried over.
	/// </summary>
	private void ApplyFontStyle()
	{
		if (textElement.jaq().zag() == FontStyle.Regular)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
		}
		if ((textElement.jaq().zag() & FontStyle.Bold) == FontStyle.Bold)
		{
			fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
		}
		if ((textElement.jaq().zag() & FontStyle.Italic) == FontStyle.Italic)
		{
			fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
		}
	}

	internal override PointF __n4e07408562bedb8b60ce05c1()
	{
		return textElement.jat();
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF location)
	{
		textElement.jaq(location);
	}

	internal override string Content()
	{
		return textElement.__n482d9673cfee5de391f97fde();
	}

	internal override RectangleF Bounds()
	{
		return textElement.__n9537f32ec7599e1ae953af6c();
	}

	internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		textElement.jaq(bounds);
	}

	/// <summary>
	/// Content and width go to the element first, then the cached bounds widen. For example,
	/// {0,0,10,5} merged with {10,0,8,5} gives {0,0,18,5}.
	/// </summary>
	internal void __n5feceb66ffc86f38d952786c(TextRunEnumerator other)
	{
		textElement.jaq(other.Content(), other.CurrentBounds().Width);
		currentBounds = RectangleF.Union(CurrentBounds(), other.CurrentBounds());
	}

	/// <summary>
	/// Calls jbj on the element and resets the cached bounds to an empty rectangle at 0,0.
	/// </summary>
	internal void ClearBounds()
	{
		textElement.jbj();
		currentBounds = default(RectangleF);
	}

	internal override float FontSize()
	{
		return textElement.jaq().zal();
	}

	internal FontDescriptor2 GetFont()
	{
		return textElement.jaq();
	}

	internal FontDescriptor2 FontValue()
	{
		return textElement.jaq();
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return fontStyle;
	}

	internal ArgbColor Container()
	{
		return textElement.jar();
	}

	internal override RectangleF CurrentBounds()
	{
		return currentBounds;
	}

	/// <summary>
	/// Uses the cached bounds, so {2,4,10,6} gives (7,7).
	/// </summary>
	internal override PointF Center()
	{
		RectangleF rectangleF = CurrentBounds();
		return new PointF(rectangleF.Width / 2f + CurrentBounds().X, rectangleF.Height / 2f + CurrentBounds().Y);
	}

	internal override float Scale()
	{
		return scale;
	}

	internal override float Threshold()
	{
		return threshold;
	}

	/// <summary>
	/// Iteration is unsupported. Each enumeration member throws with the item's ToString text.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException("调用 GetEnumerator出现错误 " + ToString());
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("调用 MoveNext出现错误 " + ToString());
	}

	public override void Reset()
	{
		throw new InvalidOperationException("调用 Reset出现错误 " + ToString());
	}

	internal override bool IsEmpty()
	{
		return false;
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException("调用 Current出现错误 " + ToString());
		}
	}

	/// <summary>
	/// Width comes from the cached bounds, so it reflects merges but not the bounds setter.
	/// </summary>
	internal override float Width()
	{
		return CurrentBounds().Width;
	}

	internal override string FontName()
	{
		return textElement.jaq().zak();
	}

	internal override bool IsValid()
	{
		return true;
	}

	static TextRunEnumerator()
	{
		threshold = 0.3f;
		scale = 1f;
	}
}
