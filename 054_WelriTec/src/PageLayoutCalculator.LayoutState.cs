// Written from its callers: the page calculator state the paragraph drawing and the table and picture layouters read.
using System;
using WelriTec;
using WelriTec.Documents;


internal partial class PageLayoutCalculator
{
	// The section a node's page lays out and the part of the page being drawn, under the names the paragraph drawing reads them
	// by through LayoutNode.itz() (FontResolver.CalculateParagraphBounds lih()/lhk() = ParagraphLayouter.5 Section.SourceSection()/DrawState).
	internal WelriTec.Interface.ISection lih()
	{
		return SectionSource;
	}

	internal WelriTec.Documents.Rendering.DrawPageState lhk()
	{
		return DrawState;
	}

	internal WelriTec.Documents.Rendering.DrawPageState GetTextAnchor()
	{
		return DrawState;
	}

	// The body height between the header and footer bands (PageLayoutCalculator.ComputeBodyHeight) under the names the table and
	// picture layouters read it by (DocumentLayoutHelper.7 vko, PictureLayouter.CanFitTextRange BodyHeight; twin PageLayoutCalculator.8).
	internal float vko()
	{
		return ComputeBodyHeight();
	}

	internal float BodyHeight()
	{
		return ComputeBodyHeight();
	}
}
