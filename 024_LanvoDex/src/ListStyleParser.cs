/*
 * Parses a list-style declaration by sorting each token into a position, type or image value
 * according to its token type, adding one value per token in input order. An empty list or an
 * unknown token type throws CssParseException, and CreateDefaultValues supplies initial type,
 * position and image values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

	/// <summary>
	///<p>The <code>list-style</code> property.</p>
	/// </summary>
	internal class ListStyleParser : CssPropertyBase
    {
        internal ListStyleParser(CssToken from, IList<CssToken> parameterLists) :
            base(PropertyType.ListStyle, from, parameterLists)
        {
        }

        private ListStyleParser()
        {
        }

        /// <summary>
        /// Any number of tokens is accepted and each adds exactly one value to the caller's rules
        /// list, which is also returned; e.g. square inside adds a type value then a position
        /// value.
        /// </summary>
        protected override AnimationValueList ParseTokens(IList<CssToken> list, AnimationValueList rules)
		{
			if (list.Count == 0)
			{
				throw new CssParseException(from());
			}
			foreach (CssToken t in list)
			{
				switch (t.getType())
				{
					case TokenType.KeywordInside:
					case TokenType.KeywordOutside:
						rules.Add(new ListStylePositionValue(from(), new CssToken[]{t}));
						break;

                    case TokenType.KeywordDisc:
					case TokenType.KeywordCircle:
					case TokenType.KeywordSquare:
                    case TokenType.KeywordDecimal:
					case TokenType.KeywordDecimalLeadingZero:
					case TokenType.KeywordLowerRoman:
					case TokenType.KeywordUpperRoman:
					case TokenType.KeywordLowerGreek:
					case TokenType.KeywordLowerLatin:
					case TokenType.KeywordUpperLatin:
					case TokenType.KeywordArmenian:
					case TokenType.KeywordGeorgian:
					case TokenType.KeywordLowerAlpha:
                    case TokenType.KeywordUpperAlpha:
                        rules.Add(new ListStyleTypeValue(from(), new CssToken[]{t}));
						break;
					
					// KeywordNone is routed here, so none becomes a ListStyleImageValue, never a
					// type value.
					case TokenType.Url:
					case TokenType.KeywordNone:
						rules.Add(new ListStyleImageValue(from(), new CssToken[]{t}));
						break;
					
					// Any other token type stops parsing at that token, leaving values already
					// added for earlier tokens in rules.
					default:
						throw new CssParseException(t);
					
				}
			}
			return rules;
		}
		
		/// <summary>
		/// Defaults come in type, position, image order, whereas parsed values follow token order.
		/// </summary>
		protected override AnimationValueList CreateDefaultValues() {
	        AnimationValueList retValue = new AnimationValueList();
	        retValue.Add(ListStyleTypeValue.InitialValue());
	        retValue.Add(ListStylePositionValue.InitialValue());
	        retValue.Add(ListStyleImageValue.InitialValue());
            return retValue;
        }



        protected override PropertyBase<CssValue> CreateParser() 
		{
            return new ListStyleParser();
		}

		
	}
