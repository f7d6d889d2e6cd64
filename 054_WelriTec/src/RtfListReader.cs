/*
 * Reads nested list-numbering groups from the importer's RTF tokens into the document's list
 * styles and list overrides. ApplyNumbering raises the importer's counter (read by ᜃ, set by ᜁ) on
 * entry and lowers it on exit. The counter is -1 when no group is open and serves as the level
 * index. ApplyNumbering then picks or creates a ListStyleHolder and hands each inner group to
 * ReadListLevel or ReadStartAt. ReadListLevel calls ApplyNumbering back for nested groups, so the
 * counter follows nesting depth.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal class RtfListReader
{
  private RtfListReader()
  {
  }

  internal static void ApplyNumbering(RtfImporter importer, DocumentObject owner, ListStyleHolder listStyle)
  {
    ContentCursor cursor = importer.CurrentToken();
    int listKind = RtfListReader.ReadListKind(importer);
    // A nested call always sets the flag to true. At top level, the list kind decides it, and kind
    // -1 leaves it as it is.
    if (importer.ᜃ() != -1)
    {
      importer.ᜈ(true);
    }
    else
    {
      if (listKind == 1)
        importer.ᜈ(true);
      if (listKind == 0)
        importer.ᜈ(false);
    }
    // Paired with the decrement after the loop. The first call moves the counter from -1 to 0, and
    // a nested call moves it from 0 to 1.
    importer.ᜁ(importer.ᜃ() + 1);
    string text = importer.Text();
    Document document = importer.Document();
    // A new holder is built when none is passed in, or when the group names a different style than
    // the one passed.
    if (listStyle == null || (text != null && text != listStyle.bqv()))
    {
      listStyle = importer.ᜇ().ᜀ(text, (string) null, importer.IsInField()) as ListStyleHolder;
      listStyle.ᜂ().Name = text;
      // Registers the style only if no style of that name exists, so repeated groups do not add
      // duplicates.
      if (document.ListStyles.FindByName(text) == null)
        document.ListStyles.Add(listStyle.ᜂ());
      if (listKind != 1)
      {
        // The GUID suffix makes each name new, so the lookup below normally finds nothing.
        string overrideName = WelriTec.BookmarkStart.b("", 2) + Guid.NewGuid();
        if (document.ListOverrides.ᜀ(overrideName) == null)
        {
          // The override number is the count plus one, so with two overrides present the new one
          // gets 3.
          sprី listOverride = new sprី(document, document.ListOverrides.Count + 1);
          listOverride.Name = overrideName;
          document.ListOverrides.ᜀ(listOverride);
          listStyle.ᜀ(overrideName);
        }
      }
    }
    while (cursor.ᜃ(WelriTec.BookmarkStart.b("", 2)))
    {
      string token = cursor.ᜭ();
      if (token == null)
        cursor.ᜂ();
      else if (token == WelriTec.BookmarkStart.b("", 2))
        RtfListReader.ReadListLevel(importer, owner, WelriTec.BookmarkStart.b("", 2), listStyle);
      else if (token == WelriTec.BookmarkStart.b("", 2))
        RtfListReader.ReadStartAt(importer, owner, listStyle);
      else
        cursor.ᜂ();
      importer.ᜈ(true);
    }
    importer.ᜁ(importer.ᜃ() - 1);
    if (importer.ᜃ() == -1)
      importer.ᜈ(false);
  }

  /// <summary>
  /// Returns -1 when no kind token appears. When several appear, the last one decides.
  /// </summary>
  private static int ReadListKind(RtfImporter importer)
  {
    importer.ᜀ((string) null);
    ContentCursor cursor = importer.CurrentToken();
    int listKind = -1;
    while (cursor.ᜧ())
    {
      // Tokens that ReadLineValue consumes are skipped here.
      if (importer.ReadLineValue(cursor))
        continue;
      string token = cursor.ᜭ();
      if (token == null)
        continue;
      if (token == WelriTec.BookmarkStart.b("", 11))
        listKind = cursor.ᜪ() == WelriTec.BookmarkStart.b("", 11) ? 1 : 0;
      else if (token == WelriTec.BookmarkStart.b("", 11))
        listKind = 1;
    }
    return listKind;
  }

  private static void ReadStartAt(RtfImporter importer, DocumentObject owner, ListStyleHolder listStyle)
  {
    ContentCursor cursor = importer.CurrentToken();
    // Stays 1 when the group holds no start token.
    int startAt = 1;
    while (cursor.ᜧ())
    {
      string token = cursor.ᜭ();
      if (token != null && token == WelriTec.BookmarkStart.b("", 12))
      {
        if (listStyle != null)
          listStyle.ᜂ().Levels[importer.ᜃ()].StartAt = cursor.ᜩ();
        startAt = cursor.ᜩ();
      }
    }
    // Only holders given an override name in ApplyNumbering reach this block.
    if (listStyle.ᜁ() != null)
    {
      string overrideName = listStyle.ᜁ();
      sprី listOverride = importer.Document().ListOverrides.ᜀ(overrideName);
      OverrideLevelFormat levelFormat = new OverrideLevelFormat(importer.Document());
      // The format is stored under the current level index before its fields are set. The StartAt
      // below is then read back through that same index.
      listOverride.ᜅ().ᜀ(importer.ᜃ(), levelFormat);
      levelFormat.OverrideStartAtValue = true;
      levelFormat.OverrideListLevel = importer.Document().ListStyles.FindByName(listStyle.bqv()).Levels[importer.ᜃ()];
      listOverride.ᜅ().ᜀ(importer.ᜃ()).StartAt = startAt;
    }
    // After the start value, the rest of the group is read as a level group.
    RtfListReader.ReadListLevel(importer, owner, WelriTec.BookmarkStart.b("", 12), listStyle);
  }

  private static void ReadListLevel(RtfImporter importer, DocumentObject owner, string groupName, ListStyleHolder listStyle)
  {
    ContentCursor cursor = importer.CurrentToken();
    // Only the first matching token passes true to sprᢒ.ᜀ.
    bool isFirst = true;
    while (cursor.ᜃ(groupName))
    {
      string token = cursor.ᜭ();
      if (token == null)
      {
        cursor.ᜂ();
      }
      else if (token == WelriTec.BookmarkStart.b("", 8) || token == WelriTec.BookmarkStart.b("", 8))
      {
        // owner goes by ref, so a replacement made here is what later tokens and nested groups
        // receive.
        sprᢒ.ᜀ(importer, cursor.ᜭ(), ref owner, listStyle, isFirst);
        isFirst = false;
      }
      else if (token == WelriTec.BookmarkStart.b("", 8))
      {
        RtfListReader.ApplyNumbering(importer, owner, listStyle);
      }
      else
      {
        cursor.ᜂ();
      }
    }
  }
}
