/// <summary>
/// Holds title, subject, author and keyword text, with Index starting at -1.
/// </summary>
internal class SheetProperties
{
    internal string Title;
    internal string Subject;
    internal string Author;
    internal string Keywords;
    internal int Index = -1;
}
