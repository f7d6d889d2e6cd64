/*
 * Defines a table style that owns a paragraph, border, shading and cell format, plus a dictionary
 * of conditional formats keyed by formatting code. The constructor creates each format and makes
 * this style its owner. ApplyBaseStyle then lets each format take values from the matching format
 * of a base table style. Cloning builds fresh format objects owned by the clone, and Close closes
 * and drops them. The explicit interface members forward to the public accessors of the same
 * format.
 */
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TableStyleDefinition : WelriTec.Documents.Style,ITableStyleFormats
{

    /// <summary>
    /// Gets the format of paragraph defined with the style.
    /// </summary>
    internal override ParagraphFormat GetParagraphFormat()
    {
        // Returns the same object as OwnParagraphFormat.
        return m_paragraphFormat;
    }

    /// <summary>
    /// Gets the format of character defined with the style.
    /// </summary>
    internal override CharacterFormat GetCharacterFormat()
    {
        // Character formatting comes from RunPr, not from a field declared in this class.
        return this.RunPr;
    }

    /// <summary>
    /// Gets the format of paragraph defined with the style.
    /// </summary>
    public ParagraphFormat OwnParagraphFormat()
    {
        return m_paragraphFormat;
    }

    /// <summary>
    /// Gets the list format of the style.
    /// </summary>
    public ListFormat GetListFormat()
    {
        // The list format is created on the first request, bound to this style's document and to
        // this style, and reused after that.
        if (m_listFormat == null)
            m_listFormat = new ListFormat(Document, this);
        return m_listFormat;
    }

    BorderFormat ITableStyleFormats.GetBorderFormat()
    {
        return this.BorderFormat();
    }

    /// <summary>
    /// Gets the border format of the style.
    /// </summary>
    public BorderFormat BorderFormat()
    {
        return m_borderFormat;
    }

    TableStyleShadingFormat ITableStyleFormats.GetShadingFormat()
    {
        return this.ShadingFormat();
    }

    public TableStyleShadingFormat ShadingFormat()
    {
        return m_shadingFormat;
    }
    TableStyleCellFormat ITableStyleFormats.GetCellFormat()
    {
        return this.CellFormat();
    }
    public TableStyleCellFormat CellFormat()
    {
        return m_cellFormat;
    }

    internal TableStyleDefinition GetBaseTableStyle()
    {
        // Returns null when there is no base style or when the base style is not a table style.
        return this.BaseStyle as TableStyleDefinition;
    }
    public override StyleType GetStyleType()
    {
        return StyleType.TableStyle;
    }

    internal Dictionary<ConditionalFormattingCode, TableConditionalFormat> ConditionalFormats()
    {
        return m_conditionalFormats;
    }

    internal TableStyleDefinition(IDocument doc) : base((WelriTec.Document)doc)
    {
        // Each format is created with this style's Document and owned by this style at once, so
        // none of them is null until Close.
        m_conditionalFormats = new Dictionary<ConditionalFormattingCode, TableConditionalFormat>();
        m_paragraphFormat = new ParagraphFormat(this.Document);
        m_paragraphFormat.SetOwner(this);
        m_borderFormat = new BorderFormat(this.Document);
        m_borderFormat.SetOwner(this);
        m_shadingFormat = new TableStyleShadingFormat(this.Document);
        m_shadingFormat.SetOwner(this);
        m_cellFormat = new TableStyleCellFormat(this.Document);
        m_cellFormat.SetOwner(this);
    }

    internal TableConditionalFormat AddConditionalFormat(ConditionalFormattingCode style)
    {
        TableConditionalFormat borders = new TableConditionalFormat(style, Document);
        // Dictionary.Add throws ArgumentException if this code already has a format, so each code
        // can appear at most once.
        m_conditionalFormats.Add(style, borders);
        return borders;
    }

    public override void ApplyBaseStyle(string baseStylenName)
    {
        // The base call comes first. The block below then reads the base through BaseStyle and
        // does nothing when it is missing or is not a table style.
        base.ApplyBaseStyle(baseStylenName);
        // apply inherited properties
        if (this.GetBaseTableStyle() != null)
        {
            m_paragraphFormat.ApplyBase(this.GetBaseTableStyle().OwnParagraphFormat());
            m_borderFormat.ApplyBase(this.GetBaseTableStyle().BorderFormat());
            m_shadingFormat.ApplyBase(this.GetBaseTableStyle().ShadingFormat());
            m_cellFormat.ApplyBase(this.GetBaseTableStyle().CellFormat());
        }
    }

    public override IStyle Clone()
    {
        return (TableStyleDefinition)CloneImpl();
    }
    IStyle IStyle.Clone()
    {
        return (IStyle)this.CloneImpl();
    }

    protected override object CloneImpl()
    {
        // Each of the four format fields is given a new object that imports this style's container
        // and is owned by the clone.
        TableStyleDefinition obj = (TableStyleDefinition)base.CloneImpl();

        obj.m_paragraphFormat = new ParagraphFormat(Document);
        obj.m_paragraphFormat.ImportContainer(this.OwnParagraphFormat());
        // Only the paragraph format also copies its format settings after importing the container.
        obj.m_paragraphFormat.CopyFormatFrom(this.OwnParagraphFormat());
        obj.m_paragraphFormat.SetOwner(obj);

        obj.m_borderFormat = new BorderFormat(Document);
        obj.m_borderFormat.ImportContainer(this.BorderFormat());
        obj.m_borderFormat.SetOwner(obj);

        obj.m_shadingFormat = new TableStyleShadingFormat(Document);
        obj.m_shadingFormat.ImportContainer(this.ShadingFormat());
        obj.m_shadingFormat.SetOwner(obj);

        obj.m_cellFormat = new TableStyleCellFormat(Document);
        obj.m_cellFormat.ImportContainer(this.CellFormat());
        obj.m_cellFormat.SetOwner(obj);

        return obj;
    }

    internal override void Close()
    {
        base.Close();
        // The null checks let Close run more than once. After Close, the format accessors return
        // null.
        if (m_paragraphFormat != null)
        {
            m_paragraphFormat.Close();
            m_paragraphFormat = null;
        }

        if (m_borderFormat != null)
        {
            m_borderFormat.Close();
            m_borderFormat = null;
        }
        if (m_shadingFormat != null)
        {
            m_shadingFormat.Close();
            m_shadingFormat = null;
        }
        if (m_cellFormat != null)
        {
            m_cellFormat.Close();
            m_cellFormat = null;
        }
    }
}
