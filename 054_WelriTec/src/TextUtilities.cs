/*
 * Static helpers with no shared state. They check whether a container or story ends in a
 * paragraph, handle straight and typographic quote marks, change letter case, and translate
 * texture styles to fractions and back. They also map header and footer types to NoteKind values,
 * format dates, blend colors, and sort code points into OpacityKind classes. Some build on each
 * other: AppendParagraphIfNeeded uses EndsWithoutParagraph, UnescapeQuoted uses Unquote, and the
 * format-aware classifiers start from ClassifyCodePoint.
 */
using System;
using System.Text;

internal class TextUtilities
{
	public const double UnitValue = 1.0;

	public const double ScaleFactor = 1638.0;

	private TextUtilities()
	{
	}

	/// <summary>
	/// Passes a new paragraph of the container's document to the container's method_25, but only
	/// when EndsWithoutParagraph says no paragraph closes the container.
	/// </summary>
	internal static void AppendParagraphIfNeeded(WelriTec.DocumentObject container)
	{
		if (EndsWithoutParagraph(container))
		{
			container.method_25(new WelriTec.Documents.Paragraph(container.Document));
		}
	}

	/// <summary>
	/// An empty container counts as ending without a paragraph. A trailing structured document tag
	/// is searched recursively, so a paragraph at the end of it counts. Any other kind of last
	/// child returns true.
	/// </summary>
	internal static bool EndsWithoutParagraph(WelriTec.DocumentObject container)
	{
		WelriTec.DocumentObject lastChild = container.LastChild;
		if (lastChild != null)
		{
			switch (lastChild.DocumentObjectType)
			{
			case WelriTec.Documents.DocumentObjectType.StructureDocumentTag:
				return EndsWithoutParagraph(lastChild);
			case WelriTec.Documents.DocumentObjectType.Paragraph:
				return false;
			default:
				return true;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true at once if the previous sibling is a paragraph or a container that ends in one.
	/// Otherwise it climbs from the paragraph while each node is its parent's last child. Reaching
	/// a Body, TableCell, Comment or Footnote this way gives false. If the climb meets a node that
	/// is not a last child, or runs out of parents, current becomes null and the result is true.
	/// </summary>
	internal static bool IsTopLevelParagraph(WelriTec.Documents.Paragraph paragraph)
	{
		WelriTec.DocumentObject previous = paragraph.PreviousSibling as WelriTec.DocumentObject;
		if (previous != null && (previous.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph || !EndsWithoutParagraph(previous)))
		{
			return true;
		}
		WelriTec.DocumentObject current = paragraph;
		while (current != null && current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Body && current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableCell && current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Comment && current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Footnote)
		{
			current = (current.IsLastChild ? current.ParentObject : null);
		}
		if (current != null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Tests straight double quotes only. A lone quote character passes both tests and returns
	/// true.
	/// </summary>
	internal static bool IsQuoted(string text)
	{
		return text.StartsWith("\"") && text.EndsWith("\"");
	}

	/// <summary>
	/// Text shorter than two characters gives false. The first character must be an opening mark
	/// and the last a closing mark, but the two need not match, so «text” is accepted.
	/// </summary>
	internal static bool IsTypographicallyQuoted(string text)
	{
		if (!string.IsNullOrEmpty(text) && text.Length >= 2)
		{
			char[] openingMarks = new char[4]
			{
				'"',
				'«',
				'“',
				'„'
			};
			char[] closingMarks = new char[4]
			{
				'"',
				'»',
				'”',
				'‟'
			};
			int openingIndex = text.IndexOfAny(openingMarks, 0, 1);
			int closingIndex = text.IndexOfAny(closingMarks, text.Length - 1, 1);
			if (openingIndex == 0 && closingIndex == text.Length - 1)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Strips whole runs of marks, unpaired: every opening mark at the start and every closing mark
	/// at the end. So „a„ keeps its trailing „, which is not a closing mark, and text made only of
	/// straight quotes becomes empty.
	/// </summary>
	internal static string TrimQuoteMarks(string text)
	{
		char[] openingMarks = new char[4]
		{
			'"',
			'«',
			'“',
			'„'
		};
		char[] closingMarks = new char[4]
		{
			'"',
			'»',
			'”',
			'‟'
		};
		return text.TrimStart(openingMarks).TrimEnd(closingMarks);
	}

	internal static string Unquote(string text)
	{
		return UnquoteOptionally(text, true);
	}

	/// <summary>
	/// With trimAll, every straight quote at either end is removed, so ""a"" becomes a. Without it,
	/// at most one is removed per end, so the same input becomes "a". A lone quote becomes empty,
	/// because after the first Substring nothing is left for the second test.
	/// </summary>
	internal static string UnquoteOptionally(string text, bool trimAll)
	{
		if (trimAll)
		{
			return text.Trim('"');
		}
		if (text.StartsWith("\""))
		{
			text = text.Substring(1);
		}
		if (text.EndsWith("\""))
		{
			text = text.Substring(0, text.Length - 1);
		}
		return text;
	}

	internal static string Quote(string text)
	{
		return $"\"{text}\"";
	}

	/// <summary>
	/// Reverses EscapeAndQuote: a\b is stored as "a\\b" and comes back as a\b. Unquote strips every
	/// straight quote at both ends, so quotes at the ends of the original text are not restored.
	/// </summary>
	internal static string UnescapeQuoted(string text)
	{
		text = Unquote(text);
		text = text.Replace("\\\\", "\\");
		return text;
	}

	internal static string EscapeAndQuote(string text)
	{
		text = text.Replace("\\", "\\\\");
		return Quote(text);
	}

	/// <summary>
	/// Replaces RtfConstants.string_4 and then string_3 with string_2, so all three leave as
	/// string_2. NormalizeClosingQuotes does the mirror, turning string_4 and string_2 into
	/// string_3.
	/// </summary>
	internal static string NormalizeOpeningQuotes(string text)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
		stringBuilder.Replace(RtfConstants.string_4, RtfConstants.string_2);
		stringBuilder.Replace(RtfConstants.string_3, RtfConstants.string_2);
		return stringBuilder.ToString();
	}

	internal static string NormalizeClosingQuotes(string text)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
		stringBuilder.Replace(RtfConstants.string_4, RtfConstants.string_3);
		stringBuilder.Replace(RtfConstants.string_2, RtfConstants.string_3);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Upper-cases only the first non-whitespace character, using the current culture. Empty or
	/// all-whitespace text comes back unchanged.
	/// </summary>
	internal static string CapitalizeFirstLetter(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("s");
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			if (!char.IsWhiteSpace(stringBuilder[i]))
			{
				stringBuilder[i] = char.ToUpper(stringBuilder[i]);
				break;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Upper-cases the first character of each whitespace-separated run and lower-cases the rest,
	/// so "hELLO wORLD" becomes "Hello World". Punctuation counts as part of a word, so o'NEIL
	/// becomes O'neil.
	/// </summary>
	internal static string ToTitleCase(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("s");
		}
		bool insideWord = false;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			if (char.IsWhiteSpace(stringBuilder[i]))
			{
				insideWord = false;
			}
			else if (!insideWord)
			{
				stringBuilder[i] = char.ToUpper(stringBuilder[i]);
				insideWord = true;
			}
			else
			{
				stringBuilder[i] = char.ToLower(stringBuilder[i]);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Maps each texture to a fraction from 0 to 1. The pattern textures get fixed values: plain
	/// horizontal, vertical and diagonals 0.25; their dark forms and dark cross 0.5; cross 0.35;
	/// diagonal cross 0.3; dark diagonal cross 0.7. TextureNone and TextureNil give 0. Any unlisted
	/// value throws InvalidOperationException.
	/// </summary>
	internal static double GetTextureDensity(WelriTec.TextureStyle texture)
	{
		switch (texture)
		{
		case WelriTec.TextureStyle.TextureSolid:
			return 1.0;
		case WelriTec.TextureStyle.Texture5Percent:
			return 0.05;
		case WelriTec.TextureStyle.Texture10Percent:
			// This is 0.1 held in single precision, about 1.5e-9 above the double 0.1, so an
			// equality test against 0.1 fails. Times 40 it still truncates to 4 in
			// GetTextureFromDensity.
			return 0.10000000149011612;
		case WelriTec.TextureStyle.Texture20Percent:
			return 0.2;
		case WelriTec.TextureStyle.Texture40Percent:
			return 0.4;
		case WelriTec.TextureStyle.Texture60Percent:
			return 0.6;
		case WelriTec.TextureStyle.Texture75Percent:
			return 0.75;
		case WelriTec.TextureStyle.Texture80Percent:
			return 0.8;
		case WelriTec.TextureStyle.Texture90Percent:
			return 0.9;
		case WelriTec.TextureStyle.Texture2Pt5Percent:
			return 0.025;
		case WelriTec.TextureStyle.Texture7Pt5Percent:
			return 0.075;
		case WelriTec.TextureStyle.TextureCross:
		case WelriTec.TextureStyle.Texture35Percent:
			return 0.35;
		case WelriTec.TextureStyle.Texture12Pt5Percent:
			return 0.125;
		case WelriTec.TextureStyle.Texture15Percent:
			return 0.15;
		case WelriTec.TextureStyle.Texture17Pt5Percent:
			return 0.175;
		case WelriTec.TextureStyle.Texture22Pt5Percent:
			return 0.225;
		case WelriTec.TextureStyle.Texture27Pt5Percent:
			return 0.275;
		case WelriTec.TextureStyle.Texture32Pt5Percent:
			return 0.325;
		case WelriTec.TextureStyle.Texture37Pt5Percent:
			return 0.375;
		case WelriTec.TextureStyle.Texture42Pt5Percent:
			return 0.425;
		case WelriTec.TextureStyle.Texture45Percent:
			return 0.45;
		case WelriTec.TextureStyle.Texture47Pt5Percent:
			return 0.475;
		case WelriTec.TextureStyle.Texture50Percent:
		case WelriTec.TextureStyle.TextureDarkHorizontal:
		case WelriTec.TextureStyle.TextureDarkVertical:
		case WelriTec.TextureStyle.TextureDarkDiagonalDown:
		case WelriTec.TextureStyle.TextureDarkDiagonalUp:
		case WelriTec.TextureStyle.TextureDarkCross:
			return 0.5;
		case WelriTec.TextureStyle.Texture52Pt5Percent:
			return 0.525;
		case WelriTec.TextureStyle.Texture55Percent:
			return 0.55;
		case WelriTec.TextureStyle.Texture57Pt5Percent:
			return 0.575;
		case WelriTec.TextureStyle.Texture62Pt5Percent:
			return 0.625;
		case WelriTec.TextureStyle.Texture65Percent:
			return 0.65;
		case WelriTec.TextureStyle.Texture67Pt5Percent:
			return 0.675;
		case WelriTec.TextureStyle.Texture70Percent:
		case WelriTec.TextureStyle.TextureDarkDiagonalCross:
			return 0.7;
		case WelriTec.TextureStyle.Texture72Pt5Percent:
			return 0.725;
		case WelriTec.TextureStyle.Texture77Pt5Percent:
			return 0.775;
		case WelriTec.TextureStyle.Texture82Pt5Percent:
			return 0.825;
		case WelriTec.TextureStyle.Texture85Percent:
			return 0.85;
		case WelriTec.TextureStyle.Texture87Pt5Percent:
			return 0.875;
		case WelriTec.TextureStyle.Texture92Pt5Percent:
			return 0.925;
		case WelriTec.TextureStyle.Texture95Percent:
			return 0.95;
		case WelriTec.TextureStyle.Texture97Pt5Percent:
			return 0.975;
		case WelriTec.TextureStyle.Texture25Percent:
		case WelriTec.TextureStyle.TextureHorizontal:
		case WelriTec.TextureStyle.TextureVertical:
		case WelriTec.TextureStyle.TextureDiagonalDown:
		case WelriTec.TextureStyle.TextureDiagonalUp:
			return 0.25;
		case WelriTec.TextureStyle.Texture30Percent:
		case WelriTec.TextureStyle.TextureDiagonalCross:
			return 0.3;
		case WelriTec.TextureStyle.TextureNone:
			return 0.0;
		default:
			if (texture != WelriTec.TextureStyle.TextureNil)
			{
				break;
			}
			return 0.0;
		}
		throw new System.InvalidOperationException("Unknown texture.");
	}

	/// <summary>
	/// Keeps textures whose underlying value is 0–25 or 35–61, plus TextureNil, and turns any other
	/// into TextureNone. A value below 35 wraps to a huge unsigned number in (uint)(texture - 35),
	/// so each range needs only one comparison.
	/// </summary>
	internal static WelriTec.TextureStyle NormalizeTexture(WelriTec.TextureStyle texture)
	{
		if ((uint)texture <= 25u || (uint)(texture - 35) <= 26u || texture == WelriTec.TextureStyle.TextureNil)
		{
			return texture;
		}
		return WelriTec.TextureStyle.TextureNone;
	}

	/// <summary>
	/// True only for underlying values 14 through 25, using the same unsigned-wrap comparison.
	/// </summary>
	internal static bool IsPatternTexture(WelriTec.TextureStyle texture)
	{
		if ((uint)(texture - 14) <= 11u)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scales to 2.5% steps and truncates toward zero. For example, 0.26 gives 10.4, then case 10,
	/// then Texture25Percent; 0.99 gives 39, then Texture97Pt5Percent. A density of 1.0 or more, or
	/// of −0.025 or less, reaches default and gives TextureSolid. Small negatives above that
	/// truncate to 0 and give TextureNone. Pattern textures are never returned, so
	/// TextureHorizontal's 0.25 comes back as Texture25Percent.
	/// </summary>
	internal static WelriTec.TextureStyle GetTextureFromDensity(double density)
	{
		switch ((int)(40.0 * density))
		{
		default:
			return WelriTec.TextureStyle.TextureSolid;
		case 0:
			return WelriTec.TextureStyle.TextureNone;
		case 1:
			return WelriTec.TextureStyle.Texture2Pt5Percent;
		case 2:
			return WelriTec.TextureStyle.Texture5Percent;
		case 3:
			return WelriTec.TextureStyle.Texture7Pt5Percent;
		case 4:
			return WelriTec.TextureStyle.Texture10Percent;
		case 5:
			return WelriTec.TextureStyle.Texture12Pt5Percent;
		case 6:
			return WelriTec.TextureStyle.Texture15Percent;
		case 7:
			return WelriTec.TextureStyle.Texture17Pt5Percent;
		case 8:
			return WelriTec.TextureStyle.Texture20Percent;
		case 9:
			return WelriTec.TextureStyle.Texture22Pt5Percent;
		case 10:
			return WelriTec.TextureStyle.Texture25Percent;
		case 11:
			return WelriTec.TextureStyle.Texture27Pt5Percent;
		case 12:
			return WelriTec.TextureStyle.Texture30Percent;
		case 13:
			return WelriTec.TextureStyle.Texture32Pt5Percent;
		case 14:
			return WelriTec.TextureStyle.Texture35Percent;
		case 15:
			return WelriTec.TextureStyle.Texture37Pt5Percent;
		case 16:
			return WelriTec.TextureStyle.Texture40Percent;
		case 17:
			return WelriTec.TextureStyle.Texture42Pt5Percent;
		case 18:
			return WelriTec.TextureStyle.Texture45Percent;
		case 19:
			return WelriTec.TextureStyle.Texture47Pt5Percent;
		case 20:
			return WelriTec.TextureStyle.Texture50Percent;
		case 21:
			return WelriTec.TextureStyle.Texture52Pt5Percent;
		case 22:
			return WelriTec.TextureStyle.Texture55Percent;
		case 23:
			return WelriTec.TextureStyle.Texture57Pt5Percent;
		case 24:
			return WelriTec.TextureStyle.Texture60Percent;
		case 25:
			return WelriTec.TextureStyle.Texture62Pt5Percent;
		case 26:
			return WelriTec.TextureStyle.Texture65Percent;
		case 27:
			return WelriTec.TextureStyle.Texture67Pt5Percent;
		case 28:
			return WelriTec.TextureStyle.Texture70Percent;
		case 29:
			return WelriTec.TextureStyle.Texture72Pt5Percent;
		case 30:
			return WelriTec.TextureStyle.Texture75Percent;
		case 31:
			return WelriTec.TextureStyle.Texture77Pt5Percent;
		case 32:
			return WelriTec.TextureStyle.Texture80Percent;
		case 33:
			return WelriTec.TextureStyle.Texture82Pt5Percent;
		case 34:
			return WelriTec.TextureStyle.Texture85Percent;
		case 35:
			return WelriTec.TextureStyle.Texture87Pt5Percent;
		case 36:
			return WelriTec.TextureStyle.Texture90Percent;
		case 37:
			return WelriTec.TextureStyle.Texture92Pt5Percent;
		case 38:
			return WelriTec.TextureStyle.Texture95Percent;
		case 39:
			return WelriTec.TextureStyle.Texture97Pt5Percent;
		}
	}

	/// <summary>
	/// Returns the same value as GetTextureDensity for every texture, including the
	/// single-precision 0.1 and the exception for unlisted values.
	/// </summary>
	internal static double GetTextureFraction(WelriTec.TextureStyle texture)
	{
		switch (texture)
		{
		case WelriTec.TextureStyle.TextureSolid:
			return 1.0;
		case WelriTec.TextureStyle.Texture5Percent:
			return 0.05;
		case WelriTec.TextureStyle.Texture10Percent:
			return 0.10000000149011612;
		case WelriTec.TextureStyle.Texture20Percent:
			return 0.2;
		case WelriTec.TextureStyle.Texture40Percent:
			return 0.4;
		case WelriTec.TextureStyle.Texture60Percent:
			return 0.6;
		case WelriTec.TextureStyle.Texture75Percent:
			return 0.75;
		case WelriTec.TextureStyle.Texture80Percent:
			return 0.8;
		case WelriTec.TextureStyle.Texture90Percent:
			return 0.9;
		case WelriTec.TextureStyle.Texture2Pt5Percent:
			return 0.025;
		case WelriTec.TextureStyle.Texture7Pt5Percent:
			return 0.075;
		case WelriTec.TextureStyle.TextureCross:
		case WelriTec.TextureStyle.Texture35Percent:
			return 0.35;
		case WelriTec.TextureStyle.Texture12Pt5Percent:
			return 0.125;
		case WelriTec.TextureStyle.Texture15Percent:
			return 0.15;
		case WelriTec.TextureStyle.Texture17Pt5Percent:
			return 0.175;
		case WelriTec.TextureStyle.Texture22Pt5Percent:
			return 0.225;
		case WelriTec.TextureStyle.Texture27Pt5Percent:
			return 0.275;
		case WelriTec.TextureStyle.Texture32Pt5Percent:
			return 0.325;
		case WelriTec.TextureStyle.Texture37Pt5Percent:
			return 0.375;
		case WelriTec.TextureStyle.Texture42Pt5Percent:
			return 0.425;
		case WelriTec.TextureStyle.Texture45Percent:
			return 0.45;
		case WelriTec.TextureStyle.Texture47Pt5Percent:
			return 0.475;
		case WelriTec.TextureStyle.Texture50Percent:
		case WelriTec.TextureStyle.TextureDarkHorizontal:
		case WelriTec.TextureStyle.TextureDarkVertical:
		case WelriTec.TextureStyle.TextureDarkDiagonalDown:
		case WelriTec.TextureStyle.TextureDarkDiagonalUp:
		case WelriTec.TextureStyle.TextureDarkCross:
			return 0.5;
		case WelriTec.TextureStyle.Texture52Pt5Percent:
			return 0.525;
		case WelriTec.TextureStyle.Texture55Percent:
			return 0.55;
		case WelriTec.TextureStyle.Texture57Pt5Percent:
			return 0.575;
		case WelriTec.TextureStyle.Texture62Pt5Percent:
			return 0.625;
		case WelriTec.TextureStyle.Texture65Percent:
			return 0.65;
		case WelriTec.TextureStyle.Texture67Pt5Percent:
			return 0.675;
		case WelriTec.TextureStyle.Texture70Percent:
		case WelriTec.TextureStyle.TextureDarkDiagonalCross:
			return 0.7;
		case WelriTec.TextureStyle.Texture72Pt5Percent:
			return 0.725;
		case WelriTec.TextureStyle.Texture77Pt5Percent:
			return 0.775;
		case WelriTec.TextureStyle.Texture82Pt5Percent:
			return 0.825;
		case WelriTec.TextureStyle.Texture85Percent:
			return 0.85;
		case WelriTec.TextureStyle.Texture87Pt5Percent:
			return 0.875;
		case WelriTec.TextureStyle.Texture92Pt5Percent:
			return 0.925;
		case WelriTec.TextureStyle.Texture95Percent:
			return 0.95;
		case WelriTec.TextureStyle.Texture97Pt5Percent:
			return 0.975;
		case WelriTec.TextureStyle.Texture25Percent:
		case WelriTec.TextureStyle.TextureHorizontal:
		case WelriTec.TextureStyle.TextureVertical:
		case WelriTec.TextureStyle.TextureDiagonalDown:
		case WelriTec.TextureStyle.TextureDiagonalUp:
			return 0.25;
		case WelriTec.TextureStyle.Texture30Percent:
		case WelriTec.TextureStyle.TextureDiagonalCross:
			return 0.3;
		case WelriTec.TextureStyle.TextureNone:
			return 0.0;
		default:
			if (texture != WelriTec.TextureStyle.TextureNil)
			{
				break;
			}
			return 0.0;
		}
		throw new System.InvalidOperationException("Unknown texture.");
	}

	/// <summary>
	/// Maps the six header and footer types to NoteKind const_6 through const_11.
	/// ToHeaderFooterType is its exact inverse, and each throws InvalidOperationException for any
	/// other value.
	/// </summary>
	internal static NoteKind ToHeaderFooterStory(WelriTec.Documents.HeaderFooterType headerFooterType)
	{
		switch (headerFooterType)
		{
		case WelriTec.Documents.HeaderFooterType.HeaderEven:
			return NoteKind.const_6;
		case WelriTec.Documents.HeaderFooterType.HeaderOdd:
			return NoteKind.const_7;
		case WelriTec.Documents.HeaderFooterType.FooterEven:
			return NoteKind.const_8;
		case WelriTec.Documents.HeaderFooterType.FooterOdd:
			return NoteKind.const_9;
		case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
			return NoteKind.const_10;
		case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
			return NoteKind.const_11;
		default:
			throw new System.InvalidOperationException("Unknown header or footer type.");
		}
	}

	internal static WelriTec.Documents.HeaderFooterType ToHeaderFooterType(NoteKind story)
	{
		switch (story)
		{
		case NoteKind.const_6:
			return WelriTec.Documents.HeaderFooterType.HeaderEven;
		case NoteKind.const_7:
			return WelriTec.Documents.HeaderFooterType.HeaderOdd;
		case NoteKind.const_8:
			return WelriTec.Documents.HeaderFooterType.FooterEven;
		case NoteKind.const_9:
			return WelriTec.Documents.HeaderFooterType.FooterOdd;
		case NoteKind.const_10:
			return WelriTec.Documents.HeaderFooterType.HeaderFirstPage;
		case NoteKind.const_11:
			return WelriTec.Documents.HeaderFooterType.FooterFirstPage;
		default:
			throw new System.InvalidOperationException("This story is not a header or footer story.");
		}
	}

	/// <summary>
	/// The shorter overloads supply option 0 and RetryPolicy2.Value0. All of them end in
	/// DateFormatter2.smethod_0, which takes the format before the date.
	/// </summary>
	internal static string FormatDate(System.DateTime date, string format)
	{
		return FormatDate(date, format, 0);
	}

	internal static string FormatDate(System.DateTime date, string format, int option)
	{
		return FormatDate(date, format, option, RetryPolicy2.Value0);
	}

	internal static string FormatDate(System.DateTime date, string format, int option, RetryPolicy2 policy)
	{
		return DateFormatter2.smethod_0(format, date, option, policy);
	}

	/// <summary>
	/// ratio is the weight given to first: 0 returns second and 1 returns first untouched. When
	/// both colors pass ᜅ(), their ᜁ() values are mixed and truncated into a new spr䎛 that repeats
	/// that value three times; 200 and 100 at ratio 0.25 give 50 + 75 = 125. Any other pair goes to
	/// spr㾩.ᜀ.
	/// </summary>
	internal static global::spr䎛 BlendColors(global::spr䎛 first, global::spr䎛 second, double ratio)
	{
		if (ratio == 0.0)
		{
			return second;
		}
		if (ratio == 1.0)
		{
			return first;
		}
		if (first.ᜅ() && second.ᜅ())
		{
			int gray = (int)((double)first.ᜁ() * ratio + (double)second.ᜁ() * (1.0 - ratio));
			return new global::spr䎛(gray, gray, gray);
		}
		return global::spr㾩.ᜀ(first, second, ratio);
	}

	/// <summary>
	/// Value0 picks asciiText, Value1 farEastText, Value2 complexText, and anything else otherText.
	/// Note that complexText comes before farEastText in the parameter list, the reverse of the
	/// case order.
	/// </summary>
	internal static string SelectScriptText(OpacityKind kind, string asciiText, string complexText, string farEastText, string otherText)
	{
		switch (kind)
		{
		case OpacityKind.Value0:
			return asciiText;
		case OpacityKind.Value1:
			return farEastText;
		case OpacityKind.Value2:
			return complexText;
		default:
			return otherText;
		}
	}

	/// <summary>
	/// 0–127 gives Value0. The CharClassifier checks run before the range tests: smethod_16 for
	/// code points up to 0xFFFF, smethod_17 above that. A match there gives Value1 even inside a
	/// later range. Next, 0x0590–0x0DFF, 0xFB1D–0xFB4F, 0xFB50–0xFDFF and 0xFE70–0xFEFF give
	/// Value2, and everything else gives Value3.
	/// </summary>
	internal static OpacityKind ClassifyCodePoint(int codePoint)
	{
		if (codePoint >= 0 && codePoint <= 127)
		{
			return OpacityKind.Value0;
		}
		if (codePoint <= 65535 && CharClassifier.smethod_16((char)codePoint))
		{
			return OpacityKind.Value1;
		}
		if (codePoint > 65535 && CharClassifier.smethod_17(codePoint))
		{
			return OpacityKind.Value1;
		}
		if (codePoint >= 1424 && codePoint <= 3583)
		{
			return OpacityKind.Value2;
		}
		if (codePoint >= 64285 && codePoint <= 64335)
		{
			return OpacityKind.Value2;
		}
		if ((codePoint >= 64336 && codePoint <= 65023) || (codePoint >= 65136 && codePoint <= 65279))
		{
			return OpacityKind.Value2;
		}
		return OpacityKind.Value3;
	}

	/// <summary>
	/// A ComplexScript format forces Value2 for every code point; otherwise the code point and the
	/// format hint decide.
	/// </summary>
	internal static OpacityKind ClassifyCodePointForFormat(int codePoint, WelriTec.Formatting.CharacterFormat format)
	{
		if (format.ComplexScript)
		{
			return OpacityKind.Value2;
		}
		return ClassifyCharacterForFormat(codePoint, format);
	}

	/// <summary>
	/// Only code points left as Value3 consult the format, through the hint from method_34(400).
	/// With no hint, the result stays Value3. A Value1 hint holds only when LocaleHelper.smethod_0
	/// accepts the code point for LocaleIdFarEast, and otherwise gives Value3. A Value2 hint also
	/// gives Value3, and any other hint is returned as is.
	/// </summary>
	internal static OpacityKind ClassifyCharacterForFormat(int codePoint, WelriTec.Formatting.CharacterFormat format)
	{
		OpacityKind kind = ClassifyCodePoint(codePoint);
		if (kind != OpacityKind.Value3)
		{
			return kind;
		}
		object hint = format.method_34(400);
		if (hint == null)
		{
			return kind;
		}
		OpacityKind hintKind = (OpacityKind)hint;
		if (hintKind == OpacityKind.Value1)
		{
			if (!LocaleHelper.smethod_0(codePoint, format.LocaleIdFarEast))
			{
				return OpacityKind.Value3;
			}
			return OpacityKind.Value1;
		}
		if (hintKind == OpacityKind.Value2)
		{
			return OpacityKind.Value3;
		}
		return hintKind;
	}
}
