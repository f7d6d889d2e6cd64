/// <summary>
/// Builds a SolidPaint from Options.apqm(). The constructor creates Options, so BuildPaint works
/// without any setup.
/// </summary>
internal class PaintSourceNode : PaintSource
{
	public BrushOptions Options { get; set; }

	public override PaintStyle BuildPaint()
	{
		return new SolidPaint(Options.apqm());
	}

	public PaintSourceNode()
	{
		this.Options = new BrushOptions();
	}
}
