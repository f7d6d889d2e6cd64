// Written from its callers (DocumentPaginator.RenderPageRange DetachShapeTextboxes; twins DocumentLayouter.2/.3.3 ExtractEmbeddedTextboxes,
// PageLayouter.3).
namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// Whether the text box embedded in this shape was taken out into its paragraph for layout; cleared when the
		/// paginator removes the text box again.
		/// </summary>
		internal bool CompleteExtractionOfEmbeddedTextbox { get; set; }
	}
}
