/*
 * Turns the tokens of a transform value into a collection of transform function objects. The
 * constructor walks the argument tokens and hands each one to ParseFunction. ParseFunction splits
 * that token's own text into numbers and reads as many arguments as the function type takes. The
 * results build up in the functions field in input order, and ToString and GetFunctions both work
 * from that collection.
 */
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransformValueParser: ValueBase {
	/// <summary>
	/// Filled only by ParseFunction, so it stays empty after the parameterless constructor or after
	/// a lone none.
	/// </summary>
	private ItemCollection functions = new ItemCollection();
	internal TransformValueParser():
		base(TokenReader.CreateEmpty()) {
	}

	/// <summary>
	/// args must hold at least one token, because args[0] is read as the base token before the loop
	/// runs.
	/// </summary>
	internal TransformValueParser(IList<TokenReader> args):
		base(args[0]) {
		for (int i = 0; i < args.Count; i++) {
			var arg = args[i];
			// none is allowed only as the first token, where it adds nothing. Example: [none, R]
			// yields one function for R, while [R, none] throws at the second token.
			if (i == 0) {
				if (arg.GetTokenType() != TokenType.KeywordNone) {
					ParseFunction(arg);
				}
			} else {
				if (arg.GetTokenType() != TokenType.KeywordNone) {
					ParseFunction(arg);
				} else {
					throw new CssParseException(arg);
				}
			}
		}
	}

	private void ParseFunction(TokenReader token) {
		// The function token's own text is split into numeric tokens. Every argument below is read
		// from this enumerator with a LengthParser constructed with true.
		TokenEnumerator tokens = CssTokenPatterns.CreateNumeric(token.GetText(), CssTokenPatterns.NumberType.Number);
		LengthParser parser = new LengthParser(true);
		float first;

		// A token type with no case below passes through the switch without adding anything and
		// without raising an error.
		switch (token.GetTokenType()) {
			// In the one-or-two-value forms the first value is always read, and MoveNext then
			// decides whether a second value is present. This is how skew, translate and scale
			// accept either one or two numbers.
			case TokenType.KeywordFunctionSkew:
				first = parser.Parse(tokens.Next()).GetValue();
				if (tokens.MoveNext()) {
					functions.Add(new SkewFunction(first, parser.Parse(tokens.GetCurrent()).GetValue()));
				} else {
					functions.Add(new SkewFunction(first));
				}
				break;

			// The single-value forms read exactly one value with Next, and any further tokens are
			// left unread.
			case TokenType.KeywordFunctionSkewX:
				functions.Add(new SkewXFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionSkewY:
				functions.Add(new SkewYFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionTranslate:
				first = parser.Parse(tokens.Next()).GetValue();
				if (tokens.MoveNext()) {
					functions.Add(new TranslateFunction(first, parser.Parse(tokens.GetCurrent()).GetValue()));
				} else {
					functions.Add(new TranslateFunction(first));
				}
				break;

			case TokenType.KeywordFunctionTranslateX:
				functions.Add(new TranslateXFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionTranslateY:
				functions.Add(new TranslateYFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionTranslate3D:
				// The 3D forms first move the enumerator past the opening round bracket, then read
				// three values in X, Y, Z order.
				tokens.Skip(TokenPattern.ForType(TokenType.LeftRoundBracket));
				tokens.Skip(new TokenType[] { TokenType.LeftRoundBracket });

				float X = parser.Parse(tokens.Next()).GetValue();
				float Y = parser.Parse(tokens.Next()).GetValue();
				float Z = parser.Parse(tokens.Next()).GetValue();

				functions.Add(new Translate3DFunction(X, Y, Z));
				break;

			case TokenType.KeywordFunctionTranslateZ:
				functions.Add(new TranslateZFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionScale:
				first = parser.Parse(tokens.Next()).GetValue();
				if (tokens.MoveNext()) {
					functions.Add(new ScaleFunction(first, parser.Parse(tokens.GetCurrent()).GetValue()));
				} else {
					functions.Add(new ScaleFunction(first));
				}
				break;

			case TokenType.KeywordFunctionScaleX:
				functions.Add(new ScaleXFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionScaleY:
				functions.Add(new ScaleYFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionScale3D:
				tokens.Skip(TokenPattern.ForType(TokenType.LeftRoundBracket));
				tokens.Skip(new TokenType[] { TokenType.LeftRoundBracket });

				float sx = parser.Parse(tokens.Next()).GetValue();
				float sy = parser.Parse(tokens.Next()).GetValue();
				float sz = parser.Parse(tokens.Next()).GetValue();

				functions.Add(new Scale3DFunction(sx, sy, sz));
				break;

			case TokenType.KeywordFunctionScaleZ:
				functions.Add(new ScaleZFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionRotate:
				functions.Add(new RotateFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			// Reads four values: the three axis components first and the angle last.
			case TokenType.KeywordFunctionRotate3D:
				tokens.Skip(TokenPattern.ForType(TokenType.LeftRoundBracket));
				tokens.Skip(new TokenType[] { TokenType.LeftRoundBracket });

				float x = parser.Parse(tokens.Next()).GetValue();
				float y = parser.Parse(tokens.Next()).GetValue();
				float z = parser.Parse(tokens.Next()).GetValue();
				float angle = parser.Parse(tokens.Next()).GetValue();

				functions.Add(new Rotate3DFunction(x, y, z, angle));
				break;

			case TokenType.KeywordFunctionRotateX:
				functions.Add(new RotateXFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionRotateY:
				functions.Add(new RotateYFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			case TokenType.KeywordFunctionRotateZ:
				functions.Add(new RotateZFunction(parser.Parse(tokens.Next()).GetValue()));
				break;

			// Six values are read in strict order, a through f.
			case TokenType.KeywordFunctionMatrix:
				float a = parser.Parse(tokens.Next()).GetValue();
				float b = parser.Parse(tokens.Next()).GetValue();
				float c = parser.Parse(tokens.Next()).GetValue();
				float d = parser.Parse(tokens.Next()).GetValue();
				float e = parser.Parse(tokens.Next()).GetValue();
				float f = parser.Parse(tokens.Next()).GetValue();

				functions.Add(new MatrixFunction(a, b, c, d, e, f));
				break;

			// Sixteen values are read into m11 through m44 in the order they appear in the text.
			case TokenType.KeywordFunctionMatrix3D:
				tokens.Skip(TokenPattern.ForType(TokenType.LeftRoundBracket));
				tokens.Skip(new TokenType[] { TokenType.LeftRoundBracket });

				float m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44;

				m11 = parser.Parse(tokens.Next()).GetValue();
				m12 = parser.Parse(tokens.Next()).GetValue();
				m13 = parser.Parse(tokens.Next()).GetValue();
				m14 = parser.Parse(tokens.Next()).GetValue();
				m21 = parser.Parse(tokens.Next()).GetValue();
				m22 = parser.Parse(tokens.Next()).GetValue();
				m23 = parser.Parse(tokens.Next()).GetValue();
				m24 = parser.Parse(tokens.Next()).GetValue();
				m31 = parser.Parse(tokens.Next()).GetValue();
				m32 = parser.Parse(tokens.Next()).GetValue();
				m33 = parser.Parse(tokens.Next()).GetValue();
				m34 = parser.Parse(tokens.Next()).GetValue();
				m41 = parser.Parse(tokens.Next()).GetValue();
				m42 = parser.Parse(tokens.Next()).GetValue();
				m43 = parser.Parse(tokens.Next()).GetValue();
				m44 = parser.Parse(tokens.Next()).GetValue();

				var matrix = new Matrix3DFunction(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);
				functions.Add(matrix);
				break;
		}
	}

	/// <summary>
	/// Delegates to the collection, so the text reflects whatever functions have been parsed.
	/// </summary>
	public override string ToString() {
		return functions.ToString();
	}

	/// <summary>
	/// Returns an instance with an empty base token and no functions.
	/// </summary>
	static public TransformValueParser Create() {
		return new TransformValueParser();
	}

	/// <summary>
	/// Returns the functions field that ParseFunction fills, in input order.
	/// </summary>
	public ItemCollection GetFunctions() {
		return functions;
	}
}
