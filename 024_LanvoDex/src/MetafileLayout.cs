/*
 * Lays a metafile out across pages. LayoutContent decides how much of the remaining content fits
 * on the current page and, when the layout format forbids splitting, moves the cut so it falls
 * between text lines or images. It does this by snapping the bottom edge in pixel space through
 * the metafile's text and image region sets. Hyperlinks above the cut become borderless URI
 * annotations on the page, and AdjustHyperlinks drops them from the metafile's collection and
 * shifts the rest up so they fit the next page. MeasureHeight2 instead searches downward for a
 * split position.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayout : PageLayouter
{
	public MetafileLayout(PdfMetafile metafile) : base(metafile)
	{
	}

	public PdfMetafile Metafile()
	{
		return Widget() as PdfMetafile;
	}

	private ImageResource2 GetTextRegions()
	{
		return Metafile().TextRegions;
	}

	private BrushHolder GetImageRegions()
	{
		return Metafile().ImageRegions;
	}

	/// <summary>
	/// Clears the caller's list after removing its links from the metafile, then shifts every
	/// remaining link up by offset; a link at Y 300 with offset 250 moves to Y 50, relative to the
	/// next page's top.
	/// </summary>
	internal void AdjustHyperlinks(ArrayList links, float offset)
	{
		foreach (HyperlinkElement link in links)
		{
			Metafile().HtmlHyperlinksCollection.Remove(link);
		}

		links.Clear();
		// The parameter is rebound to a copy, so the loop below can rebuild the collection while
		// iterating the copy.
		links = Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;
		Metafile().HtmlHyperlinksCollection.Clear();

		foreach (HyperlinkElement link in links)
		{
			RectangleF bounds = link.GetBounds();
			float top = bounds.Y - offset;
			link.SetBounds(new RectangleF(bounds.X, top, bounds.Width, bounds.Height));
			Metafile().HtmlHyperlinksCollection.Add(link);
		}
	}

	protected override RectangleF LayoutContent(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("\xfcf1\xfce3\xfcfa\xfcfc\xfcf1\xfce3\xfcfc", 15));
		}

		RectangleF result = base.NormalizeBounds(page, currentBounds, shapeBounds, param);
		PdfTextLayout format = param.Format;
		PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;
		// Without a metafile-specific format, text lines may be split but images may not.
		bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
		bool splitImages = metafileFormat != null ? metafileFormat.SplitImages : false;

		if (GetTextRegions() != null && !splitTextLines)
		{
			// The cut's bottom edge in points is converted to pixels at the metafile's vertical
			// resolution, because SnapPosition works in pixels.
			float position = shapeBounds.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
			position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
			position = GetTextRegions().SnapPosition(position);
			// When the laid-out height exceeds the page, backing off 2 pixels and snapping again
			// forces the break onto an earlier text boundary.
			if (result.Height > page.GetClientSize().Height)
			{
				position -= 2f;
				position = GetTextRegions().SnapPosition(position);
			}

			position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
			float height = position - shapeBounds.Y;
			// Height is capped at the page's client height.
			result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;

			// Content that starts below the page top can still overflow; with Y 100, height 800
			// and client height 842, the bottom is 900, so the height shrinks by 58 to 742 and is
			// snapped again.
			if (result.Y != 0f)
			{
				float bottom = result.Y + height;
				if (bottom > page.GetClientSize().Height)
				{
					float clientHeight = page.GetClientSize().Height;
					float overflow = bottom - clientHeight;
					result.Height = height - overflow;
					position = shapeBounds.Y + result.Height;
					position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
					position = GetTextRegions().SnapPosition(position);
					position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
					height = position - shapeBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
				}
			}
		}

		if (GetImageRegions() != null && !splitImages)
		{
			float previousHeight = result.Height;
			float position = shapeBounds.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
			position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
			position = GetImageRegions().SnapPosition(position);
			position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
			// If snapping moved the edge by a rounded point or more, the position is floored so
			// partial points do not spill past the image boundary.
			if (Math.Round(position) != Math.Round(shapeBounds.Y + result.Height))
			{
				position = (float)Math.Floor(position);
			}

			float height = position - shapeBounds.Y;
			// A zero height or empty text regions keeps the earlier result.
			if (height == 0f || GetTextRegions().GetCount() == 0)
			{
				result.Height = previousHeight;
			}
			else
			{
				PdfPageBase layoutPage = param.Page;
				// The image-snapped height is adopted only when the shape is taller than the
				// layout page.
				if (shapeBounds.Height > layoutPage.Size.Height)
				{
					result.Height = height;
				}

				// Re-snapping to text keeps the image-based cut from landing inside a text line.
				if (GetTextRegions() != null && !splitTextLines)
				{
					position = shapeBounds.Y + result.Height;
					position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
					position = GetTextRegions().SnapPosition(position);
					position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
					height = position - shapeBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
				}
				else
				{
					result.Height = height;
				}
			}
		}

		ArrayList placedLinks = new ArrayList();
		foreach (HyperlinkElement link in Metafile().HtmlHyperlinksCollection)
		{
			float height = result.Height;
			// Only links whose top lies above the cut are placed on this page; the rest stay for
			// later pages.
			if (height > link.GetBounds().Y)
			{
				PdfUriAnnotation annotation = new PdfUriAnnotation(link.GetBounds(), link.GetUri());
				// A zero border width hides the annotation outline.
				annotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(annotation);
				placedLinks.Add(link);
			}
		}

		AdjustHyperlinks(placedLinks, result.Height);
		return result;
	}

	/// <summary>
	/// Counts the candidate height down one point at a time from the current height until the text
	/// or image regions report a split, then sets the height just above it and searches again, at
	/// most two passes. If no split is found, the current height is returned unchanged.
	/// </summary>
	protected override float MeasureHeight2(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
	{
		RectangleF bounds = currentBounds;
		int passes = 0;
		bool found = false;
		float position = 0f;

		do
		{
			int height = (int)bounds.Height;
			while (height > 0)
			{
				position = shapeBounds.Y + height;
				PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				position = GetTextRegions().FindSplitPosition(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool textSplit = position != 0f;
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				// The image search starts from the position the text search returned, so both
				// region sets shape one result.
				position = GetImageRegions().FindSplitPosition(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool imageSplit = position != 0f;
				found = textSplit || imageSplit;

				if (found)
				{
					position -= shapeBounds.Y;
					bounds.Height = position - 1f;
					passes++;
					break;
				}

				height--;
			}
		}
		while (found && passes < 2);

		return bounds.Height;
	}
}
