/*
 * Supports the serializer's writing of paragraph and list markup: it resolves which list format a
 * paragraph follows, tracks running item numbers per list style and level, and maps list patterns,
 * texture styles and outline levels to output values. The numbering counters live in a shared
 * dictionary, keyed by list style name and then by level, that NextListItemNumber fills and
 * ResetListCounters rewrites. ResolveParagraphListFormat walks the paragraph's style chain when
 * the paragraph has no list of its own. EndOpenListLevel closes the list element that the writer
 * tracks through currentListIndex.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591

internal partial class CharacterFormatSerializer
{
  /// <summary>
  /// Returns true when there is no owner, or the owner is not a paragraph in a table cell or body.
  /// For a cell paragraph the result is true when the row height is greater than the font size of
  /// the first item; a fresh TextRange's default size is used when that item is not a TextRange.
  /// For a body paragraph it is true when the paragraph is empty or in a list, or when no TextRange
  /// is found.
  /// </summary>
  private bool IsSpacingSuppressed(ParagraphFormat format)
  {
    if (format.OwnerBase == null)
      return true;
    if (format.OwnerBase.OwnerBase is TableCell && format.OwnerBase is Paragraph)
    {
      TableCell ownerBase1 = format.OwnerBase.OwnerBase as TableCell;
      Paragraph paragraph = format.OwnerBase as Paragraph;
      TextRange textRange1 = new TextRange(paragraph.Document);
      float height = ownerBase1.OwnerRow.Height;
      if (paragraph.Items.Count > 0 && paragraph.Items.FirstItem is TextRange)
        textRange1 = paragraph.Items.FirstItem as TextRange;
      return !(height <= textRange1.CharacterFormat.FontSize);
    }
    if (!(format.OwnerBase.OwnerBase is Body) || !(format.OwnerBase is Paragraph))
      return true;
    Paragraph ownerBase = format.OwnerBase as Paragraph;
    if (ownerBase.Items.Count <= 0)
      return true;
    if (ownerBase.ListFormat.ListType != ListType.NoList)
      return true;
    // Walks siblings from the first item until a TextRange is reached or the siblings run out.
    IDocumentObject fieldSeparator = ownerBase.Items.FirstItem;
    while (fieldSeparator.NextSibling != null && fieldSeparator.DocumentObjectType != DocumentObjectType.TextRange)
    {
      fieldSeparator = fieldSeparator.NextSibling as DocumentObject;
      if (fieldSeparator is TextRange)
        break;
    }
    TextRange textRange = fieldSeparator as TextRange;
    if (textRange == null)
      return true;
    // True when the paragraph's line spacing is greater than the line height of the first text
    // run's character format.
    return !(format.LineSpacing <= textRange.CharacterFormat.GetLineHeight());
  }

  /// <summary>
  /// The level argument is not read. The element is closed only while a list is open (index &gt;=
  /// 0), and the index is always reset to -1 so a second call writes nothing.
  /// </summary>
  private void EndOpenListLevel(int level)
  {
    int num = 11;
    if (this.currentListIndex >= 0)
    {
      this.xmlWriter.WriteEndElement();
      this.xmlWriter.WriteRaw(ClipboardData.b("zalnenor\0", num));
    }
    this.currentListIndex = -1;
  }

  /// <summary>
  /// Chooses the attribute value from the level number for bullets and from the pattern type
  /// otherwise, then writes one attribute whose name and value both come from ClipboardData.b with
  /// key 14.
  /// </summary>
  private void WriteListNumberingAttribute(ListPatternType patternType, ListFormat listFormat)
  {
    int num1 = 14;
    string str = null;
    if (patternType == ListPatternType.Bullet)
    {
      // Bullet levels 0 to 5 each get their own value, and every deeper level shares the default.
      switch (listFormat.CurrentListLevel.LevelNumber)
      {
        case 0:
          str = ClipboardData.b("* Du\"^DssonZ", num1);
          break;
        case 1:
          str = ClipboardData.b("* Dssas!X", num1);
          break;
        case 2:
          str = ClipboardData.b("* Dssas\"[", num1);
          break;
        case 3:
          str = ClipboardData.b("* D\x007Fuss%]", num1);
          break;
        case 4:
          str = ClipboardData.b("* DWuss#_", num1);
          break;
        case 5:
          str = ClipboardData.b("* Dss[ss$_", num1);
          break;
        default:
          str = ClipboardData.b("* Dssonssn!X", num1);
          break;
      }
    }
    else
    {
      switch (patternType)
      {
        case ListPatternType.UpRoman:
          str = ClipboardData.b("* Duu#a\"[ss,UX}", num1);
          break;
        case ListPatternType.LowRoman:
          str = ClipboardData.b("* D\x007Fo \x007F#Kss#_", num1);
          break;
        case ListPatternType.UpLetter:
          str = ClipboardData.b("* Dssnon}U~", num1);
          break;
        case ListPatternType.LowLetter:
          str = ClipboardData.b("* DssnssonZ", num1);
          break;
        // Any pattern not matched here, including plain arabic numbering, uses this value.
        default:
          str = ClipboardData.b("* Du\"nU~", num1);
          break;
      }
    }
    this.xmlWriter.WriteAttributeString(ClipboardData.b("* D", num1), str);
  }

  /// <summary>
  /// Returns -1 for a paragraph outside any list, so callers can tell it apart from level 0.
  /// </summary>
  private int GetListLevelNumber(ListFormat listFormat)
  {
    if (listFormat.ListType != ListType.NoList)
      return listFormat.ListLevelNumber;
    return -1;
  }

  /// <summary>
  /// Bullets always return 1 and leave the counters untouched. For numbered items the method
  /// returns the current value for this style and level and stores the next one. Example with
  /// StartAt 1 on levels 0 and 1: level 0 returns 1 (stores 2), level 1 returns 1, level 1 returns
  /// 2, level 0 returns 2 and resets level 1 to 1.
  /// </summary>
  private int NextListItemNumber(ListFormat listFormat)
  {
    if (listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet)
      return 1;
    if (this.EnsureNumberingCounters().ContainsKey(listFormat.CustomStyleName))
    {
      Dictionary<int, int> dictionary = this.EnsureNumberingCounters()[listFormat.CustomStyleName];
      if (!dictionary.ContainsKey(listFormat.ListLevelNumber))
      {
        // The first item seen at a level returns StartAt and stores StartAt + 1 for the following
        // item.
        ListLevel listLevel1 = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
        dictionary.Add(listFormat.ListLevelNumber, listLevel1.StartAt + 1);
        return listLevel1.StartAt;
      }
      int number = dictionary[listFormat.ListLevelNumber];
      dictionary[listFormat.ListLevelNumber] = number + 1;
      int level = listFormat.ListLevelNumber;
      // Every deeper level already tracked restarts at 1, not at its StartAt, after a higher-level
      // item is counted.
      while (dictionary.ContainsKey(level + 1))
      {
        dictionary[level + 1] = 1;
        ++level;
      }
      return number;
    }
    // When the style is new, counters are seeded for levels 0 through the current level so that
    // deeper items find their parents already tracked.
    Dictionary<int, int> counters = new Dictionary<int, int>();
    this.EnsureNumberingCounters().Add(listFormat.CustomStyleName, counters);
    ListLevel listLevel2 = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
    for (int key = 0; key <= listLevel2.LevelNumber; ++key)
      counters.Add(key, listFormat.CurrentListStyle.Levels[key].StartAt + 1);
    return listLevel2.StartAt;
  }

  /// <summary>
  /// Does nothing when no counters exist yet; the field is checked directly so no dictionary is
  /// created. Without restartAll, level 0 and levels marked NoRestartByHigher keep their counts.
  /// Every other tracked level is set back to its StartAt.
  /// </summary>
  private void ResetListCounters(ListFormat listFormat, bool restartAll)
  {
    if (this.numberingCounters == null)
      return;
    if (!this.EnsureNumberingCounters().ContainsKey(listFormat.CustomStyleName))
      return;
    Dictionary<int, int> dictionary = this.EnsureNumberingCounters()[listFormat.CustomStyleName];
    // The keys are copied into an array first, so the values are rewritten without enumerating the
    // live key collection.
    ICollection keys = dictionary.Keys;
    IEnumerator enumerator = keys.GetEnumerator();
    int count = keys.Count;
    int[] numArray = new int[count];
    int index2 = 0;
    while (enumerator.MoveNext())
    {
      numArray[index2] = (int) enumerator.Current;
      ++index2;
    }
    for (int index1 = 0; index1 < count; ++index1)
    {
      if (!restartAll)
      {
        if (numArray[index1] == 0)
          continue;
        if (listFormat.CurrentListStyle.Levels[numArray[index1]].NoRestartByHigher)
          continue;
      }
      dictionary[numArray[index1]] = listFormat.CurrentListStyle.Levels[numArray[index1]].StartAt;
    }
  }

  /// <summary>
  /// Maps a shading texture to a percentage. Some styles share one value, for example 25 and 27.5
  /// both return 27.5. Any other style, including none, returns 0.
  /// </summary>
  private float GetTexturePercentage(TextureStyle textureStyle)
  {
    switch (textureStyle)
    {
      case TextureStyle.TextureSolid:
        return 100f;
      case TextureStyle.Texture2Pt5Percent:
      case TextureStyle.Texture5Percent:
      case TextureStyle.Texture7Pt5Percent:
        return 5f;
      case TextureStyle.Texture10Percent:
        return 10f;
      case TextureStyle.Texture12Pt5Percent:
        return 12.5f;
      case TextureStyle.Texture15Percent:
        return 15f;
      case TextureStyle.Texture17Pt5Percent:
        return 17.5f;
      case TextureStyle.Texture20Percent:
        return 20f;
      case TextureStyle.Texture25Percent:
      case TextureStyle.Texture27Pt5Percent:
        return 27.5f;
      case TextureStyle.Texture30Percent:
      case TextureStyle.Texture32Pt5Percent:
        return 32.5f;
      case TextureStyle.Texture35Percent:
        return 35f;
      case TextureStyle.Texture37Pt5Percent:
        return 37.5f;
      case TextureStyle.Texture40Percent:
      case TextureStyle.Texture42Pt5Percent:
        return 40f;
      case TextureStyle.Texture45Percent:
      case TextureStyle.Texture47Pt5Percent:
        return 45f;
      case TextureStyle.Texture50Percent:
      case TextureStyle.Texture52Pt5Percent:
        return 50f;
      case TextureStyle.Texture55Percent:
      case TextureStyle.Texture57Pt5Percent:
        return 55f;
      case TextureStyle.Texture60Percent:
        return 60f;
      case TextureStyle.Texture62Pt5Percent:
        return 62.5f;
      case TextureStyle.Texture65Percent:
      case TextureStyle.Texture67Pt5Percent:
        return 65f;
      case TextureStyle.Texture70Percent:
      case TextureStyle.Texture72Pt5Percent:
        return 70f;
      case TextureStyle.Texture75Percent:
      case TextureStyle.Texture77Pt5Percent:
        return 75f;
      case TextureStyle.Texture80Percent:
      case TextureStyle.Texture82Pt5Percent:
        return 80f;
      case TextureStyle.Texture85Percent:
        return 85f;
      case TextureStyle.Texture87Pt5Percent:
        return 87.5f;
      case TextureStyle.Texture90Percent:
      case TextureStyle.Texture92Pt5Percent:
        return 90f;
      case TextureStyle.Texture95Percent:
      case TextureStyle.Texture97Pt5Percent:
        return 95f;
      default:
        return 0.0f;
    }
  }

  /// <summary>
  /// The paragraph's own list format is returned when it has no style name, when the style name
  /// matches the encoded name, when its level and list style are already set, or when it is an
  /// empty list. Otherwise a new format is resolved from the style chain.
  /// </summary>
  private ListFormat ResolveParagraphListFormat(Paragraph paragraph)
  {
    int num = 3;
    if (string.IsNullOrEmpty(paragraph.StyleName))
      return paragraph.ListFormat;
    if (paragraph.StyleName == ClipboardData.b("* b/\".o(H", num))
      return paragraph.ListFormat;
    if (paragraph.ListFormat.CurrentListLevel != null && paragraph.ListFormat.CurrentListStyle != null)
      return paragraph.ListFormat;
    if (paragraph.ListFormat.IsEmptyList)
      return paragraph.ListFormat;
    ListFormat listFormat = new ListFormat(paragraph);
    WelriTec.Documents.ParagraphStyle baseStyle = null;
    // Each pass moves one step up the chain, starting with the style named by the paragraph. It
    // returns the partial result when the chain ends or a style has no list format.
    while (listFormat.CurrentListLevel == null && listFormat.CurrentListStyle == null)
    {
      if (baseStyle == null)
        baseStyle = paragraph.Document.Styles.FindByName(paragraph.StyleName) as WelriTec.Documents.ParagraphStyle;
      else
        baseStyle = baseStyle.BaseStyle;
      if (baseStyle == null || baseStyle.ListFormat == null)
        return listFormat;
      // The base style's level is copied only while the new format is still at level 0 and that
      // level lies in the valid range 0 to 8.
      if (listFormat.CurrentListLevel == null && listFormat.ListLevelNumber == 0 && baseStyle.ListFormat.CurrentListLevel != null && baseStyle.ListFormat.CurrentListLevel.LevelNumber >= 0 && baseStyle.ListFormat.CurrentListLevel.LevelNumber <= 8)
      {
        listFormat.ListLevelNumber = baseStyle.ListFormat.ListLevelNumber;
      }
      else
      {
        // Otherwise the level comes from the first outline level found in the paragraph's own
        // style chain.
        WelriTec.Documents.ParagraphStyle paragraphStyle = paragraph.ParaStyle;
        while (paragraphStyle != null)
        {
          int level = this.GetOutlineLevelNumber(paragraphStyle.ParagraphFormat);
          if (level != -1)
          {
            listFormat.ListLevelNumber = level;
            break;
          }
          paragraphStyle = paragraphStyle.BaseStyle;
        }
      }
      // The list style is applied once, from the nearest style that names a custom list style.
      if (listFormat.CurrentListStyle == null && !string.IsNullOrEmpty(baseStyle.ListFormat.CustomStyleName))
        listFormat.ApplyStyle(baseStyle.ListFormat.CustomStyleName);
    }
    return listFormat;
  }

  /// <summary>
  /// Outline levels 1 to 9 map to list levels 0 to 8. Any other value returns -1, which the caller
  /// treats as no level found and moves on to the base style.
  /// </summary>
  private int GetOutlineLevelNumber(ParagraphFormat format)
  {
    switch (format.OutlineLevel)
    {
      case OutlineLevel.Level1:
        return 0;
      case OutlineLevel.Level2:
        return 1;
      case OutlineLevel.Level3:
        return 2;
      case OutlineLevel.Level4:
        return 3;
      case OutlineLevel.Level5:
        return 4;
      case OutlineLevel.Level6:
        return 5;
      case OutlineLevel.Level7:
        return 6;
      case OutlineLevel.Level8:
        return 7;
      case OutlineLevel.Level9:
        return 8;
      default:
        return -1;
    }
  }
}
