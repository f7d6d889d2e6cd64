/*
 * Lays out a metafile across pages so that, when requested, a page break does not cut through a
 * text line or an image. Break positions are converted from points to pixels at the metafile's
 * vertical resolution, adjusted by the text and image region collections, and converted back. Once
 * the height for the current page is fixed, hyperlinks lying above it become URI annotations on
 * that page, and the rest are shifted up by that height for the next page.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : ShapeWidgetLayouter
{
	public MetafileLayouter(PdfMetafile fileData): base(fileData)
	{
	}

	public PdfMetafile GetMetafile()
	{
		return ShapeWidget as PdfMetafile;
	}

	private ItemCollection2 TextRegions
	{
		get
		{
			return GetMetafile().TextRegions;
		}
	}

	private ImageRegionCollection ImageRegions
	{
		get
		{
			return GetMetafile().ImageRegions;
		}
	}

	/// <summary>
	/// 在某一点分割html对象
	/// </summary>
	/// <param name="Hyperlinks">Html中的链接信息</param>
	/// <param name="height">高度信息</param>
	internal void ShiftHyperlinks(ArrayList Hyperlinks,  float height)
	{
		// Drops the hyperlinks already placed and clears the caller's list, then rebuilds the
		// collection from a clone, so each remaining link can be moved up by height without
		// changing the collection while it is enumerated.
		int x;
		for (x = 0; x < Hyperlinks.Count; x++)
		{
			GetMetafile().HtmlHyperlinksCollection.Remove(Hyperlinks[x]);
		}
		Hyperlinks.Clear();

		ArrayList hyperlinks=GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
		GetMetafile().HtmlHyperlinksCollection.Clear();

		foreach (LayoutElement4 hyperlink in hyperlinks)
		{
			RectangleF rect = hyperlink.getBounds();
			float y = rect.Y - height;
			hyperlink.setBounds(new RectangleF(rect.X, y, rect.Width, rect.Height));
			GetMetafile().HtmlHyperlinksCollection.Add(hyperlink);
		}
	}

	protected override RectangleF LayoutContent(PdfPageBase page, RectangleF bounds, RectangleF current, PdfLayoutParams lp)
	{
		RectangleF size;
		if (lp != null)
		{
			size = base.ComputeBounds(page, bounds, current, lp);

			// Without a metafile layout format, text lines are kept whole and images may be split.
			PdfMetafileLayoutFormat MetafileFormat = lp.Format as PdfMetafileLayoutFormat;
			bool splitTextLine;
			if (MetafileFormat != null)
			{
				splitTextLine = MetafileFormat.SplitTextLines;
			}
			else
			{
				splitTextLine = true;
			}

			bool splitImage;
			if (MetafileFormat != null)
			{
				splitImage = MetafileFormat.SplitImages;
			}
			else
			{
				splitImage = false;
			}

			// Snaps the break to a text region boundary; if the content is taller than the page
			// client area, the pixel position is moved back by 2 and snapped again before the
			// client height caps the result.
			if (TextRegions != null && !splitTextLine)
			{
				float endY = size.Height + current.Y;
				PdfUnitConvertor unitCvtr = new PdfUnitConvertor(GetMetafile().VerticalResolution);
				endY = unitCvtr.ConvertToPixels(endY, PdfGraphicsUnit.Point);
				endY = TextRegions.Interpolate(endY);
				if (size.Height > page.GetClientSize().Height)
				{
					endY = endY - 2;
					endY = TextRegions.Interpolate(endY);
				}
				endY = unitCvtr.ConvertFromPixels(endY, PdfGraphicsUnit.Point);
				float correctSize = endY - current.Y;

				//when height of metafile less than clientsize of the page,use the Height of MetaFile, 
				if (page != null && page.GetClientSize().Height < correctSize)
					size.Height = page.GetClientSize().Height;
				else
					size.Height = correctSize;

				// A nonzero top offset can push the snapped height past the client area, so the
				// excess is subtracted and the end is snapped once more.
				if (size.Y != 0)
				{
					float correctHeight = size.Y + correctSize;

					if (correctHeight > page.GetClientSize().Height)
					{
						float clientSizeHeight = page.GetClientSize().Height;
						float temp = correctHeight - clientSizeHeight;
						size.Height =  correctSize - temp;

						endY = current.Y + size.Height;
						endY = unitCvtr.ConvertToPixels(endY, PdfGraphicsUnit.Point);
						endY = TextRegions.Interpolate(endY);
						endY = unitCvtr.ConvertFromPixels(endY, PdfGraphicsUnit.Point);
						correctSize = endY - current.Y;

						//when height of metafile less than clientsize of the page,use the Height of MetaFile, 
						if (page != null && page.GetClientSize().Height < correctSize)
							size.Height = page.GetClientSize().Height;
						else
							size.Height = correctSize;
					}
				}
			}
			if (ImageRegions != null && !splitImage)
			{
				float height = size.Height;
				float endY = current.Y + size.Height;
				PdfUnitConvertor unitCvtr = new PdfUnitConvertor(GetMetafile().VerticalResolution);
				endY = unitCvtr.ConvertToPixels(endY, PdfGraphicsUnit.Point);
				endY = ImageRegions.BackoffImageYPosition(endY);
				endY = unitCvtr.ConvertFromPixels(endY, PdfGraphicsUnit.Point);
				// When the image adjustment changed the rounded end position, the end is floored
				// to a whole point.
				if (Math.Round(endY) != Math.Round(current.Y + size.Height))
						endY = (float)Math.Floor(endY);
				float correctSize = endY - current.Y;

				// A zero adjustment, or no text regions, keeps the height that came out of the
				// text step.
				if (correctSize == 0 || TextRegions.Count == 0)
				{
					size.Height = height;
				}
				else
				{
					// The image-adjusted height replaces the current one only when the current
					// bounds exceed the page height; the text snap below then works from whichever
					// height resulted.
					if (current.Height > lp.Page.Size.Height)
					{
						size.Height = correctSize;
					}

					if (TextRegions != null && !splitTextLine)
					{
						endY = current.Y + size.Height;
						endY = unitCvtr.ConvertToPixels(endY, PdfGraphicsUnit.Point);
						endY = TextRegions.Interpolate(endY);
						endY = unitCvtr.ConvertFromPixels(endY, PdfGraphicsUnit.Point);
						correctSize = endY - current.Y;

						//when height of metafile less than clientsize of the page,use the Height of MetaFile, 
						if (page != null && page.GetClientSize().Height < correctSize)
							size.Height = page.GetClientSize().Height;
						else
							size.Height = correctSize;
					}
					else
						size.Height = correctSize;
				}
			}

			ArrayList indexList = new ArrayList();
			// Only links whose top lies above the final height are placed, with zero border width;
			// they are collected and handed to ShiftHyperlinks afterwards.
			foreach (LayoutElement4 hyperlink in GetMetafile().HtmlHyperlinksCollection)
			{
				if (size.Height > hyperlink.getBounds().Y)
				{
					PdfUriAnnotation uriAnn = new PdfUriAnnotation(hyperlink.getBounds(), hyperlink.getURI());
					uriAnn.Border.Width = 0;
					page.AnnotationsWidget.Add(uriAnn);

					indexList.Add(hyperlink);
				}
			}
			ShiftHyperlinks(indexList,size.Height);
			return size;

		}
		else
			throw new ArgumentNullException("lp");
	}

	/// <summary>
	/// Scans integer offsets downward from the current height, so a height of 100.7 starts at 100.
	/// At the first offset where the text or image correction returns a nonzero position, the
	/// height becomes that position relative to clip.Y minus 1, and the scan restarts. It returns
	/// after a pass with no correction or after the second correction, so at most two passes run.
	/// </summary>
	protected override float ComputeSectionHeight(RectangleF metafile, RectangleF clip, PdfPageBase page)
	{
		RectangleF tempR = metafile;

		int count = 0;
		bool backOff = false;
		float tempHeight = 0;
		while (true)//outer loop
		{
			backOff = false;
			for (int i = (int)tempR.Height; i > 0; i--)//inner loop
			{
				tempHeight = clip.Y + i;
				PdfUnitConvertor unitCvtr = new PdfUnitConvertor(GetMetafile().VerticalResolution);
				tempHeight = unitCvtr.ConvertToPixels(tempHeight, PdfGraphicsUnit.Point);
				tempHeight = TextRegions.Extrapolate(tempHeight);
				tempHeight = unitCvtr.ConvertFromPixels(tempHeight, PdfGraphicsUnit.Point);
				bool backOffText = (tempHeight != 0);

				tempHeight = unitCvtr.ConvertToPixels(tempHeight, PdfGraphicsUnit.Point);
				// The image correction receives the text-corrected value, not the original
				// position, so both corrections are applied in sequence.
				tempHeight = ImageRegions.CorrectImageYPosition(tempHeight);
				tempHeight = unitCvtr.ConvertFromPixels(tempHeight, PdfGraphicsUnit.Point);
				bool backOffImage = (tempHeight != 0);

				backOff = backOffText || backOffImage;
				if (backOff)
				{
					tempHeight -= clip.Y;
					tempR.Height = tempHeight - 1f;
					count++;
					break;
				}
			}

			if (!backOff || count >= 2)
				return tempR.Height;
		}
	}
}
