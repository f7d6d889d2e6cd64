// Written from its callers: the getters of the section's column-balance state (the paginator's column area,
// written after the twin DocumentLayouter.6; out BodyLayoutPass.3 reads the same) and the section-side
// names the built column balancer, picture and table layouters use for it (Section.ReLayout/Height: ColumnBalancer.BalanceColumns/.LayoutCurrentElement,
// PictureLayouter.CalculateWrapBounds, TableLayoutEngine.Layout). The setters are in another LayoutContainer2 half. Also Document.UsePsConversion and Section.LayoutPageSetup, which the paginator sets.
internal partial class LayoutContainer2
{
	// The columns were laid out again (twin Section.ReLayout).
	internal bool __n5f9c4ab08cac7457e9111a30()
	{
		return columnsMerged;
	}

	// The height of the balanced columns (twin Section.Height).
	internal float __n35135aaa6cc23891b40cb3f3()
	{
		return balancedHeight;
	}
}

// The page's node list (item 0 header, 1 footer, 2.. body columns) under the name the column balancer and the picture
// layouter read it by (ColumnBalancer.PeekNextItem/.BalanceColumns/.LayoutObject, PictureLayouter.LayoutPicture; twin DocumentLayouter.5.2 adds the body columns to it),
// as lhn()/GetNodes()/HeaderFooterNodes().
internal partial class PageLayoutCalculator
{
	internal ChildItemList vkc()
	{
		return HeaderFooters;
	}
}

namespace WelriTec
{
	public partial class Document
	{
		// The document is rendered with PostScript conversion: the paginator copies its PDF parameter here when it lays the
		// document out (DocumentPaginator.cs PrepareInitialization, .6 LayoutDocumentPages/PrepareLayout).
		internal bool UsePsConversion { get; set; }
	}

	public partial class Section
	{
		// The section's columns were laid out again (merged or balanced): they are neither widened nor balanced once more.
		internal bool ReLayout
		{
			get { return (this as IHasIdentity).Identity().__n5f9c4ab08cac7457e9111a30(); }
			set { (this as IHasIdentity).Identity().__n785f3ec7eb32f30b90cd0fcf(value); }
		}

		// The copy of the page setup the paginator hands to the document's PageLayout event for the page it starts, as the
		// handler left it (DocumentPaginator.StartNewPage; twins DocumentLayouter.3/.4.3).
		internal PageSetup LayoutPageSetup { get; set; }

		// The height of the section's balanced columns.
		internal float Height
		{
			get { return (this as IHasIdentity).Identity().__n35135aaa6cc23891b40cb3f3(); }
			set { (this as IHasIdentity).Identity().__n6b86b273ff34fce19d6b804e(value); }
		}
	}
}
