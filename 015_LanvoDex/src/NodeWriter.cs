/*
 * Turns an element node into anchor text made of the node's child count followed by a body wrapped
 * in two copies of a string from PdfNamedAction.b. Create is the entry point: it returns an
 * ElementWriter only when the node's owner is an element whose upper-case local name matches the
 * key-16 string, and returns null otherwise. Write takes its body from the node's own key-11
 * attribute and yields an AttributeAnchor. WriteElement takes its body from BuildBody and yields
 * an ElementAnchor. Either method returns null when its body is empty.
 */
using LanvoDex.General.Paper.Dom;

internal class NodeWriter
{
	protected ElementNode2 node;

	protected ElementNode2 ownerDocument;

	protected NodeWriter(ElementNode2 A_0)
	{
		node = A_0;
		// Holds the node's owner, which Create has already checked is an element, so the cast
		// holds for writers made there.
		ownerDocument = (ElementNode2)(object)A_0.OwnerNode();
	}

	public Anchor Write()
	{
		string text = GetAttributeText();
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		int num = 9;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(node.ChildCount()).Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(text)
			.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
		return new AttributeAnchor(stringBuilder.ToString());
	}

	/// <summary>
	/// With this empty default, WriteElement returns null unless a subclass supplies a body.
	/// </summary>
	protected virtual string BuildBody()
	{
		return string.Empty;
	}

	public Anchor WriteElement()
	{
		string text = BuildBody();
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		int num = 19;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(node.ChildCount()).Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(text)
			.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
		return new ElementAnchor(stringBuilder.ToString());
	}

	private string GetAttributeText()
	{
		string text = node.GetAttributeValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
		if (text != null)
		{
			int num = 11;
			return text.Replace(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		// A missing attribute gives an empty string, so Write returns null.
		return string.Empty;
	}

	public static NodeWriter Create(ElementNode2 A_0)
	{
		int num = 16;
		if (A_0.OwnerNode().NodeKind() != NodeType.Element)
		{
			return null;
		}
		ElementNode2 parent = (ElementNode2)(object)A_0.OwnerNode();
		string text = parent.UpperLocalName();
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return new ElementWriter(A_0);
		}
		return null;
	}

	private class ElementWriter : NodeWriter
	{
		internal ElementWriter(ElementNode2 A_0) : base(A_0)
		{
		}

		protected override string BuildBody()
		{
			int num = 0;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			string text = ownerDocument.GetAttributeValue(LanvoDex.Actions.PdfNamedAction.b("", num));
			if (!string.IsNullOrEmpty(text))
			{
				// The owner's key-0 attribute is compared after upper-casing, so its letter case
				// does not matter; on any other value the body stays empty.
				text = text.ToUpper();
				if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
				{
					stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), new object[0]);
				}
			}
			return stringBuilder.ToString();
		}
	}
}
