/// <summary>
/// Tree node holding a label, tag, index, byte payload and a kind that defaults to Element.
/// AddChild links the child back to this node as parent, but AddChildGroups puts a whole jagged
/// array into the same children list without linking parents, so readers of Children must check
/// each item's type.
/// </summary>
internal class SpreadsheetNode
{
	private Workbook2 workbook;

	private string label;

	internal string tag;

	private SpreadsheetNode parent;

	private System.Collections.ArrayList children;

	private byte[] payload;

	internal int index;

	private NodeKind3 nodeKind = NodeKind3.Element;

	internal SpreadsheetNode()
	{
	}

	internal SpreadsheetNode(Workbook2 A_0)
	{
		workbook = A_0;
	}

	internal bool IsTagged
	{
		get
		{
			if (payload != null)
			{
				// A null payload reads as untagged; a set payload needs at least one byte.
				return payload[0] == 22;
			}
			return false;
		}
	}

	private bool IsValidReference(string A_0)
	{
		int sheetSeparators = 0;
		int rangeSeparators = 0;
		for (int i = 0; i < A_0.Length; i++)
		{
			char ch = A_0[i];
			if (ch == '!')
			{
				sheetSeparators++;
			}
			else if (ch == ':')
			{
				// A ':' after any '!' rejects the string, and with no '!' any ':' rejects it:
				// "S!A1" and "A1:B2!X" pass, "S!A1:B2" and "A1:B2" fail, and an empty string
				// passes.
				if (sheetSeparators != 0)
				{
					return false;
				}
				rangeSeparators++;
			}
		}
		if (sheetSeparators != 0)
		{
			return true;
		}
		return rangeSeparators == 0;
	}

	internal void AddChild(SpreadsheetNode A_0)
	{
		if (children == null)
		{
			children = new System.Collections.ArrayList();
		}
		children.Add(A_0);
		A_0.parent = this;
	}

	internal void AddChildGroups(SpreadsheetNode[][] A_0)
	{
		if (children == null)
		{
			children = new System.Collections.ArrayList();
		}
		children.Add(A_0);
	}

	internal string Label()
	{
			return label;
	}

	internal void Label(string value)
	{
			label = value;
	}

	internal SpreadsheetNode Parent()
	{
			return parent;
	}

	internal void Parent(SpreadsheetNode value)
	{
			parent = value;
	}

	internal System.Collections.ArrayList Children()
	{
			return children;
	}

	internal void Children(System.Collections.ArrayList value)
	{
			children = value;
	}

	internal byte[] Payload()
	{
			return payload;
	}

	internal void Payload(byte[] value)
	{
			payload = value;
	}

	internal NodeKind3 NodeKind()
	{
			return nodeKind;
	}

	internal void NodeKind(NodeKind3 value)
	{
			nodeKind = value;
	}
}
