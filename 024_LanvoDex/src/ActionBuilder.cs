/// <summary>
/// Collects object and stream items together with one section property target, and turns them into
/// either a flat array of FormField pairs or a written element tree. BuildTree creates a root
/// element under the caller's writer and fills it with fixed entries. It then adds six child
/// elements whose header and footer defaults are written through ApplyToNodes, and finally lets
/// each collected item write itself into the root. Items are kept in one untyped list in insertion
/// order, so the order of AddItem calls fixes the output order.
/// </summary>
internal class ActionBuilder:ActionBase4
{
	// Methods
	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.ArrayList Items()
	{
		return this.items;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Items(System.Collections.ArrayList A_0)
	{
		this.items = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SectionPropertyReader Target()
	{
		return this.target;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Target(SectionPropertyReader A_0)
	{
		this.target = A_0;
	}

	/// <summary>
	/// Both overloads append to the same list, so objects and streams stay interleaved in call
	/// order; no null or duplicate check is made.
	/// </summary>
	internal void AddItem(ObjectNode A_0)
	{
		this.items.Add(A_0);
	}

	internal void AddItem(StreamObject A_0)
	{
		this.items.Add(A_0);
	}

	public ChildNode[] GetChildren()
	{
		return new ChildNode[0];
	}

	/// <summary>
	/// Builds one FormField per ObjectNode or StreamObject item, in list order, and skips items of
	/// any other type; with no items the result holds just the target entry.
	/// </summary>
	public FormField[] GetEntries()
	{
		var WAction = 15;
		var arrayList = new System.Collections.ArrayList();
		foreach (object obj in this.items)
		{
			ObjectNode node = obj as ObjectNode;
			if (node != null)
			{
				arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", WAction), node));
				continue;
			}
			StreamObject stream = obj as StreamObject;
			if (stream == null)
			{
				continue;
			}
			arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", WAction), stream));
		}
		// The target entry is added after the loop, so it is always the last element of the
		// returned array.
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", WAction), this.target));
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}

	/// <summary>
	/// Writes five fixed ActionEntry pairs into A_0; BuildTree calls this on the root before any
	/// child is added, so these entries come first.
	/// </summary>
	internal void AddDefaultEntries(ElementWriter A_0, RenderContext2 A_1)
	{
		int WAction = 7;
		A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		A_0.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
	}

	/// <summary>
	/// Writes the target's header default and then its footer default into A_0, each only when A_2
	/// equals the compared string and that default's nyp() equals A_3; within each branch,
	/// ObjectNode items whose own matching default equals A_3 write theirs first, in item order.
	/// </summary>
	internal void ApplyToNodes(ElementWriter A_0, RenderContext2 A_1, string A_2, HeaderFooterSet.WTypeValue A_3)
	{
		var flag = false;
		var WAction = 19;
		if (A_2 == LanvoDex.Actions.PdfNamedAction.b("", WAction) && this.target.HeaderDefault() != null && this.target.HeaderDefault().nyp() == A_3)
		{
			// flag starts true and is cleared once any item writes its own default; the target's
			// default below is written only when flag is false.
			flag = true;
			foreach (object obj in this.items)
			{
				var node = obj as ObjectNode;
				// The && checks run left to right, so inj(), yhw() and HeaderDefault() are each
				// tested for null before the next call is made on them.
				if (node != null && node.inj() != null && node.inj().yhw() != null && (node.inj().yhw().HeaderDefault() != null && node.inj().yhw().HeaderDefault().nyp() == A_3))
				{
					node.inj().yhw().HeaderDefault().nyo(A_0, A_1);
					flag = false;
				}
			}
			if (!flag && this.target.HeaderDefault().nyp() == A_3)
			{
				this.target.HeaderDefault().nyo(A_0, A_1);
			}
		}
		if (A_2 == LanvoDex.Actions.PdfNamedAction.b("", WAction) && this.target.FooterDefault() != null && this.target.FooterDefault().nyp() == A_3)
		{
			flag = true;
			foreach (object obj in this.items)
			{
				var node = obj as ObjectNode;
				if (node != null && node.inj() != null && node.inj().yhw() != null && (node.inj().yhw().FooterDefault() != null && node.inj().yhw().FooterDefault().nyp() == A_3))
				{
					node.inj().yhw().FooterDefault().nyo(A_0, A_1);
					flag = false;
				}
			}
			if (!flag && this.target.FooterDefault().nyp() == A_3)
			{
				this.target.FooterDefault().nyo(A_0, A_1);
			}
		}
	}

	/// <summary>
	/// The root is attached to A_0 before it is filled, and each child is attached to the root
	/// before ApplyToNodes fills it; the first two children use WTypeValue.First and the remaining
	/// four use WTypeValue.Odd.
	/// </summary>
	internal void BuildTree(ElementWriter A_0, RenderContext2 A_1, ExportOptions A_2)
	{
		var WAction = 8;
		var root = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		A_0.akem(ElementWriter.akem(root));
		this.AddDefaultEntries(root, A_1);
		var child = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		child.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		root.akem(ElementWriter.akem(child));
		this.ApplyToNodes(child, A_1, LanvoDex.Actions.PdfNamedAction.b("", WAction), HeaderFooterSet.WTypeValue.First);
		child = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		child.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		root.akem(ElementWriter.akem(child));
		this.ApplyToNodes(child, A_1, LanvoDex.Actions.PdfNamedAction.b("", WAction), HeaderFooterSet.WTypeValue.First);
		child = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		child.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		root.akem(ElementWriter.akem(child));
		this.ApplyToNodes(child, A_1, LanvoDex.Actions.PdfNamedAction.b("", WAction), HeaderFooterSet.WTypeValue.Odd);
		child = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		child.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		root.akem(ElementWriter.akem(child));
		this.ApplyToNodes(child, A_1, LanvoDex.Actions.PdfNamedAction.b("", WAction), HeaderFooterSet.WTypeValue.Odd);
		child = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		child.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		root.akem(ElementWriter.akem(child));
		this.ApplyToNodes(child, A_1, LanvoDex.Actions.PdfNamedAction.b("", WAction), HeaderFooterSet.WTypeValue.Odd);
		child = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", WAction));
		child.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", WAction), LanvoDex.Actions.PdfNamedAction.b("", WAction)));
		root.akem(ElementWriter.akem(child));
		this.ApplyToNodes(child, A_1, LanvoDex.Actions.PdfNamedAction.b("", WAction), HeaderFooterSet.WTypeValue.Odd);
		// Items write into the root after all six children, so their output follows them;
		// ObjectNode items get only the render context, while StreamObject items also get the
		// export options.
		foreach (object obj in this.Items())
		{
			ObjectNode node = obj as ObjectNode;
			if (null != node)
			{
				node.inj(root, A_1);
			}
			else
			{
				StreamObject stream = obj as StreamObject;
				if (stream != null)
				{
					stream.aikc(root, A_1, A_2);
				}
			}
		}
	}

	// Fields
	private SectionPropertyReader target;
	/// <summary>
	/// Created empty with the instance, so AddItem and GetEntries work before the Items setter is
	/// called; that setter replaces this list with the one passed in.
	/// </summary>
	private System.Collections.ArrayList items = new System.Collections.ArrayList();
}
