/*
 * Holds the attributes and child elements of an ln line element: alignment, cap, compound style
 * and width as attributes, plus fill, effects, extensions, dash, join, head end and tail end as
 * element objects. ReadXml and ReadBinary fill these fields, and BuildXml and ToBinary write them
 * back out. The binary form is a length-prefixed record: an attribute block of tag-value pairs
 * closed by ElementEndMarker, then tagged child records up to the record end. Both binary methods
 * share one tag numbering.
 */
using System.Collections.Generic;
using System.Xml;

internal class LineProperties : ElementBase
{
	internal ColorElementWriter Fill;

	internal EffectContainer Effects;

	internal List<MediaExtension> Extensions;

	internal ValueElement Dash;

	internal LineJoinElement Join;

	internal LineEndElement HeadEnd;

	internal LineEndElement TailEnd;

	internal TextAlignment2 Alignment;

	internal LineCapStyle CapStyle;

	internal CompoundLineType CompoundStyle;

	internal int? Width;

	internal LineProperties()
	{
	}

	internal LineProperties(string name)
		: base(name)
	{
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		// The end is the position before the length field, plus that length, plus 4; e.g. position
		// 100 with length 20 gives end 124. The child loop and the final reposition both rely on
		// this bound.
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1);
		// The prefix and name are set to a and ln here, overriding any name given to the
		// constructor.
		string_1 = "a";
		string_0 = "ln";
		byte b;
		// Tags 0 to 2 each read one code byte, which is handed to FromCode, and tag 3 reads the
		// width. The block stops at ElementEndMarker.
		while ((b = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (b)
			{
			case 0:
				Alignment = new TextAlignment2();
				Alignment.FromCode(stream.method_93());
				break;
			case 1:
				CapStyle = new LineCapStyle();
				CapStyle.FromCode(stream.method_93());
				break;
			case 2:
				CompoundStyle = new CompoundLineType();
				CompoundStyle.FromCode(stream.method_93());
				break;
			case 3:
				Width = stream.method_99();
				break;
			}
		}
		// Each child record starts with a tag byte (0 fill, 1 dash, 2 join, 3 head end, 4 tail
		// end), and the new element reads the rest itself. A repeated tag replaces the earlier
		// object.
		while (stream.method_116() < end)
		{
			switch (stream.method_93())
			{
			case 0:
				Fill = new ColorElementWriter();
				Fill.ReadBinary(stream);
				break;
			case 1:
				Dash = new ValueElement();
				Dash.ReadBinary(stream);
				break;
			case 2:
				Join = new LineJoinElement();
				Join.ReadBinary(stream);
				break;
			case 3:
				HeadEnd = new LineEndElement("a:headEnd");
				HeadEnd.ReadBinary(stream);
				break;
			case 4:
				TailEnd = new LineEndElement("a:tailEnd");
				TailEnd.ReadBinary(stream);
				break;
			}
		}
		// Moving to end leaves the stream just past this record, however much the children
		// consumed.
		stream.method_90(end);
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		string value;
		foreach (XmlAttribute attribute in node.Attributes)
		{
			value = attribute.LocalName;
			if (!(value == "algn"))
			{
				if (!(value == "cap"))
				{
					if (!(value == "cmpd"))
					{
						if (!(value == "w"))
						{
							continue;
						}
						// int.Parse throws FormatException on non-numeric w text before the value
						// reaches method_13 with 0 and 20116800.
						Width = method_13(0, 20116800, int.Parse(attribute.Value));
					}
					else
					{
						CompoundStyle = new CompoundLineType();
						CompoundStyle.string_0 = attribute.Value;
					}
				}
				else
				{
					CapStyle = new LineCapStyle();
					CapStyle.string_0 = attribute.Value;
				}
			}
			else
			{
				Alignment = new TextAlignment2();
				Alignment.string_0 = attribute.Value;
			}
		}
		// Children are matched by local name, and a later duplicate replaces an earlier one. Each
		// extLst starts a fresh list with one MediaExtension per child node.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "extLst":
				Extensions = new List<MediaExtension>();
				foreach (XmlNode childNode2 in childNode.ChildNodes)
				{
					MediaExtension extension = new MediaExtension();
					extension.ReadXml(childNode2);
					Extensions.Add(extension);
				}
				break;
			case "solidFill":
			case "noFill":
			case "pattFill":
			case "gradFill":
				Fill = new ColorElementWriter();
				Fill.ReadXml(childNode);
				break;
			case "effectLst":
			case "effectDag":
				Effects = new EffectContainer();
				Effects.ReadXml(childNode);
				break;
			case "headEnd":
				HeadEnd = new LineEndElement("a:headEnd");
				HeadEnd.ReadXml(childNode);
				break;
			case "tailEnd":
				TailEnd = new LineEndElement("a:tailEnd");
				TailEnd.ReadXml(childNode);
				break;
			case "miter":
			case "round":
			case "bevel":
				Join = new LineJoinElement();
				Join.ReadXml(childNode);
				break;
			case "prstDash":
				Dash = new ValueElement();
				Dash.ReadXml(childNode);
				break;
			}
		}
	}

	internal override string BuildXml(string name)
	{
		// Child names take the w14 prefix when the element name contains w14, and a otherwise;
		// e.g. w14:ln gives w14:prstDash and w14:tailEnd.
		string text = "a";
		if (name.Contains("w14"))
		{
			text = "w14";
		}
		stringBuilder_0.Append("<").Append(name);
		vmethod_19("algn", Alignment);
		vmethod_19("cap", CapStyle);
		vmethod_19("cmpd", CompoundStyle);
		vmethod_23("w", Width);
		stringBuilder_0.Append(">");
		vmethod_39(Fill, null);
		vmethod_39(Dash, text + ":prstDash");
		vmethod_39(Join, null);
		vmethod_39(HeadEnd, text + ":headEnd");
		vmethod_39(TailEnd, text + ":tailEnd");
		stringBuilder_0.Append("</").Append(name).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		// The attribute tags 0 to 3 and child tags 0 to 4 written here must match the ones
		// ReadBinary switches on.
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		vmethod_17(0, Alignment);
		vmethod_17(1, CapStyle);
		vmethod_17(2, CompoundStyle);
		class121_0.method_50(3, Width);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_8(0, Fill);
		method_10(1, Dash);
		method_8(2, Join);
		method_10(3, HeadEnd);
		method_10(4, TailEnd);
		return class121_0.method_121();
	}
}
