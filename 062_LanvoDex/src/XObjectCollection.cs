/*
 * Resource collection that reports its type as XObject and hands its FontContext2 owner to the
 * base class.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class XObjectCollection : ResourceCollection
{
    internal XObjectCollection(FontContext2 owner)
        : base(owner, false)
    {
    }

	internal override PdfResourceType ResourceType
	{
		get
        {
            return PdfResourceType.XObject;
        }
	}
}
