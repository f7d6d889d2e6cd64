/*
 * Adapts a PageRun to the element API. Location, bounds, name and font queries pass straight
 * through to the run. The object keeps its own copy of the bounding box, taken from the run at
 * construction, widened by MergeWith and emptied by ClearBounds. It also keeps a font style
 * computed once from the run's font. Every enumeration member throws InvalidOperationException, so
 * an instance cannot be iterated.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRunEnumerator : ElementEnumerator, IEnumerable, IEnumerator
{
	/// <summary>
	/// This is the cached bounding box that GetBoundingBox, GetWidth and GetCenter read. It is
	/// separate from the run's own bounds, which GetBounds returns.
	/// </summary>
	private RectangleF bounds;

	private PageRun run;

	private FontStyle fontStyle;

	/// <summary>
	/// Spacing and scale are static, so every instance reports the same values: 0.3 and 1.
	/// </summary>
	private static float spacing;

	private static float scale;

	static TextRunEnumerator()
	{
		spacing = 0.3f;
		scale = 1f;
	}

	internal TextRunEnumerator(PageRun pageRun)
	{
		run = pageRun;
		bounds = run.ᜄ();
		InitializeFontStyle();
	}

	internal override void Accept(sprὦ visitor)
	{
	}

	/// <summary>
	/// Translates System.Drawing style flags into the library's FontStyle. Only the Bold and Italic
	/// flags are carried over. For example, Bold|Italic|Underline becomes Bold|Italic.
	/// </summary>
	private void InitializeFontStyle()
	{
		if (run.gcs().ᜂ() == System.Drawing.FontStyle.Regular)
		{
			fontStyle = FontStyle.Regular;
		}
		if ((run.gcs().ᜂ() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if ((run.gcs().ᜂ() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetLocation()
	{
		return run.ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(PointF location)
	{
		run.ᜀ(location);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetName()
	{
		return run.__n6235e2d6b703075f237d6e78();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetBounds()
	{
		return run.__ndaa8f60f065c43639695d66b();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetBounds(RectangleF rectangle)
	{
		run.ᜀ(rectangle);
	}

	internal void MergeWith(TextRunEnumerator other)
	{
		// The other run's name and width are handed to this run before the cached box is widened.
		run.ᜀ(other.GetName(), other.GetBoundingBox().Width);
		// The cached box becomes the union of both boxes. For example, (0,0,10,12) merged with
		// (10,0,5,12) gives (0,0,15,12).
		bounds = RectangleF.Union(GetBoundingBox(), other.GetBoundingBox());
	}

	internal void ClearBounds()
	{
		run.ᜐ();
		// Resets the cache to an empty rectangle at the origin, so GetWidth returns 0 afterwards.
		bounds = default(RectangleF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetLineSpacing()
	{
		return run.gcs().ᜑ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontInfo GetFontHandle()
	{
		return run.gcs();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontInfo GetFont()
	{
		return run.gcs();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override FontStyle GetFontStyle()
	{
		return fontStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColorValue GetContainer()
	{
		return run.gct();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetBoundingBox()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetCenter()
	{
		RectangleF rectangleF = GetBoundingBox();
		// Adds half the width and height to the box origin. For example, the box (10,20,40,8)
		// gives a center of (30,24).
		return new PointF(rectangleF.Width / 2f + GetBoundingBox().X, GetBoundingBox().Height / 2f + GetBoundingBox().Y);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetScale()
	{
		return scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetSpacing()
	{
		return spacing;
	}

	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("тқᒸ\u0901௦௣\u0bf2᨞ᪿᮌྨަ\u08b0𔂰", 14), ToString()));
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("тқᒸ\u0901௦௣\u0bf2᨞ᪿᮌྨަ\u08b0𔂰", 7), ToString()));
	}

	/// <summary>
	/// The explicit interface members forward to the public overrides, so calls through IEnumerator
	/// throw as well.
	/// </summary>
	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("тқᒸ\u0901௦௣\u0bf2᨞ᪿᮌྨަ\u08b0𔂰", 18), ToString()));
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsBreak()
	{
		// A text run never reports a break and always reports itself as visible.
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetCurrent()
	{
		throw new InvalidOperationException(string.Concat(PdfNamedAction.b("рқᒷ\u0902\u0be9௤ᨡశస௨ᇫ\u1b3e᜻᜿ᲇᴻᖊ⁞⑂╀⿳⿰㷋㨭㣧㱩㣫㰽", 16), ToString()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetWidth()
	{
		return GetBoundingBox().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetFontName()
	{
		return run.gcs().ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible()
	{
		return true;
	}
}
