/*
 * Holds a target name that is either a keyword enum value or a quoted string, parsed from a token
 * or given directly, and rebuilds its CSS text. The String enum value marks the quoted form, and
 * targetString is set only in that case.
 */
using System;
using System.Text;

internal class TargetNameValue : CssExpression
{
    private readonly LanvoDex.General.Paper.Css.Model.TargetName targetName;

    private readonly string targetString;

    internal TargetNameValue(LanvoDex.General.Paper.Css.Model.TargetName A_0) : base(Token.CreateEmpty())
    {
        this.targetName = A_0;
    }

    internal TargetNameValue(Token A_0) : base(A_0)
    {
        // A string token is unquoted and tagged String. Any other token must be recognized by the
        // TargetName converter.
        if ((A_0.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.String))
        {
            this.targetString = CssParsingHelper.UnquoteString(A_0);
            this.targetName = LanvoDex.General.Paper.Css.Model.TargetName.String;
        }
        else
        {
            this.targetName = CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TargetName>().Parse(A_0);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        System.Text.StringBuilder string_builder = new System.Text.StringBuilder();
        if ((this.GetTargetName() != LanvoDex.General.Paper.Css.Model.TargetName.String))
        {
            string_builder.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TargetName>().Format(this.GetTargetName()));
        }
        else
        {
            // Quoted targets go through a format string with the stored text. A value built
            // directly from the String enum has a null string here.
            string_builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 3), this.GetTargetString());
        }
        return string_builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static TargetNameValue CreateCurrent()
    {
        return new TargetNameValue(LanvoDex.General.Paper.Css.Model.TargetName.Current);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.TargetName GetTargetName()
    {
        return this.targetName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTargetString()
    {
        return this.targetString;
    }
}
