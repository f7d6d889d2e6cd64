/*
 * Writes one table as nested elements: WriteTable emits the table properties, WriteRow one row,
 * and WriteCell each of that row's cells, each level opened and closed around its contents.
 * Subclasses supply caption, description, title and the leading and trailing row parts through the
 * abstract hooks, which run at fixed points between the base's properties. Table and context are
 * kept in fields so WriteRow and WriteCell can reach them, and measures pass through
 * ValueConverter or SprmFactory with the context's legacy flag.
 */
using WelriTec.Collections;

internal abstract class TableWriterBase
{
  /// <summary>
  /// Set by WriteTable and read by WriteRow; an empty table leaves the previous one here.
  /// </summary>
  private Table2 table;
  private DocumentContext2 context;
  protected abstract void WriteCaption(string caption);
  protected abstract void WriteDescription(string description);
  protected abstract void WriteTitle(string title);
  protected abstract void WriteTrailingRow(TableRow2 row);
  protected abstract void WriteLeadingRow(TableRow2 row);

  /// <summary>
  /// Writes the properties of the specified table.
  /// </summary>
  /// <param name="table">The table.</param>
  /// <param name="context">The document context.</param>
  protected void WriteTable(Table2 table, DocumentContext2 context)
  {
    // Every element and property name in this method comes from ColumnCollection.b with this same
    // key.
    int key = 16;
    // An empty table writes nothing at all, not even the start element.
    if (table.IsEmpty())
      return;
    this.table = table;
    this.context = context;
    PropertyWriter writer = this.context.GetWriter();
    writer.WriteStartElement(ColumnCollection.b("", key));
    writer.WriteMeasure(ColumnCollection.b("", key), ValueConverter.Convert(this.table.GetIndent(), context.IsLegacyFormat()));
    writer.WriteFlag(ColumnCollection.b("", key), this.table.GetAllowAutoFit());
    writer.WriteMeasure(ColumnCollection.b("", key), ValueConverter.Convert(this.table.GetCellSpacing(), context.IsLegacyFormat()));
    writer.WriteNumber(ColumnCollection.b("", key), this.table.GetStyleIndex());
    writer.WriteValue(ColumnCollection.b("", key), this.table.GetStyleName());
    // Hook output lands between the style name and the right-to-left flag.
    WriteCaption(this.table.GetCaption());
    WriteDescription(this.table.GetDescription());
    writer.WriteFlag(ColumnCollection.b("", key), this.table.GetRightToLeft());
    writer.WriteValue(ColumnCollection.b("", key), ValueConverter.Convert(this.table.GetPreferredWidth(), context.IsLegacyFormat()));
    writer.WriteValue(ColumnCollection.b("", key), this.table.GetPreferredWidthType());
    writer.WriteValue(ColumnCollection.b("", key), this.table.GetShading());
    writer.WriteFlag(ColumnCollection.b("", key), this.table.GetAllowOverlap());
    writer.WriteFlag(ColumnCollection.b("", key), this.table.GetFloating());
    writer.WriteNumber(ColumnCollection.b("", key), this.table.GetLayout(), 0);
    writer.WriteNumber(ColumnCollection.b("", key), (int)this.table.GetAlignment(), 2);
    // The row is written before the end element, so it nests inside the table element.
    WriteRow();
    writer.WriteEndElement();
  }

  private void WriteRow()
  {
    int key = 10;
    PropertyWriter writer = context.GetWriter();
    writer.WriteStartElement(ColumnCollection.b("", key));
    // Only the single row returned by GetRow is written.
    TableRow2 row = table.GetRow();
    writer.WriteValue(ColumnCollection.b("", key), row.GetHeight());
    writer.WriteValue(ColumnCollection.b("", key), row.GetHeightRule());
    WriteTitle(row.GetTitle());
    int index = row.GetIndex();
    writer.WriteNumber(ColumnCollection.b("", key), index, 0);
    // The leading hook runs before the cells and the trailing hook after them, both inside the row
    // element.
    WriteLeadingRow(row);
    foreach (TableCell2 cell in row.GetCells())
      WriteCell(cell, writer);
    WriteTrailingRow(row);
    writer.WriteEndElement();
  }

  private void WriteCell(TableCell2 cell, PropertyWriter writer)
  {
    int key = 14;
    writer.WriteStartElement(ColumnCollection.b("", key));
    writer.WriteValue(ColumnCollection.b("", key), ValueConverter.Convert(cell.GetWidth(), context.IsLegacyFormat()));
    writer.WriteValue(ColumnCollection.b("", key), cell.GetFormat());
    writer.WriteValue(ColumnCollection.b("", key), cell.GetAlignment());
    // Non-legacy output always gets the no-wrap flag; legacy output gets it only when
    // StyleHelper.HasContent accepts the cell format.
    if (!context.IsLegacyFormat() || StyleHelper.HasContent(cell.GetFormat()))
      writer.WriteFlag(ColumnCollection.b("", key), cell.GetNoWrap());
    // Shading is cast to int before SprmFactory builds the value for the current format.
    writer.WriteValue(ColumnCollection.b("", key), SprmFactory.CreateValue((int)cell.GetShading(), context.IsLegacyFormat()));
    writer.WriteFlag(ColumnCollection.b("", key), cell.GetFitText());
    writer.WriteEndElement();
  }

  protected TableWriterBase()
  {
  }
}
