/*
 * Reads an XML description of a drawing container into a ShapeLayout2. ReadContainer loads the
 * shape, sets its caption and offset value, and then passes each child element, chosen by local
 * name, to ReadChildElements, ParseSheetProperties or ReadFlags. ReadFlags hands its children to
 * ReadScaledValues and ReadProperties, and these write into the style that layout.Target.Handle()
 * returns; ReadProperties in turn passes color elements to ReadColorStyle. ReadAttributes2 applies
 * shape attributes, stores raw XML in the context's text set, and resolves image references
 * through styles. LoadShape must set layout.Target first, because every later reader writes
 * through it.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleReader
{
	/// <summary>
	/// If LoadShape throws or leaves Target null, the container is skipped without an error, so
	/// none of the later readers run against a missing target.
	/// </summary>
	private void ReadContainer(XmlElement containerNode, ShapeLayout2 layout)
	{
		XmlElement node;
		XmlNodeList nl;
		int i;
		XmlElement childNode;
		string name;
		int number = 1;
		try
		{
			LoadShape(layout);
		}
		catch
		{
			return;
		}
		if (layout.Target == null)
		{
			return;
		}
		node = containerNode;
		// For a layout that is not visible, the caption, offset and children come from a nested
		// child element rather than from the container itself.
		if (layout.IsVisible == false)
		{
			node = EnumTextConverter2.FindChildElement(containerNode, RecordTableEnumerator.b("", number));
		}
		layout.Target.Caption(EnumTextConverter2.GetAttributeValue(node, RecordTableEnumerator.b("", number)));
		layout.Target.Offset.Value = EnumTextConverter2.GetAttributeValue(node, RecordTableEnumerator.b("", number));
		nl = node.ChildNodes;
		// Non-element nodes such as whitespace and comments are skipped. Matching uses LocalName,
		// so a namespace prefix does not affect dispatch.
		for (i = 0; i < nl.Count; i++)
		{
			if ((nl[i] is XmlElement) == false)
			{
				continue;
			}
			childNode = (XmlElement)nl[i];
			name = childNode.LocalName;
			if (name == RecordTableEnumerator.b("", number))
			{
				ReadChildElements(childNode, layout);
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				ParseSheetProperties(childNode, layout);
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				ReadFlags(childNode, layout);
			}
		}
	}

	private void ReadFlags(XmlElement flagsNode, ShapeLayout2 layout)
	{
		XmlElement node;
		string name;
		XmlNodeList nl;
		bool updating;
		int i;
		int number = 17;
		nl = flagsNode.ChildNodes;
		// updating starts true, and one recognized child element clears it. IsUpdating is assigned
		// only when that element is absent, so when it is present the target keeps whatever value
		// it already had.
		updating = true;
		for (i = 0; i < nl.Count; i++)
		{
			if ((nl[i] is XmlElement) == false)
			{
				continue;
			}
			node = (XmlElement)nl[i];
			name = node.LocalName;
			if (name == RecordTableEnumerator.b("", number))
			{
				ReadScaledValues(node, layout);
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				ReadProperties(node, layout);
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				updating = false;
			}
		}
		if (updating)
		{
			layout.Target.IsUpdating = updating;
		}
	}

	private void ReadScaledValues(XmlElement valuesNode, ShapeLayout2 layout)
	{
		CellStyle7 style;
		string value;
		double rValue;
		int number = 14;
		// Each of the four attributes is optional, and a missing one leaves that side of the style
		// unchanged. Values are divided by 100000; for example, "25000" becomes 0.25.
		style = layout.Target.Handle();
		value = EnumTextConverter2.GetAttributeValue(valuesNode, RecordTableEnumerator.b("", number));
		rValue = 0d;
		if (value != null)
		{
			rValue = EnumTextConverter2.ParseDouble(value);
			style.Bottom(rValue / 100000d);
		}
		value = EnumTextConverter2.GetAttributeValue(valuesNode, RecordTableEnumerator.b("", number));
		if (value != null)
		{
			rValue = EnumTextConverter2.ParseDouble(value);
			style.Trailing(rValue / 100000d);
		}
		value = EnumTextConverter2.GetAttributeValue(valuesNode, RecordTableEnumerator.b("", number));
		if (value != null)
		{
			rValue = EnumTextConverter2.ParseDouble(value);
			style.Hanging(rValue / 100000d);
		}
		value = EnumTextConverter2.GetAttributeValue(valuesNode, RecordTableEnumerator.b("", number));
		if (value != null)
		{
			rValue = EnumTextConverter2.ParseDouble(value);
			style.Leading(rValue / 100000d);
		}
	}

	private void ReadProperties(XmlElement propertiesNode, ShapeLayout2 layout)
	{
		XmlElement node;
		string localName;
		string name;
		XmlNodeList nl;
		int i;
		int number = 18;
		nl = propertiesNode.ChildNodes;
		for (i = 0; i < nl.Count; i++)
		{
			if ((nl[i] is XmlElement) == false)
			{
				continue;
			}
			node = (XmlElement)nl[i];
			localName = node.LocalName;
			// Color elements go to ReadColorStyle and are not recorded in Items.
			if (localName == RecordTableEnumerator.b("", number))
			{
				ReadColorStyle(node, layout);
				continue;
			}
			// Items is created on first use. Every other element is appended as serialized XML
			// before any recognized one is applied, so unrecognized elements are still kept.
			if (layout.Target.Handle().Items == null)
			{
				layout.Target.Handle().Items = new ArrayList();
			}
			layout.Target.Handle().Items.Add(XmlElementSerializer.ToXmlString(node));
			if ((name = localName) == null)
			{
				continue;
			}
			if (name == RecordTableEnumerator.b("", number))
			{
				layout.Target.Handle().Hidden(true);
				// An empty or missing attribute leaves the value unchanged. double.Parse uses the
				// current culture, and any FormatException it throws is not caught here or in
				// ReadContainer.
				if (string.IsNullOrEmpty(node.GetAttribute(RecordTableEnumerator.b("", number))) == false)
				{
					layout.Target.Handle().Scale(double.Parse(node.GetAttributeNode(RecordTableEnumerator.b("", number)).Value));
				}
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				if (string.IsNullOrEmpty(node.GetAttribute(RecordTableEnumerator.b("", number))) == false)
				{
					layout.Target.Handle().Offset(double.Parse(node.GetAttributeNode(RecordTableEnumerator.b("", number)).Value));
				}
				if (node.GetAttribute(RecordTableEnumerator.b("", number)) != null && node.GetAttribute(RecordTableEnumerator.b("", number)) != string.Empty)
				{
					layout.Target.Handle().Indent(double.Parse(node.GetAttributeNode(RecordTableEnumerator.b("", number)).Value));
				}
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				layout.Target.Handle().Locked(true);
			}
		}
	}

	private void ReadColorStyle(XmlElement colorNode, ShapeLayout2 layout)
	{
		XmlElement node;
		string name;
		object firstIndex;
		object secondIndex;
		CellColorPair colors;
		XmlNodeList nl;
		int i;
		XmlTextReader reader;
		BindingCollection bindings;
		// The two color child elements are each parsed by ColorParser from their own reader, each
		// with a fresh BindingCollection.
		int number = 0;
		colors = new CellColorPair();
		nl = colorNode.ChildNodes;
		for (i = 0; i < nl.Count; i++)
		{
			if ((nl[i] is XmlElement) == false)
			{
				continue;
			}
			node = (XmlElement)nl[i];
			name = node.LocalName;
			if (name == RecordTableEnumerator.b("", number))
			{
				reader = CreateElementReader(node);
				bindings = new BindingCollection();
				colors.FirstColor = new CellsColor(workbook);
				colors.FirstColor.bagm = ColorParser.Read(reader, bindings);
				// A ColorIndex binding is optional. When it is present, it is unboxed to int and
				// becomes the slot index.
				firstIndex = bindings.pnd(PropertyKey.ColorIndex);
				if (firstIndex != null)
				{
					colors.FirstIndex = (int)firstIndex;
				}
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				reader = CreateElementReader(node);
				bindings = new BindingCollection();
				colors.SecondColor = new CellsColor(workbook);
				colors.SecondColor.bagm = ColorParser.Read(reader, bindings);
				secondIndex = bindings.pnd(PropertyKey.ColorIndex);
				if (secondIndex != null)
				{
					colors.SecondIndex = (int)secondIndex;
				}
			}
		}
		// ColorSlots is replaced only when both colors were found, so an element with a single
		// color leaves the previous slots in place.
		if (colors.FirstColor == null || colors.SecondColor == null)
		{
			return;
		}
		layout.Target.Handle().ColorSlots = colors;
	}

	private void ReadChildElements(XmlElement parentNode, ShapeLayout2 layout)
	{
		XmlElement node;
		string name;
		XmlNodeList nl;
		int i;
		int number = 3;
		nl = parentNode.ChildNodes;
		for (i = 0; i < nl.Count; i++)
		{
			if ((nl[i] is XmlElement) == false)
			{
				continue;
			}
			node = (XmlElement)nl[i];
			name = node.LocalName;
			if (name == RecordTableEnumerator.b("", number))
			{
				ReadAttributes2(node, layout);
			}
		}
	}

	private void ReadAttributes2(XmlElement shapeNode, ShapeLayout2 layout)
	{
		string attrName;
		string attrValue;
		XmlNodeList nl;
		int i;
		XmlElement node;
		string name;
		string key;
		object entry;
		string path;
		DrawingObject shape;
		EntryTextSet texts;
		FilePathInfo fileInfo;
		int number = 2;
		// texts comes from the offset's options context. When there is no context, the attributes
		// and elements that only feed the text set are read but discarded.
		shape = layout.Target;
		texts = null;
		if (layout.Target.Offset.Options.Context != null)
		{
			texts = layout.Target.Offset.Options.Context.Settings.settings;
		}
		foreach (XmlAttribute attribute in shapeNode.Attributes)
		{
			attrName = attribute.Name;
			attrValue = attribute.Value;
			if (attrName == RecordTableEnumerator.b("", number))
			{
				shape.ApplyMinWidth(EnumTextConverter2.ParseInt(attrValue));
			}
			else if (attrName == RecordTableEnumerator.b("", number))
			{
				if (texts != null)
				{
					texts.FirstText = attrValue;
				}
			}
			else if (attrName == RecordTableEnumerator.b("", number))
			{
				shape.Expression(attrValue);
			}
			else if (attrName == RecordTableEnumerator.b("", number))
			{
				shape.AlternativeText(attrValue);
			}
			else if (attrName == RecordTableEnumerator.b("", number))
			{
				// This flag is set only for one specific attribute value; any other value leaves
				// IsHidden untouched rather than clearing it.
				if (attrValue == RecordTableEnumerator.b("", number))
				{
					shape.IsHidden(true);
				}
			}
		}
		nl = shapeNode.ChildNodes;
		for (i = 0; i < nl.Count; i++)
		{
			if ((nl[i] is XmlElement) == false)
			{
				continue;
			}
			node = (XmlElement)nl[i];
			name = node.LocalName;
			// The serialized element is stored in the text set before the image lookup, so it is
			// kept even when the reference cannot be resolved.
			if (name == RecordTableEnumerator.b("", number))
			{
				if (texts != null)
				{
					texts.SecondText = XmlElementSerializer.ToXmlString(node);
				}
				// An image reference is resolved in two steps: first its key attribute, then the
				// entry in styles. A missing key or an unknown entry skips the element without
				// adding an image.
				key = EnumTextConverter2.GetAttributeValue(node, RecordTableEnumerator.b("", number));
				if (key == null)
				{
					continue;
				}
				entry = styles[key];
				if (entry == null)
				{
					continue;
				}
				fileInfo = (FilePathInfo)entry;
				path = fileInfo.Path;
				// A leading '#' is removed from the stored path before the image is added; for
				// example, "#img1" becomes "img1".
				if (path[0] == '#')
				{
					path = path.Substring(1);
				}
				shape.AddImage(path);
			}
			else if (name == RecordTableEnumerator.b("", number))
			{
				if (texts != null)
				{
					texts.ThirdText = XmlElementSerializer.ToXmlString(node);
				}
			}
		}
	}
}
