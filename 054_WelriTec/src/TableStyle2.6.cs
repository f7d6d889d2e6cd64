using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Table style class.
/// </summary>
internal class TableStyle2 : Style, IStyleFormats
{
    #region Fields

    ParagraphFormat paraFormat;
    ListFormat listFormat;
    CharacterFormat2 charFormat;
    BorderFormat tblPr;
    ShadingFormat rowPr;

    Dictionary<ConditionalFormattingCode, ConditionalFormat> dicConFormat;
    #endregion

    #region Propeties
    /// <summary>
    /// Gets the paragraph format for this table style.
    /// </summary>
    public ParagraphFormat GetParagraphFormat()
    {
        return paraFormat;
    }

    /// <summary>
    /// Gets the list format.
    /// </summary>
    /// <returns>The list format.</returns>
    public ListFormat GetListFormat()
    {
        if (listFormat == null)
        {
            listFormat = new ListFormat(Document,this as Style);
        }
        return listFormat;
    }
    /// <summary>
    /// Get the Character format for this builtInTable style.
    /// </summary>
    public CharacterFormat2 GetCharacterFormat()
    {
        return charFormat;
    }

    /// <summary>
    /// Get the builtInTable format for this builtInTable style.
    /// </summary>
    public BorderFormat GetBorderFormat()
    {
        return tblPr;
    }

    /// <summary>
    /// Gets the row format.
    /// </summary>
    public ShadingFormat GetRowFormat()
    {
        return rowPr;
    }

    /// <summary>
    /// Gets the type of the style.
    /// </summary>
    public override StyleType StyleType
    {
        get { return WelriTec.Documents.StyleType.TableStyle; }
    }

    internal Dictionary<ConditionalFormattingCode, ConditionalFormat> GetConditionalFormats()
    {
        return dicConFormat;
    }

    /// <summary>
    /// Gets the base style.
    /// </summary>
    internal TableStyle2 GetBaseTableStyle()
    {
        return BaseStyle as TableStyle2;
    }

    #endregion
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="TableStyle2"/> class.
    /// </summary>
    internal TableStyle2(IDocument doc)
        : base((Document)doc)
    {
        dicConFormat = new Dictionary<ConditionalFormattingCode, ConditionalFormat>();
        paraFormat = new ParagraphFormat(Document);
        paraFormat.jo(this);
        charFormat = new CharacterFormat2(Document);
        charFormat.jo(this);
        tblPr = new BorderFormat(Document);
        tblPr.jo(this);
        rowPr = new ShadingFormat(Document);
        rowPr.jo(this);
   
    }


    internal ConditionalFormat AddConditionalStyle(ConditionalFormattingCode code)
    {
        ConditionalFormat confStyle = new ConditionalFormat(code, Document);
        dicConFormat.Add(code, confStyle);

        return confStyle;
    }


    #endregion

    #region Methods
    /// <summary>
    /// Applies the base style.
    /// </summary>
    /// <param name="baseStyleName">Name of the base style.</param>
    public override void ApplyBaseStyle(string baseStyleName)
    {
        base.ApplyBaseStyle(baseStyleName);
        if (GetBaseTableStyle() != null)
        {
            paraFormat.ApplyBase(GetBaseTableStyle().GetParagraphFormat());
            charFormat.ApplyBase(GetBaseTableStyle().GetCharacterFormat());
            tblPr.ApplyBase(GetBaseTableStyle().GetBorderFormat());
            rowPr.ApplyBase(GetBaseTableStyle().GetRowFormat());
        }
    }

    /// <summary>
    /// Clones an instance of the <see cref="TableStyle2"/> class.
    /// </summary>
    /// <returns>Cloned Style.</returns>
    public override IStyle Clone()
    {
        return (TableStyle2)CloneImpl();
    }

    protected override object CloneImpl()
    {
        TableStyle2 style = (TableStyle2)base.CloneImpl();
        style.dicConFormat = new Dictionary<ConditionalFormattingCode, ConditionalFormat>(dicConFormat);

        style.paraFormat = new ParagraphFormat(Document);
        style.paraFormat.ImportContainer(this.GetParagraphFormat());
        style.paraFormat.vi(this.GetParagraphFormat());
        style.paraFormat.jo(style);

        style.charFormat = new CharacterFormat2(Document);
        style.charFormat.ImportContainer(this.GetCharacterFormat());
        style.charFormat.jo(style);

        style.tblPr = new BorderFormat(Document);
        style.tblPr.ImportContainer(this.GetBorderFormat());
        style.tblPr.jo(style);

        style.rowPr = new ShadingFormat(Document);
        style.rowPr.ImportContainer(this.GetRowFormat());
        style.rowPr.jo(style);

        return style;
    }

    /// <summary>
    /// Close method.
    /// </summary>
    internal override void Close()
    {
        base.Close();
        if (paraFormat != null)
        {
            paraFormat.Close();
            paraFormat = null;
        }

        if (charFormat != null)
        {
            charFormat.Close();
            charFormat = null;
        }

        if (tblPr != null)
        {
            tblPr.Close();
            tblPr = null;
        }

        if (rowPr != null)
        {
            rowPr.Close();
            rowPr = null;
        }

    }

    #endregion
}
