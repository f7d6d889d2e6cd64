/*
 * Turns a byte record into a page element at the origin, sized by the width and height read from
 * the record's own data.
 */
using System.Drawing;

internal class PageSizeReader : ByteRecord
{
    public PageSizeReader(byte[] data) : base(data)
    {

    }

    protected override RenderElement CreateElement()
    {
        return new PageElement(new PointF(0, 0), this.GetMaximumSizeFromDataBlock(), this.GetData());
    }

    private SizeF GetMaximumSizeFromDataBlock()
    {
        using (ByteReader reader = new ByteReader(this.GetData()))
        {
            return new SizeF((float)reader.ReadWidth(), (float)reader.ReadHeight());
        }
    }
}
