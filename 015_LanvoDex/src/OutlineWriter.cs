/*
 * Turns an OutlinePackage's destinations into new package entries. WriteOutline writes the
 * package-level Destination under an empty path first. It then writes one more entry for each
 * existing entry whose Destination is non-empty. WriteDestinations builds an entry name from the
 * path, writes a root element with one child per DestinationLink carrying Id, Type and Target,
 * adds one more attribute for external links, and appends the entry to package.Entries.
 */
using System.Collections;
using LanvoDex.Actions;

internal class OutlineWriter
{
  private OutlineWriter() { }

  public static void WriteOutline(OutlinePackage package, bool indent)
  {
    OutlineWriter.WriteDestinations(package, package.Destination, "", indent);
    // Matching entries are collected first because WriteDestinations adds to package.Entries,
    // which would otherwise change the collection while it is being enumerated.
    ArrayList instance = new ArrayList();
    foreach (OutlineEntry entry in (IEnumerable) package.Entries)
    {
      if (entry.Destination.Count > 0)
        instance.Add((object) entry);
    }
    foreach (OutlineEntry entry in instance)
      OutlineWriter.WriteDestinations(package, entry.Destination, entry.Path, indent);
  }

  private static void WriteDestinations(OutlinePackage package, Destination destination, string path, bool indent)
  {
    // With no slash, index is -1, so folder is empty and name is the whole path; "a/b/c" gives
    // folder "a/b/" and name "c".
    int index = path.LastIndexOf('/');
    string folder = path.Substring(0, index + 1);
    string name = path.Substring(index + 1);
    string format = PdfNamedAction.b("", 0);
    // The prefix is added only when folder does not already start with that same string.
    string prefix = !folder.StartsWith(PdfNamedAction.b("", 0)) ? PdfNamedAction.b("", 0) : "";
    OutlineEntry entry = new OutlineEntry(string.Format(format, (object) prefix, (object) folder, (object) name), PdfNamedAction.b("", 0));
    PdfAnnotationWriter writer = new PdfAnnotationWriter(entry.Stream, indent);
    writer.WriteStartRoot(PdfNamedAction.b("", 0));
    writer.WriteAttribute(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
    foreach (DestinationLink link in (IEnumerable) destination)
    {
      writer.WriteStartElement(PdfNamedAction.b("", 0));
      writer.WriteAttribute(PdfNamedAction.b("", 0), link.Id);
      writer.WriteAttribute(PdfNamedAction.b("", 0), link.Type);
      writer.WriteAttribute(PdfNamedAction.b("", 0), link.Target);
      if (link.IsExternal)
        writer.WriteAttribute(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
      writer.WriteEndElement();
    }
    writer.Close();
    package.Entries.Add(entry);
  }
}
