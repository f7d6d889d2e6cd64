/*
 * Copies document metadata read from a VbaStorageReader onto the Document it supplies. Both entry
 * points take the Document and a DocFieldReader from the storage, and they loop while
 * reader.jgl("") returns true. ApplyBuiltinProperties looks up each key from reader.jgd() in a
 * cached name-to-index table and assigns the value to a BuiltinDocumentProperties member.
 * ApplyCustomProperties reads a name, scans its attributes for a type and a link source, then adds
 * the value to CustomDocumentProperties, converted according to that type. Names pass through
 * DecodeName, which rebuilds them from matches of EscapeRegex.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;

internal class DocumentPropertyMapper
{
	/// <summary>
	/// Group numbers into EscapeRegex matches, read by DecodeName.
	/// </summary>
	private const int CodeGroup = 2;

	private const int TextGroup = 3;

	/// <summary>
	/// Built once in the static constructor and shared by every DecodeName call.
	/// </summary>
	private static readonly Regex EscapeRegex;

	private DocumentPropertyMapper()
	{
	}

	internal static void ApplyBuiltinProperties(VbaStorageReader storage)
	{
		string text = default(string);
		int num = default(int);
		Document document = storage.__n5feceb66ffc86f38d952786c();
		BuiltinDocumentProperties builtinDocumentProperties = document.BuiltinDocumentProperties;
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		// Each pass handles one field, and the loop ends when reader.jgl("") returns false.
		while (reader.jgl(""))
		{
			if ((text = reader.jgd()) != null)
			{
				// The key table is built on the first call and cached in the shared
				// LookupTables.ahmb, so later calls reuse it. Lookups use the default
				// case-sensitive ordinal comparer, so "Title" does not match "title".
				if (LookupTables.ahmb == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
					dictionary.Add("title", 0);
					dictionary.Add("subject", 1);
					dictionary.Add("author", 2);
					dictionary.Add("keywords", 3);
					dictionary.Add("comments", 4);
					dictionary.Add("lastauthor", 5);
					dictionary.Add("revnumber", 6);
					dictionary.Add("appname", 7);
					dictionary.Add("lastauthor", 8);
					dictionary.Add("lastprinted", 9);
					dictionary.Add("createtime", 10);
					dictionary.Add("lastsavetime", 11);
					dictionary.Add("numpages", 12);
					dictionary.Add("numwords", 13);
					dictionary.Add("numchars", 14);
					dictionary.Add("category", 15);
					dictionary.Add("manager", 16);
					dictionary.Add("company", 17);
					dictionary.Add("lines", 18);
					dictionary.Add("paras", 19);
					dictionary.Add("generator", 20);
					dictionary.Add("generatorversion", 21);
					dictionary.Add("bytes", 22);
					dictionary.Add("size", 23);
					dictionary.Add("characters", 24);
					dictionary.Add("images", 25);
					LookupTables.ahmb = dictionary;
				}
				// Null keys and keys not in the table fall through to reader.jgl() below. Matched
				// keys end with continue, so that call is not made for them.
				if (LookupTables.ahmb.TryGetValue(text, out num))
				{
					switch (num)
					{
					case 0:
						builtinDocumentProperties.Title = reader.jgp();
						break;
					case 1:
						builtinDocumentProperties.Subject = reader.jgp();
						break;
					case 2:
						builtinDocumentProperties.Author = reader.jgp();
						break;
					case 3:
						builtinDocumentProperties.Keywords = reader.jgp();
						break;
					case 4:
						builtinDocumentProperties.Comments = reader.jgp();
						break;
					case 5:
						builtinDocumentProperties.LastAuthor = reader.jgp();
						break;
					case 6:
						// The revision number is read with jgq and stored as its string form, so 7
						// becomes "7".
						builtinDocumentProperties.RevisionNumber = reader.jgq().ToString();
						break;
					case 7:
						builtinDocumentProperties.ApplicationName = reader.jgp();
						break;
					case 9:
						// Date fields pass the text read by jgp through
						// ValueConverter2.ParseDateUniversal.
						builtinDocumentProperties.LastPrinted = ValueConverter2.ParseDateUniversal(reader.jgp());
						break;
					case 10:
						builtinDocumentProperties.CreateDate = ValueConverter2.ParseDateUniversal(reader.jgp());
						break;
					case 11:
						builtinDocumentProperties.LastSaveDate = ValueConverter2.ParseDateUniversal(reader.jgp());
						break;
					case 12:
						builtinDocumentProperties.PageCount = reader.jgq();
						break;
					case 13:
						builtinDocumentProperties.WordCount = reader.jgq();
						break;
					case 14:
						builtinDocumentProperties.CharCount = reader.jgq();
						break;
					case 15:
						builtinDocumentProperties.Category = reader.jgp();
						break;
					case 17:
						builtinDocumentProperties.Manager = reader.jgp();
						break;
					case 18:
						builtinDocumentProperties.Company = reader.jgp();
						break;
					case 21:
						builtinDocumentProperties.BytesCount = reader.jgq();
						break;
					case 22:
						builtinDocumentProperties.LinesCount = reader.jgq();
						break;
					case 23:
						builtinDocumentProperties.ParagraphCount = reader.jgq();
						break;
					// These indexes read no value and make no jgl call. Every index the table
					// holds has its own case, so the default branch is not reached from a table
					// value.
					case 8:
					case 16:
					case 19:
					case 20:
					case 24:
					case 25:
						break;
					default:
						reader.jgl();
						break;
					}
					continue;
				}
			}
			reader.jgl();
		}
	}

	internal static void ApplyCustomProperties(VbaStorageReader storage)
	{
		Document document = storage.__n5feceb66ffc86f38d952786c();
		CustomDocumentProperties customDocumentProperties = document.CustomDocumentProperties;
		DocFieldReader reader = storage.__nb17ef6d19c7a5b1ee83b907c();
		while (reader.jgl(""))
		{
			// The property name is decoded from its escaped form before any of its attributes are
			// read.
			string tag = DecodeName(reader.jgd());
			string linkSource = null;
			string type = null;
			// Scans the field's attributes and keeps only the two names below. A later duplicate
			// overwrites an earlier one, and null attribute names are passed over.
			while (reader.jgo())
			{
				string attribute = reader.jgd();
				if (attribute == null)
				{
					continue;
				}
				if (attribute == "_Toc")
				{
					type = reader.jgf();
				}
				else if (attribute == "_PictureBullets")
				{
					linkSource = reader.jgf();
				}
			}
			// The value is read even when no type was found, so it is consumed before a field
			// without a type is skipped.
			string text = reader.jgp();
			if (type == null)
			{
				continue;
			}
			if (type == "")
			{
				DocumentProperty documentProperty = customDocumentProperties.Add(tag, text);
				if (StringHelper.nns(linkSource))
				{
					documentProperty.LinkSource = linkSource;
				}
			}
			else if (type == "")
			{
				// Whole numbers are stored as int and others as double. For example, 3.0 passes
				// (int)3.0 == 3.0 and is added as 3, while 2.5 truncates to 2, differs, and stays
				// 2.5.
				double num = ValueConverter2.ParseDoubleOrZero(text);
				if ((int)num != num)
				{
					customDocumentProperties.Add(tag, (object)num);
				}
				else
				{
					customDocumentProperties.Add(tag, (object)(int)num);
				}
			}
			else if (type == "")
			{
				customDocumentProperties.Add(tag, (object)reader.ParseBoolean(text));
			}
			else if (type == "" || type == "")
			{
				customDocumentProperties.Add(tag, (object)ValueConverter2.ParseDateUniversal(text));
			}
		}
	}

	private static string DecodeName(string name)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Only text matched by EscapeRegex reaches the output. Each match contributes either its
		// TextGroup value, when StringHelper.nns accepts it, or one character parsed from its
		// CodeGroup value.
		foreach (Match item in EscapeRegex.Matches(name))
		{
			string value = item.Groups[TextGroup].Value;
			if (StringHelper.nns(value))
			{
				stringBuilder.Append(value);
			}
			else
			{
				stringBuilder.Append(ParseCharCode(item.Groups[CodeGroup].Value));
			}
		}
		return stringBuilder.ToString();
	}

	private static char ParseCharCode(string code)
	{
		// Trim strips leading and trailing underscores and lowercase x, so "_x0041_" becomes
		// "0041", which parses as hexadecimal 0x41 and is cast to 'A'. An uppercase X is not
		// removed.
		code = code.Trim('_', 'x');
		return (char)ValueConverter2.ParseHexInteger(code);
	}

	static DocumentPropertyMapper()
	{
		// Matches a token made of "_x", sixteen characters and "_", then lazily the text up to the
		// next such token or the end of the string. The next token is captured through a
		// lookahead, so it starts the next match. Matching ignores case, and the regex is
		// compiled.
		EscapeRegex = new Regex("(_x................_)(.*?)(?=(_x................_)|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
	}
}
