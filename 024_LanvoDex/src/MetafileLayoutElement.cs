/// <summary>
/// Lays out a PDF metafile on a page and trims the height returned by the base layout, so that the
/// cut follows the metafile's text and image regions unless the layout format allows those to
/// split. Each region step converts the bottom edge from points to pixels at the metafile's
/// vertical resolution, passes it through the region object, and converts it back. Hyperlinks above
/// the cut then become border-less URI annotations on the page. ShiftHyperlinks drops those links
/// and moves the remaining ones up by the height used. MeasureFittedHeight separately searches
/// downward for a height that the region lookups accept.
/// </summary>
internal class MetafileLayoutElement : LayoutWidgetBase
{
	public MetafileLayoutElement(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile)
	{
	}

	public LanvoDex.Graphics.PdfMetafile Metafile
	{
		get
		{
			return ᜂ() as LanvoDex.Graphics.PdfMetafile;
		}
	}

	private sprᾋ TextRegions
	{
		get
		{
			return Metafile.TextRegions;
		}
	}

	private ClipRegion ImageRegions
	{
		get
		{
			return Metafile.ImageRegions;
		}
	}

	/// <summary>
	/// Removes the links already placed, rebuilds the collection with each remaining link's Y
	/// reduced by offset (for example, Y 900 with offset 700 becomes 200), and leaves the caller's
	/// list empty.
	/// </summary>
	internal void ShiftHyperlinks(System.Collections.ArrayList links, float offset)
	{
		float top;
		foreach (RectangleUnitHolder item in links)
		{
			Metafile.HtmlHyperlinksCollection.Remove(item);
		}
		links.Clear();
		// The loop reads a clone because the live collection is cleared and refilled while it
		// runs.
		links = Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
		Metafile.HtmlHyperlinksCollection.Clear();
		foreach (RectangleUnitHolder link in links)
		{
			top = link.Bounds.Y - offset;
			link.Bounds = new System.Drawing.RectangleF(link.Bounds.X, top, link.Bounds.Width, link.Bounds.Height);
			Metafile.HtmlHyperlinksCollection.Add(link);
		}
	}

	protected override System.Drawing.RectangleF LayoutContent(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u372a\u3028\u30c3\udb82\udf97圠尢\u2040ᘂ\udaf8\udf3d䍯", 8));
		}
		System.Drawing.RectangleF result = base.LayoutContent(page, currentBounds, bounds, param);
		LanvoDex.Graphics.PdfMetafileLayoutFormat pdfMetafileLayoutFormat = param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
		// With no PdfMetafileLayoutFormat, text lines may split, so the text pass is skipped,
		// while images are kept whole.
		bool splitTextLines = pdfMetafileLayoutFormat?.SplitTextLines ?? true;
		bool splitImages = pdfMetafileLayoutFormat?.SplitImages ?? false;
		float bottom;
		float height;
		if (TextRegions != null && !splitTextLines)
		{
			bottom = bounds.Y + result.Height;
			LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
			bottom = pdfUnitConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			bottom = TextRegions.ᜁ(bottom);
			float resultHeight = result.Height;
			// If the laid-out height exceeds the page's client area, the pixel bottom moves up by
			// 2 and goes through TextRegions.ᜁ again.
			if (resultHeight > page.GetClientSize().Height)
			{
				bottom -= 2f;
				bottom = TextRegions.ᜁ(bottom);
			}
			bottom = pdfUnitConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			height = bottom - bounds.Y;
			// The height is capped at the client height.
			result.Height = ((page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
			// When the element does not start at the top, the part past the client area is trimmed
			// and re-aligned; for example, Y 100 and height 750 on an 800 client area give an
			// overflow of 50 and a height of 700.
			if (result.Y != 0f && result.Y + height > page.GetClientSize().Height)
			{
				float overflow = result.Y + height - page.GetClientSize().Height;
				result.Height = height - overflow;
				bottom = bounds.Y + result.Height;
				bottom = pdfUnitConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				bottom = TextRegions.ᜁ(bottom);
				bottom = pdfUnitConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				height = bottom - bounds.Y;
				result.Height = ((page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
			}
		}
		if (ImageRegions != null && !splitImages)
		{
			float previousHeight = result.Height;
			bottom = bounds.Y + result.Height;
			LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor2 = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
			bottom = pdfUnitConvertor2.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			bottom = ImageRegions.ᜁ(bottom);
			bottom = pdfUnitConvertor2.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			// The bottom is floored only when the region result rounds differently from the
			// unadjusted bottom; for example, 612.7 against 600.0 gives 612.
			if (System.Math.Round(bottom) != System.Math.Round(bounds.Y + result.Height))
			{
				bottom = (float)System.Math.Floor(bottom);
			}
			float imageHeight = bottom - bounds.Y;
			// A zero image height or a zero result from TextRegions.ᜁ() keeps the height from
			// before the image pass.
			if (imageHeight == 0f)
			{
				result.Height = previousHeight;
			}
			else if (TextRegions.ᜁ() == 0)
			{
				result.Height = previousHeight;
			}
			else
			{
				LanvoDex.PdfPageBase layoutPage = param.Page;
				if (bounds.Height > layoutPage.Size.Height)
				{
					result.Height = imageHeight;
				}
				// When text must not split, the image-adjusted bottom goes back through the text
				// regions and is capped at the client height.
				if (TextRegions != null && !splitTextLines)
				{
					bottom = bounds.Y + result.Height;
					bottom = pdfUnitConvertor2.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
					bottom = TextRegions.ᜁ(bottom);
					bottom = pdfUnitConvertor2.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
					imageHeight = bottom - bounds.Y;
					result.Height = ((page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight);
				}
				else
				{
					result.Height = imageHeight;
				}
			}
		}
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		foreach (RectangleUnitHolder current in Metafile.HtmlHyperlinksCollection)
		{
			float layoutHeight = result.Height;
			// Link bounds are measured from the element's top, so only links starting above the
			// used height are annotated on this page.
			if (layoutHeight > current.Bounds.Y)
			{
				LanvoDex.Annotations.PdfUriAnnotation pdfUriAnnotation = new LanvoDex.Annotations.PdfUriAnnotation(current.Bounds, current.Label);
				pdfUriAnnotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(pdfUriAnnotation);
				arrayList.Add(current);
			}
		}
		ShiftHyperlinks(arrayList, result.Height);
		return result;
	}

	/// <summary>
	/// Steps offset down one point at a time from the current height until a lookup gives a nonzero
	/// position, sets the height one point above that position, and repeats this at most twice; if
	/// nothing is found, the current height is returned.
	/// </summary>
	protected override float MeasureFittedHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page)
	{
		System.Drawing.RectangleF result = currentBounds;
		int passes = 0;
		bool found = false;
		float position = 0f;
		while (passes < 2)
		{
			found = false;
			int offset = (int)result.Height;
			while (offset > 0)
			{
				position = bounds.Y + (float)offset;
				LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
				position = pdfUnitConvertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				position = TextRegions.ᜀ(position);
				position = pdfUnitConvertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				bool textFound = position != 0f;
				// The image lookup starts from the text result, not from the original offset.
				position = pdfUnitConvertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				position = ImageRegions.ᜀ(position);
				position = pdfUnitConvertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				bool imageFound = position != 0f;
				found = textFound || imageFound;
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
			position -= bounds.Y;
			result.Height = position - 1f;
			passes++;
		}
		return result.Height;
	}
}
