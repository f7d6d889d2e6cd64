// 062 member names of the TrueType face: 062's FontMetrics is this class (alias in RenamedTypes.A.cs, A.props; 062 ScaledFont and
// Graphics read it by these names). Each 062 slot forwards to the field 024's TrueTypeFontParser.CreateFontInfo fills from the same
// table value as 062's parser copy DeflateWriter.CreateMetrics did (062 ItalicAngle = head yMax = MissingWidth, 062 PointSize =
// the italic angle from hhea = Scale, 062 TableDirectory = the OS/2 table = Descriptor).
internal partial class FontInfo
{
	public int Ascent
	{
		get { return Ascender; }
	}

	public int Descent
	{
		get { return Descender; }
	}

	public bool Bold
	{
		get { return IsBold; }
	}

	public bool Italic
	{
		get { return IsItalic; }
	}

	public Os2Table2 TableDirectory
	{
		get { return Descriptor; }
	}

	public int ItalicAngle
	{
		get { return MissingWidth; }
	}

	public float PointSize
	{
		get { return Scale; }
	}

	public float MeasureText(string text, float size)
	{
		return MeasureString(text, size);
	}

	public float ScaleWidth(float width, float size)
	{
		return ScaleToUnits(width, size);
	}

	// 015 FontRegistry2's and FontCache.2's names (IsInstalled: the installed families are keyed by FontFamily.Name) of the family name
	internal string uin()
	{
		return FamilyName;
	}

	internal string udu()
	{
		return FamilyName;
	}
}
