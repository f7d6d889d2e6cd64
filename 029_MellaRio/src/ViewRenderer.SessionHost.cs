// ISessionHost on ViewRenderer: its Border()/Context() getters (SpecialName) give the interface's two read-only parts, as
// the other implementer ShapeStyle does with its Border/Context properties; callers: EntryIndexer.WriteGradientFill WriteGroupStyle (318/319).
internal partial class ViewRenderer
{
	BorderWriter ISessionHost.Border
	{
		get { return Border(); }
	}

	BrushHost ISessionHost.Context
	{
		get { return Context(); }
	}
}
