/// <summary>
/// Collects path points and their point types in two parallel lists that AddPoint keeps in step, so
/// index i of GetPoints matches index i of GetPathTypes. Each getter copies into a new array on
/// every call. Marked is a plain flag that is stored and returned here with no other effect on the
/// buffer.
/// </summary>
internal class PathBuffer2
{
	private readonly System.Collections.ArrayList pathTypes;

	private readonly System.Collections.ArrayList points;

	private bool marked;

	internal PathBuffer2()
	{
		points = new System.Collections.ArrayList();
		pathTypes = new System.Collections.ArrayList();
	}

	internal bool Marked
	{
		get
		{
			return marked;
		}
		set
		{
			marked = value;
		}
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[] GetPathTypes()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[] types = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[pathTypes.Count];
		for (int i = 0; i < pathTypes.Count; i++)
		{
			types[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType)pathTypes[i];
		}
		return types;
	}

	internal System.Drawing.PointF[] GetPoints()
	{
		return (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF));
	}

	internal void AddPoint(System.Drawing.PointF point, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType pathType)
	{
		points.Add(point);
		pathTypes.Add(pathType);
	}
}
