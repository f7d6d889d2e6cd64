/// <summary>
/// Keeps up to ten paragraph-property levels in a fixed array: indices 0 to 8 hold lvl1pPr to
/// lvl9pPr, and index 9 holds defPPr. The same index serves as the binary tag, and ReadBinary maps
/// it back to the element name through its own table.
/// </summary>
internal class ListStyleProperties : ElementBase
{
	internal override string ToXmlString(string tagName)
	{
		this.stringBuilder_0.Append("<").Append(tagName).Append(">");
		// Null slots are skipped and levels are written in index order, so defPPr always comes
		// last, wherever it stood in the source XML.
		foreach (ParagraphProperties level in this.Levels)
		{
			if (level != null)
			{
				this.stringBuilder_0.Append(level.vmethod_5());
			}
		}
		this.stringBuilder_0.Append("</").Append(tagName).Append(">");
		return this.stringBuilder_0.ToString();
	}

	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (object obj in node.ChildNodes)
		{
			System.Xml.XmlNode xmlNode = (System.Xml.XmlNode)obj;
			ParagraphProperties level = null;
			int num = -1;
			string localName = xmlNode.LocalName;
			switch (localName)
			{
			case "lvl1pPr":
				num = 0;
				break;
			case "lvl2pPr":
				num = 1;
				break;
			case "lvl3pPr":
				num = 2;
				break;
			case "lvl4pPr":
				num = 3;
				break;
			case "lvl5pPr":
				num = 4;
				break;
			case "lvl6pPr":
				num = 5;
				break;
			case "lvl7pPr":
				num = 6;
				break;
			case "lvl8pPr":
				num = 7;
				break;
			case "lvl9pPr":
				num = 8;
				break;
			case "defPPr":
				num = 9;
				break;
			}
			// Unrecognized children leave num at -1 and are ignored, and a repeated level name
			// replaces the earlier entry.
			if (num != -1)
			{
				level = new ParagraphProperties("a:" + localName);
				level.vmethod_7(xmlNode);
				this.Levels[num] = level;
			}
		}
	}

	internal override byte[] ToBytes()
	{
		this.method_10(0, this.Levels[0]);
		this.method_10(1, this.Levels[1]);
		this.method_10(2, this.Levels[2]);
		this.method_10(3, this.Levels[3]);
		this.method_10(4, this.Levels[4]);
		this.method_10(5, this.Levels[5]);
		this.method_10(6, this.Levels[6]);
		this.method_10(7, this.Levels[7]);
		this.method_10(8, this.Levels[8]);
		this.method_10(9, this.Levels[9]);
		return this.class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + (long)stream.method_99() + 4L;
		string[] array = new string[]
		{
			"a:lvl1pPr",
			"a:lvl2pPr",
			"a:lvl3pPr",
			"a:lvl4pPr",
			"a:lvl5pPr",
			"a:lvl6pPr",
			"a:lvl7pPr",
			"a:lvl8pPr",
			"a:lvl9pPr",
			"a:defPPr"
		};
		while (stream.method_116() < end)
		{
			byte b = stream.method_93();
			// A tag beyond either table is passed to method_115. Otherwise the tag picks the
			// element name (for example, tag 9 gives a:defPPr), so the indices ToBytes writes and
			// this table must stay aligned.
			if ((int)b >= array.Length || (int)b >= this.Levels.Length)
			{
				stream.method_115();
				continue;
			}
			ParagraphProperties level = new ParagraphProperties();
			level.method_3(array[(int)b]);
			level.vmethod_10(stream);
			this.Levels[(int)b] = level;
		}
		stream.method_90(end);
	}

	internal ParagraphProperties[] Levels = new ParagraphProperties[10];
}
