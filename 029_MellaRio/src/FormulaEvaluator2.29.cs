/*
 * Manages formula engines registered under sheet addresses in a per-engine CalculationContext,
 * plus local name aliases and some string helpers for formula text. Register gives each
 * upper-cased address a generated "!n!" key and links address, key and engine through four
 * hashtables; Unregister removes those same links. ParseIndex and ExtractKey read that key prefix
 * back from a cell reference. ExtractTokens swaps delimited segments for numbered tokens and
 * SubstituteTokens restores them, so the two must run in that order on the same table.
 */
using System;

using System.Collections;

using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable

{

    /// <summary>
    /// Addresses are upper-cased, so different casings share one registration. A repeat address
    /// keeps its existing generated key and only rebinds that key to the new engine.
    /// </summary>
    public void Register(string address, MellaRio.Calculation.IFormulaEngine engine, int id)

    {

      if (FormulaEvaluator2.afog != null)

        engine.CaculateValueChanged += new MellaRio.Calculation.ValueChangedEventHandler(this.OnValueChanged);

      if (FormulaEvaluator2.afog == null)

        FormulaEvaluator2.afog = new Hashtable();

      if (FormulaEvaluator2.afog[engine] == null)

        FormulaEvaluator2.afog.Add(engine, id);

      CalculationContext context = FormulaEvaluator2.GetContext(engine);

      context.isLoaded = true;

      string key = address.ToUpper();

      if (context.sheets == null)

        context.sheets = new Hashtable();

      if (context.engines == null)

        context.engines = new Hashtable();

      if (context.cache == null)

        context.cache = new Hashtable();

      if (context.formulaTexts == null)

        context.formulaTexts = new Hashtable();

      string tempCellKey;

      if (context.sheets.ContainsKey(key))

      {

        tempCellKey = (string) context.cache[key];

        context.engines[tempCellKey] = engine;

        context.formulaTexts[engine] = tempCellKey;

        return;

      }

      // Keys come from the static counter, so NextKeyId 3 yields "!3!". The counter is then
      // advanced, so later registrations get different keys until ResetNextKeyId runs.
      tempCellKey = '!'.ToString() + FormulaEvaluator2.NextKeyId + '!';

      ++FormulaEvaluator2.NextKeyId;

      context.engines.Add(tempCellKey, engine);

      // All four tables are filled together here and emptied together in Unregister. That is why
      // Unregister reads cache and engines without null checks once sheets holds the address.
      context.cache.Add(key, tempCellKey);

      context.sheets.Add(key, engine);

      context.formulaTexts.Add(engine, tempCellKey);

      this.pendingRefs = (ArrayList) null;

    }

    public void LoadNames(string[] args)

    {

      if (this.NameAliases == null)

      {

        this.NameAliases = new Hashtable();

        this.keyToName = new Hashtable();

      }

      // Names are matched trimmed and lower-cased, and repeats are skipped. Each new name gets the
      // alias prefix plus Count+1, so the first is numbered 1 and the second 2. keyToName maps the
      // alias back to the untrimmed original.
      for (int index = 0; index < args.Length; ++index)

      {

        string str2 = args[index];

        string lower = str2.Trim().ToLower();

        if (!this.NameAliases.ContainsKey(lower))

        {

          string str3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);

          int num2 = this.NameAliases.Count + 1;

          string str4 = str3 + num2.ToString();

          this.NameAliases.Add(lower, str4);

          this.keyToName.Add(str4, str2);

        }

      }

    }

    public bool RemoveFormula(string name)

    {

      if (this.GetNamedRanges()[name] != null)

      {

        this.GetNamedRanges().Remove(name);

        return true;

      }

      return false;

    }

    public bool RemoveByName(string name)

    {

      // Lookup uses the invariant upper-cased name. After a removal, RebuildLocalCells runs so
      // derived cell data matches the table.
      name = name.ToUpper(CultureInfo.InvariantCulture);

      if (this.GetCells()[name] != null)

      {

        this.GetCells().Remove(name);

        this.RebuildLocalCells();

        return true;

      }

      return false;

    }

    public static void ClearCaches()

    {

      FormulaEvaluator2.RegistrationCount = 0;

      if (FormulaEvaluator2.afog != null)

      {

        FormulaEvaluator2.afog.Clear();

        FormulaEvaluator2.afog = (Hashtable) null;

      }

      if (FormulaEvaluator2.NameTable == null)

        return;

      FormulaEvaluator2.NameTable.Clear();

      FormulaEvaluator2.NameTable = (Hashtable) null;

      FormulaEvaluator2.ResetNextKeyId();

    }

    public static void ResetNextKeyId()

    {

      FormulaEvaluator2.NextKeyId = 0;

    }

    public void ClearNameMaps()

    {

      if (this.NameAliases == null)

        return;

      this.NameAliases.Clear();

      this.NameAliases = (Hashtable) null;

      this.keyToName.Clear();

      this.keyToName = (Hashtable) null;

    }

    /// <summary>
    /// Skips a leading "!n!" key, then any letters, and parses the rest. For "!3!A12", index passes
    /// "!3!" to 3, then "A" to 4, and "12" gives 12. A string with no digits after the letters
    /// throws ArgumentException. Other trailing text throws from int.Parse.
    /// </summary>
    public int ParseIndex(string str)

    {

      int index = 0;

      if (index < str.Length && str[index] == '!')

      {

        ++index;

        while (index < str.Length && str[index] != '!')

          ++index;

        ++index;

      }

      while (index < str.Length && char.IsLetter(str[index]))

        ++index;

      if (index >= str.Length)

        throw new ArgumentException(this.ErrorMessages[this.ErrorIndex]);

      return int.Parse(str.Substring(index));

    }

    private Hashtable ExtractTokens(ref string str)

    {

      Hashtable hashtable1 = (Hashtable) null;

      string str1 = this.Delimiter + this.Delimiter;

      int count = 0;

      // Each segment from one Delimiter to the next, including both delimiters, becomes
      // Delimiter+SeparatorChar+count+Delimiter, numbered from 0. A doubled delimiter right after
      // the closing one pushes the end to the following delimiter. Returns null when the text has
      // no delimiter.
      int index1 = str.IndexOf(this.Delimiter);

      while (index1 > -1 && index1 < str.Length)

      {

        if (hashtable1 == null)

          hashtable1 = new Hashtable();

        int index2 = index1 + 1 < str.Length ? str.IndexOf(this.Delimiter, index1 + 1) : -1;

        if (index2 > -1)

        {

          string token = this.Delimiter + this.SeparatorChar + count.ToString() + this.Delimiter;

          if (index2 < str.Length - 2 && str[index2 + 1] == this.Delimiter[0])

          {

            index2 = str.IndexOf(this.Delimiter, index2 + 2);

            if (index2 == -1)

              throw new ArgumentException(this.ErrorMessages[this.afod]);

          }

          string str2 = str.Substring(index1, index2 - index1 + 1);

          hashtable1.Add(token, str2);

          ++count;

          str = str.Substring(0, index1) + token + str.Substring(index2 + 1);

          // Scanning resumes after the inserted token, so its own delimiters are not read as a new
          // segment.
          index1 += token.Length;

          if (index1 < str.Length)

            index1 = str.IndexOf(this.Delimiter, index1);

        }

        else

        {

          // An unpaired delimiter is accepted only if a '!' follows it. The text before that '!'
          // is read backward up to a GetListKey character. It must begin and end with the marker,
          // and its inner part, upper-cased, must be in GetSortedKeys.
          if (str.IndexOf('!') <= -1 || index1 >= str.IndexOf('!', index1))

            throw new ArgumentException(this.ErrorMessages[this.afod]);

          string name = string.Empty;

          int index3 = str.IndexOf('!', index1) - 1;

          while (index3 > -1 && !this.GetListKey().Contains(str[index3].ToString()))

          {

            name = str[index3] + name;

            --index3;

          }

          if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) || !name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))

            throw new ArgumentException(this.ErrorMessages[this.afod]);

          name = name.Remove(0, 1);

          name = name.Remove(name.Length - 1, 1);

          if (!this.GetSortedKeys().Contains(name.ToUpper()))

            throw new ArgumentException(this.ErrorMessages[this.afof]);

          if (index1 + 1 < str.Length)

            index1 = str.IndexOf(this.Delimiter, index1 + 1);

        }

      }

      return hashtable1;

    }

    /// <summary>
    /// Computes the sample standard deviation, dividing by length-1, and returns the mean through
    /// avgValue. For {1,2,3}, the mean is 2 and the squared deviations sum to 2, so the result is
    /// sqrt(2/2) = 1.
    /// </summary>
    private double ComputeStdDev(double[] args, out double avgValue)

    {

      int length = args.GetLength(0);

      avgValue = 0.0;

      for (int index = 0; index < length; ++index)

        avgValue += args[index];

      avgValue /= (double) length;

      double num1 = 0.0;

      for (int index = 0; index < length; ++index)

      {

        double num = args[index] - avgValue;

        num1 += num * num;

      }

      return Math.Sqrt(num1 / (double) (length - 1));

    }

    /// <summary>
    /// Reverses ExtractTokens by replacing each token key with its saved original segment.
    /// </summary>
    private void SubstituteTokens(ref string str, Hashtable table)

    {

      foreach (string index in table.Keys)

        str = str.Replace(index, (string) table[index]);

    }

    private string ExtractKey(string str)

    {

      int index = 0;

      string key = "";

      // Returns the leading "!n!" prefix, or "" when the text does not start with '!'. Throws when
      // the prefix is unterminated or the string is empty.
      if (index < str.Length && str[index] == '!')

      {

        ++index;

        while (index < str.Length && str[index] != '!')

          ++index;

        key = str.Substring(0, index + 1);

      }

      if (index >= str.Length)

        throw new ArgumentException(this.ErrorMessages[this.ErrorIndex]);

      return key;

    }

    /// <summary>
    /// Removes one enclosing pair of delimiters, but only when no delimiter appears inside. So DabD
    /// becomes ab, while DaDbD is returned unchanged.
    /// </summary>
    public string StripDelimiters(string str)

    {

      if (str.Length <= 1)

        return str;

      if (str[0] != this.Delimiter[0])

        return str;

      if (str[str.Length - 1] != this.Delimiter[0])

        return str;

      if (str.Substring(1, str.Length - 2).IndexOf(this.Delimiter) != -1)

        return str;

      str = str.Substring(1, str.Length - 2);

      return str;

    }

    /// <summary>
    /// Unlike StripDelimiters, this removes the outer pair even when delimiters appear inside, so
    /// DaDbD becomes aDb.
    /// </summary>
    private string UnwrapName(string str)

    {

      if (str.Length <= 1)

        return str;

      if (str[0] != this.Delimiter[0])

        return str;

      if (str[str.Length - 1] != this.Delimiter[0])

        return str;

      str = str.Substring(1, str.Length - 2);

      return str;

    }

    private static bool IsEmptyText(string str)

    {

      // Treats null the same as an empty string.
      if (str != null)

        return str.Length == 0;

      return true;

    }

    public string ToString2()

    {

      string[] strArray = new string[5];

      strArray[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);

      strArray[1] = this.CurrentCellKey != null ? this.CurrentCellKey.ToString() : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);

      strArray[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);

      // Uses -1 when GetNames returns null, so a missing table is distinguishable from an empty
      // one.
      int num1 = this.GetNames() != null ? this.GetNames().Count : -1;

      strArray[3] = num1.ToString();

      strArray[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);

      return string.Concat(strArray);

    }

    public static void Unregister(string address, MellaRio.Calculation.IFormulaEngine engine)

    {

      // Does nothing when the address was never registered. Otherwise it removes the address, its
      // generated key, and the engine's entries.
      CalculationContext context = FormulaEvaluator2.GetContext(engine);

      string key = address.ToUpper();

      if (context.sheets == null || !context.sheets.ContainsKey(key))

        return;

      context.sheets.Remove(key);

      string tempCellKey = (string) context.cache[key];

      context.cache.Remove(key);

      context.engines.Remove(tempCellKey);

      context.formulaTexts.Remove(engine);

    }

    public void IncrementRevision()

    {

      ++this.afls;

      // The counter wraps to -2147483647 instead of staying at int.MaxValue, so it never holds
      // int.MaxValue or int.MinValue after this method returns.
      if (this.afls == int.MaxValue)

        this.afls = -2147483647;

    }

}
