/*
 * Turns parsed RTF list-override and border control words into document formatting objects.
 * BuildOverrideLevelFormat reads the current group's list-level text tokens and splits them into a
 * bullet character, or a number prefix and suffix around the current level's number. It uses
 * ConvertHexToText and NormalizeNumberPrefix along the way. ApplyBorderSetting keeps a running
 * list of border sections, where one keyword starts a new section and later keywords edit it. The
 * reader flags isRestartSuppressed and isLevelTextSet are used once per built level and then
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
    {
        #region Verify list patterns

        /// <summary>
        /// Builds <see cref="OverrideLevelFormat"/> object for the current list level.
        /// </summary>
        /// <returns>
        /// <see cref="OverrideLevelFormat"/> object.
        /// </returns>
        private OverrideLevelFormat BuildOverrideLevelFormat()
        {
            // Each flag below is consumed and reset here, so it applies to one override level only
            // and does not leak into the next.
            OverrideLevelFormat oListLevel = new OverrideLevelFormat(document);
            if (isRestartSuppressed == true)
            {
                oListLevel.OverrideFormatting = true;
                this.isRestartSuppressed = false;
            }
            if (this.isLevelTextSet == true)
            {
                oListLevel.StartAt = GetCurrentListLevel().StartAt;
                oListLevel.OverrideStartAtValue = true;
                this.isLevelTextSet = false;
            }
            // The group value is a flat token list: index 0 is not read, index 1 is leading text,
            // and from index 2 on a token at each even index is followed by its literal text at
            // the next odd index.
            List<string> sList = (List<string>)GetGroupValues()[BookmarkStart.b("", 13)];
            if (sList.Count <= 0)
            {
                return oListLevel;
            }

            //handle bullet
            if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
            {
                // A bullet prefers the decoded token at index 2, which gets the same marker string
                // prepended. A decoded result equal to that bare marker means no usable character,
                // so the bullet is set empty. Without a token at index 2, the leading text at
                // index 1 is used.
                if (sList.Count > 2 && sList[2].Length > 0)
                {
                    string bulletText = DecodeTextToken(BookmarkStart.b("", 13) + sList[2]);
                    string nfc = bulletText;
                    if (bulletText == BookmarkStart.b("", 13))
                    {
                        nfc = string.Empty;
                    }
                    oListLevel.OverrideListLevel.BulletCharacter = nfc;
                }
                else if (sList[1].Length > 0)
                {
                    oListLevel.OverrideListLevel.BulletCharacter = sList[1];
                }
                return oListLevel;
            }

            StringBuilder sb = new StringBuilder();
            bool levelNumberFound = false;
            if (sList[1].Length > 0)
            {
                sb.Append(sList[1]);
            }

            // Steps through token/text pairs, building text in sb until the current level's own
            // number token is reached.
            for (int i = 2; i < sList.Count; i = i + 2)
            {
                string s = sList[i];
                if (ValuePattern.IsMatch(s))
                {
                    int actualNumber = int.Parse(s);
                    // Text collected before the current level's number becomes the normalized
                    // prefix and the buffer restarts. If sList is [_, "(", "0", ")"], level is 0
                    // and "0" matches ValuePattern, the prefix is "(" and ")" is left over for the
                    // suffix.
                    if (actualNumber == GetCurrentListLevel().LevelNumber)
                    {
                        if (sb.Length > 0)
                        {
                            oListLevel.OverrideListLevel.NumberPrefix = NormalizeNumberPrefix(sb.ToString());
                            sb.Length = 0;
                        }
                        levelNumberFound = true;
                    }
                    else
                    {
                        // A number for another level is written back into the text with its
                        // marker, so it stays as literal prefix or suffix content.
                        sb.Append(BookmarkStart.b("", 13) + actualNumber);
                    }
                }
                else if (SectionPattern.IsMatch(s) && s.Length == 2)
                {
                    string tr = ConvertHexToText(s);
                    sb.Append(tr);
                }
                else
                {
                    sb.Append(s);
                }
                sb.Append(sList[i + 1]);
            }

            // Leftover text is the suffix once the level number was seen, and otherwise all of it
            // is the prefix. Only a prefix cut at the level number passes through
            // NormalizeNumberPrefix.
            if (sb.Length > 0)
            {
                if (levelNumberFound)
                {
                    oListLevel.OverrideListLevel.NumberSufix = sb.ToString();
                }
                else
                {
                    oListLevel.OverrideListLevel.NumberPrefix = sb.ToString();
                }
            }

            return oListLevel;
        }

        /// <summary>
        /// Normalizes the number prefix text.
        /// </summary>
        /// <param name="pattern">string text</param>
        /// <returns>string.</returns>
        private string NormalizeNumberPrefix(string pattern)
        {
            // Null or empty input is returned as is.
            if (pattern == null || pattern == string.Empty)
            {
                return pattern;
            }
            string result = pattern;
            // The replacements run in sequence, so each one sees the output of the ones before it,
            // and reordering them can change the result.
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            result = result.Replace(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            return result;
        }

        /// <summary>
        /// Converts a hexadecimal character code to its text.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string ConvertHexToText(string s)
        {
            // An entity lookup takes priority. Raw hex decoding is used only when it yields
            // nothing and the token is not the one excluded string.
            string result = ResolveEntity(s);
            if (string.IsNullOrEmpty(result) && s != BookmarkStart.b("", 12))
            {
                // Throws FormatException if s is not valid hex. Callers pass two characters, so
                // the byte cast cannot truncate.
                int index = int.Parse(s, NumberStyles.HexNumber);
                List<byte> byteCharArray = new List<byte>();
                byteCharArray.Add((byte)index);
                // The single byte is decoded through DecodeBytes rather than cast directly to a
                // char, so the reader's byte decoding decides the character.
                result = DecodeBytes(byteCharArray);
                byteCharArray.Clear();
                byteCharArray = null;
            }
            return result;
        }

        #endregion

        #region Border settings

        /// <summary>
        /// Applies a border setting to the current border.
        /// </summary>
        /// <param name="groupName">string</param>
        /// <param name="keyword">string</param>
        /// <param name="value">string</param>
        private void ApplyBorderSetting(string groupName, string keyword, string value)
        {
            string key = keyword;
            // A null keyword is ignored, and unknown keywords fall through the lookup below
            // without effect.
            if (key == null)
            {
                return;
            }

            // The keyword-to-index table is built lazily on first use and kept in LookupTables for
            // later calls.
            if (LookupTables.BorderSettingKeys == null)
            {
                Dictionary<string, int> enumDic =
                  new Dictionary<string, int>(7);
                
               enumDic.Add(BookmarkStart.b("", 16), 0);
               enumDic.Add(BookmarkStart.b("", 16), 1);
               enumDic.Add(BookmarkStart.b("", 16), 2);
               enumDic.Add(BookmarkStart.b("", 16), 3);
               enumDic.Add(BookmarkStart.b("", 16), 4);
               enumDic.Add(BookmarkStart.b("", 16), 5);
               enumDic.Add(BookmarkStart.b("", 16), 6);

                LookupTables.BorderSettingKeys = enumDic;
            }

            int index;

            if (LookupTables.BorderSettingKeys.TryGetValue(key, out index) == true)
            {
                switch (index)
                {
                    // Starts a new border section and makes it current. The other cases all edit
                    // currentBorder, so this keyword must come before them.
                    case 0:
                        {
                            this.currentBorder = new WebSection(document);
                            this.borderSettings.Add(this.currentBorder);
                        }
                        break;
                    case 1:
                        // Runs after the section was added, so the count already includes it: the
                        // first section added gets Id 2.
                        currentBorder.Id = this.borderSettings.Count + 1;
                        break;
                    case 2:
                        {
                            // The border is turned on for any value except the one compared
                            // string.
                            currentBorder.SetHasBorder(value != BookmarkStart.b("", 16));
                        }
                        break;
                    case 3:
                        // The margin values are passed through ParseTwipsToPoints before being
                        // stored on the current section.
                        currentBorder.Margins.Left = ParseTwipsToPoints(value);
                        break;
                    case 4:
                        currentBorder.Margins.Right = ParseTwipsToPoints(value);
                        break;
                    case 5:
                        currentBorder.Margins.Top = ParseTwipsToPoints(value);
                        break;
                    case 6:
                        currentBorder.Margins.Bottom = ParseTwipsToPoints(value);
                        break;
                }
            }
        }

        #endregion
    }
