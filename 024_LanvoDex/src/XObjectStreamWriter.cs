/// <summary>
/// Content stream writer that reports XObject as its resource type and passes false for the
/// decoded-length flag.
/// </summary>
internal class XObjectStreamWriter : ContentStreamWriter2 {
    internal XObjectStreamWriter(PdfWriterContext context) : base(context, false) { }
    internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject; }
    }
}
