/*
 * Declares two enum-valued properties on EnumPropertyBase: text combine mode and text alignment.
 * Neither overrides parsing, so token handling comes from EnumPropertyBase. Each offers a token
 * constructor, a value constructor and a private blank one that CreateEmpty returns. Text combine
 * mode defaults to Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextCombineModeProperty : EnumPropertyBase<TextCombineMode>
{
    #region Constructor

    internal TextCombineModeProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.TextCombineMode, owner, tokens)
    {
    }

    internal TextCombineModeProperty(TextCombineMode mode)
        : base(PropertyType.TextCombineMode, mode)
    {
    }

    private TextCombineModeProperty()
    {
    }

    #endregion

    #region TextCombineModeProperty Members

    #region Override methods

    /// <summary>
    /// The return type wraps the enum in StructValueNode, matching the value type of the base
    /// class.
    /// </summary>
    protected override PropertyBase<StructValueNode<TextCombineMode>> CreateEmpty()
    {
        return new TextCombineModeProperty();
    }

    #endregion

    public static TextCombineModeProperty CreateDefault
    {
        get { return new TextCombineModeProperty(TextCombineMode.Auto); }
    }

    #endregion
}

internal class TextAlignProperty : EnumPropertyBase<TextAlign>
{
    #region Constructor

    internal TextAlignProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.TextAlign, owner, tokens)
    {
    }

    internal TextAlignProperty(TextAlign align)
        : base(PropertyType.TextAlign, align)
    {
    }

    private TextAlignProperty()
    {
    }
    #endregion

    #region TextAlignProperty Members

    protected override PropertyBase<StructValueNode<TextAlign>> CreateEmpty()
    {
        return new TextAlignProperty();
    }

    /// <summary>
    /// Text alignment has no single default factory here; callers pick left or right explicitly.
    /// </summary>
    public static TextAlignProperty CreateLeft
    {
        get { return new TextAlignProperty(TextAlign.Left); }
    }

    public static TextAlignProperty CreateRight
    {
        get { return new TextAlignProperty(TextAlign.Right); }
    }

    #endregion
}
