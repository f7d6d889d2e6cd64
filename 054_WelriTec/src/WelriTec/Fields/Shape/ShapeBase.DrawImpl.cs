// Written from its callers (the picture paragraph item PictureParagraph and its rendering
// XmlParagraphItem2): the shape drawing step of a laid-out item, as the page renderer draws the shapes of its blocks
// (FontResolver.RenderShape: inline and square/tight shapes; behind/in-front shapes are drawn by the page pass).
namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// Draws the shape into the layout block it was laid out in.
		/// </summary>
		internal void DrawImpl(FontResolver layouter, LayoutBlock block)
		{
			layouter.RenderShape(this as global::ShapeObject, block);
		}
	}
}
