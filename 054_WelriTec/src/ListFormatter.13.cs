/*
 * Builds list-level override formats from parsed list-text groups, and fills floating-shape
 * records from keyed property values. BuildLevelOverride reads the one-shot flags pendingStartAt
 * and hasTrailingFlag and the current list level, then splits the group text into a bullet
 * character or a number prefix and suffix. It uses DecodeHexString and CleanNumberPrefix for the
 * text pieces. ApplySectionProperty relies on its case-0 key arriving first to create
 * currentSection before other keys set its values.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Tokens matching this pattern are parsed with int.Parse as level numbers in
    /// BuildLevelOverride.
    /// </summary>
    private Regex BulletPattern;
    /// <summary>
    /// A two-character token matching this pattern is decoded by DecodeHexString.
    /// </summary>
    private Regex GroupRegex;
    private Document document;
    /// <summary>
    /// Every shape created by ApplySectionProperty is appended here, and its Count feeds the case-1
    /// value.
    /// </summary>
    private List<FloatingShape2> pendingObjects;
    /// <summary>
    /// The shape most recently created in case 0; cases 1 to 6 write to it.
    /// </summary>
    private FloatingShape2 currentSection;
    /// <summary>
    /// Both flags are one-shot: BuildLevelOverride applies them and resets them to false.
    /// </summary>
    private bool pendingStartAt;
    private bool hasTrailingFlag;

    private OverrideLevelFormat BuildLevelOverride()
    {
        OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(document);
        if (hasTrailingFlag)
        {
            overrideLevelFormat.OverrideFormatting = true;
            hasTrailingFlag = false;
        }
        if (pendingStartAt)
        {
            overrideLevelFormat.StartAt = GetCurrentListLevel().StartAt;
            overrideLevelFormat.OverrideStartAtValue = true;
            pendingStartAt = false;
        }

        // parts[1] holds leading text, and later entries alternate as token then text, so
        // parts[index + 1] is read after each token.
        List<string> parts = (List<string>)GetListTextGroups()[BookmarkStart.b("", 6)];
        // With no groups, only the flag-driven overrides are returned.
        if (parts.Count <= 0)
        {
            return overrideLevelFormat;
        }

        if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
        {
            if (parts.Count > 2 && parts[2].Length > 0)
            {
                // A decoded result equal to the prefix string alone gives an empty bullet.
                string bullet = DecodeEscapedText(BookmarkStart.b("", 6) + parts[2]);
                overrideLevelFormat.OverrideListLevel.BulletCharacter = bullet != BookmarkStart.b("", 6) ? bullet : string.Empty;
            }
            else if (parts[1].Length > 0)
            {
                overrideLevelFormat.OverrideListLevel.BulletCharacter = parts[1];
            }
            return overrideLevelFormat;
        }

        StringBuilder text = new StringBuilder();
        bool prefixDone = false;
        if (parts[1].Length > 0)
        {
            text.Append(parts[1]);
        }
        // Text before the token for the current level becomes the prefix, and the rest becomes the
        // suffix. For example, with level 1 and groups "(", "1", ")": "(" is flushed as prefix,
        // then ")" ends up as suffix.
        for (int index = 2; index < parts.Count; index += 2)
        {
            string token = parts[index];
            if (BulletPattern.IsMatch(token))
            {
                int level = int.Parse(token);
                if (level == GetCurrentListLevel().LevelNumber)
                {
                    if (text.Length > 0)
                    {
                        overrideLevelFormat.OverrideListLevel.NumberPrefix = CleanNumberPrefix(text.ToString());
                        text.Length = 0;
                    }
                    prefixDone = true;
                }
                else
                {
                    // Tokens for other levels are kept in the text as literals behind the same
                    // prefix string.
                    text.Append(BookmarkStart.b("", 6) + level);
                }
            }
            else if (GroupRegex.IsMatch(token) && token.Length == 2)
            {
                text.Append(DecodeHexString(token));
            }
            else
            {
                text.Append(token);
            }
            text.Append(parts[index + 1]);
        }

        if (text.Length > 0)
        {
            if (prefixDone)
            {
                // Only reached after the current level's token was seen, so this text follows the
                // number.
                overrideLevelFormat.OverrideListLevel.NumberSufix = text.ToString();
            }
            else
            {
                overrideLevelFormat.OverrideListLevel.NumberPrefix = text.ToString();
            }
        }
        return overrideLevelFormat;
    }

    private string CleanNumberPrefix(string A_0)
    {
        // Null and empty inputs are returned unchanged; any other input goes through the chain of
        // Replace calls in order.
        if (A_0 == null || A_0 == string.Empty)
        {
            return A_0;
        }
        string result = A_0;
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        result = result.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        return result;
    }

    private string DecodeHexString(string A_0)
    {
        // A name from ResolveSymbol takes priority, and hex parsing is only the fallback.
        string result = ResolveSymbol(A_0);
        if (string.IsNullOrEmpty(result) && A_0 != BookmarkStart.b("", 9))
        {
            // The two-character token is read as hex, so "41" gives 65, which becomes a single
            // byte for DecodeBytes.
            int value = int.Parse(A_0, System.Globalization.NumberStyles.HexNumber);
            List<byte> list = new List<byte>();
            list.Add((byte)value);
            result = DecodeBytes(list);
            list.Clear();
            list = null;
        }
        return result;
    }

    private void ApplySectionProperty(string A_0, string A_1, string A_2)
    {
        string key = A_1;
        if (key == null)
        {
            return;
        }
        // The key table is static and built lazily on the first call, then shared by later calls.
        if (LookupTables.BorderSettingKeys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add("thinThickSmallGap", 0);
            dictionary.Add("thickThinMediumGap", 1);
            dictionary.Add("thinThickThinMediumGap", 2);
            dictionary.Add("thinThinMediumGap", 3);
            dictionary.Add("thinThickThinSmallGap", 4);
            dictionary.Add("thinThinSmallGap", 5);
            dictionary.Add("up", 6);
            LookupTables.BorderSettingKeys = dictionary;
        }
        int propertyIndex;
        // Null or unknown keys are ignored without changing any state.
        if (!LookupTables.BorderSettingKeys.TryGetValue(key, out propertyIndex))
        {
            return;
        }
        switch (propertyIndex)
        {
            case 0:
                currentSection = new FloatingShape2(document);
                pendingObjects.Add(currentSection);
                break;
            case 1:
                // Passes one more than the number of shapes already collected, including
                // currentSection itself.
                currentSection.Apply(pendingObjects.Count + 1);
                break;
            case 2:
                currentSection.Apply(A_2 != BookmarkStart.b("", 16));
                break;
            case 3:
                // Cases 3 to 6 each set one edge of the bounds from the value converted by
                // ParseTwipsToPoints.
                currentSection.GetBounds().Left = ParseTwipsToPoints(A_2);
                break;
            case 4:
                currentSection.GetBounds().Right = ParseTwipsToPoints(A_2);
                break;
            case 5:
                currentSection.GetBounds().Top = ParseTwipsToPoints(A_2);
                break;
            case 6:
                currentSection.GetBounds().Bottom = ParseTwipsToPoints(A_2);
                break;
        }
    }
}
