/*
 * Finds the section under a document-level layout item and forwards paragraph measurement to
 * ComputeWrapRectangle with default arguments.
 */
using WelriTec;
using WelriTec.Documents;
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase2
{
	/// <summary>
	/// Checks three shapes in order: a Document, or a LayoutNode over a Document, whose first itl()
	/// entry is a Section or a LayoutNode over one.
	/// </summary>
	private Section ResolveSection(LayoutItem item, ref LayoutItem2 source)
	{
		if (item.itk() is Document && item.itl().Count > 0 && item.itl().iue(0).itk() is Section)
		{
			source = item.itl().iue(0).itk();
			return item.itl().iue(0).itk() as Section;
		}
		if (item.itk() is LayoutNode && (item.itk() as LayoutNode).cqd() is Document && item.itl().Count > 0
			&& item.itl().iue(0).itk() is LayoutNode && (item.itl().iue(0).itk() as LayoutNode).cqd() is Section)
		{
			// Here source is the wrapping LayoutNode, while the returned value is the Section it
			// holds.
			source = item.itl().iue(0).itk();
			return (item.itl().iue(0).itk() as LayoutNode).cqd() as Section;
		}
		if (item.itk() is LayoutNode && (item.itk() as LayoutNode).cqd() is Document && item.itl().Count > 0
			&& item.itl().iue(0).itk() is Section)
		{
			source = item.itl().iue(0).itk();
			return item.itl().iue(0).itk() as Section;
		}
		// Nothing matched, so source keeps its incoming value.
		return null;
	}

	internal RectangleF MeasureParagraph(FloatingItem A_0, RectangleF A_1, RectangleF A_2, Paragraph A_3, bool A_4, float A_5)
	{
		// Passes 0f as the final argument.
		return this.ComputeWrapRectangle(A_0, A_1, A_2, A_3, A_4, A_5, 0f);
	}

	private RectangleF MeasureParagraph(FloatingItem A_0, RectangleF A_1, RectangleF A_2, float A_3)
	{
		// Passes a null paragraph, false and 0f.
		return this.MeasureParagraph(A_0, A_1, A_2, null, false, 0f);
	}
}
