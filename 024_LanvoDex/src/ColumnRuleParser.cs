/*
 * Turns a column-rule declaration of one to three tokens into width, color and style values,
 * classifying each token by its type alone. Values are added in the order the tokens appear, so
 * the list's order follows the input rather than fixed slots. CreateDefaultValues supplies style,
 * black color and initial width.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

	internal class ColumnRuleParser : CssPropertyBase
    {

		internal ColumnRuleParser(CssToken from, IList<CssToken> parameterLists) : 
			base(PropertyType.ColumnRule, from, parameterLists) {
		}
		
		private ColumnRuleParser() {
		}

        /// <summary>
        /// Walks the list with an enumerator so up to three tokens are converted in turn, returning
        /// as soon as the tokens run out.
        /// </summary>
        protected override AnimationValueList ParseTokens(IList<CssToken> list, AnimationValueList retValue) {
			if (list.Count == 0) {
				throw new CssParseException(from());
			}
			IEnumerator<CssToken> iter = list.GetEnumerator();
            // This first MoveNext cannot fail, because the empty list was rejected above.
            iter.MoveNext();
            retValue.Add(convertSingleValue(iter.Current));

			if (!iter.MoveNext()) {
				return retValue;
			}
			retValue.Add(convertSingleValue(iter.Current));
            if (!iter.MoveNext())
            {
                return retValue;
            }
			retValue.Add(convertSingleValue(iter.Current));

            // A fourth token is an error, reported at that token itself rather than at from().
            if (iter.MoveNext())
			{
				throw new CssParseException(iter.Current);
			}
			return retValue;
		}
		
        protected override AnimationValueList CreateDefaultValues() {
            AnimationValueList retValue = new AnimationValueList();
            retValue.Add(ColumnRuleStyleProperty.InitialValue());
            retValue.Add(BorderColorValue.FromColor(Color.Black));
            retValue.Add(BorderWidthValue.InitialValue());
            return retValue;
        }
		
		/// <summary>
		/// Maps a token's type to a value kind: widths from thin, medium and thick, bare numbers
		/// and length units; colors from color and hex tokens; styles from the style keywords; any
		/// other type throws at the token.
		/// </summary>
		private AnimationValue convertSingleValue(CssToken token) {
			switch (token.getType())
			{
				case TokenType.KeywordThin:
				case TokenType.KeywordThick:
				case TokenType.KeywordMedium:
				case TokenType.Number:
				case TokenType.ValueEms:
				case TokenType.ValueExs:
				case TokenType.ValuePx:
				case TokenType.ValueCm:
				case TokenType.ValueMm:
				case TokenType.ValueIn:
				case TokenType.ValuePt:
				case TokenType.ValuePc:
					return new BorderWidthValue(from(), new CssToken[]{token});
				
				// A plain Ident token, one not lexed as a width or style keyword, is treated as a
				// color.
				case TokenType.Ident:
				case TokenType.Color:
				case TokenType.Hexcolor:
					return new BorderColorValue(from(), new CssToken[]{token});
				
				case TokenType.KeywordHidden:
				case TokenType.KeywordNone:
				case TokenType.KeywordDotted:
				case TokenType.KeywordDashed:
				case TokenType.KeywordSolid:
				case TokenType.KeywordDouble:
				case TokenType.KeywordGroove:
				case TokenType.KeywordRidge:
				case TokenType.KeywordInset:
				case TokenType.KeywordOutset:
					return new ColumnRuleStyleProperty(from(), new CssToken[]{token});
				
				default:
					throw new CssParseException(token);
				
			}
		}
		
		protected override PropertyBase<CssValue> CreateParser() {
            return new ColumnRuleParser();
		}
	}
