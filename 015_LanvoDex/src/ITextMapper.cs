/// <summary>
/// Maps a font definition to an extended one and splits a name into family and style.
/// </summary>
internal interface ITextMapper
{
	IExtendedFontDefinition Map(IFontDefinition font);

	void SplitName(string name, out string family, out string style);
}
