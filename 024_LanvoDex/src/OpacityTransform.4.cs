/// <summary>
/// Rebuilds a color with its third component replaced by a value computed from iaz(), keeping the
/// other three components.
/// </summary>
internal class OpacityTransform : Transform2
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		// The third component comes from 255 times iaz().afca(), passed through aful; a factor of
		// 0.5 gives 127.5 before aful.
		return new ArgbColor(color.yde(), color.ydf(), AngleUtil.aful(255d * iaz().afca()), color.ydh());
	}

    protected override Transform2 __n4e07408562bedb8b60ce05c1()
	{
		return new OpacityTransform();
	}

    public OpacityTransform()
	{
	}
}
