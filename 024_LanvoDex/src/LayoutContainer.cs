internal partial class LayoutContainer : ExportResult
{
	public LayoutContainer()
	{
		children = new System.Collections.ArrayList();
	}

	public void AddChild(ChildItem child)
	{
		children.Add(child);
	}

	/// <summary>
	/// The live list is returned, not a copy, so changes made by callers alter the container's
	/// children.
	/// </summary>
	public System.Collections.ArrayList Children
	{
		get
		{
			return children;
		}
	}

	/// <summary>
	/// This double dispatch hands the container itself to the visitor's matching overload.
	/// </summary>
	public override void Accept(IVisitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
