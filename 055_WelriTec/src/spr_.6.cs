/*
 * Reads settings markup from an XmlReader into the shared document: compatibility options,
 * compatibility mode, document variables, protection and view type. It also appends paragraph
 * items, expanding an OLE object into a field separator, its picture and a field end, and loads
 * pictures from package parts. Attribute lookups pass a default from the attributeDefaults table.
 * Images are keyed by the value LookupValue resolves for a file name, so repeated references reuse
 * an image index stored in IndexCounts instead of reading the part bytes again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprᵮ : IDisposable
{
	/// <summary>
	/// Read compat setting from xml
	/// </summary>
	private void ReadSettings(XmlReader reader)
	{
		if (reader == null)
		{
			throw new Exception(ColumnCollection.b("", 17));
		}
		// Skips declarations, whitespace and comments until the first element, which must carry
		// the expected settings name or an XmlException is thrown.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ColumnCollection.b("", 17))
		{
			throw new XmlException(ColumnCollection.b("", 17));
		}
		// A self-closing settings element has no children, and reading past it would consume
		// markup that follows it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// The loop ends only on a node with the settings name again, its end tag. When
		// ReadCompatElement returns true it must have moved the reader itself, or the same element
		// is handled again.
		while (reader.LocalName != ColumnCollection.b("", 17))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else if (!ReadCompatElement(reader))
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Read a single compatibility setting
	/// </summary>
	private void ReadCompatibilityOptions(XmlReader reader)
	{
		// A missing name attribute yields the default from attributeDefaults, and only a null
		// result skips the element.
		string name = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
		if (name == null)
		{
			return;
		}
		if (name == ColumnCollection.b("", 5))
		{
			// The first three options store the inverse of the flag read from the element, while
			// the fourth stores it as read.
			document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.overrideTableStyleFontSizeAndJustification, !ReadFlagElement(reader));
			return;
		}
		if (name == ColumnCollection.b("", 5))
		{
			document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.enableOpenTypeFeatures, !ReadFlagElement(reader));
			return;
		}
		if (name == ColumnCollection.b("", 5))
		{
			document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.doNotFlipMirrorIndents, !ReadFlagElement(reader));
			return;
		}
		if (name == ColumnCollection.b("", 5))
		{
			document.Settings.GetCompatibilityOptions().SetOption(CompatibilityOptions.differentiateMultirowTableHeader, ReadFlagElement(reader));
			return;
		}
		if (name == ColumnCollection.b("", 5))
		{
			// The current mode is the fallback when the attribute is absent, and the cast keeps
			// only the low byte of the integer read.
			document.Settings.SetCompatibilityMode((byte)ReadIntAttribute(reader, (int)document.Settings.GetCompatibilityMode()));
		}
	}

	/// <summary>
	/// Read document variables
	/// </summary>
	private void ReadVariables(XmlReader reader)
	{
		string name;
		string value;

		// Moves off the container start tag; the do-while then handles at least one node before
		// checking for the container's closing name.
		reader.Read();
		do
		{
			name = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
			value = reader.GetAttribute(ColumnCollection.b("", 7), attributeDefaults[ColumnCollection.b("", 7)]);
			// Entries lacking a name or a value are skipped. A repeated name overwrites the
			// earlier value, so the last one read wins.
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
			{
				if (document.Variables.Items.ContainsKey(name))
				{
					document.Variables.Items[name] = DecodeHexEscapes(value);
				}
				else
				{
					document.Variables.Items.Add(name, DecodeHexEscapes(value));
				}
			}
			reader.Read();
		}
		while (reader.LocalName != ColumnCollection.b("", 7));
	}

	/// <summary>
	/// Converts special characters in the input string to unicode characters
	/// </summary>
	/// <param name="text">The input string.</param>
	/// <returns>The output string which special characters are replaced with unicode characters</returns>
	private string DecodeHexEscapes(string text)
	{
		StringBuilder stringBuilder = new StringBuilder(text);
		int position = 0;
		// Searches always run on the unchanged input while replacements go to the builder, so
		// positions stay valid after earlier substitutions.
		while (position < text.Length)
		{
			int start = text.IndexOf(ColumnCollection.b("", 7), position);
			if (start == -1)
			{
				break;
			}
			// The opening marker is taken as two characters long, so the code starts right after
			// it.
			start += 2;
			int end = text.IndexOf(ColumnCollection.b("", 7), start);
			if (end == -1)
			{
				break;
			}
			// Only exactly four characters between the markers are treated as a hex code; anything
			// else, or text that fails hex parsing, is left as it is.
			if (end - start == 4)
			{
				string code = text.Substring(start, 4);
				int result;
				if (int.TryParse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
				{
					// StringBuilder.Replace swaps every occurrence of the same escape at once. For
					// example, code 00E9 parses to 233 and becomes the character é.
					stringBuilder.Replace(ColumnCollection.b("", 7) + code + ColumnCollection.b("", 7), char.ConvertFromUtf32(result));
				}
			}
			position = end;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Read document level protection
	/// </summary>
	private void ReadDocumentProtection(XmlReader reader)
	{
		string edit = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
		// With no edit value, the protection type and enforcement flag are left untouched.
		if (edit == null || edit == string.Empty)
		{
			return;
		}
		if (edit == ColumnCollection.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyComments;
		}
		else if (edit == ColumnCollection.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
		}
		else if (edit == ColumnCollection.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyRevisions;
		}
		else if (edit == ColumnCollection.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyReading;
		}

		string enforcement = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
		if (!string.IsNullOrEmpty(enforcement))
		{
			document.EnforceDocProt = IsKnownAttribute(enforcement);
		}
		else
		{
			// A protected document without an enforcement attribute is treated as enforced.
			document.EnforceDocProt = true;
		}

		string hash = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
		string salt = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
		if (string.IsNullOrEmpty(hash) || string.IsNullOrEmpty(salt))
		{
			return;
		}
		// The decoded bytes are not stored; these calls only raise a FormatException when either
		// value is not valid Base64.
		Convert.FromBase64String(hash);
		Convert.FromBase64String(salt);
	}

	/// <summary>
	/// Read document view mode
	/// </summary>
	private void ReadViewSetup(XmlReader reader)
	{
		string view = reader.GetAttribute(ColumnCollection.b("", 8), attributeDefaults[ColumnCollection.b("", 8)]);
		if (view == null)
		{
			return;
		}
		// Only two view values change DocumentViewType; any other value keeps the existing one.
		if (view == ColumnCollection.b("", 8))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
			return;
		}
		if (view == ColumnCollection.b("", 8))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
		}
	}

	/// <summary>
	/// Adds item to paragraph
	/// </summary>
	/// <param name="item">item to add</param>
	/// <param name="items">Destination paragraph</param>
	private void AppendParagraphItem(ParagraphBase item, ParagraphItemCollection items)
	{
		items.Add(item);
	}

	private void AddItem(ParagraphBase item, ParagraphItemCollection items)
	{
		AppendParagraphItem(item, items);
		AppendParagraph(item);
		// An OLE object is followed in the same collection by a separator, its picture and an end
		// mark, in that order.
		if (item is DocOleObject)
		{
			AddOleObject(item as DocOleObject, items);
		}
	}

	private void AddOleObject(DocOleObject oleObject, ParagraphItemCollection items)
	{
		FieldMark separator = new FieldMark(document);
		separator.Type = FieldMarkType.FieldSeparator;
		AddItem(separator, items);
		DocPicture olePicture = oleObject.OlePicture;
		AddItem(olePicture, items);
		FieldMark end = new FieldMark(document);
		end.Type = FieldMarkType.FieldEnd;
		AddItem(end, items);
		// The current character format is applied to the picture only after it has been added to
		// the items.
		if (characterFormat != null)
		{
			olePicture.ApplyCharacterFormat(characterFormat);
		}
	}

	/// <summary>
	/// Load and apply image to the picture, reusing an already loaded image
	/// </summary>
	/// <param name="picture">Target doc picture</param>
	/// <param name="fileName">Image file name</param>
	private void ResolveImage(DocPicture picture, string fileName, bool usePrefixEntries, bool useDefaultEntries)
	{
		string key = LookupValue(fileName, usePrefixEntries, useDefaultEntries);
		// A file resolved earlier reuses the stored image index and increments the record's
		// PageNumber value instead of reloading bytes.
		if (IndexCounts().ContainsKey(key))
		{
			picture.SetImageRecord(document.Images.GetImageRecord(IndexCounts()[key]));
			sprḺ imageRecord = picture.ImageRecord;
			imageRecord.PageNumber(imageRecord.PageNumber() + 1);
			return;
		}
		byte[] array = ReadPartBytes(key);
		// A null or empty part leaves the picture without an image and records nothing, so a later
		// reference tries to read the part again.
		if (array != null && array.Length > 0)
		{
			picture.LoadImage(array);
			IndexCounts().Add(key, picture.ImageRecord.GetImageIndex());
		}
		array = null;
	}

	/// <summary>
	/// Looks up the stored value for a key
	/// </summary>
	/// <param name="key">Item's key</param>
	/// <returns>The stored value, or an empty string</returns>
	internal string LookupValue(string key, bool usePrefixEntries, bool useDefaultEntries)
	{
		string result = string.Empty;
		// Precedence runs: prefix entries, then default entries, then the prefix check against the
		// fixed part, then a non-empty MarkupPrefix, then entryCache. If both flags are true,
		// usePrefixEntries wins. When a needed dictionary is null the result stays empty.
		if (usePrefixEntries)
		{
			Dictionary<string, DictionaryEntry> prefixEntries = LoadPartEntries(MarkupPrefix);
			if (prefixEntries != null)
			{
				// A key absent from a loaded dictionary makes the indexer throw
				// KeyNotFoundException rather than return an empty string. This branch also casts
				// Value to string, while the others call ToString.
				DictionaryEntry dictionaryEntry = prefixEntries[key];
				result = (string)dictionaryEntry.Value;
			}
			return result;
		}
		if (useDefaultEntries)
		{
			Dictionary<string, DictionaryEntry> defaultEntries = LoadPartEntries(ColumnCollection.b("", 19));
			if (defaultEntries != null)
			{
				DictionaryEntry dictionaryEntry = defaultEntries[key];
				result = dictionaryEntry.Value.ToString();
			}
			return result;
		}
		if (MarkupPrefix.StartsWith(ColumnCollection.b("", 19)))
		{
			// This branch has no null check, unlike the others, so a null result from
			// LoadPartEntries fails on the indexer.
			Dictionary<string, DictionaryEntry> entries = LoadPartEntries(ColumnCollection.b("", 19));
			DictionaryEntry dictionaryEntry = entries[key];
			result = dictionaryEntry.Value.ToString();
			return result;
		}
		if (!string.IsNullOrEmpty(MarkupPrefix))
		{
			Dictionary<string, DictionaryEntry> entries = LoadPartEntries(MarkupPrefix);
			if (entries != null)
			{
				DictionaryEntry dictionaryEntry = entries[key];
				result = dictionaryEntry.Value.ToString();
			}
			return result;
		}
		if (entryCache != null)
		{
			DictionaryEntry dictionaryEntry = entryCache[key];
			result = dictionaryEntry.Value.ToString();
		}
		return result;
	}

	/// <summary>
	/// Reads the bytes of a package part
	/// </summary>
	/// <param name="path">Part path</param>
	/// <returns>Part bytes, or null when the part is not found</returns>
	internal byte[] ReadPartBytes(string path)
	{
		string name;
		int index = path.LastIndexOf(ColumnCollection.b("", 7));
		// A separator at index 0 counts as no separator, so the whole path is kept. Otherwise the
		// name starts at the last separator, which is included.
		if (index > 0)
		{
			name = path.Substring(path.LastIndexOf(ColumnCollection.b("", 7)));
		}
		else
		{
			name = path;
		}

		string partName;
		if (name.StartsWith(ColumnCollection.b("", 7)))
		{
			partName = name.Replace(ColumnCollection.b("", 7), string.Empty);
		}
		else
		{
			partName = name.Replace(ColumnCollection.b("", 7), string.Empty);
		}

		byte[] bytes = null;
		// Looks the part up in one location first and tries the second only when the first returns
		// null.
		sprᩜ stream = GetPackageStream(ColumnCollection.b("", 7), partName);
		if (stream == null)
		{
			stream = GetPackageStream(ColumnCollection.b("", 7), partName);
		}
		if (stream != null)
		{
			bytes = ReadStreamBytes(stream);
			// The part is passed to ReplacePart only after its bytes have been read; when neither
			// lookup finds it, null is returned and nothing is replaced.
			ReplacePart(partName, ColumnCollection.b("", 7));
		}
		return bytes;
	}
}
