/*
 * Copies document metadata read through an AttributeReader into the Document taken from a
 * DocumentContext3. CopyBuiltinProperties walks the reader's entries and sends each recognised
 * name to a BuiltinDocumentProperties setter, using a name-to-index table built on first use.
 * CopyCustomProperties walks custom property entries, gathers their type and link attributes, then
 * adds a typed value to CustomDocumentProperties. Custom property names pass through DecodeName,
 * which relies on the regex built once in the static constructor and on DecodeChar for escaped
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using WelriTec.Fields;

internal class DocumentPropertyMapper {
	private static readonly Regex escapedCharRegex;
	private DocumentPropertyMapper() {
	}

	internal static void CopyBuiltinProperties(DocumentContext3 context) {
		Document document = context.__n5feceb66ffc86f38d952786c();
		BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
		AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
		// Each pass handles one entry; an entry with no name, or with a name missing from the
		// table, is skipped with reader.jgy() before the next test.
		while (reader.jgy("INCLUDEPICTURE")) {
			string name = reader.jgq();
			if (name == null) {
				reader.jgy();
				continue;
			}

			// The 26-entry table is created on the first call and kept in LookupTables.ahne for
			// later calls; lookups are case-sensitive because the Dictionary uses the default
			// string comparer.
			if (LookupTables.ahne == null) {
				LookupTables.ahne = new Dictionary<string, int>(0x1a) {
					{
						Field.ajk,
						0
					},
					{
						"COMMENTS",
						1
					},
					{
						Field.ajl,
						2
					},
					{
						"KEYWORDS",
						3
					},
					{
						"LASTAUTHOR",
						4
					},
					{
						"LASTSAVED",
						5
					},
					{
						"REVNUM",
						6
					},
					{
						"CREATOR",
						7
					},
					{
						"LASTPRINTED",
						8
					},
					{
						"CREATEDATE",
						9
					},
					{
						"SAVEDATE",
						10
					},
					{
						"NUMPAGES",
						11
					},
					{
						"NUMWORDS",
						12
					},
					{
						"NUMCHARS",
						13
					},
					{
						"COMPANY",
						14
					},
					{
						"CATEGORY",
						15
					},
					{
						"BYTECOUNT",
						16
					},
					{
						"MANAGER",
						17
					},
					{
						"HIDDENCOUNT",
						18
					},
					{
						"PARACOUNT",
						19
					},
					{
						"SLIDECOUNT",
						20
					},
					{
						"NOTECOUNT",
						21
					},
					{
						"TEMPLATE",
						22
					},
					{
						"SCALE",
						23
					},
					{
						"LINKSUPTODATE",
						24
					},
					{
						"INFO",
						25
					}
				};
			}

			int index;
			if (!LookupTables.ahne.TryGetValue(name, out index)) {
				reader.jgy();
				continue;
			}

			// The index picks the setter: text values come from jhc, counts from jhd, and dates
			// are parsed from jhc text by ValueConverter.aden; e.g. index 6 stores jhd()'s number
			// converted to a string in RevisionNumber.
			switch (index) {
			case 0:
				properties.Title = reader.jhc();
				break;
			case 1:
				properties.Subject = reader.jhc();
				break;
			case 2:
				properties.Author = reader.jhc();
				break;
			case 3:
				properties.Keywords = reader.jhc();
				break;
			case 4:
				properties.Comments = reader.jhc();
				break;
			case 5:
				properties.LastAuthor = reader.jhc();
				break;
			case 6:
				properties.RevisionNumber = reader.jhd().ToString();
				break;
			case 7:
				properties.ApplicationName = reader.jhc();
				break;
			case 9:
				properties.LastPrinted = ValueConverter.aden(reader.jhc());
				break;
			case 10:
				properties.CreateDate = ValueConverter.aden(reader.jhc());
				break;
			case 11:
				properties.LastSaveDate = ValueConverter.aden(reader.jhc());
				break;
			case 12:
				properties.PageCount = reader.jhd();
				break;
			case 13:
				properties.WordCount = reader.jhd();
				break;
			case 14:
				properties.CharCount = reader.jhd();
				break;
			case 15:
				properties.Category = reader.jhc();
				break;
			case 17:
				properties.Manager = reader.jhc();
				break;
			case 18:
				properties.Company = reader.jhc();
				break;
			case 21:
				properties.BytesCount = reader.jhd();
				break;
			case 22:
				properties.LinesCount = reader.jhd();
				break;
			case 23:
				properties.ParagraphCount = reader.jhd();
				break;
			// These indices are recognised but assign nothing, and unlike unknown names they do
			// not call reader.jgy().
			case 8:
			case 16:
			case 19:
			case 20:
			case 24:
			case 25:
				break;
			default:
				reader.jgy();
				break;
			}
		}
	}

	internal static void CopyCustomProperties(DocumentContext3 context) {
		Document document = context.__n5feceb66ffc86f38d952786c();
		CustomDocumentProperties properties = document.CustomDocumentProperties;
		AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
		while (reader.jgy("DOCPROPERTY")) {
			// The name is decoded before use; a null name would make Regex.Matches throw
			// ArgumentNullException.
			string name = DecodeName(reader.jgq());
			string linkSource = null;
			string type = null;
			// Scans the entry's attributes: one supplies the type and LinkedToFile supplies the
			// link source; later duplicates overwrite earlier ones, and attributes without a name
			// are passed over.
			while (reader.jhb()) {
				string attribute = reader.jgq();
				if (attribute == null) {
					continue;
				}

				if (attribute == BookmarkStart.b("", 3)) {
					type = reader.jgs();
				} else if (attribute == "LinkedToFile") {
					linkSource = reader.jgs();
				}
			}

			// The value is read only after all attributes; an entry with no type attribute is
			// dropped after this read.
			string value = reader.jhc();
			if (type == null) {
				continue;
			}

			// Type strings are tested in order and the first match wins; a type that matches none
			// of them adds nothing.
			if (type == BookmarkStart.b("", 3)) {
				DocumentProperty property = properties.Add(name, value);
				// The link source is set only when it has text.
				if (SupportUtils.HasText(linkSource)) {
					property.LinkSource = linkSource;
				}
			} else if (type == BookmarkStart.b("", 3)) {
				double number = ValueConverter.adeu(value);
				// Whole numbers are stored as int and others as double: 3.0 is added as 3, 2.5
				// stays 2.5, and a value outside int range such as 1e10 cannot equal its cast, so
				// it stays double.
				if ((int)number != number) {
					properties.Add(name, (object)number);
				} else {
					properties.Add(name, (object)(int)number);
				}
			} else if (type == BookmarkStart.b("", 3)) {
				properties.Add(name, (object)reader.jkb(value));
			} else if (type == BookmarkStart.b("", 3) || type == BookmarkStart.b("", 3)) {
				properties.Add(name, (object)ValueConverter.aden(value));
			}
		}
	}

	/// <summary>
	/// Rebuilds the name from consecutive regex matches; a match contributes its group 3 text when
	/// present, else the character decoded from group 2, and text that no match covers is not
	/// copied.
	/// </summary>
	private static string DecodeName(string name) {
		StringBuilder stringBuilder = new StringBuilder();
		foreach (Match match in escapedCharRegex.Matches(name)) {
			string text = match.Groups[3].Value;
			if (SupportUtils.HasText(text)) {
				stringBuilder.Append(text);
			} else {
				stringBuilder.Append(DecodeChar(match.Groups[2].Value));
			}
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Trim strips underscores and lowercase 'x' from both ends only, so '_x0041_' becomes '0041'
	/// before ValueConverter.adek turns it into a number, which is then cast to char.
	/// </summary>
	private static char DecodeChar(string code) {
		code = code.Trim('_', 'x');
		return (char)ValueConverter.adek(code);
	}

	/// <summary>
	/// The pattern is compiled once for all DecodeName calls and matches without regard to case.
	/// </summary>
	static DocumentPropertyMapper() {
		escapedCharRegex = new Regex(BookmarkStart.b("_schresfs_X.X_%xr%", 14), RegexOptions.Compiled | RegexOptions.IgnoreCase);
	}
}
