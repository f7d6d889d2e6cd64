/*
 * Keeps the name and token tables used when evaluating formulas, and rewrites formula text around
 * delimited segments. RegisterFormula gives each upper-cased name a token of the form "!n!" from
 * the shared NameCounter. It cross-indexes name, token and engine in four hashtables on the cache
 * that GetThreadContext returns for the engine, and UnregisterFormula removes those entries again.
 * The static EngineIds, ContextTable and NameCounter are shared by all instances and are cleared
 * by ResetCaches. ExtractReplacements swaps delimited segments for placeholder tokens, and
 * ApplyReplacements writes them back.
 */
using System;
using MellaRio.Core;
using System.Collections;
using MellaRio.Calculation;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.ChartSerializers;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PageSetup;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections.Formatting;
using MellaRio.Core.Spreadsheet.OleObject;
using MellaRio.Core.Spreadsheet.Shapes.ActiveXControls;
using MellaRio.Core.Spreadsheet.Charts.CustomEx;
using MellaRio.Core.Spreadsheet.Commenting;
using MellaRio.Core.Spreadsheet.QueryTables;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections.X14;
using MellaRio.Core.Spreadsheet.Worksheets;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.X14.ConditionalFormatting.DataBar;
using MellaRio.Core.Spreadsheet.X14.ConditionalFormatting.ColorScale;
using MellaRio.Core.Spreadsheet.X14.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.X14;
using MellaRio.Core.Spreadsheet.ConvertToPdf;
using MellaRio.Core.Spreadsheet.PivotTables;
using Spire.License;
using MellaRio.Core.Spreadsheet.Shapes.Slicers;
using MellaRio.Core.Spreadsheet.Collections.Styles;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet.X15.PivotTables;

internal partial class FormulaEvaluator : IDisposable
{
  public void RegisterFormula(string name, IFormulaEngine engine, int id)
  {
    // The value-changed handler is attached only when EngineIds already exists before this call,
    // so the first call after ResetCaches attaches none.
    if (FormulaEvaluator.EngineIds != null)
      engine.CaculateValueChanged += new ValueChangedEventHandler(this.OnValueChanged);
    if (FormulaEvaluator.EngineIds == null)
      FormulaEvaluator.EngineIds = new Hashtable();
    // Only the first id seen for an engine is kept; later calls with another id leave it
    // unchanged.
    if (FormulaEvaluator.EngineIds[(object) engine] == null)
      FormulaEvaluator.EngineIds.Add((object) engine, (object) id);
    FormulaCache cache = FormulaEvaluator.GetThreadContext(engine);
    cache.IsActive = true;
    // Upper-casing uses the current culture, so later lookups ignore case only in the way that
    // culture does.
    string key = name.ToUpper();
    if (cache.EnginesByName == null)
      cache.EnginesByName = new Hashtable();
    if (cache.EnginesByToken == null)
      cache.EnginesByToken = new Hashtable();
    if (cache.TokensByName == null)
      cache.TokensByName = new Hashtable();
    if (cache.TokensByEngine == null)
      cache.TokensByEngine = new Hashtable();
    // Registering a name again keeps its existing token and points it at the new engine; the
    // previous engine's entry in TokensByEngine is left in place.
    if (cache.EnginesByName.ContainsKey((object) key))
    {
      string index = (string) cache.TokensByName[(object) key];
      cache.EnginesByToken[(object) index] = (object) engine;
      cache.TokensByEngine[(object) engine] = (object) index;
    }
    else
    {
      // The token comes from the shared counter: with NameCounter at 3 the token is "!3!" and the
      // counter becomes 4.
      string str = "!" + FormulaEvaluator.NameCounter.ToString() + "!";
      ++FormulaEvaluator.NameCounter;
      cache.EnginesByToken.Add((object) str, (object) engine);
      cache.TokensByName.Add((object) key, (object) str);
      cache.EnginesByName.Add((object) key, (object) engine);
      cache.TokensByEngine.Add((object) engine, (object) str);
      // PendingItems is cleared only when a new name is added, not when an existing name is
      // re-bound.
      this.PendingItems = (ArrayList) null;
    }
  }

