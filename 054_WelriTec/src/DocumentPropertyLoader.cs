/*
 * Copies document metadata from the spr᳦ object returned by reader.Source() into the Document
 * obtained from the reader. LoadBuiltinProperties maps each element name to an id through a shared
 * lookup table and writes the matching slot of BuiltinDocumentProperties. LoadCustomProperties
 * reads a name, its attributes and its value text, then adds one CustomDocumentProperties entry
 * whose stored type follows the type attribute. Custom names are rebuilt by DecodeName from the
 * matches of a pattern compiled once in the static constructor.
 */
using System;
using System.Collections.Generic;

using WelriTec;

internal class DocumentPropertyLoader
{
	private static readonly System.Text.RegularExpressions.Regex nameEscapePattern;

	private DocumentPropertyLoader()
	{
	}

	/// <summary>
	/// Load the built-in documents properties
	/// </summary>
	/// <param name="reader"></param>
	internal static void LoadBuiltinProperties(VbaProjectReader reader)
	{
		string attributeName = null;
		int attributeNameID;

		Document doc = reader.__n72e339a6c48df2d7f70e5ceb();
		BuiltinDocumentProperties props = doc.BuiltinDocumentProperties;

		spr᳦ descriptionOfField = reader.Source();

		while (descriptionOfField.ᜃ(WelriTec.BookmarkStart.b("", 17)))
		{
			// A null name is passed to ᜂ and skipped, then the loop tests ᜃ again.
			if ((attributeName = descriptionOfField.ᜭ()) == null)
			{
				descriptionOfField.ᜂ();
				continue;
			}

			// The table is a static shared by every call and is filled lazily on the first named
			// element; its ids 0 to 25 select the switch cases below.
			if (KeywordTables.TokenTable002 == null)
			{
				KeywordTables.TokenTable002 = new Dictionary<string, int>(26)
				{
					{ WelriTec.BookmarkStart.b("", 17), 0 },
					{ WelriTec.BookmarkStart.b("", 17), 1 },
					{ WelriTec.BookmarkStart.b("", 17), 2 },
					{ WelriTec.BookmarkStart.b("", 17), 3 },
					{ WelriTec.BookmarkStart.b("", 17), 4 },
					{ WelriTec.BookmarkStart.b("", 17), 5 },
					{ WelriTec.BookmarkStart.b("", 17), 6 },
					{ WelriTec.BookmarkStart.b("", 17), 7 },
					{ WelriTec.BookmarkStart.b("", 17), 8 },
					{ WelriTec.BookmarkStart.b("", 17), 9 },
					{ WelriTec.BookmarkStart.b("", 17), 10 },
					{ WelriTec.BookmarkStart.b("", 17), 11 },
					{ WelriTec.BookmarkStart.b("", 17), 12 },
					{ WelriTec.BookmarkStart.b("", 17), 13 },
					{ WelriTec.BookmarkStart.b("", 17), 14 },
					{ WelriTec.BookmarkStart.b("", 17), 15 },
					{ WelriTec.BookmarkStart.b("", 17), 16 },
					{ WelriTec.BookmarkStart.b("", 17), 17 },
					{ WelriTec.BookmarkStart.b("", 17), 18 },
					{ WelriTec.BookmarkStart.b("", 17), 19 },
					{ WelriTec.BookmarkStart.b("", 17), 20 },
					{ WelriTec.BookmarkStart.b("", 17), 21 },
					{ WelriTec.BookmarkStart.b("", 17), 22 },
					{ WelriTec.BookmarkStart.b("", 17), 23 },
					{ WelriTec.BookmarkStart.b("", 17), 24 },
					{ WelriTec.BookmarkStart.b("", 17), 25 }
				};
			}

			// Names missing from the table go to ᜂ and leave props unchanged.
			if (!KeywordTables.TokenTable002.TryGetValue(attributeName, out attributeNameID))
			{
				descriptionOfField.ᜂ();
				continue;
			}

			switch (attributeNameID)
			{
				case 0:
					props.Title = descriptionOfField.ᜢ();
					break;
				case 1:
					props.Subject = descriptionOfField.ᜢ();
					break;
				case 2:
					props.Author = descriptionOfField.ᜢ();
					break;
				case 3:
					props.Keywords = descriptionOfField.ᜢ();
					break;
				case 4:
					props.Comments = descriptionOfField.ᜢ();
					break;
				case 5:
					props.LastAuthor = descriptionOfField.ᜢ();
					break;
				case 6:
					// RevisionNumber takes text, so the ᜦ result goes through ToString, while the
					// count slots below take it as is.
					props.RevisionNumber = (descriptionOfField.ᜦ()).ToString();
					break;
				case 7:
					props.ApplicationName = descriptionOfField.ᜢ();
					break;
				case 9:
					props.LastPrinted = sprẬ.ParseInvariantDateTime(descriptionOfField.ᜢ());
					break;
				case 10:
					props.CreateDate = sprẬ.ParseInvariantDateTime(descriptionOfField.ᜢ());
					break;
				case 11:
					props.LastSaveDate = sprẬ.ParseInvariantDateTime(descriptionOfField.ᜢ());
					break;
				case 12:
					props.PageCount = descriptionOfField.ᜦ();
					break;
				case 13:
					props.WordCount = descriptionOfField.ᜦ();
					break;
				case 14:
					props.CharCount = descriptionOfField.ᜦ();
					break;
				case 15:
					props.Category = descriptionOfField.ᜢ();
					break;
				case 17:
					props.Manager = descriptionOfField.ᜢ();
					break;
				case 18:
					props.Company = descriptionOfField.ᜢ();
					break;
				case 21:
					props.BytesCount = descriptionOfField.ᜦ();
					break;
				case 22:
					props.LinesCount = descriptionOfField.ᜦ();
					break;
				case 23:
					props.ParagraphCount = descriptionOfField.ᜦ();
					break;
				// These ids are known names that store nothing, and unlike unmatched names they do
				// not call ᜂ.
				case 8:
				case 16:
				case 19:
				case 20:
				case 24:
				case 25:
					break;
				default:
					descriptionOfField.ᜂ();
					break;
			}
		}
	}


