/*
 * Copies document properties from the reader in VbaDocumentReader.Storage onto the document's
 * built-in and custom property collections. ApplyBuiltinProperties reads one element per loop
 * pass, maps its name to an index through a lazily built table shared in LookupTables.lwo, and
 * assigns the matching built-in property. ApplyCustomProperties reads each element's name through
 * DecodeName, then its attributes, then its value, and adds a custom property whose type depends
 * on a type attribute. DecodeName and DecodeHexChar rebuild a name from the matches of
 * namePattern.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;

internal class DocumentPropertyWriter
{
	private static readonly Regex namePattern;

	private DocumentPropertyWriter()
	{
	}

	internal static void ApplyBuiltinProperties(VbaDocumentReader A_0)
	{
		string propertyName = null;
		int index = 0;
		Document document = A_0.__n72e339a6c48df2d7f70e5ceb();
		BuiltinDocumentProperties builtinDocumentProperties = document.BuiltinDocumentProperties;
		spr᳢ reader = A_0.Storage;
		// Each pass handles one element and ends when reader.ᜃ returns false for the given
		// argument.
		while (reader.ᜃ(BookmarkStart.b("", 2)))
		{
			propertyName = reader.ᜭ();
			// A missing name calls reader.ᜂ before moving on, the same call made for names the
			// table does not hold.
			if (propertyName == null)
			{
				reader.ᜂ();
				continue;
			}
			// Built once, on first use, and then reused by every later call. Dictionary.Add throws
			// on a repeated key, so the 26 keys must all differ.
			if (LookupTables.lwo == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(26);
				table.Add(BookmarkStart.b("", 2), 0);
				table.Add(BookmarkStart.b("", 2), 1);
				table.Add(BookmarkStart.b("", 2), 2);
				table.Add(BookmarkStart.b("", 2), 3);
				table.Add(BookmarkStart.b("", 2), 4);
				table.Add(BookmarkStart.b("", 2), 5);
				table.Add(BookmarkStart.b("", 2), 6);
				table.Add(BookmarkStart.b("", 2), 7);
				table.Add(BookmarkStart.b("", 2), 8);
				table.Add(BookmarkStart.b("", 2), 9);
				table.Add(BookmarkStart.b("", 2), 10);
				table.Add(BookmarkStart.b("", 2), 11);
				table.Add(BookmarkStart.b("", 2), 12);
				table.Add(BookmarkStart.b("", 2), 13);
				table.Add(BookmarkStart.b("", 2), 14);
				table.Add(BookmarkStart.b("", 2), 15);
				table.Add(BookmarkStart.b("", 2), 16);
				table.Add(BookmarkStart.b("", 2), 17);
				table.Add(BookmarkStart.b("", 2), 18);
				table.Add(BookmarkStart.b("", 2), 19);
				table.Add(BookmarkStart.b("", 2), 20);
				table.Add(BookmarkStart.b("", 2), 21);
				table.Add(BookmarkStart.b("", 2), 22);
				table.Add(BookmarkStart.b("", 2), 23);
				table.Add(BookmarkStart.b("", 2), 24);
				table.Add(BookmarkStart.b("", 2), 25);
				LookupTables.lwo = table;
			}
			// An unknown name calls reader.ᜂ and continues with the next element.
			if (!LookupTables.lwo.TryGetValue(propertyName, out index))
			{
				reader.ᜂ();
				continue;
			}
			// Text properties are read with ᜢ and counts with ᜦ. Dates are read as text and parsed
			// by sprẦ.knx. The revision number is also read with ᜦ and then stored as its string
			// form.
			switch (index)
			{
			case 0:
				builtinDocumentProperties.Title = reader.ᜢ();
				break;
			case 1:
				builtinDocumentProperties.Subject = reader.ᜢ();
				break;
			case 2:
				builtinDocumentProperties.Author = reader.ᜢ();
				break;
			case 3:
				builtinDocumentProperties.Keywords = reader.ᜢ();
				break;
			case 4:
				builtinDocumentProperties.Comments = reader.ᜢ();
				break;
			case 5:
				builtinDocumentProperties.LastAuthor = reader.ᜢ();
				break;
			case 6:
				builtinDocumentProperties.RevisionNumber = reader.ᜦ().ToString();
				break;
			case 7:
				builtinDocumentProperties.ApplicationName = reader.ᜢ();
				break;
			case 9:
				builtinDocumentProperties.LastPrinted = sprẦ.knx(reader.ᜢ());
				break;
			case 10:
				builtinDocumentProperties.CreateDate = sprẦ.knx(reader.ᜢ());
				break;
			case 11:
				builtinDocumentProperties.LastSaveDate = sprẦ.knx(reader.ᜢ());
				break;
			case 12:
				builtinDocumentProperties.PageCount = reader.ᜦ();
				break;
			case 13:
				builtinDocumentProperties.WordCount = reader.ᜦ();
				break;
			case 14:
				builtinDocumentProperties.CharCount = reader.ᜦ();
				break;
			case 15:
				builtinDocumentProperties.Category = reader.ᜢ();
				break;
			case 17:
				builtinDocumentProperties.Manager = reader.ᜢ();
				break;
			case 18:
				builtinDocumentProperties.Company = reader.ᜢ();
				break;
			case 21:
				builtinDocumentProperties.BytesCount = reader.ᜦ();
				break;
			case 22:
				builtinDocumentProperties.LinesCount = reader.ᜦ();
				break;
			case 23:
				builtinDocumentProperties.ParagraphCount = reader.ᜦ();
				break;
			// These indices are recognised, but no property is set and no reader call is made for
			// them.
			case 8:
			case 16:
			case 19:
			case 20:
			case 24:
			case 25:
				break;
			default:
				reader.ᜂ();
				break;
			}
		}
	}

	/// <summary>
	/// Each element yields one custom property, or none if its type matches no branch below.
	/// </summary>
	internal static void ApplyCustomProperties(VbaDocumentReader A_0)
	{
		string name = null;
		string linkSource = null;
		string type = null;
		string value = null;
		Document document = A_0.__n72e339a6c48df2d7f70e5ceb();
		CustomDocumentProperties customDocumentProperties = document.CustomDocumentProperties;
		spr᳢ reader = A_0.Storage;
		while (reader.ᜃ(BookmarkStart.b("", 10)))
		{
			name = DecodeName(reader.ᜭ());
			// These are reset for each element so that attributes from the previous element don't
			// carry over.
			linkSource = null;
			type = null;
			while (reader.ᜧ())
			{
				string elementName = reader.ᜭ();
				if (elementName == BookmarkStart.b("", 10))
				{
					type = reader.ᜪ();
				}
				else if (elementName == BookmarkStart.b("", 10))
				{
					linkSource = reader.ᜪ();
				}
			}
			// The value is read only after the attribute loop has finished.
			value = reader.ᜢ();
			if (type == BookmarkStart.b("", 10))
			{
				DocumentProperty property = customDocumentProperties.Add(name, value);
				// The link source is kept only when StringHelper.ᜋ accepts it, and only in this
				// branch.
				if (StringHelper.ᜋ(linkSource))
				{
					property.LinkSource = linkSource;
				}
			}
			else if (type == BookmarkStart.b("", 10))
			{
				double number = sprẦ.ᜐ(value);
				// A whole number is stored as an int and anything else as a double. For example,
				// 3.0 is added as 3, while 2.5 stays 2.5.
				if ((int)number != number)
				{
					customDocumentProperties.Add(name, number);
				}
				else
				{
					customDocumentProperties.Add(name, (int)number);
				}
			}
			else if (type == BookmarkStart.b("", 10))
			{
				customDocumentProperties.Add(name, reader.ᜁ(value));
			}
			else if (type == BookmarkStart.b("", 10) || type == BookmarkStart.b("", 10))
			{
				customDocumentProperties.Add(name, sprẦ.knx(value));
			}
		}
	}

	/// <summary>
	/// Only matched text is kept, because Regex.Matches returns matches alone. For each match,
	/// group 3 is appended if StringHelper.ᜋ accepts it; otherwise group 2 is converted to one
	/// char.
	/// </summary>
	private static string DecodeName(string A_0)
	{
		StringBuilder builder = new StringBuilder();
		foreach (Match match in namePattern.Matches(A_0))
		{
			string text = match.Groups[3].Value;
			if (StringHelper.ᜋ(text))
			{
				builder.Append(text);
			}
			else
			{
				builder.Append(DecodeHexChar(match.Groups[2].Value));
			}
		}
		return builder.ToString();
	}

	private static char DecodeHexChar(string A_0)
	{
		// Trim removes '_' and 'x' from both ends only. For example, "_x0041_" becomes "0041"
		// before sprẦ.ᜄ converts it.
		A_0 = A_0.Trim(new char[2]
		{
			'_',
			'x'
		});
		return (char)sprẦ.ᜄ(A_0);
	}

	static DocumentPropertyWriter()
	{
		// The pattern is compiled once, per type, and matches case-insensitively.
		namePattern = new Regex(BookmarkStart.b("", 6), RegexOptions.Compiled | RegexOptions.IgnoreCase);
	}
}
