/// <summary>
/// Holds a text label, builds its view from that text, and clones into a new node with the same
/// label.
/// </summary>
internal class LabelNode : ValueNode
{
	public string Label
	{
		get
		{
			// A null label becomes an empty string on first read, so callers and the view factory
			// never get null.
			if (label == null)
			{
				label = string.Empty;
			}
			return label;
		}
		set
		{
			label = value;
		}
	}

	public LabelNode(string A_0)
	{
		label = A_0;
	}

	public LabelNode()
	{
	}

	protected override ArgbColor CreateWrapper(ViewContext A_0)
	{
		return ViewFactory.alsp(Label);
	}

	public override Snapshot Clone()
	{
		LabelNode labelNode = new LabelNode();
		// Copying through the getter turns a null label into an empty one in the clone.
		labelNode.Label = Label;
		base.__n3fdba35f04dc8c462986c992(labelNode);
		return labelNode;
	}
}
