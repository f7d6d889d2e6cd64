// 015 member names of the scaled font: 015 FontMetrics2 is 062 ScaledFont member for member (alias in RenamedTypes.PdfCore.cs); the
// names its compiled callers use, forwarded to ScaledFont's.
using System.Drawing;

internal partial class ScaledFont
{
	public FontMetrics Family
	{
		get { return FontProgram; }
	}

	// 015 PdfPagePainter's name of the em size it draws text paths at (text.Page().FontSize() beside Ascent/Descent)
	public float FontSize()
	{
		return Size;
	}

	public bool IsModified
	{
		get { return Modified; }
	}

	public bool IsUnderlined
	{
		get { return SyntheticBold; }
	}

	public bool IsStrikeout
	{
		get { return SyntheticItalic; }
	}

	public float TotalHeight
	{
		get { return Height; }
	}

	public float MeasureGlyph(int codePoint)
	{
		return CharWidth(codePoint);
	}

	public SizeF MeasureStringSize(string text)
	{
		return MeasureText(text);
	}
}

// 015 FontMetrics.cs (not compiled) is the same scaled font under 015 names, member for member; its compiled 015 callers
// (TextElement3/4/5, MetafileRecordBuilder, MetafilePlayer3, FontRegistry2, PageElementSequence, TextLayoutHelper, ...)
// name ScaledFont (062's FontMetrics is the TrueType face FontInfo, RenamedTypes.Front.cs); the 015 names they use:
internal partial class ScaledFont
{
	public FontMetrics Typeface
	{
		get { return FontProgram; }
	}

	public bool IsScaled
	{
		get { return Modified; }
	}

	public bool NeedsSyntheticItalic
	{
		get { return SyntheticItalic; }
	}

	public string FontName
	{
		get { return FamilyName; }
	}

	public float GlyphAdvance(int code)
	{
		return CharWidth(code);
	}

	public float MeasureWidth(string text)
	{
		return TextWidth(text);
	}

	public SizeF MeasureSize(string text)
	{
		return MeasureText(text);
	}
}
