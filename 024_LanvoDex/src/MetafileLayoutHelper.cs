/*
 * Lays out a metafile widget one page at a time, trimming the height placed on each page so the
 * cut lands on a text line or image break rather than through it, unless the layout format allows
 * splitting. LayoutElement starts from the base bounds, moves the bottom edge into pixel space at
 * the metafile's vertical resolution to query the text and image regions, and then converts it
 * back to points. It then turns hyperlinks above the cut into URI annotations on the page and
 * shifts the remaining ones up. The metafile's hyperlink collection is shared state that is
 * consumed across successive page layouts. FitHeightToPage searches downward for a text or image
 * gap.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Drawing;

internal class MetafileLayoutHelper : ShapeWidgetLayouter
{
	public MetafileLayoutHelper(PdfMetafile metafile) : base(metafile)
	{
	}

	public PdfMetafile Metafile
	{
		get
		{
			return base.GetWidget() as PdfMetafile;
		}
	}

	private DeviceState TextRegions
	{
		get
		{
			return this.Metafile.TextRegions;
		}
	}

	private HandleTable ImageRegions
	{
		get
		{
			return this.Metafile.ImageRegions;
		}
	}

	/// <summary>
	/// Takes each placed hyperlink out of the metafile collection and then rebuilds the collection
	/// with the rest moved up by offset. For example, a link at Y 900 with offset 700 ends at Y
	/// 200. The caller's list is emptied; the later reassignment only rebinds the local parameter.
	/// </summary>
	internal void OffsetHyperlinks(ArrayList hyperlinks, float offset)
	{
		foreach (object obj in hyperlinks)
		{
			HyperlinkItem hyperlink = (HyperlinkItem)obj;
			this.Metafile.HtmlHyperlinksCollection.Remove(hyperlink);
		}
		hyperlinks.Clear();
		// Snapshot taken before clearing, so the loop reads the old items while re-adding into the
		// emptied collection.
		hyperlinks = (this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList);
		this.Metafile.HtmlHyperlinksCollection.Clear();
		foreach (object obj2 in hyperlinks)
		{
			HyperlinkItem movedHyperlink = (HyperlinkItem)obj2;
			RectangleF linkBounds = movedHyperlink.Bounds;
			float y = linkBounds.Y - offset;
			movedHyperlink.Bounds = new RectangleF(linkBounds.X, y, linkBounds.Width, linkBounds.Height);
			this.Metafile.HtmlHyperlinksCollection.Add(movedHyperlink);
		}
	}

	protected override RectangleF LayoutElement(PdfPageBase page, RectangleF bounds, RectangleF currentBounds, PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		RectangleF result = base.CalculateBounds(page, bounds, currentBounds, param);
		PdfTextLayout format = param.Format;
		PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;
		// With no metafile-specific format, text lines are kept whole and images may be split.
		bool splitTextLines;
		if (metafileFormat == null)
		{
			splitTextLines = true;
		}
		else
		{
			splitTextLines = metafileFormat.SplitTextLines;
		}
		bool splitImages;
		if (metafileFormat == null)
		{
			splitImages = false;
		}
		else
		{
			splitImages = metafileFormat.SplitImages;
		}
		if (this.TextRegions != null && !splitTextLines)
		{
			// Region queries work in pixels, so the piece's bottom edge in points is converted
			// using the metafile's vertical resolution.
			float textBottom = currentBounds.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
			textBottom = convertor.ConvertToPixels(textBottom, PdfGraphicsUnit.Point);
			textBottom = this.TextRegions.GetTextBreak(textBottom);
			// For content taller than the page client area, the search steps back 2 pixels and
			// asks for a text break again.
			if (result.Height > page.GetClientSize().Height)
			{
				textBottom -= 2f;
				textBottom = this.TextRegions.GetTextBreak(textBottom);
			}
			textBottom = convertor.ConvertFromPixels(textBottom, PdfGraphicsUnit.Point);
			float textHeight = textBottom - currentBounds.Y;
			// The height comes from the text break and is clamped to the page client height.
			if (page == null)
			{
				result.Height = textHeight;
			}
			else if (page.GetClientSize().Height < textHeight)
			{
				result.Height = page.GetClientSize().Height;
			}
			else
			{
				result.Height = textHeight;
			}
			// For a piece that does not start at Y 0, any part past the client area is cut off and
			// the break is recomputed. For example, Y 100, text height 800 and client height 842
			// give an overflow of 58 and a height of 742 before re-snapping.
			if (result.Y != 0f)
			{
				float textEnd = result.Y + textHeight;
				if (textEnd > page.GetClientSize().Height)
				{
					float clientHeight = page.GetClientSize().Height;
					float overflow = textEnd - clientHeight;
					result.Height = textHeight - overflow;
					textBottom = currentBounds.Y + result.Height;
					textBottom = convertor.ConvertToPixels(textBottom, PdfGraphicsUnit.Point);
					textBottom = this.TextRegions.GetTextBreak(textBottom);
					textBottom = convertor.ConvertFromPixels(textBottom, PdfGraphicsUnit.Point);
					textHeight = textBottom - currentBounds.Y;
					if (page == null)
					{
						result.Height = textHeight;
					}
					else if (page.GetClientSize().Height < textHeight)
					{
						result.Height = page.GetClientSize().Height;
					}
					else
					{
						result.Height = textHeight;
					}
				}
			}
		}
		// Image breaks are applied after text breaks, starting from the possibly already trimmed
		// height.
		if (this.ImageRegions != null && !splitImages)
		{
			float previousHeight = result.Height;
			float imageBottom = currentBounds.Y + result.Height;
			PdfUnitConvertor imageConvertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
			imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
			imageBottom = this.ImageRegions.GetImageBreak(imageBottom);
			imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
			// When the image break moved the bottom edge, fractional points are dropped. For
			// example, 512.7 becomes 512.
			if (Math.Round((double)imageBottom) != Math.Round((double)(currentBounds.Y + result.Height)))
			{
				imageBottom = (float)Math.Floor((double)imageBottom);
			}
			float imageHeight = imageBottom - currentBounds.Y;
			// A zero image height, or no text regions, restores the height from before this block.
			if (imageHeight == 0f || this.TextRegions.GetRegionCount() == 0)
			{
				result.Height = previousHeight;
			}
			else
			{
				PdfPageBase layoutPage = param.Page;
				if (currentBounds.Height > layoutPage.Size.Height)
				{
					result.Height = imageHeight;
				}
				// When text lines are protected, the height is snapped to a text break again,
				// starting from the current height. For content taller than the page, that height
				// has already been set to the image height.
				if (this.TextRegions == null || splitTextLines)
				{
					result.Height = imageHeight;
				}
				else
				{
					imageBottom = currentBounds.Y + result.Height;
					imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
					imageBottom = this.TextRegions.GetTextBreak(imageBottom);
					imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
					imageHeight = imageBottom - currentBounds.Y;
					if (page == null)
					{
						result.Height = imageHeight;
					}
					else if (page.GetClientSize().Height < imageHeight)
					{
						result.Height = page.GetClientSize().Height;
					}
					else
					{
						result.Height = imageHeight;
					}
				}
			}
		}
		// A link's Y is compared against the placed height, so link positions are relative to the
		// top of the remaining content.
		ArrayList placedHyperlinks = new ArrayList();
		foreach (object obj in this.Metafile.HtmlHyperlinksCollection)
		{
			HyperlinkItem hyperlink = (HyperlinkItem)obj;
			float visibleHeight = result.Height;
			if (visibleHeight > hyperlink.Bounds.Y)
			{
				PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(hyperlink.Bounds, hyperlink.Url);
				// A zero border width keeps the annotation invisible over the drawn content.
				uriAnnotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(uriAnnotation);
				placedHyperlinks.Add(hyperlink);
			}
		}
		// Placed links are removed and the rest are shifted up by the height just placed, ready
		// for the next page.
		this.OffsetHyperlinks(placedHyperlinks, result.Height);
		return result;
	}

	/// <summary>
	/// Scans candidate heights from bounds.Height down to 1 point. Each candidate goes to the text
	/// regions for a gap, and that result then goes to the image regions. A nonzero result counts
	/// as a gap, and the height becomes the gap minus currentBounds.Y minus 1. For example, Y 50
	/// with a gap at 400 gives 349. The outer loop rescans from the new height, at most twice in
	/// total. If nothing is found, the height is returned unchanged.
	/// </summary>
	protected override float FitHeightToPage(RectangleF bounds, RectangleF currentBounds, PdfPageBase page)
	{
		RectangleF result = bounds;
		int attempts = 0;
		bool found = false;
		while (true)
		{
			for (int offset = (int)result.Height; offset > 0; offset--)
			{
				float position = currentBounds.Y + (float)offset;
				PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				position = this.TextRegions.FindTextGap(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool textGap = position != 0f;
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				position = this.ImageRegions.FindImageGap(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool imageGap = position != 0f;
				found = textGap || imageGap;
				if (found)
				{
					position -= currentBounds.Y;
					result.Height = position - 1f;
					attempts++;
					break;
				}
			}
			if (!found || attempts >= 2)
			{
				break;
			}
		}
		return result.Height;
	}
}
