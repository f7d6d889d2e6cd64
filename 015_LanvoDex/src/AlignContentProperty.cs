/*
 * Models align-content as an AlignContent enum held in a CssStructValue. It is created either from
 * a cascade token with its declaration tokens or directly from a value, and InitialAlignContent
 * supplies Stretch.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 'align-content' property of CSS3.
/// </summary>
internal class AlignContentProperty : CssStructValue<AlignContent>
{
    internal AlignContentProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.AlignContent, cascadeToken, tokens)
    {
    }


    internal AlignContentProperty(AlignContent alignContent)
        : base(PropertyType.AlignContent, alignContent)
    {
    }


    private AlignContentProperty()
        : base()
    {
    }


    /// <summary>
    /// Hands the base class a new, empty AlignContentProperty built through the private
    /// constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<AlignContent>> CreateInstance()
    {
        return new AlignContentProperty();
    }


    public static AlignContentProperty InitialAlignContent()
    {
        return new AlignContentProperty(AlignContent.Stretch);
    }
}
