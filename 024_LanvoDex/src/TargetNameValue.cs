/*
 * Represents a target-name value that is either a string or a TargetName keyword, created from a
 * TargetName directly or parsed from a token, and turned back into text by BuildText.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNameValue : ValueBase
{
    private readonly TargetName targetName;
    private readonly string stringValue;


    /// <summary>
    /// Values built this way leave stringValue null, so StringValue() only returns text for values
    /// parsed from a string token.
    /// </summary>
    internal TargetNameValue(TargetName Name)
        : base(TokenReader.ᜀ())
    {
        targetName = Name;
    }

    internal TargetNameValue(TokenReader term)
        : base(term)
    {
        if (term.ᜅ() == TokenType.String)
        {
            stringValue = sprẶ.ᜀ(term);
            targetName = LanvoDex.General.Paper.Css.Model.TargetName.String;
        }
        else
        {
            targetName = EnumParser.ᜁ<TargetName>().ᜀ(term);
        }
    }

    protected override string BuildText()
    {
        StringBuilder result = new StringBuilder();
        if (TargetName() == LanvoDex.General.Paper.Css.Model.TargetName.String)
        {
            // For example, a stringValue of abc is written as "abc", wrapped in double quotes.
            result.AppendFormat("\"{0}\"", StringValue());
        }
        else
        {
            result.Append(EnumParser.ᜁ<TargetName>().ᜆ(TargetName()));
        }
        return result.ToString();
    }

    internal static TargetNameValue CreateCurrent()
    {
        return new TargetNameValue(LanvoDex.General.Paper.Css.Model.TargetName.Current);
    }

    public TargetName TargetName()
    {
        return targetName;
    }

    public string StringValue()
    {
        return stringValue;
    }
}
