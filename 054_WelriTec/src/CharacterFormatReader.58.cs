/*
 * Reads document-level data from XML and builds the in-memory document from it. The body walk
 * hands each element to ReadSettingsElement, and the attribute readers fill compatibility flags,
 * document variables, protection and view type on the shared document. Paragraph items go in
 * through AddParagraphItems, which expands an OLE object into a separator, its picture and an end
 * mark. Pictures are found through relationship tables, loaded once from content parts, and then
 * shared through the NameIndexes map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;
using WelriTec.Tables;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Moves to the first element and requires it to have the expected name, then walks nodes until
	/// it reaches one with the closing name. ReadSettingsElement returns false when it did not
	/// consume the node, so the reader is advanced here to keep the loop moving.
	/// </summary>
	private void ReadDocumentBody(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new Exception(WelriTec.BookmarkStart.b("", 3));
		}
		// Skips non-element nodes such as the declaration and whitespace that come before the
		// root.
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != WelriTec.BookmarkStart.b("", 3))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 3));
		}
		// An empty element has no children and no end tag, so the loop below would never meet the
		// closing name.
		if (A_0.IsEmptyElement)
		{
			return;
		}
		A_0.Read();
		while (A_0.LocalName != WelriTec.BookmarkStart.b("", 3))
		{
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Read();
			}
			else if (!ReadSettingsElement(A_0))
			{
				A_0.Read();
			}
		}
	}

	/// <summary>
	/// Does nothing when the named attribute is absent. The first four recognised values each store
	/// a compatibility flag taken from ShouldSkipElement. The fifth stores a number, using the
	/// current setting as the default.
	/// </summary>
	private void ReadSettingsAttributes(XmlReader A_0)
	{
		string name = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
		if (name == null)
		{
			return;
		}
		if (name == WelriTec.BookmarkStart.b("", 13))
		{
			document.Settings.zka().zkj(SettingKind.CompatibilitySetting1, ShouldSkipElement(A_0));
		}
		else if (name == WelriTec.BookmarkStart.b("", 13))
		{
			document.Settings.zka().zkj(SettingKind.CompatibilitySetting2, ShouldSkipElement(A_0));
		}
		else if (name == WelriTec.BookmarkStart.b("", 13))
		{
			document.Settings.zka().zkj(SettingKind.CompatibilitySetting3, ShouldSkipElement(A_0));
		}
		else if (name == WelriTec.BookmarkStart.b("", 13))
		{
			document.Settings.zka().zkj(SettingKind.CompatibilitySetting4, ShouldSkipElement(A_0));
		}
		else if (name == WelriTec.BookmarkStart.b("", 13))
		{
			// The byte cast keeps only the low 8 bits, so an attribute value of 300 is stored as
			// 44.
			document.Settings.zjy((byte)ReadIntAttribute(A_0, (int)document.Settings.zjz()));
		}
	}

	/// <summary>
	/// Steps past the opening node, then reads a name/value pair from each node until the closing
	/// name appears. A pair with an empty name or value is ignored. A repeated name overwrites the
	/// earlier entry, so the last value wins.
	/// </summary>
	private void ReadVariables(XmlReader A_0)
	{
		A_0.Read();
		do
		{
			string name = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]);
			string value = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]);
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
			{
				if (document.Variables.Items.ContainsKey(name))
				{
					document.Variables.Items[name] = DecodeEscapes(value);
				}
				else
				{
					document.Variables.Items.Add(name, DecodeEscapes(value));
				}
			}
			A_0.Read();
		}
		while (A_0.LocalName != WelriTec.BookmarkStart.b("", 15));
	}

	/// <summary>
	/// Replaces each marker-enclosed run of exactly four hex digits with the character for that
	/// code point; for example, 0041 parses to 65 and becomes "A". The search reads the unchanged
	/// input, so its indexes stay valid while the builder is edited. Replace also changes every
	/// other copy of the same sequence.
	/// </summary>
	private string DecodeEscapes(string A_0)
	{
		StringBuilder result = new StringBuilder(A_0);
		int position = 0;
		while (position < A_0.Length)
		{
			int start = A_0.IndexOf(WelriTec.BookmarkStart.b("", 12), position);
			if (start == -1)
			{
				break;
			}
			start += 2;
			int end = A_0.IndexOf(WelriTec.BookmarkStart.b("", 12), start);
			if (end == -1)
			{
				break;
			}
			// A span of any other length, or text that is not valid hex, is left as it is.
			if (end - start == 4)
			{
				int code;
				string hex = A_0.Substring(start, 4);
				if (int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					result.Replace(WelriTec.BookmarkStart.b("", 12) + hex + WelriTec.BookmarkStart.b("", 12), char.ConvertFromUtf32(code));
				}
			}
			position = end;
		}
		return result.ToString();
	}

	/// <summary>
	/// A missing or empty edit mode returns before enforcement is read. An unrecognised mode leaves
	/// ProtectionType unchanged but still sets enforcement.
	/// </summary>
	private void ReadProtection(XmlReader A_0)
	{
		string editMode = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
		if (editMode == null)
		{
			return;
		}
		if (editMode == string.Empty)
		{
			return;
		}
		if (editMode == WelriTec.BookmarkStart.b("", 17))
		{
			document.ProtectionType = ProtectionType.AllowOnlyComments;
		}
		else if (editMode == WelriTec.BookmarkStart.b("", 17))
		{
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
		}
		else if (editMode == WelriTec.BookmarkStart.b("", 17))
		{
			document.ProtectionType = ProtectionType.AllowOnlyRevisions;
		}
		else if (editMode == WelriTec.BookmarkStart.b("", 17))
		{
			document.ProtectionType = ProtectionType.AllowOnlyReading;
		}
		string enforcement = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
		// Without an enforcement attribute, protection is treated as enforced.
		if (!string.IsNullOrEmpty(enforcement))
		{
			document.EnforceDocProt = IsTableOptionName(enforcement);
		}
		else
		{
			document.EnforceDocProt = true;
		}
		string hash = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
		string salt = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
		// The decoded bytes are not kept. These calls only throw FormatException when either value
		// is not valid Base64.
		if (!string.IsNullOrEmpty(hash) && !string.IsNullOrEmpty(salt))
		{
			Convert.FromBase64String(hash);
			Convert.FromBase64String(salt);
		}
	}

	/// <summary>
	/// Only two view values are mapped. Any other value leaves the current view type unchanged.
	/// </summary>
	private void ReadViewSetup(XmlReader A_0)
	{
		string view = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 14), namespaceUris[WelriTec.BookmarkStart.b("", 14)]);
		if (view == null)
		{
			return;
		}
		if (view == WelriTec.BookmarkStart.b("", 14))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
		}
		else if (view == WelriTec.BookmarkStart.b("", 14))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
		}
	}

	private void AppendParagraphItem(ParagraphBase A_0, ParagraphItemCollection A_1)
	{
		A_1.Add(A_0);
	}

	/// <summary>
	/// Each item is appended before AddParagraph2 runs. For an OLE object the recursive calls then
	/// add a separator, the object's picture and an end mark right after it, in that order.
	/// </summary>
	private void AddParagraphItems(ParagraphBase A_0, ParagraphItemCollection A_1)
	{
		AppendParagraphItem(A_0, A_1);
		AddParagraph2(A_0);
		if (A_0 is DocOleObject)
		{
			AddOleObject(A_0 as DocOleObject, A_1);
		}
	}

	private void AddOleObject(DocOleObject A_0, ParagraphItemCollection A_1)
	{
		FieldMark separator = new FieldMark(document);
		separator.Type = FieldMarkType.FieldSeparator;
		AddParagraphItems(separator, A_1);
		DocPicture picture = A_0.OlePicture;
		AddParagraphItems(picture, A_1);
		FieldMark end = new FieldMark(document);
		end.Type = FieldMarkType.FieldEnd;
		AddParagraphItems(end, A_1);
		// The reader's current character format is applied to the picture after the picture has
		// been added.
		if (characterFormat != null)
		{
			picture.ApplyCharacterFormat(characterFormat);
		}
	}

	/// <summary>
	/// When the resolved name has been seen before, the picture reuses the stored image by index
	/// and the counter read by lrj is increased by one. When no data is found, nothing is
	/// registered, so a later picture with the same name tries to load again.
	/// </summary>
	private void AddPicture(DocPicture A_0, string A_1, bool A_2, bool A_3)
	{
		string imageName = ResolveValue(A_1, A_2, A_3);
		if (NameIndexes().ContainsKey(imageName))
		{
			A_0.aiv(document.Images.fsh(NameIndexes()[imageName]));
			ImageData2 imageRecord = A_0.ImageRecord;
			imageRecord.lrk(imageRecord.lrj() + 1);
			return;
		}
		byte[] imageBytes = DecodeImageData(imageName);
		if (imageBytes != null && imageBytes.Length > 0)
		{
			A_0.LoadImage(imageBytes);
			NameIndexes().Add(imageName, A_0.ImageRecord.lre());
		}
	}

	/// <summary>
	/// Picks the lookup table from the flags and pendingText: pendingText's relationships, a fixed
	/// relationship set, or ResourceEntries when pendingText is empty. When the table is null, the
	/// result is an empty string. The dictionary indexer throws KeyNotFoundException for an unknown
	/// id.
	/// </summary>
	internal string ResolveValue(string A_0, bool A_1, bool A_2)
	{
		string result = string.Empty;
		if (A_1)
		{
			Dictionary<string, DictionaryEntry> relationships = LoadRelationships(pendingText);
			if (relationships != null)
			{
				DictionaryEntry entry = relationships[A_0];
				result = (string)entry.Value;
			}
		}
		else if (A_2)
		{
			Dictionary<string, DictionaryEntry> relationships = LoadRelationships(WelriTec.BookmarkStart.b("", 6));
			if (relationships != null)
			{
				DictionaryEntry entry = relationships[A_0];
				result = entry.Value.ToString();
			}
		}
		else if (pendingText != null && pendingText.StartsWith(WelriTec.BookmarkStart.b("", 6)))
		{
			Dictionary<string, DictionaryEntry> relationships = LoadRelationships(WelriTec.BookmarkStart.b("", 6));
			DictionaryEntry entry = relationships[A_0];
			result = entry.Value.ToString();
		}
		else if (string.IsNullOrEmpty(pendingText))
		{
			if (ResourceEntries != null)
			{
				DictionaryEntry entry = ResourceEntries[A_0];
				result = entry.Value.ToString();
			}
		}
		else
		{
			Dictionary<string, DictionaryEntry> relationships = LoadRelationships(pendingText);
			if (relationships != null)
			{
				DictionaryEntry entry = relationships[A_0];
				result = entry.Value.ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// The name is cut at the last separator only when that separator is past position 0; otherwise
	/// the whole string is kept.
	/// </summary>
	internal byte[] DecodeImageData(string A_0)
	{
		int index = A_0.LastIndexOf(WelriTec.BookmarkStart.b("", 13));
		string name;
		if (index > 0)
		{
			name = A_0.Substring(A_0.LastIndexOf(WelriTec.BookmarkStart.b("", 13)));
		}
		else
		{
			name = A_0;
		}
		string partName;
		if (name.StartsWith(WelriTec.BookmarkStart.b("", 13)))
		{
			partName = name.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
		}
		else
		{
			partName = name.Replace(WelriTec.BookmarkStart.b("", 13), string.Empty);
		}
		byte[] data;
		// The first folder is searched before the second. A part that is found is released right
		// after its bytes are read. When neither folder has the part, null is returned.
		ContentPart part = FindPart(WelriTec.BookmarkStart.b("", 13), partName);
		if (part != null)
		{
			data = ReadPartBytes(part);
			ReleasePart(partName, WelriTec.BookmarkStart.b("", 13));
			return data;
		}
		part = FindPart(WelriTec.BookmarkStart.b("", 13), partName);
		if (part == null)
		{
			return null;
		}
		data = ReadPartBytes(part);
		ReleasePart(partName, WelriTec.BookmarkStart.b("", 13));
		return data;
	}
}
