/*
 * Decides whether paragraph and line-spacing formatting gets written, closes an open list wrapper,
 * picks list class names, keeps list numbering counters, maps texture shading to fill percentages
 * and finds a paragraph's effective list format by walking its style chain. StyleIndexMap is the
 * shared numbering state: it maps a custom list style name to a dictionary from level number to
 * the next number to emit. GetListItemNumber reads and advances these counters, and
 * ResetListCounters rewrites them. EndElementIfOpen uses currentListId, where -1 means no list is
 * open. GetEffectiveListFormat uses GetOutlineLevelIndex as a fallback source for the level
 * number.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Collections.Generic;
using System.Collections;

partial class DocumentXmlWriter2
{
    /// <summary>
    /// Returns true for any paragraph format whose owner is missing or does not sit directly in a
    /// TableCell. Only cell paragraphs let the caller's suppress flag decide, and suppress=true
    /// then yields false.
    /// </summary>
    bool ShouldWriteParagraph(ParagraphFormat format, bool suppress)
    {
        if (format.OwnerBase == null || !(format.OwnerBase.OwnerBase is TableCell))
            return true;
        return !suppress;
    }
    bool ShouldWriteLineSpacing(ParagraphFormat format)
    {
        // A format with no owner always has its spacing written.
        if (format.OwnerBase == null)
            return true;
        Paragraph item = format.OwnerBase as Paragraph;
        // In a table cell, spacing is dropped when the row is no taller than the first run's font
        // size. For example, a row height of 12 against a 14pt font returns false.
        if (format.OwnerBase.OwnerBase is TableCell && format.OwnerBase is Paragraph)
        {
            TableCell itemTableCell = format.OwnerBase.OwnerBase as TableCell;
            Paragraph par = format.OwnerBase as Paragraph;
            // If the paragraph is empty or starts with a non-text item, this fresh TextRange's
            // CharacterFormat supplies the font size for the comparison.
            TextRange firstTR = new TextRange(par.Document);
            float rowHeight = itemTableCell.OwnerRow.Height;
            if (par.Items.Count > 0 && par.Items.FirstItem is TextRange)
                firstTR = par.Items.FirstItem as TextRange;
            if (rowHeight <= firstTR.CharacterFormat.FontSize)
            {
                return false;
            }
        }
        else if (format.OwnerBase.OwnerBase is Body && format.OwnerBase is Paragraph)
        {
            // Empty body paragraphs and list paragraphs always keep their line spacing.
            if (item.Items.Count <= 0)
                return true;
            if (item.ListFormat.ListType != ListType.NoList)
                return true;
            IDocumentObject curDocument = item.Items.FirstItem;
            // Walks forward to the first TextRange. If there is none, the loop stops on the last
            // item, the check below fails and true is returned.
            while (curDocument.NextSibling != null && curDocument.DocumentObjectType != DocumentObjectType.TextRange)
            {
                curDocument = curDocument.NextSibling as DocumentObject;
                if (curDocument is TextRange)
                    break;
            }
            if (curDocument is TextRange)
            {
                TextRange textRange = curDocument as TextRange;
                // For example, a LineSpacing of 12 against a line height of 14 returns false, and
                // 16 against 14 returns true.
                if (format.LineSpacing <= textRange.CharacterFormat.CharacterProps.GetLineHeight())
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Writes closing markup only while a list is open (currentListId &gt;= 0). It then resets
    /// currentListId to -1, so repeated calls write nothing more.
    /// </summary>
    void EndElementIfOpen(int level)
    {
        if (currentListId >= 0)
        {
            // The writer's current element is closed first, and the raw div closing tag follows
            // it.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteRaw("</div>");
        }
        currentListId = -1;
    }
    /// <summary>
    /// Bullet lists get a class by level: level 2 gives "Msoimidnt2", and any level above 5 gives
    /// "MsoBullet". Every non-bullet pattern resolves to the same class.
    /// </summary>
    void WriteListNumberFormat(ListPatternType patternType, ListFormat listFormat)
    {
        string className = null;
        int levelNumber;
        if (patternType == ListPatternType.Bullet)
        {
            levelNumber = listFormat.CurrentListLevel.LevelNumber;
            switch (levelNumber)
            {
                case 0:
                    className = "Msoimidnt";
                    break;
                case 1:
                    className = "Msoimidnt1";
                    break;
                case 2:
                    className = "Msoimidnt2";
                    break;
                case 3:
                    className = "Msoimidnt3";
                    break;
                case 4:
                    className = "Msoimidnt4";
                    break;
                case 5:
                    className = "Msoimidnt5";
                    break;
                default:
                    className = "MsoBullet";
                    break;
            }
        }
        else
        {
            switch (patternType)
            {
                case ListPatternType.UpRoman:
                    className = "MsoListParagraph";
                    break;
                case ListPatternType.LowRoman:
                    className = "MsoListParagraph";
                    break;
                case ListPatternType.UpLetter:
                    className = "MsoListParagraph";
                    break;
                case ListPatternType.LowLetter:
                    className = "MsoListParagraph";
                    break;
                default:
                    className = "MsoListParagraph";
                    break;
            }
        }
        // Written as an attribute of the writer's current element, so the caller must have started
        // that element and not yet written its content.
        xmlWriter.WriteAttributeString("class", className);
    }
    int GetListLevelNumber(ListFormat listFormat)
    {
        // -1 marks a paragraph that is not in a list.
        if (listFormat.ListType == ListType.NoList)
        {
            return -1;
        }
        return listFormat.ListLevelNumber;
    }
    /// <summary>
    /// Returns the number to display for this list item and advances the counter stored for its
    /// style and level. Bullets return 1 and leave the map untouched.
    /// </summary>
    int GetListItemNumber(ListFormat listFormat)
    {
        int nextVal;
        ListLevel curLevel;
        int curKey;
        Dictionary<int, int> levelDic;
        if (listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet)
        {
            return 1;
        }
        // First item of a style: counters are created for levels 0 through the current level, each
        // at StartAt+1, and StartAt is returned. For example, with StartAt 1 at level 1, the map
        // becomes {0:2, 1:2} and the call returns 1.
        if (!StyleIndexMap.ContainsKey(listFormat.CustomStyleName))
        {
            levelDic = new Dictionary<int, int>();
            StyleIndexMap.Add(listFormat.CustomStyleName, levelDic);
            curLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
            for (int i = 0; i <= curLevel.LevelNumber; i++)
            {
                levelDic.Add(i, listFormat.CurrentListStyle.Levels[i].StartAt + 1);
            }
            return curLevel.StartAt;
        }
        else
        {
             levelDic = StyleIndexMap[listFormat.CustomStyleName];
            // Known level: the stored value is returned and incremented. A second level-0 item
            // returns 2 and stores 3.
            if (levelDic.ContainsKey(listFormat.ListLevelNumber))
            {
                 nextVal = levelDic[listFormat.ListLevelNumber];
                 levelDic[listFormat.ListLevelNumber] = nextVal + 1;
                 curKey = listFormat.ListLevelNumber;
                // Resets each consecutive deeper level present in the map to 1 and stops at the
                // first missing key. With keys {0,1,2}, a level-0 item sets levels 1 and 2 to 1;
                // with keys {0,2}, level 2 is left as it is.
                do
                {
                    if (levelDic.ContainsKey(curKey + 1))
                    {
                        levelDic[curKey + 1] = 1;
                        curKey++;
                    }
                    else
                        break;
                } while (true);
                return nextVal;
            }
        }
        // Reached only when the style is known but this level has no counter yet. The level starts
        // like a new style would: it returns StartAt and stores StartAt+1.
        curLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
        levelDic.Add(listFormat.ListLevelNumber, curLevel.StartAt + 1);
        return curLevel.StartAt;
    }
    /// <summary>
    /// Returns early when listCountersByStyle is null, and otherwise rewrites the counters held in
    /// StyleIndexMap for this list's style.
    /// </summary>
    void ResetListCounters(ListFormat listFormat, bool resetAll)
    {
        if (listCountersByStyle == null)
            return;
        Dictionary<int, int> levelDic;
        ICollection keys;
        IEnumerator keysEnum;
        int count;
        int[] lvs;
        int i;
        if (StyleIndexMap.ContainsKey(listFormat.CustomStyleName))
        {
            levelDic = StyleIndexMap[listFormat.CustomStyleName];
            // Keys are first copied into an array, so values can be reassigned without enumerating
            // the dictionary at the same time.
            keys = levelDic.Keys;
            keysEnum = keys.GetEnumerator();
            count = keys.Count;
            lvs = new int[count];
            i = 0;
            while (keysEnum.MoveNext())
            {
                lvs[i] = (int)keysEnum.Current;
                i++;
            }
            i = 0;
            while (i < count)
            {
                // resetAll sets every level back to StartAt. Otherwise level 0 and levels marked
                // NoRestartByHigher keep their counters. After a reset to StartAt 1, the next
                // GetListItemNumber call returns 1 and stores 2.
                if (resetAll)
                    levelDic[lvs[i]] = listFormat.CurrentListStyle.Levels[lvs[i]].StartAt;
                else
                {
                    if (lvs[i] == 0 || listFormat.CurrentListStyle.Levels[lvs[i]].NoRestartByHigher)
                    {
                        i++;
                        continue;
                    }
                    levelDic[lvs[i]] = listFormat.CurrentListStyle.Levels[lvs[i]].StartAt;
                }
                i++;
            }
        }
    }
    /// <summary>
    /// Converts a shading texture into a fill percentage. Line and cross patterns, 22.5% and
    /// unlisted styles give 0. Several half steps map to a neighbour, e.g. Texture25Percent gives
    /// 27.5 and Texture42Pt5Percent gives 40.
    /// </summary>
    float GetTexturePercent(TextureStyle textureStyle)
    {
        switch (textureStyle)
        {
            case TextureStyle.TextureSolid:
                return 100;
            case TextureStyle.Texture5Percent:
            case TextureStyle.Texture2Pt5Percent:
            case TextureStyle.Texture7Pt5Percent:
                return 5;
            case TextureStyle.Texture10Percent:
                return 10;
            case TextureStyle.Texture12Pt5Percent:
                return 12.5f;
            case TextureStyle.Texture15Percent:
                return 15;
            case TextureStyle.Texture17Pt5Percent:
                return 17.5f;
            case TextureStyle.Texture20Percent:
                return 20;
            case TextureStyle.Texture22Pt5Percent:
            case TextureStyle.TextureDarkHorizontal:
            case TextureStyle.TextureDarkVertical:
            case TextureStyle.TextureDarkDiagonalDown:
            case TextureStyle.TextureDarkDiagonalUp:
            case TextureStyle.TextureDarkCross:
            case TextureStyle.TextureDarkDiagonalCross:
            case TextureStyle.TextureHorizontal:
            case TextureStyle.TextureVertical:
            case TextureStyle.TextureDiagonalDown:
            case TextureStyle.TextureDiagonalUp:
            case TextureStyle.TextureCross:
            case TextureStyle.TextureDiagonalCross:
                return 0;
            case TextureStyle.Texture25Percent:
            case TextureStyle.Texture27Pt5Percent:
                return 27.5f;
            case TextureStyle.Texture30Percent:
            case TextureStyle.Texture32Pt5Percent:
                return 32.5f;
            case TextureStyle.Texture35Percent:
                return 35;
            case TextureStyle.Texture37Pt5Percent:
                return 37.5f;
            case TextureStyle.Texture40Percent:
            case TextureStyle.Texture42Pt5Percent:
                return 40;
            case TextureStyle.Texture45Percent:
            case TextureStyle.Texture47Pt5Percent:
                return 45;
            case TextureStyle.Texture50Percent:
            case TextureStyle.Texture52Pt5Percent:
                return 50;
            case TextureStyle.Texture55Percent:
            case TextureStyle.Texture57Pt5Percent:
                return 55;
            case TextureStyle.Texture60Percent:
                return 60;
            case TextureStyle.Texture62Pt5Percent:
                return 62.5f;
            case TextureStyle.Texture65Percent:
            case TextureStyle.Texture67Pt5Percent:
                return 65;
            case TextureStyle.Texture70Percent:
            case TextureStyle.Texture72Pt5Percent:
                return 70;
            case TextureStyle.Texture75Percent:
            case TextureStyle.Texture77Pt5Percent:
                return 75;
            case TextureStyle.Texture80Percent:
            case TextureStyle.Texture82Pt5Percent:
                return 80;
            case TextureStyle.Texture85Percent:
                return 85;
            case TextureStyle.Texture87Pt5Percent:
                return 87.5f;
            case TextureStyle.Texture90Percent:
            case TextureStyle.Texture92Pt5Percent:
                return 90;
            case TextureStyle.Texture95Percent:
            case TextureStyle.Texture97Pt5Percent:
                return 95;
        }
        return 0;
    }
    /// <summary>
    /// Returns the paragraph's own ListFormat when it has no style name, has the placeholder style
    /// name, already has both level and list style, or is an explicitly empty list. Otherwise it
    /// builds a new ListFormat and fills it from the paragraph style and its base styles.
    /// </summary>
    ListFormat GetEffectiveListFormat(Paragraph paragraph)
    {
        ListFormat resultLF;
        ParagraphStyle curParagraphStyle;
        ParagraphStyle nextParagraphStyle;
        ListLevel styleLevel;
        int listLevel;
        if (string.IsNullOrEmpty(paragraph.StyleName))
            return paragraph.ListFormat;
        if (paragraph.StyleName == "PLACEHOLDER_STYLE")
            return paragraph.ListFormat;
        if (paragraph.ListFormat.CurrentListLevel != null && paragraph.ListFormat.CurrentListStyle != null)
            return paragraph.ListFormat;
        if (paragraph.ListFormat.IsEmptyList)
            return paragraph.ListFormat;
        resultLF = new ListFormat(paragraph);
        nextParagraphStyle = null;
        while (resultLF.CurrentListLevel == null && resultLF.CurrentListStyle == null)
        {
            if (nextParagraphStyle == null)
                nextParagraphStyle = paragraph.Document.Styles.FindByName(paragraph.StyleName) as ParagraphStyle;
            else
                nextParagraphStyle = nextParagraphStyle.BaseStyle;
            // The chain ends here: a partly resolved format is returned when there is no further
            // style or the style has no ListFormat.
            if (nextParagraphStyle == null || nextParagraphStyle.ListFormat == null)
                return resultLF;
            styleLevel = nextParagraphStyle.ListFormat.CurrentListLevel;
            // The style's level number is copied only while the result still has level 0 and no
            // current level, and the style's level is within 0 to 8. Otherwise the paragraph's own
            // style chain is searched for the first outline level, e.g. OutlineLevel.Level3 gives
            // 2.
            if (resultLF.CurrentListLevel == null && resultLF.ListLevelNumber == 0 && styleLevel != null
                && styleLevel.LevelNumber >= 0 && styleLevel.LevelNumber <= 8)
            {
                resultLF.ListLevelNumber = nextParagraphStyle.ListFormat.ListLevelNumber;
            }
            else
            {
                curParagraphStyle = paragraph.ParaStyle;
                while (curParagraphStyle != null)
                {
                    listLevel = GetOutlineLevelIndex(curParagraphStyle.ParagraphFormat);
                    if (listLevel != -1)
                    {
                        resultLF.ListLevelNumber = listLevel;
                        break;
                    }
                    curParagraphStyle = curParagraphStyle.BaseStyle;
                }
            }
            // Applying the style's custom list style name is what ends the loop. A style with
            // neither a level nor a list name moves the search on to its base style.
            if (resultLF.CurrentListStyle == null && !string.IsNullOrEmpty(nextParagraphStyle.ListFormat.CustomStyleName))
            {
                resultLF.ApplyStyle(nextParagraphStyle.ListFormat.CustomStyleName);
            }
        }
        return resultLF;
    }
    /// <summary>
    /// Maps Level1 through Level9 to indices 0 through 8. Body and any other value return -1, which
    /// callers treat as having no outline level.
    /// </summary>
    int GetOutlineLevelIndex(ParagraphFormat format)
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
            case OutlineLevel.Body:
                return -1;
            case OutlineLevel.Level8:
                return 7;
            case OutlineLevel.Level9:
                return 8;
        }
        return -1;
    }
}
