using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class HyphensConverter : ValueIdentifier<Hyphens>
{
#if !PORTABLE
    /// <summary>
    /// Converts the logical value into its text value
    /// </summary>
    /// <param name="value">Logical value</param>
    /// <returns>Text value</returns>
#endif
    public override string Format(Hyphens value)
    {
        switch (value)
        {
            case Hyphens.None: return "none";
            case Hyphens.Manual: return "manual";
            case Hyphens.Auto: return "auto";

            default:
                throw new ArgumentException("value");
        }
    }

#if !PORTABLE
    /// <summary>
    /// Converts the specified value.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="value">The value.</param>
#endif
    public override bool ReadToken(CssTokenReader token, out Hyphens value)
    {
        switch (token.Type())
        {
            case TokenType.KeywordNone: value = Hyphens.None; return true;
            case TokenType.KeywordManual: value = Hyphens.Manual; return true;
            case TokenType.KeywordAuto: value = Hyphens.Auto; return true;
        }
        
        value = Hyphens.None;
        return false;
    }

#if !PORTABLE
    /// <summary>
    /// Converts the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="result">The result.</param>
    /// <exception cref="System.ArgumentException">value</exception>
#endif
    public override bool TryParse(string value, out Hyphens result)
    {
        switch (value.ToLower())
        {
            case "none": result = Hyphens.None; return true;
            case "manual": result = Hyphens.Manual; return true;
            case "auto": result = Hyphens.Auto; return true;
        }
        throw new ArgumentException("value");
    }
}
