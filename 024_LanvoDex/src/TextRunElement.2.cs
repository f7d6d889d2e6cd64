/*
 * Presents a text run as a page element. The constructor caches the run's rectangle as bounds and
 * maps the run's System.Drawing.FontStyle to the page-element FontStyle once. Location and text
 * are read from and written to the run itself, while bounds, center and spacing use the cached
 * rectangle. Merge and Clear update both the run and the cache. Baseline and scale are static, so
 * all instances report the same values, and enumeration, reset and cloning throw with the
 * element's ToString appended.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextRunElement : sprὨ, IEnumerable, IEnumerator
{
	internal TextRunElement(sprṺ A_0)
	{
		textRun = A_0;
		bounds = textRun.ᜄ();
		InitFontStyle();
	}

	internal override void Accept(sprᰭ A_0)
	{
	}

	private void InitFontStyle()
	{
		// Only an exact Regular sets Regular. Otherwise the Bold and Italic bits are ORed onto
		// whatever fontStyle already holds, and other drawing styles such as Underline are not
		// mapped, so Bold|Underline yields the prior value plus Bold.
		if (textRun.ᜐ().ᜂ() == global::System.Drawing.FontStyle.Regular)
		{
			fontStyle = FontStyle.Regular;
		}
		if ((textRun.ᜐ().ᜂ() & global::System.Drawing.FontStyle.Bold) == global::System.Drawing.FontStyle.Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if ((textRun.ᜐ().ᜂ() & global::System.Drawing.FontStyle.Italic) == global::System.Drawing.FontStyle.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetLocation()
	{
		return textRun.ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(PointF A_0)
	{
		// Moves the run only. The cached bounds keep their old origin, so GetBounds, GetCenter and
		// GetSpacing do not follow this call.
		textRun.ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetText()
	{
		return textRun.__n01485efd6a05ab365aec7ee8();
	}

	internal void Merge(TextRunElement A_0)
	{
		// Passes the other element's text and width to this run, then grows bounds to cover both.
		// For example, (0,0,10,5) merged with (10,0,8,6) gives (0,0,18,6). The other element's
		// bounds field is not changed.
		textRun.ᜀ(A_0.GetText(), A_0.GetBounds().Width);
		bounds = RectangleF.Union(GetBounds(), A_0.GetBounds());
	}

	internal void Clear()
	{
		textRun.ᜎ();
		// After the run's ᜎ call, bounds become the empty rectangle at (0,0) with zero size, so
		// GetSpacing then returns 0.
		bounds = default(RectangleF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetAscent()
	{
		return textRun.ᜐ().ᜐ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᶼ GetFontFormat()
	{
		return textRun.ᜐ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᶼ GetFont()
	{
		return textRun.ᜐ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override FontStyle GetFontStyle()
	{
		return fontStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprḉ GetRunData()
	{
		return textRun.mye();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetBounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF GetCenter()
	{
		RectangleF rectangleF = GetBounds();
		return new PointF(rectangleF.Width / 2f + GetBounds().X, GetBounds().Height / 2f + GetBounds().Y);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetScale()
	{
		return scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetBaseline()
	{
		return baseline;
	}

	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 8) + ToString());
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 3) + ToString());
	}

	bool IEnumerator.MoveNext()
	{
		return ((sprὨ)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 4) + ToString());
	}

	void IEnumerator.Reset()
	{
		((sprὨ)this).Reset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEmpty()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CloneElement()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 6) + ToString());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float GetSpacing()
	{
		return GetBounds().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetFontName()
	{
		return textRun.ᜐ().ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsPlaceholder()
	{
		return true;
	}

	static TextRunElement()
	{
		// These static fields are set once before the type is first used and are shared by every
		// instance.
		baseline = 0.3f;
		scale = 1;
	}
}
