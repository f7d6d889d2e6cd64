/*
 * Fill settings: opacity defaults to 1 and background defaults to transparent.
 */
using System.Drawing;
internal class FillStyle
{
  internal float opacity = 1f;
  internal Color background = Color.Transparent;
}
