/*
 * Groups the drawing properties, the frame locks and the application properties of a graphic
 * frame, and passes each one to its own reader or writer. The XML child names, the XML write order
 * and the binary tags 0, 1 and 2 all map to these three fields in the same order.
 */
using System.Xml;

internal class GraphicFrameNode : ElementBase
{
	internal NonVisualDrawingProps DrawingProperties;

	internal GraphicFrameLocks FrameLocks;

	internal ApplicationNonVisualDrawingProps ApplicationProperties;

	internal override void FromXml(XmlNode node)
	{
		base.FromXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Each recognised child replaces any object read earlier under the same name, and
			// other children are skipped.
			switch (childNode.LocalName)
			{
			case "cNvPr":
				DrawingProperties = new NonVisualDrawingProps();
				DrawingProperties.LoadFromXml(childNode);
				break;
			case "cNvGraphicFramePr":
				FrameLocks = new GraphicFrameLocks();
				FrameLocks.FromXml(childNode);
				break;
			case "nvPr":
				ApplicationProperties = new ApplicationNonVisualDrawingProps();
				ApplicationProperties.LoadFromXml(childNode);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName).Append(">");
		vmethod_39(DrawingProperties);
		vmethod_39(FrameLocks);
		vmethod_39(ApplicationProperties);
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		// Tags 0 to 2 here must match the cases in FromBinary.
		method_8(0, DrawingProperties);
		method_8(1, FrameLocks);
		method_8(2, ApplicationProperties);
		return class121_0.method_121();
	}

	internal override void FromBinary(BinaryStream reader)
	{
		long end = reader.method_116() + reader.method_99() + 4;
		// Children are read one tag at a time until the reader reaches end.
		while (reader.method_116() < end)
		{
			switch (reader.method_93())
			{
			case 0:
				DrawingProperties = new NonVisualDrawingProps();
				DrawingProperties.ReadFrom(reader);
				break;
			case 1:
				FrameLocks = new GraphicFrameLocks();
				FrameLocks.FromBinary(reader);
				break;
			case 2:
				ApplicationProperties = new ApplicationNonVisualDrawingProps();
				ApplicationProperties.ReadFrom(reader);
				break;
			}
		}
		reader.method_90(end);
	}
}
