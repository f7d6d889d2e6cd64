/// <summary>
/// Returns a new ArgbColor built from the input's ᜁ() value and a Volume copy whose ᜃ() value is
/// raised by this.ᜂ().ᜀ(). Create yields a fresh OffsetFilter.
/// </summary>
internal class OffsetFilter:ColorProcessor
{
	public override ArgbColor Apply(ArgbColor color)
	{
		var paper_URIDrawer = new Volume(color);
		paper_URIDrawer.ᜀ(paper_URIDrawer.ᜃ() + this.ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), paper_URIDrawer.ᜁ());
	}

	protected override ColorProcessor Create()
	{
		return new OffsetFilter();
	}
}
