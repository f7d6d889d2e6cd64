/// <summary>
/// A content writer for XObject resources that always passes false for the decoded-length flag and
/// otherwise writes as its base does.
/// </summary>
internal class XObjectContentWriter : PdfContentWriter 
{
    internal XObjectContentWriter(RenderContext renderContext) 
        : 
        base(renderContext, false)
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
