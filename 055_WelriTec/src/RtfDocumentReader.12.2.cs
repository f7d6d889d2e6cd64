/*
 * Turns the string list stored for a list level into bullet or numbering text, written either
 * directly onto the current list level or into a new override level format. ApplyListLevel and
 * CreateOverrideLevelFormat walk the same list layout: index 1 holds leading text, then from index
 * 2 tokens alternate with the literal text that follows them. A token that parses to the current
 * level number splits the text into prefix and suffix. Other tokens are kept as a marker plus
 * their number, decoded through DecodeHexString, or copied as is. ReplaceEscapes cleans up the
 * prefix at the split point.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class RtfDocumentReader : System.IDisposable
{
    /// <summary>
    /// Applies the LFO level info to the current list level: bullet character or
    /// number prefix and suffix.
    /// </summary>
    private void ApplyListLevel()
    {
        // The value is cast without a check, so a value of another type throws
        // InvalidCastException here.
        List<string> lfoInfo = (List<string>)ᜟ()[WelriTec.BookmarkStart.b("gfz", 4)];

        if (lfoInfo.Count <= 0)
            return;

        if (ᜡ().PatternType == WelriTec.Documents.ListPatternType.Bullet)
        {
            // A non-empty third entry takes priority over the second: a fixed prefix is added and
            // the whole string is unescaped, and if the result equals one fixed value the bullet
            // is cleared to empty instead.
            if (lfoInfo.Count > 2 && lfoInfo[2].Length > 0)
            {
                string value = UnescapeText(WelriTec.BookmarkStart.b("gig", 4) + lfoInfo[2]);
                ᜡ().BulletCharacter = value != WelriTec.BookmarkStart.b("gih", 4) ? value : string.Empty;
                return;
            }

            // Otherwise the second entry becomes the bullet verbatim, and an empty one leaves the
            // bullet unchanged.
            if (lfoInfo[1].Length > 0)
                ᜡ().BulletCharacter = lfoInfo[1];
            return;
        }

        StringBuilder text = new StringBuilder();
        bool isSuffix = false;

        if (lfoInfo[1].Length > 0)
            text.Append(lfoInfo[1]);

        //Determine where the level text starts.
        for (int i = 2; i < lfoInfo.Count; i += 2)
        {
            // i steps by two, so each token at i is paired with the text at i + 1, which is
            // appended after the token is handled.
            string strp = lfoInfo[i];

            if (HexEscapeRegex.IsMatch(strp))
            {
                int levelNumber = int.Parse(strp);
                // Example: with current level number 1 and entries "", "(", "1", ")", if "1"
                // matches the regex then "(" becomes the prefix, the buffer is cleared, and ")"
                // ends up as the suffix.
                if (levelNumber == ᜡ().LevelNumber)
                {
                    if (text.Length > 0)
                    {
                        ᜡ().NumberPrefix = ReplaceEscapes(text.ToString());
                        text.Length = 0;
                    }
                    // Once set, isSuffix stays true, so everything after the first matching level,
                    // including markers for other levels, goes to the suffix.
                    isSuffix = true;
                }
                else
                    text.Append(WelriTec.BookmarkStart.b("gii", 4) + levelNumber);
            }
            else if (LetterPattern.IsMatch(strp) && strp.Length == 2)
                text.Append(DecodeHexString(strp));
            else
                text.Append(strp);

            text.Append(lfoInfo[i + 1]);
        }

        if (text.Length <= 0)
            return;

        // Without a match the whole buffer becomes the prefix, and unlike the split case it is not
        // passed through ReplaceEscapes.
        if (isSuffix)
            ᜡ().NumberSufix = text.ToString();
        else
            ᜡ().NumberPrefix = text.ToString();
    }

    /// <summary>
    /// Parses the LFO level.
    /// </summary>
    /// <returns> A structure that specifies the list override level format.</returns>
    private WelriTec.Formatting.OverrideLevelFormat CreateOverrideLevelFormat()
    {
        // Starts from a format that overrides both formatting and the start value, copying the
        // current StartAt, so an empty list still returns a populated override.
        WelriTec.Formatting.OverrideLevelFormat levelFormat = new WelriTec.Formatting.OverrideLevelFormat(document);
        levelFormat.OverrideFormatting = true;
        levelFormat.OverrideListLevel.StartAt = ᜡ().StartAt;
        levelFormat.OverrideStartAtValue = true;

        List<string> lfoInfo = (List<string>)ᜟ()[WelriTec.BookmarkStart.b("gji", 12)];

        if (lfoInfo.Count <= 0)
            return levelFormat;

        // Same decoding as ApplyListLevel, but results go to OverrideListLevel and the format is
        // returned on every path instead of the level being changed in place.
        if (ᜡ().PatternType == WelriTec.Documents.ListPatternType.Bullet)
        {
            if (lfoInfo.Count > 2 && lfoInfo[2].Length > 0)
            {
                string value = UnescapeText(WelriTec.BookmarkStart.b("gjj", 12) + lfoInfo[2]);
                levelFormat.OverrideListLevel.BulletCharacter = value != WelriTec.BookmarkStart.b("gjl", 12) ? value : string.Empty;
                return levelFormat;
            }

            if (lfoInfo[1].Length > 0)
                levelFormat.OverrideListLevel.BulletCharacter = lfoInfo[1];
            return levelFormat;
        }

        StringBuilder text = new StringBuilder();
        bool isSuffix = false;

        if (lfoInfo[1].Length > 0)
            text.Append(lfoInfo[1]);

        //Determine where the level text starts.
        for (int i = 2; i < lfoInfo.Count; i += 2)
        {
            string strp = lfoInfo[i];

            if (HexEscapeRegex.IsMatch(strp))
            {
                int levelNumber = int.Parse(strp);
                if (levelNumber == ᜡ().LevelNumber)
                {
                    if (text.Length > 0)
                    {
                        levelFormat.OverrideListLevel.NumberPrefix = ReplaceEscapes(text.ToString());
                        text.Length = 0;
                    }
                    isSuffix = true;
                }
                else
                    text.Append(WelriTec.BookmarkStart.b("gjn", 12) + levelNumber);
            }
            else if (LetterPattern.IsMatch(strp) && strp.Length == 2)
                text.Append(DecodeHexString(strp));
            else
                text.Append(strp);

            text.Append(lfoInfo[i + 1]);
        }

        if (text.Length <= 0)
            return levelFormat;

        if (isSuffix)
            levelFormat.OverrideListLevel.NumberSufix = text.ToString();
        else
            levelFormat.OverrideListLevel.NumberPrefix = text.ToString();

        return levelFormat;
    }

    private string ReplaceEscapes(string A_0)
    {
        // Null or empty input comes back unchanged.
        if (string.IsNullOrEmpty(A_0))
            return A_0;

        string returnVal = A_0;

        // Nine fixed strings are each replaced by the same fixed replacement in sequence, so each
        // Replace works on the output of the previous one.
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjq", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjs", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjw", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjy", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gja", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjc", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjg", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gji", 2), WelriTec.BookmarkStart.b("gju", 2));
        returnVal = returnVal.Replace(WelriTec.BookmarkStart.b("gjk", 2), WelriTec.BookmarkStart.b("gju", 2));

        return returnVal;
    }

    /// <summary>
    /// Parses LFO patterns.
    /// </summary>
    private string DecodeHexString(string A_0)
    {
        string returnVal = string.Empty;

        int length = A_0.Length;

        // A name found by ResolveName takes priority, and only a null or empty result falls
        // through to byte decoding.
        returnVal = ResolveName(A_0);

        if (!string.IsNullOrEmpty(returnVal))
            return returnVal;

        // For one fixed value decoding is skipped and the null or empty result from ResolveName is
        // returned.
        if (A_0 != WelriTec.BookmarkStart.b("gjm", 13))
        {
            // Parsed as hexadecimal, so "41" gives 65, and non-hex input throws FormatException.
            // The byte cast keeps only the low byte, which for the two-character tokens passed by
            // the callers is the whole value.
            int FONT_SYMBOL_CODE = int.Parse(A_0, NumberStyles.HexNumber);
            List<byte> list = new List<byte>();
            list.Add((byte)FONT_SYMBOL_CODE);
            returnVal = DecodeBytes(list);
            list.Clear();
        }

        return returnVal;
    }
}
