/*
 * Holds six optional lock flags for a graphic frame and moves them between an XML form and a
 * tagged binary form. ToXml writes the flags as attributes of a nested a:graphicFrameLocks child,
 * and FromXml reads them back from that child. ToBinary and FromBinary use tags 0 to 5 in the same
 * order, so a new flag needs a matching tag on both sides.
 */
using System.Text;
using System.Xml;

internal class GraphicFrameLocks : ElementBase
{
	/// <summary>
	/// Each flag stays null until it is set, and it is handed to the XML and binary writers as it
	/// is.
	/// </summary>
	internal bool? NoChangeAspect;

	internal bool? NoDrilldown;

	internal bool? NoGroup;

	internal bool? NoMove;

	internal bool? NoResize;

	internal bool? NoSelect;

	/// <summary>
	/// GraphicFrameNode uses this constructor, so this default name is the one used for locks read
	/// from XML or binary.
	/// </summary>
	internal GraphicFrameLocks()
		: base("wp:cNvGraphicFramePr")
	{
	}

	internal GraphicFrameLocks(string elementName)
		: base(elementName)
	{
	}

	internal override string ToXml(string elementName)
	{
		StringBuilder stringBuilder = new StringBuilder();
		vmethod_14(stringBuilder, "noChangeAspect", NoChangeAspect);
		vmethod_14(stringBuilder, "noDrilldown", NoDrilldown);
		vmethod_14(stringBuilder, "noGrp", NoGroup);
		vmethod_14(stringBuilder, "noMove", NoMove);
		vmethod_14(stringBuilder, "noResize", NoResize);
		vmethod_14(stringBuilder, "noSelect", NoSelect);
		// This test must run before the namespace declaration is appended. Run after it, the
		// string would never be empty and the child element would always be written.
		bool flag = string.IsNullOrEmpty(stringBuilder.ToString());
		stringBuilder.Append(" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"");
		stringBuilder_0.Append("<").Append(elementName);
		// With no flag text, the element is written self-closed, such as <wp:cNvGraphicFramePr/>,
		// and the a:graphicFrameLocks child is left out.
		if (flag)
		{
			stringBuilder_0.Append("/>");
		}
		else
		{
			stringBuilder_0.Append("><a:graphicFrameLocks");
			stringBuilder_0.Append(stringBuilder.ToString());
			stringBuilder_0.Append("/>");
			stringBuilder_0.Append("</").Append(elementName).Append(">");
		}
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_58(0, NoChangeAspect);
		class121_0.method_58(1, NoDrilldown);
		class121_0.method_58(2, NoGroup);
		class121_0.method_58(3, NoMove);
		class121_0.method_58(4, NoResize);
		class121_0.method_58(5, NoSelect);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}

	internal override void FromXml(XmlNode node)
	{
		base.FromXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Attributes are read only from graphicFrameLocks children. If there are several,
			// later values overwrite earlier ones, and attribute names not listed below are
			// ignored.
			if (childNode.LocalName != "graphicFrameLocks")
			{
				continue;
			}
			foreach (XmlAttribute attribute in childNode.Attributes)
			{
				switch (attribute.LocalName)
				{
				case "noChangeAspect":
					NoChangeAspect = vmethod_0(attribute.Value);
					break;
				case "noDrilldown":
					NoDrilldown = vmethod_0(attribute.Value);
					break;
				case "noGrp":
					NoGroup = vmethod_0(attribute.Value);
					break;
				case "noMove":
					NoMove = vmethod_0(attribute.Value);
					break;
				case "noResize":
					NoResize = vmethod_0(attribute.Value);
					break;
				case "noSelect":
					NoSelect = vmethod_0(attribute.Value);
					break;
				}
			}
		}
	}

	internal override void FromBinary(BinaryStream reader)
	{
		// The end offset is fixed before any tag is read, so the reader can be moved there once
		// the flags are done.
		long end = reader.method_116() + reader.method_99() + 4;
		// Passes over one byte, which lines up with the begin marker that ToBinary writes ahead of
		// the tags.
		reader.method_91(1L);
		byte tag;
		while ((tag = reader.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				NoChangeAspect = reader.method_95();
				break;
			case 1:
				NoDrilldown = reader.method_95();
				break;
			case 2:
				NoGroup = reader.method_95();
				break;
			case 3:
				NoMove = reader.method_95();
				break;
			case 4:
				NoResize = reader.method_95();
				break;
			case 5:
				NoSelect = reader.method_95();
				break;
			}
		}
		// Moves the reader to the computed end, so the caller carries on after this element.
		reader.method_90(end);
	}
}
