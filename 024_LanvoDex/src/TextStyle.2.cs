/*
 * Bundles text styling values: colors held as spr9859, a belsarel007 font, Point2i border and
 * margin, size, spacing, alignment and direction. Copying it copies the fields, but any
 * reference-typed field still points to a shared object.
 */
using System.Drawing;
using System.Windows.Forms;
using LanvoDex.Native;

internal struct TextStyle
{
    public int Size;

    public spr9859 Foreground;

    public belsarel007 Font;

    public spr9859 Background;

    public Point2i Border;

    public Point2i Margin;

    public spr9859 Shadow;

    public spr4123 Alignment;

    public spr9859 Highlight;

    public spr9859 Outline;

    public int Spacing;

    public spr6711 Direction;
}
