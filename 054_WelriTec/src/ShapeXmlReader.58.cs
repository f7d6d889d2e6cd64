/*
 * Reads document settings from an XML stream into the shared document and builds paragraph content
 * with its pictures. The settings readers each check one node or attribute and change the document
 * only when they recognise a value, so unknown input is skipped. AppendItem expands an OLE object
 * into a separator mark, its picture and an end mark. LoadPicture resolves an id through
 * LookupValue and loads bytes with ExtractPartBytes. It records each loaded image under its
 * resolved path, so later pictures with that path reuse the stored image instead of reading a part
 * that has already been removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Spire;
using Spire.CompoundFile;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	/// Throws XmlException if the first element has the wrong local name, and returns at once for
	/// an empty element. The loop advances the reader itself only when ReadCompatibilitySetting
	/// returns false, so a true result leaves the advancing to that call.
	/// </summary>
	private void ReadSettingsRoot(XmlReader reader)
	{
		if (reader == null)
		{
			throw new Exception(ClipboardData.b("lÆìÒÔöá\u0092ÈîëÑýãì%¿ñê\u0092ÕêÁ³\u0095ÀªÑä\u0098\u0094\u009cçÕÖüû²\u009cºÚÉ)Æÿë÷\u0083\u0082w", 2));
		}
		// Skips any non-element nodes before the root element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ClipboardData.b("", 2))
		{
			throw new XmlException(ClipboardData.b("LÁýåßÝÐæµ¹æ¸Òò¶ò²¢ô¶²\\·ÉëÐöäóÛÊÚ§\u0092¶åèÒÒû¨û°", 2));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.LocalName != ClipboardData.b("+ê.r\u009bÆþ\u0091¬Å¼æ\u009c%ãÀíU¨uS¾ôP÷¦[\u009fñáõ\u009c\u008c\u0006Z\u0091³¦æäÈ\u009dÄ$", 2))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else if (!ReadCompatibilitySetting(reader))
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Each recognised name sets one compatibility option from the element's boolean attribute. A
	/// null name or any unrecognised name leaves the settings unchanged.
	/// </summary>
	private void ReadCompatibilitySettings(XmlReader reader)
	{
		string name = reader.GetAttribute(ClipboardData.b("è\u009f,îê¹ï¤\u009d÷á\u00ad\u008b·", 4), ClipboardData.b("{6Zì\u0097\u0097ä", 4));
		if (name == null)
		{
			return;
		}
		if (name == ClipboardData.b("b·@P°\u0005.tÏÇïuä¹\u0092\u009bkO\u0004Âô.[\u0098\u009dìË\u0001\u0015F9È1{ þ<Þ\u00921mkQ±\u0007¨5ä", 4))
		{
			document.Settings.lvs().lvv(CompatibilityOptions.overrideTableStyleFontSizeAndJustification, ReadBoolAttribute(reader));
			return;
		}
		if (name == ClipboardData.b("", 4))
		{
			document.Settings.lvs().lvv(CompatibilityOptions.enableOpenTypeFeatures, ReadBoolAttribute(reader));
			return;
		}
		if (name == ClipboardData.b("", 4))
		{
			document.Settings.lvs().lvv(CompatibilityOptions.doNotFlipMirrorIndents, ReadBoolAttribute(reader));
			return;
		}
		if (name == ClipboardData.b("", 4))
		{
			document.Settings.lvs().lvv(CompatibilityOptions.differentiateMultirowTableHeader, ReadBoolAttribute(reader));
			return;
		}
		if (name == ClipboardData.b("", 4))
		{
			// Falls back to the current value when the attribute can't be read. The cast to byte
			// keeps only the low eight bits, so 300 would be stored as 44.
			document.Settings.lvr((byte)ReadIntAttribute(reader, (int)document.Settings.lvr()));
		}
	}

	/// <summary>
	/// The first Read moves past the container element. Because this is a do-while, the node after
	/// it is always checked before the end name is tested.
	/// </summary>
	private void ReadVariables(XmlReader reader)
	{
		reader.Read();
		do
		{
			string name = reader.GetAttribute(ClipboardData.b("L¼<³Cì", 11), ClipboardData.b("", 11));
			string value = reader.GetAttribute(ClipboardData.b("L¼<³Cì", 11), ClipboardData.b("", 11));
			// A variable is stored only if both its name and value are non-empty. A repeated name
			// overwrites the earlier value, so the last one wins.
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
			{
				if (document.Variables.Items.ContainsKey(name))
				{
					document.Variables.Items[name] = DecodeEscapedText(value);
				}
				else
				{
					document.Variables.Items.Add(name, DecodeEscapedText(value));
				}
			}
			reader.Read();
		}
		while (reader.LocalName != ClipboardData.b("L¼<³Cì", 11));
	}

	/// <summary>
	/// Replaces escape sequences that hold exactly four hex digits between an opening and a closing
	/// marker with the matching character. For example, the digits 0041 parse to 65 and become "A".
	/// Sequences of any other length, or with digits that aren't hex, are left as they are.
	/// </summary>
	private string DecodeEscapedText(string text)
	{
		StringBuilder stringBuilder = new StringBuilder(text);
		int position = 0;
		while (position < text.Length)
		{
			int start = text.IndexOf(ClipboardData.b("üÿI", 0), position);
			if (start == -1)
			{
				break;
			}
			// Moves start two characters past the index where the opening marker was found.
			start += 2;
			int end = text.IndexOf(ClipboardData.b("±À\u0007", 0), start);
			if (end == -1)
			{
				break;
			}
			if (end - start == 4)
			{
				string value = text.Substring(start, 4);
				int code;
				if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					// Replace works on the builder and changes every copy of the same sequence at
					// once, while the scan positions still refer to the original text. Codes in
					// the surrogate range D800–DFFF make ConvertFromUtf32 throw.
					stringBuilder.Replace(ClipboardData.b("üÿI", 0) + value + ClipboardData.b("±À\u0007", 0), char.ConvertFromUtf32(code));
				}
			}
			// Resumes the search at the closing marker, so text already scanned is not searched
			// again.
			position = end;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// A null, empty or unmatched attribute leaves the current protection type unchanged.
	/// </summary>
	private void ReadProtection(XmlReader reader)
	{
		string attribute = reader.GetAttribute(ClipboardData.b("ü¦", 1), ClipboardData.b("", 1));
		if (attribute == null || attribute == string.Empty)
		{
			return;
		}
		if (attribute == ClipboardData.b("g\u009dè1\u009fæiá1ÿ¨l", 1))
		{
			document.ProtectionType = ProtectionType.AllowOnlyComments;
			return;
		}
		if (attribute == ClipboardData.b("'q7\u009cæ.\u0001t ø«]Çú`ùÀÃì\u008f\n\u0094ÿ", 1))
		{
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
			return;
		}
		if (attribute == ClipboardData.b("[¬~\u009f\u009cµ±ãK¤²Ð¥\u009eÞ", 1))
		{
			document.ProtectionType = ProtectionType.AllowOnlyRevisions;
			return;
		}
		if (attribute == ClipboardData.b("", 1))
		{
			document.ProtectionType = ProtectionType.AllowOnlyReading;
		}
	}

	/// <summary>
	/// Only two view values are recognised; any other value leaves the view type unchanged.
	/// </summary>
	private void ReadViewType(XmlReader reader)
	{
		string attribute = reader.GetAttribute(ClipboardData.b("¦Â:É\u0006Íd1ó,Ì¼¶\u009fSg\u0084Ì\u008e®¨", 19), ClipboardData.b("", 19));
		if (attribute == null)
		{
			return;
		}
		if (attribute == ClipboardData.b("£}ã¨\u0086ã\u0006¢Ê¾DÎaÒ+\u0099ÉÙÍ·\u008aÉÙ³æÈ¿²¦Ð´4Ã=üÃ·¶\u0002É", 19))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
			return;
		}
		if (attribute == ClipboardData.b("", 19))
		{
			document.ViewSetup.DocumentViewType = DocumentViewType.OutlineLayout;
		}
	}

	private void AddParagraphItem(ParagraphBase item, ParagraphItemCollection items)
	{
		items.Add(item);
	}

	/// <summary>
	/// The item is added before the OLE expansion, so the collection ends up as object, separator,
	/// picture, end mark.
	/// </summary>
	private void AppendItem(ParagraphBase item, ParagraphItemCollection items)
	{
		AddParagraphItem(item, items);
		AddToCurrentItems(item);
		if (item is DocOleObject)
		{
			AppendOleObject(item as DocOleObject, items);
		}
	}

	private void AppendOleObject(DocOleObject oleObject, ParagraphItemCollection items)
	{
		FieldMark fieldMark = new FieldMark(document);
		fieldMark.Type = FieldMarkType.FieldSeparator;
		AppendItem(fieldMark, items);
		DocPicture picture = oleObject.OlePicture;
		AppendItem(picture, items);
		FieldMark fieldMark2 = new FieldMark(document);
		fieldMark2.Type = FieldMarkType.FieldEnd;
		AppendItem(fieldMark2, items);
	}

	private void LoadPicture(DocPicture picture, string id, bool fromPackage, bool fromDefault)
	{
		string text = LookupValue(id, fromPackage, fromDefault);
		// The counters map a resolved path to an image record. On a hit the stored image is reused
		// and the value read through urw is raised by one through urx, instead of loading the
		// bytes again.
		if (GetCounters().ContainsKey(text))
		{
			picture.cxd(document.Images.hjc(GetCounters()[text]));
			ImageData2 imageRecord = picture.ImageRecord;
			imageRecord.urx(imageRecord.urw() + 1);
			return;
		}
		byte[] array = ExtractPartBytes(text);
		// A null or empty result loads nothing and records nothing, so the picture is left without
		// an image.
		if (array != null && array.Length > 0)
		{
			picture.LoadImage(array);
			GetCounters().Add(text, picture.ImageRecord.urs());
		}
	}

	/// <summary>
	/// The branches are checked in this order: fromPackage, then fromDefault, then the
	/// ClipboardText prefix, then an empty ClipboardText that falls back to RelationshipMap. A null
	/// dictionary gives an empty string, except in the prefix branch, which reads the dictionary
	/// directly. A key that is missing from a Dictionary makes its indexer throw
	/// KeyNotFoundException.
	/// </summary>
	internal string LookupValue(string key, bool fromPackage, bool fromDefault)
	{
		string result = string.Empty;
		if (fromPackage)
		{
			Dictionary<string, DictionaryEntry> dictionary = LoadPackageEntries(ClipboardText);
			if (dictionary != null)
			{
				result = (string)dictionary[key].Value;
			}
			return result;
		}
		if (fromDefault)
		{
			Dictionary<string, DictionaryEntry> dictionary2 = LoadPackageEntries(ClipboardData.b("x\u000e\u00ad`A®\rfk®OÏ¾\n", 13));
			if (dictionary2 != null)
			{
				result = dictionary2[key].Value.ToString();
			}
			return result;
		}
		if (ClipboardText.StartsWith(ClipboardData.b("x\u000e\u00ad`A®\rfk®OÏ¾\n", 13)))
		{
			Dictionary<string, DictionaryEntry> dictionary3 = LoadPackageEntries(ClipboardData.b("", 13));
			return dictionary3[key].Value.ToString();
		}
		if (string.IsNullOrEmpty(ClipboardText))
		{
			if (RelationshipMap != null)
			{
				result = RelationshipMap[key].Value.ToString();
			}
			return result;
		}
		Dictionary<string, DictionaryEntry> dictionary4 = LoadPackageEntries(ClipboardText);
		if (dictionary4 != null)
		{
			result = dictionary4[key].Value.ToString();
		}
		return result;
	}

	internal byte[] ExtractPartBytes(string path)
	{
		string text;
		// Requiring an index greater than 0 means a path that starts with the marker is kept
		// whole.
		if (path.LastIndexOf(ClipboardData.b("\\Nñ'ô<9P¹>", 12)) > 0)
		{
			text = path.Substring(path.LastIndexOf(ClipboardData.b("\\Nñ'ô<9P¹>", 12)));
		}
		else
		{
			text = path;
		}
		string partName;
		if (text.StartsWith(ClipboardData.b("\\Nñ'ô<9P¹>", 12)))
		{
			partName = text.Replace(ClipboardData.b("\\Nñ'ô<9P¹>", 12), string.Empty);
		}
		else
		{
			partName = text.Replace(ClipboardData.b("\\Nñ'ô<9P¹>", 12), string.Empty);
		}
		byte[] result = null;
		ContentPart part = FindPackageStream(ClipboardData.b("\\Nñ'ô<9P¹>", 12), partName);
		if (part != null)
		{
			// The part is removed after it is read, so a second call with the same path finds
			// nothing. LoadPicture's cache covers that case.
			result = ReadStreamBytes(part);
			RemovePart(partName, ClipboardData.b("\\Nñ'ô<9P¹>", 12));
			return result;
		}
		part = FindPackageStream(ClipboardData.b("\\Nñ'ô<9P¹>", 12), partName);
		if (part != null)
		{
			result = ReadStreamBytes(part);
			RemovePart(partName, ClipboardData.b("\\Nñ'ô<9P¹>", 12));
		}
		// Returns null when neither lookup finds a part.
		return result;
	}
}
