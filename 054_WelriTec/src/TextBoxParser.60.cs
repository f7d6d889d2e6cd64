/*
 * Reads document settings from XML into the document model and attaches inline items and images to
 * paragraphs. ReadSettingsBody finds the settings element and passes each child element to
 * ReadSettingsPart, while the zoom, variable, protection and view readers each take attributes,
 * looked up through namespaceUris, and write them into document.Settings, Variables,
 * ProtectionType, EnforceDocProt or ViewSetup. For pictures, LookupValue resolves a key from part
 * attribute tables, and LoadPictureImage either reuses an image already recorded in IndexCounts or
 * loads bytes through DecodeImageData and records the new index. AppendParagraphItem adds an item
 * and, for an OLE object, follows it with a separator mark, the object's picture and an end mark.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using System.Text;
using WelriTec.Fields;
using WelriTec.Reporting;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Collections;

internal partial class TextBoxParser : IDisposable
{
	#region Methods

	/// <summary>
	/// Reads the settings element.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private void ReadSettingsBody(XmlReader reader)
	{
		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", 13));
		}

		// Skips declarations, whitespace and other non-element nodes so the name check below sees
		// the first real element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.LocalName != BookmarkStart.b("", 13))
		{
			throw new XmlException(BookmarkStart.b("", 13));
		}

		// An empty element has no children and no end tag, so the child loop would not find its
		// end tag.
		if (reader.IsEmptyElement)
		{
			return;
		}

		reader.Read();

		// The loop stops on the node whose local name matches again, which is the settings end
		// tag.
		while (reader.LocalName != BookmarkStart.b("", 13))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();

				continue;
			}

			// ReadSettingsPart reports whether it handled the element; on false the reader is
			// advanced here, so a true result must leave the reader moved on, or this loop would
			// repeat on the same node.
			if (!ReadSettingsPart(reader))
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Reads a settings option.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private void ReadZoom(XmlReader reader)
	{
		string value;

		// A value that matches none of the compared strings, including a missing attribute, leaves
		// the settings unchanged.
		value = reader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[ BookmarkStart.b("", 17)]);

		if (value == BookmarkStart.b("", 17))
		{
			// The first four matches differ only in the ListLevelNumber2 code, 66 to 69, that is
			// stored with the flag read from the element.
			document.Settings.zjf().zjo
				((ListLevelNumber2)66,
				ReadFlagAttribute(reader));
		}
		else if (value == BookmarkStart.b("", 17))
		{
			document.Settings.zjf().zjo
				((ListLevelNumber2)67,
				ReadFlagAttribute(reader));
		}
		else if (value == BookmarkStart.b("", 17))
		{
			document.Settings.zjf().zjo
				((ListLevelNumber2)68,
				ReadFlagAttribute(reader));
		}
		else if (value == BookmarkStart.b("", 17))
		{
			document.Settings.zjf().zjo
				((ListLevelNumber2)69,
				ReadFlagAttribute(reader));
		}
		else if (value == BookmarkStart.b("", 17))
		{
			// The current zje value is the default when the attribute is absent; the byte cast
			// keeps only the low eight bits, so 300 would be stored as 44.
			document.Settings.zjd(
				(byte)ReadIntAttribute(reader, (int)document.Settings.zje()));
		}
	}

	/// <summary>
	/// Reads the doc variables.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private void ReadDocumentVariables(XmlReader reader)
	{
		string name;
		string value;

		// Moves off the parent element so the first pass inspects its first child.
		reader.Read();

		// As a do-while, the body runs once even when the first node after the parent is already
		// its end tag; the attributes are then null and nothing is stored.
		do
		{
			name = reader.GetAttribute(
				BookmarkStart.b("", 4),
				namespaceUris[ BookmarkStart.b("", 4)]);

			value = reader.GetAttribute(
				BookmarkStart.b("", 4),
				namespaceUris[ BookmarkStart.b("", 4)]);

			// A variable is stored only when both its name and its value are non-empty.
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
			{
				// A repeated name overwrites the earlier value, so the last occurrence wins.
				if (document.Variables.Items.ContainsKey(name))
				{
					document.Variables.Items[name] =
						DecodeEscapedString(value);
				}
				else
				{
					document.Variables.Items.Add(name, DecodeEscapedString(value));
				}
			}

			reader.Read();
		}
		while (reader.LocalName != BookmarkStart.b("", 4));
	}

	/// <summary>
	/// Converts escaped hexadecimal codes to characters.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns></returns>
	private string DecodeEscapedString(string value)
	{
		StringBuilder builder;
		int position;
		string hex;
		int start;
		int end;
		int code;

		// Replacements are made on a copy while the searches run over the unchanged input, so
		// positions in value stay valid.
		builder = new StringBuilder(value);

		position = 0;

		while (position < value.Length)
		{
			start = value.IndexOf(BookmarkStart.b("", 2), position);

			if (start == -1)
			{
				break;
			}

			// Steps past the opening marker, which the code treats as two characters long.
			start += 2;

			end = value.IndexOf(BookmarkStart.b("", 2), start);

			if (end == -1)
			{
				break;
			}

			// Only exactly four characters between markers are decoded; any other length is left
			// as it is.
			if (end - start == 4)
			{
				hex = value.Substring(start, 4);

				// For example, the digits 0041 parse to 65 and become the letter A; a code in the
				// range D800 to DFFF makes ConvertFromUtf32 throw ArgumentOutOfRangeException.
				if (int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					// StringBuilder.Replace changes every occurrence of this escape sequence at
					// once, so a code repeated later is already handled.
					builder.Replace(
							BookmarkStart.b("", 2) + hex + BookmarkStart.b("", 2),
							char.ConvertFromUtf32(code));
				}
			}

			// Searching resumes at the closing marker, so that marker can also start the next
			// search.
			position = end;
		}

		return builder.ToString();
	}

	/// <summary>
	/// Reads the document protection.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private void ReadDocumentProtection(XmlReader reader)
	{
		string edit;
		string enforcement;
		string encodedFirst;
		string encodedSecond;

		edit = reader.GetAttribute(
			BookmarkStart.b("", 4),
			namespaceUris[ BookmarkStart.b("", 4)]);

		// Without the edit attribute neither protection type nor enforcement is changed.
		if (string.IsNullOrEmpty(edit))
		{
			return;
		}

		// An edit value matching none of the four leaves the current ProtectionType.
		if (edit == BookmarkStart.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyComments;
		}
		else if (edit == BookmarkStart.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
		}
		else if (edit == BookmarkStart.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyRevisions;
		}
		else if (edit == BookmarkStart.b("", 4))
		{
			document.ProtectionType = ProtectionType.AllowOnlyReading;
		}

		enforcement = reader.GetAttribute(
			BookmarkStart.b("", 4),
			namespaceUris[ BookmarkStart.b("", 4)]);

		// A missing enforcement attribute counts as enforced.
		if (string.IsNullOrEmpty(enforcement))
		{
			document.EnforceDocProt = true;
		}
		else
		{
			document.EnforceDocProt = IsKnownTableElement(enforcement);
		}

		encodedFirst = reader.GetAttribute(
			BookmarkStart.b("", 4),
			namespaceUris[ BookmarkStart.b("", 4)]);

		encodedSecond = reader.GetAttribute(
			BookmarkStart.b("", 4),
			namespaceUris[ BookmarkStart.b("", 4)]);

		// Both encoded values must be present before either is decoded.
		if (string.IsNullOrEmpty(encodedFirst))
		{
			return;
		}

		if (string.IsNullOrEmpty(encodedSecond))
		{
			return;
		}

		// Convert.FromBase64String throws FormatException when a value is not valid Base64.
		Convert.FromBase64String(encodedFirst);
		Convert.FromBase64String(encodedSecond);
	}

	/// <summary>
	/// Reads view options.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private void ReadViewType(XmlReader reader)
	{
		string view;

		view = reader.GetAttribute(
			BookmarkStart.b("", 5),
			namespaceUris[ BookmarkStart.b("", 5)]);

		// A null view or a value matching neither branch leaves DocumentViewType unchanged.
		if (view == null)
		{
			return;
		}

		if (view == BookmarkStart.b("", 5))
		{
			document.ViewSetup.DocumentViewType =
				DocumentViewType.WebLayout;
		}
		else if (view == BookmarkStart.b("", 5))
		{
			document.ViewSetup.DocumentViewType =
				DocumentViewType.OutlineLayout;
		}
	}

	/// <summary>
	/// Adds the item to the collection.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="items">The collection.</param>
	private void AddParagraphItem(ParagraphBase item, ParagraphItemCollection items)
	{
		items.Add(item);
	}

	/// <summary>
	/// Appends the item to the collection.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="items">The collection.</param>
	private void AppendParagraphItem(ParagraphBase item, ParagraphItemCollection items)
	{
		AddParagraphItem(item, items);

		// After the collection add, the item is also passed to the single-argument
		// AddParagraphItem overload.
		AddParagraphItem(item);

		// An OLE object is followed at once by its separator, picture and end marks.
		if (item is DocOleObject)
		{
			AppendOleObject(item as DocOleObject, items);
		}
	}

	/// <summary>
	/// Appends the picture of the OLE object between field marks.
	/// </summary>
	/// <param name="oleObject">The ole.</param>
	/// <param name="items">The collection.</param>
	private void AppendOleObject(DocOleObject oleObject, ParagraphItemCollection items)
	{
		FieldMark separator;
		FieldMark end;
		DocPicture picture;

		separator = new FieldMark(document);

		separator.Type = FieldMarkType.FieldSeparator;

		AppendParagraphItem(separator, items);

		picture = oleObject.OlePicture;

		AppendParagraphItem(picture, items);

		end = new FieldMark(document);

		end.Type = FieldMarkType.FieldEnd;

		AppendParagraphItem(end, items);

		// The current characterFormat, when set, goes onto the picture only after all three items
		// are in the collection.
		if (characterFormat != null)
		{
			picture.ApplyCharacterFormat(characterFormat);
		}
	}

	/// <summary>
	/// Loads the image of the picture.
	/// </summary>
	/// <param name="picture">The picture.</param>
	/// <param name="imageUrl">The image URL.</param>
	/// <param name="useCurrentPart">if set to <c>true</c> the current part is used.</param>
	/// <param name="useDefaultPart">if set to <c>true</c> the default part is used.</param>
	private void LoadPictureImage
		(DocPicture picture,
		string imageUrl,
		bool useCurrentPart,
		bool useDefaultPart)
	{
		byte[] data;
		string key;

		// The key comes from the attribute tables that LookupValue picks from the two flags and
		// partName.
		key = LookupValue(imageUrl, useCurrentPart, useDefaultPart);

		// A key seen before reuses the image at its recorded index instead of decoding the bytes
		// again.
		if (IndexCounts().ContainsKey(key))
		{
			picture.aip(document.Images.frr(

				IndexCounts()[key]));

			ImageEntry entry;

			entry = picture.ImageRecord;

			// Increments the lqo value on the shared image record each time the image is reused
			// for another picture.
			entry.lqp(entry.lqo() + 1);

			return;
		}

		data = DecodeImageData(key);

		// When no bytes are found the key is not recorded, so a later call with the same key tries
		// again.
		if (data == null)
		{
			return;
		}

		if (data.Length <= 0)
		{
			return;
		}

		picture.LoadImage(data);

		// Records the new image's lqj value under the key so later pictures with the same key
		// reuse it.
		IndexCounts().Add(key,
			picture.ImageRecord.lqj());
	}

	/// <summary>
	/// Gets the value stored for the key.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="useCurrentPart">if set to <c>true</c> the current part is used.</param>
	/// <param name="useDefaultPart">if set to <c>true</c> the default part is used.</param>
	/// <returns></returns>
	internal string LookupValue(string key, bool useCurrentPart, bool useDefaultPart)
	{
		string value;

		// Stays empty when the chosen branch finds no table.
		value = string.Empty;

		// Branches are tried in order and only the first that applies runs; if useCurrentPart is
		// set but its part has no table, the result is empty, with no fallback to the later
		// branches.
		if (useCurrentPart)
		{
			var entries = LoadPartAttributes(partName);

			if (entries != null)
			{
				var entry = entries[key];

				// This branch casts the entry value to string, where the others call ToString.
				value = (string)entry.Value;
			}
		}
		else if (useDefaultPart)
		{
			var entries = LoadPartAttributes(BookmarkStart.b("", 7));

			if (entries != null)
			{
				var entry = entries[key];

				value = entry.Value.ToString();
			}
		}
		else if (partName.StartsWith(BookmarkStart.b("", 7)))
		{
			var entries =
				LoadPartAttributes(BookmarkStart.b("", 7));

			var entry = entries[key];

			value = entry.Value.ToString();
		}
		else if (!string.IsNullOrEmpty(partName))
		{
			var entries = LoadPartAttributes(partName);

			if (entries != null)
			{
				var entry = entries[key];

				value = entry.Value.ToString();
			}
		}
		else if (EntryTable != null)
		{
			// Used only when neither flag is set and partName is empty.
			var entry = EntryTable[key];

			value = entry.Value.ToString();
		}

		return value;
	}

	/// <summary>
	/// Reads the document image.
	/// </summary>
	/// <param name="imageUrl">The image URL.</param>
	/// <returns></returns>
	internal byte[] DecodeImageData(string imageUrl)
	{
		int index;
		string fileName;
		string name;
		DocumentPart part;
		byte[] data;

		index = imageUrl.LastIndexOf(BookmarkStart.b("", 10));

		// A separator at position 0 or none at all keeps the whole URL; otherwise the name starts
		// at the last separator, which is kept and stripped by the replacements below.
		if (index > 0)
		{
			fileName = imageUrl.Substring(imageUrl.LastIndexOf(BookmarkStart.b("", 10)));
		}
		else
		{
			fileName = imageUrl;
		}

		if (fileName.StartsWith(BookmarkStart.b("", 10)))
		{
			name = fileName.Replace(BookmarkStart.b("", 10), string.Empty);
		}
		else
		{
			name = fileName.Replace(BookmarkStart.b("", 10), string.Empty);
		}

		part = FindPackagePart(BookmarkStart.b("", 10), name);

		// Stays null when neither lookup finds a part.
		data = null;

		if (part != null)
		{
			data = ReadStreamBytes(part);

			// The part is removed after its bytes are read, so a second lookup of the same name
			// does not find it.
			RemovePart(name, BookmarkStart.b("", 10));

			return data;
		}

		// Tried only when the first lookup finds nothing.
		part = FindPackagePart(BookmarkStart.b("", 10), name);

		if (part != null)
		{
			data = ReadStreamBytes(part);

			RemovePart(name, BookmarkStart.b("", 10));
		}

		return data;
	}

	#endregion
}
