/// <summary>
/// Represents a line break within a run: Load keeps only an rPr child as run properties, and Render
/// writes an a:br element that wraps those properties when present, ignoring the tagName it is
/// given. ToBytes writes the properties as child 0 of a record tagged 3.
/// </summary>
internal class BreakRun : RunElement
{
	internal RunProperties runProperties;

	internal BreakRun()
	{
	}

	internal BreakRun(string tagName) : base(tagName)
	{
	}

	internal BreakRun(string tagName, string namespaceUri) : base(tagName, namespaceUri)
	{
	}

	internal override void Load(System.Xml.XmlNode node)
	{
		foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
		{
			// If several rPr children appear, each one replaces the previous one, so the last
			// wins.
			if (xmlNode.LocalName == "rPr")
			{
				this.runProperties = new RunProperties();
				this.runProperties.ReadXml(xmlNode);
			}
		}
	}

	internal override string Render(string tagName)
	{
		this.builder.Append("<a:br>");
		if (this.runProperties != null)
		{
			this.builder.Append(this.runProperties.BuildXml("a:rPr"));
		}
		this.builder.Append("</a:br>");
		return this.builder.ToString();
	}

	internal override byte[] ToBytes()
	{
		this.stream.BeginRecord(3);
		this.WriteChild(0, this.runProperties);
		this.stream.EndRecord();
		return this.stream.ToArray();
	}
}
