/*
 * Represents a vertical-align declaration that holds either a keyword alignment or a computed
 * length. The constructor that is used decides isKeyword, and CssText writes out whichever value
 * is set. CreateBaseline builds a baseline keyword declaration from an empty token.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal class VerticalAlignDeclaration : DeclarationBase
{
    private readonly ComputedLength lengthValue;
    /// <summary>
    /// This flag tells which of the two value fields is meaningful; the other keeps its default
    /// value.
    /// </summary>
    private readonly bool isKeyword;
    private readonly LanvoDex.General.Paper.Css.Model.VerticalAlign alignment;
    internal VerticalAlignDeclaration(CssTokenReader token, LanvoDex.General.Paper.Css.Model.VerticalAlign align) : base(token)
    {
        alignment = align;
        isKeyword = true;
    }
    internal VerticalAlignDeclaration(CssTokenReader token, ComputedLength length) : base(token)
    {
        lengthValue = length;
        isKeyword = false;
    }
    [SpecialName]
    public bool IsKeyword()
    {
        return isKeyword;
    }
    [SpecialName]
    public ComputedLength LengthValue()
    {
        return lengthValue;
    }
    [SpecialName]
    public LanvoDex.General.Paper.Css.Model.VerticalAlign Alignment()
    {
        return alignment;
    }
    [SpecialName]
    protected override string CssText()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        if (IsKeyword())
        {
            // The keyword is written by its enum name as EnumConverter returns it.
            stringBuilder.Append(EnumConverter.For<LanvoDex.General.Paper.Css.Model.VerticalAlign>().GetName(Alignment()));
        }
        else
        {
            // StringBuilder.Append(object) writes the length's ToString result and appends nothing
            // if the length is null.
            stringBuilder.Append(LengthValue());
        }
        return stringBuilder.ToString();
    }
    [SpecialName]
    public static VerticalAlignDeclaration CreateBaseline()
    {
        // Gives a baseline keyword declaration built from an empty token.
        return new VerticalAlignDeclaration(CssTokenReader.CreateEmpty(), LanvoDex.General.Paper.Css.Model.VerticalAlign.Baseline);
    }
}
