/*
 * Clone builds a fresh PathItemClone through its parameterless constructor.
 */
using System.Drawing.Drawing2D;


internal class PathItemClone : ColorFilter
{
  public override ColorCopy Clone()
  {
    return new PathItemClone();
  }
}
