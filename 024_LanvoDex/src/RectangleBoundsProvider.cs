/*
 * Wraps a fixed rectangle in one text layout and creates geometry handlers tied to this provider.
 */
using System.Drawing;

internal class RectangleBoundsProvider : ILayoutProvider
{

    private readonly ITextLayout layout;

    public RectangleBoundsProvider(RectangleF bounds)
    {
        layout = new TextColumnLayout(1, 0D, bounds);
    }

    public IListTransformer CreateTransformer()
    {
        // Each call returns a new handler.
        return new RectangleGeometryHandler(this);
    }

    public ITextLayout GetStyle()
    {
        return layout;
    }

}
