/*
 * Wraps a ChildItem as a layout element, forwarding location, frame, text and font queries to the
 * item while keeping its own cached bounds rectangle. The constructor copies the item's starting
 * rectangle into that cache and derives the style from the item's font flags. After that, only
 * Append and Reset change the cache. Append merges another run into this one. Enumeration, Split,
 * Join and Value are not supported and throw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun : ElementBase2, IEnumerable, IEnumerator
{
	private static float leading;

	private static float spacing;

	/// <summary>
	/// Read by Bounds, Width and Center; Frame reads the item directly, so SetFrame leaves this
	/// cache unchanged.
	/// </summary>
	private RectangleF bounds;

	private ChildItem item;

	private FontStyle fontStyle;

	internal TextRun(ChildItem A_0)
	{
		item = A_0;
		bounds = item.omm();
		InitStyle();
	}

	internal override void Draw(Canvas2 A_0)
	{
	}

	/// <summary>
	/// Only the bold and italic flags carry over from the item's font; other flags are dropped, and
	/// a flag value of zero gives Regular.
	/// </summary>
	private void InitStyle()
	{
		if ((int)item.oma().fzp() == 0)
		{
			fontStyle = FontStyle.Regular;
		}
		if ((item.oma().fzp() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if ((item.oma().fzp() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
	}

	[SpecialName]
	internal override PointF Location()
	{
		return item.omd();
	}

	[SpecialName]
	internal override void SetLocation(PointF A_0)
	{
		item.oma(A_0);
	}

	[SpecialName]
	internal override string Text()
	{
		return item.__nad57366865126e55649ecb23();
	}

	[SpecialName]
	internal override RectangleF Frame()
	{
		return item.__n37834f2f25762f23e1f74a53();
	}

	[SpecialName]
	internal override void SetFrame(RectangleF A_0)
	{
		item.oma(A_0);
	}

	internal void Append(TextRun A_0)
	{
		// Adds the other run's text and width to the item, then unions the rectangles: (0,0,10,5)
		// with (10,0,8,5) gives (0,0,18,5), so Width becomes 18.
		item.oma(A_0.Text(), A_0.Bounds().Width);
		bounds = RectangleF.Union(Bounds(), A_0.Bounds());
	}

	internal void Reset()
	{
		// Clears the item and empties the cached bounds, so Width returns 0 until the next Append.
		item.omr();
		bounds = default(RectangleF);
	}

	[SpecialName]
	internal override float FontSize()
	{
		return item.oma().fzu();
	}

	[SpecialName]
	internal FontInfo Font()
	{
		return item.oma();
	}

	[SpecialName]
	internal FontInfo FontReference()
	{
		return item.oma();
	}

	[SpecialName]
	internal override FontStyle Style()
	{
		return fontStyle;
	}

	[SpecialName]
	internal ArgbColor Parent()
	{
		return item.omb();
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		return bounds;
	}

	[SpecialName]
	internal override PointF Center()
	{
		// Midpoint of the cached bounds: (2,4,10,6) gives (7,7).
		RectangleF rectangleF = Bounds();
		return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	[SpecialName]
	internal override float Spacing()
	{
		return spacing;
	}

	[SpecialName]
	internal override float Leading()
	{
		return leading;
	}

	public override IEnumerator GetEnumerator()
	{
		// A run is treated as a leaf, so enumerating it fails; the message ends with this object's
		// ToString.
		throw new InvalidOperationException(Pdf3DActivation.b("\u0004\u0002\u0007\a\u0005\u0002\u000b\u0003\u0003", 3) + ToString());
	}

	public override bool Split()
	{
		throw new InvalidOperationException(Pdf3DActivation.b("\u0004\u0002\u0007\a\u0005\u0002\u000b\u0003\u0003", 14) + ToString());
	}

	public override void Join()
	{
		throw new InvalidOperationException(Pdf3DActivation.b("\u0004\u0002\u0007\a\u0005\u0002\u000b\u0003\u0003", 17) + ToString());
	}

	[SpecialName]
	internal override bool CanBreak()
	{
		return false;
	}

	[SpecialName]
	public override object Value()
	{
		throw new InvalidOperationException(Pdf3DActivation.b("\u0004\u0002\u0007\a\u0005\u0002\u000b\u0003\u0003", 4) + ToString());
	}

	[SpecialName]
	internal override float Width()
	{
		return Bounds().Width;
	}

	[SpecialName]
	internal override string FontName()
	{
		return item.oma().fzt();
	}

	[SpecialName]
	internal override bool IsVisible()
	{
		return true;
	}

	/// <summary>
	/// All runs share these values: leading 0.3 and spacing 1.
	/// </summary>
	static TextRun()
	{
		leading = 0.3f;
		spacing = 1;
	}
}
