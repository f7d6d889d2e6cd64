/*
 * Reads document metadata from a bookmarked record into the document's built-in and custom
 * property collections. ReadDocumentProperties finds the record, wraps its data in a
 * DocumentStreamReader and stores that reader on the context. Every helper afterwards fetches the
 * same reader back through context.wwf(), so the entry point must run first. ReadBuiltinProperties
 * maps each element name to an index through a lazily built static dictionary, then either sets a
 * property directly or hands off to the template, statistics and custom-property helpers. Elements
 * it does not recognise go to the parameterless jgy() call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class DocumentPropertyReader
{
  /// <summary>
  /// Splitting on these unit letters leaves only the numbers, so "1H30M" becomes "1", "30" and a
  /// trailing empty piece.
  /// </summary>
  private static readonly char[] TimeUnitSeparators = new char[] { 'H', 'M', 'S' };

  /// <summary>
  /// The class is used only through its static methods, and the private constructor prevents
  /// instances.
  /// </summary>
  private DocumentPropertyReader()
  {
  }

  internal static void ReadDocumentProperties(DocumentContext4 context)
  {
    BookmarkRecord record = context.wwe().ksj(WelriTec.BookmarkStart.b("\x5758경鼾", 6));
    // Nothing on the context changes when no matching record exists.
    if (record == null)
      return;
    DocumentStreamReader reader = new DocumentStreamReader(record.dhp());
    // The reader is stored before the loop because ReadBuiltinProperties and the other helpers
    // take it from context.wwf() rather than as a parameter.
    context.wwa(reader);
    while (reader.jgy(WelriTec.BookmarkStart.b("\x5758경鼾", 6)))
    {
      string name = reader.jgq();
      // Only the matching element is parsed; any other element is handed to the parameterless
      // jgy().
      if (name != null && name == WelriTec.BookmarkStart.b("\x5758경鼾", 6))
        ReadBuiltinProperties(context);
      else
        reader.jgy();
    }
  }

  private static void ReadBuiltinProperties(DocumentContext4 context)
  {
    DocumentStreamReader reader = context.wwf();
    WelriTec.BuiltinDocumentProperties builtinDocumentProperties = context.wwd().BuiltinDocumentProperties;
    // Marks whether a keyword element has been seen yet, so later keywords are combined with the
    // earlier text instead of replacing it.
    bool firstKeyword = true;
    while (context.wwf().jgy(WelriTec.BookmarkStart.b("\x5758경鼾", 5)))
    {
      string name = context.wwf().jgq();
      int index = -1;
      if (name != null)
      {
        // The name-to-index table is built once, on the first property element read, and kept in a
        // static field for every later call.
        if (LookupTables.ahqe == null)
        {
          Dictionary<string, int> indexes = new Dictionary<string, int>(15);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 0);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 1);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 2);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 3);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 4);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 5);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 6);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 7);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 8);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 9);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 10);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 11);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 12);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 13);
          indexes.Add(WelriTec.BookmarkStart.b("\x5758경鼾", 5), 14);
          LookupTables.ahqe = indexes;
        }
        // A name missing from the table gives -1, which selects the default branch.
        if (!LookupTables.ahqe.TryGetValue(name, out index))
          index = -1;
      }
      switch (index)
      {
        case 0:
          builtinDocumentProperties.ApplicationName = reader.jhc();
          break;
        case 1:
          ReadTemplate(context);
          break;
        case 2:
          builtinDocumentProperties.Comments = reader.jhc();
          break;
        case 3:
          builtinDocumentProperties.Subject = reader.jhc();
          break;
        case 4:
          // From the second keyword on, the existing text is first reformatted with a one-argument
          // format. The new keyword is then joined to it with the two-argument format; the first
          // keyword goes straight to the two-argument format.
          if (!firstKeyword)
            builtinDocumentProperties.Keywords = string.Format(WelriTec.BookmarkStart.b("\x5758경鼾", 5), (object) builtinDocumentProperties.Keywords);
          builtinDocumentProperties.Keywords = string.Format(WelriTec.BookmarkStart.b("\x5758경鼾", 5), (object) builtinDocumentProperties.Keywords, (object) reader.jhc());
          firstKeyword = false;
          break;
        case 5:
          builtinDocumentProperties.Author = reader.jhc();
          break;
        case 6:
          builtinDocumentProperties.LastAuthor = reader.jhc();
          break;
        case 7:
          builtinDocumentProperties.Title = reader.jhc();
          break;
        case 8:
          // All three date properties go through the same ValueConverter.aden conversion.
          builtinDocumentProperties.CreateDate = ValueConverter.aden(reader.jhc());
          break;
        case 9:
          builtinDocumentProperties.LastSaveDate = ValueConverter.aden(reader.jhc());
          break;
        case 10:
          builtinDocumentProperties.LastPrinted = ValueConverter.aden(reader.jhc());
          break;
        case 11:
          // The revision number is read with jhd() rather than jhc() and is stored back as text.
          builtinDocumentProperties.RevisionNumber = reader.jhd().ToString();
          break;
        case 12:
          // ParseEditingTime returns whole minutes, so any part of a minute is lost before
          // FromMinutes builds the TimeSpan.
          builtinDocumentProperties.TotalEditingTime = TimeSpan.FromMinutes(ParseEditingTime(reader.jhc()));
          break;
        case 13:
          ReadStatistics(context);
          break;
        case 14:
          ReadCustomProperty(context);
          break;
        default:
          context.wwf().jgy();
          break;
      }
    }
  }

  /// <summary>
  /// Converts a duration string to whole minutes. After upper-casing, it keeps only the text that
  /// starts two characters past a marker. It then records where three unit markers occur, splits on
  /// H, M and S, and combines the numbers according to how many non-empty pieces there are and
  /// which markers were found. It returns 0 when the marker is missing, when no piece has text, or
  /// when no case matches.
  /// </summary>
  private static int ParseEditingTime(string value)
  {
    // Upper-casing lets lower-case unit letters match the upper-case separators.
    value = value.ToUpper();
    int start = value.IndexOf(WelriTec.BookmarkStart.b("\x5758경鼾", 1));
    if (start == -1)
      return 0;
    value = value.Substring(start + 2);
    int hoursIndex = value.IndexOf(WelriTec.BookmarkStart.b("\x5758경鼾", 1));
    int minutesIndex = value.IndexOf(WelriTec.BookmarkStart.b("\x5758경鼾", 1));
    int secondsIndex = value.IndexOf(WelriTec.BookmarkStart.b("\x5758경鼾", 1));
    string[] parts = value.Split(TimeUnitSeparators);
    ArrayList values = new ArrayList();
    foreach (string part in parts)
    {
      if (SupportUtils.HasText(part))
        values.Add(part);
    }
    // The count comes from the non-empty pieces, but the numbers are read by position from parts.
    if (values.Count == 0)
      return 0;
    if (values.Count == 1)
    {
      if (secondsIndex != -1)
        return (int) (ValueConverter.adeu(parts[0]) / 60.0);
      if (minutesIndex != -1)
        return (int) ValueConverter.adeu(parts[0]);
      if (hoursIndex != -1)
        return (int) (ValueConverter.adeu(parts[0]) * 60.0);
    }
    // With two pieces and both the minute and hour markers, "2" and "15" give 2 * 60 + 15 = 135.
    if (values.Count == 2)
    {
      if (secondsIndex != -1)
      {
        if (minutesIndex != -1)
          return (int) (ValueConverter.adeu(parts[0]) + ValueConverter.adeu(parts[1]) / 60.0);
        if (hoursIndex != -1)
          return (int) (ValueConverter.adeu(parts[0]) * 60.0 + ValueConverter.adeu(parts[1]) / 60.0);
      }
      else if (minutesIndex != -1 && hoursIndex != -1)
      {
        return (int) (ValueConverter.adeu(parts[0]) * 60.0 + ValueConverter.adeu(parts[1]));
      }
    }
    // Three pieces are read as hours, minutes and seconds: "1", "30" and "45" give (int)(60 + 30 +
    // 0.75) = 90.
    if (values.Count == 3)
      return (int) (ValueConverter.adeu(parts[0]) * 60.0 + ValueConverter.adeu(parts[1]) + ValueConverter.adeu(parts[2]) / 60.0);
    return 0;
  }

  /// <summary>
  /// Reads one custom property: attributes give its name and type, and the element text gives its
  /// value. If a property with that name already exists, the method returns as soon as the name is
  /// read, and the remaining attributes and the value stay unread. Otherwise the value is
  /// test-converted according to its type, and an empty name or a failed conversion is reported
  /// through SupportUtils.
  /// </summary>
  private static void ReadCustomProperty(DocumentContext4 context)
  {
    DocumentStreamReader reader = context.wwf();
    reader.jha();
    string name = "";
    string type = "";
    while (reader.jhb())
    {
      string attribute = reader.jgq();
      if (attribute == null)
        continue;
      if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 3))
      {
        name = reader.jgs();
        if (context.wwd().CustomDocumentProperties[name] != null)
          return;
      }
      else if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 3))
      {
        type = reader.jgs();
      }
    }
    // The lookup uses the avb dictionary directly, and a name that is absent gives null.
    WelriTec.DocumentProperty property = context.wwd().CustomDocumentProperties.avb.ContainsKey(name) ? context.wwd().CustomDocumentProperties.avb[name] : null;
    string value = reader.jhc();
    // The converted values serve only as checks; the property is added with the original string.
    if (type == WelriTec.BookmarkStart.b("\x5758경鼾", 3))
    {
      SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("\x5758경鼾", 3));
      SupportUtils.ThrowIfNull(ValueConverter.adem(value), WelriTec.BookmarkStart.b("\x5758경鼾", 3));
    }
    else if (type == WelriTec.BookmarkStart.b("\x5758경鼾", 3) || type == WelriTec.BookmarkStart.b("\x5758경鼾", 3))
    {
      SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("\x5758경鼾", 3));
      SupportUtils.ThrowIfNull(ValueConverter.aden(value), WelriTec.BookmarkStart.b("\x5758경鼾", 3));
    }
    else if (type == WelriTec.BookmarkStart.b("\x5758경鼾", 3))
    {
      SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("\x5758경鼾", 3));
      SupportUtils.ThrowIfNull(ValueConverter.adeu(value), WelriTec.BookmarkStart.b("\x5758경鼾", 3));
    }
    else
    {
      SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("\x5758경鼾", 3));
      SupportUtils.ThrowIfNull(value, WelriTec.BookmarkStart.b("\x5758경鼾", 3));
    }
    // The property is added only when no entry was found, so an existing property with the same
    // name is never replaced.
    if (property == null)
      context.wwd().CustomDocumentProperties.Add(name, value);
  }

  /// <summary>
  /// Reads the current element's attributes and sets Template from the matching one; if that
  /// attribute appears more than once, the last value wins.
  /// </summary>
  private static void ReadTemplate(DocumentContext4 context)
  {
    DocumentStreamReader reader = context.wwf();
    WelriTec.BuiltinDocumentProperties builtinDocumentProperties = context.wwd().beb;
    while (reader.jhb())
    {
      string attribute = reader.jgq();
      if (attribute != null && attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 7))
        builtinDocumentProperties.Template = reader.jgs();
    }
  }

  /// <summary>
  /// Copies up to six count attributes of the current element into the built-in properties, each
  /// read with jgt(). Attributes that match none of them are ignored.
  /// </summary>
  private static void ReadStatistics(DocumentContext4 context)
  {
    DocumentStreamReader reader = context.wwf();
    WelriTec.BuiltinDocumentProperties builtinDocumentProperties = context.wwd().beb;
    while (reader.jhb())
    {
      string attribute = reader.jgq();
      if (attribute == null)
        continue;
      if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 1))
        builtinDocumentProperties.PageCount = reader.jgt();
      else if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 1))
        builtinDocumentProperties.ParagraphCount = reader.jgt();
      else if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 1))
        builtinDocumentProperties.LinesCount = reader.jgt();
      else if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 1))
        builtinDocumentProperties.WordCount = reader.jgt();
      else if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 1))
        builtinDocumentProperties.CharCountWithSpace = reader.jgt();
      else if (attribute == WelriTec.BookmarkStart.b("\x5758경鼾", 1))
        builtinDocumentProperties.CharCount = reader.jgt();
    }
  }
}
