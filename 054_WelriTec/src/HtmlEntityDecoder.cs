/*
 * Decodes HTML character references in a string, turning named entities such as "&amp;" and
 * numeric ones such as "&#65;" or "&#x41;" into characters. The single public entry point, Decode,
 * walks the input once with a two-state machine, collecting the characters after an ampersand into
 * a buffer until a semicolon, another ampersand, the length limit or the end of the text decides
 * what happens to them. Named references are resolved through a static table filled once by the
 * static constructor. Numeric ones go through MapCodePoint, which reinterprets codes 128 to 159
 * through a second static table.
 */
using System.Collections;
using System.Text;

internal class HtmlEntityDecoder
{
	/// <summary>
	/// Plain copies characters straight to the output; AfterAmpersand means an '&amp;' has been
	/// consumed and the following characters are being buffered as a candidate entity body.
	/// </summary>
	private enum EntityParseState
	{
		Plain,
		AfterAmpersand
	}

	/// <summary>
	/// Once the buffered body after '&amp;' grows past this many characters (that is, reaches 10),
	/// it is given up and written out literally. The longest table names, such as "thetasym" at 8,
	/// stay under this limit.
	/// </summary>
	private const int MaxEntityNameLength = 9;

	/// <summary>
	/// Maps entity names, without '&amp;' or ';', to their code values. Lookups use the Hashtable's
	/// default comparer, so they are case-sensitive: "Alpha" and "alpha" are separate entries, and
	/// "AMP" is not found.
	/// </summary>
	private static readonly Hashtable EntityCodes;

	/// <summary>
	/// Replacement code points for numeric references 128 through 159, indexed by code minus 128.
	/// </summary>
	private static readonly int[] Windows1252Codes;

	/// <summary>
	/// Private so that the type is only used through its static members.
	/// </summary>
	private HtmlEntityDecoder()
	{
	}

