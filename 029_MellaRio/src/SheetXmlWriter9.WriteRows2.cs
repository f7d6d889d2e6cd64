/*
 * Writes a worksheet's subtotal records and single cells as XML through an XmlTextWriter, getting
 * every element and attribute name from RecordTableEnumerator.b with a string literal and a
 * per-method integer key. WriteRows2 wraps the qualifying records in two nested elements and
 * stores the outline row count in the afew field before writing them. WriteCell chooses its
 * element name and several attributes by the undo flag, adds value attributes by RecordKind, then
 * hands nested content to WriteTextElement, WriteSeriesElement, WriteSourceElement or
 * WriteFormattingRules. WriteFormattingRules writes one child per conditional value and, only in
 * undo mode, one WriteColumnRange element per color stop.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter9 {

  /// <summary>
  /// When Subtotals2 is empty nothing is written, not even the wrapper elements; otherwise the two
  /// opened elements are closed after the loop, inner first.
  /// </summary>
  internal void WriteRows2(XmlTextWriter writer)
  {
    RecordTable record;
    // Every RecordTableEnumerator.b call in this method passes this key; the other methods pass
    // 12, 18, 14 and 2.
    int key = 8;
    if (this.worksheet.Subtotals2().Count == 0)
      return;
    writer.WriteStartElement(RecordTableEnumerator.b("謤譖譌譌譖謁譑謖譇譂", key));
    writer.WriteAttributeString(RecordTableEnumerator.b("謷謖謳諮", key), RecordTableEnumerator.b("謻諙", key));
    writer.WriteAttributeString(RecordTableEnumerator.b("講謳謖謸", key), RecordTableEnumerator.b("識譴譵", key));
    writer.WriteStartElement(RecordTableEnumerator.b("議譸講譳", key));
    // afew is set before the loop, so any use of it while records are written sees this
    // worksheet's count.
    this.afew = this.CountOutlineRows();
    for (int index = 0; index < this.worksheet.Subtotals2().Count; ++index)
    {
      // Records are fetched by index through amnw, and any record failing
      // ContainsMatchingRecord(true) produces no output.
      record = this.worksheet.Subtotals2().amnw(index);
      if (record.ContainsMatchingRecord(true))
        this.WriteRecordAttributes(writer, record, true);
    }
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Formula cells whose Kind is not Inline are labelled from their Kind; otherwise only Number,
  /// Text, Boolean and Error get a fixed label, and null tells WriteCell to omit the attribute.
  /// </summary>
  private string GetCellTypeName(FormulaCell3 cell)
  {
    int key = 12;
    if (cell.ValueType == RecordKind.Formula && cell.Kind != PhaseKind.Inline)
      return EnumTextConverter2.ToValueKindLabel(cell.Kind);
    switch (cell.ValueType)
    {
      case RecordKind.Number:
        return RecordTableEnumerator.b("識調謵諵識讀議讀議", key);
      case RecordKind.Text:
        return RecordTableEnumerator.b("议譸講譳講譳議", key);
      case RecordKind.Boolean:
        return RecordTableEnumerator.b("譶讁譶讁譶讁譶讁譶讁譶", key);
      case RecordKind.Error:
        return RecordTableEnumerator.b("謷謖謳諮謷讈講讈講", key);
      default:
        return null;
    }
  }

  /// <summary>
  /// Both the first and last coordinates of every range are compared, keeping the smallest; 16383
  /// and 1048575 are the highest zero-based column and row of a 16384 by 1048576 sheet. Example:
  /// one range with FirstX 4, FirstY 2, LastX 9, LastY 5 keeps 4 and 2, giving
  /// ColumnNumberToLetters(2) followed by "5", the row made one-based.
  /// </summary>
  private string GetRangeAddress(RecordTable table)
  {
    RangeBounds bounds;
    int firstColumn = 16383;
    int firstRow = 1048575;
    for (int index = 0; index < table.Ranges.Count; ++index)
    {
      bounds = (RangeBounds) table.Ranges[index];
      if (bounds.FirstX < firstRow)
        firstRow = bounds.FirstX;
      if (bounds.FirstY < firstColumn)
        firstColumn = bounds.FirstY;
      if (bounds.LastX < firstRow)
        firstRow = bounds.LastX;
      if (bounds.LastY < firstColumn)
        firstColumn = bounds.LastY;
    }
    return FormatDetector.ColumnNumberToLetters(firstColumn) + EnumTextConverter2.ToInvariantString(firstRow + 1);
  }

  private void WriteCell(
    XmlTextWriter writer,
    FormulaCell3 cell,
    string name,
    int position,
    bool undo)
  {
    int key = 18;
    RecordKind valueType = cell.ValueType;
    if (undo)
      writer.WriteStartElement(RecordTableEnumerator.b("議證讆讅", key));
    else
      writer.WriteStartElement(RecordTableEnumerator.b("議讙讈讏", key));
    writer.WriteAttributeString(RecordTableEnumerator.b("讏讆讏讆", key), EnumTextConverter2.FormatRecordKind(valueType));
    string uniqueKey = cell.UniqueKey;
    // Undo with an inline value writes the unique key instead; otherwise a cell Position of 0
    // falls back to the argument, so Position 0 with position 7 writes "7", while Position 3
    // writes "3".
    if (cell.HasInlineValue() && undo)
      writer.WriteAttributeString(RecordTableEnumerator.b("證識讆讅", key), uniqueKey);
    else if (cell.Position == 0)
      writer.WriteAttributeString(RecordTableEnumerator.b("讑讆讅讋", key), EnumTextConverter2.ToInvariantString(position));
    else
      writer.WriteAttributeString(RecordTableEnumerator.b("讑讆讅讋", key), EnumTextConverter2.ToInvariantString(cell.Position));
    // A Revision of -1 leaves this attribute out, and undo output never has it.
    if (cell.Revision != -1 && !undo)
      writer.WriteAttributeString(RecordTableEnumerator.b("讘", key), EnumTextConverter2.ToInvariantString(cell.Revision));
    string typeName = this.GetCellTypeName(cell);
    if (typeName != null)
      writer.WriteAttributeString(RecordTableEnumerator.b("初", key), typeName);
    if (cell.IsShared)
      writer.WriteAttributeString(RecordTableEnumerator.b("讕讎讏讆", key), RecordTableEnumerator.b("讔讋讌讏", key));
    // All attributes are written in this first switch because XmlTextWriter cannot add attributes
    // once a child element has been started.
    switch (valueType)
    {
      case RecordKind.Layout:
      {
        ToolOptions layout = cell.Layout;
        if (layout.Limit != 0)
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), EnumTextConverter2.ToInvariantString(layout.Limit));
        if (layout.Visible)
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
        if (layout.Enabled)
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
        break;
      }
      case RecordKind.Number:
      case RecordKind.Text:
      case RecordKind.Boolean:
      case RecordKind.Error:
      {
        string text = cell.Text;
        // A text starting with '=' and longer than one character is not written as an attribute;
        // "=A1" is skipped, but "=" alone is written.
        if (text == null || text.Length <= 1 || text[0] != '=')
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), text);
        break;
      }
      case RecordKind.Comparison:
      {
        string comparison = EnumTextConverter2.FormatNumberFormatKind(cell.Comparison);
        writer.WriteAttributeString(RecordTableEnumerator.b("初", key), comparison);
        break;
      }
      case RecordKind.Options:
      {
        AboveAverageOptions options = cell.Options;
        if (!options.Visible)
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
        if (options.Locked)
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
        if (options.Level != 0)
          writer.WriteAttributeString(RecordTableEnumerator.b("初", key), EnumTextConverter2.ToInvariantString(cell.Options.Level));
        break;
      }
    }
    switch (valueType)
    {
      case RecordKind.Formula:
      case RecordKind.SharedFormula:
        this.WriteTextElement(writer, cell.FormulaText, undo);
        // The value text follows the formula text only for Default or Cached kinds.
        if (cell.Kind == PhaseKind.Default || cell.Kind == PhaseKind.Cached)
          this.WriteTextElement(writer, cell.ValueText, undo);
        break;
      case RecordKind.Series:
        this.WriteSeriesElement(writer, cell);
        break;
      case RecordKind.Source:
        this.WriteSourceElement(writer, cell, undo);
        // The value element is written only outside undo and receives the unique key read earlier.
        if (!undo)
          this.WriteValueElement(writer, cell, uniqueKey);
        break;
      case RecordKind.Rules:
        this.WriteFormattingRules(writer, cell, undo);
        break;
      default:
        this.WriteTextElement(writer, cell.FormulaText, undo);
        // In undo mode the four plain value kinds also get their Text as a second child after the
        // formula text.
        if (undo)
        {
          switch (valueType)
          {
            case RecordKind.Number:
            case RecordKind.Text:
            case RecordKind.Boolean:
            case RecordKind.Error:
              this.WriteTextElement(writer, cell.Text, undo);
              break;
          }
        }
        break;
    }
    // Undo output ends with a style element, left empty when Revision is -1 and otherwise filled
    // by afev from the cell's Encoder.
    if (undo)
    {
      if (cell.Revision == -1)
        writer.WriteElementString(RecordTableEnumerator.b("讎讏讆讅", key), "");
      else
        this.afev.WriteCellStyle(writer, cell.Encoder, RecordTableEnumerator.b("讎讏讆讅", key));
    }
    writer.WriteEndElement();
  }

  private void WriteFormattingRules(XmlTextWriter writer, FormulaCell3 cell, bool undo)
  {
    int key = 14;
    ColorScaleFormat rules = cell.Rules;
    if (undo)
      writer.WriteStartElement(RecordTableEnumerator.b("初", key));
    else
      writer.WriteStartElement(RecordTableEnumerator.b("初", key));
    // With colors present a fixed attribute value is written; without them the value type is
    // formatted instead.
    if (cell.Rules.HasColors())
      writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
    else
      writer.WriteAttributeString(RecordTableEnumerator.b("初", key), EnumTextConverter2.FormatValueKind(rules.ValueType()));
    if (!rules.ShowValue())
      writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
    if (rules.IsCustom())
      writer.WriteAttributeString(RecordTableEnumerator.b("初", key), RecordTableEnumerator.b("初", key));
    // Each conditional value becomes one child element, always with false as the last argument.
    for (int index1 = 0; index1 < rules.CfValues().Count; ++index1)
    {
      CellValue3 value = rules.CfValues()[index1];
      this.WriteCursorElement(writer, value, undo, false);
    }
    // Color stops are written only when colors exist and undo is set.
    if (rules.HasColors() && undo)
    {
      for (int index1 = 0; index1 < rules.colorStops.Count; ++index1)
      {
        ValueSlot stop = rules.colorStops[index1];
        this.WriteColumnRange(writer, stop);
      }
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one element for a slot, holding its Owner formatted by FormatValueKind and its Index as
  /// an invariant string.
  /// </summary>
  private void WriteColumnRange(XmlTextWriter writer, ValueSlot slot)
  {
    int key = 2;
    writer.WriteStartElement(RecordTableEnumerator.b("讎讐讎", key));
    writer.WriteAttributeString(RecordTableEnumerator.b("讎讐讎", key), EnumTextConverter2.FormatValueKind(slot.Owner));
    writer.WriteAttributeString(RecordTableEnumerator.b("讎讐讎", key), EnumTextConverter2.ToInvariantString(slot.Index));
    writer.WriteEndElement();
  }
}
