using System.Collections.Generic;

/// <summary>
/// This type allows you to position the text horizontally within the element.
/// TextAlign
/// </summary>
internal class TextAlignProperty : PropertyBase<LanvoDex.General.Paper.Css.Model.TextAlign>
{
    /// <summary>
    /// The token list is handed to the base class, which maps it onto the alignment keywords.
    /// </summary>
    internal TextAlignProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, nameToken, tokens)
    {
    }
    
    internal TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value)
    {
    }
    
    private TextAlignProperty()
    {
    }
    
    /// <summary>
    /// Blank instance for the base class; it carries no property type or value of its own.
    /// </summary>
    protected override PropertyBase2<EnumValue<LanvoDex.General.Paper.Css.Model.TextAlign>> CreateDefault()
    {
        return new TextAlignProperty();
    }
    
    /// <summary>
    /// Only left and right have ready-made factories; other alignments go through the value
    /// constructor.
    /// </summary>
    public static TextAlignProperty CreateLeft()
    {
        //align text to the left
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Left);
    }

    public static TextAlignProperty CreateRight()
    {
        //align text to the right
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Right);
    }
}
