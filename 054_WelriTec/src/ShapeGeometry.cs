/*
 * Holds a shape's geometry in one of two forms. A preset is reduced to a name and its adjust
 * values, while a custom geometry is made of adjust values, guides, adjust handles, connection
 * sites, paths and a rectangle. ReadXml, ToXml and ToBytes take the preset route when string_0
 * equals prstGeom and the custom route otherwise; ReadBinary instead takes the form from the
 * stream and sets string_0 only for a preset. Readers append to lists created at construction and
 * never clear them, so reading twice into one object accumulates items. The binary sections 0 to 5
 * that WriteCustomGeometry emits are the same ones ReadBinary dispatches on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

internal class ShapeGeometry : ElementBase
{
	internal string PresetName;

	internal GeometryRect Rect;

	/// <summary>
	/// AdjustValues is filled from avLst in both forms, while the other lists are filled only for
	/// custom geometry.
	/// </summary>
	internal System.Collections.Generic.List<Guide> AdjustValues = new System.Collections.Generic.List<Guide>();

	internal System.Collections.Generic.List<Guide> Guides = new System.Collections.Generic.List<Guide>();

	internal System.Collections.Generic.List<AdjustHandle> AdjustHandles = new System.Collections.Generic.List<AdjustHandle>();

	internal System.Collections.Generic.List<ConnectionSite> Connections = new System.Collections.Generic.List<ConnectionSite>();

	internal System.Collections.Generic.List<GeometryPath> Paths = new System.Collections.Generic.List<GeometryPath>();

	internal ShapeGeometry()
	{
	}

	internal ShapeGeometry(string tagName)
		: base(tagName)
	{
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		// The node is cast to XmlElement on either route, so callers must pass an element.
		if ("prstGeom" == this.string_0)
		{
			this.ReadPresetGeometry((XmlElement)node);
			return;
		}
		this.ReadCustomGeometry((XmlElement)node);
	}

	private void ReadPresetGeometry(XmlElement element)
	{
		if (element.HasAttributes)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.LocalName == "prst")
				{
					this.PresetName = attribute.Value;
				}
			}
		}
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "avLst")
			{
				// Checks like this one only matter if a list field was set to null after
				// construction, since every list starts non-null.
				if (this.AdjustValues == null)
				{
					this.AdjustValues = new System.Collections.Generic.List<Guide>();
				}
				this.ReadGuideList((XmlElement)child, this.AdjustValues);
			}
		}
	}

	private void ReadCustomGeometry(XmlElement element)
	{
		foreach (XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			// Children are dispatched by local name and unknown names are ignored. A list element
			// that appears twice appends to the same target.
			if (!(localName == "avLst"))
			{
				if (!(localName == "gdLst"))
				{
					if (!(localName == "ahLst"))
					{
						if (!(localName == "cxnLst"))
						{
							if (!(localName == "pathLst"))
							{
								if (localName == "rect")
								{
									// A later rect child replaces an earlier one, because each one
									// creates a fresh GeometryRect.
									this.Rect = new GeometryRect("a:rect");
									this.ReadRect((XmlElement)child);
								}
							}
							else
							{
								if (this.Paths == null)
								{
									this.Paths = new System.Collections.Generic.List<GeometryPath>();
								}
								this.ReadPathList((XmlElement)child);
							}
						}
						else
						{
							if (this.Connections == null)
							{
								this.Connections = new System.Collections.Generic.List<ConnectionSite>();
							}
							this.ReadConnectionList((XmlElement)child);
						}
					}
					else
					{
						if (this.AdjustHandles == null)
						{
							this.AdjustHandles = new System.Collections.Generic.List<AdjustHandle>();
						}
						this.ReadAdjustHandleList((XmlElement)child);
					}
				}
				else
				{
					if (this.Guides == null)
					{
						this.Guides = new System.Collections.Generic.List<Guide>();
					}
					this.ReadGuideList((XmlElement)child, this.Guides);
				}
			}
			else
			{
				if (this.AdjustValues == null)
				{
					this.AdjustValues = new System.Collections.Generic.List<Guide>();
				}
				this.ReadGuideList((XmlElement)child, this.AdjustValues);
			}
		}
	}

	private void ReadGuideList(XmlElement element, System.Collections.Generic.List<Guide> target)
	{
		foreach (XmlNode child in element.ChildNodes)
		{
			// Only gd children count. Each is read into a new Guide with the default tag a:gd and
			// appended to the list the caller passes.
			if (child.LocalName == "gd")
			{
				Guide guide = new Guide();
				guide.ReadXml(child);
				target.Add(guide);
			}
		}
	}

	private void ReadAdjustHandleList(XmlElement element)
	{
		foreach (XmlNode child in element.ChildNodes)
		{
			string localName = child.LocalName;
			if (!(localName == "ahPolar"))
			{
				if (localName == "ahXY")
				{
					// The tag name is built from the child's own prefix, so an ahXY under prefix a
					// becomes a:ahXY. Children with other names are ignored.
					AdjustHandle handle = new AdjustHandle(child.Prefix + ":ahXY");
					handle.ReadXml(child);
					this.AdjustHandles.Add(handle);
				}
			}
			else
			{
				AdjustHandle handle = new AdjustHandle(child.Prefix + ":ahPolar");
				handle.ReadXml(child);
				this.AdjustHandles.Add(handle);
			}
		}
	}

	private void ReadConnectionList(XmlElement element)
	{
		foreach (XmlNode child in element.ChildNodes)
		{
			// A site is added only for cxn children; other nodes are skipped.
			ConnectionSite connection = new ConnectionSite();
			if (child.LocalName == "cxn")
			{
				connection.ReadXml(child);
				this.Connections.Add(connection);
			}
		}
	}

	private void ReadPathList(XmlElement element)
	{
		// Only element children are visited, so non-element nodes such as comments are skipped.
		foreach (XmlElement pathElement in element.ChildNodes.OfType<XmlElement>())
		{
			if (pathElement.LocalName == "path")
			{
				GeometryPath path = new GeometryPath();
				// The w attribute goes to nullable_3 and h to nullable_1 through int.Parse, which
				// throws FormatException or OverflowException on text that is not an int.
				// extrusionOk and stroke go through vmethod_0 into nullable_0 and nullable_2, and
				// fill becomes a FillSpec.
				foreach (XmlAttribute attribute in pathElement.Attributes)
				{
					string localName = attribute.LocalName;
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
										path.nullable_3 = new int?(int.Parse(attribute.Value));
									}
								}
								else
								{
									path.nullable_2 = new bool?(this.vmethod_0(attribute.Value));
								}
							}
							else
							{
								path.nullable_1 = new int?(int.Parse(attribute.Value));
							}
						}
						else
						{
							path.class185_0 = new FillSpec(attribute.Value);
						}
					}
					else
					{
						path.nullable_0 = new bool?(this.vmethod_0(attribute.Value));
					}
				}
				// list_0 is replaced for each path, and commands keep their document order. An
				// element whose name matches none of the six commands leaves command null and is
				// not added.
				path.list_0 = new System.Collections.Generic.List<SerializableNode>();
				foreach (XmlElement commandElement in pathElement.ChildNodes.OfType<XmlElement>())
				{
					SerializableNode command = null;
					string commandName = commandElement.LocalName;
					if (!(commandName == "moveTo"))
					{
						if (!(commandName == "lnTo"))
						{
							if (!(commandName == "cubicBezTo"))
							{
								if (!(commandName == "close"))
								{
									if (!(commandName == "arcTo"))
									{
										if (commandName == "quadBezTo")
										{
											command = new QuadBezierCommand();
											command.ReadXml(commandElement);
										}
									}
									else
									{
										command = new ArcToCommand();
										command.ReadXml(commandElement);
									}
								}
								else
								{
									command = new CloseCommand();
									command.ReadXml(commandElement);
								}
							}
							else
							{
								command = new CubicBezierCommand();
								command.ReadXml(commandElement);
							}
						}
						else
						{
							command = new LineToCommand();
							command.ReadXml(commandElement);
						}
					}
					else
					{
						command = new MoveToCommand();
						command.ReadXml(commandElement);
					}
					if (command != null)
					{
						path.list_0.Add(command);
					}
				}
				// A path is added even when it holds no recognised commands, so an empty path
				// element still produces a GeometryPath.
				this.Paths.Add(path);
			}
		}
	}

	private void ReadRect(XmlElement element)
	{
		// The l, t, b and r attributes go to string_4, string_2, string_3 and string_5. ReadBinary
		// uses the same mapping, with its fields 0 to 3 in the order l, t, r, b.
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
								this.Rect.string_5 = attribute.Value;
							}
						}
						else
						{
							this.Rect.string_3 = attribute.Value;
						}
					}
					else
					{
						this.Rect.string_2 = attribute.Value;
					}
				}
				else
				{
					this.Rect.string_4 = attribute.Value;
				}
			}
		}
	}

	internal override string ToXml(string tagName)
	{
		// The element name comes from the branch, either a:prstGeom or a:custGeom, and the result
		// is the builder's whole text.
		if ("prstGeom" == this.string_0)
		{
			this.AppendPresetGeometryXml();
		}
		else
		{
			this.AppendCustomGeometryXml();
		}
		return base.stringBuilder_0.ToString();
	}

	internal override byte[] ToBytes()
	{
		if ("prstGeom" == this.string_0)
		{
			this.WritePresetGeometry();
		}
		else
		{
			this.WriteCustomGeometry();
		}
		return base.class121_0.method_121();
	}

	private void WriteCustomGeometry()
	{
		// The leading 2 is the top-level tag that ReadBinary tests for custom geometry. Sections 0
		// to 5 here match its cases in order: adjust values, guides, handles, connections, paths,
		// then the rectangle.
		base.class121_0.method_138(2);
		this.method_9<Guide>(0, 1, this.AdjustValues);
		this.method_9<Guide>(1, 1, this.Guides);
		this.method_9<AdjustHandle>(2, 1, this.AdjustHandles);
		this.method_9<ConnectionSite>(3, 1, this.Connections);
		this.method_9<GeometryPath>(4, 1, this.Paths);
		this.method_10(5, this.Rect);
		base.class121_0.method_139();
	}

	private void WritePresetGeometry()
	{
		// The leading 1 selects ReadBinary's preset branch. The preset name goes in a small record
		// under field 0, followed by the adjust values as section 0.
		base.class121_0.method_138(1);
		base.class121_0.method_54(UnitConverter.ElementBeginMarker);
		base.class121_0.method_79(0, this.PresetName);
		base.class121_0.method_54(UnitConverter.ElementEndMarker);
		this.method_9<Guide>(0, 1, this.AdjustValues);
		base.class121_0.method_139();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		// string_1 is set to a before any reading, whichever form the stream holds.
		this.string_1 = "a";
		// The body is decoded only while method_116 returns less than end. Otherwise string_0
		// keeps its value and only the final method_90 call runs.
		long end = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
		if (stream.method_116() < end)
		{
			byte tag = stream.method_93();
			// A top-level tag of 1 means preset and 2 means custom; any other tag decodes nothing.
			if (1 == (int)tag)
			{
				long presetEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
				stream.method_92(1L);
				this.string_0 = "prstGeom";
				// Only field 0, the preset name, is stored from this record.
				while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
				{
					if (tag == 0)
					{
						this.PresetName = stream.method_108();
					}
				}
				// After the name record, only section 0 contributes, and its guides become
				// AdjustValues.
				while (stream.method_116() < presetEnd)
				{
					if (stream.method_93() == 0)
					{
						// Every list section shares the same frame. Its end is method_116 plus the
						// value read by method_99 plus 4, followed by a 32-bit item count and the
						// items. The section then ends with a call to method_90, so the next
						// section tag is read from that end.
						long listEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						long count = (long)((ulong)stream.method_98());
						for (long i = 0L; i < count; i += 1L)
						{
							// One byte is skipped before each guide, and Guide.ReadBinary then
							// skips five more itself.
							stream.method_92(1L);
							Guide guide = new Guide();
							guide.ReadBinary(stream);
							this.AdjustValues.Add(guide);
						}
						stream.method_90(listEnd);
					}
				}
			}
			else if (2 == (int)tag)
			{
				// This branch does not assign string_0, so the form ToXml and ToBytes later choose
				// depends on what string_0 already held.
				long customEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
				while (stream.method_116() < customEnd)
				{
					switch (stream.method_93())
					{
					case 0:
					{
						long listEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						long count = (long)((ulong)stream.method_98());
						for (long i = 0L; i < count; i += 1L)
						{
							stream.method_92(1L);
							Guide guide = new Guide();
							guide.ReadBinary(stream);
							this.AdjustValues.Add(guide);
						}
						stream.method_90(listEnd);
						break;
					}
					case 1:
					{
						long listEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						long count = (long)((ulong)stream.method_98());
						for (long i = 0L; i < count; i += 1L)
						{
							stream.method_92(1L);
							Guide guide = new Guide();
							guide.ReadBinary(stream);
							this.Guides.Add(guide);
						}
						stream.method_90(listEnd);
						break;
					}
					case 2:
					{
						long listEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						long count = (long)((ulong)stream.method_98());
						for (long i = 0L; i < count; i += 1L)
						{
							// Handles are decoded inline using AdjustHandle.ReadBinary's layout:
							// one byte and then four are skipped, a kind byte follows where only 1
							// means polar, five more bytes are skipped, and fields 0 to 7 follow
							// with the same numbering. Unlike AdjustHandle.ReadBinary, which folds
							// all records into one object, each record here produces its own
							// AdjustHandle.
							stream.method_93();
							stream.method_92(4L);
							byte handleKind = stream.method_93();
							stream.method_92(5L);
							AdjustHandle handle = null;
							if (1 == (int)handleKind)
							{
								handle = new AdjustHandle("a:ahPolar");
								byte field;
								while ((field = stream.method_93()) != UnitConverter.ElementEndMarker)
								{
									switch (field)
									{
									case 0:
										handle.PosX = stream.method_108();
										break;
									case 1:
										handle.PosY = stream.method_108();
										break;
									case 2:
										handle.GuideRefAngle = stream.method_108();
										break;
									case 3:
										handle.GuideRefRadius = stream.method_108();
										break;
									case 4:
										handle.MaxAngle = stream.method_108();
										break;
									case 5:
										handle.MaxRadius = stream.method_108();
										break;
									case 6:
										handle.MinAngle = stream.method_108();
										break;
									case 7:
										handle.MinRadius = stream.method_108();
										break;
									}
								}
								this.AdjustHandles.Add(handle);
							}
							else
							{
								handle = new AdjustHandle("a:ahXY");
								byte field;
								while ((field = stream.method_93()) != UnitConverter.ElementEndMarker)
								{
									switch (field)
									{
									case 0:
										handle.PosX = stream.method_108();
										break;
									case 1:
										handle.PosY = stream.method_108();
										break;
									case 2:
										handle.GuideRefX = stream.method_108();
										break;
									case 3:
										handle.GuideRefY = stream.method_108();
										break;
									case 4:
										handle.MaxX = stream.method_108();
										break;
									case 5:
										handle.MaxY = stream.method_108();
										break;
									case 6:
										handle.MinX = stream.method_108();
										break;
									case 7:
										handle.MinY = stream.method_108();
										break;
									}
								}
								this.AdjustHandles.Add(handle);
							}
						}
						stream.method_90(listEnd);
						break;
					}
					case 3:
					{
						long listEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						long count = (long)((ulong)stream.method_98());
						for (long i = 0L; i < count; i += 1L)
						{
							// Connection records follow ConnectionSite.ReadBinary's layout, with
							// fields 0 to 2 as X, Y and Angle, but one ConnectionSite is created
							// per record.
							stream.method_93();
							stream.method_92(5L);
							ConnectionSite connection = new ConnectionSite();
							byte field;
							while ((field = stream.method_93()) != UnitConverter.ElementEndMarker)
							{
								switch (field)
								{
								case 0:
									connection.X = stream.method_108();
									break;
								case 1:
									connection.Y = stream.method_108();
									break;
								case 2:
									connection.Angle = stream.method_108();
									break;
								}
							}
							this.Connections.Add(connection);
						}
						stream.method_90(listEnd);
						break;
					}
					case 4:
					{
						long listEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						long count = (long)((ulong)stream.method_98());
						for (long i = 0L; i < count; i += 1L)
						{
							// One byte is skipped before each path, and the rest of the record
							// belongs to GeometryPath.ReadBinary.
							stream.method_93();
							GeometryPath path = new GeometryPath();
							path.ReadBinary(stream);
							this.Paths.Add(path);
						}
						stream.method_90(listEnd);
						break;
					}
					case 5:
					{
						long rectEnd = stream.method_116() + (long)((ulong)stream.method_99()) + 4L;
						stream.method_92(1L);
						this.Rect = new GeometryRect("a:rect");
						// Each side starts as its own letter, so a field absent from the record
						// leaves l, t, r or b in place; the loop then overwrites sides from fields
						// 0 to 3.
						this.Rect.string_4 = "l";
						this.Rect.string_2 = "t";
						this.Rect.string_5 = "r";
						this.Rect.string_3 = "b";
						byte field;
						while ((field = stream.method_93()) != UnitConverter.ElementEndMarker)
						{
							switch (field)
							{
							case 0:
								this.Rect.string_4 = stream.method_108();
								break;
							case 1:
								this.Rect.string_2 = stream.method_108();
								break;
							case 2:
								this.Rect.string_5 = stream.method_108();
								break;
							case 3:
								this.Rect.string_3 = stream.method_108();
								break;
							}
						}
						stream.method_90(rectEnd);
						break;
					}
					}
				}
			}
		}
		stream.method_90(end);
	}

	private void AppendCustomGeometryXml()
	{
		base.stringBuilder_0.Append("<a:custGeom>");
		// Every list section is always written, self-closing when empty, in the fixed order avLst,
		// gdLst, ahLst, cxnLst, rect, pathLst.
		if (this.AdjustValues.Count == 0)
		{
			base.stringBuilder_0.Append("<a:avLst/>");
		}
		else
		{
			base.stringBuilder_0.Append("<a:avLst>");
			foreach (Guide adjustValue in this.AdjustValues)
			{
				base.stringBuilder_0.Append(adjustValue.vmethod_5());
			}
			base.stringBuilder_0.Append("</a:avLst>");
		}
		if (this.Guides.Count == 0)
		{
			base.stringBuilder_0.Append("<a:gdLst/>");
		}
		else
		{
			base.stringBuilder_0.Append("<a:gdLst>");
			foreach (Guide guide in this.Guides)
			{
				base.stringBuilder_0.Append(guide.vmethod_5());
			}
			base.stringBuilder_0.Append("</a:gdLst>");
		}
		if (this.AdjustHandles.Count == 0)
		{
			base.stringBuilder_0.Append("<a:ahLst/>");
		}
		else
		{
			base.stringBuilder_0.Append("<a:ahLst>");
			foreach (AdjustHandle handle in this.AdjustHandles)
			{
				base.stringBuilder_0.Append(handle.vmethod_5());
			}
			base.stringBuilder_0.Append("</a:ahLst>");
		}
		if (this.Connections.Count == 0)
		{
			base.stringBuilder_0.Append("<a:cxnLst/>");
		}
		else
		{
			base.stringBuilder_0.Append("<a:cxnLst>");
			foreach (ConnectionSite connection in this.Connections)
			{
				base.stringBuilder_0.Append(connection.vmethod_5());
			}
			base.stringBuilder_0.Append("</a:cxnLst>");
		}
		if (this.Rect != null)
		{
			base.stringBuilder_0.Append(this.Rect.vmethod_5());
		}
		else
		{
			// Without a Rect, a default rectangle is written, with 0 for left and top and r and b
			// for right and bottom.
			base.stringBuilder_0.Append("<a:rect l=\"0\" t=\"0\" r=\"r\" b=\"b\"/>");
		}
		if (this.Paths.Count == 0)
		{
			base.stringBuilder_0.Append("<a:pathLst/>");
		}
		else
		{
			base.stringBuilder_0.Append("<a:pathLst>");
			foreach (GeometryPath path in this.Paths)
			{
				base.stringBuilder_0.Append(path.vmethod_5());
			}
			base.stringBuilder_0.Append("</a:pathLst>");
		}
		base.stringBuilder_0.Append("</a:custGeom>");
	}

	private void AppendPresetGeometryXml()
	{
		base.stringBuilder_0.Append("<a:prstGeom").Append(" prst=\"").Append(this.PresetName).Append("\">");
		// Only the preset name and avLst appear in preset output; guides, handles, connections and
		// paths are not written even when they hold items.
		if (this.AdjustValues.Count == 0)
		{
			base.stringBuilder_0.Append("<a:avLst/>");
		}
		else
		{
			base.stringBuilder_0.Append("<a:avLst>");
			foreach (Guide adjustValue in this.AdjustValues)
			{
				base.stringBuilder_0.Append(adjustValue.vmethod_5());
			}
			base.stringBuilder_0.Append("</a:avLst>");
		}
		base.stringBuilder_0.Append("</a:prstGeom>");
	}
}
