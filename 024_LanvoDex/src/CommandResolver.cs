/*
 * Turns a space-separated command string into a function object. The text is split into its
 * non-empty words, and the first word is looked up in a keyword table built on first use. The
 * matching index picks both the wrapper (SequenceCommand, NamedArgument or BinaryExpression2) and
 * the rule object placed inside it, and the full word array is handed to that wrapper. A keyword
 * with no table entry ends in an ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;

internal class CommandResolver : IResourceLocator
{
  public FunctionBase Resolve(string command)
  {
    string[] split = SplitArguments(command);
    string text = split[0];
    if (text != null)
    {
      // The table lives in a static field and is filled only when it is still null, so later calls
      // reuse the same dictionary.
      if (KeywordTable.ᢤ == null)
      {
        KeywordTable.ᢤ = new Dictionary<string, int>(17) {
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 0 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 1 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 2 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 3 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 4 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 5 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 6 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 7 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 8 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 9 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 10 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 11 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 12 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 13 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 14 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 15 },
          { LanvoDex.Actions.PdfNamedAction.b("", 13), 16 }
        };
      }
      int value;
      // Each stored index from 0 to 16 has exactly one case below; a word without an entry skips
      // the switch and falls through to the throw.
      if (KeywordTable.ᢤ.TryGetValue(text, out value))
      {
        // The whole split array, keyword included, is passed on, not just the arguments after it.
        switch (value)
        {
          case 0:
            return new SequenceCommand(split, new sprṄ());
          case 1:
            return new SequenceCommand(split, new OffsetArgumentRule());
          case 2:
            return new SequenceCommand(split, new SizeArgumentRule());
          case 3:
            return new SequenceCommand(split, new RangeArgumentRule());
          case 4:
            return new NamedArgument(split, new AbsoluteValueFunction());
          case 5:
            return new BinaryExpression2(split, new MarginArgumentRule());
          case 6:
            return new SequenceCommand(split, new spr᳖());
          case 7:
            return new BinaryExpression2(split, new CosineProjector());
          case 8:
            return new BinaryExpression2(split, new MaxSelector());
          case 9:
            return new BinaryExpression2(split, new sprᴊ());
          case 10:
            return new SequenceCommand(split, new VectorLength());
          case 11:
            return new SequenceCommand(split, new sprỵ());
          case 12:
            return new SequenceCommand(split, new spr᪲());
          case 13:
            return new BinaryExpression2(split, new AngleArgumentRule());
          case 14:
            return new NamedArgument(split, new sprៅ());
          case 15:
            return new BinaryExpression2(split, new ToggleArgumentRule());
          case 16:
            return new NamedArgument(split, new IdentityConverter());
        }
      }
    }
    // Reached for a keyword not in the table, with that keyword supplied as the format argument of
    // the message.
    throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 13), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 13), (object) text));
  }

  /// <summary>
  /// Explicit interface entry point that forwards to Resolve, so both paths resolve commands
  /// identically.
  /// </summary>
  FunctionBase IResourceLocator.Locate(string command)
  {
    return Resolve(command);
  }

  /// <summary>
  /// Splits on single spaces only, so runs of spaces give extra pieces that RemoveEmpty then
  /// filters.
  /// </summary>
  private static string[] SplitArguments(string command)
  {
    string[] strings = command.Split(new char[1] {' '});
    strings = RemoveEmpty(strings);
    // With no piece left there is no keyword to read, so the call fails here rather than at
    // split[0].
    if (strings.Length == 0)
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 17), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), (object) command));
    return strings;
  }

  /// <summary>
  /// Uses two passes: the first counts the pieces for which sprḬ.ᜋ is false to size the array
  /// exactly, and the second copies those pieces in their original order.
  /// </summary>
  private static string[] RemoveEmpty(string[] parts)
  {
    int length = 0;
    int index1 = 0;
    while (index1 < parts.Length)
    {
      string str1 = parts[index1];
      if (!sprḬ.ᜋ(str1))
        ++length;
      ++index1;
    }
    string[] strArray = new string[length];
    int index2 = 0;
    for (int index3 = 0; index3 < parts.Length; ++index3)
    {
      string str2 = parts[index3];
      if (!sprḬ.ᜋ(str2))
      {
        strArray[index2] = str2;
        ++index2;
      }
    }
    return strArray;
  }
}
