/// <summary>
/// Supplies text on demand through a single parameterless method.
/// </summary>
internal interface ITextProvider
{
    string GetText();
}
