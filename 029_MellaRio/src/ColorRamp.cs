/*
 * Builds an array of count colors from six accent colors read from the workbook, picking the
 * source by style modulo 8. Modes 1 and 2 hand all six to BuildShades, mode 1 first replacing them
 * with factor-scaled copies of one base color; every other mode hands over one accent. BuildShades
 * applies ClampLinearChannels with rising factors for the first half of its steps and
 * ScaleLinearChannels with falling factors for the rest, and MakeOpaque then sets alpha to 255.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColorRamp
{
  internal static Color[] BuildColorRamp(Workbook2 workbook, int style, int count)
  {
    // A count of zero or less returns null before the workbook is read.
    if (count <= 0)
      return null;
    Color[] accents = new Color[6];
    // Each lookup key is the decoded string with 1 to 6 appended, stored in accents[0] to
    // accents[5].
    for (int index = 1; index < 7; ++index)
      accents[index - 1] = workbook.adai.ayoz(RecordTableEnumerator.b("A(8>*", 1) + index);
    // Mode 0 uses accents[5] and modes 3 to 7 use accents[0] to accents[4]; a negative style gives
    // a negative remainder, the only way to reach default, and BuildShades then returns null.
    int mode = style % 8;
    Color[] colors;
    switch (mode)
    {
      case 0:
        colors = BuildShades(new Color[1]
        {
          accents[5]
        }, mode, count);
        break;
      case 1:
        Color baseColor = workbook.adai.ayoz(RecordTableEnumerator.b("A(8>*", 1));
        // Style 41 takes mode 1 with a second factor table that differs only in its first and
        // fourth entries.
        if (style == 41)
        {
          double[] darkFactors = new double[6]
          {
            0.05,
            0.55,
            0.78,
            0.15,
            0.7,
            0.3
          };
          for (int index = 0; index < 6; ++index)
            accents[index] = ColorAdjuster.ScaleLinearChannels(baseColor, darkFactors[index]);
          return BuildShades(accents, mode, count);
        }
        double[] factors = new double[6]
        {
          0.88,
          0.55,
          0.78,
          0.92,
          0.7,
          0.3
        };
        for (int index = 0; index < 6; ++index)
          accents[index] = ColorAdjuster.ScaleLinearChannels(baseColor, factors[index]);
        colors = BuildShades(accents, mode, count);
        break;
      case 2:
        colors = BuildShades(accents, mode, count);
        break;
      case 3:
        colors = BuildShades(new Color[1]
        {
          accents[0]
        }, mode, count);
        break;
      case 4:
        colors = BuildShades(new Color[1]
        {
          accents[1]
        }, mode, count);
        break;
      case 5:
        colors = BuildShades(new Color[1]
        {
          accents[2]
        }, mode, count);
        break;
      case 6:
        colors = BuildShades(new Color[1]
        {
          accents[3]
        }, mode, count);
        break;
      case 7:
        colors = BuildShades(new Color[1]
        {
          accents[4]
        }, mode, count);
        break;
      default:
        colors = BuildShades(accents, mode, count);
        break;
    }
    // MakeOpaque skips a null result.
    MakeOpaque(colors);
    return colors;
  }

  private static Color[] BuildShades(Color[] baseColors, int mode, int count)
  {
    Color[] output = new Color[count];
    int filled = 0;
    // Modes 1 and 2 need exactly six base colors, the other modes exactly one; any mismatch
    // returns null.
    bool valid = mode == 1 || mode == 2
      ? baseColors.Length == 6
      : (mode == 0 || mode > 2) && baseColors.Length == 1;
    if (!valid)
      return null;
    if (baseColors.Length == 6)
    {
      // Fewer than six requested colors are copied from the bases unchanged.
      if (count < baseColors.Length)
      {
        for (; filled < count; ++filled)
          output[filled] = baseColors[filled];
        return output;
      }
    }
    else if (mode > 2 && count == 1)
    {
      output[0] = baseColors[0];
      return output;
    }
    // Each step fills up to six slots when there are six bases; count 13 gives 3 steps and half 2,
    // so factors 0.65 and 1.0 fill 12 slots and tint 0.65 fills the last.
    int steps = baseColors.Length == 6 ? count / 6 + 1 : count;
    int half = (int) (steps / 2.0 + 0.5);
    int step = 1;
    while (step < half + 1 && filled < count)
    {
      // With one base and count 4, steps is 4 and half is 2, giving 0.58 then 0.86.
      double shade = Math.Floor(30.0 + 140.0 * step / (steps + 1.0)) / 100.0;
      if (baseColors.Length != 6)
      {
        output[filled] = ColorAdjuster.ClampLinearChannels(baseColors[0], shade);
        ++filled;
      }
      else
      {
        for (int index = 0; index < 6 && filled < count; ++index)
        {
          output[filled] = ColorAdjuster.ClampLinearChannels(baseColors[index], shade);
          ++filled;
        }
      }
      ++step;
    }
    while (step < steps + 1 && filled < count)
    {
      // The tint mirrors the shade, so the same example continues with 0.86 then 0.58.
      double tint = Math.Ceiling(170.0 - 140.0 * step / (steps + 1.0)) / 100.0;
      if (baseColors.Length != 6)
      {
        output[filled] = ColorAdjuster.ScaleLinearChannels(baseColors[0], tint);
        ++filled;
      }
      else
      {
        for (int index = 0; index < 6 && filled < count; ++index)
        {
          output[filled] = ColorAdjuster.ScaleLinearChannels(baseColors[index], tint);
          ++filled;
        }
      }
      ++step;
    }
    return output;
  }

  private static void MakeOpaque(Color[] colors)
  {
    if (colors == null)
      return;
    for (int index = 0; index < colors.Length; ++index)
    {
      Color color = colors[index];
      // Only alpha changes; the red, green and blue channels are kept.
      colors[index] = Color.FromArgb(255, color);
    }
  }
}
