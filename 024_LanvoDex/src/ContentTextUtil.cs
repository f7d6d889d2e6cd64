/*
 * Static helpers for resolving file paths, unwrapping PDF values that may be indirect references,
 * decoding '#' and four-digit hex escapes, and reordering reversed text. DecodeHexEscapes passes
 * its multi-character results to NormalizeQuotes. NormalizeQuotes relies on ReverseString both to
 * reverse the whole text and to restore matched runs. The class holds no state, so the methods can
 * be called in any order. CopyToMemoryStream leaves the caller's stream at the position it had on
 * entry.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex;
using LanvoDex.Actions;

internal class ContentTextUtil
	{
		/// <summary>
		/// Each decoded character takes this many hex digits in DecodeHexEscapes, and a value this
		/// short or shorter is parsed as a single character.
		/// </summary>
		private const int HexGroupLength = 4;

		private const int DefaultBufferSize = 0x14000;

		private ContentTextUtil()
		{
		}

		/// <summary>
		/// Path.GetFullPath resolves relative paths against the current directory. A path that
		/// resolves to a directory, or to nothing, raises FileNotFoundException because File.Exists
		/// is false for both.
		/// </summary>
		public static string GetExistingFullPath(string path)
		{
			int key = 9;
			if (path == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("\u001bA!.¨T\u0014á\u0011+\u0005}J{£5÷ \u008c\u008fxEt\u0002P*;k1çú«dAÂ°OÚõ", key));
			}
			string result = Path.GetFullPath(path);
			if (File.Exists(result))
			{
				return result;
			}
			throw new FileNotFoundException(PdfNamedAction.b("\b\u0006E\u001cxrRÄùë«\u0019AßÐW\b©¥ô%õLB¿ûµ%Ív\u007f\u000eÒìýGÄ¤Éh4jk", key));
		}

		/// <summary>
		/// A PdfReference is resolved through alie(). If the target is not a PdfNumber, the `as`
		/// cast yields null. Any other input type gets a new PdfNumber holding zero.
		/// </summary>
		public static PdfNumber AsPdfAction(IVisibility value)
		{
			PdfNumber result = new PdfNumber(0);
			if (value is PdfNumber)
			{
				result = (object)value as PdfNumber;
			}
			else if (value is PdfReference)
			{
				result = (object)((object)value as PdfReference).alie() as PdfNumber;
			}
			return result;
		}

		/// <summary>
		/// Each '#' plus two hex digits becomes one character when the byte is 127 or below, so
		/// "A#20B" becomes "A B". Higher bytes such as "#C3" are copied unchanged.
		/// </summary>
		public static string UrlDecode(string value)
		{
			if (value == null)
			{
				return value;
			}
			if (!value.Contains(PdfNamedAction.b("GºéüÎ\u0097\u008f*Èxù_²8\"+g¦$ð\u0016%¿Íù×", 13)))
			{
				return value;
			}
			string text = "";
			int index = 0;
			while (index < value.Length)
			{
				if (value[index] == '#')
				{
					// A '#' followed by fewer than two characters makes Substring throw, and
					// non-hex digits make Convert.ToByte throw.
					byte code = Convert.ToByte(value.Substring(index + 1, 2), 16);
					if (code <= 127)
					{
						text += (char)code;
					}
					else
					{
						text += value.Substring(index, 3);
					}
					index += 3;
				}
				else
				{
					text += value[index];
					index++;
				}
			}
			return text;
		}

		/// <summary>
		/// Uses the same unwrapping as AsPdfAction, but for PdfName, with an empty name as the
		/// default for other types.
		/// </summary>
		public static PdfName AsPdfString(IVisibility value)
		{
			PdfName result = new PdfName(string.Empty);
			if (value is PdfName)
			{
				result = (object)value as PdfName;
			}
			else if (value is PdfReference)
			{
				result = (object)((object)value as PdfReference).alie() as PdfName;
			}
			return result;
		}

		/// <summary>
		/// Builds the result one UTF-16 code unit at a time from the end, so "abc" becomes "cba".
		/// </summary>
		public static string ReverseString(string value)
		{
			if (value == null)
			{
				return null;
			}
			string result = "";
			for (int index = value.Length - 1; index >= 0; index--)
			{
				result += value[index];
			}
			return result;
		}

		public static bool MatchesPattern(string value)
		{
			if (value == null)
			{
				return false;
			}
			string pattern = PdfNamedAction.b("\u0001ºù\u001cëq\u0082`¢\u0001º\u008fÁé´\u0019Z:p\u0014ô\u0005äÔ³%[\u0093\t\u0018^04¦\u0016(^¾æmâ)ÍG=ï¼rÐ¥¤xTpë£ï¨¡ò", 6);
			if (Regex.IsMatch(value, pattern))
			{
				return true;
			}
			return false;
		}

		public static string ConvertHebrew(string value)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = value;
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				stringBuilder.Append(HebrewConvert.Instance.Convert(c));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Text that does not match the first pattern is returned as it was. Text that matches is
		/// reversed as a whole before the later steps run.
		/// </summary>
		public static string NormalizeQuotes(string value)
		{
			int key = 8;
			if (value == null)
			{
				return null;
			}
			string text6 = PdfNamedAction.b("1Zb|¼Ý\"\u008bf¿ íOöÈ({£×\b!¢\u0012\u0016,á\u0097Ïr²¿¸ëW©6áõä\u0012Ë¸·\u0011\u0019_\u0003ÂFm ±\u0083¯¶7\u001a8´\u00849@èQ\u0011gôO¿ø{K\u008aÂ¦\u0016ªó¼@Â3\u0019\u0007R°<Iúq}#ÿ×K¼<\u0097\u001aç×fF\u0003", key);
			if (!Regex.IsMatch(value, text6))
			{
				return value;
			}
			string text = ReverseString(value);
			string text7 = PdfNamedAction.b("1Zb|¼Ý\u0091ô\u0004í>¾²Þÿ\u001d&\u000e*ó\u0099\u0086Z~«ü%Á@\r\u0015á\u0097\u007fd£èô00\u001cü]ò¡ù1ÍS§ðÖ\u0010ò\u0010-ùõÔ|\u001bÓ\u0007\u008céªß½XxN6ÃTª§îÕz\u0017°k\u007f\u007fTaeÎ«4ù[³\u008fmñ±[uuzÒÍw", key);
			// Each substring that matches the pattern is reversed again, which puts its characters
			// back in their input order while the rest of the text stays reversed.
			MatchCollection matchCollection = Regex.Matches(text, text7);
			if (matchCollection != null && matchCollection.Count > 0)
			{
				foreach (Match item in matchCollection)
				{
					string oldValue = item.Value;
					string replacement = ReverseString(oldValue);
					text = text.Replace(oldValue, replacement);
				}
			}
			// The same pattern runs a second time over the text as already modified by the first
			// pass.
			string text8 = PdfNamedAction.b("1Zb|¼Ý\u0091ô\u0004í>¾²Þÿ\u001d&\u000e*ó\u0099\u0086Z~«ü%Á@\r\u0015á\u0097\u007fd£èô00\u001cü]ò¡ù1ÍS§ðÖ\u0010ò\u0010-ùõÔ|\u001bÓ\u0007\u008céªß½XxN6ÃTª§îÕz\u0017°k\u007f\u007fTaeÎ«4ù[³\u008fmñ±[uuzÒÍw", key);
			MatchCollection matchCollection2 = Regex.Matches(text, text8);
			if (matchCollection2 != null && matchCollection2.Count > 0)
			{
				foreach (Match match2 in matchCollection2)
				{
					string value2 = match2.Value;
					string replacement2 = ReverseString(value2);
					text = text.Replace(value2, replacement2);
				}
			}
			// At each position, a curly quote, square bracket, brace or angle bracket replaces
			// every occurrence of that character in the whole text with its partner. The scan then
			// goes on over the changed text.
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				char openQuote = '“';
				char closeQuote = '”';
				if (c == openQuote)
				{
					text = text.Replace(openQuote, closeQuote);
					continue;
				}
				if (c == closeQuote)
				{
					text = text.Replace(closeQuote, openQuote);
					continue;
				}
				char openBracket = '[';
				char closeBracket = ']';
				if (c == openBracket)
				{
					text = text.Replace(openBracket, closeBracket);
					continue;
				}
				if (c == closeBracket)
				{
					text = text.Replace(closeBracket, openBracket);
					continue;
				}
				char openBrace = '{';
				char closeBrace = '}';
				if (c == openBrace)
				{
					text = text.Replace(openBrace, closeBrace);
					continue;
				}
				if (c == closeBrace)
				{
					text = text.Replace(closeBrace, openBrace);
					continue;
				}
				char openAngle = '<';
				char closeAngle = '>';
				if (c == openAngle)
				{
					text = text.Replace(openAngle, closeAngle);
				}
				else if (c == closeAngle)
				{
					text = text.Replace(closeAngle, openAngle);
				}
			}
			return text;
		}

		/// <summary>
		/// Input of up to four characters is parsed as one hex number and does not go through
		/// NormalizeQuotes, so "41" gives "A".
		/// </summary>
		public static string DecodeHexEscapes(string value)
		{
			int key = 13;
			string result = "";
			if (value.Length <= HexGroupLength)
			{
				char c2 = (char)long.Parse(value, NumberStyles.HexNumber);
				result = string.Concat(c2);
				return result;
			}
			// After the separator is removed, "00410042" yields "AB". A trailing group shorter
			// than four digits is dropped.
			string text = value.Replace(PdfNamedAction.b("U>oZ", key), "");
			string decoded = "";
			int count = text.Length / HexGroupLength;
			for (int index = 0; index < count; index++)
			{
				char c = (char)long.Parse(text.Substring(0, HexGroupLength), NumberStyles.HexNumber);
				text = text.Substring(HexGroupLength);
				decoded += c.ToString();
			}
			result = NormalizeQuotes(decoded);
			return result;
		}

		/// <summary>
		/// The stream must support reading and setting Position. The copy runs from the current
		/// position to the end in 32 KB chunks, and the returned stream starts at zero.
		/// </summary>
		public static MemoryStream CopyToMemoryStream(Stream stream)
		{
			long position = stream.Position;
			MemoryStream memoryStream = new MemoryStream();
			byte[] array = new byte[32768];
			int num;
			while ((num = stream.Read(array, 0, array.Length)) > 0)
			{
				memoryStream.Write(array, 0, num);
			}
			memoryStream.Position = 0L;
			stream.Position = position;
			return memoryStream;
		}
	}
