/*
 * Reads the properties block of a structured document tag from an XmlReader into an SDTProperties
 * object, dispatching each child element by local name through a lazily built name-to-index table.
 * The readers here share one pattern: advance to an element, return at once if it is empty,
 * remember its local name, then visit children until a node with that name or EOF, reading
 * attributes and skipping non-element nodes. Children that name a control type create an Sdt
 * control object and store it in ControlProperties, so a later control element replaces an earlier
 * one. Some control children hand the reader to a nested reader that consumes that element's own
 * children.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class WordXmlImporter : IDisposable
{
	private void ReadSdtProperties(XmlReader reader, SDTProperties properties)
	{
		string elementName;
		int index;
		// Moves past whitespace and other non-element nodes so the reader sits on the start tag
		// whose children are read.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipToElement(reader);
		}
		// An empty element has no children or end tag, so going on would walk into the siblings
		// that follow it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The loop ends at the next node with this local name, normally the closing tag of the
		// same element.
		string parentName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipToElement(reader);
				continue;
			}
			elementName = reader.LocalName;
			if (elementName != null)
			{
				// The table is built on the first call and kept in the shared LookupTables for
				// later calls; each index matches a case of the switch below, for example
				// "comboBox" maps to 14.
				if (LookupTables.SdtPropertyIndex == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(24);
					dictionary.Add("rPr", 0);
					dictionary.Add("id", 1);
					dictionary.Add("showingPlcHdr", 2);
					dictionary.Add("alias", 3);
					dictionary.Add("tag", 4);
					dictionary.Add("bibliography", 5);
					dictionary.Add("citation", 6);
					dictionary.Add("temporary", 7);
					dictionary.Add("repeatingSection", 8);
					dictionary.Add("repeatingSectionItem", 9);
					dictionary.Add("richText", 10);
					dictionary.Add("picture", 11);
					dictionary.Add("text", 12);
					dictionary.Add("equation", 13);
					dictionary.Add("comboBox", 14);
					dictionary.Add("dropDownList", 15);
					dictionary.Add("lock", 16);
					dictionary.Add("date", 17);
					dictionary.Add("dataBinding", 18);
					dictionary.Add("checkBox", 19);
					dictionary.Add("docPartObj", 20);
					dictionary.Add("docPartList", 21);
					dictionary.Add("group", 22);
					dictionary.Add("docPartGallery", 23);
					LookupTables.SdtPropertyIndex = dictionary;
				}
				// Names missing from the table are skipped without error.
				if (LookupTables.SdtPropertyIndex.TryGetValue(elementName, out index))
				{
					switch (index)
					{
					case 0:
						// The rPr element's children are read into the tag's character format.
						ReadRunProperties(reader, properties.CharacterFormat);
						break;
					case 1:
					{
						// The id is parsed as an integer in the invariant culture, so "-12"
						// becomes -12; a missing or empty val leaves Id unchanged, and a
						// non-integer value makes decimal.Parse throw a FormatException.
						string idValue = reader.GetAttribute("val", attributeNames["val"]);
						if (!string.IsNullOrEmpty(idValue))
						{
							properties.Id = decimal.Parse(idValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
						}
						break;
					}
					case 2:
						// The flag is set by the element's presence alone; no val attribute is
						// consulted.
						properties.IsShowingPlaceHolder = true;
						break;
					case 3:
						properties.Alias = reader.GetAttribute("val", attributeNames["val"]);
						break;
					case 4:
						properties.Tag = reader.GetAttribute("val", attributeNames["val"]);
						break;
					case 5:
						properties.Bibliograph = true;
						break;
					case 6:
					{
						SdtCitation sdtCitation = new SdtCitation();
						properties.ControlProperties = sdtCitation;
						break;
					}
					case 7:
						properties.IsTemporary = true;
						break;
					case 8:
						properties.RepeatingSection = true;
						break;
					case 9:
						properties.RepeatingSectionItem = true;
						break;
					case 10:
					{
						SdtRichText richText = new SdtRichText();
						properties.ControlProperties = richText;
						break;
					}
					case 11:
					{
						SdtPicture picture = new SdtPicture();
						properties.ControlProperties = picture;
						break;
					}
					case 12:
					{
						// SdtText is shared with case 13, which differs only by passing true.
						SdtText sdtText = new SdtText(false);
						properties.ControlProperties = sdtText;
						// multiLine is looked up only when the element has attributes, and the
						// result of IsKnownAttributeName on that value decides IsMultiline.
						if (reader.AttributeCount > 0)
						{
							string attribute = reader.GetAttribute("multiLine", attributeNames["multiLine"]);
							sdtText.IsMultiline = IsKnownAttributeName(attribute);
						}
						break;
					}
					case 13:
					{
						SdtText sdtText = new SdtText(true);
						properties.ControlProperties = sdtText;
						if (reader.AttributeCount > 0)
						{
							string attribute = reader.GetAttribute("multiLine", attributeNames["multiLine"]);
							sdtText.IsMultiline = IsKnownAttributeName(attribute);
						}
						break;
					}
					case 14:
					{
						SdtComboBox sdtComboBox = new SdtComboBox();
						properties.ControlProperties = sdtComboBox;
						// lastValue is read while the reader is still on the comboBox element,
						// before ReadComboBox moves it into the children.
						sdtComboBox.LastValue = reader.GetAttribute("lastValue", attributeNames["lastValue"]);
						ReadComboBox(reader, sdtComboBox);
						break;
					}
					case 15:
					{
						SdtDropDownList sdtDropDownList = new SdtDropDownList();
						properties.ControlProperties = sdtDropDownList;
						sdtDropDownList.LastValue = reader.GetAttribute("lastValue", attributeNames["lastValue"]);
						ReadDropDownList(reader, sdtDropDownList);
						break;
					}
					case 16:
					{
						string lockValue = reader.GetAttribute("val", attributeNames["val"]);
						// A missing or unmatched value leaves LockSettings unchanged.
						switch (lockValue)
						{
						case "sdtLocked":
							properties.LockSettings = ContentKind2.SdtLocked;
							break;
						case "contentLocked":
							properties.LockSettings = ContentKind2.ContentLocked;
							break;
						case "sdtContentLocked":
							properties.LockSettings = ContentKind2.SdtContentLocked;
							break;
						case "LOCK_VALUE":
							properties.LockSettings = ContentKind2.Unlocked;
							break;
						}
						break;
					}
					case 17:
					{
						SdtDate sdtDate = new SdtDate();
						properties.ControlProperties = sdtDate;
						// fullDate is read before ReadDateControl advances past this element's
						// attributes.
						string fullDate = reader.GetAttribute("fullDate", attributeNames["fullDate"]);
						sdtDate.SetFullDate(SdtDate.ParseFullDate(fullDate));
						ReadDateControl(reader, sdtDate);
						break;
					}
					case 18:
					{
						string storeItemId = reader.GetAttribute("storeItemID", attributeNames["storeItemID"]);
						string xpath = reader.GetAttribute("xpath", attributeNames["xpath"]);
						string prefixMappings = reader.GetAttribute("prefixMappings", attributeNames["prefixMappings"]);
						XmlPartQuery dataBinding;
						// A binding is created when any one of the three attributes is non-empty;
						// otherwise DataBinding is set to null, clearing any earlier value.
						if (!string.IsNullOrEmpty(prefixMappings) || !string.IsNullOrEmpty(storeItemId) || !string.IsNullOrEmpty(xpath))
						{
							dataBinding = new XmlPartQuery(prefixMappings, storeItemId, xpath);
						}
						else
						{
							dataBinding = null;
						}
						properties.DataBinding = dataBinding;
						break;
					}
					case 19:
					{
						SdtCheckBox checkBox = new SdtCheckBox();
						properties.ControlProperties = checkBox;
						ReadCheckBoxProperties(reader, checkBox);
						break;
					}
					case 20:
					{
						// docPartObj and docPartList both produce SdtDocPart subtypes that are
						// filled by the same doc-part reader.
						SdtDocPart docPartObj = new SdtDocPartObj();
						properties.ControlProperties = docPartObj;
						ReadDocPart(reader, docPartObj);
						break;
					}
					case 21:
					{
						SdtDocPart gallery = new SdtBuildingBlockGallery();
						properties.ControlProperties = gallery;
						ReadGalleryProperties(reader, gallery);
						break;
					}
					case 22:
					{
						SdtGroup group = new SdtGroup();
						properties.ControlProperties = group;
						break;
					}
					case 23:
						// docPartGallery children are read into the tag properties themselves
						// rather than into a control object.
						ReadControlProperties(reader, properties);
						break;
					}
				}
			}
			// After each child, move on to the next element of the block.
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Gallery properties share the doc-part reader, so unique, type and category are read the same
	/// way as for docPartObj.
	/// </summary>
	private void ReadGalleryProperties(XmlReader reader, SdtDocPart docPart)
	{
		ReadDocPartProperties(reader, docPart);
	}

	/// <summary>
	/// Only docPart children are read; an empty or missing val keeps any earlier DocPart value.
	/// </summary>
	private void ReadControlProperties(XmlReader reader, SDTProperties properties)
	{
		string elementName;
		string value;
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipToElement(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string parentName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipToElement(reader);
				continue;
			}
			elementName = reader.LocalName;
			if (elementName == "docPart")
			{
				value = reader.GetAttribute("val", attributeNames["val"]);
				if (!string.IsNullOrEmpty(value))
				{
					properties.DocPart = value;
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Fills a doc-part control from its unique, type and category children; other children are
	/// ignored.
	/// </summary>
	private void ReadDocPartProperties(XmlReader reader, SdtDocPart docPart)
	{
		string elementName;
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipToElement(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string parentName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipToElement(reader);
				continue;
			}
			elementName = reader.LocalName;
			if (elementName == "unique")
			{
				// The presence of unique is enough to set IsUnique; its val is not read.
				docPart.IsUnique = true;
			}
			else if (elementName == "type")
			{
				// GetAttribute returns null when val is absent, so a type element without it sets
				// BuildingBlockType to null.
				docPart.BuildingBlockType = reader.GetAttribute("val", attributeNames["val"]);
			}
			else if (elementName == "category")
			{
				docPart.BuildingBlockCategory = reader.GetAttribute("val", attributeNames["val"]);
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	private void ReadDocPart(XmlReader reader, SdtDocPart docPart)
	{
		ReadDocPartProperties(reader, docPart);
	}

	/// <summary>
	/// Fills a check box from its checked, checkedState and uncheckedState children, leaving the
	/// reader at the closing node of the block.
	/// </summary>
	private void ReadCheckBoxProperties(XmlReader reader, SdtCheckBox checkBox)
	{
		string elementName;
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipToElement(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string parentName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipToElement(reader);
				continue;
			}
			elementName = reader.LocalName;
			if (elementName == "checked")
			{
				// HasAttributeValue decides the checked state from the val attribute of the
				// checked element.
				checkBox.SetChecked(HasAttributeValue(reader, attributeNames["val"]));
			}
			else if (elementName == "checkedState")
			{
				// The state code is parsed from val and the font is set separately, each through
				// its own Set call.
				checkBox.CheckedState.Set(SdtCheckBox.ParseStateCode(reader.GetAttribute("val", attributeNames["val"])));
				checkBox.CheckedState.Set(reader.GetAttribute("font", attributeNames["font"]));
			}
			else if (elementName == "uncheckedState")
			{
				// The unchecked state receives the same two values as the checked state, with font
				// set before the parsed code.
				checkBox.UncheckedState.Set(reader.GetAttribute("font", attributeNames["font"]));
				checkBox.UncheckedState.Set(SdtCheckBox.ParseStateCode(reader.GetAttribute("val", attributeNames["val"])));
			}
			reader.Read();
			SkipToElement(reader);
		}
	}
}
