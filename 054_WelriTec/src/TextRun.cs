/*
 * Represents a plain text run: Load keeps the rPr child as run properties and the t child's text.
 * Render writes them as an r element under a w or a prefix. ToBytes writes the text between begin
 * and end markers, then the properties as child 0, in a record tagged 1.
 */
using System;

internal class TextRun : RunElement
{
	internal RunProperties runProperties;

	internal TextRun()
	{
	}

	internal TextRun(string tagName) : base(tagName)
	{
	}

	internal TextRun(string tagName, string namespaceUri) : base(tagName, namespaceUri)
	{
	}

	internal override void Load(System.Xml.XmlNode node)
	{
		foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
		{
			string localName;
			// A later rPr or t child overwrites an earlier one, and all other children are
			// ignored.
			if ((localName = xmlNode.LocalName) != null)
			{
				if (!(localName == "rPr"))
				{
					if (localName == "t")
					{
						this.Text = xmlNode.InnerText;
					}
				}
				else
				{
					this.runProperties = new RunProperties();
					this.runProperties.ReadXml(xmlNode);
				}
			}
		}
	}

	internal override string Render(string tagName)
	{
		string text = "w";
		// Any tag name containing the letter a switches the prefix, so "a:p" yields <a:r>, while
		// "w:p" or null keeps <w:r>.
		if (tagName != null && tagName.Contains("a"))
		{
			text = "a";
		}
		this.builder.Append("<" + text + ":r>");
		if (this.runProperties != null)
		{
			this.builder.Append(this.runProperties.BuildXml(text + ":rPr"));
		}
		if (!string.IsNullOrEmpty(this.Text))
		{
			this.builder.Append("<" + text + ":t>");
			this.builder.Append(System.Security.SecurityElement.Escape(this.Text));
			this.builder.Append("</" + text + ":t>");
		}
		this.builder.Append("</" + text + ":r>");
		return this.builder.ToString();
	}

	internal override string GetText()
	{
		return this.Text;
	}

	internal override byte[] ToBytes()
	{
		this.stream.BeginRecord(1);
		this.stream.WriteByte(UnitConverter.ElementBeginMarker);
		this.stream.WriteString(0, this.Text);
		this.stream.WriteByte(UnitConverter.ElementEndMarker);
		this.WriteChild(0, this.runProperties);
		this.stream.EndRecord();
		return this.stream.ToArray();
	}
}
