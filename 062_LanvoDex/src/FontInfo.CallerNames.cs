// 062 member names of the TrueType face: 062's FontMetrics is this class (alias in RenamedTypes.Front.cs, A.props; 062 ScaledFont and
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

	// 062 FontCatalog.IsInstalled's name for it (same test: installedFamilies is keyed by FontFamily.Name).
	internal string Name()
	{
		return FamilyName;
	}

	// The font file's source (Parent) under 015 PrivateFontLoader.2's name: LoadFamily adds it to the private collection
	// (AddFont(ContentPart): a file source by path, else its bytes), as TrueTypeFontParser opens Parent to read the font.
	internal StreamSource GetContent()
	{
		return Parent;
	}

	// Whether the face maps every character of the text to a glyph (015 MetafileRecordBuilder.BuildDrawStringRecord tries
	// fallback faces until one does; 024's copy MetafileRecordConverter calls it ContainsGlyphs): the glyph-map lookup
	// IsSingleByteEncodable and EncodeHex make, for every code point.
	internal bool HasGlyphs(string text)
	{
		foreach (int unicode in new CodePointEnumerator(text))
		{
			if (GlyphMap.wvo(unicode) == null)
			{
				return false;
			}
		}
		return true;
	}
}
