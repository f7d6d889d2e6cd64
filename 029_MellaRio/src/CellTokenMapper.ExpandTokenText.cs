/*
 * Converts between token kinds and their text, with every string produced by
 * RecordTableEnumerator.GetString from a literal and an integer key (0, 3, 10, 12 or 15).
 * ResolveTokenKind turns a prefix, category, qualified flag and name into one of 34 kinds, and
 * ExpandTokenText has a case for each of those kinds, so its result can be expanded without an
 * exception. ClassifyToken and GetKeywordText work in the same way over six kinds, and
 * GetSymbolText covers seven more. The name tables used by ResolveTokenKind live in static fields
 * of FunctionTable and are shared across calls. Unsupported kinds or text raise RecordException
 * with ErrorCode.InvalidValue.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{
   /// <summary>
   /// Sets an opening and a closing text for a kind, with both looked up under key 0. Kinds in one
   /// group get the same pair, so the pair alone cannot tell which kind in the group produced it.
   /// </summary>
   internal static void ExpandTokenText(TokenKind3 kind, out string openText, out string closeText)
   {
    // The 34 kinds in these seven groups are exactly the kinds that ResolveTokenKind can return,
    // including None.
    switch (kind)
    {
      case TokenKind3.BottomRight:
      case TokenKind3.InsideEnd:
      case TokenKind3.OutsideRight:
      case TokenKind3.EdgeRight:
      case TokenKind3.Millions:
        openText = RecordTableEnumerator.GetString("J", 0);
        closeText = RecordTableEnumerator.GetString("V", 0);
        return;
      case TokenKind3.AutoTextPosition:
      case TokenKind3.Center:
      case TokenKind3.TopRight:
      case TokenKind3.BottomLeft:
      case TokenKind3.Billions:
        openText = RecordTableEnumerator.GetString("+", 0);
        closeText = RecordTableEnumerator.GetString("V", 0);
        return;
      case TokenKind3.OutsideEnd:
      case TokenKind3.InsideBase:
      case TokenKind3.Minimum:
      case TokenKind3.TopLeft:
      case TokenKind3.Trilion:
        openText = RecordTableEnumerator.GetString("B", 0);
        closeText = RecordTableEnumerator.GetString("%", 0);
        return;
      case TokenKind3.BinSize:
      case TokenKind3.OutsideTop:
      case TokenKind3.SeriesLine:
      case TokenKind3.EdgeTop:
      case TokenKind3.None:
        openText = RecordTableEnumerator.GetString("x", 0);
        closeText = RecordTableEnumerator.GetString("y", 0);
        return;
      case TokenKind3.BinCount:
      case TokenKind3.OutsideBottom:
      case TokenKind3.InsideLeft:
      case TokenKind3.EdgeBottom:
      case TokenKind3.Custom:
        openText = RecordTableEnumerator.GetString("\x1E", 0);
        closeText = RecordTableEnumerator.GetString("U", 0);
        return;
      case TokenKind3.InsideTop:
      case TokenKind3.OutsideLeft:
      case TokenKind3.InsideRight:
      case TokenKind3.EdgeLeft:
      case TokenKind3.Thousands:
        openText = RecordTableEnumerator.GetString("i", 0);
        closeText = RecordTableEnumerator.GetString("", 0);
        return;
      case TokenKind3.InsideBottom:
      case TokenKind3.Maximum:
      case TokenKind3.LeftCenter:
      case TokenKind3.AutoFormat:
        openText = RecordTableEnumerator.GetString("4", 0);
        closeText = RecordTableEnumerator.GetString("T", 0);
        return;
      // Any kind outside the seven groups, such as Left or Hundreds, lands here.
      default:
        throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("®", 0));
    }
   }

   /// <summary>
   /// Returns BottomRight for every input it does not recognise, so callers never get an exception
   /// or null from it.
   /// </summary>
   internal static TokenKind3 ResolveTokenKind(string prefix, string category, bool qualified, string name)
   {
    int key = 10;
    // The flag picks the first kind of each pair returned below. If prefix does not match, the
    // second kind is used.
    bool flag = prefix == RecordTableEnumerator.GetString("4", key);
    int index;
    // In qualified mode the category picks a branch, and the name is then looked up in that
    // branch's eight-entry table.
    if (qualified)
    {
      if (category == RecordTableEnumerator.GetString("4", key))
      {
        // The null check must come before the lookup, because Dictionary.TryGetValue throws
        // ArgumentNullException on a null key.
        if (name == null)
          return TokenKind3.BottomRight;
        // The table is built on first use and stored in a static field, so later calls reuse it.
        if (FunctionTable.OperatorTable == null)
        {
          // The collection initializer calls Add, which throws if two of the eight decoded keys
          // are equal, so they must be distinct.
          FunctionTable.OperatorTable = new Dictionary<string, int>(8)
          {
            { RecordTableEnumerator.GetString("\r", key), 0 },
            { RecordTableEnumerator.GetString("\x0012", key), 1 },
            { RecordTableEnumerator.GetString("\x0018", key), 2 },
            { RecordTableEnumerator.GetString("\x001C", key), 3 },
            { RecordTableEnumerator.GetString("\x0013", key), 4 },
            { RecordTableEnumerator.GetString("\x0019", key), 5 },
            { RecordTableEnumerator.GetString("\x001D", key), 6 },
            { RecordTableEnumerator.GetString("\x0014", key), 7 }
          };
        }
        if (!FunctionTable.OperatorTable.TryGetValue(name, out index))
          return TokenKind3.BottomRight;
        // Indices fall into four bands: 0, then 1–3, then 4, then 5–7. For example, a name that
        // maps to 2 returns Maximum, just like 1 or 3.
        switch (index)
        {
          case 0:
            return TokenKind3.InsideBottom;
          case 1:
          case 2:
          case 3:
            return TokenKind3.Maximum;
          case 4:
            return TokenKind3.LeftCenter;
          case 5:
          case 6:
          case 7:
            return TokenKind3.AutoFormat;
        }
        // C# needs a return on this path. The table only yields 0–7, and all of those are handled
        // above.
        return TokenKind3.BottomRight;
      }
      if (category == RecordTableEnumerator.GetString("W", key))
      {
        if (name == null)
          return TokenKind3.BottomRight;
        if (FunctionTable.PositionTable == null)
        {
          FunctionTable.PositionTable = new Dictionary<string, int>(8)
          {
            { RecordTableEnumerator.GetString("\r", key), 0 },
            { RecordTableEnumerator.GetString("\x0012", key), 1 },
            { RecordTableEnumerator.GetString("\x0018", key), 2 },
            { RecordTableEnumerator.GetString("\x001C", key), 3 },
            { RecordTableEnumerator.GetString("\x0013", key), 4 },
            { RecordTableEnumerator.GetString("\x0019", key), 5 },
            { RecordTableEnumerator.GetString("\x001D", key), 6 },
            { RecordTableEnumerator.GetString("\x0014", key), 7 }
          };
        }
        if (!FunctionTable.PositionTable.TryGetValue(name, out index))
          return TokenKind3.BottomRight;
        // Example: a name that maps to 6 returns None when the prefix matches, and Millions when
        // it does not.
        switch (index)
        {
          case 0:
            return flag ? TokenKind3.OutsideTop : TokenKind3.InsideEnd;
          case 1:
          case 2:
          case 3:
            return flag ? TokenKind3.SeriesLine : TokenKind3.OutsideRight;
          case 4:
            return flag ? TokenKind3.EdgeTop : TokenKind3.EdgeRight;
          case 5:
          case 6:
          case 7:
            return flag ? TokenKind3.None : TokenKind3.Millions;
        }
        return TokenKind3.BottomRight;
      }
      if (category == RecordTableEnumerator.GetString("4", key))
      {
        if (name == null)
          return TokenKind3.BottomRight;
        if (FunctionTable.NameTable2 == null)
        {
          FunctionTable.NameTable2 = new Dictionary<string, int>(8)
          {
            { RecordTableEnumerator.GetString("\r", key), 0 },
            { RecordTableEnumerator.GetString("\x0012", key), 1 },
            { RecordTableEnumerator.GetString("\x0018", key), 2 },
            { RecordTableEnumerator.GetString("\x001C", key), 3 },
            { RecordTableEnumerator.GetString("\x0013", key), 4 },
            { RecordTableEnumerator.GetString("\x0019", key), 5 },
            { RecordTableEnumerator.GetString("\x001D", key), 6 },
            { RecordTableEnumerator.GetString("\x0014", key), 7 }
          };
        }
        if (!FunctionTable.NameTable2.TryGetValue(name, out index))
          return TokenKind3.BottomRight;
        switch (index)
        {
          case 0:
            return flag ? TokenKind3.OutsideLeft : TokenKind3.InsideBase;
          case 1:
          case 2:
          case 3:
            return flag ? TokenKind3.InsideRight : TokenKind3.Minimum;
          case 4:
            return flag ? TokenKind3.EdgeLeft : TokenKind3.TopLeft;
          case 5:
          case 6:
          case 7:
            return flag ? TokenKind3.Thousands : TokenKind3.Trilion;
        }
        return TokenKind3.BottomRight;
      }
      if (category == RecordTableEnumerator.GetString("W", key))
      {
        if (name == null)
          return TokenKind3.BottomRight;
        if (FunctionTable.ReferenceTable == null)
        {
          FunctionTable.ReferenceTable = new Dictionary<string, int>(8)
          {
            { RecordTableEnumerator.GetString("\r", key), 0 },
            { RecordTableEnumerator.GetString("\x0012", key), 1 },
            { RecordTableEnumerator.GetString("\x0018", key), 2 },
            { RecordTableEnumerator.GetString("\x001C", key), 3 },
            { RecordTableEnumerator.GetString("\x0013", key), 4 },
            { RecordTableEnumerator.GetString("\x0019", key), 5 },
            { RecordTableEnumerator.GetString("\x001D", key), 6 },
            { RecordTableEnumerator.GetString("\x0014", key), 7 }
          };
        }
        if (!FunctionTable.ReferenceTable.TryGetValue(name, out index))
          return TokenKind3.BottomRight;
        switch (index)
        {
          case 0:
            return flag ? TokenKind3.OutsideBottom : TokenKind3.Center;
          case 1:
          case 2:
          case 3:
            return flag ? TokenKind3.InsideLeft : TokenKind3.TopRight;
          case 4:
            return flag ? TokenKind3.EdgeBottom : TokenKind3.BottomLeft;
          case 5:
          case 6:
          case 7:
            return flag ? TokenKind3.Custom : TokenKind3.Billions;
        }
        return TokenKind3.BottomRight;
      }
      return TokenKind3.BottomRight;
    }
    // In unqualified mode the name is ignored and only the category and the prefix flag decide the
    // result.
    if (category == null)
      return TokenKind3.BottomRight;
    // With no prefix match this branch returns BottomRight, which is the same value as the
    // fallback.
    if (category == RecordTableEnumerator.GetString("4", key))
      return flag ? TokenKind3.BinSize : TokenKind3.BottomRight;
    if (category == RecordTableEnumerator.GetString("W", key))
      return flag ? TokenKind3.InsideTop : TokenKind3.OutsideEnd;
    if (category == RecordTableEnumerator.GetString("4", key))
      return flag ? TokenKind3.BinCount : TokenKind3.AutoTextPosition;
    // A category that matches none of the checks falls back to BottomRight.
    return TokenKind3.BottomRight;
   }

   /// <summary>
   /// Maps the six position kinds to keyword text under key 12. Left/Bottom, Top/Inside and
   /// Right/Outside each share one string, and any other kind throws.
   /// </summary>
   internal static string GetKeywordText(TokenKind3 kind)
   {
    int key = 12;
    switch (kind)
    {
      case TokenKind3.Left:
      case TokenKind3.Bottom:
        return RecordTableEnumerator.GetString("", key);
      case TokenKind3.Top:
      case TokenKind3.Inside:
        return RecordTableEnumerator.GetString("", key);
      case TokenKind3.Right:
      case TokenKind3.Outside:
        return RecordTableEnumerator.GetString("", key);
      default:
        throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("", key));
    }
   }

   /// <summary>
   /// Matches text against three strings under key 3. For each match, alternate picks the second
   /// kind of the pair, so the pairs are Left/Bottom, Top/Inside and Right/Outside.
   /// </summary>
   internal static TokenKind3 ClassifyToken(string text, bool alternate)
   {
    int key = 3;
    if (text != null)
    {
      if (text == RecordTableEnumerator.GetString("", key))
        return alternate ? TokenKind3.Bottom : TokenKind3.Left;
      if (text == RecordTableEnumerator.GetString("", key))
        return alternate ? TokenKind3.Inside : TokenKind3.Top;
      if (text == RecordTableEnumerator.GetString("", key))
        return alternate ? TokenKind3.Outside : TokenKind3.Right;
    }
    // Null text and text that matches none of the three strings both end here, as a
    // RecordException rather than a NullReferenceException.
    throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("", key));
   }

   /// <summary>
   /// Maps seven magnitude kinds to three strings under key 15. Hundreds, TenMillions and
   /// HundredBillions share one string, TenThousands and HundredMillions another, and
   /// HundredThousands and TenBillions the third.
   /// </summary>
   internal static string GetSymbolText(TokenKind3 kind)
   {
    int index = 15;
    switch (kind)
    {
      case TokenKind3.Hundreds:
      case TokenKind3.TenMillions:
      case TokenKind3.HundredBillions:
        return RecordTableEnumerator.GetString("", index);
      case TokenKind3.TenThousands:
      case TokenKind3.HundredMillions:
        return RecordTableEnumerator.GetString("", index);
      case TokenKind3.HundredThousands:
      case TokenKind3.TenBillions:
        return RecordTableEnumerator.GetString("", index);
      // Every other kind throws, including Thousands, Millions and Billions, which ExpandTokenText
      // does handle.
      default:
        throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("", index));
    }
   }
}