	/// <summary>
	/// Runs once before first use and fills both tables. Hashtable.Add throws on a key that is
	/// already present, so adding a duplicate name here would make the type fail to initialise.
	/// </summary>
	static HtmlEntityDecoder()
	{
		EntityCodes = new Hashtable();
		EntityCodes.Add((object)"nbsp", (object)160);
		EntityCodes.Add((object)"iexcl", (object)161);
		EntityCodes.Add((object)"cent", (object)162);
		EntityCodes.Add((object)"pound", (object)163);
		EntityCodes.Add((object)"curren", (object)164);
		EntityCodes.Add((object)"yen", (object)165);
		EntityCodes.Add((object)"brvbar", (object)166);
		EntityCodes.Add((object)"sect", (object)167);
		EntityCodes.Add((object)"uml", (object)168);
		EntityCodes.Add((object)"copy", (object)169);
		EntityCodes.Add((object)"ordf", (object)170);
		EntityCodes.Add((object)"laquo", (object)171);
		EntityCodes.Add((object)"not", (object)172);
		EntityCodes.Add((object)"shy", (object)173);
		EntityCodes.Add((object)"reg", (object)174);
		EntityCodes.Add((object)"macr", (object)175);
		EntityCodes.Add((object)"deg", (object)176);
		EntityCodes.Add((object)"plusmn", (object)177);
		EntityCodes.Add((object)"sup2", (object)178);
		EntityCodes.Add((object)"sup3", (object)179);
		EntityCodes.Add((object)"acute", (object)180);
		EntityCodes.Add((object)"micro", (object)181);
		EntityCodes.Add((object)"para", (object)182);
		EntityCodes.Add((object)"middot", (object)183);
		EntityCodes.Add((object)"cedil", (object)184);
		EntityCodes.Add((object)"sup1", (object)185);
		EntityCodes.Add((object)"ordm", (object)186);
		EntityCodes.Add((object)"raquo", (object)187);
		EntityCodes.Add((object)"frac14", (object)188);
		EntityCodes.Add((object)"frac12", (object)189);
		EntityCodes.Add((object)"frac34", (object)190);
		EntityCodes.Add((object)"iquest", (object)191);
		EntityCodes.Add((object)"Agrave", (object)192);
		EntityCodes.Add((object)"Aacute", (object)193);
		EntityCodes.Add((object)"Acirc", (object)194);
		EntityCodes.Add((object)"Atilde", (object)195);
		EntityCodes.Add((object)"Auml", (object)196);
		EntityCodes.Add((object)"Aring", (object)197);
		EntityCodes.Add((object)"AElig", (object)198);
		EntityCodes.Add((object)"Ccedil", (object)199);
		EntityCodes.Add((object)"Egrave", (object)200);
		EntityCodes.Add((object)"Eacute", (object)201);
		EntityCodes.Add((object)"Ecirc", (object)202);
		EntityCodes.Add((object)"Euml", (object)203);
		EntityCodes.Add((object)"Igrave", (object)204);
		EntityCodes.Add((object)"Iacute", (object)205);
		EntityCodes.Add((object)"Icirc", (object)206);
		EntityCodes.Add((object)"Iuml", (object)207);
		EntityCodes.Add((object)"ETH", (object)208);
		EntityCodes.Add((object)"Ntilde", (object)209);
		EntityCodes.Add((object)"Ograve", (object)210);
		EntityCodes.Add((object)"Oacute", (object)211);
		EntityCodes.Add((object)"Ocirc", (object)212);
		EntityCodes.Add((object)"Otilde", (object)213);
		EntityCodes.Add((object)"Ouml", (object)214);
		EntityCodes.Add((object)"times", (object)215);
		EntityCodes.Add((object)"Oslash", (object)216);
		EntityCodes.Add((object)"Ugrave", (object)217);
		EntityCodes.Add((object)"Uacute", (object)218);
		EntityCodes.Add((object)"Ucirc", (object)219);
		EntityCodes.Add((object)"Uuml", (object)220);
		EntityCodes.Add((object)"Yacute", (object)221);
		EntityCodes.Add((object)"THORN", (object)222);
		EntityCodes.Add((object)"szlig", (object)223);
		EntityCodes.Add((object)"agrave", (object)224);
		EntityCodes.Add((object)"aacute", (object)225);
		EntityCodes.Add((object)"acirc", (object)226);
		EntityCodes.Add((object)"atilde", (object)227);
		EntityCodes.Add((object)"auml", (object)228);
		EntityCodes.Add((object)"aring", (object)229);
		EntityCodes.Add((object)"aelig", (object)230);
		EntityCodes.Add((object)"ccedil", (object)231);
		EntityCodes.Add((object)"egrave", (object)232);
		EntityCodes.Add((object)"eacute", (object)233);
		EntityCodes.Add((object)"ecirc", (object)234);
		EntityCodes.Add((object)"euml", (object)235);
		EntityCodes.Add((object)"igrave", (object)236);
		EntityCodes.Add((object)"iacute", (object)237);
		EntityCodes.Add((object)"icirc", (object)238);
		EntityCodes.Add((object)"iuml", (object)239);
		EntityCodes.Add((object)"eth", (object)240);
		EntityCodes.Add((object)"ntilde", (object)241);
		EntityCodes.Add((object)"ograve", (object)242);
		EntityCodes.Add((object)"oacute", (object)243);
		EntityCodes.Add((object)"ocirc", (object)244);
		EntityCodes.Add((object)"otilde", (object)245);
		EntityCodes.Add((object)"ouml", (object)246);
		EntityCodes.Add((object)"divide", (object)247);
		EntityCodes.Add((object)"oslash", (object)248);
		EntityCodes.Add((object)"ugrave", (object)249);
		EntityCodes.Add((object)"uacute", (object)250);
		EntityCodes.Add((object)"ucirc", (object)251);
		EntityCodes.Add((object)"uuml", (object)252);
		EntityCodes.Add((object)"yacute", (object)253);
		EntityCodes.Add((object)"thorn", (object)254);
		EntityCodes.Add((object)"yuml", (object)255);
		EntityCodes.Add((object)"fnof", (object)402);
		EntityCodes.Add((object)"Alpha", (object)913);
		EntityCodes.Add((object)"Beta", (object)914);
		EntityCodes.Add((object)"Gamma", (object)915);
		EntityCodes.Add((object)"Delta", (object)916);
		EntityCodes.Add((object)"Epsilon", (object)917);
		EntityCodes.Add((object)"Zeta", (object)918);
		EntityCodes.Add((object)"Eta", (object)919);
		EntityCodes.Add((object)"Theta", (object)920);
		EntityCodes.Add((object)"Iota", (object)921);
		EntityCodes.Add((object)"Kappa", (object)922);
		EntityCodes.Add((object)"Lambda", (object)923);
		EntityCodes.Add((object)"Mu", (object)924);
		EntityCodes.Add((object)"Nu", (object)925);
		EntityCodes.Add((object)"Xi", (object)926);
		EntityCodes.Add((object)"Omicron", (object)927);
		EntityCodes.Add((object)"Pi", (object)928);
		EntityCodes.Add((object)"Rho", (object)929);
		EntityCodes.Add((object)"Sigma", (object)931);
		EntityCodes.Add((object)"Tau", (object)932);
		EntityCodes.Add((object)"Upsilon", (object)933);
		EntityCodes.Add((object)"Phi", (object)934);
		EntityCodes.Add((object)"Chi", (object)935);
		EntityCodes.Add((object)"Psi", (object)936);
		EntityCodes.Add((object)"Omega", (object)937);
		EntityCodes.Add((object)"alpha", (object)945);
		EntityCodes.Add((object)"beta", (object)946);
		EntityCodes.Add((object)"gamma", (object)947);
		EntityCodes.Add((object)"delta", (object)948);
		EntityCodes.Add((object)"epsilon", (object)949);
		EntityCodes.Add((object)"zeta", (object)950);
		EntityCodes.Add((object)"eta", (object)951);
		EntityCodes.Add((object)"theta", (object)952);
		EntityCodes.Add((object)"iota", (object)953);
		EntityCodes.Add((object)"kappa", (object)954);
		EntityCodes.Add((object)"lambda", (object)955);
		EntityCodes.Add((object)"mu", (object)956);
		EntityCodes.Add((object)"nu", (object)957);
		EntityCodes.Add((object)"xi", (object)958);
		EntityCodes.Add((object)"omicron", (object)959);
		EntityCodes.Add((object)"pi", (object)960);
		EntityCodes.Add((object)"rho", (object)961);
		EntityCodes.Add((object)"sigmaf", (object)962);
		EntityCodes.Add((object)"sigma", (object)963);
		EntityCodes.Add((object)"tau", (object)964);
		EntityCodes.Add((object)"upsilon", (object)965);
		EntityCodes.Add((object)"phi", (object)966);
		EntityCodes.Add((object)"chi", (object)967);
		EntityCodes.Add((object)"psi", (object)968);
		EntityCodes.Add((object)"omega", (object)969);
		EntityCodes.Add((object)"thetasym", (object)977);
		EntityCodes.Add((object)"upsih", (object)978);
		EntityCodes.Add((object)"piv", (object)982);
		EntityCodes.Add((object)"bull", (object)8226);
		EntityCodes.Add((object)"hellip", (object)8230);
		EntityCodes.Add((object)"prime", (object)8242);
		EntityCodes.Add((object)"Prime", (object)8243);
		EntityCodes.Add((object)"oline", (object)8254);
		EntityCodes.Add((object)"frasl", (object)8260);
		EntityCodes.Add((object)"weierp", (object)8472);
		EntityCodes.Add((object)"image", (object)8465);
		EntityCodes.Add((object)"real", (object)8476);
		EntityCodes.Add((object)"trade", (object)8482);
		EntityCodes.Add((object)"alefsym", (object)8501);
		EntityCodes.Add((object)"larr", (object)8592);
		EntityCodes.Add((object)"uarr", (object)8593);
		EntityCodes.Add((object)"rarr", (object)8594);
		EntityCodes.Add((object)"darr", (object)8595);
		EntityCodes.Add((object)"harr", (object)8596);
		EntityCodes.Add((object)"crarr", (object)8629);
		EntityCodes.Add((object)"lArr", (object)8656);
		EntityCodes.Add((object)"uArr", (object)8657);
		EntityCodes.Add((object)"rArr", (object)8658);
		EntityCodes.Add((object)"dArr", (object)8659);
		EntityCodes.Add((object)"hArr", (object)8660);
		EntityCodes.Add((object)"forall", (object)8704);
		EntityCodes.Add((object)"part", (object)8706);
		EntityCodes.Add((object)"exist", (object)8707);
		EntityCodes.Add((object)"empty", (object)8709);
		EntityCodes.Add((object)"nabla", (object)8711);
		EntityCodes.Add((object)"isin", (object)8712);
		EntityCodes.Add((object)"notin", (object)8713);
		EntityCodes.Add((object)"ni", (object)8715);
		EntityCodes.Add((object)"prod", (object)8719);
		EntityCodes.Add((object)"sum", (object)8721);
		EntityCodes.Add((object)"minus", (object)8722);
		EntityCodes.Add((object)"lowast", (object)8727);
		EntityCodes.Add((object)"radic", (object)8730);
		EntityCodes.Add((object)"prop", (object)8733);
		EntityCodes.Add((object)"infin", (object)8734);
		EntityCodes.Add((object)"ang", (object)8736);
		EntityCodes.Add((object)"and", (object)8743);
		EntityCodes.Add((object)"or", (object)8744);
		EntityCodes.Add((object)"cap", (object)8745);
		EntityCodes.Add((object)"cup", (object)8746);
		EntityCodes.Add((object)"int", (object)8747);
		EntityCodes.Add((object)"there4", (object)8756);
		EntityCodes.Add((object)"sim", (object)8764);
		EntityCodes.Add((object)"cong", (object)8773);
		EntityCodes.Add((object)"asymp", (object)8776);
		EntityCodes.Add((object)"ne", (object)8800);
		EntityCodes.Add((object)"equiv", (object)8801);
		EntityCodes.Add((object)"le", (object)8804);
		EntityCodes.Add((object)"ge", (object)8805);
		EntityCodes.Add((object)"sub", (object)8834);
		EntityCodes.Add((object)"sup", (object)8835);
		EntityCodes.Add((object)"nsub", (object)8836);
		EntityCodes.Add((object)"sube", (object)8838);
		EntityCodes.Add((object)"supe", (object)8839);
		EntityCodes.Add((object)"oplus", (object)8853);
		EntityCodes.Add((object)"otimes", (object)8855);
		EntityCodes.Add((object)"perp", (object)8869);
		EntityCodes.Add((object)"sdot", (object)8901);
		EntityCodes.Add((object)"lceil", (object)8968);
		EntityCodes.Add((object)"rceil", (object)8969);
		EntityCodes.Add((object)"lfloor", (object)8970);
		EntityCodes.Add((object)"rfloor", (object)8971);
		EntityCodes.Add((object)"lang", (object)9001);
		EntityCodes.Add((object)"rang", (object)9002);
		EntityCodes.Add((object)"loz", (object)9674);
		EntityCodes.Add((object)"spades", (object)9824);
		EntityCodes.Add((object)"clubs", (object)9827);
		EntityCodes.Add((object)"hearts", (object)9829);
		EntityCodes.Add((object)"diams", (object)9830);
		EntityCodes.Add((object)"quot", (object)34);
		EntityCodes.Add((object)"amp", (object)38);
		EntityCodes.Add((object)"lt", (object)60);
		EntityCodes.Add((object)"gt", (object)62);
		EntityCodes.Add((object)"OElig", (object)338);
		EntityCodes.Add((object)"oelig", (object)339);
		EntityCodes.Add((object)"Scaron", (object)352);
		EntityCodes.Add((object)"scaron", (object)353);
		EntityCodes.Add((object)"Yuml", (object)376);
		EntityCodes.Add((object)"circ", (object)710);
		EntityCodes.Add((object)"tilde", (object)732);
		EntityCodes.Add((object)"ensp", (object)8194);
		EntityCodes.Add((object)"emsp", (object)8195);
		EntityCodes.Add((object)"thinsp", (object)8201);
		EntityCodes.Add((object)"zwnj", (object)8204);
		EntityCodes.Add((object)"zwj", (object)8205);
		EntityCodes.Add((object)"lrm", (object)8206);
		EntityCodes.Add((object)"rlm", (object)8207);
		EntityCodes.Add((object)"ndash", (object)8211);
		EntityCodes.Add((object)"mdash", (object)8212);
		EntityCodes.Add((object)"lsquo", (object)8216);
		EntityCodes.Add((object)"rsquo", (object)8217);
		EntityCodes.Add((object)"sbquo", (object)8218);
		EntityCodes.Add((object)"ldquo", (object)8220);
		EntityCodes.Add((object)"rdquo", (object)8221);
		EntityCodes.Add((object)"bdquo", (object)8222);
		EntityCodes.Add((object)"dagger", (object)8224);
		EntityCodes.Add((object)"Dagger", (object)8225);
		EntityCodes.Add((object)"permil", (object)8240);
		EntityCodes.Add((object)"lsaquo", (object)8249);
		EntityCodes.Add((object)"rsaquo", (object)8250);
		EntityCodes.Add((object)"euro", (object)8364);
		// Thirty-two entries cover codes 128..159. A few entries equal their own code (129, 141,
		// 143, 144, 157), so those numeric references pass through unchanged.
		Windows1252Codes = new int[32]
		{
			8364, 129, 8218, 402, 8222, 8230, 8224, 8225, 710, 8240,
			352, 8249, 338, 141, 381, 143, 144, 8216, 8217, 8220,
			8221, 8226, 8211, 8212, 732, 8482, 353, 8250, 339, 157,
			382, 376
		};
	}

