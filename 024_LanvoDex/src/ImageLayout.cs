/*
 * Lays out image content through a layout rebuilt from the encoded bytes of lfa(), or through the
 * base layout when anzq() is off or no bytes come back. LayoutNative instead plays lfa() through
 * MetafilePlayer2.
 */
using System.Drawing;

internal class ImageLayout : LayoutBase
{
    public ImageLayout(PageContext2 context, LayoutFormat format)
        : base(context, format)
    {
    }

    public override GraphicItemNode LayoutContent(SizeF size, DrawOptions options)
    {
        if (options.anzq())
        {
            EncodedStreamWriter writer = new EncodedStreamWriter(lfa());
            byte[] data = writer.leu();

            if (data != null)
            {
                LayoutBase layout = LayoutBase.lfb(data, ley);
                return layout.lfa(size, options);
            }
        }

        return base.lfa(size, options);
    }

    protected override GraphicItemNode LayoutNative(SizeF size, DrawOptions options)
    {
        MetafilePlayer2 player = new MetafilePlayer2(lfa(), ley);
        return player.ldd(size, options.anzr());
    }
}
