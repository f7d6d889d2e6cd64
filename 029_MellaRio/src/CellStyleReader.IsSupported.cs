/*
 * Reads effect markup from XML elements into a ShapeLayout2 and then judges whether the shape's
 * resulting state is supported. ReadChildren hands either the element itself or its first
 * recognised child to ReadElement2, which routes on the local name to ReadName, ReadRecord or
 * ReadSettings. Those readers fill string properties and set the mode through shape.Mode(value).
 * Name lookups depend on the shared styles dictionary. IsSupported then checks the mode, Align()
 * and AnchorKind that the readers left behind.
 */
using System;
using System.Xml;

internal partial class CellStyleReader
{
	/// <summary>
	/// Returns true for four listed mode values or when Align() is zero. Otherwise, if AnchorKind
	/// is not 188, a status code of 4095 rejects the shape and a clean round trip accepts it. Any
	/// remaining case falls back to whether the mode is zero.
	/// </summary>
	private bool IsSupported(ShapeLayout2 shape)
	{
		shape.Mode();
		ShapeKind kind = shape.Mode();
		switch (kind)
		{
			case (ShapeKind)1:
			case (ShapeKind)5:
			case (ShapeKind)6:
			case (ShapeKind)8:
				return true;
		}
		if (shape.Align() == 0)
		{
			return true;
		}
		if (shape.AnchorKind != (FunctionCode)188)
		{
			CellErrorValue code = EnumTextConverter2.ToStatusCode(shape.AnchorKind);
			if (code == (CellErrorValue)4095)
			{
				return false;
			}
			// Accepted only if converting the status code back yields the same AnchorKind that
			// produced it.
			if (EnumTextConverter2.ToLegacyScanCode(code) == shape.AnchorKind)
			{
				return true;
			}
		}
		return shape.Mode() == 0;
	}

	/// <summary>
	/// Each matching element overwrites all four properties, so the last one in document order
	/// wins.
	/// </summary>
	private void ReadDimensions(XmlElement element, ShapeLayout2 shape)
	{
		XmlNodeList xmlNodeList = XmlHelper2.GetElementsByTagNameNs(element, "a:effect", repeatName);
		for (int i = 0; i < xmlNodeList.Count; i++)
		{
			XmlElement xmlElement = (XmlElement)xmlNodeList[i];
			if (xmlElement != null)
			{
				string text = EnumTextConverter2.GetAttributeValue(xmlElement, "acc");
				shape.Caption = text;
				shape.Hyperlink = EnumTextConverter2.GetAttributeValue(xmlElement, "dir");
				shape.Formula = EnumTextConverter2.GetAttributeValue(xmlElement, "dist");
				shape.Comment = EnumTextConverter2.GetAttributeValue(xmlElement, "endA");
			}
		}
	}

