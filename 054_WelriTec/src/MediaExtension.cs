/*
 * Holds a media extension entry: its uri, a reference to embedded media with optional trim times,
 * a shape id and an optional section list extension. ReadXml collects these from the node, its
 * media child and that child's trim child; ToXml writes one p:ext element for the media and
 * another for the section list when each is set. Serialize writes only the media relationship id
 * and the two times, as tags 0 to 2.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;

internal class MediaExtension : ElementBase
{
	internal string Uri;

	internal MediaReference Media;

	internal double StartTime;

	internal double EndTime;

	internal string ShapeId;

	internal SectionListExtension Extension;

	internal MediaExtension()
	{
	}

	internal MediaExtension(string name)
		: base(name)
	{
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		if (Media != null)
		{
			Media.WriteTo(0, class121_0);
		}
		vmethod_16(1, StartTime);
		vmethod_16(2, EndTime);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}

	private void ReadUri(XmlNode node)
	{
		// XmlElement.GetAttribute returns an empty string when the attribute is absent, so Uri is
		// never null after ReadXml.
		Uri = ((XmlElement)node).GetAttribute("uri");
	}

	private void ReadMedia(XmlNode node)
	{
		Media = new MediaReference();
		// The attribute is looked up by its qualified name "r:embed", so the source must use the r
		// prefix for it to be found.
		Media.Embed = ((XmlElement)node).GetAttribute("r:embed");
	}

	private void ReadTrim(XmlNode node)
	{
		string value;
		value = ((XmlElement)node).GetAttribute("st");
		if (!string.IsNullOrEmpty(value))
		{
			// Values are parsed with the invariant culture so "1.5" reads the same everywhere.
			StartTime = double.Parse(value, CultureInfo.InvariantCulture);
		}
		value = ((XmlElement)node).GetAttribute("end");
		if (!string.IsNullOrEmpty(value))
		{
			EndTime = double.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	private void ReadCompatExtension(XmlNode node)
	{
		ShapeId = ((XmlElement)node).GetAttribute("spid");
	}

	internal override void ReadXml(XmlNode node)
	{
		string name;
		base.ReadXml(node);
		ReadUri(node);
		foreach (XmlNode child in node.ChildNodes)
		{
			name = child.LocalName;
			// Only media and compatExt children are used; trim is read only when it sits inside
			// media.
			if (!(name == "media"))
			{
				if (name == "compatExt")
				{
					ReadCompatExtension(child);
				}
				continue;
			}
			ReadMedia(child);
			foreach (XmlNode mediaChild in child.ChildNodes)
			{
				if (mediaChild.LocalName == "trim")
				{
					ReadTrim(mediaChild);
				}
			}
		}
	}

	internal override string ToXml(string tagName)
	{
		if (Media != null)
		{
			stringBuilder_0.Append("<p:ext").Append(" uri=\"").Append(Uri)
				.Append("\">");
			// The trim times are written back as a "p14:trim" child when set.
			stringBuilder_0.Append("<p14:media").Append(" xmlns:p14=\"http://schemas.microsoft.com/office/powerpoint/2010/main\"").Append(" r:embed=\"")
				.Append(Media.Embed)
				.Append("\">");
			// Example: StartTime 1.5 and EndTime 0 give <p14:trim st="1.5"/>; with both at 0 no
			// trim element is written.
			if (StartTime != 0 || EndTime != 0)
			{
				stringBuilder_0.Append("<p14:trim");
				if (StartTime != 0)
				{
					stringBuilder_0.Append(" st=\"").Append(StartTime.ToString(CultureInfo.InvariantCulture)).Append("\"");
				}
				if (EndTime != 0)
				{
					stringBuilder_0.Append(" end=\"").Append(EndTime.ToString(CultureInfo.InvariantCulture)).Append("\"");
				}
				stringBuilder_0.Append("/>");
			}
			stringBuilder_0.Append("</p14:media>");
			stringBuilder_0.Append("</p:ext>");
		}
		if (Extension != null)
		{
			stringBuilder_0.Append("<p:ext").Append(" uri=\"").Append(Uri)
				.Append("\">");
			stringBuilder_0.Append(Extension.vmethod_5());
			stringBuilder_0.Append("</p:ext>");
		}
		return stringBuilder_0.ToString();
	}
}
internal class MediaReference
{
	internal uint Id;

	internal string Embed;

	internal bool UseRelId;

	internal void WriteTo(byte tag, BinaryStream stream)
	{
		stream.method_79(tag, GetRelationshipId());
	}

	internal string GetRelationshipId()
	{
		// Embed wins when set; otherwise UseRelId builds the id from Id, so Id 7 gives "rId7", and
		// with neither the result is empty.
		if (!string.IsNullOrEmpty(Embed))
		{
			return Embed;
		}
		if (UseRelId)
		{
			return "rId" + Id.ToString();
		}
		return "";
	}
}
internal class SectionListExtension : ElementBase
{
	internal List<Section> Sections;
}
