/*
 * Models alignment-adjust as an AlignmentStyle, parsed from declaration tokens or given directly,
 * with AlignmentStyle.CreateDefault as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 'alignment-adjust' property of CSS3.
/// </summary>
internal class AlignmentAdjustProperty : CssPropertyValue<AlignmentStyle>
{
    internal AlignmentAdjustProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.AlignmentAdjust, cascadeToken, tokens)
    {
    }


    internal AlignmentAdjustProperty(AlignmentStyle alignment)
        : base(PropertyType.AlignmentAdjust, alignment)
    {
    }


    private AlignmentAdjustProperty()
        : base()
    {
    }


    internal override AlignmentStyle ParseValue(IList<Token> tokens)
    {
        // Wraps the tokens with this property's reader, and only FirstValue is turned into the
        // AlignmentStyle; no Validate call is made on the values here.
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        return new AlignmentStyle(values.FirstValue);
    }


    protected override CssPropertyValue<AlignmentStyle> CreateInstance()
    {
        return new AlignmentAdjustProperty();
    }


    public static AlignmentAdjustProperty InitialAlignmentAdjust()
    {
        return new AlignmentAdjustProperty(AlignmentStyle.CreateDefault());
    }
}
