using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Metafile paginator (pager).
/// </summary>
internal class MetafileLayoutHandler : ShapeWidgetLayouter
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MetafileLayoutHandler"/> class.
	/// </summary>
	/// <param name="metafile">The metafile.</param>
	public MetafileLayoutHandler(PdfMetafile metafile):base(metafile)
	{	
	}		
	/// <summary>
	/// Gets the metafile.
	/// </summary>
	/// <value>The metafile.</value>
	public PdfMetafile Metafile()
	{			
		return ShapeWidget() as PdfMetafile;			
	}
	/// <summary>
	/// Gets the text regions.
	/// </summary>
	/// <value>The text regions.</value>
	private PenHandle TextRegions()
	{						
		return Metafile().TextRegions;
	}		
	/// <summary>
	/// Gets the image regions.
	/// </summary>
	/// <value>The image regions.</value>
	private BrushHandle ImageRegions()
	{						
		return Metafile().ImageRegions;			
	}				
	/// <summary>
	/// Update page links.
	/// </summary>
	/// <param name="hlinks">The hyperlink list.</param>
	/// <param name="height">The height taken on the page.</param>
	internal void AdjustHyperlinks(ArrayList hlinks, float height)
	{
		//rewrite annotation list
		foreach(HyperlinkItem h in hlinks)
		{
			Metafile().HtmlHyperlinksCollection.Remove(h);
		}
		hlinks.Clear();
		hlinks = Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;
		Metafile().HtmlHyperlinksCollection.Clear();			
		foreach(HyperlinkItem h in hlinks)
		{
			RectangleF b = h.gre();
			float y = b.Y - height;
			h.grf(new RectangleF(
				h.gre().X,
				y,
				h.gre().Width,
				h.gre().Height));				
			Metafile().HtmlHyperlinksCollection.Add(h);
		}						
		return;
	}
	/// <summary>
	/// Layouts the metafile.
	/// </summary>
	/// <param name="page">The page.</param>
	/// <param name="bounds">The bounds.</param>
	/// <param name="currentPageBounds">The current page bounds.</param>
	/// <param name="layout">The layout.</param>
	/// <returns>The remaining metafile region.</returns>
	protected override RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF currentPageBounds, PdfLayoutParams layout)
	{
		RectangleF rem;
		if (layout == null)
		{
			throw new ArgumentNullException("layout");
		}
		rem = base.ResolveBounds(page, bounds, currentPageBounds, layout);
		PdfMetafileLayoutFormat fmt = layout.Format
			as PdfMetafileLayoutFormat;
		bool slText = fmt != null?
			fmt.SplitTextLines: true;

		bool slImages = fmt != null?
			fmt.SplitImages: false;

		if (TextRegions() != null && !slText)
		{
			//make the region to end where the text finishes
			float y = currentPageBounds.Y+rem.Height;
			PdfUnitConvertor cnv = new PdfUnitConvertor(Metafile().VerticalResolution);
			y = cnv.ConvertToPixels(y, PdfGraphicsUnit.Point);
			y = TextRegions().zbd(y);
			if (rem.Height > page.GetClientSize().Height)
			{
				//try to move up
				y -= 2;
				y = TextRegions().zbd(y);
			}
			y = cnv.ConvertFromPixels(y, PdfGraphicsUnit.Point);
			float h = y - currentPageBounds.Y;
			rem.Height = page != null && page.GetClientSize().Height < h?
				page.GetClientSize().Height:h;
			if (rem.Y != 0)
			{
				float bottom = rem.Y + h;
				if (bottom > page.GetClientSize().Height)
				{
					//don't extend over page end
					rem.Height = h-(bottom-page.GetClientSize().Height);
					y = currentPageBounds.Y+rem.Height;
					y = cnv.ConvertToPixels(y, PdfGraphicsUnit.Point);
					y = TextRegions().zbd(y);
					y = cnv.ConvertFromPixels(y, PdfGraphicsUnit.Point);
					h = y - currentPageBounds.Y;
					rem.Height = page != null && page.GetClientSize().Height < h?
						page.GetClientSize().Height:h;
				}
			}
		}
		if (ImageRegions() != null && !slImages)
		{
			//make the region to end where the image finishes
			float h = rem.Height;
			float y = currentPageBounds.Y+rem.Height;
			PdfUnitConvertor cnv = new PdfUnitConvertor(Metafile().VerticalResolution);
			y = cnv.ConvertToPixels(y, PdfGraphicsUnit.Point);
			y = ImageRegions().rui(y);
			y = cnv.ConvertFromPixels(y, PdfGraphicsUnit.Point);
			if (Math.Round(y) != Math.Round(currentPageBounds.Y+rem.Height))
			{
				y = (float)Math.Floor(y);
			}
			float imageHeight = y - currentPageBounds.Y;
			if (imageHeight == 0 || TextRegions().zbd() == 0)
			{
				rem.Height = h;	
			}
			else
			{
				//height larger than page size
				if (currentPageBounds.Height > layout.Page.Size.Height)
				{
					rem.Height = imageHeight;
				}
				if (TextRegions() != null && !slText)
				{
					y = currentPageBounds.Y+rem.Height;
					y = cnv.ConvertToPixels(y, PdfGraphicsUnit.Point);
					y = TextRegions().zbd(y);
					y = cnv.ConvertFromPixels(y, PdfGraphicsUnit.Point);
					imageHeight = y - currentPageBounds.Y;
					rem.Height = page != null && page.GetClientSize().Height < imageHeight?
						page.GetClientSize().Height:imageHeight;
				}
				else
				{
					rem.Height = imageHeight;
				}
			}
		}
		//update hyperlinks
		ArrayList hlinks = new ArrayList();
		foreach(HyperlinkItem h in Metafile().HtmlHyperlinksCollection)
		{
			if (rem.Height > h.gre().Y)
			{
				PdfUriAnnotation hla = 
					new PdfUriAnnotation(h.gre(), h.grf());
				hla.Border.Width = 0;
				page.AnnotationsWidget.Add(hla);
				hlinks.Add(h);
			}
		}
		AdjustHyperlinks(hlinks, rem.Height);
		return rem;
	}
	/// <summary>
	/// Draging space (used for splitting on pages) 
	///  along the current region.
	/// </summary>
	/// <param name="currentPageBounds">The current bounds.</param>
	/// <param name="bounds">The region.</param>
	/// <param name="page">The page.</param>
	/// <returns>Necessary cleared space.</returns>
	protected override float GetAvailableHeight(RectangleF currentPageBounds, RectangleF bounds, PdfPageBase page)
	{
		int ret = 0;
		RectangleF rem = currentPageBounds;			
		bool foundEps = false;
		float y = 0;
		PdfUnitConvertor cnv;
		do
		{
			for (int epsilon = (int)rem.Height; epsilon > 0; --epsilon)
			{
				y = bounds.Y+epsilon;
				cnv = new PdfUnitConvertor(Metafile().VerticalResolution);
				y = cnv.ConvertToPixels(y, PdfGraphicsUnit.Point);
				y = TextRegions().zbf(y);
				y = cnv.ConvertFromPixels(y, PdfGraphicsUnit.Point);
				bool textFound = y != 0;
				y = cnv.ConvertToPixels(y, PdfGraphicsUnit.Point);
				y = ImageRegions().ruj(y);
				y = cnv.ConvertFromPixels(y, PdfGraphicsUnit.Point);
				foundEps = textFound || y != 0;
				if (foundEps)
				{
					y-=bounds.Y;
					rem.Height = y-1;
					ret++;
					break;
				}
			}
		}
		while (foundEps && ret < 2);
		return rem.Height;
	}
}
