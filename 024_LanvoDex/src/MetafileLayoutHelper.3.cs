/*
 * Lays out a metafile on a page and trims the placed height so the cut falls on a break that the
 * text and image regions report. Text lines are kept whole unless the format allows splitting
 * them, and images are kept whole unless the format allows splitting them. Hyperlinks that start
 * above the cut become borderless URI annotations on the page. The remaining links are moved up by
 * the placed height so the next page's layout sees them in its own coordinates.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayoutHelper : PageShapeLayout
{
	public MetafileLayoutHelper(PdfMetafile metafile) : base(metafile)
	{
	}

	public PdfMetafile Metafile()
	{
		return ShapeWidget() as PdfMetafile;
	}

	private StateStack TextRegions()
	{
		return Metafile().TextRegions;
	}

	private ImageRegionCollection ImageRegions()
	{
		return Metafile().ImageRegions;
	}

	/// <summary>
	/// Drops the links already placed from the metafile's collection. Each remaining link is then
	/// shifted up by offset and re-added. The caller's list ends up empty.
	/// </summary>
	internal void AdjustHyperlinks(ArrayList placedLinks, float offset)
	{
		foreach (HyperlinkItem item in placedLinks)
		{
			Metafile().HtmlHyperlinksCollection.Remove(item);
		}
		placedLinks.Clear();
		placedLinks = (Metafile().HtmlHyperlinksCollection.Clone() as ArrayList);
		Metafile().HtmlHyperlinksCollection.Clear();
		foreach (HyperlinkItem link in placedLinks)
		{
			RectangleF bounds = link.goo();
			link.gop(new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, bounds.Height));
			Metafile().HtmlHyperlinksCollection.Add(link);
		}
	}

	protected override RectangleF LayoutOnPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		RectangleF result = base.ResolveBounds(page, currentBounds, shapeBounds, param);
		PdfTextLayout format = param.Format;
		PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;
		// With no metafile-specific format, text lines are kept whole (split flag true) but images
		// may be cut (split flag false).
		bool splitTextLines = (metafileFormat == null) ? true : metafileFormat.SplitTextLines;
		bool splitImages = (metafileFormat == null) ? false : metafileFormat.SplitImages;
		if (TextRegions() != null && !splitTextLines)
		{
			float position = shapeBounds.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
			// Break positions are looked up in pixels at the metafile's vertical resolution, so
			// the point value is converted there and back.
			position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
			position = TextRegions().yre(position);
			// If the placed height exceeds the page's client area, the position steps back two
			// pixels and is snapped again, so the break moves to an earlier line.
			if (result.Height > page.GetClientSize().Height)
			{
				position -= 2f;
				position = TextRegions().yre(position);
			}
			position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
			float height = position - shapeBounds.Y;
			result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
			if (result.Y != 0f)
			{
				// Example: with client height 700, result.Y 100 and height 650, the bottom is 750
				// and the overflow is 50. Height becomes 600 before it is re-snapped to a text
				// break.
				float bottom = result.Y + height;
				if (bottom > page.GetClientSize().Height)
				{
					float clientHeight = page.GetClientSize().Height;
					float overflow = bottom - clientHeight;
					result.Height = height - overflow;
					position = shapeBounds.Y + result.Height;
					position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
					position = TextRegions().yre(position);
					position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
					height = position - shapeBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
				}
			}
		}
		if (ImageRegions() != null && !splitImages)
		{
			float previousHeight = result.Height;
			float position = shapeBounds.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
			position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
			position = ImageRegions().rlu(position);
			position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
			// The image break is floored only when it rounds to a different point than the current
			// bottom.
			if (Math.Round((double)position) != Math.Round((double)(shapeBounds.Y + result.Height)))
			{
				position = (float)Math.Floor((double)position);
			}
			float height = position - shapeBounds.Y;
			// A zero image height, or yre() returning 0, restores the height found by the text
			// pass.
			if (height == 0f || TextRegions().yre() == 0)
			{
				result.Height = previousHeight;
			}
			else
			{
				PdfPageBase layoutPage = param.Page;
				// The image break height is adopted only when the shape is taller than the layout
				// page. Text snapping then runs again so the image cut still lands on a line
				// break.
				if (shapeBounds.Height > layoutPage.Size.Height)
				{
					result.Height = height;
				}
				if (TextRegions() != null && !splitTextLines)
				{
					position = shapeBounds.Y + result.Height;
					position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
					position = TextRegions().yre(position);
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
		foreach (HyperlinkItem link in Metafile().HtmlHyperlinksCollection)
		{
			// Only links whose top lies above the placed height are annotated on this page.
			if (result.Height > link.goo().Y)
			{
				PdfUriAnnotation pdfUriAnnotation = new PdfUriAnnotation(link.goo(), link.gop());
				pdfUriAnnotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(pdfUriAnnotation);
				placedLinks.Add(link);
			}
		}
		// Passing the placed height rebases the leftover links to the top of the next page.
		AdjustHyperlinks(placedLinks, result.Height);
		return result;
	}

	protected override float MeasureHeight(RectangleF bounds, RectangleF area, PdfPageBase page)
	{
		RectangleF result = bounds;
		int passes = 0;
		float position = 0f;
		// At most two passes run. Each pass scans downward from the current height one point at a
		// time until a text or image break is found, then sets the height just above it. If no
		// break is found, the current height is returned.
		do
		{
			bool found = false;
			int offset = (int)result.Height;
			while (offset > 0)
			{
				position = area.Y + offset;
				PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				position = TextRegions().yrg(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool hasTextBreak = position != 0f;
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				// The image lookup receives the position that the text lookup returned, not the
				// original scan position.
				position = ImageRegions().rlv(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool hasImageBreak = position != 0f;
				found = hasTextBreak || hasImageBreak;
				if (found)
				{
					break;
				}
				offset--;
			}
			if (!found)
			{
				break;
			}
			position -= area.Y;
			// Example: with area.Y 50 and a break at 350, position becomes 300 and the height
			// becomes 299.
			result.Height = position - 1f;
			passes++;
		}
		while (passes < 2);
		return result.Height;
	}
}
