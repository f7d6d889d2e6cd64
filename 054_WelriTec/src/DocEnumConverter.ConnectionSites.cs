/*
 * Converts between string forms and enum or string values for document settings, using static
 * Hashtable pairs, a lazily built dictionary and switch statements. NormalizeInput and
 * ResolveUpperKey both map an input string to an output string: the first by direct equality
 * tests, the second by upper-casing the input, finding its index in LookupTables.afux and then
 * choosing a string by that index. GetConnectionSite and GetConnectionSiteName read the two
 * connection-site tables through DictionaryHelper.men, one in each direction. GetPathType turns a
 * single path command letter into a PathType. The only state these methods write is the dictionary
 * cached in LookupTables.afux on the first call to ResolveUpperKey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using WelriTec.Reporting;

internal partial class DocEnumConverter
{
  /// <summary>
  /// Readonly fixes each table reference after static initialization but not the entries the
  /// Hashtable holds; of these fields, only the two connection-site tables are read by the methods
  /// below.
  /// </summary>
  private static readonly Hashtable languageIdByName;
  private static readonly Hashtable languageNameById;
  private static readonly Hashtable FillModeTable;
  private static readonly Hashtable styleTypeNames;
  private static readonly Hashtable styleNameMap;
  private static readonly Hashtable styleIdMap;
  private static readonly Hashtable subSuperScriptByName;
  private static readonly Hashtable subSuperScriptNames;
  private static readonly Hashtable footnotePositionByName;
  private static readonly Hashtable footnotePositionNames;
  private static readonly Hashtable fontFamilyByName;
  private static readonly Hashtable fontFamilyNames;
  private static readonly Hashtable fontPitchByName;
  private static readonly Hashtable fontPitchNames;
  private static readonly Hashtable shapeVerticalAlignmentByName;
  private static readonly Hashtable shapeVerticalAlignmentNames;
  private static readonly Hashtable baselineAlignmentByName;
  private static readonly Hashtable baselineAlignmentNames;
  private static readonly Hashtable pageOrientationByName;
  private static readonly Hashtable pageOrientationNames;
  private static readonly Hashtable horizontalPositionByName;
  private static readonly Hashtable horizontalPositionNames;
  private static readonly Hashtable JoinTable;
  private static readonly Hashtable CapTable;
  /// <summary>
  /// Read by GetConnectionSite with the caller's string as the key, so a match depends on the exact
  /// form in which the key strings were stored.
  /// </summary>
  private static readonly Hashtable ConnectionSiteTypeByName;
  /// <summary>
  /// Read by GetConnectionSiteName with the enum value boxed as the key; a boxed enum key matches
  /// only an entry of the same enum type and value.
  /// </summary>
  private static readonly Hashtable ConnectionSiteNameByType;

  /// <summary>
  /// Null is caught first and maps straight to the b(..., 10) result without reaching any
  /// comparison. The tests then run in order and the first match returns, so an earlier test
  /// shadows any later one that compares against an equal string. String == is an ordinal,
  /// case-sensitive comparison, and each test calls b again rather than reusing a stored string.
  /// Input that matches no test reaches the final return.
  /// </summary>
  internal static string NormalizeInput(string value)
  {
    if (value == null)
      return WelriTec.Collections.ColumnCollection.b("", 10);
    if (value == WelriTec.Collections.ColumnCollection.b("", 10))
      return WelriTec.Collections.ColumnCollection.b("", 10);
    if (value == WelriTec.Collections.ColumnCollection.b("", 10))
      return WelriTec.Collections.ColumnCollection.b("", 10);
    if (value == WelriTec.Collections.ColumnCollection.b("", 10))
      return WelriTec.Collections.ColumnCollection.b("", 10);
    if (value == WelriTec.Collections.ColumnCollection.b("", 10))
      return WelriTec.Collections.ColumnCollection.b("", 10);
    return WelriTec.Collections.ColumnCollection.b("", 10);
  }

  /// <summary>
  /// ToUpper uses the current culture, and a null value throws NullReferenceException here, before
  /// the cache is touched. The result comes in two steps: the upper-cased key gives an index, and
  /// the switch turns that index into the returned string.
  /// </summary>
  internal static string ResolveUpperKey(string value)
  {
    string key = value.ToUpper();

    // The dictionary is built on the first call only; every later call reuses the instance stored
    // in LookupTables.afux.
    if (LookupTables.afux == null)
    {
      // Capacity 36 equals the number of entries, so filling it needs no resize. Keys pair with
      // indexes 0 through 35 in order. The dictionary uses the default ordinal, case-sensitive
      // comparer and the input is upper-cased, so only a key equal to some upper-cased string can
      // ever be found.
      LookupTables.afux = new Dictionary<string, int>(36)
      {
        { WelriTec.Collections.ColumnCollection.b("", 2), 0 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 1 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 2 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 3 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 4 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 5 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 6 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 7 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 8 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 9 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 10 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 11 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 12 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 13 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 14 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 15 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 16 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 17 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 18 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 19 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 20 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 21 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 22 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 23 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 24 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 25 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 26 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 27 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 28 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 29 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 30 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 31 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 32 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 33 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 34 },
        { WelriTec.Collections.ColumnCollection.b("", 2), 35 }
      };
    }

    int index;
    // A key with no entry returns the b(..., 2) fallback at once and never reaches the switch.
    if (!LookupTables.afux.TryGetValue(key, out index))
      return WelriTec.Collections.ColumnCollection.b("", 2);

    // The index found above picks the returned string, for example a key stored with index 3
    // returns the case 3 string. The dictionary built above yields only 0 through 35, so the
    // default branch is reached only if LookupTables.afux holds other indexes.
    switch (index)
    {
      case 0:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 1:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 2:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 3:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 4:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 5:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 6:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 7:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 8:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 9:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 10:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 11:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 12:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 13:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 14:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 15:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 16:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 17:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 18:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 19:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 20:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 21:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 22:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 23:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 24:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 25:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 26:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 27:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 28:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 29:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 30:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 31:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 32:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 33:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 34:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      case 35:
        return WelriTec.Collections.ColumnCollection.b("", 2);
      default:
        return WelriTec.Collections.ColumnCollection.b("", 2);
    }
  }

  /// <summary>
  /// DictionaryHelper.men receives the table, the caller's string and ShapeVerticalAlignment.None
  /// as a fallback argument; its object result is then cast to ConnectionSiteType.
  /// </summary>
  internal static WelriTec.Fields.Shape.ConnectionSiteType GetConnectionSite(string value)
  {
    return (WelriTec.Fields.Shape.ConnectionSiteType) DictionaryHelper.men(DocEnumConverter.ConnectionSiteTypeByName, value, WelriTec.ShapeVerticalAlignment.None);
  }

  internal static string GetConnectionSiteName(WelriTec.Fields.Shape.ConnectionSiteType siteType)
  {
    // The reverse lookup, passing the enum value as the key and a string from b(..., 18) as the
    // fallback argument; the result is cast to string.
    return (string) DictionaryHelper.men(DocEnumConverter.ConnectionSiteNameByType, siteType, WelriTec.Collections.ColumnCollection.b("", 18));
  }

  /// <summary>
  /// Matching is case-sensitive and uppercase only: 'M' gives MoveTo, while 'm' falls to the
  /// default and gives Unknown.
  /// </summary>
  internal static WelriTec.Fields.Shape.PathType GetPathType(char command)
  {
    switch (command)
    {
      case 'A':
        return WelriTec.Fields.Shape.PathType.ArcTo;
      case 'B':
        return WelriTec.Fields.Shape.PathType.Arc;
      case 'C':
        return WelriTec.Fields.Shape.PathType.CurveTo;
      // These letters are listed explicitly but return Unknown, the same result the default gives
      // for digits, lowercase letters and any other character.
      case 'D':
      case 'E':
      case 'G':
      case 'H':
      case 'I':
      case 'J':
      case 'K':
      case 'O':
      case 'P':
      case 'R':
        return WelriTec.Fields.Shape.PathType.Unknown;
      // 'F' and 'S' give NoFill and NoLine rather than drawing commands, so callers handle them as
      // separate results from the geometry letters.
      case 'F':
        return WelriTec.Fields.Shape.PathType.NoFill;
      case 'L':
        return WelriTec.Fields.Shape.PathType.LineTo;
      case 'M':
        return WelriTec.Fields.Shape.PathType.MoveTo;
      case 'N':
        return WelriTec.Fields.Shape.PathType.End;
      case 'Q':
        return WelriTec.Fields.Shape.PathType.QuadraticBezier;
      case 'S':
        return WelriTec.Fields.Shape.PathType.NoLine;
      case 'T':
        return WelriTec.Fields.Shape.PathType.AngleEllipseTo;
      case 'U':
        return WelriTec.Fields.Shape.PathType.AngleEllipse;
      case 'V':
        return WelriTec.Fields.Shape.PathType.ClockwiseArc;
      case 'W':
        return WelriTec.Fields.Shape.PathType.ClockwiseArcTo;
      case 'X':
        return WelriTec.Fields.Shape.PathType.EllipticalQuadrantX;
      case 'Y':
        return WelriTec.Fields.Shape.PathType.EllipticalQuadrantY;
      // 'Z' gives Close while 'N' gives End, so the two letters yield different PathType values.
      case 'Z':
        return WelriTec.Fields.Shape.PathType.Close;
      default:
        return WelriTec.Fields.Shape.PathType.Unknown;
    }
  }
}
