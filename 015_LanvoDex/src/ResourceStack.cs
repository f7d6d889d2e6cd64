/// <summary>
/// Turns a flat sequence of level-tagged pushes into an outline tree. The cursor always points at
/// the last pushed item, and the root sits at level -1, below every level of 0 or more. WriteTo
/// emits the root object and then writes each top-level item.
/// </summary>
class ResourceStack
{
	private PdfPageContext context;

	private OutlineItem root;

	private OutlineItem current;

	internal ResourceStack(PdfPageContext context)
	{
		this.context = context;
		root = new OutlineItem(this.context, LanvoDex.Actions.PdfNamedAction.GetString("", 3), -1, null, true);
		current = root;
	}

	internal void Push(string title, int level, IndexedPoint destination, bool expanded)
	{
		OutlineItem item = new OutlineItem(context, title, level, destination, expanded);
		// Example with levels 0, 1, 1, 0: the first 0 becomes a child of the root, and the first 1
		// becomes its child. The second 1 goes under the cursor's parent, and the last 0 climbs
		// back to the root before being added.
		if (item.Level > current.Level)
		{
			current.AddChild(item);
		}
		else if (item.Level == current.Level)
		{
			current.Parent.AddChild(item);
		}
		else
		{
			// Climbing stops at the first ancestor below the new level. For a level of 0 or more,
			// that is the root at the latest.
			while (current.Level >= item.Level)
			{
				current = current.Parent;
			}
			current.AddChild(item);
		}
		current = item;
	}

	internal void WriteTo(PdfWriter writer)
	{
		writer.BeginObject(root);
		writer.BeginDictionary();
		writer.WriteEntry(LanvoDex.Actions.PdfNamedAction.GetString("", 10), LanvoDex.Actions.PdfNamedAction.GetString("", 10));
		if (root.FirstChild != null)
		{
			writer.WriteEntry(LanvoDex.Actions.PdfNamedAction.GetString("", 10), root.FirstChild.IdText);
		}
		if (root.LastChild != null)
		{
			writer.WriteEntry(LanvoDex.Actions.PdfNamedAction.GetString("", 10), root.LastChild.IdText);
		}
		writer.EndDictionary();
		writer.EndObject();
		for (OutlineItem item = root.FirstChild; item != null; item = item.Next)
		{
			item.WriteTo(writer);
		}
	}

	internal bool IsEmpty
	{
		get
		{
			return root.FirstChild == null;
		}
	}

	internal string Name
	{
		get
		{
			return root.IdText;
		}
	}
}
