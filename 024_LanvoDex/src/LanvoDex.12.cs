/*
 * Computes where a metafile shape breaks across pages and which of its hyperlinks fall on the
 * placed part. It also provides small stack operations that pop numbers and push results, and
 * decodes a halftone region segment into a bitmap. In the layouter, ResolveBounds trims the base
 * height so text lines and images are not split unless the layout format allows it. It then turns
 * each hyperlink above the new height into a page annotation and hands the rest to
 * ReflowHyperlinks, which shifts them up for the next page. The rasterizer reads grid parameters,
 * rebuilds gray values bit plane by bit plane, then stamps dictionary patterns into the region.
 */
using System;
internal class MetafileHyperlinkLayout : PdfShapeWidgetLayouter
{
	public MetafileHyperlinkLayout(LanvoDex.Graphics.PdfMetafile metafile)
		: base(metafile)
	{
	}

	public LanvoDex.Graphics.PdfMetafile Metafile
	{
		get
		{
			return Widget as LanvoDex.Graphics.PdfMetafile;
		}
	}

	private StateHolder TextRegions
	{
		get
		{
			return Metafile.TextRegions;
		}
	}

	private BrushHolder ImageRegions
	{
		get
		{
			return Metafile.ImageRegions;
		}
	}

	/// <summary>
	/// The caller's list is cleared after its links are removed from the metafile collection. The
	/// parameter is then reused for a clone of the remaining links, which are re-added with Y moved
	/// up by offset. For example, a link at Y=900 with offset 700 ends up at Y=200, relative to the
	/// top of the next page.
	/// </summary>
	internal void ReflowHyperlinks(System.Collections.ArrayList links, float offset)
	{
		foreach (LinkRegion item in links)
		{
			Metafile.HtmlHyperlinksCollection.Remove(item);
		}
		links.Clear();
		links = (Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList);
		Metafile.HtmlHyperlinksCollection.Clear();
		foreach (LinkRegion item2 in links)
		{
			System.Drawing.RectangleF recF = item2.Bounds;
			float top = recF.Y - offset;
			LinkRegion item3 = item2;
			recF = item2.Bounds;
			float x = recF.X;
			float y = top;
			recF = item2.Bounds;
			float width = recF.Width;
			recF = item2.Bounds;
			item3.Bounds = new System.Drawing.RectangleF(x, y, width, recF.Height);
			Metafile.HtmlHyperlinksCollection.Add(item2);
		}
	}

	protected override System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		// The base height is refined in points, but snapping is done in pixels at the metafile's
		// vertical resolution, so each snap converts there and back.
		System.Drawing.RectangleF result = base.ResolveBounds(page, currentBounds, shapeBounds, param);
		LanvoDex.Graphics.PdfMetafileLayoutFormat pdfMetafileLayoutFormat = param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
		// When the format is not a metafile format, text lines may be split and images may not.
		bool splitTextLines = pdfMetafileLayoutFormat != null ? pdfMetafileLayoutFormat.SplitTextLines : true;
		bool splitImages = pdfMetafileLayoutFormat != null ? pdfMetafileLayoutFormat.SplitImages : false;
		if (TextRegions != null && !splitTextLines)
		{
			float bottom = shapeBounds.Y + result.Height;
			LanvoDex.Graphics.PdfUnitConvertor textConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
			bottom = textConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			bottom = TextRegions.SnapToLine(bottom);
			// When the content is taller than the page, stepping up 2 pixels and snapping again
			// moves the break to an earlier line boundary.
			if (result.Height > page.GetClientSize().Height)
			{
				bottom -= 2f;
				bottom = TextRegions.SnapToLine(bottom);
			}
			bottom = textConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			float height = bottom - shapeBounds.Y;
			result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
			// A shape that starts lower on the page can still run past the client area. The
			// overflow is cut off and the new bottom is snapped to a line again.
			if (result.Y != 0f)
			{
				float end = result.Y + height;
				if (end > page.GetClientSize().Height)
				{
					float overflow = end - page.GetClientSize().Height;
					result.Height = height - overflow;
					bottom = shapeBounds.Y + result.Height;
					bottom = textConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
					bottom = TextRegions.SnapToLine(bottom);
					bottom = textConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
					height = bottom - shapeBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
				}
			}
		}
		if (ImageRegions != null && !splitImages)
		{
			float height2 = result.Height;
			float bottom = shapeBounds.Y + result.Height;
			LanvoDex.Graphics.PdfUnitConvertor imageConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
			bottom = imageConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			bottom = ImageRegions.SnapToImage(bottom);
			bottom = imageConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
			// The snapped bottom is floored only when snapping actually moved it to a different
			// whole point.
			if (Math.Round(bottom) != Math.Round(shapeBounds.Y + result.Height))
			{
				bottom = (float)Math.Floor(bottom);
			}
			float imageHeight = bottom - shapeBounds.Y;
			// A zero image height or an empty set of text regions keeps the height found before
			// image snapping.
			if (imageHeight == 0f || TextRegions.Count == 0)
			{
				result.Height = height2;
			}
			else
			{
				LanvoDex.PdfPageBase layoutPage = param.Page;
				if (shapeBounds.Height > layoutPage.Size.Height)
				{
					result.Height = imageHeight;
				}
				// After adjusting for images, the bottom is snapped to a text line once more so
				// that an image break does not cut through text.
				if (TextRegions != null && !splitTextLines)
				{
					bottom = shapeBounds.Y + result.Height;
					bottom = imageConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
					bottom = TextRegions.SnapToLine(bottom);
					bottom = imageConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
					imageHeight = bottom - shapeBounds.Y;
					result.Height = (page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight;
				}
				else
				{
					result.Height = imageHeight;
				}
			}
		}
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		// Links whose top lies above the placed height are drawn on this page as borderless URI
		// annotations. For a height of 700, a link at Y=650 is placed here, while one at Y=720 is
		// kept and moved to Y=20.
		foreach (LinkRegion current in Metafile.HtmlHyperlinksCollection)
		{
			float lastLayoutSize = result.Height;
			if (lastLayoutSize > current.Bounds.Y)
			{
				LanvoDex.Annotations.PdfUriAnnotation pdfUriAnnotation = new LanvoDex.Annotations.PdfUriAnnotation(current.Bounds, current.Url);
				pdfUriAnnotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(pdfUriAnnotation);
				list.Add(current);
			}
		}
		ReflowHyperlinks(list, result.Height);
		return result;
	}