	internal static string Decode(string text)
	{
		// A null input yields null and an empty input is returned as is, before any buffers are
		// allocated.
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return text;
		}
		StringBuilder result = new StringBuilder(text.Length);
		EntityParseState state = EntityParseState.Plain;
		// Holds the characters seen after the current '&', without the '&' itself. A capacity of
		// 10 matches the most it can hold before the length limit flushes it.
		StringBuilder entity = new StringBuilder(10);
		int index = 0;
		while (index < text.Length)
		{
			switch (state)
			{
			case EntityParseState.Plain:
			{
				char current = text[index];
				if (current == '&')
				{
					// The '&' is not written yet. It is emitted later, either replaced by the
					// decoded character or restored together with the buffered text.
					state = EntityParseState.AfterAmpersand;
				}
				else
				{
					result.Append(text[index]);
				}
				break;
			}
			case EntityParseState.AfterAmpersand:
			{
				char current = text[index];
				// A second '&' ends the pending candidate without decoding it. The old text is
				// written back and a new candidate starts, with the state left at AfterAmpersand.
				// Example: "&a&amp;" produces "&a&".
				if (current == '&')
				{
					result.Append("&" + entity);
					entity.Remove(0, entity.Length);
				}
				else if (current == ';')
				{
					// "&;" has no body to decode and is kept verbatim.
					if (entity.Length == 0)
					{
						result.Append("&;");
					}
					else if (entity[0] == '#')
					{
						// The try also covers the indexing of entity[1]. For "&#;" the buffer is
						// just "#", so that access throws and the catch writes back "&#;".
						try
						{
							// A second character of 'x' or 'X' selects hexadecimal digits from
							// offset 2; otherwise the digits start at offset 1. Example: "&#x41;"
							// passes "41" to the hex parser, and "&#65;" passes "65" to the strict
							// integer parser.
							if (entity[1] == 'x' || entity[1] == 'X')
							{
								string hex = entity.ToString(2, entity.Length - 2);
								int code = ValueConverter2.ParseHexInteger(hex);
								result.Append(MapCodePoint(code));
							}
							else
							{
								string digits = entity.ToString(1, entity.Length - 1);
								int code = ValueConverter2.ParseIntegerStrict(digits);
								result.Append(MapCodePoint(code));
							}
						}
						catch
						{
							// Any exception from the parsing or indexing above restores the
							// reference exactly as written, semicolon included.
							result.Append("&" + entity.ToString() + ";");
						}
						// The buffer is cleared on both the success and the failure path so the
						// next '&' starts empty.
						entity.Remove(0, entity.Length);
					}
					else
					{
						// The Hashtable indexer returns null for a missing key, which is how
						// unknown names are detected.
						object value = EntityCodes[entity.ToString()];
						if (value == null)
						{
							// Unknown names are written back unchanged, for example "&foo;" stays
							// "&foo;".
							result.Append("&" + entity + ";");
						}
						else
						{
							int code = (int)value;
							// Every value in the name table is below 65536, so this cast keeps the
							// whole code.
							result.Append((char)code);
						}
						entity.Remove(0, entity.Length);
					}
					// Every outcome of a ';' returns to Plain, whether the reference was decoded
					// or restored.
					state = EntityParseState.Plain;
				}
				else
				{
					// Any other character, including whitespace, is accepted into the candidate. A
					// name is only ever decided at ';', so "&amp " followed by more text is not
					// decoded.
					entity.Append(text[index]);
					// On the tenth buffered character the candidate is abandoned: "&" and those
					// ten characters are written literally. Anything after them, including a later
					// ';', is then treated as plain text.
					if (entity.Length > MaxEntityNameLength)
					{
						state = EntityParseState.Plain;
						result.Append("&" + entity);
						entity.Remove(0, entity.Length);
					}
				}
				break;
			}
			}
			// Exactly one input character is consumed per loop pass in either state; no character
			// is re-read after a state change.
			index++;
		}
		// If the text ends while a candidate is pending, the '&' and its body are written back
		// without a semicolon. Example: "x &amp" ends as "x &amp".
		if (state == EntityParseState.AfterAmpersand)
		{
			result.Append("&" + entity);
		}
		return result.ToString();
	}

	/// <summary>
	/// Converts a numeric reference's code to a char. Codes outside 128..159 are cast directly, and
	/// an int-to-char cast keeps only the low 16 bits of the value.
	/// </summary>
	private static char MapCodePoint(int code)
	{
		// 128 + 32 - 1 gives 159, so the table is consulted for codes 128 through 159 inclusive.
		int lastMappedCode = 128 + Windows1252Codes.Length - 1;
		if (code < 128 || code > lastMappedCode)
		{
			return (char)code;
		}
		// Example: &#150; gives index 22, which holds 8211. &#128; gives index 0, which holds
		// 8364.
		return (char)Windows1252Codes[code - 128];
	}
}
