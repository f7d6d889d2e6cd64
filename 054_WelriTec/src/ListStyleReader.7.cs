/*
 * Builds list styles from the element the context's reader is positioned on, filling a ListFormat2
 * that wraps a ListStyle and then registering it with the context's list manager. ApplyListStyle
 * reads the list's attributes, then its level elements, then copies character formatting from the
 * style named for each level. ReadLevel picks a numbered, bullet or picture-bullet reader from the
 * element name. AddListStyle reads only numbered levels and also adds the style to the document's
 * ListStyles. Every step reads from the one reader held by the context, so each helper expects the
 * reader where the previous step left it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListStyleReader
{
  /// <summary>
  /// The private constructor keeps the class static-only; all members are static.
  /// </summary>
  private ListStyleReader()
  {
  }

  /// <summary>
  /// The flag is passed unchanged to the list manager's Register call.
  /// </summary>
  internal static void ApplyListStyle(ReaderContext context, bool flag)
  {
    ListFormat2 list = new ListFormat2();
    list.SetListStyle(new ListStyle(context.GetDocument()));
    ReadListAttributes(context, list);
    ReadLevels(context, list);

    // Walks level indices 0 through 8. A level's character format is copied only when its recorded
    // style name resolves to a ListStyleBase whose format has at least one entry.
    for (int i = 0; i < 9; i++) {
      ListTarget target = context.GetListManager().FindStyle((string)list.GetLevelStyleNames()[i], null, context.GetOwner());
      // The is-test alone also rejects null; the explicit null check adds nothing.
      if (target != null && target is ListStyleBase) {
        CharacterFormat format = (target as ListStyleBase).GetCharacterFormat();
        if (format != null && format.Count > 0) {
          format.CopyTo(list.GetListStyle().Levels[i].CharacterFormat);
        }
      }
    }

    context.GetListManager().Register(list, context.GetOwner(), flag);
  }


  internal static void AddListStyle(ReaderContext context)
  {
    int key = 13;
    ListFormat2 list = new ListFormat2();
    list.SetListStyle(new ListStyle(context.GetDocument()));
    // The name is set and the list is made the context's current list before any level is read.
    list.GetListStyle().Name = BookmarkStart.Decode("", key);
    context.SetCurrentList(list);

    BookmarkNavigator reader = context.GetReader();
    reader.ReadStart();
    while (reader.ReadInside(BookmarkStart.Decode("", key))) {
      // The reader is fetched from the context again on each pass instead of reusing the first
      // reference.
      reader = context.GetReader();
      string name = reader.GetName();
      // Only child elements with this one name become levels. They are read as numbered levels and
      // appended in document order; any other child is skipped.
      if (name != null && name == BookmarkStart.Decode("", key)) {
        ListStyle style = list.GetListStyle();
        ListLevel level = new ListLevel(style);
        ReadNumberedLevel(context, list, level, BookmarkStart.Decode("", key));
      } else {
        reader.Skip();
      }
    }

    // Unlike ApplyListStyle, this always registers with false and also adds the style to the
    // document's ListStyles.
    context.GetListManager().Register(list, context.GetOwner(), false);
    context.GetDocument().ListStyles.Add(list.GetListStyle());
  }


  private static void ReadListAttributes(ReaderContext context, ListFormat2 list)
  {
    BookmarkNavigator reader = context.GetReader();
    reader.ReadStart();
    // Each attribute is handed to ReaderContext.ReadListAttribute, which stores its value on the
    // list.
    while (reader.MoveToNextAttribute()) {
      ReaderContext.ReadListAttribute(reader, list);
    }
  }


  private static void ReadLevels(ReaderContext context, ListFormat2 list)
  {
    int key = 2;
    BookmarkNavigator reader = context.GetReader();
    reader.ReadStart();
    // A fresh ListStyle replaces the one set by the caller, so the levels read here go into this
    // new instance.
    list.SetListStyle(new ListStyle(context.GetDocument()));

    while (reader.ReadInside(BookmarkStart.Decode("", key))) {
      string name = reader.GetName();
      // Three element names are all routed to ReadLevel; ReadLevel then decides the level kind.
      if (name != null
          && (name == BookmarkStart.Decode("", key)
              || name == BookmarkStart.Decode("", key)
              || name == BookmarkStart.Decode("", key))) {
        ReadLevel(context, list);
      } else {
        reader.Skip();
      }
    }
  }


  private static void ReadLevel(ReaderContext context, ListFormat2 list)
  {
    int key = 9;
    BookmarkNavigator reader = context.GetReader();
    // The attribute is one-based, so a value of 1 gives index 0.
    int levelIndex = ValueConverter.ToInt32(reader.GetAttribute(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key))) - 1;
    ListStyle style = list.GetListStyle();
    ListLevel level = new ListLevel(style);
    reader.ReadStart();

    // ReadStart has already run at this point, so an out-of-range index returns with the reader
    // past the element start and no level added.
    if (!ListLevel.IsValidLevel(levelIndex)) {
      return;
    }

    string name = reader.GetName();
    if (name != null) {
      if (name == BookmarkStart.Decode("", key)) {
        ReadNumberedLevel(context, list, level, BookmarkStart.Decode("", key));
      } else if (name == BookmarkStart.Decode("", key)) {
        ReadBulletLevel(context, list, level);
      } else if (name == BookmarkStart.Decode("", key)) {
        ReadPictureBulletLevel(context, list, level);
      }
    }

    // The list-wide character format is copied onto the level after the level reader has run, so
    // it is applied last.
    if (list.GetCharacterFormat() != null) {
      list.GetCharacterFormat().CopyTo(level.CharacterFormat);
    }
  }


  private static void ReadNumberedLevel(ReaderContext context, ListFormat2 list, ListLevel level, string elementName)
  {
    int key = 9;
    BookmarkNavigator reader = context.GetReader();
    ListStyle style = list.GetListStyle();
    // The index comes from the element the reader is on; an invalid value skips padding and the
    // level is simply appended.
    int levelIndex = ValueConverter.ToInt32(reader.GetAttribute(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key))) - 1;
    int count = style.Levels.Count;

    // Filler levels are added until the count equals the index, so the new level lands at that
    // position. For example, with 0 existing levels and an attribute of 3, the index is 2, two
    // fillers are added, and the level becomes the third.
    if (ListLevel.IsValidLevel(levelIndex)) {
      while (count < levelIndex) {
        ListLevel filler = new ListLevel(style);
        style.Levels.AddLevel(filler);
        count++;
      }
    }

    style.Levels.AddLevel(level);
    // The defaults below apply when an attribute is absent: pattern None, no prefix or suffix,
    // format code 0 and a start of 1.
    level.PatternType = ListPatternType.None;
    string suffix = "";
    string prefix = "";
    int numberFormat = 0;
    int startAt = 1;

    while (reader.MoveToNextAttribute()) {
      string name = reader.GetName();
      if (name == null) {
        continue;
      }
      if (name == BookmarkStart.Decode("", key)) {
        level.PatternType = BorderStyleConverter.ToPatternType(reader.GetValue());
      } else if (name == BookmarkStart.Decode("", key)) {
        numberFormat = reader.GetIntValue();
      } else if (name == BookmarkStart.Decode("", key)) {
        // The level's style name is stored by its LevelNumber. ApplyListStyle reads these names
        // back to copy character formats.
        list.GetLevelStyleNames()[level.LevelNumber] = BorderMath.Parse(reader.GetValue());
      } else if (name == BookmarkStart.Decode("", key)) {
        startAt = reader.GetIntValue();
      } else if (name == BookmarkStart.Decode("", key)) {
        suffix = reader.GetValue();
      } else if (name == BookmarkStart.Decode("", key)) {
        prefix = reader.GetValue();
      }
    }

    level.StartAt = startAt;
    int levelNumber = level.LevelNumber + 1;
    // Format code 0 builds the level text from the prefix, a fixed marker, the level's LevelNumber
    // plus one, and the suffix. For example, LevelNumber 0 with prefix "(" and suffix ")" gives
    // "(" + marker + "1" + ")". Any other code takes fixed text from ApplyNumberFormat.
    if (numberFormat == 0) {
      level.NumberPrefix = prefix;
      level.NumberSufix = suffix;
      level.LevelText = prefix + BookmarkStart.Decode("", key) + levelNumber.ToString() + suffix;
    } else {
      ApplyNumberFormat(numberFormat, level);
    }

    bool hasParagraphFormat = false;
    // Child elements are read until the element passed in by the caller closes, so AddListStyle
    // and ReadLevel can use this for their own element names.
    while (reader.ReadInside(elementName)) {
      string name = reader.GetName();
      if (name == null) {
        reader.Skip();
      } else if (name == BookmarkStart.Decode("", key)) {
        ListLevelHelper.ReadParagraphFormat(context, level);
        hasParagraphFormat = true;
      } else if (name == BookmarkStart.Decode("", key)) {
        CharacterFormat format = CharacterFormatFactory.Create(context, list);
        if (format.Count > 0) {
          format.CopyTo(level.CharacterFormat);
        }
      } else {
        reader.Skip();
      }
    }

    // The flag is keyed by the one-based level value and records whether a paragraph-format child
    // was read.
    list.LevelParagraphFlags.Add(levelIndex + 1, hasParagraphFormat);
  }


  private static void ApplyNumberFormat(int numberFormat, ListLevel level)
  {
    int key = 6;
    // The suffix is cleared for every code, including codes outside 1 to 9, which leave the prefix
    // and level text unchanged.
    level.NumberSufix = "";
    switch (numberFormat) {
      case 1:
        // Code 1 is the only case whose prefix is not passed through EscapeText.
        level.NumberPrefix = BookmarkStart.Decode("", key);
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 2:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 3:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 4:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 5:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 6:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 7:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 8:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      case 9:
        level.NumberPrefix = EscapeText(BookmarkStart.Decode("", key));
        level.LevelText = BookmarkStart.Decode("", key);
        return;
      default:
        break;
    }
  }


  private static string EscapeText(string text)
  {
    int key = 6;
    // Null and empty input are returned as they are.
    if (text == null || text == string.Empty) {
      return text;
    }

    string result = text;
    // The replacements run in sequence, so each later pattern is matched against the output of the
    // earlier ones. Changing their order can change the result.
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    result = result.Replace(BookmarkStart.Decode("", key), BookmarkStart.Decode("", key));
    return result;
  }


  private static void ReadBulletLevel(ReaderContext context, ListFormat2 list, ListLevel level)
  {
    int key = 10;
    // Bullet levels are appended at the end of the levels, with no index-based padding as in
    // ReadNumberedLevel.
    list.GetListStyle().Levels.AddLevel(level);
    BookmarkNavigator reader = context.GetReader();
    level.PatternType = ListPatternType.Bullet;
    string bullet = "";

    while (reader.MoveToNextAttribute()) {
      string name = reader.GetName();
      if (name == null) {
        continue;
      }
      if (name == BookmarkStart.Decode("", key)) {
        list.GetLevelStyleNames()[level.LevelNumber] = BorderMath.Parse(reader.GetValue());
      } else if (name == BookmarkStart.Decode("", key)) {
        bullet = reader.GetValue();
      }
    }

    // If the attribute is absent, the bullet character stays empty.
    level.BulletCharacter = bullet;

    while (reader.ReadInside(BookmarkStart.Decode("", key))) {
      string name = reader.GetName();
      if (name == null) {
        reader.Skip();
      } else if (name == BookmarkStart.Decode("", key)) {
        ListLevelHelper.ReadParagraphFormat(context, level);
      } else if (name == BookmarkStart.Decode("", key)) {
        // Character formatting is copied only when the created format has at least one entry.
        CharacterFormat format = CharacterFormatFactory.Create(context, list);
        if (format.Count > 0) {
          format.CopyTo(level.CharacterFormat);
        }
      } else {
        reader.Skip();
      }
    }
  }


  private static void ReadPictureBulletLevel(ReaderContext context, ListFormat2 list, ListLevel level)
  {
    int key = 19;
    list.GetListStyle().Levels.AddLevel(level);
    BookmarkNavigator reader = context.GetReader();
    level.PatternType = ListPatternType.Bullet;
    // A picture bullet still gets a fixed bullet character alongside its image.
    level.BulletCharacter = BookmarkStart.Decode("", key);

    // An inline image shape is created only to load the image; only its ImageData is kept as the
    // level's PicBullet.
    ShapeObject shape = new ShapeObject(context.GetDocument(), ShapeType.Image);
    shape.SetShapeAttribute(4097, TextWrappingStyle.Inline);
    ShapeImageHelper.LoadImage(context, shape, BookmarkStart.Decode("", key));
    level.PicBullet = shape.ImageData;

    while (reader.ReadInside(BookmarkStart.Decode("", key))) {
      string name = reader.GetName();
      // Only paragraph-format children are read here; character formatting and any other child are
      // skipped.
      if (name != null && name == BookmarkStart.Decode("", key)) {
        ListLevelHelper.ReadParagraphFormat(context, level);
      } else {
        reader.Skip();
      }
    }
  }
}
