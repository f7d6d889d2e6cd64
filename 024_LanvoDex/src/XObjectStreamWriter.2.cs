/// <summary>
/// A ContentStreamWriter that never writes the extra /Length entry and always reports its resource
/// type as XObject.
/// </summary>
internal class XObjectStreamWriter : ContentStreamWriter
{
	internal XObjectStreamWriter(Document4 document)
		: base(document, false)
	{
	}

	internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject;
		}
	}
}