	/// <summary>
	/// Scans upward one point at a time from the current height until a text line break or an image
	/// break is found. The height is set to one point above that break, and the scan repeats at
	/// most twice. For example, Y=100 with a break at 560 gives a height of 459. If no break is
	/// found, the incoming height is returned.
	/// </summary>
	protected override float MeasureHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
	{
		System.Drawing.RectangleF recF = bounds;
		int passes = 0;
		bool found = false;
		float bottom = 0f;
		do
		{
			int offset = (int)recF.Height;
			while (offset > 0)
			{
				bottom = shapeBounds.Y + (float)offset;
				LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
				bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				bottom = TextRegions.FindLineBreak(bottom);
				bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				bool textFound = !(bottom == 0f);
				bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				// The image search starts from the result of the text search, not from the
				// original offset.
				bottom = ImageRegions.FindImageBreak(bottom);
				bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
				bool imageFound = !(bottom == 0f);
				found = textFound || imageFound;
				if (found)
				{
					bottom -= shapeBounds.Y;
					recF.Height = bottom - 1f;
					passes++;
					break;
				}
				offset--;
			}
		}
		while (found && passes < 2);
		return recF.Height;
	}
}
internal class DivideOperation : OperationBase, IStackOperation
{
	/// <summary>
	/// The top of the stack is the divisor. For a stack holding 10 then 2, the operation pushes 5.
	/// Because the values are doubles, dividing by zero gives an infinity rather than an exception.
	/// </summary>
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		double divisor = ToNumber(stack.Pop());
		double dividend = ToNumber(stack.Pop());
		stack.Push(dividend / divisor);
	}
}
internal class CeilingOperation : OperationBase, IStackOperation
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(Math.Ceiling(ToNumber(stack.Pop())));
	}
}
internal class AbsoluteOperation : OperationBase, IStackOperation
{
	public override void Execute(System.Collections.Generic.Stack<object> stack)
	{
		stack.Push(Math.Abs(ToNumber(stack.Pop())));
	}
}
internal partial class BitmapRasterizer : DecoderBase
{
	/// <summary>
	/// The immediate flag decides whether the decoded region is composed straight onto the page
	/// bitmap or stored for a later segment.
	/// </summary>
	internal BitmapRasterizer(ExecutionContext context, bool immediate)
		: base(context)
	{
		halftoneFlags = new FlagSet2();
		codec = new BitCodec();
		this.immediate = immediate;
	}

