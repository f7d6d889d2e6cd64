/*
 * Converts TransformStyle values to and from the keywords flat and preserve-3d, as plain strings
 * and as tokens. Format and TryParse use the same two pairs, with TryParse lowercasing its input
 * first, while TryParseToken maps only the type of tokens.Current.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

/// <summary>
/// Defines the transform style value converter.
/// </summary>
internal sealed class TransformStyleConverter : Base<TransformStyle>
{
    #region Methods

    public override string Format(TransformStyle value)
    {
        switch (value)
        {
            case TransformStyle.Flat: return "flat";
            case TransformStyle.Preserve3D: return "preserve-3d";
        }

        // A value other than Flat or Preserve3D throws instead of producing text.
        throw new ArgumentException("value");
    }

    public override bool TryParse(string value, out TransformStyle result)
    {
        // Lowercasing makes "Preserve-3D" parse like "preserve-3d"; a null string fails here with
        // a NullReferenceException.
        switch (value.ToLower())
        {
            case "flat":
                result = TransformStyle.Flat;
                return true;
            case "preserve-3d":
                result = TransformStyle.Preserve3D;
                return true;
        }

        // Unrecognised text throws an ArgumentException rather than returning false.
        throw new ArgumentException("value");
    }

    public override bool TryParseToken(TokenReader tokens, out TransformStyle result)
    {
        switch (tokens.Current)
        {
            case TokenType.KeywordFlat:
                result = TransformStyle.Flat;
                return true;
            case TokenType.KeywordPreserve3D:
                result = TransformStyle.Preserve3D;
                return true;
        }

        // An unmatched token leaves the out value as Flat, with false marking the failure.
        result = TransformStyle.Flat;
        return false;
    }

    #endregion
}
