/// <summary>
/// Builds a System.Drawing GraphicsPath from overrides of the base class's callbacks, each of which
/// calls the base first where shown. The override that passes spr䟞_0.ᜃ() to the GraphicsPath
/// constructor, which is the fill-mode overload, must run first, because every other override
/// writes to the path it creates. The others start figures, close them when asked, and append
/// polylines and cubic Beziers, and GetPath returns the result.
/// </summary>
internal class GraphicsPathBuilder : spr䟒
{
	private System.Drawing.Drawing2D.GraphicsPath path;

	public override void __nca35366991a3a2e558127a2d(spr䟞 spr䟞_0)
	{
		base.__nca35366991a3a2e558127a2d(spr䟞_0);
		path = new System.Drawing.Drawing2D.GraphicsPath(spr䟞_0.ᜃ());
	}

	public override void __n3cbf5734380889f0db8f2f66(spr䟟 spr䟟_0)
	{
		base.__n3cbf5734380889f0db8f2f66(spr䟟_0);
		path.StartFigure();
	}

	public override void __na9b6dca79df2516329ddaca9(spr䟟 spr䟟_0)
	{
		base.__na9b6dca79df2516329ddaca9(spr䟟_0);
		// The figure is closed only when ᜀ() on the argument returns true, so otherwise it is left
		// open.
		if (spr䟟_0.ᜀ())
		{
			path.CloseFigure();
		}
	}

	public override void __n18991b453443d986b1e8935f(spr䟞 spr䟞_0)
	{
		base.__n18991b453443d986b1e8935f(spr䟞_0);
	}

	public override void __n3cbf5734380889f0db8f2f66(spr䟡 spr䟡_0)
	{
		System.Drawing.PointF[] array = spr䟡_0.ᜁ().ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];
		if (array != null && array.Length > 1)
		{
			bool flag = true;
			System.Drawing.PointF pointF = array[0];
			for (int i = 1; i < array.Length; i++)
			{
				if (pointF != array[i])
				{
					flag = false;
					break;
				}
			}
			// If every point is identical, the last point is moved 0.5 along X so the polyline has
			// a segment of nonzero length; for example (3,4),(3,4) becomes (3,4),(3.5,4).
			if (flag)
			{
				array[array.Length - 1] = new System.Drawing.PointF(pointF.X + 0.5f, pointF.Y);
			}
		}
		path.AddLines(array);
	}

	public override void __n303c1dfba4c2b321849f6f62(spr䟊 spr䟊_0)
	{
		// The four points are the start point, the two control points and the end point of one
		// cubic Bezier.
		path.AddBezier(spr䟊_0.ᜀ().ᜀ(), spr䟊_0.ᜀ().ᜁ(), spr䟊_0.ᜀ().ᜂ(), spr䟊_0.ᜀ().ᜃ());
	}

	public System.Drawing.Drawing2D.GraphicsPath GetPath()
	{
		return path;
	}
}
