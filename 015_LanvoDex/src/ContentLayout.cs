/*
 * Measures content by writing the source's elements into a ContentStream sized to the given area.
 */
using System.Drawing;



internal class ContentLayout : LayoutBase2

{

    // Constructor

    public ContentLayout(ByteReader reader, PageCache cache) : base(reader, cache)

    {

    }





    protected override ContentStream Measure(SizeF size, MeasureContext context)

    {

        // A new writer is built on each call from the current source and layoutSettings, so
        // nothing carries over between measures.
        ElementWriter writer = new ContentElementWriter(GetSource(), layoutSettings);

        return writer.Write(size, context.GetOptions());

    }

}
