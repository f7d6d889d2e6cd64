/*
 * Parses a font-face src list by keeping every url, format and local token in order, skipping
 * commas, and throwing CssParseException at the first token of any other type; the kept tokens are
 * wrapped in a FontSourceList.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

	/// <summary>
	///<p>
	/// The <code>src</code> property.
	///</p>
	/// </summary>
	internal class FontSourceParser:PropertyBase<FontSourceList> {
		internal FontSourceParser(CssToken from, IList<CssToken> parameterLists) : 
			base(PropertyType.Src, from, parameterLists) {
		}
		
		private FontSourceParser() {
		}
		
		internal FontSourceParser(FontSourceList value):base(PropertyType.Src, value) {
		}
		
		/// <summary>
		/// An empty list yields an empty FontSourceList rather than an error.
		/// </summary>
		internal override FontSourceList ParseTokens(IList<CssToken> list)
        {
			List<CssToken> temp = new List<CssToken>();
			foreach(CssToken t in list)
			{
				if (t.getType() == TokenType.Url || t.getType() == TokenType.KeywordFontFaceFormat 
                    || t.getType() == TokenType.KeywordLocalUri)
				{
					temp.Add(t);
					continue;
				} 
				if (t.getType() == TokenType.Comma)
				{
					continue;
				}
				throw new CssParseException(t);
			}

			return new FontSourceList(temp);
        }

		protected override PropertyBase<FontSourceList> CreateParser() {
		    // Unlike the no-argument constructor, this passes the current getValue() result to the
		    // new instance.
		    return new FontSourceParser(getValue());
        }
	}
