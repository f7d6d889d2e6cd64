/*
 * Parses a space-separated formula string. The first token picks an expression kind and a function
 * object. The full token array, first token included, goes to that expression's constructor. A
 * formula with no tokens, or with an unknown first token, throws ArgumentOutOfRangeException.
 */
using System;

internal class FormulaParser : IExpressionParser
{
  Expression IExpressionParser.Parse(string A_0) => this.Parse(A_0);

  /// <summary>
  /// Names are matched exactly, including case. For example, "ellipse x" becomes a UnaryExpression
  /// with AbsoluteFunction, built from ["ellipse", "x"].
  /// </summary>
  public Expression Parse(string A_0)
  {
    // Index 0 is always present, because SplitFormula throws rather than return an empty array.
    string[] strArray = FormulaParser.SplitFormula(A_0);
    string name = strArray[0];
    switch (name)
    {
      case "square":
        return (Expression) new TernaryExpression(strArray, new MultiplyDivideFunction());
      case "triangle":
        return (Expression) new TernaryExpression(strArray, new AddSubtractFunction());
      case "rectangle":
        return (Expression) new TernaryExpression(strArray, new AddDivideFunction());
      case "roundRectangle":
        return (Expression) new TernaryExpression(strArray, new IfElseFunction());
      case "ellipse":
        return (Expression) new UnaryExpression(strArray, new AbsoluteFunction());
      case "diamond":
        return (Expression) new RangeExpression(strArray, new AngleCalculator());
      case "parallelogram":
        return (Expression) new TernaryExpression(strArray, new CosineArcTangentFunction());
      case "trapezoid":
        return (Expression) new RangeExpression(strArray, new CosineFunction());
      case "doubleWave":
        return (Expression) new RangeExpression(strArray, new MaximumFunction());
      case "wave":
        return (Expression) new RangeExpression(strArray, new MinimumFunction());
      case "plaque":
        return (Expression) new TernaryExpression(strArray, new MagnitudeFunction());
      case "can":
        return (Expression) new TernaryExpression(strArray, new PinFunction());
      case "cube":
        return (Expression) new TernaryExpression(strArray, new SineArcTangentFunction());
      case "bevel":
        return (Expression) new RangeExpression(strArray, new SineFunction());
      case "donut":
        return (Expression) new UnaryExpression(strArray, new SquareRootFunction());
      case "noSmoking":
        return (Expression) new RangeExpression(strArray, new TangentFunction());
      case "blockArc":
        return (Expression) new UnaryExpression(strArray, new ValueFunction());
      default:
        throw new ArgumentOutOfRangeException("shapeType", string.Format("未知的闭合路径形状：{0}", (object) name));
    }
  }

  /// <summary>
  /// Splits only on the space character, so runs of spaces leave empty entries that
  /// RemoveEmptyParts then drops; tabs are not treated as separators. For example, "wave  a b"
  /// gives ["wave", "a", "b"].
  /// </summary>
  private static string[] SplitFormula(string formula)
  {
    string[] parts = formula.Split(new char[] { ' ' });
    parts = FormulaParser.RemoveEmptyParts(parts);
    if (parts.Length == 0)
      throw new ArgumentOutOfRangeException("formula", string.Format("Empty formula: {0}", (object) formula));
    return parts;
  }

  /// <summary>
  /// Makes two passes, one to count and one to copy, so the result has exactly the right size and
  /// keeps the original order. NameComparer.HasText decides which parts are kept.
  /// </summary>
  private static string[] RemoveEmptyParts(string[] parts)
  {
    int count = 0;
    foreach (string part in parts)
    {
      if (NameComparer.HasText(part))
        count++;
    }
    string[] result = new string[count];
    int index = 0;
    foreach (string part in parts)
    {
      if (NameComparer.HasText(part))
        result[index++] = part;
    }
    return result;
  }
}
