/*
 * A document resource whose type is always XObject, built with false passed to the base
 * constructor.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class XObjectResource : PdfResource
{
    internal XObjectResource(PdfDocument A_0) : base(A_0, false)
    {
    }

    internal override PdfResourceType GetResourceType()
    {
        return PdfResourceType.XObject;
    }
}
