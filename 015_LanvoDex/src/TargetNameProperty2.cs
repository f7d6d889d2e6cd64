using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Handles the target-name property.
/// </summary>
internal class TargetNameProperty2 : ValueParser2<TargetName>
{
    public TargetNameProperty2()
    {
    }

    /// <summary>
    /// Returns the string representation of the value.
    /// </summary>
    /// <param name="value">The value to represent.</param>
    /// <returns>The string representatin of the value.</returns>
    public override string Format(TargetName value)
    {
        int code = 10;

        switch (value)
        {
            case TargetName.Current:
                return PdfNamedAction.b("", code);
            case TargetName.Root:
                return PdfNamedAction.b("", code);
            case TargetName.Parent:
                return PdfNamedAction.b("", code);
            case TargetName.New:
                return PdfNamedAction.b("", code);
            case TargetName.Modal:
                return PdfNamedAction.b("", code);
        }
        throw new ArgumentException(PdfNamedAction.b("", code));
    }

    /// <summary>
    /// Tries to parse an css target-name given a token.
    /// </summary>
    /// <param name="token">The token holding the value.</param>
    /// <param name="result">The parsed value.</param>
    /// <returns>true, if the value could be parsed; false otherwise.</returns>
    public override bool TryParse(Token token, out TargetName result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordCurrent:
                result = TargetName.Current;
                return true;
            case TokenType.KeywordRoot:
                result = TargetName.Root;
                return true;
            case TokenType.KeywordParent:
                result = TargetName.Parent;
                return true;
            case TokenType.KeywordNew:
                result = TargetName.New;
                return true;
            case TokenType.KeywordModal:
                result = TargetName.Modal;
                return true;
        }
        result = TargetName.Current;
        return false;
    }

    /// <summary>
    /// Tries to parse an css target-name given a string.
    /// </summary>
    /// <param name="value">The css representation of the value.</param>
    /// <param name="result">The parsed value.</param>
    /// <returns>true, if the value could be parsed; otherwise an exception is thrown.</returns>
    public override bool TryParse(string value, out TargetName result)
    {
        int code = 3;
        string lower = value.ToLower();

        if (lower != null)
        {
            if (lower == PdfNamedAction.b("", code))
            {
                result = TargetName.Current;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = TargetName.Root;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = TargetName.Parent;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = TargetName.New;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = TargetName.Modal;
                return true;
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", code));
    }
}
