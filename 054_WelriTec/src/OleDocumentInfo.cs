/// <summary>
/// Holds three strings, caption, category and keywords, each read and written through a plain
/// getter and setter with no checks. All three stay null until they are set.
/// </summary>
internal class OleDocumentInfo
{
	private string caption;

	private string category;

	private string keywords;

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetCaption()
	{
		return caption;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCaption(string value)
	{
		caption = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetCategory()
	{
		return category;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCategory(string value)
	{
		category = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetKeywords()
	{
		return keywords;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetKeywords(string value)
	{
		keywords = value;
	}
}
