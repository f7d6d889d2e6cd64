/// <summary>
/// Collects a GDI path as two index-aligned lists, point and point type, plus a closed flag;
/// AddPoint grows both together and the getters copy them out as typed arrays.
/// </summary>
internal class GdiPathBuilder
{
  /// <summary>
  /// Holds one boxed GdiPathPointType per point; entry i describes points[i].
  /// </summary>
  private readonly System.Collections.ArrayList types;

  private readonly System.Collections.ArrayList points;

  private bool isClosed;

  internal GdiPathBuilder()
  {
    points = new System.Collections.ArrayList();
    types = new System.Collections.ArrayList();
  }

  internal bool GetIsClosed()
  {
    return isClosed;
  }

  internal void SetIsClosed(bool value)
  {
    isClosed = value;
  }

  internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[] GetPathTypes()
  {
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[] result = new LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType[types.Count];
    for (int i = 0; i < types.Count; i++)
    {
      result[i] = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType)types[i];
    }
    return result;
  }

  internal System.Drawing.PointF[] GetPathPoints()
  {
    // ToArray with PointF works because AddPoint is the only writer and it adds only PointF
    // values.
    return (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF));
  }

  internal void AddPoint(System.Drawing.PointF point, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiPathPointType type)
  {
    points.Add(point);
    types.Add(type);
  }
}
