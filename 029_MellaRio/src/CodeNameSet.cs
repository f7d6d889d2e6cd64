/// <summary>
/// Holds five text fields. When constructed with useDefaults true, NameText, CodeText, TitleText
/// and ValueText are filled from RecordTableEnumerator.b calls with key 6, and NoteText stays null.
/// With false, every field stays null.
/// </summary>
internal class CodeNameSet
{
  internal string NameText;
  internal string CodeText;
  internal string TitleText;
  internal string ValueText;
  internal string NoteText;

  internal CodeNameSet(bool useDefaults)
  {
    int key = 6;
    if (!useDefaults)
      return;
    this.NameText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    this.CodeText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    this.TitleText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    this.ValueText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
  }
}
