/*
 * Reads document-level settings from WordprocessingML elements into the document model, and
 * attaches paragraph items and their pictures while loading. The settings readers take an
 * XmlReader positioned on an element and pull attributes through the shared attributeNames lookup.
 * They write compatibility options, document variables, protection and view type onto the document
 * field. Paragraph items go through AddParagraphItem, which recurses for OLE objects. Pictures
 * reuse an image already cached in FieldIndexes under their resolved name, or else read bytes from
 * a package part and cache the new image index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml;
using System.Drawing.Imaging;
using System.Globalization;
using System.Security.Cryptography;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
	#region Methods
	/// <summary>
	/// Process Document Compatibility.
	/// </summary>
	/// <param name="reader"></param>
	private void ReadCompatibility(XmlReader reader)
	{
		int seed = 17;

		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", seed));
		}
		// Skips whitespace, declarations and other non-element nodes so the name check below sees
		// the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", seed))
		{
			throw new XmlException(BookmarkStart.b("", seed));
		}
		// A self-closing element has no children and no end tag, so there is nothing for the loop
		// below to read.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// Stops on the node whose local name matches, which the end tag of this element provides.
		while (reader.LocalName != BookmarkStart.b("", seed))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// When ReadCompatibilityElement returns false, the reader is advanced here so the
				// loop moves on instead of handing the same element back.
				if (!ReadCompatibilityElement(reader))
				{
					reader.Read();
				}
			}
			else
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Process Document Compatibility setting.
	/// </summary>
	/// <param name="reader"></param>
	private void ReadCompatSetting(XmlReader reader)
	{
		int seed = 19;
		// Only the name attribute selects an option: a missing attribute returns at once, and an
		// unmatched name falls through every branch with no effect.
		string name = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		if (name == null)
		{
			return;
		}
		if (name == BookmarkStart.b("", seed))
		{
			// Each boolean option is parsed from the same element by ParseBoolValue and stored
			// under its CompatibilityOptions key.
			document.Settings.ᜃ().ᜁ(CompatibilityOptions.overrideTableStyleFontSizeAndJustification, ParseBoolValue(reader));
		}
		else if (name == BookmarkStart.b("", seed))
		{
			document.Settings.ᜃ().ᜁ(CompatibilityOptions.enableOpenTypeFeatures, ParseBoolValue(reader));
		}
		else if (name == BookmarkStart.b("", seed))
		{
			document.Settings.ᜃ().ᜁ(CompatibilityOptions.doNotFlipMirrorIndents, ParseBoolValue(reader));
		}
		else if (name == BookmarkStart.b("", seed))
		{
			document.Settings.ᜃ().ᜁ(CompatibilityOptions.differentiateMultirowTableHeader, ParseBoolValue(reader));
		}
		else if (name == BookmarkStart.b("", seed))
		{
			// ReadIntAttribute gets the value from Settings.ᜂ() as its second argument, and its
			// result is narrowed to a byte, so only the low eight bits are kept: 300 becomes 44.
			document.Settings.ᜀ((byte)ReadIntAttribute(reader, (int)document.Settings.ᜂ()));
		}
	}

	/// <summary>
	/// Process Document Variables.
	/// </summary>
	/// <param name="reader"></param>
	private void ReadDocumentVariables(XmlReader reader)
	{
		int seed = 15;
		// Steps off the container element first, so the do-while starts on its first child.
		reader.Read();
		do
		{
			string name = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
			string value = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
			// Nodes that lack a non-empty name or a non-empty value, such as whitespace or the end
			// tag, are skipped.
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
			{
				// A repeated name overwrites the earlier value, so the last occurrence in the XML
				// wins.
				if (document.Variables.Items.ContainsKey(name))
				{
					document.Variables.Items[name] = UnescapeValue(value);
				}
				else
				{
					document.Variables.Items.Add(name, UnescapeValue(value));
				}
			}
			reader.Read();
		}
		while (reader.LocalName != BookmarkStart.b("", seed));
	}

	/// <summary>
	/// Replace escaped hexadecimal character codes with their characters.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private string UnescapeValue(string value)
	{
		int seed = 8;
		// Replacements go into a copy while the search walks the unchanged original, so positions
		// in value stay valid after each replacement.
		StringBuilder result = new StringBuilder(value);
		int position = 0;
		while (position < value.Length)
		{
			int start = value.IndexOf(BookmarkStart.b("", seed), position);
			if (start == -1)
			{
				break;
			}
			// Moves past the two characters of the opening marker to the first digit.
			start += 2;
			int end = value.IndexOf(BookmarkStart.b("", seed), start);
			if (end == -1)
			{
				break;
			}
			// Only exactly four characters between the markers count as a code. For example, 0041
			// parses as hexadecimal 65 and becomes the character A, while a three-digit or non-hex
			// run is left as written.
			if (end - start == 4)
			{
				string hex = value.Substring(start, 4);
				int code;
				if (int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					// StringBuilder.Replace swaps every occurrence of the whole escape, so a code
					// that repeats is handled at its first match.
					result.Replace(BookmarkStart.b("", seed) + hex + BookmarkStart.b("", seed), char.ConvertFromUtf32(code));
				}
			}
			// Continues the search from the closing marker, so later escapes in the value are
			// still found.
			position = end;
		}
		return result.ToString();
	}

	/// <summary>
	/// Process Document Protection.
	/// </summary>
	/// <param name="reader"></param>
	private void ReadDocumentProtection(XmlReader reader)
	{
		int seed = 16;
		string edit = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		// Without an edit attribute, the method returns before touching the protection type or
		// enforcement.
		if (edit == null || edit == string.Empty)
		{
			return;
		}
		// An unrecognised edit value leaves ProtectionType as it was, but still reaches the
		// enforcement step below.
		if (edit == BookmarkStart.b("", seed))
		{
			document.ProtectionType = ProtectionType.AllowOnlyComments;
		}
		else if (edit == BookmarkStart.b("", seed))
		{
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
		}
		else if (edit == BookmarkStart.b("", seed))
		{
			document.ProtectionType = ProtectionType.AllowOnlyRevisions;
		}
		else if (edit == BookmarkStart.b("", seed))
		{
			document.ProtectionType = ProtectionType.AllowOnlyReading;
		}

		string enforcement = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		// Enforcement follows IsTableAttribute's result when a value is given, and is true when
		// the attribute is absent or empty.
		if (!string.IsNullOrEmpty(enforcement))
		{
			document.EnforceDocProt = IsTableAttribute(enforcement);
		}
		else
		{
			document.EnforceDocProt = true;
		}

		reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		string hashValue = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		string saltValue = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		if (!string.IsNullOrEmpty(hashValue) && !string.IsNullOrEmpty(saltValue))
		{
			Convert.FromBase64String(hashValue);
			Convert.FromBase64String(saltValue);
		}
	}

	/// <summary>
	/// Process Document View.
	/// </summary>
	/// <param name="reader"></param>
	private void ReadView(XmlReader reader)
	{
		int seed = 5;
		// Only two view values change DocumentViewType; a missing or other value keeps the current
		// view.
		string view = reader.GetAttribute(BookmarkStart.b("", seed), attributeNames[BookmarkStart.b("", seed)]);
		if (view == null)
		{
			return;
		}
		if (view == BookmarkStart.b("", seed))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
		}
		else if (view == BookmarkStart.b("", seed))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
		}
	}

	/// <summary>
	/// Process Document body paragraphitems.
	/// </summary>
	/// <param name="paragraphBase"></param>
	/// <param name="paragraphItems">paragraphItems.</param>
	private void AddItem(ParagraphBase paragraphBase, ParagraphItemCollection paragraphItems)
	{
		paragraphItems.Add(paragraphBase);
	}

	#region ParagraphBase

	/// <summary>
	/// Process Document body paragraphitems.
	/// </summary>
	/// <param name="paragraphBase"></param>
	/// <param name="paragraphItems">paragraphItems.</param>
	private void AddParagraphItem(ParagraphBase paragraphBase, ParagraphItemCollection paragraphItems)
	{
		// The item is added to the collection before AppendParagraph runs, so an OLE object's
		// trailing items land after it.
		AddItem(paragraphBase, paragraphItems);
		AppendParagraph(paragraphBase);
		if (paragraphBase is DocOleObject)
		{
			AddOleObjectItems(paragraphBase as DocOleObject, paragraphItems);
		}
	}

	/// <summary>
	/// Process Document body DocOleObject.
	/// </summary>
	/// <param name="oleObject">DocOleObject.</param>
	/// <param name="paragraphItems">paragraphItems.</param>
	private void AddOleObjectItems(DocOleObject oleObject, ParagraphItemCollection paragraphItems)
	{
		// The separator, the OLE picture and the end mark are added in that order, each through
		// AddParagraphItem, so each also passes through AppendParagraph.
		FieldMark fieldMark = new FieldMark(document);
		fieldMark.Type = FieldMarkType.FieldSeparator;
		AddParagraphItem(fieldMark, paragraphItems);

		DocPicture docPicture = oleObject.OlePicture;
		AddParagraphItem(docPicture, paragraphItems);

		FieldMark fieldMark1 = new FieldMark(document);
		fieldMark1.Type = FieldMarkType.FieldEnd;
		AddParagraphItem(fieldMark1, paragraphItems);

		// The current characterFormat, when one is set, is applied to the picture only after all
		// three items are in the collection.
		if (characterFormat != null)
			docPicture.ApplyCharacterFormat(characterFormat);
	}

	/// <summary>
	/// Load DocPicture.
	/// </summary>
	/// <param name="docPicture">DocPicture.</param>
	/// <param name="fileName">fileImageName.</param>
	private void LoadPictureImage(DocPicture docPicture, string fileName, bool usePrefixEntries, bool useDefaultEntries)
	{
		byte[] bytes = null;
		string key = ResolveImageName(fileName, usePrefixEntries, useDefaultEntries);
		// A name already in FieldIndexes means the image was loaded before. The picture takes that
		// image from document.Images by the stored index, and the record's ᜇ value is raised by
		// one instead of loading the bytes again.
		if (FieldIndexes().ContainsKey(key))
		{
			docPicture.ᜀ(document.Images.ᜀ(FieldIndexes()[key]));
			ImageData imageRecord = docPicture.ImageRecord;
			imageRecord.ᜂ(imageRecord.ᜇ() + 1);
			return;
		}
		bytes = GetImageBytes(key);
		// Only non-empty bytes load an image and cache its index under the key. Otherwise the
		// picture gets no image, and the next picture with this key reads the package again.
		if (bytes != null && bytes.Length > 0)
		{
			docPicture.LoadImage(bytes);
			FieldIndexes().Add(key, docPicture.ImageRecord.ᜊ());
		}
		bytes = null;
	}
	#endregion

	/// <summary>
	/// Resolve the stored name of an image from its key.
	/// </summary>
	/// <param name="key"></param>
	/// <param name="usePrefixEntries"></param>
	/// <param name="useDefaultEntries"></param>
	/// <returns></returns>
	internal string ResolveImageName(string key, bool usePrefixEntries, bool useDefaultEntries)
	{
		int seed = 15;
		// Stays empty when no branch finds entries, and that empty name is what the caller then
		// looks up.
		string name = string.Empty;
		Dictionary<string, DictionaryEntry> entries;
		// Branches are tried in a fixed priority: the two flags first, then the current
		// elementPrefix, then the shared Entries.
		if (usePrefixEntries)
		{
			entries = LoadEntries(elementPrefix);
			if (entries != null)
			{
				// The dictionary indexer throws KeyNotFoundException for a missing key, so the key
				// must exist in whichever table is chosen.
				DictionaryEntry dicEntry = entries[key];
				name = (string)dicEntry.Value;
			}
		}
		else if (useDefaultEntries)
		{
			entries = LoadEntries(BookmarkStart.b("", seed));
			if (entries != null)
			{
				DictionaryEntry dicEntry = entries[key];
				name = dicEntry.Value.ToString();
			}
		}
		else if (elementPrefix.StartsWith(BookmarkStart.b("", seed)))
		{
			entries = LoadEntries(BookmarkStart.b("", seed));
			DictionaryEntry dicEntry = entries[key];
			name = dicEntry.Value.ToString();
		}
		else if (!string.IsNullOrEmpty(elementPrefix))
		{
			entries = LoadEntries(elementPrefix);
			if (entries != null)
			{
				DictionaryEntry dicEntry = entries[key];
				name = dicEntry.Value.ToString();
			}
		}
		else if (Entries != null)
		{
			DictionaryEntry dicEntry = Entries[key];
			name = dicEntry.Value.ToString();
		}
		return name;
	}

	/// <summary>
	/// Convert fileImage to byteArray based on fileImageName.
	/// </summary>
	/// <param name="fileImageName"></param>
	/// <returns></returns>
	internal byte[] GetImageBytes(string fileImageName)
	{
		int seed = 13;
		string key;
		// A marker found after the first character trims the name to start at its last occurrence;
		// if the marker is absent or found only at index 0, the whole name is kept.
		if (fileImageName.LastIndexOf(BookmarkStart.b("", seed)) > 0)
		{
			key = fileImageName.Substring(fileImageName.LastIndexOf(BookmarkStart.b("", seed)));
		}
		else
		{
			key = fileImageName;
		}

		string partName;
		// Both branches strip a marker from the key, and the key's start decides which one.
		if (key.StartsWith(BookmarkStart.b("", seed)))
		{
			partName = key.Replace(BookmarkStart.b("", seed), string.Empty);
		}
		else
		{
			partName = key.Replace(BookmarkStart.b("", seed), string.Empty);
		}

		// Looks in a first location, then in a second only if the first has no part with this
		// name; null is returned when neither has one.
		AltChunkPart part = FindPart(BookmarkStart.b("", seed), partName);
		byte[] bytes = null;
		if (part != null)
		{
			bytes = ReadStreamBytes(part);
			part = null;
			// Each successful read is followed by ReplaceSettingsPart for the same part name.
			ReplaceSettingsPart(partName, BookmarkStart.b("", seed));
		}
		else
		{
			part = FindPart(BookmarkStart.b("", seed), partName);
			if (part != null)
			{
				bytes = ReadStreamBytes(part);
				part = null;
				ReplaceSettingsPart(partName, BookmarkStart.b("", seed));
			}
		}

		return bytes;
	}

	/// <summary>
	/// Find the bytes of an image part by its name within a folder.
	/// </summary>
	/// <param name="fileImageName"></param>
	/// <param name="folder"></param>
	/// <returns></returns>
	internal byte[] FindImageBytes(string fileImageName, string folder)
	{
		int seed = 11;
		// Appending the suffix when it is missing makes the folder text the same whether or not
		// the caller included it.
		if (!folder.EndsWith(BookmarkStart.b("", seed)))
		{
			folder = folder + BookmarkStart.b("", seed);
		}

		string key;
		// A folder found after the start cuts away everything before its last occurrence; a name
		// that begins with the folder, or lacks it, is kept whole.
		if (fileImageName.LastIndexOf(folder) > 0)
		{
			key = fileImageName.Substring(fileImageName.LastIndexOf(folder));
		}
		else
		{
			key = fileImageName;
		}

		string partName = key.Replace(folder, string.Empty);
		byte[] bytes = null;
		// Tries the folder under an extra prefix first, then the bare folder. Unlike
		// GetImageBytes, a part found here is not passed to ReplaceSettingsPart.
		AltChunkPart part = FindPart(BookmarkStart.b("", seed) + folder, partName);
		if (part != null)
		{
			bytes = ReadStreamBytes(part);
			part = null;
		}
		else
		{
			part = FindPart(folder, partName);
			if (part != null)
			{
				bytes = ReadStreamBytes(part);
				part = null;
			}
		}

		return bytes;
	}

	#endregion
}
