/*
 * Turns one text token into a value for a shared stack: the constructor decides once between a
 * boolean keyword and a number, and each run pushes the stored result.
 */
using System;
using System.Collections.Generic;
using LanvoDex.ColorSpace;

internal class IccColorReader : StackOperation, IStackOperation
{
  private bool isBoolean;
  private bool booleanValue;
  private double numberValue;

  public IccColorReader(string token)
  {
    if (token == PdfICCColor.b("0Ymcf", 12) || token == PdfICCColor.b("zhgsj", 12))
    {
      this.isBoolean = true;
      this.booleanValue = this.MatchesKeyword(token);
      return;
    }
    // Other tokens use the invariant culture, so "1.5" parses under every locale; non-numeric text
    // throws FormatException.
    this.numberValue = this.ParseDouble(token);
  }

  public int ParseInt(string token)
  {
    return int.Parse(token);
  }

  public double ParseDouble(string token)
  {
    return double.Parse(token, System.Globalization.CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// Returns true or false for two exact literals and throws InvalidCastException for anything
  /// else.
  /// </summary>
  public bool MatchesKeyword(string token)
  {
    if (token == PdfICCColor.b("37:f", 5))
      return true;
    if (!(token == PdfICCColor.b("37:", 5)))
      throw new InvalidCastException(PdfICCColor.b("37:f", 5));
    return false;
  }

  public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
  {
    if (this.isBoolean)
      stack.Push(this.booleanValue);
    else
      stack.Push(this.numberValue);
  }
}
