/// <summary>
/// Copies document properties from the loader into the loaded document: one method fills the
/// built-in properties and another adds custom ones. Both take the document and a DocumentReader
/// from the loader, then loop while the reader's jht call with a fixed argument returns true,
/// reading each entry's name with jhl. Built-in names are turned into a case number through a
/// shared dictionary that is built on first use. Custom entries read their type and link
/// attributes, then their text, and convert the text by type before adding it. Custom names first
/// pass through DecodeName, which rebuilds them from regex matches.
/// </summary>
internal class DocumentPropertyReader {
	/// <summary>
	/// Shared by every DecodeName call. It is compiled once in the static constructor with
	/// case-insensitive matching, and its groups 2 and 3 drive the decoding.
	/// </summary>
	private static readonly System.Text.RegularExpressions.Regex NamePattern;

	/// <summary>
	/// Group holding a character code. It is used only when the text group of the same match is
	/// empty.
	/// </summary>
	private const int CodeGroupIndex = 2;

	/// <summary>
	/// Group holding literal text, which is copied through unchanged when it is non-empty.
	/// </summary>
	private const int TextGroupIndex = 3;

	static DocumentPropertyReader()
	{
		NamePattern = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("葰葱葳葸蒺蒶蒳蒹蒰菱菧菢莽莻莾莸莺", 0), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
	}

	/// <summary>
	/// Private constructor, because every member is static.
	/// </summary>
	private DocumentPropertyReader()
	{
	}

