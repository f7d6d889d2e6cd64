/*
 * A ContentStream without the forced second length entry whose resource type is XObject;
 * ImageObjectWriter builds on it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class XObjectWriter : ContentStream
{
	internal XObjectWriter(PageContext state)
		: base(state, false)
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
