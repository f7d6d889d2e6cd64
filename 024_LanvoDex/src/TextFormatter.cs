/// <summary>
/// A TextProvider whose GetText returns an empty string for any context, including null.
/// </summary>
internal class TextFormatter : TextProvider
{
public string GetText(Context item)
{
return string.Empty;
}
}
