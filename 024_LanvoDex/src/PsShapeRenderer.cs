internal partial class PsShapeRenderer : ShapeRendererBase
{
	public DrawingTarget Target
	{
		get
		{
			return assu;
		}
		set
		{
			assu = value;
		}
	}
	/// <summary>
	/// ocs on parameters.aajl() is paired with oct in finally, so the two stay balanced even when
	/// rendering throws.
	/// </summary>
	public override ChartElement Render(RenderParameters parameters)
	{
		parameters.aajl().ocs(__ne629fa6598d732768f7c726b());
		try
		{
			ShapeDescriptor descriptor = ueo(parameters);
			ShapeNode node = __n4a44dc15364204a80fe80e90().uee((IShapeDescriptor)descriptor);
			if (Target != null)
			{
				System.Drawing.RectangleF bounds = __ne629fa6598d732768f7c726b().amrf();
				System.Drawing.RectangleF area = new System.Drawing.RectangleF(0, 0, bounds.Width, bounds.Height);
				System.Drawing.RectangleF targetBounds = Target.asql().amrf();

				// An empty target rectangle uses the whole shape area at the origin. Otherwise the
				// target is made relative to this shape's bounds, so target X 50 with bounds X 20
				// gives 30.
				if (!targetBounds.IsEmpty)
				{
					area = new System.Drawing.RectangleF(targetBounds.X - bounds.X, targetBounds.Y - bounds.Y, targetBounds.Width, targetBounds.Height);
				}
				node.ilk(Target.asql(parameters, area, descriptor, true));
			}
			__n4b227777d4dd1fc61c6f884f(parameters.aajl(), node);
			return __ne7f6c011776e8db7cd330b54().ocv((ImageTarget)node, parameters.aajk());
		}
		finally
		{
			parameters.aajl().oct();
		}
	}
	/// <summary>
	/// Compatible only when ued() equals the PdfNamedAction.b string.
	/// </summary>
	protected override bool IsCompatible()
	{
		int typeKey = 11;
		return __n4a44dc15364204a80fe80e90().ued() == LanvoDex.Actions.PdfNamedAction.b("", typeKey);
	}
}