	private void ReadChildren(XmlElement element, ShapeLayout2 shape)
	{
		// A visible shape interprets the element itself, while any other shape scans the children.
		if (shape.IsVisible)
		{
			ReadElement2(element, shape);
			return;
		}
		foreach (object item in element)
		{
			// Scanning stops at the first child that ReadElement2 recognises, so later siblings
			// are ignored.
			if (item is XmlElement && ReadElement2((XmlElement)item, shape))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Returns false for any unrecognised name so the caller keeps scanning. outerShdw and
	/// reflection share the same reader.
	/// </summary>
	private bool ReadElement2(XmlElement element, ShapeLayout2 shape)
	{
		string localName = element.LocalName;
		if (localName == "glow")
		{
			ReadName(element, shape);
		}
		else if (localName == "innerShdw")
		{
			ReadRecord(element, shape);
		}
		else if (localName == "outerShdw")
		{
			ReadSettings(element, shape);
		}
		else if (localName == "prstShdw")
		{
			shape.Mode(0);
		}
		else if (localName == "reflection")
		{
			ReadSettings(element, shape);
		}
		else
		{
			return false;
		}
		return true;
	}

	private void ReadSettings(XmlElement element, ShapeLayout2 shape)
	{
		XmlElement xmlElement = EnumTextConverter2.FindChildElement(element, "a:blurRad");
		if (xmlElement != null)
		{
			XmlElement xmlElement2 = EnumTextConverter2.FindChildElement(xmlElement, "sp:shadow");
			if (xmlElement2 != null)
			{
				string text = EnumTextConverter2.GetAttributeValue(xmlElement2, "prst");
				// A blend preset sets the mode and returns early, so the fillOverlay branch is
				// skipped entirely.
				if (text == "blend")
				{
					shape.Mode((ShapeKind)6);
					return;
				}
			}
		}
		XmlElement xmlElement3 = EnumTextConverter2.FindChildElement(element, "a:fillOverlay");
		if (xmlElement3 == null)
		{
			return;
		}
		XmlElement xmlElement4 = EnumTextConverter2.FindChildElement(xmlElement3, "a:alpha");
		if (xmlElement4 != null)
		{
			string text2 = EnumTextConverter2.GetAttributeValue(xmlElement4, "val");
			if (text2 != null)
			{
				shape.AnchorKind = EnumTextConverter2.ResolveRecordType(text2);
				// The mode changes only when the resolved alpha value equals 1. AnchorKind is
				// stored either way.
				if (shape.AnchorKind == (FunctionCode)1)
				{
					shape.Mode((ShapeKind)1);
				}
			}
		}
		XmlElement xmlElement5 = EnumTextConverter2.FindChildElement(xmlElement3, "sp:duotone");
		if (xmlElement5 != null)
		{
			// Zeroing the alignment here makes IsSupported return true whatever the mode or
			// anchor.
			shape.Align(0);
		}
	}

	/// <summary>
	/// Reads only up to the first effectLst child, which ends the whole walk. Before that point,
	/// each prstShdw child copies its first glow's attributes.
	/// </summary>
	private void ReadRecord(XmlElement element, ShapeLayout2 shape)
	{
		foreach (object item in element)
		{
			if (!(item is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)item;
			if (xmlElement.LocalName == "effectLst")
			{
				foreach (object child in xmlElement)
				{
					if (!(child is XmlElement))
					{
						continue;
					}
					XmlNode childNode = (XmlNode)child;
					if (childNode.LocalName != "softEdge")
					{
						continue;
					}
					foreach (object grandChild in childNode)
					{
						if (!(grandChild is XmlElement))
						{
							continue;
						}
						XmlNode node = (XmlNode)grandChild;
						if (node.LocalName == "innerShdw")
						{
							shape.Name = EnumTextConverter2.GetAttributeValue(node, "val");
							// The mode is set only when the name is a key in styles.
							if (HasTableKey(shape.Name))
							{
								shape.Mode((ShapeKind)5);
							}
						}
						else if (node.LocalName == "reflection")
						{
							shape.Target = shapes.AddShape((ShapeKind)29, 0, 0, 0, 0, 0, 0);
							shape.ApplyLayout();
							string key = EnumTextConverter2.GetAttributeValue(node, "endPos");
							FilePathInfo info = (FilePathInfo)styles[key];
							// The file name has "a:" replaced by "sp:", so "a:x" becomes "sp:x".
							// The directory and that name are then joined with ":" and normalised.
							string fileName = PathUtil.GetFileName(info.Path).Replace("a:", "sp:");
							string path = EnumTextConverter2.NormalizePath(PathUtil.GetDirectoryName(info.Path) + ":" + fileName);
							shape.Target.sourcePartPath = path;
							CollectNames((XmlElement)node, fileName);
						}
					}
					// Only the first softEdge is processed.
					return;
				}
				// An effectLst with no softEdge child still ends the scan.
				return;
			}
			if (xmlElement.LocalName == "prstShdw")
			{
				foreach (object child in xmlElement)
				{
					if (!(child is XmlElement))
					{
						continue;
					}
					XmlNode node = (XmlNode)child;
					if (node.LocalName == "glow")
					{
						string text = EnumTextConverter2.GetAttributeValue(node, "blurRad");
						shape.Caption = text;
						shape.Hyperlink = EnumTextConverter2.GetAttributeValue(node, "stA");
						shape.Formula = EnumTextConverter2.GetAttributeValue(node, "stPos");
						shape.Comment = EnumTextConverter2.GetAttributeValue(node, "endA");
						break;
					}
				}
			}
		}
	}

	private bool HasTableKey(string key)
	{
		// A null key or missing styles counts as not found instead of throwing.
		if (key == null || styles == null)
		{
			return false;
		}
		return styles.ContainsKey(key);
	}

	private void ReadName(XmlElement element, ShapeLayout2 shape)
	{
		XmlElement xmlElement = EnumTextConverter2.FindChildElement(element, "a:effect");
		if (xmlElement == null)
		{
			return;
		}
		XmlElement xmlElement2 = EnumTextConverter2.FindChildElement(xmlElement, "sp:shadow");
		if (xmlElement2 == null)
		{
			return;
		}
		// prst is tried first. IsLocked becomes true only when the val fallback supplies the name,
		// and it is left unchanged when prst is present.
		shape.Name = EnumTextConverter2.GetAttributeValue(xmlElement2, "prst");
		if (shape.Name == null)
		{
			shape.Name = EnumTextConverter2.GetAttributeValue(xmlElement2, "val");
			shape.IsLocked = shape.Name != null;
		}
		if (HasTableKey(shape.Name))
		{
			shape.Mode((ShapeKind)8);
		}
	}
}
