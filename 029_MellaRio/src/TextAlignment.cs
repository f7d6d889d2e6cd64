/*
 * Stores a horizontal and a vertical StringAlignment, each read and written through its own pair
 * of method overloads; both start as Near, the enum's zero value.
 */
using System.Drawing;

internal class TextAlignment
{
    private StringAlignment horAlign;
    private StringAlignment verAlign;
    public StringAlignment Horizontal()
    {
        return this.horAlign;
    }
    public void Horizontal(StringAlignment alignment)
    {
        this.horAlign = alignment;
    }
    public StringAlignment Vertical()
    {
        return this.verAlign;
    }
    public void Vertical(StringAlignment alignment)
    {
        this.verAlign = alignment;
    }
}
