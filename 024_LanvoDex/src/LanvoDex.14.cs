/*
 * Works out where a metafile is cut to fit a PDF page, places link annotations for the part that
 * fits, and runs three small stack operators and a tiled-bitmap decoding step. ResolveBounds
 * starts from the base bounds and moves the bottom edge onto text and image region limits. It adds
 * a borderless URI annotation for each hyperlink above the cut, and ShiftHyperlinks then moves the
 * remaining links up by the cut height. GetAvailableHeight searches downward for a usable bottom
 * edge. GlyphRasterizer reads grid parameters, builds Gray-coded per-cell indexes from bitplanes,
 * and stamps the indexed pattern tiles onto a region bitmap.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class HyperlinkMetafileLayout : ShapeWidgetLayouter
{
	public PdfMetafile Metafile
	{
		get
		{
			// Null when the widget is not a PdfMetafile, which the region properties below then
			// depend on.
			return base.Widget as PdfMetafile;
		}
	}

	private HandleTable TextRegions
	{
		get
		{
			return Metafile.TextRegions;
		}
	}

	private ImageRegionList ImageRegions
	{
		get
		{
			return Metafile.ImageRegions;
		}
	}

	//
	// Tóm tắt:
	//     Constructing a layouter from PdfMetafile instance
	//
	// Tham số:
	//   metafile:
	//     Input metafile
	public HyperlinkMetafileLayout(PdfMetafile metafile)
		: base(metafile)
	{
	}

	//
	// Tóm tắt:
	//     Set annotation's layout
	internal void ShiftHyperlinks(ArrayList links, float dis)
	{
		// The links already annotated on this page are removed first, so only the rest are kept
		// and shifted.
		foreach (PageElement3 link in links)
		{
			Metafile.HtmlHyperlinksCollection.Remove(link);
		}
		// The caller's list is emptied as a side effect.
		links.Clear();
		links = (Metafile.HtmlHyperlinksCollection.Clone() as ArrayList);
		Metafile.HtmlHyperlinksCollection.Clear();
		foreach (PageElement3 link in links)
		{
			RectangleF rectangleF = link.gsk();
			// Moves each remaining link up by the cut height so it is measured from the new top;
			// for example, a link at Y 820 with dis 700 ends at Y 120.
			float num = rectangleF.Y - dis;
			rectangleF = link.gsk();
			float x = rectangleF.X;
			float y = num;
			rectangleF = link.gsk();
			float width = rectangleF.Width;
			rectangleF = link.gsk();
			link.gsl(new RectangleF(x, y, width, rectangleF.Height));
			Metafile.HtmlHyperlinksCollection.Add(link);
		}
	}

	//
	// Tóm tắt:
	//     Resolve the drawing bounds on the pdf page
	//
	// Trả về:
	//     Drawing bounds,on pdf page
	protected override RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF cropBounds, PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("args");
		}
		RectangleF result = base.ResolveBounds(page, bounds, cropBounds, param);
		PdfTextLayout pdfTextLayout = param.Format;
		PdfMetafileLayoutFormat pdfMetafileLayoutFormat = pdfTextLayout as PdfMetafileLayoutFormat;
		// When the format is not a PdfMetafileLayoutFormat, text lines may be split and images may
		// not.
		bool splitTextLines = (pdfMetafileLayoutFormat != null) ? pdfMetafileLayoutFormat.SplitTextLines : true;
		bool splitImages = (pdfMetafileLayoutFormat != null) ? pdfMetafileLayoutFormat.SplitImages : false;
		if (TextRegions != null && !splitTextLines)
		{
			// The bottom edge is converted to pixels at the metafile's vertical resolution,
			// because TextRegions.zhu works on pixel values; the result is converted back to
			// points.
			float num = cropBounds.Y + result.Height;
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
			num = pdfUnitConvertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
			num = TextRegions.zhu(num);
			if (result.Height > page.GetClientSize().Height)
			{
				// When the height exceeds the page client area, the edge is moved back 2 pixels
				// and snapped again before the clamp.
				num -= 2f;
				num = TextRegions.zhu(num);
			}
			num = pdfUnitConvertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
			float height = num - cropBounds.Y;
			result.Height = ((page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
			// For example, with Y 100, height 700 and client height 750, the bottom is 800, the
			// overflow is 50, and the height becomes 650 before it is snapped to text again.
			if (result.Y != 0f)
			{
				float bottom = result.Y + height;
				if (bottom > page.GetClientSize().Height)
				{
					float clientHeight = page.GetClientSize().Height;
					float overflow = bottom - clientHeight;
					result.Height = height - overflow;
					num = cropBounds.Y + result.Height;
					num = pdfUnitConvertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
					num = TextRegions.zhu(num);
					num = pdfUnitConvertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
					height = num - cropBounds.Y;
					result.Height = ((page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
				}
			}
		}
		if (ImageRegions != null && !splitImages)
		{
			float previousHeight = result.Height;
			float num2 = cropBounds.Y + result.Height;
			PdfUnitConvertor pdfUnitConvertor2 = new PdfUnitConvertor(Metafile.VerticalResolution);
			num2 = pdfUnitConvertor2.ConvertToPixels(num2, PdfGraphicsUnit.Point);
			num2 = ImageRegions.rwn(num2);
			num2 = pdfUnitConvertor2.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
			// The snapped image edge is floored only when it differs from the original bottom
			// after rounding, which keeps small conversion drift from changing the height.
			if (Math.Round((double)num2) != Math.Round((double)(cropBounds.Y + result.Height)))
			{
				num2 = (float)Math.Floor((double)num2);
			}
			float num3 = num2 - cropBounds.Y;
			// previousHeight is restored when the image step gives a zero height or
			// TextRegions.zhu() returns 0.
			if (num3 == 0f || TextRegions.zhu() == 0)
			{
				result.Height = previousHeight;
			}
			else
			{
				PdfPageBase pdfPageBase = param.Page;
				if (cropBounds.Height > pdfPageBase.Size.Height)
				{
					result.Height = num3;
				}
				// The image-adjusted edge is snapped to text again so that a cut fitted to an
				// image still falls on a text boundary.
				if (TextRegions != null && !splitTextLines)
				{
					num2 = cropBounds.Y + result.Height;
					num2 = pdfUnitConvertor2.ConvertToPixels(num2, PdfGraphicsUnit.Point);
					num2 = TextRegions.zhu(num2);
					num2 = pdfUnitConvertor2.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
					num3 = num2 - cropBounds.Y;
					result.Height = ((page != null && page.GetClientSize().Height < num3) ? page.GetClientSize().Height : num3);
				}
				else
				{
					result.Height = num3;
				}
			}
		}
		ArrayList arrayList = new ArrayList();
		foreach (PageElement3 link in Metafile.HtmlHyperlinksCollection)
		{
			float num4 = result.Height;
			// Only links whose top lies above the resolved height get a zero-width-border
			// annotation on this page.
			if (num4 > link.gsk().Y)
			{
				PdfUriAnnotation annotation = new PdfUriAnnotation(link.gsk(), link.gsl());
				annotation.Border.Width = 0f;
				page.AnnotationsWidget.Add(annotation);
				arrayList.Add(link);
			}
		}
		ShiftHyperlinks(arrayList, result.Height);
		return result;
	}

	protected override float GetAvailableHeight(RectangleF bounds, RectangleF cropBounds, PdfPageBase page)
	{
		RectangleF rectangleF = bounds;
		int passes = 0;
		bool found = false;
		float num3 = 0f;
		// Each pass scans candidate heights downward one point at a time from the current height.
		// A hit sets the height to the snapped edge minus cropBounds.Y minus 1, and the next pass
		// starts from there. The search stops after two hits or after a pass with no hit. If the
		// height is below 1, or no candidate hits, bounds.Height is returned unchanged.
		do
		{
			int num = (int)rectangleF.Height;
			while (num > 0)
			{
				num3 = cropBounds.Y + (float)num;
				PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
				num3 = pdfUnitConvertor.ConvertToPixels(num3, PdfGraphicsUnit.Point);
				num3 = TextRegions.zhw(num3);
				num3 = pdfUnitConvertor.ConvertFromPixels(num3, PdfGraphicsUnit.Point);
				bool textFound = num3 != 0f;
				num3 = pdfUnitConvertor.ConvertToPixels(num3, PdfGraphicsUnit.Point);
				// The image lookup takes the text result as its input, so a hit counts when either
				// step returns a nonzero edge.
				num3 = ImageRegions.rwo(num3);
				num3 = pdfUnitConvertor.ConvertFromPixels(num3, PdfGraphicsUnit.Point);
				bool imageFound = num3 != 0f;
				found = textFound || imageFound;
				if (found)
				{
					num3 -= cropBounds.Y;
					rectangleF.Height = num3 - 1f;
					passes++;
					break;
				}
				num--;
			}
		}
		while (found && passes < 2);
		return rectangleF.Height;
	}
}

internal class DivideOperator : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// The top of the stack is the divisor, so pushing 6 and then 3 leaves 2.
		double num = gzz(stack.Pop());
		double num2 = gzz(stack.Pop());
		stack.Push(num2 / num);
	}
}

internal class CeilingOperator : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// Pops one value, converts it through gzz, and pushes the rounded-up double.
		stack.Push(Math.Ceiling(gzz(stack.Pop())));
	}
}

internal class AbsoluteOperator : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// Pops one value and pushes its magnitude as a double.
		stack.Push(Math.Abs(gzz(stack.Pop())));
	}
}

internal partial class GlyphRasterizer : BaseNode
{
	/// <summary>
	/// storeResult selects the last step: the region is either combined into the page bitmap or
	/// handed to StepRunner.alwe.
	/// </summary>
	internal GlyphRasterizer(ByteSource source, bool storeResult)
		: base(source)
	{
		flags = new FlagStore2();
		valueReader = new CodeReader();
		writeResult = storeResult;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// Flags must be loaded before any GetFlagValue call below.
		ReadRegionFlags();
		short[] key = new short[4];
		// Each value is read by filling a fresh key array through StepRunner.alwe: the four grid
		// values use four-element keys with pgl, and the two vectors use two-element keys with
		// pgm.
		StepRunner.alwe(key);
		int gridWidth = valueReader.pgl(key);
		key = new short[4];
		StepRunner.alwe(key);
		int gridHeight = valueReader.pgl(key);
		key = new short[4];
		StepRunner.alwe(key);
		int gridX = valueReader.pgl(key);
		key = new short[4];
		StepRunner.alwe(key);
		int gridY = valueReader.pgl(key);
		key = new short[2];
		StepRunner.alwe(key);
		int vectorX = valueReader.pgm(key);
		key = new short[2];
		StepRunner.alwe(key);
		int vectorY = valueReader.pgm(key);
		// The 64-bit product keeps the grayValues array size from overflowing.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * (long)gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException();
		}
		int[] array = LengthProvider.mqk();
		BaseDecoder decoder = StepRunner.alwi(array[0]);
		TileSource tileSource = (TileSource)(object)decoder;
		int patternCount = tileSource.abst();
		// At least one pattern is required, because tile 0 sets the pattern size and indexes are
		// clamped to patternCount - 1.
		if (patternCount <= 0)
		{
			throw new InvalidOperationException();
		}
		int bitsPerPixel = 0;
		int count = 1;
		// bitsPerPixel becomes the ceiling of log2(patternCount); 5 patterns give 3 bits, and 1
		// pattern gives 0 bits, so no planes are read and every index stays 0.
		while (count < tileSource.abst())
		{
			bitsPerPixel++;
			count <<= 1;
		}
		Bitmap2 pattern = tileSource.absu()[0];
		int patternWidth = pattern.akjy();
		int patternHeight = pattern.akjz();
		bool mmr = flags.GetFlagValue(PdfNamedAction.b("", 3)) != 0;
		int template = flags.GetFlagValue(PdfNamedAction.b("", 3));
		if (!mmr)
		{
			kgx.zqy(template, (CacheRecord)null);
			kgx.zqz();
		}
		int defaultPixel = flags.GetFlagValue(PdfNamedAction.b("", 3));
		Bitmap2 region = new Bitmap2(pga, pgb, kgx, kgw, kgy);
		region.akjz(defaultPixel);
		bool enableSkip = flags.GetFlagValue(PdfNamedAction.b("", 3)) != 0;
		Bitmap2 skip = null;
		if (enableSkip)
		{
			skip = new Bitmap2(gridWidth, gridHeight, kgx, kgw, kgy);
			skip.akjz(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int x = gridX + row * vectorY + col * vectorX;
					int y = gridY + row * vectorX - col * vectorY;
					// The 8-bit right shifts turn grid positions into pixels; a cell is skipped
					// when its tile lies wholly left of, above, right of, or below the region.
					if (x + patternWidth >> 8 <= 0 || x >> 8 >= pga || y + patternHeight >> 8 <= 0 || y >> 8 >= pgb)
					{
						skip.akjz(row, col, 1);
					}
				}
			}
		}
		int[] grayValues = new int[gridWidth * gridHeight];
		short[] atX = new short[4];
		short[] atY = new short[4];
		// These four offset pairs are passed to each bitplane decode; only the first x offset
		// depends on the template.
		atX[0] = (short)((template <= 1) ? 3 : 2);
		atY[0] = -1;
		atX[1] = -3;
		atY[1] = -1;
		atX[2] = 2;
		atY[2] = -2;
		atX[3] = -2;
		atY[3] = -2;
		for (int plane = bitsPerPixel - 1; plane >= 0; plane--)
		{
			Bitmap2 bitplane = new Bitmap2(gridWidth, gridHeight, kgx, kgw, kgy);
			bitplane.akjz(mmr, template, false, enableSkip, skip, atX, atY, -1);
			int index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					// Gray decoding: the plane bit is XORed with the previous low bit before being
					// appended, so the planes are read most significant first.
					int bit = bitplane.akka(col, row) ^ grayValues[index] & 1;
					grayValues[index] = grayValues[index] << 1 | bit;
					index++;
				}
			}
		}
		int combination = flags.GetFlagValue(PdfNamedAction.b("", 3));
		int cell = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Row origins advance by (vectorY, vectorX), and each column adds vectorX to x and
			// subtracts vectorY from y, matching the skip test.
			int x = gridX + row * vectorY;
			int y = gridY + row * vectorX;
			for (int col = 0; col < gridWidth; col++)
			{
				if (!enableSkip || skip.akka(row, col) != 1)
				{
					int patternIndex = grayValues[cell];
					// Out-of-range indexes are clamped to the first or last pattern.
					if (patternIndex < 0)
					{
						patternIndex = 0;
					}
					else if (patternIndex >= patternCount)
					{
						patternIndex = patternCount - 1;
					}
					Bitmap2 tile = tileSource.absu()[patternIndex];
					region.akjz(tile, x >> 8, y >> 8, (long)combination);
				}
				x += vectorX;
				y -= vectorY;
				cell++;
			}
		}
		if (writeResult)
		{
			// The finished region is combined into the page bitmap at pgc, pgd, using the
			// operation read from pge.
			EntryContainer container = StepRunner.alwd(LengthProvider.mql());
			Bitmap2 page = container.sga();
			int operation = pge.GetFlagValue(PdfNamedAction.b("", 3));
			page.akjz(region, pgc, pgd, (long)operation);
			return;
		}
		region.akjx = LengthProvider.mqf();
		StepRunner.alwe(region);
	}

	private void ReadRegionFlags()
	{
		// Reads one short from StepRunner and loads it as the flag word.
		short value = StepRunner.alwm();
		flags.setFlags(value);
	}
}
