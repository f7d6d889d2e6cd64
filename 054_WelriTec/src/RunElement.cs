/// <summary>
/// Wraps one concrete run kind and forwards loading, rendering, text and serialization to it. Load
/// picks the kind from the node's local name (r, fld, br or m) and hands it the same node. When no
/// inner element exists, the forwarding methods return an empty string or an empty byte array.
/// </summary>
internal class RunElement : TextElement
{
	private TextElement innerElement;

	internal RunElement()
	{
	}

	internal RunElement(string tagName) : base(tagName)
	{
	}

	internal RunElement(string tagName, string namespaceUri) : base(tagName, namespaceUri)
	{
	}

	internal void SetInnerElement(TextElement element)
	{
		this.innerElement = element;
	}

	internal TextElement GetInnerElement()
	{
		return this.innerElement;
	}

	internal override void Load(System.Xml.XmlNode node)
	{
		string localName = node.LocalName;
		if (localName != null)
		{
			if (localName == "r")
			{
				this.innerElement = new TextRun("w:r");
			}
			else if (localName == "fld")
			{
				this.innerElement = new FieldRun("w:fld");
			}
			else if (localName == "br")
			{
				this.innerElement = new BreakRun("w:br");
			}
			else if (localName == "m")
			{
				this.innerElement = new MathRun("w:m");
			}
		}
		// An unrecognized name leaves any element set earlier through SetInnerElement in place,
		// and that element is then loaded from this node.
		if (this.innerElement != null)
		{
			this.innerElement.Load(node);
		}
	}

	internal override byte[] ToBytes()
	{
		byte[] result;
		if (this.innerElement != null)
		{
			result = this.innerElement.ToBytes();
		}
		else
		{
			result = new byte[0];
		}
		return result;
	}

	internal string GetInnerText()
	{
		string result;
		if (this.innerElement != null)
		{
			result = this.innerElement.ToPlainText();
		}
		else
		{
			result = "";
		}
		return result;
	}

	internal override string Render(string tagName)
	{
		string result;
		if (this.innerElement != null)
		{
			result = this.innerElement.Render(tagName);
		}
		else
		{
			result = "";
		}
		return result;
	}
}
