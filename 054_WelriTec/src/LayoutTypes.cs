// Layout type names the layouter files use for built classes (aliases), and the split text piece under the member names its callers use.

// The piece of a text run that a line break splits off (owner run, text): FloatingLayoutChecker, BodyLayouter name it
// ContainerItem where DocumentLayoutHelper (the twin of FloatingLayoutChecker.4) and ChildWindow name it TextSegment.
global using ContainerItem = TextSegment;
// The text widget a TextSegment is cut from (Text, Draw(context, element, text), Fit, metrics): FloatingLayoutChecker and
// PictureLayouter name it LayoutOwner (TextSegment.2 and DocumentLayoutHelper name it ITextWidget).
global using LayoutOwner = ITextWidget;
// The laid-out item a LayoutNode holds (LayoutNode(IHasIdentity), GetItem()): FloatingLayoutChecker and BodyLayouter
// name it DocumentItem.
global using DocumentItem = IHasIdentity;
// The part of a container from a start index on, whose first item may be the rest of a split item (the layouters carry
// a paragraph or cell over to the next page with it): BodyLayouter, FontResolver, LayoutNode, ... name it ParagraphHolder.
global using ParagraphHolder = CollectionSlice;

internal partial class TextSegment
{
	/// <summary>
	/// The run the piece was cut from, under the names the layouters call it by (BodyLayouter.8, FloatingLayoutChecker:
	/// GetInnerItem; FloatingLayoutChecker.4: GetSourceItem; BodyLayouter.6: GetFirstItem; igg).
	/// </summary>
	internal ITextWidget GetInnerItem()
	{
		return Source;
	}

	internal ITextWidget GetSourceItem()
	{
		return Source;
	}

	internal ITextWidget GetFirstItem()
	{
		return Source;
	}

	internal ITextWidget GetOwnerItem()
	{
		return Source;
	}

	internal ITextWidget igg()
	{
		return Source;
	}

	// The run under the picture layouter's names (PictureLayouter.Layout/.FitTabStops/.SplitRunToFit: hrx; PictureLayouter.WrapWords: SourceRange).
	internal ITextWidget hrx()
	{
		return Source;
	}

	internal ITextWidget SourceRange()
	{
		return Source;
	}

	/// <summary>
	/// The text of the piece (BodyLayouter.3, FloatingLayoutChecker.5: ige).
	/// </summary>
	internal string ige()
	{
		return Text;
	}

	// The text under the picture layouter's name (PictureLayouter.Layout/.FitTabStops: hrw).
	internal string hrw()
	{
		return Text;
	}
}


internal partial class CollectionSlice
{
	/// <summary>
	/// The container the slice is finally taken from, under the names the layouters call it by (BodyLayouter: cdf;
	/// FontResolver, LayoutNode.4, BodyLayoutPass: cqq; LayoutNode.2: GetParagraph).
	/// </summary>
	internal IIndexedCollection cdf()
	{
		return Parent;
	}

	internal IIndexedCollection cqq()
	{
		return Parent;
	}

	internal IIndexedCollection GetParagraph()
	{
		return Parent;
	}

	// BodyLayouter.4/.6, TrySplitLastNode: GetOwner; BodyLayouter.8, DocumentPaginator.HeaderFooters: GetContent.
	internal IIndexedCollection GetOwner()
	{
		return Parent;
	}

	internal IIndexedCollection GetContent()
	{
		return Parent;
	}

	/// <summary>
	/// The container the slice was made from, itself a slice when a split is split again (DocumentPaginator: cqp;
	/// Layout.Table: GetContainer).
	/// </summary>
	internal IIndexedCollection cqp()
	{
		return source;
	}

	internal IIndexedCollection GetContainer()
	{
		return source;
	}

	/// <summary>
	/// The first item of the slice (Layout.Table: GetItem).
	/// </summary>
	internal IRenderSurface GetItem()
	{
		return container;
	}

	/// <summary>
	/// The index in the source container the slice starts at (Layout.Table: GetIndex).
	/// </summary>
	internal int GetIndex()
	{
		return startIndex;
	}

	/// <summary>
	/// The number of items in the slice (BodyLayouter.5, ParagraphLayout.2: __n5feceb66ffc86f38d952786c; BodyLayouter.4:
	/// GetIndexFromEnd, where the item before the slice is found counting back from the end of the container).
	/// </summary>
	internal int __n5feceb66ffc86f38d952786c()
	{
		return Count2;
	}

	internal int GetIndexFromEnd()
	{
		return Count2;
	}
}

internal abstract partial class LayoutBase
{

	/// <summary>
	/// The layout area in the naming of FloatingLayoutChecker and BodyLayouter (jeu; they read mad/lzt/lzu of it, as of
	/// PageMetrics).
	/// </summary>
	protected ClientLayoutArea jeu
	{
		get { return layoutArea; }
	}

	/// <summary>
	/// The item this layouter lays out, as the body and paragraph layouters read it from a child layouter (jfg).
	/// </summary>
	internal object jfg()
	{
		return GetOwner();
	}

	/// <summary>
	/// The item this layouter lays out as the container whose items it lays out one by one (BodyLayouter.5/.7,
	/// ParagraphLayout.2: jfw); null for an item that holds no items.
	/// </summary>
	protected IIndexedCollection jfw()
	{
		return GetOwner() as IIndexedCollection;
	}
}



internal partial class PictureLayouter
{
	/// <summary>
	/// The block the picture layouter builds for its item (Layout returns it): PictureLayouter.Layout/.CalculateWrapBounds/.LayoutPicture/.Positions name it
	/// PageBounds, PictureLayouter.FitTextToLine LayoutResult: the element the layouter pass builds (eie), which the column balancer reads
	/// from the child layouter it placed (CurrentBlock, ColumnBalancer.SplitElement), as ColumnBalancer's PageBounds.
	/// </summary>
	private LayoutBlock PageBounds
	{
		get { return eie; }
		set { eie = value; }
	}

	private LayoutBlock LayoutResult
	{
		get { return eie; }
		set { eie = value; }
	}
}

internal partial class ColumnBalancer
{
	/// <summary>
	/// The block the column balancer builds (ColumnBalancer.PeekNextItem Layout returns it; .MeasureContentHeight, .ParagraphHasColumnBreak read its owner and children):
	/// the element the layouter pass builds (eie), as the twin pieces read it.
	/// </summary>
	protected LayoutBlock PageBounds
	{
		get { return eie; }
		set { eie = value; }
	}

	/// <summary>
	/// The layout area, as ColumnBalancer.LayoutFieldsAndFrames reads it (LayoutGeometry).
	/// </summary>
	private ClientLayoutArea LayoutGeometry
	{
		get { return layoutArea; }
	}
}
