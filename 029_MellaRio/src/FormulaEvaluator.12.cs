/*
 * Evaluates several spreadsheet-style functions for one cell. Each method first checks how many
 * arguments the node has, and throws a RecordException naming the sheet and cell address if the
 * count is wrong. It then evaluates the argument subtrees with Evaluate against the same cell. The
 * numeric wrappers convert each argument with FormatCellText, using the book model's conversion
 * flag, and return the first converted value that isn't a double, so later arguments are never
 * evaluated. The rest handle rounding chosen by a mode, ASCII proper-casing, text repetition with
 * a length cap, and a logical OR that also walks nested arrays.
 */
using System;

internal partial class FormulaEvaluator
{
  /// <summary>
  /// Arguments are evaluated left to right and the second is skipped once the first converts to a
  /// non-double, which is then returned as-is; only two doubles reach ValueComparer2.Calculate.
  /// </summary>
  private object EvaluateTwoArgsWithDoubleResult(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count != 2)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    object obj1 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[0], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj1 is double))
      return obj1;
    double x = (double) obj1;
    object obj2 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[1], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj2 is double))
      return obj2;
    double y = (double) obj2;
    return ValueComparer2.Calculate(x, y);
  }

  /// <summary>
  /// Same checks and short-circuit order as the method above, ending in ValueComparer2.CalculateAlt
  /// instead of Calculate.
  /// </summary>
  private object EvaluateTwoArgsWithDoubleResultAlt(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count != 2)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    object obj1 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[0], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj1 is double))
      return obj1;
    double x = (double) obj1;
    object obj2 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[1], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj2 is double))
      return obj2;
    double y = (double) obj2;
    return ValueComparer2.CalculateAlt(x, y);
  }

  /// <summary>
  /// Three-argument version of the same pattern, where any non-double result stops evaluation of
  /// the remaining arguments.
  /// </summary>
  private object EvaluateThreeArgsWithDoubleResult(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count != 3)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    object obj1 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[0], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj1 is double))
      return obj1;
    double x = (double) obj1;
    object obj2 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[1], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj2 is double))
      return obj2;
    double y = (double) obj2;
    object obj3 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[2], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj3 is double))
      return obj3;
    double z = (double) obj3;
    return ValueComparer2.Calculate(x, y, z);
  }

  private object EvaluateThreeArgsWithDoubleResultAlt(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count != 3)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    object obj1 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[0], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj1 is double))
      return obj1;
    double x = (double) obj1;
    object obj2 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[1], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj2 is double))
      return obj2;
    double y = (double) obj2;
    object obj3 = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2) node.Arguments()[2], cell), this.Context.BookModel().ConversionFlag());
    if (!(obj3 is double))
      return obj3;
    double z = (double) obj3;
    return ValueComparer2.CalculateAlt(x, y, z);
  }

  /// <summary>
  /// Both arguments are evaluated raw, without FormatCellText, so conversion is left to the callee.
  /// A jagged array in the first argument goes whole to ApplyOperationByMode with the same mode;
  /// otherwise -1, 0 and 1 pick the scalar helper and any other mode yields null.
  /// </summary>
  private object EvaluateArrayOrScalar(FormulaNode2 node, Cell3 cell, int mode)
  {
    if (node.Arguments() == null || node.Arguments().Count != 2)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    FormulaNode2 a_0_1 = (FormulaNode2) node.Arguments()[0];
    object obj1 = this.Evaluate(a_0_1, cell);
    FormulaNode2 a_0_2 = (FormulaNode2) node.Arguments()[1];
    object obj2 = this.Evaluate(a_0_2, cell);
    if (obj1 is object[][])
      return JaggedArrayZalnenor.ApplyOperationByMode((object[][]) obj1, obj2, this.Context, mode);
    switch (mode)
    {
      case -1:
        return NumericZalnenor.RoundSignificant(obj1, obj2, this.Context);
      case 0:
        return NumericZalnenor.RoundToDigits(obj1, obj2, this.Context);
      case 1:
        return NumericZalnenor.RoundWithContext(obj1, obj2, this.Context);
      default:
        return null;
    }
  }

  /// <summary>
  /// The flag means "inside a word": the first ASCII letter after a separator is upper-cased and
  /// later letters are lower-cased, so "hELLO wORLD2x" becomes "Hello World2X". Any character other
  /// than A-Z or a-z, including digits and non-ASCII letters, resets the flag.
  /// </summary>
  private object ConvertToProperCase(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count != 1)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    object lhsObj = this.Evaluate((FormulaNode2) node.Arguments()[0], cell);
    object obj1 = CellValueHelpers.ToStringFromArray(lhsObj);
    if (obj1 is ErrorValue2)
      return obj1;
    string x = (string) obj1;
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    bool flag = false;
    int index = 0;
    while (index < x.Length)
    {
      char c = x[index];
      if (c < 'A' || c > 'Z')
      {
        if (c >= 'a' && c <= 'z')
        {
          if (!flag)
          {
            // Subtracting 32 maps ASCII a-z onto A-Z, and adding 32 below does the reverse.
            stringBuilder.Append((char) (c - 32));
            flag = true;
          }
          else
            stringBuilder.Append(c);
        }
        else
        {
          stringBuilder.Append(c);
          flag = false;
        }
      }
      else if (!flag)
      {
        stringBuilder.Append(c);
        flag = true;
      }
      else
        stringBuilder.Append((char) (c + 32));
      ++index;
    }
    return stringBuilder.ToString();
  }

  private object RepeatText(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count != 2)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    FormulaNode2 a_0_1 = (FormulaNode2) node.Arguments()[0];
    object obj1 = this.Evaluate(a_0_1, cell);
    obj1 = CellValueHelpers.ToStringFromArray(obj1);
    if (obj1 is ErrorValue2)
      return obj1;
    FormulaNode2 a_0_2 = (FormulaNode2) node.Arguments()[1];
    object obj3 = this.Evaluate(a_0_2, cell);
    // A null text or a null count gives null rather than an error or an empty string.
    if (obj1 == null || obj3 == null)
      return null;
    obj3 = CellValueHelpers.FormatCellText(obj3, this.Context.BookModel().ConversionFlag());
    if (obj3 is ErrorValue2)
      return obj3;
    // The int cast truncates toward zero, so a count of 2.9 repeats twice and -0.5 becomes 0,
    // which returns the empty string.
    int y = (int) ValueConverter2.ToDouble(obj3);
    if (y == 0)
      return "";
    if (y < 0)
      return ErrorValue2.Value;
    // Widening to long keeps the product from overflowing int. With "abc", a count of 10922 gives
    // 32766 characters and is allowed, while 10923 gives 32769 and returns the value error.
    if ((long) ((string) obj1).Length * y > short.MaxValue)
      return ErrorValue2.Value;
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    for (int index = 0; index < y; ++index)
      stringBuilder.Append((string) obj1);
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Accepts 1 to 255 arguments and returns true as soon as a true boolean, a nonzero number or a
  /// true array element is found. flag1 stays true until some boolean or number has been examined,
  /// so if every argument is null or holds no booleans the result is the value error instead of
  /// false.
  /// </summary>
  private object EvaluateLogicalOr(FormulaNode2 node, Cell3 cell)
  {
    if (node.Arguments() == null || node.Arguments().Count == 0 || node.Arguments().Count > 255)
      throw new RecordException(ErrorCode.WrongArgumentCount, "" + cell.Workbook2().Sheet().Name() + "" + cell.Address());
    bool flag1 = true;
    for (int index1 = 0; index1 < node.Arguments().Count; ++index1)
    {
      FormulaNode2 a_0 = (FormulaNode2) node.Arguments()[index1];
      object obj1 = this.Evaluate(a_0, cell);
      // Null arguments, such as empty references, are skipped and do not clear flag1.
      if (obj1 == null)
        continue;
      if (obj1 is ErrorValue2)
        return obj1;
      TypeCode typeCode = Type.GetTypeCode(obj1.GetType());
      switch (typeCode)
      {
        case TypeCode.Boolean:
          if ((bool) obj1)
          {
            // After a true boolean the remaining arguments are still evaluated, so an error in any
            // of them is returned in place of true.
            for (++index1; index1 < node.Arguments().Count; ++index1)
            {
              object rest = this.Evaluate((FormulaNode2) node.Arguments()[index1], cell);
              if (rest is ErrorValue2)
                return rest;
            }
            return true;
          }
          flag1 = false;
          break;
        case TypeCode.Double:
          // double.Epsilon is the smallest positive double, so any nonzero number counts as true
          // and returns immediately without evaluating later arguments; zero counts as false.
          if (Math.Abs((double) obj1) >= double.Epsilon)
            return true;
          flag1 = false;
          break;
        case TypeCode.String:
          // A text value returned directly by an argument makes the whole OR fail with the value
          // error.
          return ErrorValue2.Value;
        default:
          // Array elements are searched one level of nesting deep. Only bool elements count, so
          // numbers and text inside arrays are ignored and leave flag1 unchanged.
          if (obj1 is Array)
          {
            Array items = (Array) obj1;
            for (int index2 = 0; index2 < items.Length; ++index2)
            {
              object obj2 = items.GetValue(index2);
              if (obj2 is Array)
              {
                Array inner = (Array) obj2;
                for (int index3 = 0; index3 < inner.Length; ++index3)
                {
                  object obj3 = inner.GetValue(index3);
                  if (obj3 is bool)
                  {
                    if ((bool) obj3)
                      return true;
                    flag1 = false;
                  }
                }
              }
              else if (obj2 is bool)
              {
                if ((bool) obj2)
                  return true;
                flag1 = false;
              }
            }
          }
          break;
      }
    }
    // For example, OR(FALSE, empty) reaches here with flag1 false and returns false, while
    // OR(empty) returns the value error.
    if (flag1)
      return ErrorValue2.Value;
    return false;
  }
}
