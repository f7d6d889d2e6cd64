/*
 * Turns drawing XML into tagged binary properties on the shared buffer, and reads tagged records
 * back into XML attribute text. Writing starts at ProcessGraphicNodes, which passes drawing
 * children through ProcessDrawingElement to WriteAnchor or WriteInline. Those write the element's
 * attributes and then its children, and each nested element goes inside a WriteScope opened with
 * its own numeric tag. Reading goes the other way: ReadRecords and ReadValueRecords read record
 * headers from the buffer and call a handler delegate for each record, such as
 * WriteOffsetAttribute, which appends x or y attributes to the builder. Any record the handler
 * returns Unhandled for is skipped.
 */
using System;
using System.Collections.Generic;

internal partial class DrawingXmlWriter : BaseWriter
{
	/// <summary>
	/// Handles one record for ReadRecords. Types 0 and 1 scale the Int32 they read by
	/// UnitConverter.HundredthsOfDegreePerRevolution and drop the fraction when casting to long.
	/// Types 2 and 3 write the raw value. Any other type reads nothing and returns Unhandled, so
	/// the caller skips the record's bytes itself.
	/// </summary>
	internal int WriteOffsetAttribute(byte recordType, long length)
	{
		int result = ResultCodes.Success;
		switch (recordType)
		{
		default:
			result = ResultCodes.Unhandled;
			break;
		case 0:
		{
			long x = (long)((double)this.buffer.ReadInt32() * UnitConverter.HundredthsOfDegreePerRevolution);
			this.builder.Append(" x=\"" + x.ToString() + "\"");
			break;
		}
		case 1:
		{
			long y = (long)((double)this.buffer.ReadInt32() * UnitConverter.HundredthsOfDegreePerRevolution);
			this.builder.Append(" y=\"" + y.ToString() + "\"");
			break;
		}
		case 2:
		{
			long x = (long)this.buffer.ReadInt32();
			this.builder.Append(" x=\"" + x.ToString() + "\"");
			break;
		}
		case 3:
		{
			long y = (long)this.buffer.ReadInt32();
			this.builder.Append(" y=\"" + y.ToString() + "\"");
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Walks length bytes of records. Each record has a 5-byte header: a type byte and an Int32
	/// payload length. The header is read here, so the handler only consumes the payload. It
	/// returns the last handler result, and Success when length is 0 because the loop never runs.
	/// </summary>
	internal int ReadRecords(long length, DrawingXmlWriter.ChildRecordHandler handler)
	{
		int result = ResultCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte recordType = this.buffer.ReadByte();
			long recordLength = (long)this.buffer.ReadInt32();
			result = handler(recordType, recordLength);
			// Unhandled means the handler left the payload unread. SkipRecord moves past it so the
			// next header is read at the right offset.
			if (result == ResultCodes.Unhandled)
			{
				result = this.buffer.SkipRecord(recordLength);
				if (result != ResultCodes.Success)
				{
					return result;
				}
			}
			else if (result != ResultCodes.Success)
			{
				return result;
			}
			// Adds the header to the payload length. A record with a 12-byte payload moves
			// position by 17.
			position += recordLength + 5L;
		}
		return result;
	}

	/// <summary>
	/// Like ReadRecords, but the payload size comes from a kind byte rather than a stored length.
	/// The header is 2 bytes (type and kind), except for Bytes.
	/// </summary>
	internal int ReadValueRecords(long length, DrawingXmlWriter.ChildRecordHandler handler)
	{
		int result = ResultCodes.Success;
		long position = 0L;
		while (position < length)
		{
			byte recordType = this.buffer.ReadByte();
			ValueKind kind = (ValueKind)this.buffer.ReadByte();
			int headerSize = 2;
			int valueSize;
			switch (kind)
			{
			case ValueKind.None:
				valueSize = 0;
				break;
			case ValueKind.Byte:
				valueSize = 1;
				break;
			case ValueKind.Int16:
				valueSize = 2;
				break;
			case ValueKind.Int24:
				valueSize = 3;
				break;
			case ValueKind.Int32:
				valueSize = 4;
				break;
			case ValueKind.Double:
				valueSize = 8;
				break;
			// Bytes records carry their own Int32 length after the kind byte, so the header grows
			// from 2 to 6 bytes.
			case ValueKind.Bytes:
				valueSize = this.buffer.ReadInt32();
				headerSize = 6;
				break;
			case ValueKind.Int64:
				valueSize = 8;
				break;
			case ValueKind.DateTime:
				valueSize = 8;
				break;
			default:
				// An unknown kind gives no way to know how far to skip, so reading stops at once
				// and no handler is called.
				return ResultCodes.UnknownType;
			}
			result = handler(recordType, valueSize);
			if (result == ResultCodes.Unhandled)
			{
				// Unlike ReadRecords, an Unhandled value is skipped here and then counted as
				// Success. A handler that declines a value does not end the walk.
				this.buffer.SkipBytes(valueSize);
				result = ResultCodes.Success;
			}
			else if (result != ResultCodes.Success)
			{
				return result;
			}
			// Adds the payload and header. An Int32 value moves 4 + 2 = 6 bytes, and a 10-byte
			// Bytes value moves 10 + 6 = 16.
			position += (long)(valueSize + headerSize);
		}
		return result;
	}

	private void ProcessGraphicNodes(System.Xml.XmlNode node, bool contentOnly)
	{
		foreach (System.Xml.XmlNode child in node.ChildNodes)
		{
			// The name tested is that of node, the parent, not child. Every child of a node named
			// drawing goes to ProcessDrawingElement, and every child of an AlternateContent or
			// Choice node is recursed into.
			string localName = node.LocalName;
			if (!(localName == "AlternateContent"))
			{
				if (!(localName == "Choice"))
				{
					if (localName == "drawing")
					{
						this.ProcessDrawingElement(child, contentOnly);
					}
				}
				else
				{
					this.ProcessGraphicNodes(child, contentOnly);
				}
			}
			else
			{
				this.ProcessGraphicNodes(child, contentOnly);
			}
		}
	}

	private void ProcessDrawingElement(System.Xml.XmlNode node, bool contentOnly)
	{
		// The cast needs node to be an element. Only anchor and inline elements are written, and
		// anything else is ignored.
		System.Xml.XmlElement element = (System.Xml.XmlElement)node;
		string localName = element.LocalName;
		if (!(localName == "anchor"))
		{
			if (!(localName == "inline"))
			{
				return;
			}
			this.WriteInline(element, contentOnly);
		}
		else
		{
			this.WriteAnchor(element, contentOnly);
		}
	}

	private void WriteAnchor(System.Xml.XmlElement element, bool contentOnly)
	{
		// With contentOnly set, the kind flag and the anchor attributes are left out, and only the
		// graphic content reached through WriteAnchorChildren is written.
		if (!contentOnly)
		{
			// Byte property 0 marks the object kind: 1 here for anchor, 0 in WriteInline. The two
			// methods are otherwise the same.
			this.buffer.WriteByteProperty(0, 1);
			this.WriteAnchorAttributes(element);
		}
		this.WriteAnchorChildren(element, contentOnly);
	}

	private void WriteInline(System.Xml.XmlElement element, bool contentOnly)
	{
		if (!contentOnly)
		{
			this.buffer.WriteByteProperty(0, 0);
			this.WriteAnchorAttributes(element);
		}
		this.WriteAnchorChildren(element, contentOnly);
	}

	private void WriteAnchorAttributes(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				switch (attribute.LocalName)
				{
				case "relativeHeight":
				{
					// long.Parse lets values above int.MaxValue be read. Such values have
					// 2147483647 taken off before the cast, so 2147483650 is written as 3.
					long relativeHeight = long.Parse(attribute.Value);
					if (relativeHeight > 2147483647L)
					{
						relativeHeight -= 2147483647L;
					}
					this.buffer.WriteIntProperty(11, (int)relativeHeight);
					break;
				}
				case "behindDoc":
					this.buffer.WriteBoolProperty(3, this.ParseBoolean(attribute.Value));
					break;
				case "distR":
				{
					// These dist values are written as parsed. WriteWrapSquare multiplies its own
					// dist values by 36000 before writing.
					int distance = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(34, distance);
					break;
				}
				case "distB":
				{
					int distance = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(32, distance);
					break;
				}
				case "distL":
				{
					int distance = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(33, distance);
					break;
				}
				case "allowOverlap":
					this.buffer.WriteBoolProperty(2, this.ParseBoolean(attribute.Value));
					break;
				case "distT":
				{
					int distance = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(35, distance);
					break;
				}
				case "locked":
					this.buffer.WriteBoolProperty(10, this.ParseBoolean(attribute.Value));
					break;
				case "layoutInCell":
					this.buffer.WriteBoolProperty(9, this.ParseBoolean(attribute.Value));
					break;
				case "simplePos":
					this.buffer.WriteBoolProperty(12, this.ParseBoolean(attribute.Value));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each child is written in document order inside a scope whose tag names its kind. Every child
	/// except graphic is skipped when contentOnly is set, so graphic content is always written.
	/// </summary>
	private void WriteAnchorChildren(System.Xml.XmlNode node, bool contentOnly)
	{
		foreach (System.Xml.XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "positionH":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 15, 2))
					{
						this.WritePositionHorizontal((System.Xml.XmlElement)child);
					}
				}
				break;
			case "wrapThrough":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 20, 2))
					{
						this.WriteWrapThrough((System.Xml.XmlElement)child);
					}
				}
				break;
			case "docPr":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 31, 2))
					{
						this.WriteDocProperties((System.Xml.XmlElement)child);
					}
				}
				break;
			case "wrapTopAndBottom":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 22, 2))
					{
						this.WriteWrapTopAndBottom((System.Xml.XmlElement)child);
					}
				}
				break;
			case "cNvGraphicFramePr":
				// Only a graphicFrameLocks element that is the first child is written. Locks in
				// any later position are ignored.
				if (!contentOnly && child.ChildNodes.Count > 0 && child.ChildNodes[0].LocalName == "graphicFrameLocks")
				{
					using (new WriteScope(ref this.buffer, 30, 2))
					{
						this.WriteGraphicFrameLocks((System.Xml.XmlElement)child.ChildNodes[0]);
					}
				}
				break;
			case "wrapTight":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 21, 2))
					{
						// wrapTight is written with the same method as wrapThrough, under scope
						// tag 21 instead of 20.
						this.WriteWrapThrough((System.Xml.XmlElement)child);
					}
				}
				break;
			case "positionV":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 16, 2))
					{
						this.WritePositionVertical((System.Xml.XmlElement)child);
					}
				}
				break;
			case "extent":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 14, 2))
					{
						this.WriteExtent((System.Xml.XmlElement)child);
					}
				}
				break;
			case "effectExtent":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 13, 2))
					{
						this.WriteEffectExtent((System.Xml.XmlElement)child);
					}
				}
				break;
			case "wrapNone":
				if (!contentOnly)
				{
					// wrapNone has no content, so it is written as two raw bytes, tag 18 and 0,
					// rather than through a WriteScope.
					this.buffer.WriteByte(18);
					this.buffer.WriteByte(0);
				}
				break;
			case "wrapSquare":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 19, 2))
					{
						this.WriteWrapSquare((System.Xml.XmlElement)child);
					}
				}
				break;
			case "simplePos":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 17, 2))
					{
						this.WriteSimplePosition((System.Xml.XmlElement)child);
					}
				}
				break;
			case "sizeRelH":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 27, 2))
					{
						this.WriteHorizontalRelativeSize((System.Xml.XmlElement)child);
					}
				}
				break;
			case "sizeRelV":
				if (!contentOnly)
				{
					using (new WriteScope(ref this.buffer, 28, 2))
					{
						this.WriteVerticalRelativeSize((System.Xml.XmlElement)child);
					}
				}
				break;
			case "graphic":
				// Written whatever contentOnly is. This is the part of the drawing that
				// contentOnly keeps.
				this.ParseGraphicData((System.Xml.XmlElement)child);
				break;
			}
		}
	}

	private void WriteHorizontalRelativeSize(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "relativeFrom")
				{
					this.buffer.WriteByteProperty(0, UnitConverter.ParseHorizontalRelativeTo(attribute.Value));
				}
			}
		}
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "pctWidth")
			{
				// The text is in thousandths of a percent, so 50000 is written as 50.0. int.Parse
				// throws on non-integer text.
				double percent = (double)int.Parse(child.InnerText) / 1000.0;
				this.buffer.WriteDoubleProperty(1, percent);
			}
		}
	}

	private void WriteVerticalRelativeSize(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "relativeFrom")
				{
					this.buffer.WriteByteProperty(0, UnitConverter.ParseVerticalRelativeTo(attribute.Value));
				}
			}
		}
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "pctHeight")
			{
				double percent = (double)int.Parse(child.InnerText) / 1000.0;
				this.buffer.WriteDoubleProperty(1, percent);
			}
		}
	}

	private void WriteWrapTopAndBottom(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "distB"))
				{
					if (localName == "distT")
					{
						// distT goes to property 3 and distB to property 4. Any other attribute is
						// ignored.
						int distanceTop = int.Parse(attribute.Value);
						this.buffer.WriteIntProperty(3, distanceTop);
					}
				}
				else
				{
					int distanceBottom = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(4, distanceBottom);
				}
			}
		}
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "effectExtent")
			{
				// A nested effectExtent is written in a scope tagged 2, which holds the properties
				// WriteEffectExtent writes.
				using (new WriteScope(ref this.buffer, 2, 2))
				{
					this.WriteEffectExtent((System.Xml.XmlElement)child);
				}
			}
		}
	}

	private void WriteWrapThrough(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "distL"))
				{
					if (localName == "distR")
					{
						// distL is written as property 4 and distR as property 5, with values
						// unscaled. Other attributes are ignored.
						int distanceRight = int.Parse(attribute.Value);
						this.buffer.WriteIntProperty(5, distanceRight);
					}
				}
				else
				{
					int distanceLeft = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(4, distanceLeft);
				}
			}
		}
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "wrapPolygon")
			{
				// Each wrapPolygon child is written in its own scope tagged 3.
				using (new WriteScope(ref this.buffer, 3, 2))
				{
					this.WritePolygon((System.Xml.XmlElement)child);
				}
			}
		}
	}

	private void WritePolygon(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "edited")
				{
					this.buffer.WriteBoolProperty(0, this.ParseBoolean(attribute.Value));
				}
			}
		}
		// Points are written in document order. The start point goes in a scope tagged 1 and each
		// lineTo in a scope tagged 3, so the reader can tell where the path starts.
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			if (!(localName == "start"))
			{
				if (localName == "lineTo")
				{
					using (new WriteScope(ref this.buffer, 3, 2))
					{
						this.WritePoint((System.Xml.XmlElement)child);
					}
				}
			}
			else
			{
				using (new WriteScope(ref this.buffer, 1, 2))
				{
					this.WritePoint((System.Xml.XmlElement)child);
				}
			}
		}
	}

	private void WritePoint(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "x"))
				{
					if (localName == "y")
					{
						// Multiplies by EmuPerPoint in double and truncates back to int. Results
						// beyond int range are not checked.
						this.buffer.WriteIntProperty(3, (int)((double)int.Parse(attribute.Value) * EmuPerPoint));
					}
				}
				else
				{
					this.buffer.WriteIntProperty(2, (int)((double)int.Parse(attribute.Value) * EmuPerPoint));
				}
			}
		}
	}

	private void WriteGraphicFrameLocks(System.Xml.XmlElement element)
	{
		// Each recognised lock attribute maps to its own bool property: noChangeAspect 0,
		// noDrilldown 1, noGrp 2, noMove 3, noResize 4, noSelect 5. Other attributes are ignored.
		foreach (System.Xml.XmlAttribute attribute in element.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "noChangeAspect"))
			{
				if (!(localName == "noGrp"))
				{
					if (!(localName == "noMove"))
					{
						if (!(localName == "noResize"))
						{
							if (!(localName == "noDrilldown"))
							{
								if (localName == "noSelect")
								{
									this.buffer.WriteBoolProperty(5, this.ParseBoolean(attribute.Value));
								}
							}
							else
							{
								this.buffer.WriteBoolProperty(1, this.ParseBoolean(attribute.Value));
							}
						}
						else
						{
							this.buffer.WriteBoolProperty(4, this.ParseBoolean(attribute.Value));
						}
					}
					else
					{
						this.buffer.WriteBoolProperty(3, this.ParseBoolean(attribute.Value));
					}
				}
				else
				{
					this.buffer.WriteBoolProperty(2, this.ParseBoolean(attribute.Value));
				}
			}
			else
			{
				this.buffer.WriteBoolProperty(0, this.ParseBoolean(attribute.Value));
			}
		}
	}

	private void WriteDocProperties(System.Xml.XmlElement element)
	{
		foreach (System.Xml.XmlAttribute attribute in element.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "id"))
			{
				if (!(localName == "name"))
				{
					if (!(localName == "hidden"))
					{
						if (!(localName == "title"))
						{
							if (localName == "descr")
							{
								this.buffer.WriteStringProperty(4, attribute.Value);
							}
						}
						else
						{
							// Every ampersand is taken out of the title before writing, so "A&B"
							// is written as "AB".
							this.buffer.WriteStringProperty((byte)3, (attribute.Value != null) ? attribute.Value.Replace("&", "") : "");
						}
					}
					else
					{
						// hidden is written as a bare Boolean inside a scope tagged 2, not as a
						// bool property.
						using (new WriteScope(ref this.buffer, 2, 0))
						{
							this.buffer.WriteBoolean(this.ParseBoolean(attribute.Value));
						}
					}
				}
				else
				{
					this.buffer.WriteStringProperty(1, attribute.Value);
				}
			}
			else
			{
				using (new WriteScope(ref this.buffer, 0, 0))
				{
					// Convert.ToInt32 throws if the id text is not a number that fits in an Int32.
					this.buffer.WriteInt32(Convert.ToInt32(attribute.Value));
				}
			}
		}
	}

	private void WriteWrapSquare(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "wrapText"))
				{
					if (!(localName == "distB"))
					{
						if (!(localName == "distL"))
						{
							if (!(localName == "distR"))
							{
								if (localName == "distT")
								{
									int distanceTop = int.Parse(attribute.Value);
									// Values are multiplied by 36000 before writing, so 2 becomes
									// 72000. Any value above 59652 goes past int range.
									this.buffer.WriteIntProperty(35, 36000 * distanceTop);
								}
							}
							else
							{
								int distanceRight = int.Parse(attribute.Value);
								this.buffer.WriteIntProperty(34, 36000 * distanceRight);
							}
						}
						else
						{
							int distanceLeft = int.Parse(attribute.Value);
							this.buffer.WriteIntProperty(33, 36000 * distanceLeft);
						}
					}
					else
					{
						int distanceBottom = int.Parse(attribute.Value);
						this.buffer.WriteIntProperty(32, 36000 * distanceBottom);
					}
				}
				else
				{
					this.buffer.WriteByteProperty(4, UnitConverter.ParseWrapText(attribute.Value));
				}
			}
		}
		// Effect extents are read only when the first child is an effectExtents wrapper. Each
		// effectExtent inside it gets its own scope tagged 5.
		if (element.ChildNodes.Count > 0 && element.ChildNodes[0].LocalName == "effectExtents")
		{
			foreach (System.Xml.XmlNode child in element.ChildNodes[0].ChildNodes)
			{
				if (child.LocalName == "effectExtent")
				{
					using (new WriteScope(ref this.buffer, 5, 2))
					{
						this.WriteEffectExtent((System.Xml.XmlElement)child);
					}
				}
			}
		}
	}

	private void WriteEffectExtent(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				// Sides map to l 4, t 5, r 6 and b 7. Values are written as parsed, without
				// scaling.
				if (!(localName == "l"))
				{
					if (!(localName == "t"))
					{
						if (!(localName == "r"))
						{
							if (localName == "b")
							{
								this.buffer.WriteIntProperty(7, int.Parse(attribute.Value));
							}
						}
						else
						{
							this.buffer.WriteIntProperty(6, int.Parse(attribute.Value));
						}
					}
					else
					{
						this.buffer.WriteIntProperty(5, int.Parse(attribute.Value));
					}
				}
				else
				{
					this.buffer.WriteIntProperty(4, int.Parse(attribute.Value));
				}
			}
		}
	}

	private void WriteExtent(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				// cx goes to property 2 and cy to property 3, written unscaled.
				if (!(localName == "cx"))
				{
					if (localName == "cy")
					{
						this.buffer.WriteIntProperty(3, int.Parse(attribute.Value));
					}
				}
				else
				{
					this.buffer.WriteIntProperty(2, int.Parse(attribute.Value));
				}
			}
		}
	}

	private void WritePositionHorizontal(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "relativeFrom")
				{
					this.buffer.WriteByteProperty(0, UnitConverter.ParseHorizontalRelativeFrom(attribute.Value));
				}
			}
		}
		// The values are parsed from InnerXml, so the element must hold plain text. align becomes
		// a byte, posOffset an int, and the percentage offset a double parsed with the current
		// culture.
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			if (!(localName == "align"))
			{
				if (!(localName == "posOffset"))
				{
					if (localName == "pctPosHOffset")
					{
						this.buffer.WriteDoubleProperty(3, double.Parse(child.InnerXml));
					}
				}
				else
				{
					this.buffer.WriteIntProperty(4, int.Parse(child.InnerXml));
				}
			}
			else
			{
				this.buffer.WriteByteProperty(1, UnitConverter.ParseHorizontalAlignment(child.InnerXml));
			}
		}
	}

	private void WritePositionVertical(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "relativeFrom")
				{
					this.buffer.WriteByteProperty(0, UnitConverter.ParseVerticalRelativeFrom(attribute.Value));
				}
			}
		}
		// Same layout as the horizontal case: relativeFrom 0, align 1, percentage offset 3,
		// posOffset 4.
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			if (!(localName == "align"))
			{
				if (!(localName == "posOffset"))
				{
					if (localName == "pctPosVOffset")
					{
						this.buffer.WriteDoubleProperty(3, double.Parse(child.InnerXml));
					}
				}
				else
				{
					this.buffer.WriteIntProperty(4, int.Parse(child.InnerXml));
				}
			}
			else
			{
				this.buffer.WriteByteProperty(1, UnitConverter.ParseVerticalAlignment(child.InnerXml));
			}
		}
	}

	private void WriteSimplePosition(System.Xml.XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (System.Xml.XmlAttribute attribute in element.Attributes)
			{
				string localName = attribute.LocalName;
				if (!(localName == "x"))
				{
					if (localName == "y")
					{
						// Coordinates are multiplied by 36000, so x="3" is written as 108000.
						int y = int.Parse(attribute.Value);
						this.buffer.WriteIntProperty(3, 36000 * y);
					}
				}
				else
				{
					int x = int.Parse(attribute.Value);
					this.buffer.WriteIntProperty(2, 36000 * x);
				}
			}
		}
	}

	/// <summary>
	/// wsp, pic, wgp and wpc children are each wrapped in a scope tagged 1 with nested elements 0
	/// and 1. chart children use a scope tagged 25.
	/// </summary>
	private void WriteGroupContent(System.Xml.XmlElement element)
	{
		bool isGroup = false;
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			if (!(localName == "wsp"))
			{
				if (!(localName == "pic"))
				{
					if (!(localName == "wgp"))
					{
						if (!(localName == "chart"))
						{
							if (!(localName == "wpc"))
							{
								// The first unrecognised child with the wpg prefix stops the loop,
								// and the whole element is then written as one group shape.
								// Children handled before it are already in the buffer.
								if (child.Prefix == "wpg")
								{
									isGroup = true;
								}
							}
							else
							{
								using (new WriteScope(ref this.buffer, 1, 2))
								{
									this.buffer.BeginElement(0);
									this.buffer.BeginElement(1);
									this.WriteGroupShape((System.Xml.XmlElement)child);
									this.buffer.EndElement();
									this.buffer.EndElement();
								}
							}
						}
						else
						{
							using (new WriteScope(ref this.buffer, 25, 2))
							{
								this.WriteChart((System.Xml.XmlElement)child);
							}
						}
					}
					else
					{
						using (new WriteScope(ref this.buffer, 1, 2))
						{
							this.buffer.BeginElement(0);
							this.buffer.BeginElement(1);
							this.WriteGroupShape((System.Xml.XmlElement)child);
							this.buffer.EndElement();
							this.buffer.EndElement();
						}
					}
				}
				else
				{
					using (new WriteScope(ref this.buffer, 1, 2))
					{
						this.buffer.BeginElement(0);
						this.buffer.BeginElement(1);
						this.WritePicture((System.Xml.XmlElement)child);
						this.buffer.EndElement();
						this.buffer.EndElement();
					}
				}
			}
			else
			{
				using (new WriteScope(ref this.buffer, 1, 2))
				{
					this.buffer.BeginElement(0);
					this.buffer.BeginElement(1);
					this.WriteShape((System.Xml.XmlElement)child);
					this.buffer.EndElement();
					this.buffer.EndElement();
				}
			}
			if (isGroup)
			{
				break;
			}
		}
		if (isGroup)
		{
			using (new WriteScope(ref this.buffer, 1, 2))
			{
				this.buffer.BeginElement(0);
				this.buffer.BeginElement(1);
				this.WriteGroupShape(element);
				this.buffer.EndElement();
				this.buffer.EndElement();
			}
		}
	}

	private void WriteChart(System.Xml.XmlElement element)
	{
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "chartSpace")
			{
				// A new ChartWriter is used for each chartSpace child, and it writes into the same
				// buffer passed by ref.
				new ChartWriter().Write(child, ref this.buffer);
			}
		}
	}

	private void WriteGroupShape(System.Xml.XmlElement element)
	{
		// Element 4 encloses the group. The non-visual and shape properties are written as they
		// are met, while member shapes are held back so their count can go before them.
		this.buffer.BeginElement(4);
		List<System.Xml.XmlElement> members = new List<System.Xml.XmlElement>();
		foreach (System.Xml.XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			if (!(localName == "nvGrpSpPr"))
			{
				if (!(localName == "grpSpPr"))
				{
					if (localName == "wsp" || localName == "pic" || localName == "grpSp")
					{
						// Only wsp, pic and grpSp children become members. Nested grpSp members
						// are written by calling this method again.
						members.Add((System.Xml.XmlElement)child);
					}
				}
				else
				{
					this.WriteChildElement(1, (System.Xml.XmlElement)child, new DrawingXmlWriter.ElementHandler(this.WriteGroupShapeProperties));
				}
			}
			else
			{
				this.WriteChildElement(0, (System.Xml.XmlElement)child, new DrawingXmlWriter.ElementHandler(this.WriteNonVisualProps));
			}
		}
		this.buffer.BeginElement(2);
		// The count comes before the members and each member sits in its own element 0, so a
		// reader knows how many to expect. The last two EndElement calls close element 2 and then
		// element 4.
		this.buffer.WriteInt32(members.Count);
		for (int i = 0; i < members.Count; i++)
		{
			this.buffer.BeginElement(0);
			if (members[i].LocalName == "wsp")
			{
				this.WriteShape(members[i]);
			}
			else if (members[i].LocalName == "pic")
			{
				this.WritePicture(members[i]);
			}
			else if (members[i].LocalName == "grpSp")
			{
				this.WriteGroupShape(members[i]);
			}
			this.buffer.EndElement();
		}
		this.buffer.EndElement();
		this.buffer.EndElement();
	}

	private void WriteNonVisualProps(System.Xml.XmlElement element)
	{
		// The element is serialized on its own by DataSerializer, and the resulting bytes are
		// inserted into the buffer at its current position.
		DataSerializer serializer = new DataSerializer();
		serializer.Serialize(element);
		byte[] data = serializer.ToArray();
		long start = this.buffer.GetPosition();
		this.buffer.InsertBytes(ref start, data);
	}
}
