/*
 * Converts the two transform-style values, flat and preserve-3d, between the enum, CSS text and
 * token type.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts transform-style values between their enum, text and token forms.
/// </summary>
internal class TransformStyleConverter : ConverterBase<TransformStyle>
{
	public TransformStyleConverter()
	{ }

	public override string ToString(TransformStyle value)
	{
		switch (value)
		{
			case TransformStyle.Flat:
				return "flat";
			case TransformStyle.Preserve3D:
				return "preserve-3d";
			default:
				// Enum values other than the two listed cannot be written out and raise
				// ArgumentException.
				throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string value, out TransformStyle result)
	{
		// Matching is case-insensitive, so "Preserve-3D" yields Preserve3D. Text that matches
		// neither value throws instead of returning false.
		switch (value.ToLower())
		{
			case "flat":
				result = TransformStyle.Flat;
				return true;
			case "preserve-3d":
				result = TransformStyle.Preserve3D;
				return true;
			default:
				throw new ArgumentException("value");
		}
	}

	public override bool TryParse(CssToken token, out TransformStyle result)
	{
		switch (token.Type)
		{
			case TokenType.KeywordFlat:
				result = TransformStyle.Flat;
				return true;
			case TokenType.KeywordPreserve3D:
				result = TransformStyle.Preserve3D;
				return true;
			default:
				// Other token types report false, with Flat placed in the out parameter.
				result = TransformStyle.Flat;
				return false;
		}
	}
}
