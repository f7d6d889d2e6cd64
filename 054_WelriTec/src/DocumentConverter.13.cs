/*
 * Turns the current token's "c" parameter list into a list-level override and applies border
 * attributes to pending objects. BuildOverrideLevel first consumes two one-shot flags, then yields
 * either a bullet character or a number prefix and suffix for the current list level. Number text
 * passes through DecodeHexEscape for two-character hex items and CleanNumberPrefix for the prefix.
 * ApplyBorderAttribute dispatches on a key: "ListNum" creates a BorderBox and adds it to
 * PendingObjects, and the other keys set fields on CurrentPendingObject.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocumentConverter : IDisposable
{
    #region keys

    private OverrideLevelFormat BuildOverrideLevel()
    {
        OverrideLevelFormat olFormat = new OverrideLevelFormat(document);
        // The legacy flag is cleared once used, so only the next override built gets
        // OverrideFormatting.
        if (isLegacyMode)
        {
            olFormat.OverrideFormatting = true;
            isLegacyMode = false;
        }
        if (isRestartDisabled == true)
        {
            // Keeps the current level's start value instead of restarting, then clears the flag so
            // later overrides are unaffected.
            olFormat.StartAt = this.GetCurrentListLevel().StartAt;
            olFormat.OverrideStartAtValue = true;
            isRestartDisabled = false;
        }

        // The "c" entry is cast to List<string>. When it is empty, the override carries only the
        // flag settings above.
        List<string> ls = (List<string>)(this.GetTokenParameters()["c"]);
        if (ls.Count <= 0)
            return olFormat;

        if (this.GetCurrentListLevel().PatternType == ListPatternType.Bullet)
        {
            // For bullet levels, a non-empty item at index 2 is decoded and takes precedence over
            // the raw text at index 1.
            if (ls.Count > 2 && ls[2].Length > 0)
            {
                string bullet = this.DecodeText("<unreadable>" + ls[2]);
                if (bullet == "<unreadable>")
                    bullet = string.Empty;
                olFormat.OverrideListLevel.BulletCharacter = bullet;
            }
            else if (ls[1].Length > 0)
            {
                olFormat.OverrideListLevel.BulletCharacter = ls[1];
            }
            return olFormat;
        }

        // Index 1 holds leading text. From index 2 the items come in pairs: a token, then the
        // literal text that follows it.
        StringBuilder number = new StringBuilder();
        bool isSuffix = false;
        if (ls[1].Length > 0)
            number.Append(ls[1]);

        //set pointer to where level number representation starts
        int currLSPointer = 2;

        while (currLSPointer < ls.Count)
        {
            string item = ls[currLSPointer];
            // A level token equal to the current level splits the text: what came before becomes
            // the prefix and the rest the suffix. Other levels are kept as "%n". For example, at
            // level 2, if "1" and "2" match ControlSymbolPattern, then ["", "", "1", ".", "2",
            // ")"] gives prefix "%1." and suffix ")".
            if (this.ControlSymbolPattern.IsMatch(item))
            {
                int levelNumber = int.Parse(item);
                if (levelNumber == this.GetCurrentListLevel().LevelNumber)
                {
                    if (number.Length > 0)
                    {
                        olFormat.OverrideListLevel.NumberPrefix = this.CleanNumberPrefix(number.ToString());
                        number.Length = 0;
                    }
                    isSuffix = true;
                }
                else
                {
                    number.Append("%" + levelNumber);
                }
            }
            else if (this.NumericPattern.IsMatch(item) && item.Length == 2)
            {
                // Two-character numeric items are treated as hex escapes.
                number.Append(this.DecodeHexEscape(item));
            }
            else
            {
                number.Append(item);
            }

            // The text after each token is appended, and the pointer steps over both items of the
            // pair.
            number.Append(ls[currLSPointer + 1]);
            currLSPointer += 2;
        }// end while

        // Leftover text is the suffix if the current level was seen. Otherwise the whole text is
        // the prefix, which here is not passed through CleanNumberPrefix.
        if (number.Length > 0)
        {
            if (isSuffix)
                olFormat.OverrideListLevel.NumberSufix = number.ToString();
            else
                olFormat.OverrideListLevel.NumberPrefix = number.ToString();
        }

        return olFormat;
    }

    private string CleanNumberPrefix(string prefix)
    {
        // Null or empty input is returned unchanged. The replacements then run in order, so each
        // one sees the output of the earlier ones.
        if (prefix == null || prefix == string.Empty)
            return prefix;

        string result = prefix;
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        result = result.Replace("<unreadable>", "<unreadable>");
        return result;
    }

    string DecodeHexEscape(string character)
    {
        string result = string.Empty;
        // ResolveSymbol is tried first. Hex parsing runs only when it yields null or empty.
        result = this.ResolveSymbol(character);

        if (string.IsNullOrEmpty(result) && character != "<unreadable>")
        {
            //decode hex value to dec. text length is 2 - 2 hex symbols
            int i = int.Parse(character, System.Globalization.NumberStyles.HexNumber);

            List<byte> rawData = new List<byte>();
            rawData.Add((byte)i);
            //convert code to unicode
            result = this.DecodeBytes(rawData);
            rawData.Clear();
            rawData = null;
        }
        return result;
    }

    private void ApplyBorderAttribute(string name, string key, string value)
    {
        switch (key)
        {
            //Starts new list
            case "ListNum":
                CurrentPendingObject = new BorderBox(document);
                PendingObjects.Add(CurrentPendingObject);
                break;
            //Increment level of recent list
            case "ListStyleLvl":
                // The new level number is one more than the count of pending objects.
                int nextLevel = this.PendingObjects.Count + 1;
                CurrentPendingObject.NextListLevel(nextLevel);
                break;
            case "tc":
                BorderBox box = CurrentPendingObject;
                box.SetFirstLevel(value != "<unreadable>");
                break;
            case "ListTableDefNum":
                // Each edge of the indentation is parsed with ParseTwips and assumes "ListNum" has
                // already set CurrentPendingObject.
                CurrentPendingObject.GetIndentation().Left = this.ParseTwips(value);
                break;
            case "<unreadable-4>":
                CurrentPendingObject.GetIndentation().Right = this.ParseTwips(value);
                break;
            case "ListTableDefBullet":
                CurrentPendingObject.GetIndentation().Top = this.ParseTwips(value);
                break;
            case "<unreadable-6>":
                CurrentPendingObject.GetIndentation().Bottom = this.ParseTwips(value);
                break;
            // Unrecognized keys are ignored.
            default:
                break;
        }
    }
    #endregion
}
