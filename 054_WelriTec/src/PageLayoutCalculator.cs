/*
 * Holds the layout state for one document section. The constructor captures the section's page
 * setup, its header/footer collection and the document background. The class then hands out lazily
 * created lists for header/footer items, fields, shapes and border pictures. The margin properties
 * swap left and right on odd indexes when the document asks for mirrored margins. ApplyPageBorders
 * picks a border-drawing call on the given font resolver from the border apply type. Instances can
 * share a Container list so each can find the one before it. Dispose empties and drops the held
 * lists and disposes the background image, the border pictures and the floating shapes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Interface;

internal partial class PageLayoutCalculator : IDisposable
{
	#region Data members

	private ChildItemList layoutItems;
	private PageSetup pageSetup;
	private HeadersFooters headersFooters;
	private HeaderFooter currentHeaderFooter;
	private ISection section;
	private int sectionIndex;
	private Image backgroundImage;
	private List<IField> headerFields;
	private List<IField> footerFields;
	private List<IField> evenFields;
	private List<LayoutBlock> shapes;
	private ChildItemList firstPageHeaders;
	private ChildItemList firstPageFooters;
	private BorderItemList borderSetPrimary;
	private BorderItemList borderSetFirst;
	private BorderItemList borderSetEven;
	private WrapShapeList floatingShapes;
	private WrapShapeList inlineShapes;
	private bool isLinked;
	private float spacing;
	private int distance;
	private int ordinal;
	private DrawPageState drawState;
	/// <summary>
	/// Shared list that PreviousSection searches; it is assigned from outside through Container.
	/// </summary>
	private List<PageLayoutCalculator> container;
	/// <summary>
	/// Written through IsVisible3 and read back through IsVisible2.
	/// </summary>
	private bool isVisible;
	private Section currentSection;

	#endregion

	/// <summary>
	/// Finds this instance in Container by linear search and returns the entry before it. The
	/// result is null when there is no container, when this instance is not in it (IndexOf gives
	/// -1) or when it is first (index 0).
	/// </summary>
	internal PageLayoutCalculator PreviousSection
	{
		get
		{
			if (Container == null)
			{
				return null;
			}
			int index = Container.IndexOf(this);
			if (index <= 0)
			{
				return null;
			}
			return Container[index - 1];
		}
	}

	internal List<PageLayoutCalculator> Container
	{
		get { return container; }
		set { container = value; }
	}

	internal DrawPageState DrawState
	{
		get { return drawState; }
	}

	internal bool IsVisible2
	{
		get { return isVisible; }
	}

	internal bool IsVisible3
	{
		set { isVisible = value; }
	}

	public ChildItemList HeaderFooters
	{
		get
		{
			if (layoutItems == null)
			{
				// The list is created on first read with no parent node, so this getter never
				// returns null.
				layoutItems = new ChildItemList(this);
			}
			return layoutItems;
		}
	}

	internal ChildItemList FirstPageHeaders
	{
		get
		{
			if (firstPageHeaders == null)
			{
				firstPageHeaders = new ChildItemList(this);
			}
			return firstPageHeaders;
		}
	}

	internal ChildItemList FirstPageFooters
	{
		get
		{
			if (firstPageFooters == null)
			{
				firstPageFooters = new ChildItemList(this);
			}
			return firstPageFooters;
		}
	}

	internal int Distance
	{
		get { return distance; }
		set { distance = value; }
	}

	/// <summary>
	/// Without a section or a document this reports 11; otherwise the document's compatibility mode
	/// is narrowed to a byte.
	/// </summary>
	internal byte DocumentVersion
	{
		get
		{
			if (SectionSource == null || SectionSource.Document == null)
			{
				return 11;
			}
			return (byte)SectionSource.Document.Settings.GetCompatibilityMode();
		}
	}

	internal HeaderFooter CurrentHeaderFooter
	{
		get { return currentHeaderFooter; }
		set { currentHeaderFooter = value; }
	}

	internal int Ordinal
	{
		get { return ordinal; }
		set { ordinal = value; }
	}

	internal bool IsLinked
	{
		get { return isLinked; }
		set { isLinked = value; }
	}

	internal float Spacing
	{
		get { return spacing; }
		set { spacing = value; }
	}

	internal List<IField> HeaderFields
	{
		get
		{
			if (headerFields == null)
			{
				headerFields = new List<IField>();
			}
			return headerFields;
		}
	}

	internal List<IField> FooterFields
	{
		get
		{
			if (footerFields == null)
			{
				footerFields = new List<IField>();
			}
			return footerFields;
		}
	}

	internal List<IField> EvenFields
	{
		get
		{
			if (evenFields == null)
			{
				evenFields = new List<IField>();
			}
			return evenFields;
		}
	}

	internal List<LayoutBlock> Shapes
	{
		get
		{
			if (shapes == null)
			{
				shapes = new List<LayoutBlock>();
			}
			return shapes;
		}
	}

	internal WrapShapeList FloatingShapes
	{
		get
		{
			if (floatingShapes == null)
			{
				floatingShapes = new WrapShapeList();
			}
			return floatingShapes;
		}
		set { floatingShapes = value; }
	}

	internal WrapShapeList InlineShapes
	{
		get
		{
			if (inlineShapes == null)
			{
				inlineShapes = new WrapShapeList();
			}
			return inlineShapes;
		}
		set { inlineShapes = value; }
	}

	internal BorderItemList BorderSetPrimary
	{
		get
		{
			if (borderSetPrimary == null)
			{
				borderSetPrimary = new BorderItemList();
			}
			return borderSetPrimary;
		}
	}

	internal BorderItemList BorderSetFirst
	{
		get
		{
			if (borderSetFirst == null)
			{
				borderSetFirst = new BorderItemList();
			}
			return borderSetFirst;
		}
	}

	internal BorderItemList BorderSetEven
	{
		get
		{
			if (borderSetEven == null)
			{
				borderSetEven = new BorderItemList();
			}
			return borderSetEven;
		}
	}

	public PageSetup Layout
	{
		get { return pageSetup; }
	}

	/// <summary>
	/// Prefers the live section's PageSetup over the one captured in the constructor. Once Dispose
	/// clears section, this falls back to Layout, which Dispose also clears.
	/// </summary>
	internal PageSetup EffectiveLayout
	{
		get
		{
			if (section != null)
			{
				return section.PageSetup;
			}
			return Layout;
		}
	}

	internal ISection SectionSource
	{
		get { return section; }
	}

	public int SectionIndex
	{
		get { return sectionIndex; }
		set { sectionIndex = value; }
	}

	public int PageCount
	{
		get { return pageCount; }
		set { pageCount = value; }
	}

	public Section CurrentSection
	{
		get { return currentSection; }
		set { currentSection = value; }
	}

	/// <summary>
	/// Reads section.Document, so section must be set. With MirrorMargins on and an odd
	/// SectionIndex, the right margin is returned instead: index 3 with Left 72 and Right 36 gives
	/// 36. A negative index gives -1 from %, so it is never mirrored. A stored value of exactly
	/// -0.05f is reported as 0.
	/// </summary>
	public float LeftMargin
	{
		get
		{
			MarginsF margins = pageSetup.Margins;
			float result = 0f;
			if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
			{
				result = (margins.Right == -0.05f) ? 0f : margins.Right;
			}
			else
			{
				result = (margins.Left == -0.05f) ? 0f : margins.Left;
			}
			return result;
		}
	}

	/// <summary>
	/// Counterpart of LeftMargin: on odd indexes with mirrored margins it returns the left margin,
	/// and -0.05f is also reported as zero.
	/// </summary>
	public float RightMargin
	{
		get
		{
			MarginsF margins = pageSetup.Margins;
			float result = 0f;
			if (SectionIndex % 2 == 1 && section.Document.Settings.MirrorMargins)
			{
				result = (margins.Left == -0.05f) ? 0f : margins.Left;
			}
			else
			{
				result = (margins.Right == -0.05f) ? 0f : margins.Right;
			}
			return result;
		}
	}

	private Color backgroundColor = Color.Empty;
	/// <summary>
	/// Starts at 1 until PageCount is set.
	/// </summary>
	private int pageCount = 1;

	/// <summary>
	/// A_0 is dereferenced at once, so it must not be null, and its Document must have a
	/// Background. A_1 becomes SectionIndex, which drives margin mirroring and the first-page
	/// border rules.
	/// </summary>
	public PageLayoutCalculator(ISection A_0, int A_1)
	{
		section = A_0;
		pageSetup = A_0.PageSetup;
		headersFooters = A_0.HeadersFooters;
		sectionIndex = A_1;
		IDocument document = A_0.Document;
		backgroundImage = document.Background.Picture;
		backgroundColor = document.Background.Color;
	}

	/// <summary>
	/// Reading the three BorderSet properties here creates an empty list for any that was never
	/// used, so DisposeItems always receives a list.
	/// </summary>
	public void Dispose()
	{
		headersFooters = null;
		section = null;
		sectionIndex = 0;
		backgroundColor = Color.Empty;
		if (layoutItems != null)
		{
			layoutItems.Clear();
			layoutItems = null;
		}
		if (firstPageHeaders != null)
		{
			firstPageHeaders.Clear();
			firstPageHeaders = null;
		}
		if (firstPageFooters != null)
		{
			firstPageFooters.Clear();
			firstPageFooters = null;
		}
		if (pageSetup != null)
		{
			pageSetup = null;
		}
		// The background image read from the document in the constructor is disposed here, not
		// just dropped.
		if (backgroundImage != null)
		{
			backgroundImage.Dispose();
			backgroundImage = null;
		}
		if (headerFields != null)
		{
			headerFields.Clear();
			headerFields = null;
		}
		if (shapes != null)
		{
			shapes.Clear();
			shapes = null;
		}
		DisposeItems(BorderSetPrimary);
		DisposeItems(BorderSetFirst);
		DisposeItems(BorderSetEven);
		ClearShapes();
	}

	/// <summary>
	/// Disposes each picture record and then empties the list; the list object itself stays
	/// referenced by its field.
	/// </summary>
	private void DisposeItems(List<PictureRecord> A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		if (A_0.Count > 0)
		{
			foreach (PictureRecord item in A_0)
			{
				item.Dispose();
			}
			A_0.Clear();
		}
	}

	/// <summary>
	/// Disposes every floating shape before clearing, then drops the list; the FloatingShapes
	/// getter builds a fresh empty one on the next read.
	/// </summary>
	private void ClearShapes()
	{
		if (floatingShapes != null)
		{
			if (floatingShapes.Count > 0)
			{
				foreach (WrapShape shape in floatingShapes)
				{
					shape.Dispose();
				}
				floatingShapes.Clear();
			}
		}
		floatingShapes = null;
	}

	/// <summary>
	/// The apply type and SectionIndex come from A_0, while the section passed to the drawing call
	/// is this instance's own. FirstPage draws only at index 0, AllExceptFirstPage at any index
	/// above 0 (index 2 draws), AllPages always draws, and any other value draws nothing.
	/// </summary>
	private void ApplyPageBorders(PageLayoutCalculator A_0, FontResolver A_1)
	{
		bool applyBorders = false;
		PageBordersApplyType applyType = A_0.Layout.PageBordersApplyType;
		switch (applyType)
		{
			case PageBordersApplyType.AllPages:
				applyBorders = true;
				break;
			case PageBordersApplyType.FirstPage:
				if (A_0.SectionIndex == 0)
				{
					applyBorders = true;
				}
				break;
			case PageBordersApplyType.AllExceptFirstPage:
				if (A_0.SectionIndex > 0)
				{
					applyBorders = true;
				}
				break;
		}
		// Nothing is drawn without at least one header/footer item, because the bounds come from
		// those items.
		if (!applyBorders || A_0.HeaderFooters.Count == 0)
		{
			return;
		}
		// One item draws section borders from its bounds; two or more draw page borders from the
		// bounds of the first two items.
		if (A_0.HeaderFooters.Count <= 1)
		{
			A_1.DrawSectionBorders(section as Section, A_0.HeaderFooters.GetItem(0).GetBounds());
			return;
		}
		A_1.DrawPageBorders((section as Section).PageSetup, A_0.HeaderFooters.GetItem(0).GetBounds(), A_0.HeaderFooters.GetItem(1).GetBounds());
	}

	/// <summary>
	/// Replaces the list without disposing the shapes already in it, unlike ClearShapes.
	/// </summary>
	internal void InitializeFloatingShapes()
	{
		floatingShapes = new WrapShapeList();
	}
}
