/// <summary>
/// Holds title, author, notes and options, plus shared 500 by 500 default dimensions.
/// </summary>
internal class DocumentSettings
{
	public static float DefaultWidth = 500.0f;

	public static float DefaultHeight = 500.0f;

	public string Title = "";

	public string Author = "";

	public string Notes = "";

	public PdfDictionary Options = null;
}
