/*
 * Lays out a metafile shape on a page, choosing a cut height that keeps text lines and images
 * whole and placing the hyperlinks that fall above the cut. ResolveBounds starts from the base
 * layout. It then moves the cut point through the text and image region tables, working in pixels
 * at the metafile's vertical resolution, and finally adds URI annotations. AdjustHyperlinks
 * removes the placed links and shifts the rest up for the next page. GetRemainingHeight searches
 * backward for an earlier cut point.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayoutHandler : ShapeWidgetLayouter
{
	public MetafileLayoutHandler(PdfMetafile metafile)
		: base(metafile)
	{
	}

	public PdfMetafile Metafile {
		get {
			return this.Shape as PdfMetafile;
		}
	}

	private PenHandle TextRegions {
		get {
			return this.Metafile.TextRegions;
		}
	}

	private ImageRegionCollection ImageRegions {
		get {
			return this.Metafile.ImageRegions;
		}
	}

	/// <summary>
	/// Removes the links already placed and empties the caller's list. It then re-adds every
	/// remaining link moved up by layoutedOffset, so a link at Y 900 with offset 700 ends at Y 200.
	/// The clone keeps the remaining links while the collection is cleared and refilled.
	/// </summary>
	internal void AdjustHyperlinks(ArrayList origLinks, float layoutedOffset)
	{
		foreach (HyperlinkItem origLink in origLinks)
		{
			this.Metafile.HtmlHyperlinksCollection.Remove(origLink);
		}
		origLinks.Clear();
		origLinks = (this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList);
		this.Metafile.HtmlHyperlinksCollection.Clear();
		foreach (HyperlinkItem link in origLinks)
		{
			float dy = link.Rectangle.Y - layoutedOffset;
			link.Rectangle = new RectangleF(link.Rectangle.X, dy, link.Rectangle.Width, link.Rectangle.Height);
			this.Metafile.HtmlHyperlinksCollection.Add(link);
		}
	}

	protected override RectangleF ResolveBounds(PdfPageBase currentPage, RectangleF bounds, RectangleF currentBounds, PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		RectangleF result = base.ResolveBounds(currentPage, bounds, currentBounds, param);
		PdfTextLayout format = param.Format;
		PdfMetafileLayoutFormat metafileFormat = (format as PdfMetafileLayoutFormat);
		// Without a metafile layout format, text lines are kept whole and images may be split.
		bool splitTextLines;
		if (metafileFormat != null)
		{
			splitTextLines = metafileFormat.SplitTextLines;
		}
		else
		{
			splitTextLines = true;
		}
		bool splitImages;
		if (metafileFormat != null)
		{
			splitImages = metafileFormat.SplitImages;
		}
		else
		{
			splitImages = false;
		}
		// To keep text lines whole, the proposed bottom is converted to pixels, pushed forward
		// past any connected text line, and converted back to points.
		if (this.TextRegions != null && !splitTextLines)
		{
			float location = currentBounds.Y + result.Height;
			PdfUnitConvertor converter = new PdfUnitConvertor(this.Metafile.VerticalResolution);
			location = converter.ConvertToPixels(location, PdfGraphicsUnit.Point);
			location = this.TextRegions.ForwardLocationUntilConnected(location);
			// When the base height is already taller than the page, the search backs up 2 pixels
			// and runs again, and the height is then clamped to the client height.
			if (result.Height > currentPage.GetClientSize().Height)
			{
				location -= 2f;
				location = this.TextRegions.ForwardLocationUntilConnected(location);
			}
			location = converter.ConvertFromPixels(location, PdfGraphicsUnit.Point);
			float textHeight = location - currentBounds.Y;
			result.Height = (currentPage != null && currentPage.GetClientSize().Height < textHeight) ? currentPage.GetClientSize().Height : textHeight;
			// For a part not starting at Y 0, a bottom past the client area is pulled back by the
			// overflow, and the text search is repeated from the new bottom.
			if (result.Y != 0f)
			{
				float bottom = result.Y + textHeight;
				if (bottom > currentPage.GetClientSize().Height)
				{
					float clientHeight = currentPage.GetClientSize().Height;
					float overflow = bottom - clientHeight;
					result.Height = textHeight - overflow;
					location = currentBounds.Y + result.Height;
					location = converter.ConvertToPixels(location, PdfGraphicsUnit.Point);
					location = this.TextRegions.ForwardLocationUntilConnected(location);
					location = converter.ConvertFromPixels(location, PdfGraphicsUnit.Point);
					textHeight = location - currentBounds.Y;
					result.Height = (currentPage != null && currentPage.GetClientSize().Height < textHeight) ? currentPage.GetClientSize().Height : textHeight;
				}
			}
		}
		// To keep images whole, the bottom is pushed forward in the image table; if it moved, it
		// is floored to a whole point.
		if (this.ImageRegions != null && !splitImages)
		{
			float originalHeight = result.Height;
			float imageLocation = currentBounds.Y + result.Height;
			PdfUnitConvertor imageConverter = new PdfUnitConvertor(this.Metafile.VerticalResolution);
			imageLocation = imageConverter.ConvertToPixels(imageLocation, PdfGraphicsUnit.Point);
			imageLocation = this.ImageRegions.ForwardLocationUntilNotConverted(imageLocation);
			imageLocation = imageConverter.ConvertFromPixels(imageLocation, PdfGraphicsUnit.Point);
			if (Math.Round(imageLocation) != Math.Round(currentBounds.Y + result.Height))
			{
				imageLocation = (float)Math.Floor(imageLocation);
			}
			float imageHeight = imageLocation - currentBounds.Y;
			// A zero image height, or a zero result from the text table, restores the height from
			// before this step.
			if (imageHeight == 0f || this.TextRegions.ForwardLocationUntilConnected() == 0)
			{
				result.Height = originalHeight;
			}
			else
			{
				PdfPageBase layoutPage = param.Page;
				if (currentBounds.Height > layoutPage.Size.Height)
				{
					result.Height = imageHeight;
				}
				if (this.TextRegions != null && !splitTextLines)
				{
					imageLocation = currentBounds.Y + result.Height;
					imageLocation = imageConverter.ConvertToPixels(imageLocation, PdfGraphicsUnit.Point);
					imageLocation = this.TextRegions.ForwardLocationUntilConnected(imageLocation);
					imageLocation = imageConverter.ConvertFromPixels(imageLocation, PdfGraphicsUnit.Point);
					imageHeight = imageLocation - currentBounds.Y;
					result.Height = (currentPage != null && currentPage.GetClientSize().Height < imageHeight) ? currentPage.GetClientSize().Height : imageHeight;
				}
				else
				{
					result.Height = imageHeight;
				}
			}
		}
		PdfPageBase page = currentPage;
		ArrayList layoutedLinks = new ArrayList();
		// Each link whose top lies above the laid-out height becomes a borderless URI annotation
		// on this page and is collected for AdjustHyperlinks.
		foreach (HyperlinkItem link in this.Metafile.HtmlHyperlinksCollection)
		{
			float layoutedHeight = result.Height;
			if (layoutedHeight > link.Rectangle.Y)
			{
				PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(link.Rectangle, link.Uri);
				uriAnnotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(uriAnnotation);
				layoutedLinks.Add(link);
			}
		}
		this.AdjustHyperlinks(layoutedLinks, result.Height);
		return result;
	}

	/// <summary>
	/// Scans offsets from the bounds height down to 1 point. At each offset, the text table is
	/// searched backward and that result is then searched backward in the image table. The first
	/// nonzero hit sets the height to one point above it relative to currentBounds.Y, and the scan
	/// runs at most twice; with no hit, the bounds height is returned.
	/// </summary>
	protected override float GetRemainingHeight(RectangleF bounds, RectangleF currentBounds, PdfPageBase currentPage)
	{
		RectangleF result = bounds;
		int passes = 0;
		bool found = false;
		float location = 0f;
		do
		{
			found = false;
			int offset = (int)result.Height;
			while (offset > 0)
			{
				location = currentBounds.Y + offset;
				PdfUnitConvertor converter = new PdfUnitConvertor(this.Metafile.VerticalResolution);
				location = converter.ConvertToPixels(location, PdfGraphicsUnit.Point);
				location = this.TextRegions.BackwardLocationUntilNotConnected(location);
				location = converter.ConvertFromPixels(location, PdfGraphicsUnit.Point);
				bool textFound = (location != 0f);
				location = converter.ConvertToPixels(location, PdfGraphicsUnit.Point);
				location = this.ImageRegions.BackwardLocationUntilConverted(location);
				location = converter.ConvertFromPixels(location, PdfGraphicsUnit.Point);
				bool imageFound = (location != 0f);
				found = textFound || imageFound;
				if (found)
				{
					location -= currentBounds.Y;
					result.Height = location - 1f;
					passes++;
					break;
				}
				offset--;
			}
		}
		while (found && passes < 2);
		return result.Height;
	}
}
