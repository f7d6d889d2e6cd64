/*
 * Defines a table style that carries a conditional formatting code and four format containers:
 * paragraph, border, shading and character formatting. Each container is created for the style's
 * document and owned by the style. Cloning gives the copy its own containers filled from this
 * style's values, and Close releases each container and clears its reference.
 */
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class TableStyleDefinition : Style, IStyle
{
    #region Properties

    internal ParagraphFormat ParagraphProperties
    {
        get
        {
            return _paraFormat;
        }
    }
    internal BorderFormat Borders
    {
        get
        {
            return _borders;
        }
    }

    internal ShadingFormat Shading
    {
        get
        {
            return _shading;
        }
    }

    internal CharacterFormatting CharacterProperties
    {
        get
        {
            return _charFormat;
        }
    }

    internal ConditionalFormattingCode ConditionalCode
    {
        get
        {
            return _conditionalCode;
        }
    }
    public override StyleType StyleKind
    {
        get { return StyleType.TableStyle; }
    }
    #endregion

    internal TableStyleDefinition(ConditionalFormattingCode formatCode, IDocument doc)
        : base((Document)doc)
    {
        // Each container is given this style as owner right after it is created.
        this._conditionalCode = formatCode;
        this._paraFormat = new ParagraphFormat(Document);
        this._paraFormat.SetOwner(this);
        this._borders = new BorderFormat(Document);
        this._borders.SetOwner(this);
        this._shading = new ShadingFormat(Document);
        this._shading.SetOwner(this);
        this._charFormat = new CharacterFormatting(Document);
        this._charFormat.SetOwner(this);
    }

    /// <summary>
    /// Returns the copy built by CloneImpl, cast to this type.
    /// </summary>
    public override IStyle Clone()
    {
        return (TableStyleDefinition)CloneImpl();
    }

    /// <summary>
    /// The explicit interface member delegates to the public Clone.
    /// </summary>
    IStyle IStyle.Clone()
    {
        return (IStyle)Clone();
    }
    protected override object CloneImpl()
    {
        // After the base copy, every container is replaced with a new one that imports this
        // style's values and is owned by the copy, so changes to one style's formats do not reach
        // the other.
        TableStyleDefinition style = (TableStyleDefinition)base.CloneImpl();
        style._paraFormat = new ParagraphFormat(Document);
        style._paraFormat.ImportContainer(ParagraphProperties);
        style._paraFormat.SetOwner(style);
        style._borders = new BorderFormat(Document);
        style._borders.ImportContainer(Borders);
        style._borders.SetOwner(style);
        style._shading = new ShadingFormat(Document);
        style._shading.ImportContainer(Shading);
        style._shading.SetOwner(style);
        style._charFormat = new CharacterFormatting(Document);
        style._charFormat.ImportContainer(CharacterProperties);
        style._charFormat.SetOwner(style);
        return style;
    }
    internal override void Close()
    {
        // The null checks let a repeated call skip containers already closed and cleared.
        base.Close();
        if (_paraFormat != null)
        {
            _paraFormat.Close();
            _paraFormat = null;
        }
        if (_borders != null)
        {
            _borders.Close();
            _borders = null;
        }
        if (_shading != null)
        {
            _shading.Close();
            _shading = null;
        }
        if (_charFormat != null)
        {
            _charFormat.Close();
            _charFormat = null;
        }
    }

    private ParagraphFormat _paraFormat;
    private BorderFormat _borders;
    private ShadingFormat _shading;
    private CharacterFormatting _charFormat;
    /// <summary>
    /// Assigned only in the constructor and exposed through ConditionalCode.
    /// </summary>
    private ConditionalFormattingCode _conditionalCode;
}
