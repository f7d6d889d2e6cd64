/// <summary>
/// Holds an equation both as bytes and as text, converting between them with Base64Codec on demand.
/// Load takes the node's inner XML as the text and derives the bytes from it, after wrapping it in
/// a markup-compatibility block. SetData goes the other way. Render returns the text, rebuilding it
/// from the bytes when it is empty.
/// </summary>
internal class MathRun : RunElement
{
	internal byte[] data;

	internal string base64Text;

	private Base64Codec codec;

	internal MathRun()
	{
	}

	internal MathRun(string tagName) : base(tagName)
	{
	}

	internal MathRun(string tagName, string namespaceUri) : base(tagName, namespaceUri)
	{
	}

	internal void SetData(byte[] value)
	{
		this.data = value;
		this.codec = new Base64Codec();
		this.base64Text = this.codec.GetString(this.data);
	}

	internal byte[] GetData()
	{
		if (this.data == null)
		{
			this.codec = new Base64Codec();
			this.data = this.codec.GetBytes(this.WrapMathXml(this.base64Text));
		}
		return this.data;
	}

	internal override string Render(string tagName)
	{
		if (string.IsNullOrEmpty(this.base64Text))
		{
			this.codec = new Base64Codec();
			this.base64Text = this.codec.GetString(this.data);
		}
		return this.base64Text;
	}

	internal override void Load(System.Xml.XmlNode node)
	{
		// Load does nothing once data is already set, so bytes given through SetData are never
		// replaced by the node.
		if (this.data == null)
		{
			this.codec = new Base64Codec();
			this.base64Text = node.InnerXml;
			this.data = this.codec.GetBytes(this.WrapMathXml(this.base64Text));
		}
	}

	private string WrapMathXml(string content)
	{
		return "<mc:AlternateContent xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" xmlns:m=\"http://schemas.openxmlformats.org/officeDocument/2006/math\"><mc:Choice xmlns:a14=\"http://schemas.microsoft.com/office/drawing/2010/main\" Requires=\"a14\"><a14:m>" + content + "</a14:m></mc:Choice><mc:Fallback></mc:Fallback></mc:AlternateContent>";
	}
}
