/*
 * Loads key/value pairs from a bookmarked record into a Hashtable held on the context.
 * ReadPropertyBag places a new table and a reader on the context, then ReadPropertyEntry reads
 * each matching element through context.wwf() and adds the pair through context.wxg().
 */
using System.Collections;

internal class PropertyBagReader
{
  private PropertyBagReader()
  {
  }

  internal static void ReadPropertyBag(DocumentContext4 context)
  {
    BookmarkRecord record = context.wwe().ksj(WelriTec.BookmarkStart.b("\x7BB9倻탼", 6));
    if (record == null)
      return;
    context.wwa(new Hashtable());
    DocumentStreamReader reader = new DocumentStreamReader(record.dhp());
    context.wwa(reader);
    while (reader.jgy(WelriTec.BookmarkStart.b("\x7BB9倻탼", 6)))
    {
      string name = reader.jgq();
      if (name != null && name == WelriTec.BookmarkStart.b("\x7BB9倻탼", 6))
        ReadPropertyEntry(context);
      else
        reader.jgy();
    }
  }

  private static void ReadPropertyEntry(DocumentContext4 context)
  {
    DocumentStreamReader reader = context.wwf();
    string key = null;
    string value = null;
    while (reader.jhb())
    {
      string attribute = reader.jgq();
      if (attribute == null)
        continue;
      if (attribute == WelriTec.BookmarkStart.b("\x7BB9倻탼", 14))
        key = reader.jgs();
      else if (attribute == WelriTec.BookmarkStart.b("\x7BB9倻탼", 14))
        value = reader.jgs();
    }
    // An entry without a key is skipped, while a missing value is stored as null.
    if (key == null)
      return;
    context.wxg().Add(key, value);
  }
}