	public override void ReadSegment()
	{
		base.ReadSegment();
		// The flags byte must be read right after the base header, because the grid fields that
		// follow are read in a fixed order.
		ReadFlags();
		short[] work = new short[4];
		Log.ReadBytes(work);
		int gridWidth = codec.BytesToInt(work);
		work = new short[4];
		Log.ReadBytes(work);
		int gridHeight = codec.BytesToInt(work);
		work = new short[4];
		Log.ReadBytes(work);
		int gridX = codec.BytesToInt(work);
		work = new short[4];
		Log.ReadBytes(work);
		int gridY = codec.BytesToInt(work);
		work = new short[2];
		Log.ReadBytes(work);
		int stepX = codec.BytesToShort(work);
		work = new short[2];
		Log.ReadBytes(work);
		int stepY = codec.BytesToShort(work);
		// Both sizes must be non-negative and their product must fit in an int, since it sizes the
		// gray value array.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * (long)gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException("Invalid halftone grid size.");
		}
		int[] referredSegments = Limits.GetReferredSegments();
		ImageSource source = Log.FindSegment(referredSegments[0]);
		BlockList patternDictionary = (BlockList)source;
		int patternCount = patternDictionary.GetSize();
		if (patternCount <= 0)
		{
			throw new InvalidOperationException("Halftone pattern dictionary is empty.");
		}
		int bitsPerValue = 0;
		// bitsPerValue is the number of bits needed to index every pattern. For 5 patterns, limit
		// goes 1, 2, 4, 8, which gives 3 bits.
		int limit = 1;
		while (limit < patternDictionary.GetSize())
		{
			bitsPerValue++;
			limit <<= 1;
		}
		// Every pattern is placed using the first pattern's size.
		GlyphRun firstPattern = patternDictionary.GetBitmaps()[0];
		int patternWidth = firstPattern.GetWidth();
		int patternHeight = firstPattern.GetHeight();
		bool mmr = !(halftoneFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11)) == 0);
		int template = halftoneFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
		if (!mmr)
		{
			ArithmeticDecoder.ResetGenericStats(template, null);
			ArithmeticDecoder.Start();
		}
		int defaultPixel = halftoneFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
		GlyphRun region = new GlyphRun(RegionWidth, RegionHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
		region.Clear(defaultPixel);
		bool enableSkip = !(halftoneFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11)) == 0);
		GlyphRun skipBitmap = null;
		if (enableSkip)
		{
			skipBitmap = new GlyphRun(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
			skipBitmap.Clear(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int x = gridX + row * stepY + col * stepX;
					int y = gridY + row * stepX - col * stepY;
					// Grid coordinates carry 8 fractional bits, so a value shifted right by 8
					// gives whole pixels. A cell is skipped when its pattern lies wholly outside
					// the region.
					if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= RegionWidth || (y + patternHeight) >> 8 <= 0 || y >> 8 >= RegionHeight)
					{
						skipBitmap.SetPixel(row, col, 1);
					}
				}
			}
		}
		int[] grayValues = new int[gridWidth * gridHeight];
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		// These are the adaptive template pixel offsets for decoding each bit plane. Only the
		// first x offset depends on the template.
		adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
		adaptiveY[0] = -1;
		adaptiveX[1] = -3;
		adaptiveY[1] = -1;
		adaptiveX[2] = 2;
		adaptiveY[2] = -2;
		adaptiveX[3] = -2;
		adaptiveY[3] = -2;
		// Planes are read from the most significant bit down. Each bit is XORed with the previous
		// plane's bit, which undoes Gray coding. For example, a value of 1 followed by a plane bit
		// of 0 becomes 3.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			GlyphRun planeBitmap = new GlyphRun(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
			planeBitmap.ReadBitmap(mmr, template, false, enableSkip, skipBitmap, adaptiveX, adaptiveY, -1);
			int index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int bit = planeBitmap.GetPixel(col, row) ^ (grayValues[index] & 1);
					grayValues[index] = (grayValues[index] << 1) | bit;
					index++;
				}
			}
		}
		int combinationOperator = halftoneFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
		int patternIndex = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Each row starts at the grid origin offset by the row vector. Moving across columns
			// adds stepX to x and subtracts stepY from y.
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int col = 0; col < gridWidth; col++)
			{
				if (!(enableSkip && skipBitmap.GetPixel(row, col) == 1))
				{
					int grayValue = grayValues[patternIndex];
					// Gray values outside the dictionary are clamped to the last pattern.
					if (grayValue < 0 || grayValue >= patternCount)
					{
						grayValue = patternCount - 1;
					}
					GlyphRun pattern = patternDictionary.GetBitmaps()[grayValue];
					region.Combine(pattern, x >> 8, y >> 8, combinationOperator);
				}
				x += stepX;
				y -= stepY;
				patternIndex++;
				col = col;
			}
		}
		if (immediate)
		{
			// The region is combined onto the associated page's bitmap at the region offset, using
			// the region's own combination operator.
			FontSource pageInfo = Log.FindPageInfo(Limits.GetPageAssociation());
			GlyphRun pageBitmap = pageInfo.GetPageBitmap();
			int externalOperator = RegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
			pageBitmap.Combine(region, RegionX, RegionY, externalOperator);
		}
		else
		{
			region.SegmentNumber = Limits.GetSegmentNumber();
			Log.StoreBitmap(region);
		}
	}

	private void ReadFlags()
	{
		// All halftone flags come from this single byte.
		short flags = Log.ReadByte();
		halftoneFlags.setFlags(flags);
	}
}