	/// <summary>
	/// Fills the document's BuiltinDocumentProperties. Known names read their value with jhx for
	/// text or jhy for whole numbers. A null or unknown name triggers the argument-free jht call
	/// before the next loop test.
	/// </summary>
	internal static void ReadBuiltinProperties(DocumentLoader2 loader)
	{
		WelriTec.Document document = loader.__n5feceb66ffc86f38d952786c();
		WelriTec.BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
		DocumentReader reader = loader.__nb17ef6d19c7a5b1ee83b907c();
		while (reader.jht(WelriTec.BookmarkStart.b("", 8)))
		{
			string name = reader.jhl();
			// A null name cannot be looked up, so the entry is passed to the argument-free jht
			// call.
			if (name == null)
			{
				reader.jht();
				continue;
			}
			// Built on the first name seen and reused by every later pass and call.
			if (LookupTables.ahoa == null)
			{
				// Capacity 26 fits the entries numbered 0 to 25. The default string comparer makes
				// lookups ordinal and case-sensitive.
				LookupTables.ahoa = new System.Collections.Generic.Dictionary<string, int>(26)
				{
					{
						WelriTec.BookmarkStart.b("衄衍衈衆衁衈艢蘌藆艷羮羺", 8),
						0
					},
					{
						WelriTec.BookmarkStart.b("肸肶肳肹胪胮胭胾胦脟胩胢胣", 8),
						1
					},
					{
						WelriTec.BookmarkStart.b("育咏咇咑咍吴哔咛吐吗吃哂吠", 8),
						2
					},
					{
						WelriTec.BookmarkStart.b("娼娧娠娷婴嫫嫩媃媉娽娳娺娢娾娠娻媈婷婫", 8),
						3
					},
					{
						WelriTec.BookmarkStart.b("劭勛劜勎勔勚務勏匌匏医匊卮匊匍卮", 8),
						4
					},
					{
						WelriTec.BookmarkStart.b("墺壓墣墝墣攤墑墹墑墙墈墣墑憹憿", 8),
						5
					},
					{
						WelriTec.BookmarkStart.b("龮龫龡龤龢怐忬忈忔忻忪态恓忚忎忁忔忮敂怟恇恎", 8),
						6
					},
					{
						WelriTec.BookmarkStart.b("閨閬閒閶閱閰閫閹閿閽闈閰闐闄", 8),
						7
					},
					{
						WelriTec.BookmarkStart.b("摼摡摉摕摞摨摣摘摶摦摥摨摛摰摦摙摢摘搩", 8),
						8
					},
					{
						WelriTec.BookmarkStart.b("颸颠颶颥颱颹颡颜颣颯颦颶颼颤颧颙", 8),
						9
					},
					{
						WelriTec.BookmarkStart.b("锯镼锰锸镦锿锭锣锬锩页锩锪锯镦", 8),
						10
					},
					{
						WelriTec.BookmarkStart.b("鍶鎏鍋鎄鍆鍠鍙鍡鍑鍉鍑鎏鍚鍦鍡鍤鍦鎓鍁", 8),
						11
					},
					{
						WelriTec.BookmarkStart.b("嚐嚧嚂嚎嚙嚑嚙嚙嚘嚜嚉", 8),
						12
					},
					{
						WelriTec.BookmarkStart.b("嶂嵣嵍嵋嵍尝嵙嵃嵕嵞嵙嶷嵞嵙嵋嶯嵝嵋嵉嶷嵝嵋嵎嶮嵃嵅嵃嵋", 8),
						13
					},
					{
						WelriTec.BookmarkStart.b("氽汇氹氲汉氼汻氵汸汦氻汇汱氹氻氿汇", 8),
						14
					},
					{
						WelriTec.BookmarkStart.b("炶炱炳炣烀炵炫烁炴炥炶炻烀烟炳炣", 8),
						15
					},
					{
						WelriTec.BookmarkStart.b("熚熅熀熸煻熘熐煽熁熕熚熃熐焱熚煽熅", 8),
						16
					},
					{
						WelriTec.BookmarkStart.b("熘熯熬熭燄熳熰熹熥熺熲熍熭熞熬燄熯", 8),
						17
					},
					{
						WelriTec.BookmarkStart.b("燬燣燯牏燿燰燤燷燧燾燮燝燤燖燬爀燣燛", 8),
						18
					},
					{
						WelriTec.BookmarkStart.b("燭牁牉牊牑牂牏牉牊牑牊牖牘牉牚牃牟牚牊牂牘牏", 8),
						19
					},
					{
						WelriTec.BookmarkStart.b("瘜瘚瘄瘅瘂窫窨窰窲瘽瘳瘦瘛窨窱", 8),
						20
					},
					{
						WelriTec.BookmarkStart.b("皔皗皛睪皱皴皭皪睠皦皟皔皗皱皣皔皵皪皔皱", 8),
						21
					},
					{
						WelriTec.BookmarkStart.b("瞫瞬瞠瞱瞯瞩瞏瞇瞭瞘瞳瞌瞩瞁", 8),
						22
					},
					{
						WelriTec.BookmarkStart.b("竜站竛竅竟竳竨竲竵竦竭端竩竧竲端竾竫竅竘竴", 8),
						23
					},
					{
						WelriTec.BookmarkStart.b("笐笍笜笤笖笰笛笯笰笜笛笚笍", 8),
						24
					},
					{
						WelriTec.BookmarkStart.b("粋粌粄粎粘粕粛粟粠粊粈粌粗粑粏粔粏粰粟粙", 8),
						25
					}
				};
			}
			int index;
			// Unknown names get the same argument-free jht call as null names.
			if (!LookupTables.ahoa.TryGetValue(name, out index))
			{
				reader.jht();
				continue;
			}
			switch (index)
			{
			case 0:
				properties.Title = reader.jhx();
				break;
			case 1:
				properties.Subject = reader.jhx();
				break;
			case 2:
				properties.Author = reader.jhx();
				break;
			case 3:
				properties.Keywords = reader.jhx();
				break;
			case 4:
				properties.Comments = reader.jhx();
				break;
			case 5:
				properties.LastAuthor = reader.jhx();
				break;
			case 6:
				// RevisionNumber takes a string, so the number from jhy is turned into text with
				// its default ToString.
				properties.RevisionNumber = reader.jhy().ToString();
				break;
			case 7:
				properties.ApplicationName = reader.jhx();
				break;
			case 9:
				// All three date properties parse their text through NumberParser.adfh.
				properties.LastPrinted = NumberParser.adfh(reader.jhx());
				break;
			case 10:
				properties.CreateDate = NumberParser.adfh(reader.jhx());
				break;
			case 11:
				properties.LastSaveDate = NumberParser.adfh(reader.jhx());
				break;
			case 12:
				properties.PageCount = reader.jhy();
				break;
			case 13:
				properties.WordCount = reader.jhy();
				break;
			case 14:
				properties.CharCount = reader.jhy();
				break;
			case 15:
				properties.Category = reader.jhx();
				break;
			case 17:
				properties.Manager = reader.jhx();
				break;
			case 18:
				properties.Company = reader.jhx();
				break;
			case 21:
				properties.BytesCount = reader.jhy();
				break;
			case 22:
				properties.LinesCount = reader.jhy();
				break;
			case 23:
				properties.ParagraphCount = reader.jhy();
				break;
			// These recognized numbers have no target property, so they break out without any
			// reader call, unlike unknown names.
			case 8:
			case 16:
			case 19:
			case 20:
			case 24:
			case 25:
				break;
			default:
				reader.jht();
				break;
			}
		}
	}

