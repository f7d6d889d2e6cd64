/// <summary>
/// Holds title, author, subject and keywords text plus a Worksheet2 hyperlink, with no behaviour of
/// its own.
/// </summary>
internal class CellTextInfo
{
  internal string Title;
  internal string Author;
  internal Worksheet2 Hyperlink;
  internal string Subject;
  internal string Keywords;
}
