/*
 * Lays out a given size into an element group, using a first-pass layout where the spec permits
 * and a fallback layout otherwise.
 */
using System.Drawing;

internal class SizeMeasurer : BasicLayoutBuilder
{
    public SizeMeasurer(Page2 page, Document document) : base(page, document)
    {
    }

    protected override ElementGroup2 __n5feceb66ffc86f38d952786c(SizeF size, LayoutSpec spec)
    {
        if (spec.ajzo())
        {
            ILayoutEngine firstPass = new FirstPassLayout(krk(), kri);
            ElementGroup2 result = firstPass.kpq(size, spec.ajzp() || spec.ajzn());
            // The first-pass result stands unless kri.anxs() and spec.ajzp() are both true; only
            // then does the fallback run instead.
            if (!kri.anxs() || !spec.ajzp())
            {
                return result;
            }
            AfterFirstPass();
        }
        kri.anxt(false);
        ILayoutEngine fallback = new FallbackLayout(krk(), kri);
        return fallback.kpq(size, spec.ajzn());
    }

    private void AfterFirstPass()
    {
    }
}