	/// <summary>
	/// Adds one custom property per element the loop visits. The inner jhw loop collects only the
	/// type and link-source attributes and ignores the others. After that, jhx reads the element's
	/// text.
	/// </summary>
	internal static void ReadCustomProperties(DocumentLoader2 loader)
	{
		WelriTec.Document document = loader.__n5feceb66ffc86f38d952786c();
		WelriTec.CustomDocumentProperties properties = document.CustomDocumentProperties;
		DocumentReader reader = loader.__nb17ef6d19c7a5b1ee83b907c();
		while (reader.jht(WelriTec.BookmarkStart.b("", 14)))
		{
			string name = DecodeName(reader.jhl());
			string linkSource = null;
			string type = null;
			while (reader.jhw())
			{
				string attributeName = reader.jhl();
				// A null attribute name is skipped, and jhw is asked again.
				if (attributeName == null)
				{
					continue;
				}
				if (attributeName == WelriTec.BookmarkStart.b("袛袌袤袤袤袜袥袖袦袗袝袚袃袢袌袜袘袗", 14))
				{
					type = reader.jhn();
				}
				else if (attributeName == WelriTec.BookmarkStart.b("查柜柜柚柚柄", 14))
				{
					linkSource = reader.jhn();
				}
			}
			// The text is read before the type test, so an entry skipped for lacking a type has
			// still had jhx called on it.
			string text = reader.jhx();
			if (type == null)
			{
				continue;
			}
			// Type names are compared with ==, which is ordinal and case-sensitive. A type
			// matching no branch adds nothing.
			if (type == WelriTec.BookmarkStart.b("", 14))
			{
				WelriTec.DocumentProperty documentProperty = properties.Add(name, text);
				// LinkSource is set only for this first type, and only when the link attribute is
				// non-empty.
				if (Utilities.IsNonEmptyString(linkSource))
				{
					documentProperty.LinkSource = linkSource;
				}
			}
			else if (type == WelriTec.BookmarkStart.b("", 14))
			{
				double number = NumberParser.adfo(text);
				// Whole values are stored as int and others as double. For example, 3.0 casts to 3
				// and compares equal, so int 3 is added, while 2.5 casts to 2 and differs, so the
				// double 2.5 is kept. A value beyond the int range cannot survive the cast
				// unchanged, so it also stays a double.
				if ((int)number != number)
				{
					properties.Add(name, (object)number);
				}
				else
				{
					properties.Add(name, (object)(int)number);
				}
			}
			else if (type == WelriTec.BookmarkStart.b("辢", 14))
			{
				// The boolean comes from the reader's IsOnValue test of the text.
				properties.Add(name, (object)reader.IsOnValue(text));
			}
			else if (type == WelriTec.BookmarkStart.b("祳", 14) || type == WelriTec.BookmarkStart.b("", 14))
			{
				properties.Add(name, (object)NumberParser.adfh(text));
			}
		}
	}

	/// <summary>
	/// Rebuilds the name match by match. A match whose group 3 is non-empty is copied as is;
	/// otherwise group 2 becomes one character through DecodeChar. Text outside the matches is not
	/// appended, so an input with no matches returns an empty string. A null input throws from
	/// Regex.Matches.
	/// </summary>
	private static string DecodeName(string A_0)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Collections.IEnumerator enumerator = NamePattern.Matches(A_0).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				System.Text.RegularExpressions.Match match = (System.Text.RegularExpressions.Match)enumerator.Current;
				string value = match.Groups[TextGroupIndex].Value;
				if (Utilities.IsNonEmptyString(value))
				{
					stringBuilder.Append(value);
					continue;
				}
				stringBuilder.Append(DecodeChar(match.Groups[CodeGroupIndex].Value));
			}
		}
		finally
		{
			// Disposes the enumerator when it supports IDisposable, as a foreach loop would.
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return stringBuilder.ToString();
	}

	private static char DecodeChar(string A_0)
	{
		// Trims every leading and trailing '_' and 'x', in any mix, then parses the rest with
		// NumberParser.adfe and casts it to char. For example, "_x0041_" trims to "0041".
		return (char)NumberParser.adfe(A_0.Trim('_', 'x'));
	}
}
