/*
 * Converts document enum values to and from the short string keys, codes and names used to store
 * them. Most mappings are either switch statements or lookups in static tables through
 * DictionaryHelper, with a fallback default. Underline parsing builds its pattern table in
 * LookupTables on first use, then combines the pattern, weight, scope and line-count attributes
 * into one style. Style display names go through built-in identifier lookup, alias tables and
 * escaping, and can assign a generated name to an unnamed user style. Small string helpers cut
 * text at low character codes or split a hyphenated name into its two parts.
 */
#nullable disable
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using Shape = WelriTec.Fields.Shape;


    internal partial class DocEnumMapper
    {
        /// <summary>
        /// Only Thick, the five heavy patterned styles and DashLongHeavy get a key; every other
        /// style, including None and the light patterns, yields null.
        /// </summary>
        internal static string UnderlineStyleToKey(UnderlineStyle style)
        {
          switch (style)
          {
            case UnderlineStyle.Thick:
              return ColumnCollection.DecodeString("", 15);
            case UnderlineStyle.DottedHeavy:
            case UnderlineStyle.DashHeavy:
            case UnderlineStyle.DotDashHeavy:
            case UnderlineStyle.DotDotDashHeavy:
            case UnderlineStyle.WavyHeavy:
              return ColumnCollection.DecodeString("", 15);
            case UnderlineStyle.DashLongHeavy:
              return ColumnCollection.DecodeString("", 15);
            default:
              return null;
          }
        }

        /// <summary>
        /// Each light pattern and its heavy variant map to the same code, since heaviness is
        /// carried separately by UnderlineStyleToKey. Words, Double and Thick share the Single
        /// code, and Wavy, WavyHeavy and WavyDouble share one code. Unlisted values return null.
        /// </summary>
        internal static string UnderlineStyleToCode(UnderlineStyle style)
        {
          switch (style)
          {
            case UnderlineStyle.None:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.Single:
            case UnderlineStyle.Words:
            case UnderlineStyle.Double:
            case UnderlineStyle.Thick:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.Dotted:
            case UnderlineStyle.DottedHeavy:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.Dash:
            case UnderlineStyle.DashHeavy:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.DotDash:
            case UnderlineStyle.DotDashHeavy:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.DotDotDash:
            case UnderlineStyle.DotDotDashHeavy:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.Wavy:
            case UnderlineStyle.WavyHeavy:
            case UnderlineStyle.WavyDouble:
              return ColumnCollection.DecodeString("", 1);
            case UnderlineStyle.DashLong:
            case UnderlineStyle.DashLongHeavy:
              return ColumnCollection.DecodeString("", 1);
            default:
              return null;
          }
        }

        /// <summary>
        /// Order decides the result: a recognised pattern wins first, combined with the heavy flag.
        /// Otherwise the first match among scope, weight, lines, pattern and lines again is
        /// returned, and None when nothing matches.
        /// </summary>
        internal static UnderlineStyle ParseUnderlineStyle(
          string pattern,
          string weight,
          string scope,
          string lines)
        {
          bool isHeavy = weight == ColumnCollection.DecodeString("", 19);
          if (pattern != null)
          {
            // The pattern table is built once and cached in the shared LookupTables field, so
            // later calls skip the six Add calls.
            if (LookupTables.UnderlineStyleKeys == null)
            {
              Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
              dictionary.Add(ColumnCollection.DecodeString("", 19), 0);
              dictionary.Add(ColumnCollection.DecodeString("", 19), 1);
              dictionary.Add(ColumnCollection.DecodeString("", 19), 2);
              dictionary.Add(ColumnCollection.DecodeString("", 19), 3);
              dictionary.Add(ColumnCollection.DecodeString("", 19), 4);
              dictionary.Add(ColumnCollection.DecodeString("", 19), 5);
              LookupTables.UnderlineStyleKeys = dictionary;
            }
            int key;
            // A pattern that is not in the table is not an error; control drops to the attribute
            // checks below.
            if (LookupTables.UnderlineStyleKeys.TryGetValue(pattern, out key))
            {
              switch (key)
              {
                case 0:
                  return isHeavy ? UnderlineStyle.DashHeavy : UnderlineStyle.Dash;
                case 1:
                  return isHeavy ? UnderlineStyle.DashLongHeavy : UnderlineStyle.DashLong;
                case 2:
                  return isHeavy ? UnderlineStyle.DotDashHeavy : UnderlineStyle.DotDash;
                case 3:
                  return isHeavy ? UnderlineStyle.DotDotDashHeavy : UnderlineStyle.DotDotDash;
                case 4:
                  return isHeavy ? UnderlineStyle.DottedHeavy : UnderlineStyle.Dotted;
                case 5:
                  // Heaviness is tested before the line count, so a heavy wavy pattern with the
                  // double-line value still gives WavyHeavy, not WavyDouble.
                  if (isHeavy)
                    return UnderlineStyle.WavyHeavy;
                  if (lines == ColumnCollection.DecodeString("", 19))
                    return UnderlineStyle.WavyDouble;
                  return UnderlineStyle.Wavy;
              }
            }
          }
          if (scope == ColumnCollection.DecodeString("", 19))
            return UnderlineStyle.Words;
          if (weight == ColumnCollection.DecodeString("", 19))
            return UnderlineStyle.Thick;
          if (lines == ColumnCollection.DecodeString("", 19))
            return UnderlineStyle.Double;
          if (pattern == ColumnCollection.DecodeString("", 19))
            return UnderlineStyle.Single;
          if (lines == ColumnCollection.DecodeString("", 19))
            return UnderlineStyle.Single;
          return UnderlineStyle.None;
        }

        /// <summary>
        /// Only Upward, HorizontalRotatedFarEast and VerticalFarEast have names; Horizontal and any
        /// other value return null.
        /// </summary>
        internal static string TextOrientationName(Shape.TextOrientation orientation)
        {
          switch (orientation)
          {
            case Shape.TextOrientation.Upward:
              return ColumnCollection.DecodeString("", 8);
            case Shape.TextOrientation.HorizontalRotatedFarEast:
              return ColumnCollection.DecodeString("", 8);
            default:
              if (orientation != Shape.TextOrientation.VerticalFarEast)
                return null;
              return ColumnCollection.DecodeString("", 8);
          }
        }

        internal static Shape.TextOrientation ParseTextOrientation2(string value)
        {
          // C# remainder keeps the sign, so negative input stays negative. For example, -90 gives
          // -90 and 400 gives 40.
          int angle = DateFormatter.ParseInteger(value) % 360;
          // The result is HorizontalRotatedFarEast for 0 to 44 and 315 to 359, Horizontal for any
          // negative angle, Upward for 45 to 134 and VerticalFarEast for 135 to 314. For example,
          // 90 gives Upward and 200 gives VerticalFarEast.
          if (angle >= 315 || angle >= 0 && angle < 45)
            return Shape.TextOrientation.HorizontalRotatedFarEast;
          if (angle < 0)
            return Shape.TextOrientation.Horizontal;
          if (angle < 135)
            return Shape.TextOrientation.Upward;
          return Shape.TextOrientation.VerticalFarEast;
        }

        internal static string SubstringBeforeCharCode(string value, int maxCode)
        {
          int index = 0;
          for (int code = 0; code <= maxCode; ++code)
          {
            index = value.IndexOf((char) code);
            if (index != -1)
              break;
          }
          if (index == -1)
            return null;
          return value.Substring(0, index);
        }

        /// <summary>
        /// Returns null both when the character is absent and when it is the last character, so a
        /// non-null result is never empty.
        /// </summary>
        internal static string SubstringAfterChar(string value, int charCode)
        {
          int index = value.IndexOf((char) charCode);
          if (index == -1 || index >= value.Length - 1)
            return null;
          return value.Substring(index + 1);
        }

        /// <summary>
        /// Starts at maxCode + 1 and subtracts one for each code from 0 to maxCode - 1 that is
        /// missing, so the result is one plus the number of those codes present. With maxCode 3 and
        /// a value containing codes 0 and 2, the count is 4 - 1 = 3, giving "3". When none of the
        /// codes is present the count is 1 and null is returned.
        /// </summary>
        internal static string TrailingCharCount(string value, int maxCode)
        {
          int count = maxCode + 1;
          for (int code = 0; code < maxCode; ++code)
          {
            if (value.IndexOf((char) code) == -1)
              --count;
          }
          if (count == 1)
            return null;
          return count.ToString();
        }

        internal static string SubSuperScriptName(SubSuperScript script)
        {
          return (string) DictionaryHelper.GetValueOrDefault(SubSuperScriptNames, script, "");
        }

        internal static SubSuperScript ParseSubSuperScript(string name)
        {
          return (SubSuperScript) DictionaryHelper.GetValueOrDefault(SubSuperScriptsByName, name, SubSuperScript.None);
        }

        internal static string StyleTypeName(StyleType type)
        {
          // Style types missing from StyleTypeNames fall back to a fixed decoded name instead of
          // null.
          return (string) DictionaryHelper.GetValueOrDefault(StyleTypeNames, type, ColumnCollection.DecodeString("", 11));
        }

        internal static string GetStyleDisplayName(Style style)
        {
          if (style == null)
            return ColumnCollection.DecodeString("", 3);
          // A non-empty built-in name takes priority: it is mapped through StyleIdentifiers and
          // formatted, and the style's own Name is ignored.
          string builtInName = PositionFormatter.GetStyleName(style.StyleIdentifier, "");
          if (StringHelper.HasValue(builtInName))
          {
            string str = (string) DictionaryHelper.GetValueOrDefault(StyleIdentifiers, builtInName, builtInName);
            string text = FieldFormatter.FormatName(str);
            return ResolveStyleName(text, style.StyleIdentifier);
          }
          // This mutates the style: a user style with no name is given a generated name built from
          // its Istd, so later calls see the same name.
          if (style.StyleIdentifier == StyleIdentifier.User && !StringHelper.HasValue(style.Name))
            style.SetName(string.Format(ColumnCollection.DecodeString("", 3), style.Istd));
          return ResolveStyleName(style.Name, style.StyleIdentifier);
        }

        /// <summary>
        /// The name is first passed through the alias table and parsed as an identifier. When a
        /// user style's name matches a built-in identifier, the name is reformatted with decoded
        /// parts, and the final text is always escaped.
        /// </summary>
        private static string ResolveStyleName(string name, StyleIdentifier identifier)
        {
          string alias = (string) DictionaryHelper.GetValueOrDefault(StyleAliases, name, name);
          StyleIdentifier aliasIdentifier = PositionFormatter.ParseStyleIdentifier(alias);
          if (identifier == StyleIdentifier.User && aliasIdentifier != StyleIdentifier.User)
            name = string.Format(ColumnCollection.DecodeString("", 14), name, ColumnCollection.DecodeString("", 14));
          return ValueFormatter.EscapeSpecialCharacters(name);
        }

        internal static string LookupStyleAlias(string name)
        {
          // The identifier is sanitised before the alias lookup, and an unaliased name returns the
          // sanitised form, not the raw input.
          string identifier = ValueFormatter.SanitizeIdentifier(name);
          return (string) DictionaryHelper.GetValueOrDefault(StyleAliases, identifier, identifier);
        }

        internal static string GetLanguageName(int languageId)
        {
          // The static table is tried first, and LanguageResolver is used only when it has no
          // entry for the id.
          string name = (string) DictionaryHelper.GetValueOrDefault(LanguageNames, (WelriTec.Documents.Converters.Language) languageId, "");
          if (name == "")
            return LanguageResolver.GetName(languageId, true);
          return name;
        }

        internal static int GetLanguageId(string name)
        {
          // -1 marks a name missing from LanguageIds, which then goes to LanguageResolver.
          int languageId = (int) DictionaryHelper.GetValueOrDefault(LanguageIds, name, -1);
          if (languageId == -1)
            return LanguageResolver.GetId(name, true);
          return languageId;
        }

        internal static string GetFirstNamePart(string name)
        {
          return GetHyphenPart(name, 0);
        }

        internal static string GetSecondNamePart(string name)
        {
          return GetHyphenPart(name, 1);
        }

        /// <summary>
        /// Returns a part only when the name holds exactly one hyphen. "en-US" gives "en" for index
        /// 0 and "US" for index 1, while "en" or "zh-Hant-TW" give null. Null or valueless input
        /// also returns null.
        /// </summary>
        private static string GetHyphenPart(string name, int index)
        {
          if (!StringHelper.HasValue(name))
            return null;
          string s = name;
          char[] separators = new char[1] { '-' };
          string[] parts = s.Split(separators);
          if (parts.Length == 2)
            return parts[index];
          return null;
        }

        internal static string PageOrientationName(PageOrientation orientation)
        {
          return (string) DictionaryHelper.GetValueOrDefault(PageOrientationNames, orientation, ColumnCollection.DecodeString("", 1));
        }

        internal static PageOrientation ParsePageOrientation(string name)
        {
          // Names missing from the table parse as Portrait.
          return (PageOrientation) DictionaryHelper.GetValueOrDefault(PageOrientationsByName, name, PageOrientation.Portrait);
        }
    }
