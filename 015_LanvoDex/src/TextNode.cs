using System;
 using System.Runtime.CompilerServices;
 using LanvoDex.General.Paper.Dom;

internal class TextNode : MutableText
{
	// Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="TextNode"/> class.
	/// </summary>
	/// <param name="text">The text.</param>
	internal TextNode(string text)
		: this(text, null)
	{
	}

	protected internal TextNode(string text, DomNode ownerDocument)
		: base(text, ownerDocument)
	{ }

	public TextNode Split(int offset)
	{
		int count = Length() - offset;

		string text = Substring(offset, count);
		__nb1556dea32e9d0cdbfed038f(offset, count);
		TextNode result = GetOwnerDocument().CreateAttributeNode(text);

		GetParentNode().ReplaceChild(result, this);

		return result;
	}

	/// <summary>
	/// Gets a value indicating whether the text consists only of white space.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if the text consists only of white space; otherwise, <c>false</c>.
	/// </value>
	[SpecialName]
	public bool IsWhitespace()
	{
		string value = Text();

		for (int i = 0; i < value.Length; i++)
		{
			char ch = value[i];

			if (!Char.IsWhiteSpace(ch)) return false;
		}

		return true;
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <value>The data.</value>
	[SpecialName]
	public string Value()
	{
		return GetTextContent();
	}

	public TextNode Attach(string text)
	{
		TextNode newText = null;

		RemoveAllChildren();

		DomNode2 parent = GetParentNode();
		DomNode2 next = FindPreviousSibling();

		GetParentNode().RemoveChild(this);

		if (String.IsNullOrEmpty(text))
			return null;

		newText = parent.GetOwnerDocument().CreateAttributeNode(text);

		if (next != null)
			parent.ReplaceChild(newText, next);
		else
			parent.InsertBefore(newText, parent.GetFirstChild());

		return newText;
	}

	#region INodeEx Members

	/// <summary>
	/// Gets the name of this node, depending on its type
	/// </summary>
	/// <value></value>
	[SpecialName]
	public override string Name()
	{
		return GetOwnerDocument().afoq;
	}

	/// <summary>
	/// Returns an enum value representing the type of the underlying 
	/// object. The result is one of the ELEMENT_NODE, ATTRIBUTE_NODE,
	/// TEXT_NODE, CDATA_SECTION_NODE, ENTITY_REFERENCE_NODE, 
	/// ENTITY_NODE, PROCESSING_INSTRUCTION_NODE, COMMENT_NODE, 
	/// DOCUMENT_NODE, DOCUMENT_FRAGMENT_NODE..
	/// </summary>
	/// <value></value>
	[SpecialName]
	public override NodeType GetNodeType()
	{
		return NodeType.Text;
	}

	public override DomNode2 CloneNode(bool deep)
	{
		return GetOwnerDocument().CreateAttributeNode(Text());
	}

	/// <summary>
	/// Gets or sets the value.
	/// </summary>
	/// <value></value>
	[SpecialName]
	public override string GetNodeValue()
	{
		return Text();
	}

	/// <summary>
	/// Gets or sets the value.
	/// </summary>
	/// <value></value>
	[SpecialName]
	public override string GetTextContent()
	{
		return GetNodeValue();
	}

	/// <summary>
	///	Sets the value.
	/// </summary>
	/// <value></value>
	[SpecialName]
	public override void SetTextContent(string value)
	{
		Attach(value);
	}

	[SpecialName]
	public override string Label()
	{
		return __nb1556dea32e9d0cdbfed038f();
	}

	public override string ToString2()
	{
		return base.ToString2();
	}

	#endregion
}
