/*
 * Finds the largest or smallest value, and its position, in a list of numbers. The ArrayList
 * versions reject null or empty input first, while the double array version does not.
 */
using System;
using System.Collections;

internal class ListStatistics
{
    /// <summary>
    /// Compute maximum of values in required array.
    /// </summary>
    internal static double MaxWithIndex(
      ArrayList values, 
      out int index)
    {
      // Each element must be a boxed double, or the cast throws InvalidCastException.
      EnsureNotEmpty(values);
      index = -1;
      double max = double.NegativeInfinity;
      for (int i = 0; i < values.Count; ++i)
      {
        // Strict comparison keeps the first of equal maxima: {2.0, 5.0, 5.0} gives 5 at index 1.
        // If every value is NegativeInfinity or NaN, index stays -1.
        if ((double) values[i] > max)
        {
          max = (double) values[i];
          index = i;
        }
      }
      return max;
    }

    internal static void EnsureNotEmpty(ArrayList values)
    {
      // Throws ArgumentException for null or zero elements, so -1 comes back as index only in the
      // infinity and NaN cases.
      if (values == null || values.Count == 0)
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("簮簩簗簱簠簩簛簨簽簗簲簚簗簫簘簺簠簠簳簚簷簹簗簲簠簻簼簸簛簩簭簩簹簛簗簫簐簙簔簣簗簝簏簏簉簗簟簛簈簘簩簩簱簏簏簱簗簼簭簩簗簹簨簙簭簱簩簸簙簯簼簛簛簩簨簗簗簼簛簟簗簨簧簭簙簛簫簠簡簼简簨簮簼簙簛簼簨簟簟簏簡簗簏簩簧簞簡簼简簏簱簏簹簣簙簭簨簱簙簣簗簈簣簡簗簫簼簏", 2));
    }

    /// <summary>
    /// Compute maximum of values in required array.
    /// </summary>
    internal static double Max(ArrayList values)
    {
      int index;
      return ListStatistics.MaxWithIndex(values, out index);
    }

    /// <summary>
    /// Compute minimum of values in required array.
    /// </summary>
    internal static double Min(ArrayList values)
    {
      int index;
      return ListStatistics.MinWithIndex(values, out index);
    }

    /// <summary>
    /// Compute minimum of values in required array.
    /// </summary>
    internal static double MinWithIndex(ArrayList values, out int index)
    {
      EnsureNotEmpty(values);
      index = -1;
      double min = double.PositiveInfinity;
      for (int i = 0; i < values.Count; ++i)
      {
        if ((double) values[i] < min)
        {
          min = (double) values[i];
          index = i;
        }
      }
      return min;
    }

    internal static double MinWithIndex(double[] values, out int index)
    {
      // No empty check here: an empty array returns PositiveInfinity with index -1, and null
      // throws NullReferenceException.
      index = -1;
      double num1 = double.PositiveInfinity;
      for (int i = 0; i < values.Length; ++i)
      {
        double num2 = values[i];
        if (num2 < num1)
        {
          num1 = num2;
          index = i;
        }
      }
      return num1;
    }
}
