/*
 * Turns a stored list-level pattern, a list of strings looked up under m_listPattern, into bullet
 * or numbering text. ApplyListLevel writes the result straight onto the current list level, while
 * CreateOverrideLevel writes the same result into a new OverrideLevelFormat. Both methods parse
 * the pattern the same way. Numbering text uses UnescapeText2 to replace the CHAR_ digit constants
 * and DecodeHexText to turn two-character hex tokens into text. GetCurrentListLevel and
 * m_listPattern must be set before either method is called.
 */
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader
{
    #region override ListOverrides

    /// <summary>
    /// Applies the stored level pattern to the current list level.
    /// </summary>
    private void ApplyListLevel()
    {
        // The entry stored under m_listPattern is cast to List<string>. Element 1 holds the
        // leading text, and from index 2 the list holds token and trailing-text pairs.
        List<string> lstLevels = (List<string>)GetOverrideListLevels()[m_listPattern];
        if (lstLevels.Count <= 0)
            return;
        // A bullet level takes a single character. Any other pattern type is rebuilt into a number
        // prefix and suffix around this level's own number.
        switch (GetCurrentListLevel().PatternType)
        {
            case ListPatternType.Bullet:
                {
                    // An escaped bullet at index 2 takes priority over the plain text at index 1.
                    // If it unescapes to m_noBulletChar, the level gets an empty bullet.
                    if (lstLevels.Count > 2 && lstLevels[2].Length > 0)
                    {
                        string bullet = UnescapeText(ListLevel.m_startChar + lstLevels[2]);
                        GetCurrentListLevel().BulletCharacter = bullet != m_noBulletChar ? bullet : string.Empty;
                        return;
                    }
                    if (lstLevels[1].Length > 0)
                        GetCurrentListLevel().BulletCharacter = lstLevels[1];
                    break;
                }
            default:
                {
                    StringBuilder strBuilder = new StringBuilder();
                    bool levelFound = false;
                    if (lstLevels[1].Length > 0)
                        strBuilder.Append(lstLevels[1]);
                    // The loop reads i + 1, so the list must hold an even number of entries or
                    // indexing throws. Text gathered before this level's own number becomes the
                    // prefix, and text gathered after it becomes the suffix.
                    for (int i = 2; i < lstLevels.Count; i += 2)
                    {
                        string temp = lstLevels[i];
                        if (this.groupRegex.IsMatch(temp))
                        {
                            // Example with LevelNumber 1, where groupRegex accepts "0" and "1",
                            // and the list is [_, "(", "0", ".", "1", ")"]. Token "0" adds
                            // m_startChar + "0" and then ".". Token "1" flushes "(" + m_startChar
                            // + "0." as the prefix. Then ")" becomes the suffix.
                            int level = int.Parse(temp);
                            if (level == GetCurrentListLevel().LevelNumber)
                            {
                                if (strBuilder.Length > 0)
                                {
                                    GetCurrentListLevel().NumberPrefix = UnescapeText2(strBuilder.ToString());
                                    strBuilder.Length = 0;
                                }
                                levelFound = true;
                            }
                            else
                            {
                                // A reference to another level stays in the text as m_startChar
                                // followed by its number.
                                strBuilder.Append(ListLevel.m_startChar + level);
                            }
                        }
                        else if (this.suffixPattern.IsMatch(temp) && temp.Length == 2)
                        {
                            // Only two-character tokens that match suffixPattern are decoded as
                            // hex. Any other token is copied as it is.
                            strBuilder.Append(DecodeHexText(temp));
                        }
                        else
                        {
                            strBuilder.Append(temp);
                        }
                        strBuilder.Append(lstLevels[i + 1]);
                    }
                    // If this level's number never appeared, all the gathered text is stored as
                    // the prefix.
                    if (strBuilder.Length > 0)
                    {
                        if (levelFound)
                            GetCurrentListLevel().NumberSufix = strBuilder.ToString();
                        else
                            GetCurrentListLevel().NumberPrefix = strBuilder.ToString();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Builds the override list level.
    /// </summary>
    /// <returns></returns>
    private OverrideLevelFormat CreateOverrideLevel()
    {
        // The override always turns on formatting and start-at overriding, and it copies StartAt
        // from the current level. These fields are set even when the pattern list is empty and the
        // method returns early.
        OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(this.document);
        overrideLevelFormat.OverrideFormatting = true;
        overrideLevelFormat.OverrideListLevel.StartAt = GetCurrentListLevel().StartAt;
        overrideLevelFormat.OverrideStartAtValue = true;
        List<string> lstLevels = (List<string>)GetOverrideListLevels()[m_listPattern];
        if (lstLevels.Count <= 0)
            return overrideLevelFormat;
        // The pattern is parsed exactly as in ApplyListLevel, but the results go into
        // OverrideListLevel and the current level is left unchanged.
        switch (GetCurrentListLevel().PatternType)
        {
            case ListPatternType.Bullet:
                {
                    if (lstLevels.Count > 2 && lstLevels[2].Length > 0)
                    {
                        string bullet = UnescapeText(ListLevel.m_startChar + lstLevels[2]);
                        overrideLevelFormat.OverrideListLevel.BulletCharacter = bullet != m_noBulletChar ? bullet : string.Empty;
                        return overrideLevelFormat;
                    }
                    if (lstLevels[1].Length > 0)
                        overrideLevelFormat.OverrideListLevel.BulletCharacter = lstLevels[1];
                    break;
                }
            default:
                {
                    StringBuilder strBuilder = new StringBuilder();
                    bool levelFound = false;
                    if (lstLevels[1].Length > 0)
                        strBuilder.Append(lstLevels[1]);
                    for (int i = 2; i < lstLevels.Count; i += 2)
                    {
                        string temp = lstLevels[i];
                        if (this.groupRegex.IsMatch(temp))
                        {
                            int level = int.Parse(temp);
                            if (level == GetCurrentListLevel().LevelNumber)
                            {
                                if (strBuilder.Length > 0)
                                {
                                    overrideLevelFormat.OverrideListLevel.NumberPrefix = UnescapeText2(strBuilder.ToString());
                                    strBuilder.Length = 0;
                                }
                                levelFound = true;
                            }
                            else
                            {
                                strBuilder.Append(ListLevel.m_startChar + level);
                            }
                        }
                        else if (this.suffixPattern.IsMatch(temp) && temp.Length == 2)
                        {
                            strBuilder.Append(DecodeHexText(temp));
                        }
                        else
                        {
                            strBuilder.Append(temp);
                        }
                        strBuilder.Append(lstLevels[i + 1]);
                    }
                    if (strBuilder.Length > 0)
                    {
                        if (levelFound)
                            overrideLevelFormat.OverrideListLevel.NumberSufix = strBuilder.ToString();
                        else
                            overrideLevelFormat.OverrideListLevel.NumberPrefix = strBuilder.ToString();
                    }
                    break;
                }
        }
        return overrideLevelFormat;
    }

    /// <summary>
    /// Formats the number prefix.
    /// </summary>
    /// <param name="numberPrefix">The number prefix.</param>
    /// <returns></returns>
    private string UnescapeText2(string numberPrefix)
    {
        // Null and empty input come back unchanged.
        if (numberPrefix == null)
            return numberPrefix;
        else if (numberPrefix == string.Empty)
            return numberPrefix;
        string temp = numberPrefix;

        // Each CHAR_ constant is replaced by its matching ARAB_ constant in turn, from one to
        // nine. Each replacement works on the result of the one before it.
        temp = temp.Replace(CHAR_ONE, ARAB_ONE);
        temp = temp.Replace(CHAR_TWO, ARAB_TWO);
        temp = temp.Replace(CHAR_THREE, ARAB_THREE);
        temp = temp.Replace(CHAR_FOUR, ARAB_FOUR);
        temp = temp.Replace(CHAR_FIVE, ARAB_FIVE);
        temp = temp.Replace(CHAR_SIX, ARAB_SIX);
        temp = temp.Replace(CHAR_SEVEN, ARAB_SEVEN);
        temp = temp.Replace(CHAR_EIGHT, ARAB_EIGHT);
        temp = temp.Replace(CHAR_NINE, ARAB_NINE);
        return temp;
    }

    /// <summary>
    /// Gets the bullet character.
    /// </summary>
    /// <param name="symbol">The symbol.</param>
    /// <returns></returns>
    private string DecodeHexText(string symbol)
    {
        string bullet = string.Empty;
        // A name mapping takes priority. The hex value is parsed only when MapName gives nothing
        // and the symbol is not m_noBulletCode. In that case the symbol's mapped value, possibly
        // empty, is returned.
        bullet = MapName(symbol);
        if (string.IsNullOrEmpty(bullet) && symbol != m_noBulletCode)
        {
            // Callers pass two-character tokens, so the parsed value is between 0 and 255 and fits
            // in the byte cast. For example, "A7" parses to 167 and is decoded as a single byte.
            int ccc = int.Parse(symbol, System.Globalization.NumberStyles.HexNumber);
            List<byte> lst = new List<byte>();
            lst.Add((byte)ccc);
            bullet = DecodeBytes(lst);
            lst.Clear();
            lst = null;
        }
        return bullet;
    }

    #endregion
}
