using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Defines a base formatting for paragraphs, text in a table, and table.
/// </summary>
internal class TableStyle2 : Style, IStyle
{
    private ExtendedCellFormat m_chrPr;
    private CellProperties m_tcPr;
    private TableFormat2 m_tblPr;
    private ConditionalFormattingCode m_cnfStyle;

    /// <summary>
    /// Gets the paragraph format.
    /// </summary>
    /// <value>The paragraph format.</value>
    internal override ParagraphFormat ParagraphFormat
    {
        get
        {
            return this.m_ParaPr;
        }
    }

    #region internal properties

    /// <summary>
    /// Gets the paragraph formatting.
    /// </summary>
    /// <value>The paragraph format.</value>
    internal ParagraphFormat ParagraphFormatCopy
    {
        get
        {
            return this.m_ParaPr;
        }
    }

    /// <summary>
    /// Gets the character formatting.
    /// </summary>
    /// <value>The char format.</value>
    internal ExtendedCellFormat CharacterFormat
    {
        get { return this.m_chrPr; }
    }

    /// <summary>
    /// Gets the cell formatting.
    /// </summary>
    /// <value>The cell format.</value>
    internal CellProperties ShadingFormat
    {
        get { return this.m_tcPr; }
    }

    /// <summary>
    /// Gets the table formatting.
    /// </summary>
    /// <value>The table format.</value>
    internal TableFormat2 TableFormat
    {
        get { return this.m_tblPr; }
    }

    /// <summary>
    /// Gets the Conditional Formatting.
    /// </summary>
    /// <value>The ConditionalFormattingCode.</value>
    internal WelriTec.Documents.ConditionalFormattingCode ConditionalFormatting
    {

        get { return this.m_cnfStyle; }

    }


    /// <summary>
    /// Gets the style type.
    /// </summary>
    /// <value>The style type.</value>
    public override StyleType StyleType
    {
        get { return StyleType.TableStyle; }
    }

    #endregion


    internal TableStyle2(WelriTec.Documents.ConditionalFormattingCode m_conditionalCode, IDocument doc)
        : base((WelriTec.Document)doc)
    {
            this.m_cnfStyle = m_conditionalCode;
        this.m_ParaPr = new ParagraphFormat(Document);
        (this.m_ParaPr as OwnerHolder).SetOwner(this);
        this.m_chrPr = new ExtendedCellFormat(Document);
        (this.m_chrPr as OwnerHolder).SetOwner(this);
        this.m_tcPr = new CellProperties(Document);
        (this.m_tcPr as OwnerHolder).SetOwner(this);
        this.m_tblPr = new TableFormat2(Document);
        (this.m_tblPr as OwnerHolder).SetOwner(this);

    }

    /// <summary>
	/// Clone this formatting style
	/// </summary>
	/// <returns>The cloned TableStyle2.</returns>
    public override IStyle Clone()
	{
		return this.CloneImpl() as TableStyle2;

    }

    IStyle IStyle.Clone()
    {
        return this.Clone();
    }

    /// <summary>
    /// Creates a copy of this table style.
    /// </summary>
    /// <returns>Returns a copy of object</returns>
    protected override object CloneImpl()
    {
        TableStyle2 lvtStyle = (base.CloneImpl() as TableStyle2);


        lvtStyle.m_ParaPr = new ParagraphFormat(Document);
        lvtStyle.m_ParaPr.ImportContainer(this.ParagraphFormatCopy);
        (lvtStyle.m_ParaPr as OwnerHolder).SetOwner(lvtStyle);

        lvtStyle.m_chrPr = new ExtendedCellFormat(Document);
        lvtStyle.m_chrPr.ImportContainer(this.CharacterFormat);
        (lvtStyle.m_chrPr as OwnerHolder).SetOwner(this);

        lvtStyle.m_tcPr = new CellProperties(Document);
        lvtStyle.m_tcPr.ImportContainer(this.ShadingFormat);
        (lvtStyle.m_tcPr as OwnerHolder).SetOwner(this);

        lvtStyle.m_tblPr = new TableFormat2(Document);
        lvtStyle.m_tblPr.ImportContainer(this.TableFormat);
        (lvtStyle.m_tblPr as OwnerHolder).SetOwner(this);

        return lvtStyle;

    }

    /// <summary>
    /// Close and clear all related resource.
    /// </summary>
    internal override void Close()
    {
        base.Close();

        if (this.m_ParaPr != null)
        {
            this.m_ParaPr.Close();
            this.m_ParaPr = null;
        }

        if (this.m_chrPr != null)
        {
            this.m_chrPr.Close();
            this.m_chrPr = null;
        }

        if (this.m_tcPr != null)
        {
            this.m_tcPr.Close();
            this.m_tcPr = null;
        }

        if (this.m_tblPr != null)
        {
            this.m_tblPr.Close();
            this.m_tblPr = null;
        }
    }
}
