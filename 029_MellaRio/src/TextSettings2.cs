/// <summary>
/// Holds title, subtitle, level and caption; the constructor sets Title from
/// RecordTableEnumerator.b called with key 11.
/// </summary>
class TextSettings2
{
    internal string Title;
    internal string Subtitle;
    internal int Level;
    internal string Caption;
    public TextSettings2()
    {
        int key = 11;
        Title = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("12", key);
    }
}