  public void LoadNameTable(string[] names)
  {
    if (this.NameMap == null)
    {
      this.NameMap = new Hashtable();
      this.ReverseNameMap = new Hashtable();
    }
    for (int index = 0; index < names.Length; ++index)
    {
      string name = names[index];
      string key = name.Trim().ToLower();
      if (!this.NameMap.ContainsKey((object) key))
      {
        string prefix = CellsColor.b("", 6);
        int count = this.NameMap.Count;
        string alias = prefix + (count + 1).ToString();
        this.NameMap.Add((object) key, (object) alias);
        this.ReverseNameMap.Add((object) alias, (object) name);
      }
    }
  }

  public bool RemoveEntry(string key)
  {
    if (this.GetNameDefinitions()[(object) key] != null)
    {
      this.GetNameDefinitions().Remove((object) key);
      return true;
    }
    return false;
  }

  public bool RemoveKey(string key)
  {
    key = key.ToUpper(CultureInfo.InvariantCulture);
    if (this.GetReferenceTable()[(object) key] == null)
      return false;
    this.GetReferenceTable().Remove((object) key);
    this.ResolveReferences();
    return true;
  }

  public static void ResetCaches()
  {
    FormulaEvaluator.ContextState = 0;
    if (FormulaEvaluator.EngineIds != null)
    {
      FormulaEvaluator.EngineIds.Clear();
      FormulaEvaluator.EngineIds = (Hashtable) null;
    }
    if (FormulaEvaluator.ContextTable != null)
    {
      FormulaEvaluator.ContextTable.Clear();
      FormulaEvaluator.ContextTable = (Hashtable) null;
      // NameCounter is reset only when ContextTable existed, so a reset with no context table
      // keeps the counter.
      FormulaEvaluator.ResetNameCounter();
    }
  }

  public static void ResetNameCounter() => FormulaEvaluator.NameCounter = 0;

  public void ClearNameMaps()
  {
    if (this.NameMap == null)
      return;
    this.NameMap.Clear();
    this.NameMap = (Hashtable) null;
    this.ReverseNameMap.Clear();
    this.ReverseNameMap = (Hashtable) null;
  }

  public int ParseIndex(string reference)
  {
    int index = 0;
    if (index < reference.Length && reference[index] == '!')
    {
      ++index;
      while (index < reference.Length && reference[index] != '!')
        ++index;
      ++index;
    }
    while (index < reference.Length && char.IsLetter(reference[index]))
      ++index;
    if (index >= reference.Length)
      throw new ArgumentException(this.ErrorMessages[this.CurrentErrorIndex]);
    return int.Parse(reference.Substring(index));
  }

  private Hashtable ExtractReplacements(ref string formula)
  {
    Hashtable replacements = (Hashtable) null;
    int count = 0;
    int start = formula.IndexOf(this.Delimiter);
    while (start > -1 && start < formula.Length)
    {
      if (replacements == null)
        replacements = new Hashtable();
      int end = start + 1 < formula.Length ? formula.IndexOf(this.Delimiter, start + 1) : -1;
      if (end > -1)
      {
        string token = string.Concat(new object[4]
        {
          (object) this.Delimiter,
          (object) this.Separator,
          (object) count.ToString(),
          (object) this.Delimiter
        });
        // A delimiter straight after the closing one is taken as a doubled, escaped delimiter, so
        // the segment runs on to the next delimiter. If there is none, the method throws.
        if (end < formula.Length - 2 && formula[end + 1] == this.Delimiter[0])
        {
          end = formula.IndexOf(this.Delimiter, end + 2);
          if (end == -1)
            throw new ArgumentException(this.ErrorMessages[this.ArgumentErrorIndex]);
        }
        string text = formula.Substring(start, end - start + 1);
        replacements.Add((object) token, (object) text);
        ++count;
        formula = formula.Substring(0, start) + token + formula.Substring(end + 1);
        // Resumes scanning after the inserted token so its own delimiters are not matched again.
        start += token.Length;
        if (start < formula.Length)
          start = formula.IndexOf(this.Delimiter, start);
      }
      else
      {
        // An unpaired delimiter is accepted only before a '!'. The characters before that '!',
        // back to any character found in GetFormulaText, must be quoted with the fixed quote
        // string and, once unquoted and upper-cased, must be in GetSortedKeys.
        if (formula.IndexOf('!') <= -1 || start >= formula.IndexOf('!', start))
          throw new ArgumentException(this.ErrorMessages[this.ArgumentErrorIndex]);
        string sheetName = string.Empty;
        int index = formula.IndexOf('!', start) - 1;
        while (index > -1 && !this.GetFormulaText().Contains(formula[index].ToString()))
        {
          sheetName = formula[index].ToString() + sheetName;
          --index;
        }
        string quote = CellsColor.b("", 19);
        if (!sheetName.StartsWith(quote) || !sheetName.EndsWith(quote))
          throw new ArgumentException(this.ErrorMessages[this.ArgumentErrorIndex]);
        sheetName = sheetName.Remove(0, 1);
        if (sheetName.EndsWith(quote))
          sheetName = sheetName.Remove(sheetName.Length - 1, 1);
        if (!this.GetSortedKeys().Contains((object) sheetName.ToUpper()))
          throw new ArgumentException(this.ErrorMessages[this.LookupErrorIndex]);
        if (start + 1 < formula.Length)
          start = formula.IndexOf(this.Delimiter, start + 1);
      }
    }
    return replacements;
  }

