/*
 * Holds a list of doubles and renders the first count of them as one tab-separated line.
 */
using System.Text;

internal class TabSeparatedValues {
  private double[] values;
  private int count;

  public override string ToString()
  {
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = 0; index < this.count; ++index)
    {
      stringBuilder.Append(this.values[index]);
      // No tab follows the last value; a count of zero yields an empty string.
      if (index != this.count - 1)
        stringBuilder.Append('\t');
    }
    return stringBuilder.ToString();
  }

  internal int Count()
  {
    return this.count;
  }

  internal double this[int index]
  {
    get
    {
      return this.values[index];
    }
  }
}
