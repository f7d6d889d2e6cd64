/*
 * A layout factory that builds text layouts with a LabelLayoutBuilder. The builder takes the
 * factory's context and options and lays out the source's content at the template size.
 */
using System.Drawing;

internal class LayoutFactory : LayoutFactoryBase
{
    public LayoutFactory(LayoutContext context, LayoutOptions options)
        : base(context, options)
    {
    }

    protected override LabelElement CreateTextLayout(SizeF templateSize, LayoutSource source)
    {
        LabelLayoutBuilderBase labelLayoutBuilder = new LabelLayoutBuilder(GetContext(), this.Options);
        return labelLayoutBuilder.Build(templateSize, source.GetContent());
    }
}
