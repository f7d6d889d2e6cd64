/*
 * Reads the properties of a structured document tag from an XmlReader into an SDTProperties
 * object. ReadSdtProperties maps each child element's local name to a case number through a
 * dictionary kept in LookupTables.ahsn. It then sets a flag or attribute value, or attaches a new
 * control-properties object, handing some elements to the helper readers below. Every reader
 * follows the same pattern: move to an element, return if it is empty, remember its local name,
 * then Read and SkipWhitespace until a node with that name or EOF.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// Expects the reader on or before the properties element. It returns with the reader on that
	/// element's closing node, or on the element itself if it is empty.
	/// </summary>
	private void ReadSdtProperties(XmlReader xml, SDTProperties properties)
	{
		int key = 13;
		// Skips leading non-element nodes so that localName below is taken from the properties
		// element itself.
		while (xml.NodeType != XmlNodeType.Element)
		{
			xml.Read();
			SkipWhitespace(xml);
		}
		// An empty element has no children and no closing node, so the method returns still
		// positioned on it and the caller's own Read moves past.
		if (xml.IsEmptyElement)
		{
			return;
		}
		string localName = xml.LocalName;
		xml.Read();
		SkipWhitespace(xml);
		// Stops at the next node whose local name equals the start element's, normally its closing
		// tag, or at EOF on truncated input.
		while (xml.LocalName != localName && !xml.EOF)
		{
			string str;
			int num;
			if (xml.NodeType == XmlNodeType.Element && (str = xml.LocalName) != null)
			{
				// The 24-entry table is built on the first element seen and then reused by every
				// later call, because it is stored in a static field rather than per call.
				if (LookupTables.ahsn == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(24);
					table.Add(BookmarkStart.b("", key), 0);
					table.Add(BookmarkStart.b("", key), 1);
					table.Add(BookmarkStart.b("", key), 2);
					table.Add(BookmarkStart.b("", key), 3);
					table.Add(BookmarkStart.b("", key), 4);
					table.Add(BookmarkStart.b("", key), 5);
					table.Add(BookmarkStart.b("", key), 6);
					table.Add(BookmarkStart.b("", key), 7);
					table.Add(BookmarkStart.b("", key), 8);
					table.Add(BookmarkStart.b("", key), 9);
					table.Add(BookmarkStart.b("", key), 10);
					table.Add(BookmarkStart.b("", key), 11);
					table.Add(BookmarkStart.b("", key), 12);
					table.Add(BookmarkStart.b("", key), 13);
					table.Add(BookmarkStart.b("", key), 14);
					table.Add(BookmarkStart.b("", key), 15);
					table.Add(BookmarkStart.b("", key), 16);
					table.Add(BookmarkStart.b("", key), 17);
					table.Add(BookmarkStart.b("", key), 18);
					table.Add(BookmarkStart.b("", key), 19);
					table.Add(BookmarkStart.b("", key), 20);
					table.Add(BookmarkStart.b("", key), 21);
					table.Add(BookmarkStart.b("", key), 22);
					table.Add(BookmarkStart.b("", key), 23);
					LookupTables.ahsn = table;
				}
				// Names not in the table fall through and are passed over by the Read at the
				// bottom of the loop.
				if (LookupTables.ahsn.TryGetValue(str, out num))
				{
					switch (num)
					{
					case 0:
						nko(xml, properties.CharacterFormat);
						break;
					case 1:
					{
						string id = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (!string.IsNullOrEmpty(id))
						{
							// The value is parsed as a plain integer in invariant culture, so
							// "-42" gives -42m, while text like "4.2" throws FormatException. A
							// missing or empty attribute leaves Id unchanged.
							properties.Id = decimal.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
						}
						break;
					}
					case 2:
						// These cases set a flag from the element's presence alone and ignore its
						// attributes.
						properties.IsShowingPlaceHolder = true;
						break;
					case 3:
						properties.Alias = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						break;
					case 4:
						properties.Tag = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						break;
					case 5:
						properties.Bibliograph = true;
						break;
					case 6:
					{
						SdtCitation sdtCitation = new SdtCitation();
						// Each assignment to ControlProperties replaces any earlier one, so if
						// several control elements appear, the last one wins.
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
						SdtGenericProperties sdtIcon = new SdtGenericProperties();
						properties.ControlProperties = sdtIcon;
						break;
					}
					case 11:
					{
						SdtPicture control = new SdtPicture();
						properties.ControlProperties = control;
						break;
					}
					case 12:
					{
						// Cases 12 and 13 differ only in the flag passed to SdtText. IsMultiline
						// is set only when the element has attributes and otherwise keeps its
						// default.
						SdtText sdtText = new SdtText(false);
						properties.ControlProperties = sdtText;
						if (xml.AttributeCount > 0)
						{
							string attribute = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
							sdtText.IsMultiline = IsKnownTableElement(attribute);
						}
						break;
					}
					case 13:
					{
						SdtText sdtText = new SdtText(true);
						properties.ControlProperties = sdtText;
						if (xml.AttributeCount > 0)
						{
							string attribute = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
							sdtText.IsMultiline = IsKnownTableElement(attribute);
						}
						break;
					}
					case 14:
					{
						SdtComboBox sdtComboBox = new SdtComboBox();
						properties.ControlProperties = sdtComboBox;
						sdtComboBox.LastValue = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						// The helper is called while the reader is still on this element. It reads
						// up to the element's closing node, so the outer loop's Read resumes after
						// it.
						ReadComboBoxItems(xml, sdtComboBox);
						break;
					}
					case 15:
					{
						SdtDropDownList sdtDropDownList = new SdtDropDownList();
						properties.ControlProperties = sdtDropDownList;
						sdtDropDownList.LastValue = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						ReadDropDownItems(xml, sdtDropDownList);
						break;
					}
					case 16:
					{
						string text = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (text != null)
						{
							// A value that matches none of the four comparisons leaves
							// LockSettings as it was.
							if (text == BookmarkStart.b("", key))
							{
								properties.LockSettings = DashStyle.SDTContentLocked;
							}
							else if (text == BookmarkStart.b("", key))
							{
								properties.LockSettings = DashStyle.SDTLocked;
							}
							else if (text == BookmarkStart.b("", key))
							{
								properties.LockSettings = DashStyle.Unlocked;
							}
							else if (text == BookmarkStart.b("", key))
							{
								properties.LockSettings = DashStyle.ContentLocked;
							}
						}
						break;
					}
					case 17:
					{
						SdtDate sdtDate = new SdtDate();
						properties.ControlProperties = sdtDate;
						string attribute = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						// The attribute is converted by SdtDate.aixz and applied through aiya
						// before the child elements are read.
						sdtDate.aiya(SdtDate.aixz(attribute));
						ReadDateControl(xml, sdtDate);
						break;
					}
					case 18:
					{
						string firstValue = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						string secondValue = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						string thirdValue = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						// A binding is built if any one of the three attributes is non-empty; for
						// example, only the second set still creates one. If all three are missing
						// or empty, null is assigned, clearing any earlier binding.
						SdtDataBinding dataBinding = (!string.IsNullOrEmpty(thirdValue) || !string.IsNullOrEmpty(firstValue) || !string.IsNullOrEmpty(secondValue)) ? new SdtDataBinding(thirdValue, firstValue, secondValue) : null;
						properties.DataBinding = dataBinding;
						break;
					}
					case 19:
					{
						SdtCheckBox sdtCheckBox = new SdtCheckBox();
						properties.ControlProperties = sdtCheckBox;
						ReadCheckBoxProperties(xml, sdtCheckBox);
						break;
					}
					case 20:
					{
						SdtDocPart sdtDocPart = new SdtDocPartObj();
						properties.ControlProperties = sdtDocPart;
						ReadDocPartProperties(xml, sdtDocPart);
						break;
					}
					case 21:
					{
						SdtDocPart items = new SdtBuildingBlockGallery();
						properties.ControlProperties = items;
						ReadBuildingBlockGallery(xml, items);
						break;
					}
					case 22:
					{
						GroupSdtProperties group = new GroupSdtProperties();
						properties.ControlProperties = group;
						break;
					}
					case 23:
						ReadControlProperties(xml, properties);
						break;
					}
				}
			}
			// Every path, matched or not, advances here, which keeps the loop moving toward the
			// closing node.
			xml.Read();
			SkipWhitespace(xml);
		}
	}

	private void ReadBuildingBlockGallery(XmlReader xml, SdtDocPart docPart)
	{
		// Galleries and doc-part objects share one reader, so both accept the same three child
		// elements.
		ReadBuildingBlockProperties(xml, docPart);
	}

	/// <summary>
	/// Scans the children for one element name and copies an attribute into DocPart; other children
	/// are passed over.
	/// </summary>
	private void ReadControlProperties(XmlReader xml, SDTProperties properties)
	{
		int key = 1;
		while (xml.NodeType != XmlNodeType.Element)
		{
			xml.Read();
			SkipWhitespace(xml);
		}
		if (xml.IsEmptyElement)
		{
			return;
		}
		string localName = xml.LocalName;
		xml.Read();
		SkipWhitespace(xml);
		while (xml.LocalName != localName && !xml.EOF)
		{
			if (xml.NodeType == XmlNodeType.Element && xml.LocalName == BookmarkStart.b("", key))
			{
				string docPart = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
				// A missing or empty attribute keeps the earlier DocPart. With repeated elements,
				// the last non-empty value wins.
				if (!string.IsNullOrEmpty(docPart))
				{
					properties.DocPart = docPart;
				}
			}
			xml.Read();
			SkipWhitespace(xml);
		}
	}

	/// <summary>
	/// Fills the uniqueness flag, type and category of a doc-part object from its child elements,
	/// leaving other children unread.
	/// </summary>
	private void ReadBuildingBlockProperties(XmlReader xml, SdtDocPart docPart)
	{
		int key = 13;
		while (xml.NodeType != XmlNodeType.Element)
		{
			xml.Read();
			SkipWhitespace(xml);
		}
		if (xml.IsEmptyElement)
		{
			return;
		}
		string localName = xml.LocalName;
		xml.Read();
		SkipWhitespace(xml);
		while (xml.LocalName != localName && !xml.EOF)
		{
			if (xml.NodeType == XmlNodeType.Element)
			{
				string name = xml.LocalName;
				if (name == BookmarkStart.b("", key))
				{
					// Set from the element's presence alone; an absent element leaves IsUnique
					// untouched.
					docPart.IsUnique = true;
				}
				else if (name == BookmarkStart.b("", key))
				{
					// GetAttribute returns null when the attribute is absent, so a present element
					// without it overwrites the type with null; the category works the same way.
					docPart.BuildingBlockType = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
				}
				else if (name == BookmarkStart.b("", key))
				{
					docPart.BuildingBlockCategory = xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
				}
			}
			xml.Read();
			SkipWhitespace(xml);
		}
	}

	private void ReadDocPartProperties(XmlReader xml, SdtDocPart docPart)
	{
		ReadBuildingBlockProperties(xml, docPart);
	}

	/// <summary>
	/// Reads the check box's state flag and its checked and unchecked states from child elements,
	/// using the same end-node loop as the other readers.
	/// </summary>
	private void ReadCheckBoxProperties(XmlReader xml, SdtCheckBox checkBox)
	{
		int key = 10;
		while (xml.NodeType != XmlNodeType.Element)
		{
			xml.Read();
			SkipWhitespace(xml);
		}
		if (xml.IsEmptyElement)
		{
			return;
		}
		string localName = xml.LocalName;
		xml.Read();
		SkipWhitespace(xml);
		while (xml.LocalName != localName && !xml.EOF)
		{
			if (xml.NodeType == XmlNodeType.Element)
			{
				string name = xml.LocalName;
				if (name == BookmarkStart.b("", key))
				{
					// The boolean result of HasAttribute for that namespace is handed to aitv.
					checkBox.aitv(HasAttribute(xml, namespaceUris[BookmarkStart.b("", key)]));
				}
				else if (name == BookmarkStart.b("", key))
				{
					// Each state receives two cri calls, one with the attribute converted by
					// SdtCheckBox.aitv and one with a raw attribute string. The unchecked branch
					// makes the same two calls in the opposite order.
					checkBox.CheckedState.cri(SdtCheckBox.aitv(xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)])));
					checkBox.CheckedState.cri(xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
				}
				else if (name == BookmarkStart.b("", key))
				{
					checkBox.UncheckedState.cri(xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
					checkBox.UncheckedState.cri(SdtCheckBox.aitv(xml.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)])));
				}
			}
			xml.Read();
			SkipWhitespace(xml);
		}
	}
}
