/*
 * Holds fourteen fixed opaque colors and reports whether a given color is among them. A color
 * counts as a match if its Color.Name string equals that of a listed color, or if its alpha, red,
 * green and blue components are all equal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ColorPalette2
{
    private List<Color> colors = new List<Color>(new Color[14]
    {
      Color.FromArgb(255, 38, 38, 38),
      Color.FromArgb(255, 13, 13, 13),
      Color.FromArgb(255, 0, 64, 104),
      Color.FromArgb(255, 12, 12, 12),
      Color.FromArgb(255, 29, 27, 17),
      Color.FromArgb(255, 23, 54, 93),
      Color.FromArgb(255, 15, 36, 62),
      Color.FromArgb(255, 36, 64, 97),
      Color.FromArgb(255, 99, 36, 35),
      Color.FromArgb(255, 64, 49, 82),
      Color.FromArgb(255, 192, 0, 0),
      Color.FromArgb(255, 0, 32, 96),
      Color.FromArgb(255, 0, 0, 255),
      Color.FromArgb(255, 0, 0, 0)
    });

    public bool ContainsColor(Color A_0)
    {
        foreach (Color current in colors)
        {
            // For colors built with FromArgb, Name is the ARGB hex text, but Color.Black's Name is
            // "Black". Color.Black therefore fails this name check against the last entry and is
            // caught by the component check below.
            if (current.Name.Equals(A_0.Name))
            {
                return true;
            }
            if (current.A == A_0.A && current.R == A_0.R && current.G == A_0.G && current.B == A_0.B)
            {
                return true;
            }
        }
        return false;
    }
}
