internal partial class DocumentXmlWriter
	{ 
		/// <summary>
		/// Builds the style text for one run by appending fragments in a fixed order: spacing,
		/// color, character style, shading, six AppendStyleProperty calls keyed by numeric ids,
		/// script position, decoration, then an optional direction fragment. cf and cf.Document
		/// must be non-null because the helpers read cf.Document directly. The order of the appends
		/// is the order the fragments appear in the returned string.
		/// </summary>
		private string BuildRunProperties(WelriTec.Formatting.CharacterFormat cf)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(GetSpacingCss(cf));
			sb.Append(GetColorCss(cf));
			sb.Append(BuildCharacterStyle(cf));
			sb.Append(BuildShadingProperties(cf));
			AppendStyleProperty((short)54, WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), cf, sb);
			AppendStyleProperty((short)4, WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), cf, sb);
			AppendStyleProperty((short)53, WelriTec.BookmarkStart.b("", 5), string.Empty, cf, sb);
			AppendStyleProperty((short)5, WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), cf, sb);
			AppendStyleProperty((short)55, WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), cf, sb);
			AppendStyleProperty((short)6, WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), cf, sb);
			sb.Append(BuildInheritedScriptPosition(cf));
			sb.Append(BuildInheritedFormatting(cf));
			// The direction fragment is written when the run is right-to-left or when value 58 is
			// explicitly set. Bidi picks which of the two values is formatted in.
			if (cf.Bidi || cf.HasValue(58))
			{
				string direction = cf.Bidi ? WelriTec.BookmarkStart.b("", 5) : WelriTec.BookmarkStart.b("", 5);
				sb.AppendFormat(WelriTec.BookmarkStart.b("", 5), direction);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Walks the formatting chain from the document default, through the writer's
		/// paragraphStyle field and the current paragraph's style, to the run's character style and
		/// finally the run's own format. Each step reassigns result, and the run's own format is
		/// evaluated last and unconditionally, so its output is what is returned. The
		/// paragraphStyle and currentParagraph fields must describe the paragraph being written
		/// when this is called.
		/// </summary>
		private string BuildInheritedFormatting(WelriTec.Formatting.CharacterFormat cf)
		{
			string result = string.Empty;
			if (cf.Document.DefCharFormat != null)
			{
				result = BuildDecorationProperties(cf.Document.DefCharFormat);
			}
			if (paragraphStyle != null)
			{
				result = BuildDecorationProperties(paragraphStyle.CharacterFormat);
			}
			if (currentParagraph != null && currentParagraph.ParaStyle != null)
			{
				result = BuildDecorationProperties(currentParagraph.ParaStyle.CharacterFormat);
			}
			if (cf.CharStyle != null)
			{
				result = BuildDecorationProperties(cf.CharStyle.CharacterFormat);
			}
			result = BuildDecorationProperties(cf);
			return result;
		}

		/// <summary>
		/// Returns null for a null format and an empty string when value 7 is not set, when there
		/// is neither an underline nor a strike, or when the current paragraph's text is empty.
		/// Otherwise it emits a leading fragment, an underline fragment if an underline style is
		/// set, one strike fragment covering both single and double strike, and a trailing
		/// fragment.
		/// </summary>
		private string BuildDecorationProperties(WelriTec.Formatting.CharacterFormat cf)
		{
			if (cf == null)
			{
				return null;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (!cf.HasValue(7))
			{
				return sb.ToString();
			}
			if (cf.UnderlineStyle == WelriTec.Documents.UnderlineStyle.None && !cf.DoubleStrike && !cf.IsStrikeout)
			{
				return sb.ToString();
			}
			if (currentParagraph != null && !(currentParagraph.Text != ""))
			{
				return sb.ToString();
			}
			sb.Append(WelriTec.BookmarkStart.b("", 18));
			if (cf.UnderlineStyle != WelriTec.Documents.UnderlineStyle.None)
			{
				sb.Append(WelriTec.BookmarkStart.b("", 18));
			}
			if (cf.DoubleStrike || cf.IsStrikeout)
			{
				sb.Append(WelriTec.BookmarkStart.b("", 18));
			}
			sb.Append(WelriTec.BookmarkStart.b("", 18));
			return sb.ToString();
		}

		/// <summary>
		/// Uses the same inheritance order as BuildInheritedFormatting: document default, paragraph
		/// style, current paragraph style, character style, then the run's own format, with each
		/// step replacing the previous result.
		/// </summary>
		private string BuildInheritedScriptPosition(WelriTec.Formatting.CharacterFormat cf)
		{
			string result = string.Empty;
			if (cf.Document.DefCharFormat != null)
			{
				result = BuildScriptPosition(cf.Document.DefCharFormat);
			}
			if (paragraphStyle != null)
			{
				result = BuildScriptPosition(paragraphStyle.CharacterFormat);
			}
			if (currentParagraph != null && currentParagraph.ParaStyle != null)
			{
				result = BuildScriptPosition(currentParagraph.ParaStyle.CharacterFormat);
			}
			if (cf.CharStyle != null)
			{
				result = BuildScriptPosition(cf.CharStyle.CharacterFormat);
			}
			result = BuildScriptPosition(cf);
			return result;
		}

		/// <summary>
		/// Produces CSS only for subscript or superscript. A format without value 10, or one whose
		/// position is neither sub nor super, yields an empty string.
		/// </summary>
		private string BuildScriptPosition(WelriTec.Formatting.CharacterFormat cf)
		{
			if (cf == null)
			{
				return string.Empty;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (!cf.HasValue(10))
			{
				return string.Empty;
			}
			if (cf.SubSuperScript == WelriTec.Documents.SubSuperScript.SubScript)
			{
				sb.Append("vertical-align: sub;");
				// The font size is expressed relative to 12, rounded to two decimals. For example,
				// a script font size of 8 gives 8/12 = 0.6667, which rounds to 0.67 and is written
				// as "font-size: 0.67em;". XmlConvert keeps the decimal point culture-independent.
				sb.Append("font-size: " + System.Xml.XmlConvert.ToString(System.Math.Round((double)(GetScriptFontSize(cf) / 12f), 2)) + "em;");
			}
			else if (cf.SubSuperScript == WelriTec.Documents.SubSuperScript.SuperScript)
			{
				sb.Append("vertical-align: super;");
				// Superscript uses the same relative size calculation as subscript; only the
				// vertical-align value differs.
				sb.Append("font-size: " + System.Xml.XmlConvert.ToString(System.Math.Round((double)(GetScriptFontSize(cf) / 12f), 2)) + "em;");
			}
			return sb.ToString();
		}

		// character background color
		private string BuildShadingProperties(WelriTec.Formatting.CharacterFormat cf)
		{
			// Walks the same chain as the other inherited builders: document default, paragraph
			// style, current paragraph style, character style, then the run itself. A level
			// replaces result only if it has value 63, 9 or 100 set and a highlight or background
			// color that is neither Empty nor White. A level whose colors are white or empty
			// therefore keeps the color inherited from an earlier level, and the method returns an
			// empty string if no level qualifies.
			string result = string.Empty;

			WelriTec.Formatting.CharacterFormat defaultFormat = cf.Document.DefCharFormat;
			if (defaultFormat != null && (defaultFormat.HasValue(63) || defaultFormat.HasValue(9) || defaultFormat.HasValue(100)))
			{
				// Highlight takes precedence over text background. The background color is used
				// only when the highlight is Empty or White.
				if (defaultFormat.HighlightColor != System.Drawing.Color.Empty && defaultFormat.HighlightColor != System.Drawing.Color.White)
				{
					result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(defaultFormat.HighlightColor) + WelriTec.BookmarkStart.b("", 9);
				}
				else if (defaultFormat.TextBackgroundColor != System.Drawing.Color.Empty && defaultFormat.TextBackgroundColor != System.Drawing.Color.White)
				{
					result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(defaultFormat.TextBackgroundColor) + WelriTec.BookmarkStart.b("", 9);
				}
			}

			if (paragraphStyle != null)
			{
				WelriTec.Formatting.CharacterFormat csf = paragraphStyle.CharacterFormat;
				if (csf.HasValue(63) || csf.HasValue(9) || csf.HasValue(100))
				{
					if (csf.HighlightColor != System.Drawing.Color.Empty && csf.HighlightColor != System.Drawing.Color.White)
					{
						result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(csf.HighlightColor) + WelriTec.BookmarkStart.b("", 9);
					}
					else if (csf.TextBackgroundColor != System.Drawing.Color.Empty && csf.TextBackgroundColor != System.Drawing.Color.White)
					{
						result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(csf.TextBackgroundColor) + WelriTec.BookmarkStart.b("", 9);
					}
				}
			}

			if (currentParagraph != null && currentParagraph.ParaStyle != null)
			{
				WelriTec.Formatting.CharacterFormat csf = currentParagraph.ParaStyle.CharacterFormat;
				if (csf.HasValue(63) || csf.HasValue(9) || csf.HasValue(100))
				{
					if (csf.HighlightColor != System.Drawing.Color.Empty && csf.HighlightColor != System.Drawing.Color.White)
					{
						result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(csf.HighlightColor) + WelriTec.BookmarkStart.b("", 9);
					}
					else if (csf.TextBackgroundColor != System.Drawing.Color.Empty && csf.TextBackgroundColor != System.Drawing.Color.White)
					{
						result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(csf.TextBackgroundColor) + WelriTec.BookmarkStart.b("", 9);
					}
				}
			}

			if (cf.CharStyle != null)
			{
				WelriTec.Formatting.CharacterFormat charStyleFormat = cf.CharStyle.CharacterFormat;
				if (charStyleFormat.HasValue(63) || charStyleFormat.HasValue(9) || charStyleFormat.HasValue(100))
				{
					if (charStyleFormat.HighlightColor != System.Drawing.Color.Empty && charStyleFormat.HighlightColor != System.Drawing.Color.White)
					{
						result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(charStyleFormat.HighlightColor) + WelriTec.BookmarkStart.b("", 9);
					}
					else if (charStyleFormat.TextBackgroundColor != System.Drawing.Color.Empty && charStyleFormat.TextBackgroundColor != System.Drawing.Color.White)
					{
						result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(charStyleFormat.TextBackgroundColor) + WelriTec.BookmarkStart.b("", 9);
					}
				}
			}

			// The run's own format is checked last, so any qualifying color here overrides all
			// inherited levels.
			if (cf.HasValue(63) || cf.HasValue(9) || cf.HasValue(100))
			{
				if (cf.HighlightColor != System.Drawing.Color.Empty && cf.HighlightColor != System.Drawing.Color.White)
				{
					result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(cf.HighlightColor) + WelriTec.BookmarkStart.b("", 9);
				}
				else if (cf.TextBackgroundColor != System.Drawing.Color.Empty && cf.TextBackgroundColor != System.Drawing.Color.White)
				{
					result = WelriTec.BookmarkStart.b("", 9) + ColorToHex(cf.TextBackgroundColor) + WelriTec.BookmarkStart.b("", 9);
				}
			}
			return result;
		}
}
