/*
 * Holds a settable fill on an effect renderer: Order returns it, and it stays null until Target is
 * assigned.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class ContainerElement : EffectRendererBase
{
	private FillBase fill;

	public ContainerElement(DocumentTheme theme) : base(theme)
	{
	}

	public FillBase Order()
	{
		return this.fill;
	}

	public FillBase Target
	{
		set
		{
			this.fill = value;
		}
	}
}
