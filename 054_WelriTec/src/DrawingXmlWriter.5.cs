/*
 * Converts drawing XML elements into the output held by the shared class121_0 field, covering path
 * geometry, preset geometry, effect lists, connection sites and 3-D scene and shape settings. Each
 * writer matches the local names of an element's attributes and children and writes values only
 * for names it recognises; other names are passed over. Most writers follow one layout: method_138
 * opens a record with a number, UnitConverter.ElementBeginMarker and ElementEndMarker bracket the
 * attribute values, nested child records follow, and method_139 closes the record. Control runs
 * top down: WritePaths calls WritePathCommands and the per-command writers, WriteEffectList calls
 * one writer per effect, and the 3-D writers reach the camera, light rig, rotation, backdrop and
 * bevel writers, several of them through method_0. Every writer writes into the same class121_0
 * field, so the order of calls sets the order of the output.
 */
using System;
using System.Xml;

internal partial class DrawingXmlWriter : BaseWriter
{
	/// <summary>
	/// Writes an outer record numbered by recordType, then one record numbered 1 for each "path"
	/// child. Each of those records holds the path's attribute block followed by its drawing
	/// commands.
	/// </summary>
	private void WritePaths(byte recordType, byte subType, XmlElement element)
	{
		XmlNodeList childNodes = element.ChildNodes;
		class121_0.method_138(recordType);
		// The count is written before any child record and is read directly from childNodes.Count.
		class121_0.method_48(childNodes.Count);
		foreach (XmlNode xmlNode in childNodes)
		{
			if (xmlNode.LocalName == "path")
			{
				class121_0.method_138(1);
				// Attribute values are written in the order the attributes appear in the source
				// element. Only the number written with each value ties it to an attribute name,
				// because the name itself is never written.
				class121_0.method_54(UnitConverter.ElementBeginMarker);
				XmlAttribute xmlAttribute;
				foreach (XmlAttribute item in xmlNode.Attributes)
				{
					xmlAttribute = item;
					string localName = xmlAttribute.LocalName;
					// The numbers used here are extrusionOk 0 and stroke 3, both converted by
					// vmethod_0, then h 2 and w 4 as integers. int.Parse throws on text that is
					// not a number and on values outside Int32, so "3000000000" fails.
					if (!(localName == "extrusionOk"))
					{
						if (!(localName == "fill"))
						{
							if (!(localName == "h"))
							{
								if (!(localName == "stroke"))
								{
									if (localName == "w")
									{
										class121_0.method_49(4, int.Parse(xmlAttribute.Value));
									}
								}
								else
								{
									class121_0.method_57(3, vmethod_0(xmlAttribute.Value));
								}
							}
							else
							{
								class121_0.method_49(2, int.Parse(xmlAttribute.Value));
							}
						}
						else if (xmlAttribute.Value == "none")
						{
							class121_0.method_54(1);
							class121_0.method_54(4);
						}
						else
						{
							class121_0.method_54(1);
							class121_0.method_54(5);
						}
					}
					else
					{
						class121_0.method_57(0, vmethod_0(xmlAttribute.Value));
					}
				}
				// The attribute block closes before the commands are written, so the commands
				// always follow the path's attribute values inside the same path record.
				class121_0.method_54(UnitConverter.ElementEndMarker);
				WritePathCommands((XmlElement)xmlNode);
				// Closes the per-path record that was opened with 1.
				class121_0.method_139();
			}
		}
		// Closes the outer record opened with recordType, which encloses every path record.
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 0 with the command count, then a record 0 wrapper for each child element, each
	/// holding one command record. The numbers are moveTo 1, lnTo 2, close 3 and arcTo 5.
	/// cubicBezTo and quadBezTo both go to WriteCurveTo, which writes 4 for three points and 6 for
	/// two.
	/// </summary>
	private void WritePathCommands(XmlElement element)
	{
		int count = element.ChildNodes.Count;
		class121_0.method_138(0);
		class121_0.method_48(count);
		foreach (XmlElement childNode in element.ChildNodes)
		{
			// The wrapper opens for every child before its name is checked. An unrecognised
			// command name therefore still yields an empty wrapper, and that child is included in
			// the count written above.
			class121_0.method_138(0);
			string localName = childNode.LocalName;
			if (!(localName == "moveTo"))
			{
				if (!(localName == "lnTo"))
				{
					if (!(localName == "cubicBezTo"))
					{
						if (!(localName == "close"))
						{
							if (!(localName == "arcTo"))
							{
								if (localName == "quadBezTo")
								{
									WriteCurveTo(childNode);
								}
							}
							else
							{
								WriteArcTo(childNode);
							}
						}
						else
						{
							// close carries no data: its record 3 is opened and closed with
							// nothing between, not even an attribute block.
							class121_0.method_138(3);
							class121_0.method_139();
						}
					}
					else
					{
						// Both curve kinds share WriteCurveTo, which chooses the record number
						// from the number of points, not from the element name.
						WriteCurveTo(childNode);
					}
				}
				else
				{
					WriteMoveOrLine(childNode, 2);
				}
			}
			else
			{
				WriteMoveOrLine(childNode, 1);
			}
			class121_0.method_139();
		}
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 5 with a single attribute block: wR 0, hR 1, stAng 2, swAng 3. The values are
	/// passed as text through method_79 without being parsed, so text that is not a number is not
	/// rejected here.
	/// </summary>
	private void WriteArcTo(XmlElement element)
	{
		class121_0.method_138(5);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		foreach (XmlAttribute attribute in element.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "wR"))
			{
				if (!(localName == "hR"))
				{
					if (!(localName == "stAng"))
					{
						if (localName == "swAng")
						{
							class121_0.method_79(3, attribute.Value);
						}
					}
					else
					{
						class121_0.method_79(2, attribute.Value);
					}
				}
				else
				{
					class121_0.method_79(1, attribute.Value);
				}
			}
			else
			{
				class121_0.method_79(0, attribute.Value);
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
	}

	/// <summary>
	/// commandType comes from WritePathCommands: 1 for moveTo and 2 for lnTo. Each "pt" child that
	/// has attributes writes its x as text under 0 and its y under 1. When there are several pt
	/// children, each pair is written in turn under the same numbers 0 and 1.
	/// </summary>
	private void WriteMoveOrLine(XmlElement element, byte commandType)
	{
		class121_0.method_138(commandType);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		foreach (XmlElement childNode in element.ChildNodes)
		{
			// Children that are not pt, and pt elements with no attributes, are skipped. A lone
			// bare pt therefore leaves the begin/end block empty.
			if (!(childNode.LocalName == "pt") || !childNode.HasAttributes)
			{
				continue;
			}
			foreach (XmlAttribute attribute in childNode.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "x"))
				{
					if (localName == "y")
					{
						class121_0.method_79(1, attribute.Value);
					}
				}
				else
				{
					class121_0.method_79(0, attribute.Value);
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
	}

	/// <summary>
	/// Branches on the child count. Two children give record 6, with the first point at 0/1 and the
	/// second at 2/3. Three children give record 4, with the points at 0/1, 2/3 and 4/5. For
	/// example, pt x="10" y="20" followed by pt x="30" y="40" writes record 6 holding (0,"10"),
	/// (1,"20"), (2,"30"), (3,"40"). Children are taken by position and cast to XmlElement, and
	/// their names are not checked.
	/// </summary>
	private void WriteCurveTo(XmlElement element)
	{
		if (element.ChildNodes.Count == 2)
		{
			class121_0.method_138(6);
			class121_0.method_54(UnitConverter.ElementBeginMarker);
			if (((XmlElement)element.ChildNodes[0]).HasAttributes)
			{
				foreach (XmlAttribute attribute in element.ChildNodes[0].Attributes)
				{
					string localName = attribute.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							class121_0.method_79(1, attribute.Value);
						}
					}
					else
					{
						class121_0.method_79(0, attribute.Value);
					}
				}
			}
			if (((XmlElement)element.ChildNodes[1]).HasAttributes)
			{
				foreach (XmlAttribute attribute2 in element.ChildNodes[1].Attributes)
				{
					string localName = attribute2.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							class121_0.method_79(3, attribute2.Value);
						}
					}
					else
					{
						class121_0.method_79(2, attribute2.Value);
					}
				}
			}
			class121_0.method_54(UnitConverter.ElementEndMarker);
			class121_0.method_139();
		}
		else
		{
			// Any other child count writes nothing here, which leaves the caller's wrapper empty.
			if (element.ChildNodes.Count != 3)
			{
				return;
			}
			class121_0.method_138(4);
			class121_0.method_54(UnitConverter.ElementBeginMarker);
			if (((XmlElement)element.ChildNodes[0]).HasAttributes)
			{
				foreach (XmlAttribute attribute3 in element.ChildNodes[0].Attributes)
				{
					string localName = attribute3.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							class121_0.method_79(1, attribute3.Value);
						}
					}
					else
					{
						class121_0.method_79(0, attribute3.Value);
					}
				}
			}
			if (((XmlElement)element.ChildNodes[1]).HasAttributes)
			{
				foreach (XmlAttribute attribute4 in element.ChildNodes[1].Attributes)
				{
					string localName = attribute4.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							class121_0.method_79(3, attribute4.Value);
						}
					}
					else
					{
						class121_0.method_79(2, attribute4.Value);
					}
				}
			}
			if (((XmlElement)element.ChildNodes[2]).HasAttributes)
			{
				foreach (XmlAttribute attribute5 in element.ChildNodes[2].Attributes)
				{
					string localName = attribute5.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							class121_0.method_79(5, attribute5.Value);
						}
					}
					else
					{
						class121_0.method_79(4, attribute5.Value);
					}
				}
			}
			class121_0.method_54(UnitConverter.ElementEndMarker);
			class121_0.method_139();
		}
	}

	/// <summary>
	/// Writes only an attribute block and opens no record of its own: l 0, t 1, b 2, r 3, all as
	/// text. Any enclosing record comes from the caller.
	/// </summary>
	private void WriteRect(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "l"))
				{
					if (!(localName == "t"))
					{
						if (!(localName == "b"))
						{
							if (localName == "r")
							{
								class121_0.method_79(3, attribute.Value);
							}
						}
						else
						{
							class121_0.method_79(2, attribute.Value);
						}
					}
					else
					{
						class121_0.method_79(1, attribute.Value);
					}
				}
				else
				{
					class121_0.method_79(0, attribute.Value);
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
	}

	/// <summary>
	/// Writes record 1 with prst as text under 0; unlike the camera preset, it is not turned into a
	/// code by a UnitConverter parser. After the attribute block closes, each avLst child is passed
	/// to method_106 with 0 and 1.
	/// </summary>
	private void WritePresetGeometry(XmlElement element)
	{
		class121_0.method_138(1);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "prst")
				{
					class121_0.method_79(0, attribute.Value);
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			if (childNode.LocalName == "avLst")
			{
				method_106(0, 1, (XmlElement)childNode);
			}
		}
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 1 with one wrapper for each recognised effect child, numbered by kind: blur 0,
	/// fillOverlay 1, glow 2, innerShdw 3, outerShdw 4, prstShdw 5, reflection 6, softEdge 7. Each
	/// wrapper holds that effect's own record, and unrecognised children get no wrapper.
	/// </summary>
	private void WriteEffectList(XmlElement element)
	{
		class121_0.method_138(1);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			string localName = childNode.LocalName;
			switch (localName)
			{
			case "blur":
				class121_0.method_138(0);
				WriteBlur((XmlElement)childNode);
				class121_0.method_139();
				break;
			case "glow":
				class121_0.method_138(2);
				WriteGlow((XmlElement)childNode);
				class121_0.method_139();
				break;
			case "fillOverlay":
				class121_0.method_138(1);
				WriteFillOverlay((XmlElement)childNode);
				class121_0.method_139();
				break;
			case "reflection":
				class121_0.method_138(6);
				WriteReflection((XmlElement)childNode);
				class121_0.method_139();
				break;
			// Outer and inner shadows both write inner record 7, so only the wrapper number, 4
			// here versus 3, tells them apart.
			case "outerShdw":
				class121_0.method_138(4);
				WriteOuterShadow((XmlElement)childNode);
				class121_0.method_139();
				break;
			case "innerShdw":
				class121_0.method_138(3);
				WriteInnerShadow((XmlElement)childNode);
				class121_0.method_139();
				break;
			case "prstShdw":
				class121_0.method_138(5);
				WritePresetShadow((XmlElement)childNode);
				class121_0.method_139();
				break;
			case "softEdge":
				class121_0.method_138(7);
				WriteSoftEdge((XmlElement)childNode);
				class121_0.method_139();
				break;
			}
		}
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 9 with rad as an integer under 0. Child elements are not read.
	/// </summary>
	private void WriteSoftEdge(XmlElement element)
	{
		class121_0.method_138(9);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "rad")
				{
					class121_0.method_49(0, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 8 with attribute numbers 0 to 13, one for each recognised attribute. algn is
	/// written as 0 followed by the code from UnitConverter.ParseAnchorPosition, rotWithShape goes
	/// through vmethod_0 under 13, and every other attribute is an int.Parse integer.
	/// </summary>
	private void WriteReflection(XmlElement element)
	{
		class121_0.method_138(8);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				switch (localName)
				{
				case "rotWithShape":
					class121_0.method_57(13, vmethod_0(attribute.Value));
					break;
				case "fadeDir":
					class121_0.method_49(7, int.Parse(attribute.Value));
					break;
				case "stA":
					class121_0.method_49(2, int.Parse(attribute.Value));
					break;
				case "endA":
					class121_0.method_49(3, int.Parse(attribute.Value));
					break;
				case "kx":
					class121_0.method_49(9, int.Parse(attribute.Value));
					break;
				case "dist":
					class121_0.method_49(8, int.Parse(attribute.Value));
					break;
				case "stPos":
					class121_0.method_49(4, int.Parse(attribute.Value));
					break;
				case "ky":
					class121_0.method_49(10, int.Parse(attribute.Value));
					break;
				case "sx":
					class121_0.method_49(11, int.Parse(attribute.Value));
					break;
				case "sy":
					class121_0.method_49(12, int.Parse(attribute.Value));
					break;
				case "algn":
					class121_0.method_54(0);
					class121_0.method_54(UnitConverter.ParseAnchorPosition(attribute.Value));
					break;
				case "endPos":
					class121_0.method_49(5, int.Parse(attribute.Value));
					break;
				case "blurRad":
					class121_0.method_49(1, int.Parse(attribute.Value));
					break;
				case "dir":
					class121_0.method_49(6, int.Parse(attribute.Value));
					break;
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 6 in this order: the attribute block, then a nested record 0 in which
	/// ColorElementWriter.smethod_1 writes color from this same element, then the closes for record
	/// 0 and record 6. prst is written as 0 followed by the ParseShadowPreset code, dir as integer
	/// 0 and dist as integer 1.
	/// </summary>
	private void WritePresetShadow(XmlElement element)
	{
		class121_0.method_138(6);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "dist"))
				{
					if (!(localName == "dir"))
					{
						if (localName == "prst")
						{
							class121_0.method_54(0);
							class121_0.method_54(UnitConverter.ParseShadowPreset(attribute.Value));
						}
					}
					else
					{
						class121_0.method_49(0, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(1, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_138(0);
		// class121_0 is passed by ref, so smethod_1 can reassign the shared field, and the closing
		// calls below use whatever the field holds afterwards.
		ColorElementWriter.smethod_1(ref class121_0, element);
		class121_0.method_139();
		class121_0.method_139();
	}

	/// <summary>
	/// Uses the same layout as the preset shadow, but as record 7. The numbers are algn 0 (written
	/// with its ParseAnchorPosition code), blurRad 1, dir 2, dist 3, kx 4, ky 5, sx 6, sy 7 and
	/// rotWithShape 8.
	/// </summary>
	private void WriteOuterShadow(XmlElement element)
	{
		class121_0.method_138(7);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				switch (localName)
				{
				case "rotWithShape":
					class121_0.method_57(8, vmethod_0(attribute.Value));
					break;
				case "algn":
					class121_0.method_54(0);
					class121_0.method_54(UnitConverter.ParseAnchorPosition(attribute.Value));
					break;
				case "kx":
					class121_0.method_49(4, int.Parse(attribute.Value));
					break;
				case "dist":
					class121_0.method_49(3, int.Parse(attribute.Value));
					break;
				case "ky":
					class121_0.method_49(5, int.Parse(attribute.Value));
					break;
				case "sx":
					class121_0.method_49(6, int.Parse(attribute.Value));
					break;
				case "sy":
					class121_0.method_49(7, int.Parse(attribute.Value));
					break;
				case "blurRad":
					class121_0.method_49(1, int.Parse(attribute.Value));
					break;
				case "dir":
					class121_0.method_49(2, int.Parse(attribute.Value));
					break;
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_138(0);
		ColorElementWriter.smethod_1(ref class121_0, element);
		class121_0.method_139();
		class121_0.method_139();
	}

	/// <summary>
	/// Also writes record 7, with its own numbering: dir 0, dist 1, blurRad 2. After the attribute
	/// block, a nested record 0 holds this element's color.
	/// </summary>
	private void WriteInnerShadow(XmlElement element)
	{
		class121_0.method_138(7);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "blurRad"))
				{
					if (!(localName == "dist"))
					{
						if (localName == "dir")
						{
							class121_0.method_49(0, int.Parse(attribute.Value));
						}
					}
					else
					{
						class121_0.method_49(1, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(2, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_138(0);
		ColorElementWriter.smethod_1(ref class121_0, element);
		class121_0.method_139();
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 2 with rad as an integer under 0, followed by a nested record 0 holding the
	/// color read from this element.
	/// </summary>
	private void WriteGlow(XmlElement element)
	{
		class121_0.method_138(2);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "rad")
				{
					class121_0.method_49(0, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_138(0);
		ColorElementWriter.smethod_1(ref class121_0, element);
		class121_0.method_139();
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 5 with rad as integer 0 and grow, converted by vmethod_0, under 1. No color
	/// record is written.
	/// </summary>
	private void WriteBlur(XmlElement element)
	{
		class121_0.method_138(5);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "rad"))
				{
					if (localName == "grow")
					{
						class121_0.method_57(1, vmethod_0(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(0, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 10 with blend written as 0 followed by the ParseBlendMode code. Once the
	/// attribute block closes, method_0 is called with 0, this element and WriteFill.
	/// </summary>
	private void WriteFillOverlay(XmlElement element)
	{
		class121_0.method_138(10);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "blend")
				{
					class121_0.method_54(0);
					class121_0.method_54(UnitConverter.ParseBlendMode(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_0(0, element, WriteFill);
		class121_0.method_139();
	}

	/// <summary>
	/// Writes record 24 with name as text under 0. For type it writes 1, then 0 when the value is
	/// exactly "sib" and 1 for any other value.
	/// </summary>
	private void WriteConnectionSite(XmlElement element)
	{
		class121_0.method_138(24);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "name"))
				{
					if (localName == "type")
					{
						class121_0.method_54(1);
						if (attribute.Value == "sib")
						{
							class121_0.method_54(0);
						}
						else
						{
							class121_0.method_54(1);
						}
					}
				}
				else
				{
					class121_0.method_79(0, attribute.Value);
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
	}

	/// <summary>
	/// Writes an empty attribute block, since no scene attributes are read, then passes the camera,
	/// lightRig and backdrop children to method_0 with 0, 1 and 2. It opens no record, so any
	/// enclosing record comes from the caller.
	/// </summary>
	private void WriteScene3D(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			string localName = childNode.LocalName;
			if (!(localName == "camera"))
			{
				if (!(localName == "lightRig"))
				{
					if (localName == "backdrop")
					{
						method_0(2, (XmlElement)childNode, WriteBackdrop);
					}
				}
				else
				{
					method_0(1, (XmlElement)childNode, WriteLightRig);
				}
			}
			else
			{
				method_0(0, (XmlElement)childNode, WriteCamera);
			}
		}
	}

	/// <summary>
	/// dir is written as 0 followed by its ParseAnchorPosition code, and rig as 1 followed by the
	/// ParseLightRig code. After the block closes, each rot child goes to method_0 with 0 and
	/// WriteRotation.
	/// </summary>
	private void WriteLightRig(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "dir"))
				{
					if (localName == "rig")
					{
						class121_0.method_54(1);
						class121_0.method_54(UnitConverter.ParseLightRig(attribute.Value));
					}
				}
				else
				{
					class121_0.method_54(0);
					class121_0.method_54(UnitConverter.ParseAnchorPosition(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			if (childNode.LocalName == "rot")
			{
				method_0(0, (XmlElement)childNode, WriteRotation);
			}
		}
	}

	/// <summary>
	/// prst is written as 0 followed by the ParseCameraPreset code, fov as integer 1 and zoom as
	/// integer 2. A rot child is then handled the same way as under the light rig.
	/// </summary>
	private void WriteCamera(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "prst"))
				{
					if (!(localName == "fov"))
					{
						if (localName == "zoom")
						{
							class121_0.method_49(2, int.Parse(attribute.Value));
						}
					}
					else
					{
						class121_0.method_49(1, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_54(0);
					class121_0.method_54(UnitConverter.ParseCameraPreset(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			if (childNode.LocalName == "rot")
			{
				method_0(0, (XmlElement)childNode, WriteRotation);
			}
		}
	}

	/// <summary>
	/// Writes an attribute block only: lat 0, lon 1, rev 2, all int.Parse integers.
	/// </summary>
	private void WriteRotation(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "lat"))
				{
					if (!(localName == "lon"))
					{
						if (localName == "rev")
						{
							class121_0.method_49(2, int.Parse(attribute.Value));
						}
					}
					else
					{
						class121_0.method_49(1, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(0, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
	}

	/// <summary>
	/// A single attribute block is shared by three kinds of child: anchor writes numbers 0 to 2,
	/// norm 3 to 5 and up 6 to 8. WriteAnchor, WriteNormal and WriteUp write no markers of their
	/// own and rely on this method for that framing.
	/// </summary>
	private void WriteBackdrop(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			string localName = childNode.LocalName;
			if (!(localName == "anchor"))
			{
				if (!(localName == "norm"))
				{
					if (localName == "up")
					{
						WriteUp((XmlElement)childNode);
					}
				}
				else
				{
					WriteNormal((XmlElement)childNode);
				}
			}
			else
			{
				WriteAnchor((XmlElement)childNode);
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
	}

	/// <summary>
	/// For example, norm dx="0" dy="0" dz="76200" writes the integers 0, 0 and 76200 under 3, 4 and
	/// 5. An element with no attributes writes nothing.
	/// </summary>
	private void WriteNormal(XmlElement element)
	{
		if (!element.HasAttributes)
		{
			return;
		}
		foreach (XmlAttribute attribute in element.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "dx"))
			{
				if (!(localName == "dy"))
				{
					if (localName == "dz")
					{
						class121_0.method_49(5, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(4, int.Parse(attribute.Value));
				}
			}
			else
			{
				class121_0.method_49(3, int.Parse(attribute.Value));
			}
		}
	}

	/// <summary>
	/// Same as WriteNormal, but the numbers shift to 6, 7 and 8.
	/// </summary>
	private void WriteUp(XmlElement element)
	{
		if (!element.HasAttributes)
		{
			return;
		}
		foreach (XmlAttribute attribute in element.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "dx"))
			{
				if (!(localName == "dy"))
				{
					if (localName == "dz")
					{
						class121_0.method_49(8, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(7, int.Parse(attribute.Value));
				}
			}
			else
			{
				class121_0.method_49(6, int.Parse(attribute.Value));
			}
		}
	}

	/// <summary>
	/// Writes x, y and z as integers under 0, 1 and 2, inside the block that WriteBackdrop opened.
	/// </summary>
	private void WriteAnchor(XmlElement element)
	{
		if (!element.HasAttributes)
		{
			return;
		}
		foreach (XmlAttribute attribute in element.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "x"))
			{
				if (!(localName == "y"))
				{
					if (localName == "z")
					{
						class121_0.method_49(2, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(1, int.Parse(attribute.Value));
				}
			}
			else
			{
				class121_0.method_49(0, int.Parse(attribute.Value));
			}
		}
	}

	/// <summary>
	/// The attribute block holds contourW 0, extrusionH 1, prstMaterial as 2 followed by its
	/// ParseMaterialPreset code, and z 3. After it, bevelT and bevelB go to method_0 with 0 and 1
	/// and WriteSizeAndPreset. extrusionClr and contourClr become records 2 and 3, filled by
	/// ColorElementWriter.smethod_1 from the child element.
	/// </summary>
	private void WriteShape3D(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "contourW"))
				{
					if (!(localName == "extrusionH"))
					{
						if (!(localName == "prstMaterial"))
						{
							if (localName == "z")
							{
								class121_0.method_49(3, int.Parse(attribute.Value));
							}
						}
						else
						{
							class121_0.method_54(2);
							class121_0.method_54(UnitConverter.ParseMaterialPreset(attribute.Value));
						}
					}
					else
					{
						class121_0.method_49(1, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(0, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		foreach (XmlNode childNode in element.ChildNodes)
		{
			string localName = childNode.LocalName;
			if (!(localName == "bevelT"))
			{
				if (!(localName == "bevelB"))
				{
					if (!(localName == "extrusionClr"))
					{
						if (localName == "contourClr")
						{
							class121_0.method_138(3);
							ColorElementWriter.smethod_1(ref class121_0, (XmlElement)childNode);
							class121_0.method_139();
						}
					}
					else
					{
						class121_0.method_138(2);
						ColorElementWriter.smethod_1(ref class121_0, (XmlElement)childNode);
						class121_0.method_139();
					}
				}
				else
				{
					method_0(1, (XmlElement)childNode, WriteSizeAndPreset);
				}
			}
			else
			{
				method_0(0, (XmlElement)childNode, WriteSizeAndPreset);
			}
		}
	}

	/// <summary>
	/// Used for both the top and bottom bevel, and writes an attribute block only: w 0, h 1, and
	/// prst as 2 followed by the ParseBevelType code.
	/// </summary>
	private void WriteSizeAndPreset(XmlElement element)
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "w"))
				{
					if (!(localName == "h"))
					{
						if (localName == "prst")
						{
							class121_0.method_54(2);
							class121_0.method_54(UnitConverter.ParseBevelType(attribute.Value));
						}
					}
					else
					{
						class121_0.method_49(1, int.Parse(attribute.Value));
					}
				}
				else
				{
					class121_0.method_49(0, int.Parse(attribute.Value));
				}
			}
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
	}
}
