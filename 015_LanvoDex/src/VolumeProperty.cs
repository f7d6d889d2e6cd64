using System;
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Handles the volume property.
/// </summary>
internal class VolumeProperty : ValueParser2<Volume>
{
    public VolumeProperty()
    {
    }

    /// <summary>
    /// Returns the string representation of the value.
    /// </summary>
    /// <param name="value">The value to represent.</param>
    /// <returns>The string representatin of the value.</returns>
    public override string Format(Volume value)
    {
        int code = 5;

        switch (value)
        {
            case Volume.Silent:
                return PdfNamedAction.b("", code);
            case Volume.XSoft:
                return PdfNamedAction.b("", code);
            case Volume.Soft:
                return PdfNamedAction.b("", code);
            case Volume.Medium:
                return PdfNamedAction.b("", code);
            case Volume.Loud:
                return PdfNamedAction.b("", code);
            case Volume.XLoud:
                return PdfNamedAction.b("", code);
        }
        throw new ArgumentException(PdfNamedAction.b("", code));
    }

    /// <summary>
    /// Tries to parse a volume given a token.
    /// </summary>
    /// <param name="token">The token holding the value.</param>
    /// <param name="result">The parsed value.</param>
    /// <returns>true, if the value could be parsed; false otherwise.</returns>
    public override bool TryParse(Token token, out Volume result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordMedium:
                result = Volume.Medium;
                return true;
            case TokenType.KeywordSilent:
                result = Volume.Silent;
                return true;
            case TokenType.KeywordXSoft:
                result = Volume.XSoft;
                return true;
            case TokenType.KeywordSoft:
                result = Volume.Soft;
                return true;
            case TokenType.KeywordLoud:
                result = Volume.Loud;
                return true;
            case TokenType.KeywordXLoud:
                result = Volume.XLoud;
                return true;
        }
        result = Volume.Silent;
        return false;
    }

    /// <summary>
    /// Tries to parse a volume given a string.
    /// </summary>
    /// <param name="value">The css representation of the value.</param>
    /// <param name="result">The parsed value.</param>
    /// <returns>true, if the value could be parsed; otherwise an exception is thrown.</returns>
    public override bool TryParse(string value, out Volume result)
    {
        int code = 19;
        int index;
        string lower = value.ToLower();

        if (lower != null)
        {
            if (SymbolTables.VolumeKeywords == null)
            {
                Dictionary<string, int> keywords = new Dictionary<string, int>(6);
                keywords.Add(PdfNamedAction.b("", code), 0);
                keywords.Add(PdfNamedAction.b("", code), 1);
                keywords.Add(PdfNamedAction.b("", code), 2);
                keywords.Add(PdfNamedAction.b("", code), 3);
                keywords.Add(PdfNamedAction.b("", code), 4);
                keywords.Add(PdfNamedAction.b("", code), 5);
                SymbolTables.VolumeKeywords = keywords;
            }
            if (SymbolTables.VolumeKeywords.TryGetValue(lower, out index))
            {
                switch (index)
                {
                    case 0:
                        result = Volume.Silent;
                        return true;
                    case 1:
                        result = Volume.XSoft;
                        return true;
                    case 2:
                        result = Volume.Soft;
                        return true;
                    case 3:
                        result = Volume.Medium;
                        return true;
                    case 4:
                        result = Volume.Loud;
                        return true;
                    case 5:
                        result = Volume.XLoud;
                        return true;
                }
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", code));
    }
}
