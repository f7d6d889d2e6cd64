/*
 * Builds list styles from a node cursor and registers them in the document's style sheet.
 * ApplyListStyle reads the current element's attributes as style properties and its numbering
 * children as levels, text bullets or picture bullets. It then copies character formatting from
 * each level's named style onto that level before registering. AddListStyle builds a fixed-name
 * style from outline children, registers it and adds it to the document's ListStyles. Every reader
 * shares the context's cursor, so each must be called while the cursor sits on the element it
 * expects.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
internal class ListStyleReader
{
    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private ListStyleReader()
    {
    }
    /// <summary>
    /// The replaceExisting flag is passed straight to RegisterStyle and does not affect how the
    /// levels are read.
    /// </summary>
    internal static void ApplyListStyle(DocumentContext context, bool replaceExisting)
    {
        FormatHolder holder;
        CharacterFormat format;
        StyleWrapper wrapper;
        int index;
        wrapper = new StyleWrapper();
        wrapper.SetListStyle(new ListStyle(context.GetDocument()));
        ReadStyleProperties(context, wrapper);
        ReadNumbering(context, wrapper);
        // Covers level indices 0 through 8 of the level style names, which ReadLevel and
        // ReadTextBullet fill by LevelNumber.
        for (index = 0; index < 9; index++)
        {
            holder = context.GetStyleSheet().FindStyle((string)wrapper.GetLevelStyleNames()[index], null, context.GetStyleScope());
            // A level is skipped when there is no style for its name, the style is not a
            // FormatSource, or its character format is null or empty, so only non-empty formats
            // are copied.
            if (holder == null)
            {
                continue;
            }
            if (!(holder is FormatSource))
            {
                continue;
            }
            format = ((FormatSource)holder).GetCharacterFormat();
            if (format == null)
            {
                continue;
            }
            if (format.Count <= 0)
            {
                continue;
            }
            ((AttrCollection)format).CopyAttributesTo((AttrCollection)wrapper.GetListStyle().Levels[index].CharacterFormat);
        }
        // Registration comes last, so the registered style already holds every level and its
        // copied formatting.
        context.GetStyleSheet().RegisterStyle((FormatHolder)wrapper, context.GetStyleScope(), replaceExisting);
    }
    internal static void AddListStyle(DocumentContext context)
    {
        StyleWrapper wrapper;
        NodeCursor cursor;
        ListStyle style;
        ListLevel level;
        string name;
        wrapper = new StyleWrapper();
        wrapper.SetListStyle(new ListStyle(context.GetDocument()));
        wrapper.GetListStyle().Name = "US_classify";
        // The wrapper is attached to the context before any child is read.
        context.AttachListStyle(wrapper);
        cursor = context.GetCursor();
        cursor.BeginElement();
        // Only LIST_OUTLINE children become levels, and each is appended by ReadLevel; other
        // children are skipped so the loop can move past them.
        while (cursor.ReadWithin("LIST_OUTLINE"))
        {
            cursor = context.GetCursor();
            if ((name = cursor.GetName()) != null && name == "LIST_OUTLINE")
            {
                style = wrapper.GetListStyle();
                level = new ListLevel(style);
                ReadLevel(context, wrapper, level, "LIST_OUTLINE");
            }
            else
            {
                cursor.Skip();
            }
        }
        // Unlike ApplyListStyle, this never replaces an existing style, and it also adds the list
        // style to the document's own collection.
        context.GetStyleSheet().RegisterStyle((FormatHolder)wrapper, context.GetStyleScope(), false);
        context.GetDocument().ListStyles.Add(wrapper.GetListStyle());
    }
    private static void ReadStyleProperties(DocumentContext context, StyleWrapper wrapper)
    {
        NodeCursor cursor;
        cursor = context.GetCursor();
        cursor.BeginElement();
        // Each attribute of the current element is handed to DocumentContext.ReadStyleProperty,
        // which receives the cursor already positioned on that attribute.
        for (; cursor.MoveToNextAttribute(); )
        {
            DocumentContext.ReadStyleProperty(cursor, wrapper);
        }
    }
    private static void ReadNumbering(DocumentContext context, StyleWrapper wrapper)
    {
        NodeCursor cursor;
        string name;
        cursor = context.GetCursor();
        cursor.BeginElement();
        // Gives the wrapper a fresh ListStyle before reading, so levels read here go into this
        // instance and none from the earlier one carry over.
        wrapper.SetListStyle(new ListStyle(context.GetDocument()));
        while (cursor.ReadWithin("LIST_NUMBERING"))
        {
            // The three level kinds are dispatched to ReadNumberingLevel, and any other child is
            // skipped.
            if ((name = cursor.GetName()) != null && (name == "LIST_LEVEL" || name == "LIST_BULLET" || name == "LIST_PICTURE_BULLET"))
            {
                ReadNumberingLevel(context, wrapper);
            }
            else
            {
                cursor.Skip();
            }
        }
    }
    private static void ReadNumberingLevel(DocumentContext context, StyleWrapper wrapper)
    {
        NodeCursor cursor;
        int levelIndex;
        ListStyle style;
        ListLevel level;
        string name;
        cursor = context.GetCursor();
        // Converts the one-based attribute to a zero-based index, so "3" becomes 2; a missing or
        // invalid value fails the check below.
        levelIndex = ValueParser.ToInt(cursor.GetAttribute("LIST_NUMBERING", "LIST_NUMBERING")) - 1;
        style = wrapper.GetListStyle();
        level = new ListLevel(style);
        cursor.BeginElement();
        // An invalid index returns before dispatch, so that child's level is neither appended nor
        // read.
        if (!ListLevel.IsValidIndex(levelIndex))
        {
            return;
        }
        if ((name = cursor.GetName()) != null)
        {
            if (name == "LIST_LEVEL")
            {
                ReadLevel(context, wrapper, level, "LIST_LEVEL");
            }
            else if (name == "LIST_BULLET")
            {
                ReadTextBullet(context, wrapper, level);
            }
            else if (name == "LIST_PICTURE_BULLET")
            {
                ReadPictureBullet(context, wrapper, level);
            }
        }
        // After the level is read, any character format on the wrapper is copied onto the level's
        // own format.
        if (wrapper.GetCharacterFormat() != null)
        {
            ((AttrCollection)wrapper.GetCharacterFormat()).CopyAttributesTo((AttrCollection)level.CharacterFormat);
        }
    }
    private static void ReadLevel(DocumentContext context, StyleWrapper wrapper, ListLevel level, string tagName)
    {
        string suffixText;
        string prefixText;
        int patternIndex;
        CharacterFormat format;
        int startAt;
        int levelNumber;
        bool updated;
        string elementName;
        string attributeName;
        NodeCursor cursor;
        ListStyle style;
        int levelIndex;
        int count;
        ListLevel filler;
        cursor = context.GetCursor();
        style = wrapper.GetListStyle();
        // Fillers are appended until the style has levelIndex levels, so the new level lands at
        // that position. For example, with 1 existing level and an index of 3, two fillers are
        // added and the level becomes the fourth. An invalid index adds no fillers and appends at
        // the end.
        levelIndex = ValueParser.ToInt(cursor.GetAttribute("TLP", "TLP")) - 1;
        count = style.Levels.Count;
        while (ListLevel.IsValidIndex(levelIndex) && count < levelIndex)
        {
            filler = new ListLevel(style);
            style.Levels.Append(filler);
            count++;
        }
        style.Levels.Append(level);
        // These defaults hold when an attribute is absent: no pattern, empty prefix and suffix, a
        // distance of 0 and a start of 1.
        level.PatternType = ListPatternType.None;
        suffixText = "";
        prefixText = "";
        patternIndex = 0;
        startAt = 1;
        while (cursor.MoveToNextAttribute())
        {
            if ((attributeName = cursor.GetName()) == null)
            {
                continue;
            }
            if (attributeName == "LIST_PatternType")
            {
                level.PatternType = EnumMapper.ToListPatternType(cursor.GetValue());
            }
            else if (attributeName == "LIST_DistancetoPatternText")
            {
                patternIndex = cursor.GetIntValue();
            }
            else if (attributeName == "LIST_NUMBERING")
            {
                // The style name is stored by the level's LevelNumber and later looked up in
                // ApplyListStyle to copy that style's character formatting.
                wrapper.GetLevelStyleNames()[level.LevelNumber] = ColorConverter.Normalize(cursor.GetValue());
            }
            else if (attributeName == "LIST_TallJustified")
            {
                startAt = cursor.GetIntValue();
            }
            else if (attributeName == "LIST_PatternSuffix")
            {
                suffixText = cursor.GetValue();
            }
            else if (attributeName == "LIST_PatternText")
            {
                prefixText = cursor.GetValue();
            }
        }
        level.StartAt = startAt;
        // The level text uses the one-based level number as its placeholder. For example,
        // LevelNumber 0 with prefix "(" and suffix ")" gives "(%1)".
        levelNumber = level.LevelNumber + 1;
        // A value of 0 builds the text from the prefix and suffix, and any other value selects a
        // preset in ApplyPresetBullet, which ignores both.
        if (patternIndex == 0)
        {
            level.NumberPrefix = prefixText;
            level.NumberSufix = suffixText;
            level.LevelText = prefixText + "%" + levelNumber.ToString() + suffixText;
        }
        else
        {
            ApplyPresetBullet(patternIndex, level);
        }
        updated = false;
        // PAP children update the level's paragraph settings, and non-empty CHP formats are merged
        // into the level's character format.
        while (cursor.ReadWithin(tagName))
        {
            if ((elementName = cursor.GetName()) == null)
            {
                cursor.Skip();
                continue;
            }
            if (elementName == "PAP")
            {
                LevelUpdater.Update(context, level);
                updated = true;
            }
            else if (elementName == "CHP")
            {
                format = FormatFactory.ReadCharacterFormat(context, (FormatSource)wrapper);
                if (format.Count > 0)
                {
                    ((AttrCollection)format).CopyAttributesTo((AttrCollection)level.CharacterFormat);
                }
            }
            else
            {
                cursor.Skip();
            }
        }
        // The key is levelIndex + 1, the original one-based attribute value, and the flag records
        // whether a PAP child was seen.
        wrapper.LevelUpdates.Add(levelIndex + 1, updated);
    }
    /// <summary>
    /// Clears the suffix. Known values set the prefix to the mapped form of a letter and LevelText
    /// to the plain letter; value 1 uses "l" unmapped. Values 2 and 8 give the same result, as do
    /// 3, 5 and 9, and 4 and 7. Any other value leaves the prefix and LevelText unchanged.
    /// </summary>
    private static void ApplyPresetBullet(int pattern, ListLevel level)
    {
        level.NumberSufix = "";
        switch (pattern)
        {
            case 6:
                level.NumberPrefix = MapSymbolCharacters("e");
                level.LevelText = "e";
                break;
            case 4:
            case 7:
                level.NumberPrefix = MapSymbolCharacters("a");
                level.LevelText = "a";
                break;
            case 1:
                level.NumberPrefix = "l";
                level.LevelText = "l";
                break;
            case 5:
                level.NumberPrefix = MapSymbolCharacters("c");
                level.LevelText = "c";
                break;
            case 8:
                level.NumberPrefix = MapSymbolCharacters("h");
                level.LevelText = "h";
                break;
            case 2:
                level.NumberPrefix = MapSymbolCharacters("h");
                level.LevelText = "h";
                break;
            case 9:
                level.NumberPrefix = MapSymbolCharacters("c");
                level.LevelText = "c";
                break;
            case 3:
                level.NumberPrefix = MapSymbolCharacters("c");
                level.LevelText = "c";
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Each listed letter, matched case-sensitively, becomes one fixed character, and letters not
    /// listed pass through. No replacement character is searched for by a later Replace, so the
    /// order of the calls does not change the result. Null and empty input are returned as they
    /// are.
    /// </summary>
    private static string MapSymbolCharacters(string text)
    {
        string result;
        if (text == null || text == string.Empty)
        {
            return text;
        }
        result = text;
        result = result.Replace("c", "ċ");
        result = result.Replace("C", "Ċ");
        result = result.Replace("e", "ę");
        result = result.Replace("a", "ą");
        result = result.Replace("d", "ǉ");
        result = result.Replace("n", "ń");
        result = result.Replace("p", "ƥ");
        result = result.Replace("Z", "Ž");
        result = result.Replace("Y", "Ÿ");
        return result;
    }
    /// <summary>
    /// Appends the level at the end with no filler levels and no entry in LevelUpdates. The bullet
    /// stays empty when LIST_PatternText_Data is absent.
    /// </summary>
    private static void ReadTextBullet(DocumentContext context, StyleWrapper wrapper, ListLevel level)
    {
        string attributeName;
        string elementName;
        CharacterFormat format;
        NodeCursor cursor;
        string bullet;
        wrapper.GetListStyle().Levels.Append(level);
        cursor = context.GetCursor();
        level.PatternType = ListPatternType.Bullet;
        bullet = "";
        while (cursor.MoveToNextAttribute())
        {
            if ((attributeName = cursor.GetName()) == null)
            {
                continue;
            }
            if (attributeName == "LIST_NUMBERING")
            {
                wrapper.GetLevelStyleNames()[level.LevelNumber] = ColorConverter.Normalize(cursor.GetValue());
            }
            else if (attributeName == "LIST_PatternText_Data")
            {
                bullet = cursor.GetValue();
            }
        }
        level.BulletCharacter = bullet;
        // Children are handled as in ReadLevel: PAP updates the level, and a non-empty CHP format
        // is merged into it.
        while (cursor.ReadWithin("LIST_PatternText"))
        {
            if ((elementName = cursor.GetName()) == null)
            {
                cursor.Skip();
                continue;
            }
            if (elementName == "PAP")
            {
                LevelUpdater.Update(context, level);
            }
            else if (elementName == "CHP")
            {
                format = FormatFactory.ReadCharacterFormat(context, (FormatSource)wrapper);
                if (format.Count > 0)
                {
                    ((AttrCollection)format).CopyAttributesTo((AttrCollection)level.CharacterFormat);
                }
            }
            else
            {
                cursor.Skip();
            }
        }
    }
    /// <summary>
    /// Appends the level as a bullet with an empty character and takes its picture from an image
    /// shape. The shape's inline wrapping is set before ImageBulletWriter.ReadImage fills it from
    /// the LIST_PatternText_Data attribute.
    /// </summary>
    private static void ReadPictureBullet(DocumentContext context, StyleWrapper wrapper, ListLevel level)
    {
        string name;
        NodeCursor cursor;
        ShapeObject shape;
        wrapper.GetListStyle().Levels.Append(level);
        cursor = context.GetCursor();
        level.PatternType = ListPatternType.Bullet;
        level.BulletCharacter = "";
        shape = new ShapeObject(context.GetDocument(), ShapeType.Image);
        shape.SetShapeAttribute(4097, TextWrappingStyle.Inline);
        ImageBulletWriter.ReadImage(context, shape, "LIST_PatternText_Data");
        level.PicBullet = shape.ImageData;
        // Only PAP children are used here; CHP and any other children are skipped.
        while (cursor.ReadWithin("LIST_PatternText"))
        {
            if ((name = cursor.GetName()) != null && name == "PAP")
            {
                LevelUpdater.Update(context, level);
            }
            else
            {
                cursor.Skip();
            }
        }
    }
}
