// Written from its callers: the layout data of the containers the paginator lays out and of the paragraph items, and
// the layout's leaf-widget interface DocElement on the paragraph items (PictureLayouter.Layout/.FitTextToLine/.WrapWords/.CalculateWrapBounds and TableLayoutEngine.ComputeCellWidths cast
// a paragraph item to it and measure it; ITextRenderer extends it).
// DocElement's members are the item's measuring and drawing steps under hashed names: the out rendering ShapeItem.cs implements
// them as painter.DrawObject(this, block) / empty / painter.MeasureObject(this) where its built twin WelriTec.ShapeObject2.cs has
// LayoutElement2.RenderBackground (engine.RenderShape(this, node)) / RenderDecorations (empty) / IMeasurable.Measure
// (engine.MeasureShape(this)); XmlParagraphItem2.cs (out) implements them as Drawing.DrawImpl / empty / GetSize(painter) where
// its built twin PictureParagraph.cs has RenderBackground (Shape.DrawImpl) / RenderDecorations / GetSize(layouter). The
// measuring is IMeasurable.Measure under its readable name (FloatingLayoutChecker.2:5-7 = PictureLayouter.Layout:15-16).
using System.Drawing;
using Spire.Layouting;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// The document's layout data: its sections stacked top to bottom (the paginator lays the document out as a container,
		/// as it does a section: Section.Body.cs).
		/// </summary>
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new LayoutContainer2(ChildrenLayoutDirection.Vertical);
		}
	}

	public partial class Body
	{
		/// <summary>
		/// The body's layout data (and a header's or footer's, which the paginator lays out as a container): its paragraphs and
		/// tables stacked top to bottom, as a section's and a cell's (CellLayout: base Vertical).
		/// </summary>
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new LayoutContainer2(ChildrenLayoutDirection.Vertical);
		}
	}
}

namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase : DocElement, IMeasurable
	{
		/// <summary>
		/// A paragraph item's layout data: the plain layout data, as the item renderings make it (PictureParagraph:
		/// ChildLayoutBase, DocXmlPara: ChildContainer, XmlParagraph.2: LayoutContainer).
		/// </summary>
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new LayoutContainer2();
		}

		// The item's drawing steps are its LayoutElement2 ones (the twins above).
		void DocElement.__n5feceb66ffc86f38d952786c(FontResolver painter, LayoutBlock block)
		{
			((LayoutElement2)this).RenderBackground(painter, block);
		}

		void DocElement.__n6b86b273ff34fce19d6b804e(FontResolver painter, LayoutBlock block)
		{
			((LayoutElement2)this).RenderDecorations(painter, block);
		}

		/// <summary>
		/// The item's size. The items whose measuring the layout shows override it (below); for any other item no rendering
		/// shows how it measures (the table layouter's twin statements, TableLayoutEngine.ComputeCellWidths:160-240, measure only text runs,
		/// pictures, picture paragraphs, text boxes and shapes), so its layout fails plainly.
		/// </summary>
		SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
		{
			throw new System.NotSupportedException("Laying out a " + GetType().Name + " is not supported.");
		}

		/// <summary>
		/// The same measuring under its readable name: the column balancer measures any item other than a text run or a piece
		/// of one as IMeasurable (ColumnBalancer.ComputeWrappedRectangle MeasureElementSize), and FloatingLayoutChecker.2:5-7 (IMeasurable element =
		/// (IMeasurable)Owner; element.Measure(...)) is the same statement as PictureLayouter.Layout:15-16 over DocElement.
		/// </summary>
		SizeF IMeasurable.Measure(FontResolver painter)
		{
			return ((DocElement)this).__nd4735e3a265e16eee03f5971(painter);
		}
	}

	public partial class TextRange : DocElement
	{
		/// <summary>
		/// A text run measures as its text in its font (TextRange.Measure).
		/// </summary>
		SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
		{
			return Measure(painter);
		}
	}

	public partial class DocPicture : DocElement, LayoutElement2
	{
		/// <summary>
		/// A picture measures as its size on the page (the renderer's GetPictureSize, as the table layouter measures a picture:
		/// TableLayoutEngine.ComputeCellWidths:175/228).
		/// </summary>
		SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
		{
			return painter.GetPictureSize(this);
		}

		// A picture laid out on a page draws itself on its block, as a shape does (ShapeObject2: engine.RenderShape) and as a
		// hyperlink draws its picture (FontResolver.DrawRun); RenderPicture2 leaves pictures behind or in front of the text alone.
		void LayoutElement2.RenderBackground(FontResolver painter, LayoutBlock block)
		{
			painter.RenderPicture2(this, block, true);
		}

		void LayoutElement2.RenderDecorations(FontResolver painter, LayoutBlock block)
		{
		}

		// An inline picture's layout data marks it as an inline object, the flag the line layout reads as IsFloating
		// (LayoutBlock.LayoutPage/.ComputeLineOffset; IsInlineObject in the twin LayoutElement.6) and the text box's out rendering sets for an inline
		// text box (TextBoxTable.CreateLayoutInfo): its height is then the line's content height.
		protected override void CreateLayoutInfo()
		{
			base.CreateLayoutInfo();
			aec.IsFloating = TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline;
		}
	}
}

internal partial class PictureParagraph : DocElement
{
	// Its size (XmlParagraphItem2, its out rendering: DocElement's measure = GetSize(painter)).
	SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
	{
		return GetSize(painter);
	}
}

internal partial class ShapeObject2 : DocElement
{
	// Its size (ShapeItem, its out rendering: DocElement's measure = painter.MeasureObject(this), which ShapeObject2 names
	// IMeasurable.Measure = engine.MeasureShape(this)).
	SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
	{
		return ((IMeasurable)this).Measure(painter);
	}
}
