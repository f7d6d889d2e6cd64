/*
 * Evaluates spreadsheet functions for the evaluator: a remainder whose sign follows the divisor,
 * rounding to the nearest multiple, text length, and taking the start, end or middle of a text.
 * Each method checks the node's child count and throws CriteriaException with InvalidArgumentCount
 * when it is wrong. It then evaluates children through EvaluateToken against the given cell.
 * Numbers pass through FormulaHelper.ParseNumericText using the document's xip() value, and an
 * ErrorValue2 from an argument is returned as the result instead of being thrown. The inBytes flag
 * routes text work to DoubleByteText, which counts bytes instead of characters.
 */
using System;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Data;
using Microsoft.Win32;
using System.Windows;

internal partial class FormulaEvaluator3 {
  /// <summary>
  /// Returns a remainder carrying the divisor's sign. Both children are evaluated before any null
  /// check.
  /// </summary>
  private object EvaluateArithmetic(DocumentNode node, Cell cell) {
    int key = 18;
    // A wrong argument count is a thrown exception, not an ErrorValue2 result. The message joins
    // text from RecordTableEnumerator.b with the cell's context and address.
    if (node.Children() == null || node.Children().Count != 2) {
      throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) +
       cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
    }
    object dividend = EvaluateToken((DocumentNode)node.Children()[0], cell);
    object divisor = EvaluateToken((DocumentNode)node.Children()[1], cell);
    // The divisor is checked first, so when both arguments are null the result is DivideByZero,
    // not 0.
    if (divisor == null) {
      return ErrorValue2.DivideByZero;
    }
    if (dividend == null) {
      return 0d;
    }
    dividend = FormulaHelper.ParseNumericText(dividend, Context.Document().xip());
    divisor = FormulaHelper.ParseNumericText(divisor, Context.Document().xip());
    // After parsing, any value that is not a double (for example an ErrorValue2 or unparsable
    // text) is returned unchanged, with the dividend taking precedence.
    if (!(dividend is double)) {
      return dividend;
    }
    if (!(divisor is double)) {
      return divisor;
    }
    double number = (double)dividend;
    double modulus = (double)divisor;
    // No positive double is smaller than double.Epsilon, so this test is true only for zero.
    if (Math.Abs(modulus) < double.Epsilon) {
      return ErrorValue2.DivideByZero;
    }
    if (Math.Abs(number) < double.Epsilon) {
      return 0d;
    }
    // C# % takes the dividend's sign. For example, -7 % 3 gives -1. The signs differ, so 3 is
    // added and the result is 2. Likewise 7 % -3 gives 1 and becomes -2.
    double result = number % modulus;
    if (result != 0d && Math.Sign(number) != Math.Sign(modulus)) {
      result += modulus;
    }
    return result;
  }

  /// <summary>
  /// Rounds the number to the nearest multiple of the second argument, with halves rounding away
  /// from zero.
  /// </summary>
  private object EvaluateMultipleRound(DocumentNode node, Cell cell) {
    int key = 11;
    if (node.Children() == null || node.Children().Count != 2) {
      throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) +
       cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
    }
    object numberValue = EvaluateToken((DocumentNode)node.Children()[0], cell);
    numberValue = FormulaHelper.ParseNumericText(numberValue, Context.Document().xip());
    if (numberValue is ErrorValue2) {
      return numberValue;
    }
    object multipleValue = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[1], cell), Context.Document().xip());
    if (multipleValue is ErrorValue2) {
      return multipleValue;
    }
    double number = (double)numberValue;
    double multiple = (double)multipleValue;
    // A zero number or a zero multiple both give 0 before the sign test, so no division by zero
    // happens.
    if (number == 0d) {
      return 0d;
    }
    if (multiple == 0d) {
      return 0d;
    }
    // A number and multiple of opposite signs are rejected with ErrorValue2.Number.
    if (number * multiple < 0d) {
      return ErrorValue2.Number;
    }
    // Same signs make the quotient positive, so adding .5 and truncating rounds half up. For
    // example, 7 and 2 give 3.5 + .5, which is 4, so the result is 8. And 10 and 3 give about
    // 3.83, which is 3, so the result is 9.
    int count = (int)(number / multiple + .5);
    return multiple * count;
  }

  /// <summary>
  /// Builds a new LookupFunction on each call, sharing this evaluator and Context, and returns
  /// whatever it produces.
  /// </summary>
  private object EvaluateViaHelper(DocumentNode node, Cell cell) {
    LookupFunction lookup = new LookupFunction(this, Context);
    return lookup.Evaluate(node, cell);
  }

  /// <summary>
  /// Returns the length of the argument's text as a double, counting characters, or bytes when
  /// inBytes is true. An array result gives a jagged array of lengths instead.
  /// </summary>
  private object EvaluateArrayToNumbers(DocumentNode node, Cell cell, bool inBytes) {
    int key = 5;
    if (node.Children() == null || node.Children().Count != 1) {
      throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) +
       cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
    }
    object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
    if (value == null) {
      return 0d;
    }
    if (value is ErrorValue2) {
      return value;
    }
    // The array is taken as rows of inner arrays. A null row is skipped, which leaves that row
    // null in the result, and a null item counts as length 0.
    if (value is Array) {
      Array rows = (Array)value;
      object[][] result = new object[rows.Length][];
      for (int row = 0; row < rows.Length; row++) {
        Array items = (Array)rows.GetValue(row);
        if (items == null) {
          continue;
        }
        result[row] = new object[items.Length];
        for (int column = 0; column < items.Length; column++) {
          object item = items.GetValue(column);
          if (item == null) {
            result[row][column] = 0d;
          } else if (!inBytes) {
            result[row][column] = (double)item.ToString().Length;
          } else {
            result[row][column] = (double)DoubleByteText.ByteLength(item.ToString());
          }
        }
      }
      return result;
    }
    // A DateTime is first turned into its serial number, so the length measured is that of the
    // serial value's text, not a formatted date.
    if (value is DateTime) {
      value = FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
    }
    string text = value.ToString();
    if (!inBytes) {
      return (double)text.Length;
    }
    return (double)DoubleByteText.ByteLength(text);
  }

  /// <summary>
  /// With one argument, returns the first character (or LeftByte). With two, returns the first
  /// count characters.
  /// </summary>
  private object EvaluateLeft(DocumentNode node, Cell cell, bool inBytes) {
    int key = 3;
    if (node.Children() == null || (node.Children().Count != 1 && node.Children().Count != 2)) {
      throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) +
       cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
    }
    int argumentCount = node.Children().Count;
    if (argumentCount == 1) {
      object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
      value = FormulaHelper.ToStringValue(value);
      if (value is ErrorValue2) {
        return value;
      }
      string text = value.ToString();
      if (inBytes) {
        return DoubleByteText.LeftByte(text);
      }
      if (text.Length < 1) {
        return "";
      }
      return text.Substring(0, 1);
    }
    // The text is checked for an error before the count is evaluated, so an error in the text wins
    // over an error in the count.
    object source = EvaluateToken((DocumentNode)node.Children()[0], cell);
    source = FormulaHelper.ToStringValue(source);
    if (source is ErrorValue2) {
      return source;
    }
    object countValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
    countValue = FormulaHelper.ParseNumericText(countValue, Context.Document().xip());
    if (countValue is ErrorValue2) {
      return countValue;
    }
    string sourceText = source.ToString();
    // The count is truncated toward zero, so 2.9 takes 2 characters.
    int count = (int)ValueConverter.ToDouble(countValue);
    // In byte mode the count goes to LeftBytes before the negative check below, so that helper
    // decides how a negative count behaves.
    if (inBytes) {
      return DoubleByteText.LeftBytes(sourceText, count);
    }
    if (count < 0) {
      return ErrorValue2.Value;
    }
    // A count at or past the length returns the whole text. For example, "hello" with 10 gives
    // "hello", and with 3 gives "hel".
    if (count >= sourceText.Length) {
      return sourceText;
    }
    return sourceText.Substring(0, count);
  }

  /// <summary>
  /// Mirrors EvaluateLeft but takes characters from the end of the text.
  /// </summary>
  private object EvaluateRight(DocumentNode node, Cell cell, bool inBytes) {
    int key = 8;
    if (node.Children() == null || (node.Children().Count != 1 && node.Children().Count != 2)) {
      throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) +
       cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
    }
    int argumentCount = node.Children().Count;
    if (argumentCount == 1) {
      object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
      value = FormulaHelper.ToStringValue(value);
      if (value is ErrorValue2) {
        return value;
      }
      string text = value.ToString();
      if (inBytes) {
        return DoubleByteText.RightByte(text);
      }
      if (text.Length <= 0) {
        return "";
      }
      return text.Substring(text.Length - 1, 1);
    }
    object source = EvaluateToken((DocumentNode)node.Children()[0], cell);
    source = FormulaHelper.ToStringValue(source);
    if (source is ErrorValue2) {
      return source;
    }
    // This is a direct cast, where EvaluateLeft uses ToString, so it relies on ToStringValue
    // returning a string for non-error values.
    string sourceText = (string)source;
    object countValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
    countValue = FormulaHelper.ParseNumericText(countValue, Context.Document().xip());
    if (countValue is ErrorValue2) {
      return countValue;
    }
    int count = (int)ValueConverter.ToDouble(countValue);
    if (inBytes) {
      return DoubleByteText.RightBytes(sourceText, count);
    }
    if (count < 0) {
      return ErrorValue2.Value;
    }
    if (count >= sourceText.Length) {
      return sourceText;
    }
    // For example, "hello" with count 2 starts at index 3 and gives "lo".
    return sourceText.Substring(sourceText.Length - count, count);
  }

  /// <summary>
  /// Extracts length characters starting at a one-based position.
  /// </summary>
  private object EvaluateMid(DocumentNode node, Cell cell, bool inBytes) {
    int key = 16;
    if (node.Children() == null || node.Children().Count != 3) {
      throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) +
       cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
    }
    object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
    object startValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
    object lengthValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
    // A null start or length gives the Value error even when the text itself is null.
    if (startValue == null) {
      return ErrorValue2.Value;
    }
    if (lengthValue == null) {
      return ErrorValue2.Value;
    }
    if (value == null) {
      return "";
    }
    if (value is ErrorValue2) {
      return value;
    }
    // An array is accepted only as one row holding one item, and that item is then used as the
    // text.
    if (value is Array) {
      Array items = (Array)value;
      if (items.Length > 1) {
        return ErrorValue2.Value;
      }
      items = (Array)items.GetValue(0);
      if (items.Length > 1) {
        return ErrorValue2.Value;
      }
      value = items.GetValue(0);
      if (value == null) {
        return "";
      }
    }
    string text;
    if (value is bool) {
      if ((bool)value) {
        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
      } else {
        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
      }
    } else {
      text = value.ToString();
    }
    startValue = FormulaHelper.ParseNumericText(startValue, Context.Document().xip());
    if (!(startValue is double)) {
      return startValue;
    }
    // The start is converted to zero-based, so a start of 0 or below becomes negative and is
    // rejected.
    int start = (int)ValueConverter.ToDouble(startValue) - 1;
    if (start < 0) {
      return ErrorValue2.Value;
    }
    lengthValue = FormulaHelper.ParseNumericText(lengthValue, Context.Document().xip());
    if (!(lengthValue is double)) {
      return lengthValue;
    }
    int length = (int)ValueConverter.ToDouble(lengthValue);
    if (inBytes) {
      // MidBytes receives the original one-based start.
      return DoubleByteText.MidBytes(text, start + 1, length);
    }
    if (length < 0) {
      return ErrorValue2.Value;
    }
    // For example, "spreadsheet" with start 3 and length 4 gives index 2 and "read". With length
    // 20 the end passes the text, so the remainder "readsheet" is returned. A start past the end
    // gives "".
    if (start >= text.Length) {
      return "";
    }
    if (length + start > text.Length) {
      return text.Substring(start);
    }
    return text.Substring(start, length);
  }
}
