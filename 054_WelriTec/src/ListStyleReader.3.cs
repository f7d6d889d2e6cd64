/*
 * Reads list style definitions from the importer's current tokens into a ListStyleHolder and
 * passes the finished holder back to the importer. ApplyListStyle and CreateListStyle are the two
 * entry points. Each builds a holder around a new ListStyle for the importer's document, then
 * walks child elements with the ContentCursor from importer.CurrentToken(). Level entries go to a
 * numbered, bullet or picture-bullet reader. Those readers add ListLevel objects to the style's
 * Levels, record per-level strings in holder.ᜃ() by LevelNumber, and merge character formats into
 * each level.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ListStyleReader
{
    /// <summary>
    /// Private so the class is never instantiated; every member is static.
    /// </summary>
    private ListStyleReader()
    {
    }

    /// <summary>
    /// Reads the style's own properties and then its levels. It then fixes up character formats for
    /// nine level slots before handing the holder to importer.ᜇ() with applyFlag.
    /// </summary>
    internal static void ApplyListStyle(RtfImporter importer, bool applyFlag)
    {
        ListStyleHolder holder = new ListStyleHolder();
        holder.ᜀ(new ListStyle(importer.Document()));
        ReadStyleProperties(importer, holder);
        ReadLevels(importer, holder);
        // The bound of nine covers level slots 0 through 8. Levels[i] is indexed whenever a
        // matching format is found, so level i must exist by then.
        for (int i = 0; i < 9; i++)
        {
            // The string recorded for level i in holder.ᜃ() is used as the lookup key. Elements
            // there are cast to string, so each slot must hold a string or null.
            FormattingTarget target = importer.ᜇ().ᜀ((string)holder.ᜃ()[i], (string)null, importer.IsInField());
            if (target == null)
            {
                continue;
            }
            FormatSource source = target as FormatSource;
            if (source == null)
            {
                continue;
            }
            CharacterFormat format = source.fmf();
            // Slots with no target, a target that is not a FormatSource, or an empty or missing
            // character format are skipped. Their level keeps its own CharacterFormat untouched.
            if (format == null || format.Count <= 0)
            {
                continue;
            }
            ((AttrCollection)format).ᜀ((AttrCollection)holder.ᜂ().Levels[i].CharacterFormat);
        }
        // This runs only after all nine slots are processed, so the importer receives the holder
        // with every per-level merge already applied.
        importer.ᜇ().ᜀ((FormattingTarget)holder, importer.IsInField(), applyFlag);
    }

    /// <summary>
    /// Builds a named list style from numbered level children only. It registers the holder with
    /// the importer before reading, and adds the style to the document's ListStyles at the end.
    /// Unlike ApplyListStyle, it skips the style-properties pass and the nine-slot format pass.
    /// </summary>
    internal static void CreateListStyle(RtfImporter importer)
    {
        int key = 8;
        ListStyleHolder holder = new ListStyleHolder();
        holder.ᜀ(new ListStyle(importer.Document()));
        holder.ᜂ().Name = BookmarkStart.b("", key);
        importer.ᜀ(holder);
        ContentCursor cursor = importer.CurrentToken();
        cursor.ᜨ();
        // Each child is checked by name; matching children get a brand-new ListLevel that
        // ReadNumberedLevel places into the style. Any other child goes to cursor.ᜂ().
        while (cursor.ᜃ(BookmarkStart.b("", key)))
        {
            cursor = importer.CurrentToken();
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", key))
            {
                ListStyle style = holder.ᜂ();
                ListLevel level = new ListLevel(style);
                ReadNumberedLevel(importer, holder, level, BookmarkStart.b("", key));
            }
            else
            {
                cursor.ᜂ();
            }
        }
        // The holder is passed with false as the last argument here, where ApplyListStyle forwards
        // its caller's flag.
        importer.ᜇ().ᜀ((FormattingTarget)holder, importer.IsInField(), false);
        importer.Document().ListStyles.Add(holder.ᜂ());
    }

    /// <summary>
    /// Each step of the loop hands the same holder to RtfImporter.ReadTextContent, so all
    /// style-level properties accumulate on that one holder.
    /// </summary>
    private static void ReadStyleProperties(RtfImporter importer, ListStyleHolder holder)
    {
        ContentCursor cursor = importer.CurrentToken();
        cursor.ᜨ();
        while (cursor.ᜧ())
        {
            RtfImporter.ReadTextContent(cursor, (FormattingTarget)holder);
        }
    }

    private static void ReadLevels(RtfImporter importer, ListStyleHolder holder)
    {
        int key = 6;
        ContentCursor cursor = importer.CurrentToken();
        cursor.ᜨ();
        // A fresh ListStyle is passed to the holder again at this point, after ReadStyleProperties
        // has run. The levels read below therefore attach to this style object.
        holder.ᜀ(new ListStyle(importer.Document()));
        while (cursor.ᜃ(BookmarkStart.b("", key)))
        {
            string name = cursor.ᜭ();
            // A null name never matches, so it falls through to cursor.ᜂ() like any unrecognised
            // child.
            if (name != null
                && (name == BookmarkStart.b("", key)
                    || name == BookmarkStart.b("", key)
                    || name == BookmarkStart.b("", key)))
            {
                ReadLevelEntry(importer, holder);
            }
            else
            {
                cursor.ᜂ();
            }
        }
    }

    /// <summary>
    /// Reads one level entry and dispatches on its element name to the numbered, bullet or
    /// picture-bullet reader. Afterwards it merges the level's character format with the holder's
    /// format.
    /// </summary>
    private static void ReadLevelEntry(RtfImporter importer, ListStyleHolder holder)
    {
        int key = 16;
        ContentCursor cursor = importer.CurrentToken();
        // The value obtained from the cursor is reduced by one, so a one-based level number such
        // as 3 becomes index 2.
        int levelIndex = sprầ.ᜑ(cursor.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key))) - 1;
        ListStyle style = holder.ᜂ();
        ListLevel level = new ListLevel(style);
        cursor.ᜨ();
        // When ListLevel.ᜆ rejects the index, the method returns before any level is added or any
        // format merged.
        if (!ListLevel.ᜆ(levelIndex))
        {
            return;
        }
        string name = cursor.ᜭ();
        if (name != null)
        {
            if (name == BookmarkStart.b("", key))
            {
                ReadNumberedLevel(importer, holder, level, BookmarkStart.b("", key));
            }
            else if (name == BookmarkStart.b("", key))
            {
                ReadBulletLevel(importer, holder, level);
            }
            else if (name == BookmarkStart.b("", key))
            {
                ReadPictureBulletLevel(importer, holder, level);
            }
        }
        // The merge runs whichever branch was taken, including none, as long as the holder has a
        // format.
        if (holder.fmf() != null)
        {
            ((AttrCollection)holder.fmf()).ᜀ((AttrCollection)level.CharacterFormat);
        }
    }

    /// <summary>
    /// Adds level to the style at the position given by the cursor, padding with filler levels
    /// first. It reads numbering attributes, builds the level text, and then processes child
    /// elements until endTag. Whether a finalizing child was seen is recorded in holder.ᜄ.
    /// </summary>
    private static void ReadNumberedLevel(RtfImporter importer, ListStyleHolder holder, ListLevel level, string endTag)
    {
        int key = 9;
        ContentCursor cursor = importer.CurrentToken();
        ListStyle style = holder.ᜂ();
        int levelIndex = sprầ.ᜑ(cursor.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key))) - 1;
        int count = style.Levels.Count;
        // Pads Levels up to levelIndex. For example, with Count 1 and levelIndex 3, two fillers
        // are added, so Count reaches 3 before the real level is added.
        while (count < levelIndex)
        {
            ListLevel filler = new ListLevel(style);
            style.Levels.ᜁ(filler);
            count++;
        }
        style.Levels.ᜁ(level);
        // These defaults apply when an attribute is absent: no pattern, empty prefix and suffix,
        // number style 0, and start value 1.
        level.PatternType = ListPatternType.None;
        string suffix = "";
        string prefix = "";
        int numberStyle = 0;
        int startAt = 1;
        while (cursor.ᜧ())
        {
            string name = cursor.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", key))
            {
                level.PatternType = PatternConverter.ᜉ(cursor.ᜪ());
            }
            else if (name == BookmarkStart.b("", key))
            {
                numberStyle = cursor.ᜩ();
            }
            else if (name == BookmarkStart.b("", key))
            {
                // Stored by the level's own LevelNumber, the same key ApplyListStyle later uses
                // when it reads holder.ᜃ().
                holder.ᜃ()[level.LevelNumber] = ValueConverter.ᜄ(cursor.ᜪ());
            }
            else if (name == BookmarkStart.b("", key))
            {
                startAt = cursor.ᜩ();
            }
            else if (name == BookmarkStart.b("", key))
            {
                suffix = cursor.ᜪ();
            }
            else if (name == BookmarkStart.b("", key))
            {
                prefix = cursor.ᜪ();
            }
        }
        level.StartAt = startAt;
        // LevelNumber is zero-based, so displayNumber is one-based. For LevelNumber 0, prefix "("
        // and suffix ")", the level text is "(" + marker + "1" + ")".
        int displayNumber = level.LevelNumber + 1;
        if (numberStyle == 0)
        {
            level.NumberPrefix = prefix;
            level.NumberSufix = suffix;
            level.LevelText = prefix + BookmarkStart.b("", key) + displayNumber.ToString() + suffix;
        }
        else
        {
            // Any non-zero style replaces the read prefix and suffix, so values read from the
            // attributes are discarded in this branch.
            ApplyNumberStyle(numberStyle, level);
        }
        // This stays false unless a child goes through LevelFinalizer.ᜃ; the flag is what holder.ᜄ
        // receives.
        bool finalized = false;
        while (cursor.ᜃ(endTag))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", key))
            {
                LevelFinalizer.ᜃ(importer, level);
                finalized = true;
            }
            else if (name != null && name == BookmarkStart.b("", key))
            {
                // A format built from the holder is merged only when it carries at least one
                // entry, so empty formats leave the level's format as it was.
                CharacterFormat format = FormatFactory.ᜀ(importer, (FormatSource)holder);
                if (format.Count > 0)
                {
                    ((AttrCollection)format).ᜀ((AttrCollection)level.CharacterFormat);
                }
            }
            else
            {
                cursor.ᜂ();
            }
        }
        // The key is levelIndex + 1, turning the zero-based index back into the one-based number
        // read at the start.
        holder.ᜄ.Add(levelIndex + 1, finalized);
    }

    /// <summary>
    /// Sets prefix and level text for number styles 1 to 9. Style 1 uses its prefix without
    /// NormalizePrefix.
    /// </summary>
    private static void ApplyNumberStyle(int numberStyle, ListLevel level)
    {
        int key = 18;
        // The suffix is cleared before the switch, so even an unknown style leaves NumberSufix
        // empty.
        level.NumberSufix = "";
        switch (numberStyle)
        {
            case 1:
                level.NumberPrefix = BookmarkStart.b("", key);
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 2:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 3:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 4:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 5:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 6:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 7:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 8:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            case 9:
                level.NumberPrefix = NormalizePrefix(BookmarkStart.b("", key));
                level.LevelText = BookmarkStart.b("", key);
                return;
            // Values outside 1 to 9 keep the prefix and level text that were set before this call.
            default:
                return;
        }
    }

    private static string NormalizePrefix(string text)
    {
        int key = 16;
        // Null and empty input are returned unchanged, so callers get null back for null.
        if (text == null || text == string.Empty)
        {
            return text;
        }
        // The nine replacements run in sequence on the same string, so each one sees the output of
        // the previous ones; reordering them can change the result.
        string result = text;
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        result = result.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
        return result;
    }

    /// <summary>
    /// Unlike ReadNumberedLevel, the level is added at once with no padding and no recorded
    /// finalize flag.
    /// </summary>
    private static void ReadBulletLevel(RtfImporter importer, ListStyleHolder holder, ListLevel level)
    {
        int key = 0;
        holder.ᜂ().Levels.ᜁ(level);
        ContentCursor cursor = importer.CurrentToken();
        level.PatternType = ListPatternType.Bullet;
        // If no bullet attribute is read, BulletCharacter is set to the empty string.
        string bullet = "";
        while (cursor.ᜧ())
        {
            string name = cursor.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", key))
            {
                holder.ᜃ()[level.LevelNumber] = ValueConverter.ᜄ(cursor.ᜪ());
            }
            else if (name == BookmarkStart.b("", key))
            {
                bullet = cursor.ᜪ();
            }
        }
        level.BulletCharacter = bullet;
        // Child handling mirrors ReadNumberedLevel: finalize, merge a non-empty holder format, or
        // pass the child to cursor.ᜂ().
        while (cursor.ᜃ(BookmarkStart.b("", key)))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", key))
            {
                LevelFinalizer.ᜃ(importer, level);
            }
            else if (name != null && name == BookmarkStart.b("", key))
            {
                CharacterFormat format = FormatFactory.ᜀ(importer, (FormatSource)holder);
                if (format.Count > 0)
                {
                    ((AttrCollection)format).ᜀ((AttrCollection)level.CharacterFormat);
                }
            }
            else
            {
                cursor.ᜂ();
            }
        }
    }

    /// <summary>
    /// Adds a bullet level whose marker is an image. It creates an inline image shape for the
    /// document, passes it to PictureBulletWriter.ᜁ, and takes PicBullet from the shape's
    /// ImageData.
    /// </summary>
    private static void ReadPictureBulletLevel(RtfImporter importer, ListStyleHolder holder, ListLevel level)
    {
        int key = 18;
        holder.ᜂ().Levels.ᜁ(level);
        ContentCursor cursor = importer.CurrentToken();
        level.PatternType = ListPatternType.Bullet;
        level.BulletCharacter = BookmarkStart.b("", key);
        ShapeObject shape = new ShapeObject((IDocument)importer.Document(), ShapeType.Image);
        shape.SetShapeAttribute(4097, TextWrappingStyle.Inline);
        PictureBulletWriter.ᜁ(importer, shape, BookmarkStart.b("", key));
        // ImageData is read after PictureBulletWriter.ᜁ has received the shape, so it reflects
        // whatever that call did to it.
        level.PicBullet = shape.ImageData;
        // Only the finalizing child is handled here; no character format is merged for picture
        // bullets, and every other child goes to cursor.ᜂ().
        while (cursor.ᜃ(BookmarkStart.b("", key)))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("", key))
            {
                LevelFinalizer.ᜃ(importer, level);
            }
            else
            {
                cursor.ᜂ();
            }
        }
    }
}
