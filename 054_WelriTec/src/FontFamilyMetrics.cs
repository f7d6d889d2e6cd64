// Written from its callers (FontResolver.GetRangeMetrics GetFontMetrics/GetFamilyMetrics and the cj/ck renderings): the em size and name of a font family, cached per FontFamily.
internal struct FontFamilyMetrics
{
	private int emSize;

	private string familyName;

	internal int GetEmSize()
	{
		return emSize;
	}

	internal void SetEmSize(int value)
	{
		emSize = value;
	}

	internal string GetFamilyName()
	{
		return familyName;
	}

	internal void SetFamilyName(string value)
	{
		familyName = value;
	}

	// The names the renderings call the setters by.
	internal void ᜁ(int value)
	{
		SetEmSize(value);
	}

	internal void ᜀ(string value)
	{
		SetFamilyName(value);
	}
}
