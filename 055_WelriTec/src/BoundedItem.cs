/*
 * Exposes a Bounds method that always returns an empty, all-zero Rectangle.
 */
using System.Drawing;

internal sealed class BoundedItem
{
  public Rectangle Bounds() { return new Rectangle(); }
}
