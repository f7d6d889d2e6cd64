/*
 * Collects a table row's formatting from the row's property modifiers and passes it on for output.
 * ApplyRowProperties walks the row's PrlEntry list once, turns each recognised sprm into a field
 * and skips the rest. GetChildren and AddNamedActions then read those fields, so they reflect only
 * what was applied or set before they are called. The row-height and table-header fields can also
 * be read or replaced directly through their get/set pairs.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;
using System;
using System.Collections;

internal class CellFormat : PropertyBase
{
  /// <summary>
  /// No field has an initializer, so each stays null until a matching sprm or setter fills it.
  /// </summary>
  private IntegerItem pageGroup;
  private IntegerItem secondItem;
  private IntegerItem thirdItem;
  /// <summary>
  /// Widths before and after the row are always created with the Dxa width type.
  /// </summary>
  private TableWidthProperty widthBefore;
  private TableWidthProperty widthAfter;
  private ToggleProperty cantSplit;
  private RowHeightProperty rowHeight;
  private ToggleProperty tableHeader;
  private TableWidthProperty tableWidth;
  private PropertyAlignmentHandler alignment;

  public RowHeightProperty GetRowHeight()
  {
    return this.rowHeight;
  }

  public void SetRowHeight(RowHeightProperty value)
  {
    this.rowHeight = value;
  }

  public ToggleProperty GetTableHeader()
  {
    return this.tableHeader;
  }

  public void SetTableHeader(ToggleProperty value)
  {
    this.tableHeader = value;
  }

  internal void ApplyRowProperties(
    DocumentContext2 context,
    RowDescriptor row,
    EntryList[] entries)
  {
    // The enumerator is walked by hand and disposed in the finally block, which is what a foreach
    // loop would do.
    IEnumerator enumerator = row.GetSprms().GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        PrlEntry current = (PrlEntry) enumerator.Current;
        // The sprm's numeric code picks the case, and codes with no case are skipped. If the same
        // sprm occurs twice, the later one replaces the field.
        SprmEnum sprmId = (SprmEnum) current.Sprm.GetValue();
        switch (sprmId)
        {
          case SprmEnum.sprmTIpgp:
            // Reads a signed 32-bit integer from the first four bytes of the operand.
            this.pageGroup = new IntegerItem(BitConverter.ToInt32(current.RawData, 0));
            break;
          case SprmEnum.sprmTDyaRowHeight:
            this.rowHeight = new RowHeightProperty();
            // The sign of this 16-bit value picks the rule and its magnitude is the height in
            // twips. Zero or negative means exact, so -360 gives Exact with 360. Positive means at
            // least, so 360 gives At_least with 360.
            short height = BitConverter.ToInt16(current.RawData, 0);
            if (height <= 0)
            {
              this.rowHeight.SetHeightRule(WheightRuleType.Exact);
              // The value is widened to int before Math.Abs, so -32768 becomes 32768 instead of
              // overflowing a short.
              this.rowHeight.SetParentStyle(new TwipsValue((uint) Math.Abs((int) height)));
            }
            else
            {
              this.rowHeight.SetHeightRule(WheightRuleType.At_least);
              this.rowHeight.SetParentStyle(new TwipsValue((uint) height));
            }
            break;
          case SprmEnum.sprmTWidthBefore:
            // The width is the 16-bit value in bytes 1 and 2; byte 0 of the operand is not read.
            this.widthBefore = new TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Dxa, BitConverter.ToInt16(current.RawData, 1));
            break;
          case SprmEnum.sprmTWidthAfter:
            this.widthAfter = new TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Dxa, BitConverter.ToInt16(current.RawData, 1));
            break;
          case SprmEnum.sprmTFCantSplit90:
          case SprmEnum.sprmTFCantSplit:
            // Both sprm codes set the flag to true without looking at the operand.
            this.cantSplit = new ToggleProperty(true);
            break;
          case SprmEnum.sprmTTableHeader:
            // Only the first operand byte is passed on, widened to int.
            this.tableHeader = new ToggleProperty((int) current.RawData[0]);
            break;
        }
      }
    }
    finally
    {
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
  }

  public ChildNode[] GetAttributes()
  {
    // A row format contributes no attributes, so an empty array is returned.
    return new ChildNode[0];
  }

  public NamedActionItem[] GetChildren()
  {
    ArrayList arrayList = new ArrayList();
    // Ten entries are built in a fixed order, one per field, and a field that is still null is
    // added as a null value.
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.pageGroup));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.secondItem));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.thirdItem));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.widthBefore));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.widthAfter));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.cantSplit));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.rowHeight));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.tableHeader));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.tableWidth));
    arrayList.Add((object) new NamedActionItem(PdfNamedAction.DecodeString("\uE081\uE081\uE080\uE080\uE083\uE082\uE082\uE081", 19), (PropertyBase) this.alignment));
    return (NamedActionItem[]) arrayList.ToArray(typeof (NamedActionItem));
  }

  internal void AddNamedActions(ElementContainer2 container)
  {
    // Alignment is written first, then row height, then the cannot-split entry. Each step runs
    // only when its field is set, and a null cantSplit ends the method after the first two.
    if (this.alignment != null)
      this.alignment.ExportAlignment(container);
    if (this.rowHeight != null)
      this.rowHeight.ApplyTo(container);
    if (this.cantSplit == null)
      return;
    string name = PdfNamedAction.DecodeString("\uE083\uE083\uE082\uE082\uE081\uE080\uE080\uE083", 4);
    string value;
    if (this.cantSplit.GetValue())
      value = PdfNamedAction.DecodeString("", 4);
    else
      value = PdfNamedAction.DecodeString("", 4);
    // One name/value entry is added for the cannot-split flag.
    container.AddDrawing(new PdfEntry(name, value));
  }

  public CellFormat()
  {
  }
}
