/*
 * Evaluates formula parse-tree nodes for text concatenation and for functions that take a
 * reference, and decodes address tokens from their byte payloads. ConcatenateOperands and the two
 * Resolve methods evaluate children through EvaluateToken against the given cell. They pass any
 * ErrorValue2 result straight back and otherwise accept or reject values by their runtime type.
 * IsEmptyReference looks only at a node's ancestors. ReadAddressParts reads only a node's payload
 * bytes, the sheet context and the cell's position.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
  private object ConcatenateOperands(DocumentNode node, Cell cell)
  {
    StringBuilder stringBuilder = new StringBuilder();
    // Children are evaluated left to right, and the first ErrorValue2 becomes the whole result, so
    // later children are never evaluated; null values add nothing.
    for (int index = 0; index < node.Children().Count; ++index)
    {
      object value = this.EvaluateToken((DocumentNode) node.Children()[index], cell);
      if (value == null)
        continue;
      if (value is ErrorValue2)
        return value;
      TypeCode typeCode = Type.GetTypeCode(value.GetType());
      if (typeCode == TypeCode.Boolean)
      {
        if ((bool) value)
          stringBuilder.Append(RecordTableEnumerator.GetString("", 1));
        else
          stringBuilder.Append(RecordTableEnumerator.GetString("", 1));
        continue;
      }
      switch (typeCode)
      {
        case TypeCode.String:
          stringBuilder.Append(value.ToString());
          continue;
        // DateTime values are appended as serial numbers that follow the document's 1904 date
        // setting, not as their ToString text.
        case TypeCode.DateTime:
          double num = FormatDetector.ToSerialDate((DateTime) value, this.Context.Document().Uses1904Dates());
          stringBuilder.Append(num);
          continue;
        default:
          stringBuilder.Append(value.ToString());
          continue;
      }
    }
    // A node with no children yields an empty string.
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Returns true as soon as any ancestor's name equals the looked-up string; the node itself is
  /// not checked, ancestors with null names are skipped, and reaching the root gives false.
  /// </summary>
  private bool IsEmptyReference(DocumentNode node)
  {
    bool flag = false;
    for (DocumentNode parent = node.Parent(); parent != null; parent = parent.Parent())
    {
      string str;
      if ((str = parent.Name()) == null)
        continue;
      if (!(str == RecordTableEnumerator.GetString("", 5)))
        continue;
      flag = true;
      break;
    }
    return flag;
  }

  private object ResolveOperand2(DocumentNode node, Cell cell)
  {
    // Exactly one child is required; otherwise a CriteriaException carrying the worksheet name and
    // cell address is thrown.
    if (node.Children() == null || node.Children().Count != 1)
      throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.GetString("", 7) + cell.Context().Worksheet().Name() + RecordTableEnumerator.GetString("", 7) + cell.Address());
    DocumentNode child = (DocumentNode) node.Children()[0];
    // A payload longer than one byte whose first byte is 30 or 31 gives 1.0 without evaluating the
    // child.
    if (child.Payload() != null && child.Payload().Length > 1)
    {
      byte tokenType = child.Payload()[0];
      if (tokenType == 30 || tokenType == 31)
        return 1.0;
    }
    object value = this.EvaluateToken(child, cell);
    if (value is ErrorValue2)
      return value;
    // An array counts as its total element count across all dimensions, so a 2 by 3 array gives
    // 6.0; values that are not errors, arrays or doubles give ErrorValue2.Value.
    if (value is Array array)
      return (double) array.Length;
    if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
      return value;
    return ErrorValue2.Value;
  }

  private object ResolveReference(DocumentNode node, Cell cell)
  {
    // With no children the result comes from the calling cell, converting its zero-based position
    // to one-based: row index 4 gives 5.0 when the name matches, otherwise the column is used;
    // with no cell the result is 1.0.
    if (node.Children() == null || node.Children().Count == 0)
    {
      if (cell == null)
        return 1.0;
      if (node.Name() == RecordTableEnumerator.GetString("", 16))
        return (double) (cell.Row() + 1);
      return (double) (cell.Column() + 1);
    }
    if (node.Children().Count > 1)
      throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.GetString("", 16) + cell.Context().Worksheet().Name() + RecordTableEnumerator.GetString("", 16) + cell.Address());
    DocumentNode child = (DocumentNode) node.Children()[0];
    if (child.Payload() != null)
    {
      byte tokenType = child.Payload()[0];
      // These first-byte token types are rejected before evaluation.
      if (tokenType == 23 || tokenType == 29 || tokenType == 30 || tokenType == 31)
        throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.GetString("", 16) + cell.Context().Worksheet().Name() + RecordTableEnumerator.GetString("", 16) + cell.Address());
    }
    object value = this.EvaluateToken(child, cell);
    if (value is ErrorValue2)
      return value;
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    // Doubles and arrays are returned unchanged.
    if (typeCode == TypeCode.Double)
      return value;
    if (value is Array)
      return value;
    return ErrorValue2.Value;
  }

  /// <summary>
  /// Returns two position values read from the payload, then the first and last sheet indexes, or
  /// null for token types not listed or a name without a resolved range.
  /// </summary>
  private int[] ReadAddressParts(DocumentNode node, Cell cell)
  {
    int[] result = null;
    // By default the last sheet is the cell's worksheet index (0 without a cell) and the first
    // sheet is the active sheet index.
    int lastSheet = 0;
    if (cell != null)
      lastSheet = cell.Context().Worksheet().Index();
    int firstSheet = this.Context.Sheets().ActiveSheetIndex();
    int row = 0;
    int column = 0;
    if (cell != null)
    {
      row = cell.Row();
      column = cell.Column();
    }
    // Each case group lists three codes 32 apart, all decoded the same way.
    byte tokenType = node.Payload()[0];
    switch (tokenType)
    {
      case 35:
      case 67:
      case 99:
        // The name index in bytes 1-2 is one-based, hence the subtraction.
        CellRecord record = this.Context.Sheets().Names().GetItem(BitConverter.ToUInt16(node.Payload(), 1) - 1);
        CellRange6 range = record.ResolveRange;
        if (range == null)
          return null;
        result = new int[4]
        {
          range.FirstColumn,
          range.FirstRow,
          firstSheet,
          range.SheetData().Index()
        };
        break;
      case 36:
      case 68:
      case 100:
        result = new int[4]
        {
          BitConverter.ToUInt16(node.Payload(), 1),
          node.Payload()[3],
          firstSheet,
          lastSheet
        };
        break;
      case 37:
      case 69:
      case 101:
        result = new int[4]
        {
          BitConverter.ToUInt16(node.Payload(), 1),
          node.Payload()[5],
          firstSheet,
          lastSheet
        };
        break;
      case 44:
      case 76:
      case 108:
        result = new int[4]
        {
          ExternalReferenceFormatter.ReadRelativeInt16(node.Payload(), 1, row, node.Payload()[4]),
          ExternalReferenceFormatter.ReadRelativeByte(node.Payload(), 3, column, node.Payload()[4]),
          firstSheet,
          lastSheet
        };
        break;
      case 45:
      case 77:
      case 109:
        result = new int[4]
        {
          ExternalReferenceFormatter.ReadRelativeInt16(node.Payload(), 1, row, node.Payload()[6]),
          ExternalReferenceFormatter.ReadRelativeByte(node.Payload(), 5, column, node.Payload()[6]),
          firstSheet,
          lastSheet
        };
        break;
      case 58:
      case 90:
      case 122:
        result = new int[4];
        // The external-sheet index replaces both default sheet values with that entry's first and
        // last sheets.
        int externIndex = BitConverter.ToUInt16(node.Payload(), 1);
        firstSheet = this.Context.Sheets().ExternSheets().GetFirstSheet(externIndex);
        lastSheet = this.Context.Sheets().ExternSheets().GetLastSheet(externIndex);
        result[0] = BitConverter.ToUInt16(node.Payload(), 3);
        result[1] = node.Payload()[5];
        result[2] = firstSheet;
        result[3] = lastSheet;
        break;
      case 59:
      case 91:
      case 123:
        result = new int[4];
        int externAreaIndex = BitConverter.ToUInt16(node.Payload(), 1);
        firstSheet = this.Context.Sheets().ExternSheets().GetFirstSheet(externAreaIndex);
        lastSheet = this.Context.Sheets().ExternSheets().GetLastSheet(externAreaIndex);
        result[0] = BitConverter.ToUInt16(node.Payload(), 3);
        result[1] = node.Payload()[7];
        result[2] = firstSheet;
        result[3] = lastSheet;
        break;
    }
    return result;
  }
}