  private double CalculateStdDev(double[] values, out double mean)
  {
    int length = values.GetLength(0);
    mean = 0.0;
    for (int index = 0; index < length; ++index)
      mean += values[index];
    mean /= (double) length;
    double sum = 0.0;
    for (int index = 0; index < length; ++index)
    {
      double d = values[index] - mean;
      sum += d * d;
    }
    return Math.Sqrt(sum / (double) (length - 1));
  }

  private void ApplyReplacements(ref string formula, Hashtable replacements)
  {
    foreach (string str in replacements.Keys)
      formula = formula.Replace(str, (string) replacements[(object) str]);
  }

  private string ExtractDelimited(string text)
  {
    int index = 0;
    string str = "";
    if (index < text.Length && text[index] == '!')
    {
      ++index;
      while (index < text.Length && text[index] != '!')
        ++index;
      str = text.Substring(0, index + 1);
    }
    if (index >= text.Length)
      throw new ArgumentException(this.ErrorMessages[this.CurrentErrorIndex]);
    return str;
  }

  public string UnwrapDelimiters(string text)
  {
    if (text.Length > 1 && (int) text[0] == (int) this.Delimiter[0] && (int) text[text.Length - 1] == (int) this.Delimiter[0] && text.Substring(1, text.Length - 2).IndexOf(this.Delimiter) == -1)
      text = text.Substring(1, text.Length - 2);
    return text;
  }

  private string TrimDelimiters(string text)
  {
    if (text.Length > 1 && (int) text[0] == (int) this.Delimiter[0] && (int) text[text.Length - 1] == (int) this.Delimiter[0])
      text = text.Substring(1, text.Length - 2);
    return text;
  }

  private static bool IsEmptyString(string text)
  {
    return text == null || text.Length == 0;
  }

  public string ToString2()
  {
    return CellsColor.b("", 3) + (this.CurrentKey != null ? this.CurrentKey.ToString() : CellsColor.b("", 3)) + CellsColor.b("", 3) + (this.CellCache() != null ? this.CellCache().Count : -1).ToString() + CellsColor.b("", 3);
  }

  public static void UnregisterFormula(string name, IFormulaEngine engine)
  {
    FormulaCache cache = FormulaEvaluator.GetThreadContext(engine);
    string key = name.ToUpper();
    if (cache.EnginesByName != null && cache.EnginesByName.ContainsKey((object) key))
    {
      cache.EnginesByName.Remove((object) key);
      string index = (string) cache.TokensByName[(object) key];
      cache.TokensByName.Remove((object) key);
      cache.EnginesByToken.Remove((object) index);
      cache.TokensByEngine.Remove((object) engine);
    }
  }

  public void IncrementVersion()
  {
    ++this.DefaultIndex;
    if (this.DefaultIndex == int.MaxValue)
      this.DefaultIndex = int.MinValue + 1;
  }
}
