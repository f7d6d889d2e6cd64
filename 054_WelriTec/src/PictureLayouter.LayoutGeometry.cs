// The layout area under the name the picture layouter reads it by (forwarder to the LayoutBase layout area).
internal partial class PictureLayouter
{
	private ClientLayoutArea LayoutGeometry
	{
		get { return LayoutMetrics; }
	}
}
