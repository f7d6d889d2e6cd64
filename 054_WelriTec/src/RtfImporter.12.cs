/*
 * Builds list definitions and list-level formatting while the importer reads list tables.
 * ApplyListControl takes each control word with its argument and maps it through a
 * keyword-to-index table that is built once. It then sets properties on the current list style or
 * level, and hands every word it does not handle to ApplyControlWord. OpenListGroup starts each
 * level: in the list table it appends a new level, and in the override table it reuses an existing
 * level by a running index. BuildLevelFormat then turns the string pairs collected for the current
 * entry into an override level carrying a bullet, number prefix or suffix. These methods share the
 * current style, level, table type, CurrentListId, hasPendingToken and isLevelSuppressed, so a
 * level group must be opened before that level's properties arrive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfImporter : IDisposable
{
    OverrideLevelFormat BuildLevelFormat()
    {
        string bullet = null;
        StringBuilder prefix;
        bool hasLevelNumber;
        int listIndex;

        // The override always copies the current level's start value, so an entry whose collected
        // list is empty still returns an override with just that start value set.
        OverrideLevelFormat overrideListLevel = new OverrideLevelFormat(document);
        overrideListLevel.OverrideFormatting = true;
        overrideListLevel.OverrideListLevel.StartAt = GetCurrentListLevel().StartAt;
        overrideListLevel.OverrideStartAtValue = true;

        // This list is created by case 21 of ApplyListControl and filled two strings at a time
        // from matched tokens. Index 1 is leading text, and from index 2 on each pair is a marker
        // followed by the text that comes after it.
        List<string> levelValues = (List<string>)GetCurrentEntry()[ClipboardData.b("崅", 5)];

        if (levelValues.Count <= 0)
            return overrideListLevel;

        // A bullet level uses the third string, decoded with a keyed prefix and cleared to empty
        // when it equals one keyed value. Failing that it uses the second string as it is. It
        // returns before any prefix or suffix work.
        if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
        {
            if (levelValues.Count > 2 && levelValues[2].Length > 0)
            {
                bullet = DecodeEscapedText(ClipboardData.b("方", 5) + levelValues[2]);
                if (bullet == ClipboardData.b("昋", 5))
                    bullet = string.Empty;
                overrideListLevel.OverrideListLevel.BulletCharacter = bullet;
            }
            else if (levelValues[1].Length > 0)
                overrideListLevel.OverrideListLevel.BulletCharacter = levelValues[1];
            return overrideListLevel;
        }

        prefix = new StringBuilder();
        hasLevelNumber = false;
        if (levelValues[1].Length > 0)
            prefix.Append(levelValues[1]);

        // Example: if the level number is 1 and the list is [x, "(", "1", ")"] and "1" matches
        // ControlSymbolPattern, the prefix starts as "(". At index 2 the number equals the level,
        // so "(" becomes NumberPrefix and the buffer is cleared. Then ")" is appended and ends up
        // as NumberSufix.
        for (listIndex = 2; listIndex < levelValues.Count; listIndex += 2)
        {
            string val = levelValues[listIndex];
            if (ControlSymbolPattern.IsMatch(val))
            {
                int num = int.Parse(val);
                // Only the current level's own number splits the text into prefix and suffix.
                // Other level numbers stay in the text as a keyed marker followed by the number.
                if (num == GetCurrentListLevel().LevelNumber)
                {
                    if (prefix.Length > 0)
                    {
                        // The prefix is written only once the level's number is reached, and is
                        // decoded on the way. Clearing the buffer makes everything after it
                        // collect as suffix.
                        overrideListLevel.OverrideListLevel.NumberPrefix = DecodeNumberText(prefix.ToString());
                        prefix.Length = 0;
                    }
                    hasLevelNumber = true;
                }
                else
                    prefix.Append(ClipboardData.b("億", 5) + num);
            }
            else if (GroupPattern.IsMatch(val) && val.Length == 2)
                prefix.Append(DecodeHexText(val));
            else
                prefix.Append(val);
            prefix.Append(levelValues[listIndex + 1]);
        }

        // If the current level's number never appeared, the whole text becomes the prefix, without
        // going through DecodeNumberText.
        if (prefix.Length > 0)
        {
            if (hasLevelNumber)
                overrideListLevel.OverrideListLevel.NumberSufix = prefix.ToString();
            else
                overrideListLevel.OverrideListLevel.NumberPrefix = prefix.ToString();
        }
        return overrideListLevel;
    }
    string DecodeNumberText(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        // Each Replace works on the output of the one before it, so the order of these
        // replacements decides the result. Null or empty input is returned unchanged.
        return value.Replace(ClipboardData.b("倛",11), ClipboardData.b("倲",11)).Replace(ClipboardData.b("倔",11), ClipboardData.b("倲",11)).Replace(ClipboardData.b("倅",11), ClipboardData.b("倲",11)).Replace(ClipboardData.b("倔",11), ClipboardData.b("倲",11)).Replace(ClipboardData.b("倛",11), ClipboardData.b("倱",11)).Replace(ClipboardData.b("倅",11), ClipboardData.b("倱",11)).Replace(ClipboardData.b("倛",11), ClipboardData.b("倱",11)).Replace(ClipboardData.b("倔",11), ClipboardData.b("倰",11)).Replace(ClipboardData.b("倅",11), ClipboardData.b("倰",11));
    }
    //convert the character hex value to string
    string DecodeHexText(string _suffixText)
    {
        string result;
        // ResolveControlWord is tried first. Hex parsing happens only when it yields null or empty
        // and the text is not the one excluded keyed value. For example "41" parses to 65 and goes
        // to DecodeBytes as a single byte. Text that is not hex makes int.Parse throw
        // FormatException.
        result = ResolveControlWord(_suffixText);
        if (string.IsNullOrEmpty(result) && _suffixText != ClipboardData.b("倛", 3))
        {
            int intVal = int.Parse(_suffixText, System.Globalization.NumberStyles.HexNumber);
            List<byte> bytes = new List<byte>();
            bytes.Add((byte)intVal);
            result = DecodeBytes(bytes);
            bytes.Clear();
            bytes = null;
        }
        return result;
    }
    //apply a list table control word
    void ApplyListControl(string token, string control, string arg)
    {
        int iRtfObj = 0;
        int key;
        float value;
        char bullet;
        string newId = null;
        ListStyle obj;

        // While collection is on (set by case 21), a token starting with an apostrophe adds groups
        // 1 and 2 of ControlWordPattern as one pair to the entry's list. This runs before the
        // control word is looked at, so it also happens when control is null.
        if (hasPendingToken && token.Length > 0 && token[0] == '\'')
        {
            List<string> args = (List<string>)GetCurrentEntry()[ClipboardData.b("崅", 6)];
            Match mc = ControlWordPattern.Match(token);
            if (mc.Success)
            {
                args.Add(mc.Groups[1].Value);
                args.Add(mc.Groups[2].Value);
            }
        }

        if (control != null)
        {
            // The table is built on the first call and kept on AlignmentLookup.KeywordIndex for
            // all later calls. Its 24 entries map to indices 0 through 23, which are the switch
            // cases below.
            if (AlignmentLookup.KeywordIndex == null)
            {
                Dictionary<string, int> keywords = new Dictionary<string, int>(24);
                keywords.Add("secs", 0);
                keywords.Add("docs", 1);
                keywords.Add(ClipboardData.b("崅", 6), 2);
                keywords.Add("sectds", 3);
                keywords.Add("bats", 4);
                keywords.Add("frames", 5);
                keywords.Add("rows", 6);
                keywords.Add("cells", 7);
                keywords.Add("rtfs", 8);
                keywords.Add("plns", 9);
                keywords.Add("fonts", 10);
                keywords.Add("stys", 11);
                keywords.Add("generators", 12);
                keywords.Add("colors", 13);
                keywords.Add("fies", 14);
                keywords.Add("atrefinfos", 15);
                keywords.Add("attaches", 16);
                keywords.Add("linenumbers", 17);
                keywords.Add("derivedlists", 18);
                keywords.Add("listtables", 19);
                keywords.Add("listoverridetables", 20);
                keywords.Add("customedxmls", 21);
                keywords.Add("datamarts", 22);
                keywords.Add("blkbullets", 23);
                AlignmentLookup.KeywordIndex = keywords;
            }

            // Every matched case returns, so ApplyControlWord at the end only receives a null
            // control or a word missing from the table.
            if (AlignmentLookup.KeywordIndex.TryGetValue(control, out key))
            {
                switch (key)
                {
                    case 0:
                        // The new style gets a keyed prefix plus a fresh GUID as its name so names
                        // do not collide. CurrentListId is set to -1 so the next OpenListGroup
                        // moves it to 0.
                        SetCurrentListStyle(new ListStyle(document));
                        newId = ClipboardData.b("崅", 6) + Guid.NewGuid().ToString();
                        listStyleName = newId;
                        GetCurrentListStyle().Name = newId;
                        CurrentListId = -1;
                        return;
                    case 1:
                        // In the override table, each document list style whose ListStyleId equals
                        // listName is recorded under this token. The list-name map entry is then
                        // re-keyed from listName to the token.
                        if (GetCurrentTable() == RtfTableType.ListOverrideTable)
                        {
                            for (iRtfObj = 0; iRtfObj < document.ListStyles.Count; iRtfObj++)
                            {
                                if (document.ListStyles[iRtfObj].ListStyleId == listName)
                                    ListStyleNames.Add(token, document.ListStyles[iRtfObj].Name);
                            }
                            if (GetListNameMap().ContainsKey(listName))
                            {
                                string overrideName = GetListNameMap()[listName];
                                GetListNameMap().Remove(listName);
                                GetListNameMap().Add(token, overrideName);
                            }
                        }
                        return;
                    case 2:
                        OpenListGroup();
                        return;
                    case 3:
                        // Only arguments 0, 1 and 3 are mapped, and any other value leaves
                        // FollowCharacter as it was.
                        switch (Convert.ToInt32(arg))
                        {
                            case 0:
                                GetCurrentListLevel().FollowCharacter = FollowCharacterType.Tab;
                                break;
                            case 1:
                                GetCurrentListLevel().FollowCharacter = FollowCharacterType.Space;
                                break;
                            case 3:
                                GetCurrentListLevel().FollowCharacter = FollowCharacterType.Nothing;
                                break;
                        }
                        return;
                    case 4:
                        GetCurrentListLevel().StartAt = Convert.ToInt32(arg);
                        return;
                    case 5:
                    case 6:
                        iRtfObj = Convert.ToInt32(arg);
                        // A value of 23 marks a bullet and returns before ListType is set to
                        // Numbered, so the style's type is left alone. Values 0 to 4 pick a
                        // pattern and anything else falls back to Arabic.
                        if (iRtfObj == 23)
                        {
                            GetCurrentListLevel().PatternType = ListPatternType.Bullet;
                            return;
                        }
                        GetCurrentListStyle().ListType = ListType.Numbered;
                        switch (iRtfObj)
                        {
                            case 0:
                                GetCurrentListLevel().PatternType = ListPatternType.Arabic;
                                break;
                            case 1:
                                GetCurrentListLevel().PatternType = ListPatternType.UpRoman;
                                break;
                            case 2:
                                GetCurrentListLevel().PatternType = ListPatternType.LowRoman;
                                break;
                            case 3:
                                GetCurrentListLevel().PatternType = ListPatternType.UpLetter;
                                break;
                            case 4:
                                GetCurrentListLevel().PatternType = ListPatternType.LowLetter;
                                break;
                            default:
                                GetCurrentListLevel().PatternType = ListPatternType.Arabic;
                                break;
                        }
                        return;
                    case 7:
                        switch (Convert.ToInt32(arg))
                        {
                            case 0:
                                GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Left;
                                break;
                            case 1:
                                GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Center;
                                break;
                            case 2:
                                GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Right;
                                break;
                        }
                        return;
                    case 8:
                        iRtfObj = Convert.ToInt32(arg);
                        // Only 1 and 0 change NoRestartByHigher, and other values leave it
                        // unchanged.
                        if (iRtfObj == 1)
                            GetCurrentListLevel().NoRestartByHigher = true;
                        else if (iRtfObj == 0)
                            GetCurrentListLevel().NoRestartByHigher = false;
                        return;
                    case 9:
                    case 10:
                        // The same converted value is used for both the left indent and the text
                        // position.
                        value = GetRtfUnit(arg);
                        GetCurrentListLevel().ParagraphFormat.LeftIndent = value;
                        GetCurrentListLevel().TextPosition = value;
                        return;
                    case 11:
                        GetCurrentListLevel().ParagraphFormat.FirstLineIndent = GetRtfUnit(arg);
                        return;
                    case 12:
                        // The value is negated, so a converted 360 is stored as a first-line
                        // indent of -360.
                        GetCurrentListLevel().ParagraphFormat.FirstLineIndent = -GetRtfUnit(arg);
                        return;
                    case 13:
                    case 14:
                        // In the list table, a token seen before only replaces its style mapping.
                        // A new token also adds a copied document list style with a GUID name and
                        // ListStyleId set to the token, which case 1 later compares with listName.
                        if (GetCurrentTable() == RtfTableType.ListTable)
                        {
                            if (ListStyles.ContainsKey(token))
                            {
                                ListStyles[token] = GetCurrentListStyle();
                                return;
                            }
                            ListStyles.Add(token, GetCurrentListStyle());
                            newId = ClipboardData.b("崅", 6) + Guid.NewGuid().ToString();
                            obj = document.AddListStyle(GetCurrentListStyle().ListType, newId);
                            CopyListStyle(GetCurrentListStyle(), obj);
                            obj.Name = newId;
                            obj.ListStyleId = token;
                        }
                        else if (GetCurrentTable() == RtfTableType.ListOverrideTable)
                        {
                            // In the override table, the token is only remembered as listName, and
                            // the level counter is reset so that override levels index from 0.
                            CurrentListId = -1;
                            listName = token;
                        }
                        return;
                    case 15:
                        isLevelSuppressed = true;
                        return;
                    case 16:
                        value = GetRtfUnit(arg);
                        // This value is applied only after case 15 has set the flag. OpenListGroup
                        // clears the flag, so it holds for one level.
                        if (isLevelSuppressed)
                            GetCurrentListLevel().TabSpaceAfter = value;
                        return;
                    case 17:
                        GetCurrentListLevel().TabSpaceAfter = GetRtfUnit(arg);
                        return;
                    case 18:
                        // Every font whose split key has a second part equal to the argument is
                        // applied in turn, so when several match the last one wins.
                        foreach (KeyValuePair<string, RtfFont> font in FontsByName)
                        {
                            string[] parts = SplitFontKey(font.Key);
                            if (parts[1] == arg)
                            {
                                SetCurrentFont(font.Value);
                                GetCurrentListLevel().CharacterFormat.FontName = GetCurrentFont().GetFontName();
                            }
                        }
                        return;
                    case 19:
                        // The cast to char wraps modulo 65536. For example, argument 8226 gives
                        // 73762 and then character code 8226.
                        iRtfObj = 65536 + Convert.ToInt32(arg);
                        bullet = (char)iRtfObj;
                        GetCurrentListLevel().BulletCharacter = bullet.ToString();
                        return;
                    case 20:
                        // Argument 1 gives character code 65535, and argument 0 gives 65536, which
                        // wraps to character code 0.
                        iRtfObj = 65536 - Convert.ToInt32(arg);
                        bullet = (char)iRtfObj;
                        GetCurrentListLevel().BulletCharacter = bullet.ToString();
                        return;
                    case 21:
                        hasPendingToken = true;
                        // Each entry gets a new empty list and collection is switched on, so pairs
                        // from an earlier entry never reach BuildLevelFormat.
                        GetCurrentEntry()[ClipboardData.b("崅", 6)] = new List<string>();
                        return;
                    case 22:
                        if (arg == ClipboardData.b("崅", 6))
                            GetCurrentListStyle().IsSimple = true;
                        return;
                    case 23:
                        GetCurrentListStyle().IsHybrid = true;
                        return;
                }
            }
        }
        ApplyControlWord(token, control, arg);
    }
    //start a new list level group
    void OpenListGroup()
    {
        // The counter moves on for each level group. In the list table it is then replaced by the
        // index that Levels.Add returns. In the override table it indexes the existing levels, so
        // the style must already have that many.
        PendingTextStack.Push(ClipboardData.b("崅", 13));
        inListGroup = true;
        CurrentListId++;
        if (GetCurrentTable() == RtfTableType.ListTable)
        {
            SetCurrentListLevel(new ListLevel(GetCurrentListStyle()));
            CurrentListId = GetCurrentListStyle().Levels.Add(GetCurrentListLevel());
        }
        else if (GetCurrentTable() == RtfTableType.ListOverrideTable)
            SetCurrentListLevel(GetCurrentListStyle().Levels[CurrentListId]);
        // Both flags are cleared so that collection and suppression do not carry over from the
        // previous level.
        hasPendingToken = false;
        isLevelSuppressed = false;
        // The level's text starts in a fresh paragraph with widow control disabled and with
        // properties from CreateProperties, rather than whatever formatting was current before.
        Paragraph par = new Paragraph(document);
        SetCurrentParagraph(par);
        DisableWidowControl(GetCurrentParagraph().Format);
        CurrentFormat = CreateProperties();
    }
}
