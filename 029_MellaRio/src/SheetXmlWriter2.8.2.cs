/*
 * Writes the XML for a formula-like structure through the shared writer field. WriteFormulaNode
 * opens an element for a CellFormat15, adds attributes chosen by its ReadMode and nests parameter
 * elements from WriteParameterNode. WriteItems emits one expression element per cell in the
 * context's row collection, and WriteExpressionNode fills each element from the cell's strings,
 * character tests, a typed value, a line style and sheet data. WriteCalculationProperties writes
 * up to two elements depending on hasSelection and the context. Attribute values are read from
 * attributeValues using the key fields, and each method closes every element it opens.
 */
using MellaRio.Core;

using MellaRio.Core.Converter.Spreadsheet;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter2
{
  /// <summary>
  /// Returns without writing anything when format.xjj() is false. Otherwise it opens one element,
  /// tags it with key, adds a pair of attributes that depends on the read mode, nests parameter
  /// elements and closes the element. Custom, Invariant and Automatic all write the same fixed
  /// first attribute and differ only in which attributeValues entry fills the second one. Any other
  /// mode writes neither attribute.
  /// </summary>
  private void WriteFormulaNode(CellFormat15 format, string key)
  {
    if (!format.xjj())
      return;
    this.writer.WriteStartElement(ExcelStyle.CellsColor.c(313925, 8));
    this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314334, 8), ExcelStyle.CellsColor.c(314334, 8), (string) null, key);
    if (format.xho() == ReadMode.Custom)
    {
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314240, 8), ExcelStyle.CellsColor.c(314253, 8), (string) null, ExcelStyle.CellsColor.c(314261, 8));
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314290, 8), ExcelStyle.CellsColor.c(314298, 8), (string) null, (string) this.attributeValues[(object) this.RowKeyB]);
    }
    else if (format.xho() == ReadMode.Invariant)
    {
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314240, 8), ExcelStyle.CellsColor.c(314253, 8), (string) null, ExcelStyle.CellsColor.c(314261, 8));
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314290, 8), ExcelStyle.CellsColor.c(314298, 8), (string) null, (string) this.attributeValues[(object) this.ReturnKey]);
      // Only in Invariant mode is a nested element added, and only when the collection's first
      // entry has an xcm() string that is neither null nor empty. An empty collection or an empty
      // string skips it, and later entries are never examined.
      if (this.cellContext.apjx().Count > 0)
      {
        string a = this.cellContext.apjx().iee(0).xcm();
        if (a != null && a != "")
        {
          this.writer.WriteStartElement(ExcelStyle.CellsColor.c(314234, 8));
          this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314240, 8), ExcelStyle.CellsColor.c(314253, 8), (string) null, this.ParseSheetRange(a));
          this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314290, 8), ExcelStyle.CellsColor.c(314298, 8), (string) null, (string) this.attributeValues[(object) this.ReturnKey]);
          // The nested element is closed here, so the parameter elements written below become its
          // siblings inside the outer element.
          this.writer.WriteEndElement();
        }
      }
    }
    else if (format.xho() == ReadMode.Automatic)
    {
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314240, 8), ExcelStyle.CellsColor.c(314253, 8), (string) null, ExcelStyle.CellsColor.c(314261, 8));
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314290, 8), ExcelStyle.CellsColor.c(314298, 8), (string) null, (string) this.attributeValues[(object) this.ErrorKey]);
    }
    // A null key skips the key-based parameter element entirely.
    if (key != null)
    {
      if (key == ExcelStyle.CellsColor.c(314230, 8))
        this.WriteParameterNode(format.xje(), this.BinaryOperatorKey);
      else if (key == ExcelStyle.CellsColor.c(314230, 8))
        this.WriteParameterNode(format.xje(), this.CellKeyB);
      else if (key == ExcelStyle.CellsColor.c(314230, 8))
        this.WriteParameterNode(format.xje(), this.CellKeyC);
      else if (key == ExcelStyle.CellsColor.c(314230, 8))
        this.WriteParameterNode(format.xje(), this.CellKeyD);
      else if (key == ExcelStyle.CellsColor.c(314230, 8))
        this.WriteParameterNode(format.xje(), this.CellKeyE);
    }
    // xjl() and xjn() each add a parameter element only when their kind is not NodeKind4.None.
    // Both use the same name string, so one format can yield two sibling elements with that name.
    if (format.xjl().ailk() != NodeKind4.None)
      this.WriteParameterNode(format.xjl(), ExcelStyle.CellsColor.c(314338, 8));
    if (format.xjn().ailk() != NodeKind4.None)
      this.WriteParameterNode(format.xjn(), ExcelStyle.CellsColor.c(314338, 8));
    this.writer.WriteEndElement();
  }

  /// <summary>
  /// Writes an empty element whose first attribute holds name. Two specific name strings also get
  /// an attribute from attributeValues, taken from FirstItemKey or NameKey, and any other name gets
  /// only the first attribute.
  /// </summary>
  private void WriteParameterNode(CellValue4 value, string name)
  {
    this.writer.WriteStartElement(ExcelStyle.CellsColor.c(311909, 8));
    this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314341, 8), ExcelStyle.CellsColor.c(314341, 8), (string) null, name);
    if (name == ExcelStyle.CellsColor.c(314416, 8))
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314430, 8), ExcelStyle.CellsColor.c(314451, 8), (string) null, (string) this.attributeValues[(object) this.FirstItemKey]);
    if (name == ExcelStyle.CellsColor.c(314469, 8))
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314430, 8), ExcelStyle.CellsColor.c(314451, 8), (string) null, (string) this.attributeValues[(object) this.NameKey]);
    this.writer.WriteEndElement();
  }

  /// <summary>
  /// Emits one expression element per entry in the context's collection, in index order, and keys
  /// each one by ItemKeyPrefix plus its index. With three entries the keys are the prefix followed
  /// by 0, 1 and 2, and an empty collection writes nothing.
  /// </summary>
  private void WriteItems()
  {
    RowCollection2 items = this.cellContext.apjx();
    int count = items.Count;
    for (int index = 0; index < count; ++index)
    {
      Cell2 cell = items.iee(index);
      // Casting index to object makes this a string concatenation of the prefix and the index's
      // text.
      this.WriteExpressionNode(cell, this.ItemKeyPrefix + (object) index);
    }
  }

  /// <summary>
  /// Writes one element for a cell. All attributes come before any child element (range, typed
  /// value, line style, sheet data), because XmlWriter rejects attributes once element content has
  /// started.
  /// </summary>
  private void WriteExpressionNode(Cell2 cell, string key)
  {
    this.writer.WriteStartElement(ExcelStyle.CellsColor.c(311926, 8));
    if (cell.xck() != null)
    {
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311926, 8), ExcelStyle.CellsColor.c(311926, 8), (string) null, this.ParseSheetRange(cell.xck()));
    }
    // The character attribute is skipped only when both checks return true. Both checks read the
    // writer's cellChar field.
    if (!this.IsPrefixOperator(this.cellChar) || !this.IsBinaryOperator(cell.xdc().qpi()))
    {
      CellChar qpi = cell.xdc().qpi();
      switch (qpi)
      {
        // LightHorizontalLines and None get a fixed string, and every other character gets the
        // cell's xdb() value formatted by NumberFormatter7.aeao.
        case CellChar.LightHorizontalLines:
        case CellChar.None:
          this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311926, 8), ExcelStyle.CellsColor.c(311926, 8), (string) null, ExcelStyle.CellsColor.c(314483, 8));
          break;
        default:
          this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311872, 8), ExcelStyle.CellsColor.c(311872, 8), (string) null, NumberFormatter7.aeao(cell.xdb()));
          break;
      }
    }
    if (cell.xcc() != null && cell.xcc() != "")
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311926, 8), ExcelStyle.CellsColor.c(311926, 8), (string) null, this.ParseSheetRange(cell.xcc()));
    // This attribute needs three conditions: the cell's xdo() flag, a non-null apkf() on the
    // context, and that object's xjj() returning true.
    if (cell.xdo() && this.cellContext.apkf() != null && this.cellContext.apkf().xjj())
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311926, 8), ExcelStyle.CellsColor.c(311926, 8), (string) null, ExcelStyle.CellsColor.c(311926, 8));
    // key is the ItemKeyPrefix-plus-index string built in WriteItems, so this looks up the entry
    // for that item.
    this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311926, 8), ExcelStyle.CellsColor.c(311926, 8), (string) null, (string) this.attributeValues[(object) key]);
    // A nested range element is written only for comparison or relational characters that have a
    // non-null xcn() string.
    if (this.IsComparisonOperator(cell.xdc().qpi()) || this.IsRelationalOperator(cell.xdc().qpi()))
    {
      if (cell.xcn() != null)
      {
        this.writer.WriteStartElement(ExcelStyle.CellsColor.c(311926, 8));
        this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(311926, 8), ExcelStyle.CellsColor.c(311926, 8), (string) null, this.ParseSheetRange(cell.xcn()));
        this.writer.WriteEndElement();
      }
    }
    // Only the first entry of xcq() is written, and a null or empty collection writes no typed
    // value.
    if (cell.xcq() != null)
    {
      if (cell.xcq().Count > 0)
        this.WriteTypedValue(cell.xcq().anbj(0));
    }
    // At most one line style element is written. xdq() is used when its kind is not None, and
    // xcg() serves only as the fallback.
    if (cell.xdq().aimi() != LineStyleKind.None)
      this.WriteLineStyleElement(cell.xdq());
    else if (cell.xcg().aimi() != LineStyleKind.None)
      this.WriteLineStyleElement(cell.xcg());
    // Sheet data goes last, inside the cell element and just before it is closed.
    this.WriteSheetData(cell);
    this.writer.WriteEndElement();
  }

  /// <summary>
  /// With hasSelection set, this writes up to two elements of the same name, one from ListKey when
  /// apla() is non-null and one from EndKey when apky() is non-null, and the CalculationKey value
  /// goes unused. Without hasSelection it writes a single element from the CalculationKey entry, or
  /// nothing when that entry is null.
  /// </summary>
  private void WriteCalculationProperties()
  {
    string attributeValue = (string) this.attributeValues[(object) this.CalculationKey];
    if (this.hasSelection)
    {
      if (this.cellContext.apla() != null)
      {
        this.writer.WriteStartElement(ExcelStyle.CellsColor.c(314484, 8));
        this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314510, 8), ExcelStyle.CellsColor.c(314510, 8), (string) null, (string) this.attributeValues[(object) this.ListKey]);
        this.writer.WriteEndElement();
      }
      // Returning here skips only the EndKey element, because the ListKey element above is already
      // closed.
      if (this.cellContext.apky() == null)
        return;
      this.writer.WriteStartElement(ExcelStyle.CellsColor.c(314484, 8));
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314510, 8), ExcelStyle.CellsColor.c(314510, 8), (string) null, (string) this.attributeValues[(object) this.EndKey]);
      this.writer.WriteEndElement();
    }
    else if (attributeValue != null)
    {
      this.writer.WriteStartElement(ExcelStyle.CellsColor.c(314484, 8));
      this.writer.WriteAttributeString(ExcelStyle.CellsColor.c(314510, 8), ExcelStyle.CellsColor.c(314510, 8), (string) null, attributeValue);
      this.writer.WriteEndElement();
    }
  }

  /// <summary>
  /// Returns true when the cellChar field is LightUp, LightDown, LightVertical or LightHorizontal.
  /// </summary>
  private bool IsPrefixOperator(CellChar character)
  {
    if (this.cellChar == CellChar.LightUp)
      return true;
    if (this.cellChar == CellChar.LightDown)
      return true;
    if (this.cellChar == CellChar.LightVertical)
      return true;
    return this.cellChar == CellChar.LightHorizontal;
  }

  /// <summary>
  /// Returns true when the cellChar field matches any one of seven values.
  /// </summary>
  private bool IsBinaryOperator(CellChar character)
  {
    if (this.cellChar == CellChar.WideUpwardDiagonal)
      return true;
    if (this.cellChar == CellChar.DarkHorizontal)
      return true;
    if (this.cellChar == CellChar.NarrowDownwardDiagonal)
      return true;
    if (this.cellChar == CellChar.WideDownwardDiagonal)
      return true;
    if (this.cellChar == CellChar.DarkUpwardDiagonal)
      return true;
    if (this.cellChar == CellChar.DarkVertical)
      return true;
    return this.cellChar == CellChar.Dashed_Vertical;
  }

  /// <summary>
  /// Returns true when the cellChar field is Thick_Horizontal_Band or DarkDownwardDiagonal.
  /// </summary>
  private bool IsComparisonOperator(CellChar character)
  {
    if (this.cellChar == CellChar.Thick_Horizontal_Band)
      return true;
    return this.cellChar == CellChar.DarkDownwardDiagonal;
  }

  /// <summary>
  /// Returns true when the cellChar field is Solid or one of the four gray values.
  /// </summary>
  private bool IsRelationalOperator(CellChar character)
  {
    if (this.cellChar == CellChar.Solid)
      return true;
    if (this.cellChar == CellChar.DarkGray)
      return true;
    if (this.cellChar == CellChar.MediumGray)
      return true;
    if (this.cellChar == CellChar.LightGray)
      return true;
    return this.cellChar == CellChar.Gray0625;
  }
}
