/*
 * Prepares formula text for evaluation and resolves names against the current sheet.
 * PrepareFormulaText and NormalizeReference3 strip a leading formula character and then a leading
 * '+', then hand the text to ParseFormula. TryLookupName matches the engine's name table against
 * DependencyMap. SimplifyFormula rewrites tokens into single characters, then runs ParseSegments
 * over one operator group at a time, with multiply/divide before add/subtract before comparisons,
 * while a shared isEnd flag stays true.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
  /// <summary>
  /// Checks every name-table entry whose stored value equals this sheet's key. If several entries
  /// match, the last one found in DependencyMap decides the result. Returns false with an empty
  /// result when the table is null or nothing matches.
  /// </summary>
  private bool TryLookupName(String str, out string result)
  {
    result = "";
    bool isconvert = false;

    int sheetindex = this.GetIntegerValue(afps);
    // For example, sheet index 3 gives "!3!".
    string sheetkey = "!" + sheetindex + "!";

    CalculationContext table = GetCacheForEngine(afps);
    if (table.nameTable == null)
      return isconvert;

    IEnumerator ienum = table.nameTable.Keys.GetEnumerator();

    while (ienum.MoveNext())
    {
      string value = (String)ienum.Current;
      // The whole key is upper-cased, so entry "Sales" with str "Total" becomes "SALES!TOTAL".
      string key = ((value + '!' + str)).ToUpper();
      if (table.nameTable[value].ToString() == sheetkey)
      {
        if (DependencyMap().ContainsKey(key))
        {
          result = ((String)DependencyMap()[key]).ToUpper();
          isconvert = true;
        }
      }
    }

    return isconvert;
  }

  public String NormalizeReference3(String formulaText)
  {
    if (formulaText.Length > 0 && formulaText[0] == FormulaEngine.FormulaCharacter)
      formulaText = formulaText.Substring(1);
    if (formulaText.Length > 0 && formulaText[0] == '+')
      formulaText = formulaText.Substring(1);
    // A leading decimal separator followed by an ASCII digit (48–57) gets a prefix inserted before
    // the separator.
    if (formulaText.Length > 1 && formulaText[0] == DecimalSeparator() && formulaText[1] >= 48 && formulaText[1] <= 57)
      formulaText = RecordTableEnumerator.b("", 17) + DecimalSeparator() + formulaText.Substring(1);
    string result = ParseFormula(formulaText);
    // ExpandFormulas runs on the already parsed text, not on the raw input.
    result = ExpandFormulas(result);
    return result;
  }

  public String PrepareFormulaText(String formulaText)
  {
    if (formulaText.Length > 0 && formulaText[0] == FormulaEngine.FormulaCharacter)
      formulaText = formulaText.Substring(1);
    if (formulaText.Length > 0 && formulaText[0] == '+')
      formulaText = formulaText.Substring(1);
    // IsQualifiedRange is checked on the untrimmed text, and IsEscaped is set before parsing
    // begins.
    bool c1b1c1 = this.UseExtendedParsing ? IsQualifiedRange(formulaText) : false;
    IsEscaped = c1b1c1;
    return ParseFormula(formulaText.Trim());
  }

  #region Convert

  private String SimplifyFormula(String item)
  {
    bool isEnd = false;

    // Replace the "+"
    if (item.Length > 0 && item[0] == '+')
    {
      item = item.Substring(1);
    }

    if (item == RecordTableEnumerator.b("", 9) || item == RecordTableEnumerator.b("", 9))
    {
      return RecordTableEnumerator.b("", 9);
    }

    if (item.IndexOf(RecordTableEnumerator.b("", 9)) > -1)
    {
      item = item.Replace(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
    }
    item = NormalizeTokens(item);

    #region Replace

    var sb = new StringBuilder(item);
    item = sb.Replace(RecordTableEnumerator.b("", 9), 'f'.ToString())
             .Replace(RecordTableEnumerator.b("", 9), 'h'.ToString())
             .Replace(RecordTableEnumerator.b("", 9), 'p'.ToString())
             .Replace(RecordTableEnumerator.b("", 9), "").Replace(AltPlaceholderText, afop.ToString()).Replace(PlaceholderText, afom.ToString()).ToString();

    #endregion

    // Empty text returns before any ParseSegments pass.
    if (item.Length == 0)
    {
      return item;
    }

    // Each pass can clear isEnd through ref, and once it is cleared every later pass is skipped.
    isEnd = true;
    item = ParseSegments(item, new char[] { 't', 'v' }, new char[] { afoo, afon }, ref isEnd);
    item = ParseSegments(item, new char[] { '~' }, new char[] { afop }, ref isEnd);

    if (isEnd)
    {
      char[] lefts2 = new char[] { 'm', 'd' };
      char[] rights2 = new char[] { '*', '/' };
      item = ParseSegments(item, lefts2, rights2, ref isEnd);
    }

    if (isEnd)
    {
      char[] lefts1 = new char[] { 'a', 's' };
      char[] rights1 = new char[] { '+', '-' };
      item = ParseSegments(item, lefts1, rights1, ref isEnd);
    }

    if (isEnd)
    {
      item = ParseSegments(item, new char[] { 'l', 'g', 'e', 'k', 'j', 'o' }, new char[] {
        '<', '>', '=', 'f', 'h', 'p' }, ref isEnd);
    }

    // These two operator groups are handled only when IsCalculated() is true.
    if (IsCalculated() && isEnd)
    {
      item = ParseSegments(item, new char[] { '\u008A' }, new char[] { '\u0091' }, ref isEnd);
    }

    if (IsCalculated() && isEnd)
    {
      item = ParseSegments(item, new char[] { '\u0084', '\u0085', '\u0086' }, new char[] { '\u008B', '\u008C', '\u008D' }, ref isEnd);
    }

    if (isEnd)
    {
      item = ParseSegments(item, new char[] { 'c' }, new char[] { afom }, ref isEnd);
    }

    return item;
  }

  #endregion
}
