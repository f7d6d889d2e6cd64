/*
 * Maps a text body: optional body properties and list style, then a list of paragraphs. ReadXml
 * also accepts a txbxContent wrapper and reads its content into the same object. WriteBinary uses
 * a block with child codes 0 to 2 instead of attribute markers, and ReadBinary reads that block
 * back with the paragraphs stored as a counted list.
 */
using System;
using System.Collections.Generic;
using System.Xml;


/// <summary>
/// txBody
/// </summary>
internal class TextBody:ElementBase
{
	internal BodyProperties BodyProperties;
	internal ListStyleProperties ListStyle;
	internal List<Paragraph2> Paragraphs;
	internal TextBody()
	{
        
	}
	internal TextBody(string elementName):this()
	{
		// The name must contain a colon: a:txBody gives Prefix a and ElementName txBody. Without a
		// colon, strArray[1] throws IndexOutOfRangeException, and any text after a second colon is
		// dropped.
		string[] strArray = elementName.Split(':');
		this.Prefix = strArray[0];
		this.ElementName= strArray[1];
	}
	internal override string WriteXml()
	{
		if(string.IsNullOrEmpty(ElementName))
		{
			throw new Exception("This Element Name Can't be Empty!");
		}
		// Passes ElementName with its prefix, if one is set.
		return WriteXml(string.IsNullOrEmpty(Prefix) ? ElementName : Prefix + ":" + ElementName);
	}
	internal override string WriteXml(string elementName)
	{
		Builder.Append("<" + elementName + " >");
		if (BodyProperties != null)
		{
			Builder.Append(BodyProperties.ToXmlString("a:bodyPr"));
		}
		if (ListStyle != null)
		{
			Builder.Append(ListStyle.ToXmlString("a:lstStyle"));
		}
		// Paragraphs are written in list order, each as a:p; a null list writes none.
		if(Paragraphs != null)
		{
            foreach (Paragraph2 paragraph in this.Paragraphs)
            {
                this.Builder.Append(paragraph.ToXmlString("a:p"));
            }
		}
		Builder.Append("</" + elementName + " >");
		return Builder.ToString();
	}
	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		Paragraphs = new List<Paragraph2>();
		string localName;
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			localName = xmlNode.LocalName;
			switch (localName)
			{
				case "txbxContent":
					// Recurses on the wrapper node, so its bodyPr, lstStyle and p children fill
					// these same fields.
					ReadXml(xmlNode);
					break;
				case "bodyPr":
					BodyProperties = new BodyProperties();
					BodyProperties.LoadFromXml(xmlNode);
					break;
				case "lstStyle":
					ListStyle = new ListStyleProperties();
					ListStyle.LoadFromXml(xmlNode);
					break;
				case "p":
					Paragraph2 item = new Paragraph2();
					item.LoadFromXml(xmlNode);
					Paragraphs.Add(item);
					break;
			}
		}
	}
	internal override byte[] WriteBinary()
	{
		Writer.BeginBlock(0L);
		WriteChild(0, BodyProperties);
		WriteChild(1, ListStyle);
		WriteList(2, 0L, Paragraphs);
		Writer.EndBlock();
		return Writer.ToArray();

	}
	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
		while (stream.GetPosition() < end)
		{
			byte code = stream.ReadByte();
			switch (code)
			{
				case 0:
					BodyProperties = new BodyProperties();
					BodyProperties.ReadBinary(stream);
					break;
				case 1:
					ListStyle = new ListStyleProperties();
					ListStyle.ReadBinary(stream);
					break;
				case 2:
					// Four bytes before the count and one byte before each paragraph are passed
					// over unread, so they must stay in step with what WriteList writes. For
					// example, a count of 3 repeats the skip-then-read step three times.
					stream.Skip(4L);
					long count = stream.ReadInt64();
					Paragraphs = new List<Paragraph2>();
					for (long i = 0L; i < count; i += 1L)
					{
						stream.Skip(1L);
						Paragraph2 item = new Paragraph2();
						item.ReadBinary(stream);
						Paragraphs.Add(item);
					}
					break;
			}
		}
		stream.Seek(end);
	}
}
