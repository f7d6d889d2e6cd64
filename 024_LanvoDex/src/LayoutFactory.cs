/*
 * Builds a layout: a new ContentStateBuilder gets leg() and lee, then records at the given size
 * using settings.anzj().
 */
using System.Drawing;

internal class LayoutFactory : ImageRendererBase
{
	public LayoutFactory(ByteArrayStream stream, LayoutOptions options) : base(stream, options)
	{
	}
	protected override VisualElement CreateLayout(SizeF size, LayoutSettings settings)
	{
		PlayerBase player = new ContentStateBuilder(this.leg(), this.lee);
		return player.BeginRecording(size, settings.anzj());
	}
}
