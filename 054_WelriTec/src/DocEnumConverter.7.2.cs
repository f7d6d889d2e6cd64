/*
 * Maps document formatting values between enum members and their stored text forms, using static
 * lookup tables for most conversions and explicit switches or ordered checks for underlines, text
 * orientation and angles. Style names go through GetStyleName and then ResolveStyleName, which can
 * set a generated name on an unnamed user style and append a suffix when a user style's name
 * matches a built-in one. Language names and ids try local tables first and fall back to
 * EnumTextMappings. The remaining helpers cut strings at control-character positions or split
 * language tags.
 */
using System;
using System.Collections.Generic;

internal partial class DocEnumConverter
{
  internal static WelriTec.Documents.UnderlineStyle GetUnderlineStyle(string A_0, string A_1, string A_2, string A_3)
  {
    int key = 16;
    // The heavy flag only selects the heavy variant of a patterned style; for other kinds, A_1 is
    // checked again further down.
    bool heavy = A_1 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key);
    string kind = A_0;
    if (kind != null)
    {
      // The kind-to-index table is shared through LookupTables.afvd and is built on the first call
      // with a non-null kind, then reused by later calls.
      if (LookupTables.afvd == null)
      {
        Dictionary<string, int> kinds = new Dictionary<string, int>(6);
        kinds.Add(WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key), 0);
        kinds.Add(WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key), 1);
        kinds.Add(WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key), 2);
        kinds.Add(WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key), 3);
        kinds.Add(WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key), 4);
        kinds.Add(WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key), 5);
        LookupTables.afvd = kinds;
      }
      int index;
      if (LookupTables.afvd.TryGetValue(kind, out index))
      {
        switch (index)
        {
          case 0:
            return heavy ? WelriTec.Documents.UnderlineStyle.DashHeavy : WelriTec.Documents.UnderlineStyle.Dash;
          case 1:
            return heavy ? WelriTec.Documents.UnderlineStyle.DashLongHeavy : WelriTec.Documents.UnderlineStyle.DashLong;
          case 2:
            return heavy ? WelriTec.Documents.UnderlineStyle.DotDashHeavy : WelriTec.Documents.UnderlineStyle.DotDash;
          case 3:
            return heavy ? WelriTec.Documents.UnderlineStyle.DotDotDashHeavy : WelriTec.Documents.UnderlineStyle.DotDotDash;
          case 4:
            return heavy ? WelriTec.Documents.UnderlineStyle.DottedHeavy : WelriTec.Documents.UnderlineStyle.Dotted;
          case 5:
            // For the wavy kind, heavy takes priority over the double test on A_3.
            if (heavy)
            {
              return WelriTec.Documents.UnderlineStyle.WavyHeavy;
            }
            if (A_3 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key))
            {
              return WelriTec.Documents.UnderlineStyle.WavyDouble;
            }
            return WelriTec.Documents.UnderlineStyle.Wavy;
        }
      }
    }
    // This point is reached when the kind is null or not in the table. The checks run in order and
    // the first match wins, so A_2 beats A_1, A_1 beats A_3, and so on. When nothing matches, the
    // result is None.
    if (A_2 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key))
    {
      return WelriTec.Documents.UnderlineStyle.Words;
    }
    if (A_1 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key))
    {
      return WelriTec.Documents.UnderlineStyle.Thick;
    }
    if (A_3 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key))
    {
      return WelriTec.Documents.UnderlineStyle.Double;
    }
    if (A_0 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key))
    {
      return WelriTec.Documents.UnderlineStyle.Single;
    }
    if (A_3 == WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key))
    {
      return WelriTec.Documents.UnderlineStyle.Single;
    }
    return WelriTec.Documents.UnderlineStyle.None;
  }

  internal static string FormatTextOrientation(WelriTec.Fields.Shape.TextOrientation A_0)
  {
    int key = 14;
    switch (A_0)
    {
      case WelriTec.Fields.Shape.TextOrientation.Upward:
        return WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key);
      case WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast:
        return WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key);
      case WelriTec.Fields.Shape.TextOrientation.VerticalFarEast:
        return WelriTec.Collections.ColumnCollection.b("逰週逬逯逬逵逊", key);
    }
    // Any orientation other than the three handled cases, including Horizontal, has no text form
    // and gives null.
    return null;
  }

  internal static WelriTec.Fields.Shape.TextOrientation ParseTextOrientation2(string A_0)
  {
    // C#'s % keeps the sign of the dividend. For example, -90 stays -90, fails the first two
    // ranges and returns Horizontal from the angle < 45 test. An input of 370 becomes 10 and
    // returns HorizontalRotatedFarEast.
    int angle = NumberParser.waq(A_0) % 360;
    if (angle >= 315 && angle < 360)
    {
      return WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast;
    }
    if (angle >= 0 && angle < 45)
    {
      return WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast;
    }
    if (angle < 45)
    {
      return WelriTec.Fields.Shape.TextOrientation.Horizontal;
    }
    if (angle < 135)
    {
      return WelriTec.Fields.Shape.TextOrientation.Upward;
    }
    if (angle < 315)
    {
      return WelriTec.Fields.Shape.TextOrientation.VerticalFarEast;
    }
    return WelriTec.Fields.Shape.TextOrientation.Horizontal;
  }

  internal static string TruncateAtChar(string A_0, int A_1)
  {
    int index = 0;
    for (int ch = 0; ch <= A_1; ch++)
    {
      index = A_0.IndexOf((char)ch);
      if (index != -1)
      {
        break;
      }
    }
    if (index == -1)
    {
      return null;
    }
    return A_0.Substring(0, index);
  }

  internal static string SubstringAfterChar(string A_0, int A_1)
  {
    // Gives the text after the first occurrence of the character. It returns null rather than an
    // empty string when that character is absent or is the last one.
    int index = A_0.IndexOf((char)A_1);
    if (index == -1)
    {
      return null;
    }
    if (index >= A_0.Length - 1)
    {
      return null;
    }
    return A_0.Substring(index + 1);
  }

  internal static string MeasureCharRun(string A_0, int A_1)
  {
    int count = A_1 + 1;
    for (int ch = 0; ch < A_1; ch++)
    {
      if (A_0.IndexOf((char)ch) == -1)
      {
        count--;
      }
    }
    if (count == 1)
    {
      return null;
    }
    return count.ToString();
  }

  internal static string GetSubSuperScriptName(WelriTec.Documents.SubSuperScript A_0)
  {
    return (string)DictionaryHelper.men(subSuperScriptNames, A_0, "");
  }

  internal static WelriTec.Documents.SubSuperScript ParseSubSuperScript(string A_0)
  {
    return (WelriTec.Documents.SubSuperScript)DictionaryHelper.men(subSuperScriptByName, A_0, WelriTec.Documents.SubSuperScript.None);
  }

  internal static string GetStyleTypeName(WelriTec.Documents.StyleType A_0)
  {
    int a = 1;
    return (string)DictionaryHelper.men(styleTypeNames, A_0, WelriTec.Collections.ColumnCollection.b("搽", a));
  }

  internal static string GetStyleName(WelriTec.Documents.Style A_0)
  {
    int key = 4;
    if (A_0 == null)
    {
      return WelriTec.Collections.ColumnCollection.b("搼", key);
    }
    // When StringHelper.gnq accepts the name mapped from the style identifier, that name takes
    // precedence over the style's own Name.
    string mappedName = ScreenSizeConverter.tbe(A_0.StyleIdentifier, "");
    if (StringHelper.gnq(mappedName))
    {
      string name = (string)DictionaryHelper.men(styleIdMap, mappedName, mappedName);
      name = PathResolver.acan(name);
      return ResolveStyleName(name, A_0.StyleIdentifier);
    }
    // A user style whose name gnq rejects gets a generated name built from its Istd through fyd
    // before it is resolved. This changes the style object itself.
    if (A_0.StyleIdentifier == WelriTec.Documents.StyleIdentifier.User && !StringHelper.gnq(A_0.Name))
    {
      A_0.fyd(string.Format(WelriTec.Collections.ColumnCollection.b("愑愀愅愓愐愑愜愿愜愔愂愓愜愓愀愂愑悭恽愀愔愙恲息恬息悧恪恮恱", key), A_0.Istd));
    }
    return ResolveStyleName(A_0.Name, A_0.StyleIdentifier);
  }

  private static string ResolveStyleName(string A_0, WelriTec.Documents.StyleIdentifier A_1)
  {
    int key = 15;
    // Names not found in styleNameMap are used as they are.
    string alias = (string)DictionaryHelper.men(styleNameMap, A_0, A_0);
    WelriTec.Documents.StyleIdentifier aliasId = ScreenSizeConverter.tbo(alias);
    // If a user style's name resolves to a built-in identifier, a suffix is appended after a
    // space. The lookup still uses the original name, so only the returned text changes.
    if (A_1 == WelriTec.Documents.StyleIdentifier.User && aliasId != WelriTec.Documents.StyleIdentifier.User)
    {
      A_0 = string.Format("{0} {1}", A_0, WelriTec.Collections.ColumnCollection.b("", key));
    }
    return ValueConverter3.aebu(A_0);
  }

  internal static string LookupStyleAlias(string A_0)
  {
    A_0 = ValueConverter3.aebt(A_0);
    return (string)DictionaryHelper.men(styleNameMap, A_0, A_0);
  }

  internal static string GetLanguageName(int A_0)
  {
    // The "" passed as the default is treated as not found, which sends unknown ids to the locale
    // fallback.
    string a = (string)DictionaryHelper.men(languageNameById, (WelriTec.Documents.Converters.Language)A_0, "");
    if (a == "")
    {
      return EnumTextMappings.GetLocaleName(A_0, true);
    }
    return a;
  }

  internal static int GetLanguageId(string A_0)
  {
    // -1 serves as the not-found default and triggers the locale-name fallback.
    int a = (int)DictionaryHelper.men(languageIdByName, A_0, -1);
    if (a == -1)
    {
      return EnumTextMappings.GetLocaleId(A_0, true);
    }
    return a;
  }

  internal static string GetPrimaryLanguageTag(string A_0)
  {
    return GetLanguageTagPart(A_0, 0);
  }

  internal static string GetRegionTag(string A_0)
  {
    return GetLanguageTagPart(A_0, 1);
  }

  private static string GetLanguageTagPart(string A_0, int A_1)
  {
    if (!StringHelper.gnq(A_0))
    {
      return null;
    }
    string a = A_0;
    // Only tags with exactly one hyphen give a result. For example, "en-US" gives "en" for index 0
    // and "US" for index 1, while "en" or "zh-Hant-TW" gives null.
    string[] b = a.Split(new char[] { '-' });
    if (b.Length == 2)
    {
      return b[A_1];
    }
    return null;
  }

  internal static string GetPageOrientationName(WelriTec.Documents.PageOrientation A_0)
  {
    int a = 12;
    return (string)DictionaryHelper.men(pageOrientationNames, A_0, WelriTec.Collections.ColumnCollection.b("搼", a));
  }

  internal static WelriTec.Documents.PageOrientation ParsePageOrientation(string A_0)
  {
    // Names that are not in the table give Portrait.
    return (WelriTec.Documents.PageOrientation)DictionaryHelper.men(pageOrientationByName, A_0, WelriTec.Documents.PageOrientation.Portrait);
  }
}
