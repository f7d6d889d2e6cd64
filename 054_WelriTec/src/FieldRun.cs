/// <summary>
/// Holds a field run with an id, a type, optional run and paragraph properties, and text. Load
/// fills these from the attributes and from rPr, pPr and t children. Render emits them as markup.
/// ToBytes writes the three strings between begin and end markers, followed by the property
/// children, in a record tagged 2.
/// </summary>
internal class FieldRun : RunElement
{
	internal string fieldId;

	internal string fieldType;

	internal RunProperties runProperties;

	internal ParagraphProperties paragraphProperties;

	internal FieldRun()
	{
	}

	internal FieldRun(string tagName) : base(tagName)
	{
	}

	internal FieldRun(string tagName, string namespaceUri) : base(tagName, namespaceUri)
	{
	}

	internal override string Render(string tagName)
	{
		this.builder.Append("<w:").Append(tagName);
		this.builder.Append(" id=\"").Append(this.fieldId).Append("\"");
		// Appending a null id or type appends nothing, so the attribute is written empty, as in
		// type="".
		this.builder.Append(" type=\"").Append(this.fieldType).Append("\" >");
		if (this.runProperties != null)
		{
			this.builder.Append(this.runProperties.BuildXml("a:rPr"));
		}
		if (this.paragraphProperties != null)
		{
			this.builder.Append(this.paragraphProperties.BuildXml("a:pPr"));
		}
		// Escape turns characters such as < and & into entities, so "a<b" becomes a&lt;b; null or
		// empty text leaves out the t element entirely.
		if (!string.IsNullOrEmpty(this.Text))
		{
			this.builder.Append("<w:t>");
			this.builder.Append(System.Security.SecurityElement.Escape(this.Text));
			this.builder.Append("</w:t>");
		}
		this.builder.Append("</w:fld>");
		return this.builder.ToString();
	}

	internal override void Load(System.Xml.XmlNode node)
	{
		// Attributes other than id and type are skipped; if a name repeats, its last value is
		// kept.
		foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
		{
			string localName = xmlAttribute.LocalName;
			if (localName != null)
			{
				if (localName == "id")
				{
					this.fieldId = xmlAttribute.Value;
					continue;
				}
				if (localName == "type")
				{
					this.fieldType = xmlAttribute.Value;
					continue;
				}
			}
		}
		foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
		{
			string localName2 = xmlNode.LocalName;
			if (localName2 != null)
			{
				if (localName2 == "rPr")
				{
					this.runProperties = new RunProperties();
					this.runProperties.ReadXml(xmlNode);
					continue;
				}
				if (localName2 == "pPr")
				{
					this.paragraphProperties = new ParagraphProperties("a:pPr");
					this.paragraphProperties.ReadXml(xmlNode);
					continue;
				}
				if (localName2 == "t")
				{
					this.Text = xmlNode.InnerText;
					continue;
				}
			}
		}
	}

	internal override string GetText()
	{
		return this.Text;
	}

	internal override byte[] ToBytes()
	{
		this.stream.BeginRecord(2);
		this.stream.WriteByte(UnitConverter.ElementBeginMarker);
		this.stream.WriteString(0, this.fieldId);
		this.stream.WriteString(1, this.fieldType);
		this.stream.WriteString(2, this.Text);
		this.stream.WriteByte(UnitConverter.ElementEndMarker);
		// Run properties go as child 0 and paragraph properties as child 1, both after the marked
		// block of strings.
		this.WriteChild(0, this.runProperties);
		this.WriteChild(1, this.paragraphProperties);
		this.stream.EndRecord();
		return this.stream.ToArray();
	}
}