	/// <summary>
	/// Load the Custom documents properties
	/// </summary>
	/// <param name="reader"></param>
	internal static void LoadCustomProperties(VbaProjectReader reader)
	{
		string linkSource;
		string value;
		string valueType;

		DocumentProperty customProperty;

		Document doc = reader.__n72e339a6c48df2d7f70e5ceb();
		CustomDocumentProperties customProps = doc.CustomDocumentProperties;

		spr᳦ descriptionOfField = reader.Source();
		while (descriptionOfField.ᜃ(WelriTec.BookmarkStart.b("", 19)))
		{
			// Regex.Matches throws ArgumentNullException on null, so DecodeName needs a non-null
			// name here.
			string n = DecodeName(descriptionOfField.ᜭ());
			linkSource = null;
			valueType = null;

			// Attributes are read until ᜧ returns false; a null name just re-tests ᜧ and other
			// names are ignored, and because valueType and linkSource were reset above, nothing
			// carries over from the previous property.
			while (descriptionOfField.ᜧ())
			{
				string attributeName = descriptionOfField.ᜭ();
				if (attributeName == null)
				{
					continue;
				}

				if (attributeName == WelriTec.BookmarkStart.b("", 19))
				{
					valueType = descriptionOfField.ᜪ();
				}
				else if (attributeName == WelriTec.BookmarkStart.b("", 19))
				{
					linkSource = descriptionOfField.ᜪ();
				}
			}

			// The value is read even when there is no type attribute, and the property is then
			// dropped.
			value = descriptionOfField.ᜢ();
			if (valueType == null)
			{
				continue;
			}

			if (valueType == WelriTec.BookmarkStart.b("", 19))
			{
				customProperty = customProps.Add(n, value);
				if (CommonHelper.IsNotNullOrEmpty(linkSource))
				{
					customProperty.LinkSource = linkSource;
				}
			}
			else if (valueType == WelriTec.BookmarkStart.b("", 19))
			{
				// Whole numbers are stored as int and others as double: a parsed 4.0 casts to 4,
				// equals it, and int 4 is added; 2.5 casts to 2, differs, and the double 2.5 is
				// added.
				double number = sprẬ.ParseDoubleOrZero(value);
				if ((int)number != number)
				{
					customProps.Add(n, number);
				}
				else
				{
					customProps.Add(n, (int)number);
				}
			}
			else if (valueType == WelriTec.BookmarkStart.b("", 19))
			{
				customProps.Add(n, descriptionOfField.ᜁ(value));
			}
			else if (valueType == WelriTec.BookmarkStart.b("", 19)
				|| valueType == WelriTec.BookmarkStart.b("", 19))
			{
				// Either of two type names ends here; a type name that matches none of the
				// branches adds nothing.
				customProps.Add(n, sprẬ.ParseInvariantDateTime(value));
			}
		}
	}

	/// <summary>
	/// Only matched text is kept, so characters between matches are dropped. For each match a
	/// non-empty group 3 is appended as is; otherwise group 2 becomes one character through
	/// DecodeEscapedChar.
	/// </summary>
	private static string DecodeName(string name)
	{
		global::System.Text.StringBuilder b = new global::System.Text.StringBuilder();
		foreach (System.Text.RegularExpressions.Match v in nameEscapePattern.Matches(name))
		{
			string escseq = v.Groups[3].Value;
			if (string.IsNullOrEmpty(escseq))
			{
				b.Append(DecodeEscapedChar(v.Groups[2].Value));
			}
			else
			{
				b.Append(escseq);
			}
		}

		return b.ToString();
	}

	private static char DecodeEscapedChar(string escaped)
	{
		// Trim strips only leading and trailing '_' and 'x', so "_x0041_" becomes "0041" before
		// sprẬ.ParseHexInt reads it and the result is cast to char.
		escaped = escaped.Trim('_', 'x');
		return (char)sprẬ.ParseHexInt(escaped);
	}

	static DocumentPropertyLoader()
	{
		nameEscapePattern = new global::System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 17), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}
}
