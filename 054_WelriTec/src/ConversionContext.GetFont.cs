// The document's font list (src/ConversionContext.cs, Document.FontInfoList) under the names the docx font table writer uses.
using WelriTec;

internal partial class ConversionContext
{
	internal FontInfo GetFont(string name)
	{
		return this[name];
	}

	internal void Add(FontInfo font)
	{
		AddFont(font);
	}
}
