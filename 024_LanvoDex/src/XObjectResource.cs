/*
 * Declares a stream-written PDF resource whose ResourceType always reports XObject.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class XObjectResource : StreamObjectWriter
{
	internal XObjectResource(DocumentContext2 context) : base(context, false)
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
