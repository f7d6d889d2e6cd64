/*
 * Wraps one element and, when constructed, caches the element's bounds and turns its
 * System.Drawing font style into the flow-document font style. Position, text and font values are
 * read from the element, while bounds, centre and width come from the cached rectangle. Merging
 * another instance passes that instance's text and width to the element and widens the cached
 * bounds to cover both. The visitor hook does nothing, and the enumerator members and ᜄ() throw
 * instead of stepping through anything.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using FlowFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class spr᭱ : sprὨ, IEnumerable, IEnumerator
{
	/// <summary>
	/// Set once in the static constructor and shared by every instance: 0.3 here and 1 for the
	/// scale below.
	/// </summary>
	private static float defaultRatio;

	private static float defaultScale;

	private sprṹ element;

	private RectangleF bounds;

	private FlowFontStyle fontStyle;

	internal spr᭱(sprṹ element)
	{
		this.element = element;
		this.bounds = this.element.ᜄ();
		this.InitializeFontStyle();
	}

	internal override void ᜀ(sprᰬ visitor)
	{
	}

	/// <summary>
	/// Only Bold and Italic are carried over, so a Bold | Underline source becomes just Bold.
	/// </summary>
	private void InitializeFontStyle()
	{
		FontStyle style = this.element.ᜐ().ᜂ();
		if (style == FontStyle.Regular)
		{
			this.fontStyle = FlowFontStyle.Regular;
		}
		if ((style & FontStyle.Bold) == FontStyle.Bold)
		{
			this.fontStyle |= FlowFontStyle.Bold;
		}
		if ((style & FontStyle.Italic) == FontStyle.Italic)
		{
			this.fontStyle |= FlowFontStyle.Italic;
		}
	}

	internal override PointF ᜂ()
	{
		return this.element.ᜀ();
	}

	internal override void ᜀ(PointF point)
	{
		this.element.ᜀ(point);
	}

	internal override string ᜋ()
	{
		return this.element.__n01485efd6a05ab365aec7ee8();
	}

	/// <summary>
	/// Bounds become the union of both rectangles, so (0,0,10,5) merged with (10,0,6,5) gives
	/// (0,0,16,5).
	/// </summary>
	internal void ᜀ(spr᭱ other)
	{
		this.element.ᜀ(other.ᜋ(), other.ᜆ().Width);
		RectangleF rectangleF = RectangleF.Union(this.ᜆ(), other.ᜆ());
		this.bounds = rectangleF;
	}

	internal void jiz()
	{
		this.element.ᜎ();
		// The cached bounds are reset to an empty rectangle at the origin.
		this.bounds = default(RectangleF);
	}

	internal override float ᜍ()
	{
		return this.element.ᜐ().ᜐ();
	}

	internal sprᶻ jja()
	{
		return this.element.ᜐ();
	}

	internal sprᶻ ᜁ()
	{
		return this.element.ᜐ();
	}

	internal override FlowFontStyle ᜈ()
	{
		return this.fontStyle;
	}

	internal sprḈ ᜇ()
	{
		return this.element.mzs();
	}

	internal override RectangleF ᜆ()
	{
		return this.bounds;
	}

	/// <summary>
	/// Centre of the cached bounds, so (2,4,10,6) gives (7,7).
	/// </summary>
	internal override PointF ᜑ()
	{
		RectangleF rectangleF = this.ᜆ();
		return new PointF(rectangleF.Width / 2f + this.ᜆ().X, this.ᜆ().Height / 2f + this.ᜆ().Y);
	}

	internal override float ᜐ()
	{
		return spr᭱.defaultScale;
	}

	internal override float ᜅ()
	{
		return spr᭱.defaultRatio;
	}

	public override IEnumerator __ndaa8f60f065c43639695d66b()
	{
		int num = 17;
		// Each throwing member builds its message from PdfResetAction.b with its own number,
		// followed by this object's ToString().
		throw new InvalidOperationException(PdfResetAction.b("", num) + this.ToString());
	}

	public override bool MoveNext()
	{
		int num = 2;
		throw new InvalidOperationException(PdfResetAction.b("", num) + this.ToString());
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		int num = 19;
		throw new InvalidOperationException(PdfResetAction.b("", num) + this.ToString());
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	internal override bool ᜎ()
	{
		return false;
	}

	public override object ᜄ()
	{
		int num = 13;
		throw new InvalidOperationException(PdfResetAction.b("", num) + this.ToString());
	}

	internal override float ᜉ()
	{
		return this.ᜆ().Width;
	}

	internal override string ᜏ()
	{
		return this.element.ᜐ().ᜀ();
	}

	internal override bool ᜊ()
	{
		return true;
	}

	static spr᭱()
	{
		spr᭱.defaultRatio = 0.3f;
		spr᭱.defaultScale = 1f;
	}
}
