/*
 * Reads table-level layout properties from a list of binary Word property modifiers (sprms) and
 * renders them. ApplySprmList fills the fields that BuildChildren and WriteProperties read. It
 * first hands the whole list to the base class, then offers each entry to a fresh TableCellStyle
 * before matching the remaining table-specific codes. BuildChildren lists the stored and fetched
 * properties as named child items. WriteProperties emits a subset into a container only when no
 * style name is given.
 */
using System;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;

internal class TableLayoutProperties : TableProperties, PropertyBase
{
    internal enum WtableOverlapType
    {
        [Description("Never")]
        Never,
        [Description("null value")]
        NullValue,
    }

    private SectionInfo tableStyle;
    private TableCellStyle cellStyle;
    /// <summary>
    /// Stays NullValue unless a sprmTFNoAllowOverlap entry whose first byte is 1 is read.
    /// </summary>
    private WtableOverlapType overlap = WtableOverlapType.NullValue;
    private ToggleProperty toggle;
    private ToggleProperty bidiToggle;
    private IntegerItem horizontalBands;
    private IntegerItem verticalBands;

    [System.Runtime.CompilerServices.SpecialName]
    public SectionInfo GetTableStyle()
    {
        return this.tableStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTableStyle(SectionInfo value)
    {
        this.tableStyle = value;
    }

    internal void ApplySprmList(DocumentContext2 context, ArrayList sprms)
    {
        base.ApplySprms(context, sprms);

        // A new cell style is created on each call, so anything collected by an earlier call is
        // dropped before this list is read.
        this.cellStyle = new TableCellStyle();
        foreach (PrlEntry node in sprms)
        {
            // Entries the cell style accepts skip the table switch, so a single sprm never updates
            // both the cell style and these fields.
            if (this.cellStyle.ReadSprm(node))
            {
                continue;
            }
            // The code from aafc is cast to SprmEnum; codes not listed fall to default and are
            // ignored.
            switch ((SprmEnum)node.Sprm.aafc())
            {
                case SprmEnum.sprmTCHorzBands:
                    // Only the first operand byte is used, so the band count ranges from 0 to 255.
                    this.horizontalBands = new IntegerItem((int)node.RawData[0]);
                    break;
                // Both codes set the same toggle, and a later entry in the list overwrites an
                // earlier one.
                case SprmEnum.sprmTFBiDi90:
                case SprmEnum.sprmTFBiDi:
                    // Reads the first two operand bytes as an unsigned 16-bit value in the
                    // machine's byte order; on a little-endian machine, bytes 01 00 give 1.
                    this.bidiToggle = new ToggleProperty((int)BitConverter.ToUInt16(node.RawData, 0));
                    break;
                case SprmEnum.sprmTCVertBands:
                    this.verticalBands = new IntegerItem((int)node.RawData[0]);
                    break;
                case SprmEnum.sprmTFNoAllowOverlap:
                    // A first byte other than 1 leaves overlap unchanged rather than resetting it.
                    if (node.RawData[0] == 1)
                    {
                        this.overlap = WtableOverlapType.Never;
                    }
                    break;
                default:
                    break;
            }
        }
        // An empty cell style is replaced by null, which lets WriteProperties skip it.
        if (NamedActionItem.CountNodes(this.cellStyle) == 0)
        {
            this.cellStyle = null;
        }
    }

    public ChildNode[] GetAttributes()
    {
        return new ChildNode[]{
        };
    }
    /// <summary>
    /// Items are added in a fixed order, and a field that is still null is added with a null value
    /// rather than left out.
    /// </summary>
    public NamedActionItem[] BuildChildren()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.tableStyle));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.cellStyle));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.overlap));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.toggle));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.bidiToggle));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.horizontalBands));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.verticalBands));
        // Values from PreferredWidth onward are fetched through method calls at build time rather
        // than read from fields of this class.
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.PreferredWidth()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.Cells()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.LeftWidth()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.IndentWidth()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.CellBorders()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.Shading()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.Layout()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.Margins()));
        arrayList.Add(new NamedActionItem(PdfNamedAction.b(" ", 10), this.TableLook()));

        return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
    }

    /// <summary>
    /// Nil and Dxa widths are divided by 20, so 1440 becomes 72. Pct widths are divided by 50, so
    /// 5000 becomes 100, and a fixed string is appended. Auto, and any type not listed, returns
    /// that same fixed string alone.
    /// </summary>
    internal static string FormatWidth(TableWidthProperty.OmltableWidthPropertyType type, int value)
    {
        switch (type)
        {
            case TableWidthProperty.OmltableWidthPropertyType.Nil:
            case TableWidthProperty.OmltableWidthPropertyType.Dxa:
                return NumberFormatter.FormatDecimalWithSuffix((float)value / 20f);
            case TableWidthProperty.OmltableWidthPropertyType.Pct:
                // string.Concat formats the float with the current culture, so a fractional result
                // such as 125 / 50 = 2.5 may appear with a comma as the decimal separator.
                return string.Concat((float)value / 50f, PdfNamedAction.b(" ", 2));
            case TableWidthProperty.OmltableWidthPropertyType.Auto:
                return PdfNamedAction.b(" ", 2);
        }
        return PdfNamedAction.b(" ", 2);
    }

    internal void WriteProperties(ElementContainer2 container, RenderContext context, string styleName)
    {
        // Direct formatting is written only when styleName is null or empty; when a style name is
        // given, nothing is emitted here.
        if (styleName == null || styleName.Length <= 0)
        {
            if (this.cellStyle != null)
            {
                this.cellStyle.WriteSprm(container, context);
            }
            if (this.IndentWidth() != null)
            {
                // The indent is formatted through FormatWidth, using its width type and raw
                // integer value.
                container.AddDrawing(new PdfEntry(PdfNamedAction.b(" ", 9), FormatWidth(this.IndentWidth().WidthType(), this.IndentWidth().Width().GetValue())));
            }
            // Cells and Shading are each written by their own methods and are skipped when null.
            if (this.Cells() != null)
            {
                this.Cells().wda(container);
            }
            if (this.Shading() != null)
            {
                this.Shading().aenv(container);
            }
        }
    }
}
