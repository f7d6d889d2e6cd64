/*
 * Registers formula engines under sheet names and gives each sheet an "!n!" key that later parsing
 * strips off; it also holds a lowercase-name table with zero-padded keys and string helpers for
 * formula text. RegisterEngine and UnregisterEngine keep four hashtables in the engine's
 * CalculationContext in step: name to engine, name to key, key to engine and engine to key. The
 * static EngineIndexes and KeyCounter are shared across instances and reset by ClearAll.
 * ExtractDelimitedTokens swaps delimited runs for numbered placeholders and returns the map, and
 * ReplaceNames uses that map to restore them.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interface;
using MellaRio.Calculation;

internal partial class SpreadsheetFunctions : IDisposable
{
    #region Methods
    public void RegisterEngine(string A_0, IFormulaEngine A_1, int A_2)
    {
        // The handler is attached only when EngineIndexes already exists before this call, so a
        // registration that creates the table does not subscribe.
        if (EngineIndexes != null)
        {
            A_1.CaculateValueChanged += new ValueChangedEventHandler(OnValueChanged);
        }

        if (EngineIndexes == null)
        {
            EngineIndexes = new Hashtable();
        }

        // An engine already present keeps its first index; a repeated call with a different A_2
        // does not overwrite it.
        if (EngineIndexes[A_1] == null)
        {
            //添加批计算的对象
            EngineIndexes.Add(A_1, A_2);
        }

        CalculationContext item = GetCacheForEngine(A_1);
        item.isLoaded = true;

        // Sheet names are stored uppercased, so "Sheet1" and "SHEET1" share one entry and one key.
        string b = A_0.ToUpper();
        if (item.sheetCache == null)
        {
            item.sheetCache = new Hashtable();
        }

        if (item.enginesByName == null)
        {
            item.enginesByName = new Hashtable();
        }

        if (item.nameTable == null)
        {
            item.nameTable = new Hashtable();
        }

        if (item.sheetNames == null)
        {
            item.sheetNames = new Hashtable();
        }

        // A known name keeps its existing key but points it at the new engine; sheetCache still
        // holds the earlier engine for that name.
        if (item.sheetCache.ContainsKey(b))
        {
            string key = (string)item.nameTable[b];
            item.enginesByName[key] = A_1;
            item.sheetNames[A_1] = key;
            return;
        }
        else
        {
            // With KeyCounter at 3 the key is "!3!"; the counter is never decremented, so a key is
            // not reused until ResetKeyCounter runs.
            string key = '!' + KeyCounter.ToString() + '!';
            KeyCounter++;
            item.enginesByName.Add(key, A_1);
            item.nameTable.Add(b, key);
            item.sheetCache.Add(b, A_1);
            item.sheetNames.Add(A_1, key);
            PendingChanges = null;
        }
    }

    public void LoadNameTable(string[] A_0)
    {
        if (NameToKey == null)
        {
            NameToKey = new Hashtable();
            KeyToName = new Hashtable();
        }

        // Each key is twelve zeros followed by a 1-based position, so the first new name gets
        // "0000000000001".
        int num = 12;
        for (int i = 0; i < A_0.Length; i++)
        {
            string text = A_0[i];
            // Lookups use the trimmed lowercase form, but KeyToName keeps the text exactly as
            // passed; a second name that differs only by case or spaces is skipped.
            string text2 = text.Trim().ToLower();
            if (NameToKey.ContainsKey(text2))
            {
                continue;
            }

            string text3 = string.Concat("".PadRight(num, '0'), (NameToKey.Count + 1).ToString());
            NameToKey.Add(text2, text3);
            KeyToName.Add(text3, text);
        }
    }

    public bool RemoveByName(string A_0)
    {
        // The name is matched as passed with no case change, and an entry whose value is null
        // counts as absent.
        if (NameTable()[A_0] != null)
        {
            NameTable().Remove(A_0);
            return true;
        }

        return false;
    }

    public bool RemoveByNameUpper(string A_0)
    {
        A_0 = A_0.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        if (DependencyMap()[A_0] != null)
        {
            DependencyMap().Remove(A_0);
            // Pending keys are processed only when something was actually removed.
            ProcessPendingKeys();
            return true;
        }

        return false;
    }

    public static void ClearAll()
    {
        ThreadCounter = 0;
        if (EngineIndexes != null)
        {
            EngineIndexes.Clear();
            EngineIndexes = null;
        }

        // KeyCounter returns to 1 only when ThreadEngineValues existed, so clearing engine indexes
        // alone keeps numbering going.
        if (ThreadEngineValues != null)
        {
            ThreadEngineValues.Clear();
            ThreadEngineValues = null;
            ResetKeyCounter();
        }
    }

    public static void ResetKeyCounter()
    {
        KeyCounter = 1;
    }

    public void Reset()
    {
        if (NameToKey != null)
        {
            NameToKey.Clear();
            // Nulling rather than just clearing makes LoadNameTable rebuild both tables and
            // restart numbering at 1.
            NameToKey = null;
            KeyToName.Clear();
            KeyToName = null;
        }
    }

    public int ParseIndexSuffix(string A_0)
    {
        int num = 0;
        // Skips a leading "!n!" key, then the letters, and parses the rest: "!3!A12" gives 12. An
        // unclosed key or no digits throws ArgumentException, and a remainder that is not an
        // integer makes int.Parse throw.
        if (num < A_0.Length && A_0[num] == '!')
        {
            num++;
            while (num < A_0.Length && A_0[num] != '!')
            {
                num++;
            }

            num++;
        }

        while (num < A_0.Length && char.IsLetter(A_0[num]))
        {
            num++;
        }

        if (num < A_0.Length)
        {
            return int.Parse(A_0.Substring(num));
        }

        throw new ArgumentException(afpl[afoa]);
    }
    #endregion

    #region FormulaDistinguish

    #region Formula Replace
    /// <summary>
    /// 替换引用串
    /// </summary>
    /// <param name="A_0">公式串</param>
    /// <returns>hashtable</returns>
    private Hashtable ExtractDelimitedTokens(ref string A_0)
    {
        // Stays null when the text has no delimiter, so callers must handle a null map.
        Hashtable result = null;

        string text2 = null;
        int num = 0;
        int num2 = A_0.IndexOf(afsh);
        while (num2 > -1 && num2 < A_0.Length)
        {
            if (result == null)
            {
                result = new Hashtable();
            }

            int num3 = -1;
            if (num2 + 1 < A_0.Length)
            {
                num3 = A_0.IndexOf(afsh, num2 + 1);
            }

            if (num3 > -1)
            {
                // The trailing delimiter stops placeholder 1 from matching inside placeholder 10
                // when ReplaceNames substitutes them back.
                text2 = afsh + MarkerChar + num.ToString() + afsh;
                // A doubled delimiter right after the closing one is treated as part of the run,
                // and the search jumps to the next delimiter after the pair.
                if (num3 < A_0.Length - 2 && A_0[num3 + 1] == afsh[0])
                {
                    num3 = A_0.IndexOf(afsh, num3 + 2);
                    if (num3 == -1)
                    {
                        throw new ArgumentException(afpl[BufferSize]);
                    }
                }

                string text3 = A_0.Substring(num2, num3 - num2 + 1);
                result.Add(text2, text3);
                num++;
                // The run, delimiters included, is replaced in the formula itself, and the search
                // resumes just past the inserted placeholder.
                A_0 = A_0.Substring(0, num2) + text2 + A_0.Substring(num3 + 1);
                num2 += text2.Length;
                if (num2 < A_0.Length)
                {
                    num2 = A_0.IndexOf(afsh, num2);
                }

                continue;
            }

            // A lone delimiter is accepted only before a '!'. The text between the nearest
            // preceding CachedSignature character and that '!' must be wrapped in delimiters, and
            // its unwrapped uppercase form must be in SortedKeys().
            if (A_0.IndexOf('!') <= -1 || num2 >= A_0.IndexOf('!', num2))
            {
                throw new ArgumentException(afpl[BufferSize]);
            }

            string text = string.Empty;
            int num5 = A_0.IndexOf('!', num2) - 1;
            while (num5 > -1)
            {
                if (CachedSignature().Contains(A_0[num5].ToString()))
                {
                    break;
                }

                text = A_0[num5] + text;
                num5--;
            }

            if (!text.StartsWith(afsh) || !text.EndsWith(afsh))
            {
                throw new ArgumentException(afpl[BufferSize]);
            }

            // Removing one character at each end assumes afsh is one character long.
            if (text.StartsWith(afsh))
            {
                text = text.Remove(0, 1);
            }

            if (text.EndsWith(afsh))
            {
                text = text.Remove(text.Length - 1, 1);
            }

            if (!SortedKeys().Contains(text.ToUpper()))
            {
                throw new ArgumentException(afpl[MaxIterations]);
            }

            if (num2 + 1 < A_0.Length)
            {
                num2 = A_0.IndexOf(afsh, num2 + 1);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the sample standard deviation, dividing by n−1, and sets A_1 to the mean: {2,4,6}
    /// gives mean 4 and squared deviations 4+0+4=8, so 8/2=4 and the result is 2. One element gives
    /// 0/0, which is NaN.
    /// </summary>
    private double ComputeStdDev(double[] A_0, out double A_1)
    {
        int length = A_0.GetLength(0);
        A_1 = 0.0;
        for (int i = 0; i < length; i++)
        {
            A_1 = A_1 + A_0[i];
        }

        A_1 = A_1 / length;
        double num = 0.0;
        double num2 = 0.0;
        for (int j = 0; j < length; j++)
        {
            num2 = A_0[j] - A_1;
            num = num + num2 * num2;
        }

        return Math.Sqrt(num / (length - 1));
    }
    #region Replace Back
    private void ReplaceNames(ref string A_0, Hashtable A_1)
    {
        // Each placeholder holds a unique number and ends with the delimiter, so the arbitrary key
        // order of the Hashtable does not change the result.
        foreach (string A_2 in A_1.Keys)
        {
            A_0 = A_0.Replace(A_2, (string)A_1[A_2]);
        }
    }
    #endregion

    #region Replace of MellaRio.WPF
    private string ExtractPrefix(string A_0)
    {
        int i = 0;
        string result = "";

        // "!3!A1" returns "!3!" and text with no key returns "". Empty text or an unclosed key
        // leaves i at the length and throws.
        if (i < A_0.Length && A_0[i] == '!')
        {
            ++i;
            while ((i < A_0.Length) && (A_0[i] != '!'))
            {
                ++i;
            }

            result = A_0.Substring(0, i + 1);
        }

        if (i >= A_0.Length)
        {
            throw new ArgumentException(afpl[afoa]);
        }

        return result;
    }


    /// <summary>
    /// 去掉staring符号
    /// 'xxx'-->xxx
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string UnwrapDelimited(string A_0)
    {
        if (A_0.Length > 1)
        {
            if (A_0[0] == afsh[0])
            {
                // Unwraps only when no delimiter sits inside, so a run with an inner delimiter is
                // returned unchanged; TrimEnclosingDelimiters strips both ends without this check.
                if (A_0.Substring(1, A_0.Length - 2).IndexOf(afsh) == -1)
                {
                    if (A_0[A_0.Length - 1] == afsh[0])
                    {
                        A_0 = A_0.Substring(1, A_0.Length - 2);
                    }
                }
            }
        }

        return A_0;
    }
    #endregion

    private string TrimEnclosingDelimiters(string A_0)
    {
        if (A_0.Length > 1)
        {
            if (A_0[0] == afsh[0])
            {
                if (A_0[A_0.Length - 1] == afsh[0])
                {
                    A_0 = A_0.Substring(1, A_0.Length - 2);
                }
            }
        }

        return A_0;
    }


    private static bool IsBlank(string A_0)
    {
        if (A_0 != null)
        {
            // Whitespace-only text is not treated as blank.
            return A_0.Length == 0;
        }

        return true;
    }
    #endregion
    #endregion

    public string ToString2()
    {
        // -1 stands for a missing cell-name collection, and the count is placed between '!'
        // characters.
        return afok + '!' + (GetCellNames() == null ? -1 : GetCellNames().Count) + '!';
    }

    public static void UnregisterEngine(string A_0, IFormulaEngine A_1)
    {
        CalculationContext item = GetCacheForEngine(A_1);
        string b = A_0.ToUpper();
        // Removes the name from all four tables, using the passed engine for the engine-to-key
        // entry. EngineIndexes, the event subscription and KeyCounter are left unchanged.
        if (item.sheetCache != null && item.sheetCache.ContainsKey(b))
        {
            item.sheetCache.Remove(b);
            string key = (string)item.nameTable[b];
            item.nameTable.Remove(b);
            item.enginesByName.Remove(key);
            item.sheetNames.Remove(A_1);
        }
    }


    public void IncrementCounter()
    {
        afog++;
        // The counter never stops at int.MaxValue: on reaching it, it wraps to int.MinValue + 1.
        if (afog == int.MaxValue)
        {
            afog = -2147483647;
        }
    }
}
