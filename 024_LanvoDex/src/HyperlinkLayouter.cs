/*
 * Lays a metafile out page by page and turns its hyperlinks into page annotations. It picks each
 * page slice's height so that text lines and images are not cut when the layout format turns
 * splitting off. LayoutElement starts from the base bounds and snaps the bottom edge to break
 * positions reported by the metafile's text and image regions. Each lookup converts between points
 * and pixels at the metafile's vertical resolution. Links inside the slice become URI annotations.
 * AdjustHyperlinks then removes them from the metafile's link collection and moves the rest up by
 * the slice height, so the next slice sees them relative to its own top.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Drawing;

internal class HyperlinkLayouter : PageLayouter
{
	public HyperlinkLayouter(PdfMetafile metafile)
		: base(metafile)
	{
	}

	public PdfMetafile GetMetafile()
	{
		return Widget() as PdfMetafile;
	}

	private GraphicsStateStack GetTextRegions()
	{
		return GetMetafile().TextRegions;
	}

	private ImageRegionCollection GetImageRegions()
	{
		return GetMetafile().ImageRegions;
	}

	/// <summary>
	/// Removes each placed link from the metafile's collection and refills the collection with the
	/// remaining links, each with its Y reduced by offset; for example, with offset 500 a link at Y
	/// 620 moves to Y 120. The caller's list is cleared, and reassigning links only changes the
	/// local parameter.
	/// </summary>
	internal void AdjustHyperlinks(ArrayList links, float offset)
	{
		foreach (HtmlHyperlink link in links)
		{
			GetMetafile().HtmlHyperlinksCollection.Remove(link);
		}
		links.Clear();
		// The loop runs over a clone because the real collection is cleared and refilled inside
		// it.
		links = GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
		GetMetafile().HtmlHyperlinksCollection.Clear();
		foreach (HtmlHyperlink link in links)
		{
			RectangleF bounds = link.GetBounds();
			float num = bounds.Y - offset;
			float x = link.GetBounds().X;
			float y = num;
			float width = link.GetBounds().Width;
			float height = link.GetBounds().Height;
			link.SetBounds(new RectangleF(x, y, width, height));
			GetMetafile().HtmlHyperlinksCollection.Add(link);
		}
	}

	protected override RectangleF LayoutElement(PdfPageBase page, RectangleF bounds, RectangleF currentBounds, PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(" \u0019E\u0018D\u0001@", 18));
		}
		RectangleF result = base.ResolveBounds(page, bounds, currentBounds, param);
		PdfLayoutFormat format = param.Format;
		PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;
		// Without a metafile layout format, text lines may be split, so no text snapping happens,
		// but images may not, so image snapping still runs.
		bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
		bool splitImages = metafileFormat != null ? metafileFormat.SplitImages : false;
		if (GetTextRegions() != null && !splitTextLines)
		{
			// The bottom edge is converted to pixels because the text regions are looked up in
			// pixels, then converted back to points once snapped.
			float num = currentBounds.Y + result.Height;
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
			num = pdfUnitConvertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
			num = GetTextRegions().GetLineBreakPosition(num);
			// When the slice is taller than the page's client area, the position is moved up 2
			// pixels and looked up again.
			if (result.Height > page.GetClientSize().Height)
			{
				num -= 2f;
				num = GetTextRegions().GetLineBreakPosition(num);
			}
			num = pdfUnitConvertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
			float num2 = num - currentBounds.Y;
			result.Height = (page != null && page.GetClientSize().Height < num2) ? page.GetClientSize().Height : num2;
			// For a slice that does not start at the page top, the overflow past the client height
			// is subtracted and the bottom is snapped again; for example, Y 100 with height 750 on
			// a client height of 800 overflows by 50, giving 700 before re-snapping.
			if (result.Y != 0f)
			{
				float num4 = result.Y + num2;
				if (num4 > page.GetClientSize().Height)
				{
					float num5 = page.GetClientSize().Height;
					float num6 = num4 - num5;
					result.Height = num2 - num6;
					num = currentBounds.Y + result.Height;
					num = pdfUnitConvertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
					num = GetTextRegions().GetLineBreakPosition(num);
					num = pdfUnitConvertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
					num2 = num - currentBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < num2) ? page.GetClientSize().Height : num2;
				}
			}
		}
		if (GetImageRegions() != null && !splitImages)
		{
			float height = result.Height;
			float num7 = currentBounds.Y + result.Height;
			PdfUnitConvertor pdfUnitConvertor2 = new PdfUnitConvertor(GetMetafile().VerticalResolution);
			num7 = pdfUnitConvertor2.ConvertToPixels(num7, PdfGraphicsUnit.Point);
			num7 = GetImageRegions().GetBreakPosition(num7);
			num7 = pdfUnitConvertor2.ConvertFromPixels(num7, PdfGraphicsUnit.Point);
			// If the image break, rounded, differs from the rounded unsnapped bottom, it is
			// floored so the slice ends on a whole point.
			if (Math.Round(num7) != Math.Round(currentBounds.Y + result.Height))
			{
				num7 = (float)Math.Floor(num7);
			}
			float num8 = num7 - currentBounds.Y;
			// A break at the slice's own top, which gives zero height, or the absence of any
			// recorded text regions keeps the height found before image snapping.
			if (num8 == 0f || GetTextRegions().GetCount() == 0)
			{
				result.Height = height;
			}
			else
			{
				PdfPageBase layoutPage = param.Page;
				// The image-based height is applied only when the element is taller than the page;
				// it is then re-snapped to a text line if text must not be split.
				if (bounds.Height > layoutPage.Size.Height)
				{
					result.Height = num8;
				}
				if (GetTextRegions() != null && !splitTextLines)
				{
					num7 = currentBounds.Y + result.Height;
					num7 = pdfUnitConvertor2.ConvertToPixels(num7, PdfGraphicsUnit.Point);
					num7 = GetTextRegions().GetLineBreakPosition(num7);
					num7 = pdfUnitConvertor2.ConvertFromPixels(num7, PdfGraphicsUnit.Point);
					num8 = num7 - currentBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < num8) ? page.GetClientSize().Height : num8;
				}
				else
				{
					result.Height = num8;
				}
			}
		}
		// A link is annotated when its top lies above the slice height, which works because
		// AdjustHyperlinks keeps link coordinates relative to the current slice's top. Its
		// annotation uses the link's bounds with a zero-width border.
		ArrayList arrayList = new ArrayList();
		foreach (HtmlHyperlink link in GetMetafile().HtmlHyperlinksCollection)
		{
			float height2 = result.Height;
			if (height2 > link.GetBounds().Y)
			{
				PdfUriAnnotation pdfUriAnnotation = new PdfUriAnnotation(link.GetBounds(), link.GetUrl());
				pdfUriAnnotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(pdfUriAnnotation);
				arrayList.Add(link);
			}
		}
		AdjustHyperlinks(arrayList, result.Height);
		return result;
	}

	/// <summary>
	/// Tries integer heights from the current height down to 1 and stops at the first bottom edge
	/// for which the text or image regions report a nonzero break. The height becomes that break
	/// minus the top minus one point, and the search repeats once from the shortened height. For
	/// example, with top 100, height 300 and a break found at 350, the height becomes 249. A pass
	/// with no break returns the height unchanged.
	/// </summary>
	protected override float CalculateFitHeight(RectangleF bounds, RectangleF currentBounds, PdfPageBase page)
	{
		RectangleF result = bounds;
		int pass = 0;
		bool found = false;
		float position = 0f;
		do
		{
			found = false;
			for (int height = (int)result.Height; height > 0; height--)
			{
				position = currentBounds.Y + height;
				PdfUnitConvertor convertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				position = GetTextRegions().FindLineBreakPosition(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				// A zero result from the lookup counts as no break at this height.
				bool textFound = position != 0f;
				position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
				position = GetImageRegions().FindBreakPosition(position);
				position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
				bool imageFound = position != 0f;
				found = textFound || imageFound;
				if (found)
				{
					break;
				}
			}
			if (!found)
			{
				break;
			}
			position -= currentBounds.Y;
			result.Height = position - 1f;
			pass++;
		}
		while (pass < 2);
		return result.Height;
	}
}
