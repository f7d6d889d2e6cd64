/*
 * Keeps gradient stops, each a color with a position, in the order added and compares two such
 * lists stop by stop.
 */
using System.Collections;
using System.Drawing;

internal class GradientStopCollection : CollectionBase, IGradientStopList
{
  public GradientStopEntry this[int index]
  {
    get
    {
      return (GradientStopEntry) this.InnerList[index];
    }
  }

  /// <summary>
  /// Appends without sorting; the position is not checked.
  /// </summary>
  public void Add(Color color, float position)
  {
    GradientStop stop = new GradientStop();
    stop.Color = color;
    stop.Position = position;
    this.InnerList.Add((object) stop);
  }

  internal GradientStop GetStop(int index)
  {
    return (GradientStop) this.InnerList[index];
  }

  /// <summary>
  /// Order matters; two empty lists are equal.
  /// </summary>
  internal bool IsEqualTo(GradientStopCollection other)
  {
    if (this.Count != other.Count)
      return false;
    for (int index = 0; index < this.InnerList.Count; ++index)
    {
      if (!this.GetStop(index).IsEqualTo(other.GetStop(index)))
        return false;
    }
    return true;
  }
}
