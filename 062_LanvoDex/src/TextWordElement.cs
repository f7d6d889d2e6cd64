/*
 * Represents one laid-out word as a leaf element. Position, text, font and color are read from the
 * wrapped span. The bounding rectangle is kept in a field that starts from the span's rectangle
 * and grows on Merge. Font style flags are computed once in the constructor from the span's font
 * properties. MoveNext, Reset and the members that return an enumerator or current item throw
 * InvalidOperationException, because a word has no child struct elements.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using Spire.License;
using LanvoDex.Xmp;
using LanvoDex.Exporting.XPS;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Drawing;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;
using LanvoDex.General.Paper.Word;

internal partial class TextWordElement : sprᯟ, IEnumerable, IEnumerator
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF ᜂ()
	{
		return wordSpan.ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void ᜀ(System.Drawing.PointF location)
	{
		wordSpan.ᜀ(location);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string ᜋ()
	{
		return wordSpan.__ndaa8f60f065c43639695d66b();
	}

	internal void Merge(TextWordElement other)
	{
		// Appends the other word's text and width to this span, then unions the two rectangles.
		// For example, (0,0,10,5) merged with (12,0,8,5) gives (0,0,20,5), which also covers the
		// gap between the words.
		wordSpan.ᜀ(other.ᜋ(), other.ᜆ().Width);
		bounds = System.Drawing.RectangleF.Union(ᜆ(), other.ᜆ());
	}

	internal void Clear()
	{
		// Empties the span and resets bounds to a zero-size rectangle at the origin.
		wordSpan.ᜏ();
		bounds = default(System.Drawing.RectangleF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float ᜍ()
	{
		return wordSpan.ᜑ().ᜐ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ke FontProperties()
	{
		return wordSpan.ᜑ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ke GetFontProperties()
	{
		return wordSpan.ᜑ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
	{
		return fontStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArgbColor GetColor()
	{
		return wordSpan.dgf();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF ᜆ()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF ᜑ()
	{
		System.Drawing.RectangleF area = ᜆ();
		// Center of the bounds. For a rectangle at (10,20) with size 40×8, this gives (30,24).
		return new System.Drawing.PointF(area.Width / 2f + ᜆ().X, ᜆ().Height / 2f + ᜆ().Y);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float ᜐ()
	{
		return scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float ᜅ()
	{
		return spacingRatio;
	}

	public override IEnumerator __ndaa8f60f065c43639695d66b()
	{
		// A word is a leaf, so asking for its children fails. ToString() in the message identifies
		// which element was asked.
		throw new System.InvalidOperationException("There are no struct elements. " + ToString());
	}

	public override bool MoveNext()
	{
		throw new System.InvalidOperationException("There are no struct elements. " + ToString());
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new System.InvalidOperationException("There are no struct elements. " + ToString());
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool ᜎ()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object ᜄ()
	{
		throw new System.InvalidOperationException("There are no struct elements. " + ToString());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float ᜉ()
	{
		// Width comes from the stored bounds, which Merge widens, and not from the span.
		return ᜆ().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string ᜏ()
	{
		return wordSpan.ᜑ().ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool ᜊ()
	{
		return true;
	}

	internal TextWordElement(sprᦉ span)
	{
		wordSpan = span;
		// Bounds start as the span's rectangle. After that, this code changes them only through
		// Merge and Clear.
		bounds = wordSpan.ᜄ();
		// This call must come after wordSpan is assigned, because it reads font properties from
		// the span.
		InitializeFontStyle();
	}

	/// <summary>
	/// A word element takes no action for this context.
	/// </summary>
	internal override void ᜀ(sprỎ context)
	{
	}

	private void InitializeFontStyle()
	{
		// Regular is zero in System.Drawing.FontStyle, so this test matches only when no style bit
		// is set. Bold and Italic are then ORed in independently, and Underline and Strikeout are
		// not mapped. For example, Bold|Italic yields both flags.
		if (GetFontProperties().ᜂ() == System.Drawing.FontStyle.Regular)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
		}
		if ((GetFontProperties().ᜂ() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
		}
		if ((GetFontProperties().ᜂ() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
		}
	}

	static TextWordElement()
	{
		// These values are shared by all instances: ᜅ returns the 0.3 spacing ratio and ᜐ returns
		// the scale of 1.
		spacingRatio = 0.3f;
		scale = 1;
	}
}
