/*
 * Table style that holds a conditional-formatting code plus its own paragraph, character, list and
 * border formatting. The constructor creates each format for the document and attaches it with
 * ᜀ(this). CloneImpl builds new format objects for the copy, fills them through ImportContainer
 * and attaches them to the copy, so copy and source hold separate format objects. Close closes
 * each format and clears its field.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Table style with conditional formatting.
/// </summary>
internal class TableStyle2 : Style, IStyle
{
    #region Fields

    #region Properties
    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    ConditionalFormattingCode _typeCode;

    CharacterFormatting _charFormat;
    ListFormatting _listFormat;
    BorderFormatting _borderFormat;

    #endregion
    #region Private Methods

    /// <summary>
    /// BaseParaFormat and ParaFormat both return m_ParaPr, the field inherited from Style.
    /// </summary>
    internal override ParagraphFormat BaseParaFormat
    {
        get { return m_ParaPr; }
    }

    internal ParagraphFormat ParaFormat
    {
        get { return m_ParaPr; }
    }
    internal CharacterFormatting CharFormat
    {
        get { return _charFormat; }
    }
    internal ListFormatting ListFormat
    {
        get { return _listFormat; }
    }
    internal BorderFormatting BorderFormat
    {
        get { return _borderFormat; }
    }
    internal ConditionalFormattingCode ConditionalCode
    {
        get { return _typeCode; }
    }
    #endregion
    #endregion
    #region Public Overrides


    /// <summary>
    /// Gets the type of the style.
    /// </summary>
    /// <value>The type of the style.</value>
    public override StyleType StyleKind
    {
        get { return StyleType.TableStyle; }
    }

    ///<summary>
    ///Initializes a new instance of the <see cref="TableStyle2"/> class.
    ///</summary>
    ///<param name="code">The code.</param>
    ///<param name="document">The document.</param>
    internal TableStyle2(ConditionalFormattingCode code, IDocument document)
        : base((Document)document)
    {
        _typeCode = code;
        // Each format is attached to this style with ᜀ(this) right after it is created; CloneImpl
        // repeats this for the copy.
        m_ParaPr = new ParagraphFormat(Document);
        m_ParaPr.ᜀ(this);
        _charFormat = new CharacterFormatting(Document);
        _charFormat.ᜀ(this);
        _listFormat = new ListFormatting(Document);
        _listFormat.ᜀ(this);
        _borderFormat = new BorderFormatting(Document);
        _borderFormat.ᜀ(this);
    }
    /// <summary>
    /// When overridden in a derived class, creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns></returns>
    public override IStyle Clone()
    {
        // Both Clone members go through CloneImpl, so the copying logic lives in one place.
        return (TableStyle2)CloneImpl();
    }
    IStyle IStyle.Clone()
    {
        return Clone();
    }
    protected override object CloneImpl()
    {
        // New format objects are created for the copy, filled by ImportContainer from this style's
        // formats and attached with ᜀ(pNew). Edits or Close on one style therefore do not reach
        // the other's formats.
        TableStyle2 pNew = (TableStyle2)base.CloneImpl();
        pNew.m_ParaPr = new ParagraphFormat(Document);
        pNew.m_ParaPr.ImportContainer(ParaFormat);
        pNew.m_ParaPr.ᜀ(pNew);

        pNew._charFormat = new CharacterFormatting(Document);
        pNew._charFormat.ImportContainer(CharFormat);
        pNew._charFormat.ᜀ(pNew);

        pNew._listFormat = new ListFormatting(Document);
        pNew._listFormat.ImportContainer(ListFormat);
        pNew._listFormat.ᜀ(pNew);

        pNew._borderFormat = new BorderFormatting(Document);
        pNew._borderFormat.ImportContainer(BorderFormat);
        pNew._borderFormat.ᜀ(pNew);
        return pNew;
    }

    /// <summary>
    /// Close doc object.
    /// </summary>
    internal override void Close()
    {
        // Runs base.Close first. Each format is then closed and set to null, so the null checks
        // make a repeated Close skip formats already released.
        base.Close();

        if (m_ParaPr != null)
        {
            m_ParaPr.Close();
            m_ParaPr = null;
        }
        if (_charFormat != null)
        {
            _charFormat.Close();
            _charFormat = null;
        }
        if (_listFormat != null)
        {
            _listFormat.Close();
            _listFormat = null;
        }
        if (_borderFormat != null)
        {
            _borderFormat.Close();
            _borderFormat = null;
        }
    }
    #endregion
}
