// 015 member names of the scaled font: 015 FontMetrics2 is 062 ScaledFont member for member (alias in RenamedTypes.B.cs); the
// names its compiled callers use, forwarded to ScaledFont's.
using System.Drawing;

internal partial class ScaledFont
{
	public FontMetrics Family
	{
		get { return FontProgram; }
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
