/// <summary>
/// Holds three strings and has no behaviour of its own.
/// </summary>
internal class LabelSet2
{
    internal string NameText;
    internal string ValueText;
    internal string NoteText;
}
