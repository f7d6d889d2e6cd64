/*
 * Lays out metafile content across pages, decodes a tiled bitmap from a set of patterns, and
 * provides three arithmetic stack operators. MetafileLayouter trims the base layout height so a
 * page break falls at a position returned by the metafile's text or image regions, converting
 * between points and pixels at the metafile's vertical resolution. It then turns hyperlinks above
 * the break into page annotations and shifts the rest up for the next piece. Each operator pops
 * numbers from a shared stack and pushes one result. BitmapRenderer reads grid parameters, decodes
 * gray-coded bitplanes into one pattern index per grid cell, and draws the chosen patterns onto a
 * region bitmap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : ShapeWidgetLayouter
{
	public MetafileLayouter(PdfMetafile A_0) : base(A_0)
	{
	}

	public PdfMetafile Metafile
	{
		get
		{
			return ShapeWidget as PdfMetafile;
		}
	}

	private PenHandle TextRegions
	{
		get
		{
			return Metafile.TextRegions;
		}
	}

	private BrushHandle ImageRegions
	{
		get
		{
			return Metafile.ImageRegions;
		}
	}

	/// <summary>
	/// Clears the caller's list after taking its items out of the metafile's collection, then
	/// rebuilds the collection with every remaining link moved up by A_1. Links that stay on the
	/// next piece then keep positions relative to that piece's top. Example: a link at Y 700 with
	/// A_1 500 ends at Y 200.
	/// </summary>
	internal void OffsetHyperlinks(ArrayList A_0, float A_1)
	{
		foreach (HyperlinkItem hyperlink in A_0)
		{
			Metafile.HtmlHyperlinksCollection.Remove(hyperlink);
		}
		A_0.Clear();
		// From here A_0 refers only to a local copy of the collection, so the caller's list stays
		// empty.
		A_0 = (Metafile.HtmlHyperlinksCollection.Clone() as ArrayList);
		Metafile.HtmlHyperlinksCollection.Clear();
		foreach (HyperlinkItem hyperlink in A_0)
		{
			RectangleF bounds = hyperlink.gof();
			float value = bounds.Y - A_1;
			hyperlink.gog(new RectangleF(bounds.X, value, bounds.Width, bounds.Height));
			Metafile.HtmlHyperlinksCollection.Add(hyperlink);
		}
	}

	protected override RectangleF ComputeBounds(PdfPageBase A_0, RectangleF A_1, RectangleF A_2, PdfLayoutParams A_3)
	{
		RectangleF result = default(RectangleF);
		if (A_3 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		// The base bounds give the starting height, which the two blocks below may shorten.
		result = base.ComputeBounds(A_0, A_1, A_2, A_3);
		PdfTextLayout format = A_3.Format;
		PdfMetafileLayoutFormat metafileFormat = null;
		if (format != null)
		{
			metafileFormat = (format as PdfMetafileLayoutFormat);
		}
		bool splitTextLines;
		if (metafileFormat == null)
		{
			splitTextLines = true;
		}
		else
		{
			splitTextLines = metafileFormat.SplitTextLines;
		}
		bool flag = splitTextLines;
		bool splitImages;
		if (metafileFormat == null)
		{
			splitImages = false;
		}
		else
		{
			splitImages = metafileFormat.SplitImages;
		}
		bool flag3 = splitImages;
		// Runs only when text lines may not be split. The bottom edge in points is mapped to
		// pixels, passed through TextRegions.ysb and mapped back, and the new height is measured
		// from A_2.Y.
		if (TextRegions != null && !flag)
		{
			float num2 = A_2.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
			float value = convertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
			float num3 = TextRegions.ysb(value);
			// When the content is taller than the page, the boundary found so far is pushed back 2
			// pixels and looked up again, which lets ysb return an earlier position.
			if (result.Height > A_0.GetClientSize().Height)
			{
				num3 -= 2f;
				num3 = TextRegions.ysb(num3);
			}
			num3 = convertor.ConvertFromPixels(num3, PdfGraphicsUnit.Point);
			float num4 = num3 - A_2.Y;
			result.Height = ((null == A_0) ? num4 : Math.Min(num4, A_0.GetClientSize().Height));
			// For a piece that does not start at the top, the height is cut by however far it runs
			// past the client area, and the bottom is then snapped to a text boundary again.
			if (result.Y != 0f)
			{
				float num5 = result.Y + num4;
				if (num5 > A_0.GetClientSize().Height)
				{
					float num6 = num5 - A_0.GetClientSize().Height;
					result.Height = num4 - num6;
					float num7 = A_2.Y + result.Height;
					num7 = convertor.ConvertToPixels(num7, PdfGraphicsUnit.Point);
					num7 = TextRegions.ysb(num7);
					num7 = convertor.ConvertFromPixels(num7, PdfGraphicsUnit.Point);
					num4 = num7 - A_2.Y;
					result.Height = ((null == A_0) ? num4 : Math.Min(num4, A_0.GetClientSize().Height));
				}
			}
		}
		// Snaps the bottom to the position returned by ImageRegions.rmh when images may not be
		// split. The height from before this block is kept in height for the cases below that fall
		// back to it.
		if (ImageRegions != null && !flag3)
		{
			float height = result.Height;
			float num8 = A_2.Y + result.Height;
			PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
			num8 = convertor.ConvertToPixels(num8, PdfGraphicsUnit.Point);
			num8 = ImageRegions.rmh(num8);
			num8 = convertor.ConvertFromPixels(num8, PdfGraphicsUnit.Point);
			// Floors the result only when it differs from the original bottom after rounding, so
			// an unchanged bottom keeps its fraction.
			if (Math.Round((double)num8) != Math.Round((double)(A_2.Y + result.Height)))
			{
				num8 = (float)Math.Floor((double)num8);
			}
			float num9 = num8 - A_2.Y;
			// A zero image height, or a zero count from TextRegions.ysb(), restores the height
			// from before this block.
			if (num9 == 0f || TextRegions.ysb() == 0)
			{
				result.Height = height;
			}
			else
			{
				PdfPageBase page = A_3.Page;
				if (A_2.Height > page.Size.Height)
				{
					result.Height = num9;
				}
				// If text may also not be split, the image boundary is snapped once more to a text
				// boundary, so the final height satisfies both region sets.
				if (TextRegions == null || flag)
				{
					result.Height = num9;
				}
				else
				{
					float num10 = A_2.Y + result.Height;
					num10 = convertor.ConvertToPixels(num10, PdfGraphicsUnit.Point);
					num10 = TextRegions.ysb(num10);
					num10 = convertor.ConvertFromPixels(num10, PdfGraphicsUnit.Point);
					num9 = num10 - A_2.Y;
					result.Height = ((null == A_0) ? num9 : Math.Min(num9, A_0.GetClientSize().Height));
				}
			}
		}
		// Links whose top lies above the final height get a borderless annotation on this page and
		// are collected. OffsetHyperlinks then removes them and shifts the rest.
		ArrayList arrayList = new ArrayList();
		foreach (HyperlinkItem hyperlink in Metafile.HtmlHyperlinksCollection)
		{
			if (result.Height > hyperlink.gof().Y)
			{
				PdfUriAnnotation annotation = new PdfUriAnnotation(hyperlink.gof(), hyperlink.gog());
				annotation.Border.Width = 0f;
				A_0.AnnotationsWidget.Add(annotation);
				arrayList.Add(hyperlink);
			}
		}
		OffsetHyperlinks(arrayList, result.Height);
		return result;
	}

	/// <summary>
	/// Starts at the truncated height of A_0 and steps down one point at a time until the text or
	/// image regions report a nonzero position. When one does, the height becomes that position
	/// minus A_1.Y minus 1, and the search restarts from there. The search stops after two hits or
	/// when no position is found, and the last height is returned. Example: a height of 100.7
	/// starts the scan at 100.
	/// </summary>
	protected override float MeasureHeight(RectangleF A_0, RectangleF A_1, PdfPageBase A_2)
	{
		RectangleF bounds = A_0;
		int passes = 0;
		bool found = false;
		float num2 = 0f;
		do
		{
			int num = (int)bounds.Height;
			while (num > 0)
			{
				num2 = A_1.Y + (float)num;
				PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
				num2 = convertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
				num2 = TextRegions.ysd(num2);
				num2 = convertor.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
				bool textFound = 0f != num2;
				num2 = convertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
				// The image lookup takes the value the text lookup returned, not the original
				// candidate position.
				num2 = ImageRegions.rmi(num2);
				num2 = convertor.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
				bool imageFound = 0f != num2;
				found = textFound || imageFound;
				if (found)
				{
					num2 -= A_1.Y;
					bounds.Height = num2 - 1f;
					passes++;
					break;
				}
				num--;
			}
		}
		while (found && passes < 2);
		return bounds.Height;
	}
}

internal class DivideOperator : StackOperationBase, IStackInstruction
{
	/// <summary>
	/// The top of the stack is the divisor, so pushing 6 then 3 yields 2. Double division by zero
	/// yields infinity or NaN rather than an exception.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		double divisor = base.gvj(A_0.Pop());
		double dividend = base.gvj(A_0.Pop());
		A_0.Push(dividend / divisor);
	}
}

internal class CeilingOperator : StackOperationBase, IStackInstruction
{
	/// <summary>
	/// Replaces the top value with its ceiling, so 2.1 becomes 3.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		A_0.Push(Math.Ceiling(base.gvj(A_0.Pop())));
	}
}

internal class AbsoluteOperator : StackOperationBase, IStackInstruction
{
	/// <summary>
	/// Replaces the top value with its absolute value.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		A_0.Push(Math.Abs(base.gvj(A_0.Pop())));
	}
}

internal partial class BitmapRenderer : BaseSource
{
	/// <summary>
	/// A_1 is stored in ajla, which decides at the end whether the decoded region is composed into
	/// a target bitmap or handed to the engine.
	/// </summary>
	internal BitmapRenderer(DecodeContext A_0, bool A_1) : base(A_0)
	{
		this.ajky = new spr4674();
		this.ajkz = new CodecHelper();
		this.ajla = A_1;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		this.ReadFlags();
		// The four grid values are each read into a fresh four-element array and combined by ozy.
		// The two vector components use two-element arrays and ozz. Reads happen in sequence, so
		// their order must stay.
		short[] array;
		array = new short[4];
		Engine.akwt(array);
		int gridWidth = this.ajkz.ozy(array);
		array = new short[4];
		Engine.akwt(array);
		int gridHeight = this.ajkz.ozy(array);
		array = new short[4];
		Engine.akwt(array);
		int gridX = this.ajkz.ozy(array);
		array = new short[4];
		Engine.akwt(array);
		int gridY = this.ajkz.ozy(array);
		array = new short[2];
		Engine.akwt(array);
		int vectorX = this.ajkz.ozz(array);
		array = new short[2];
		Engine.akwt(array);
		int vectorY = this.ajkz.ozz(array);
		int[] limits = Limits.mlr();
		DecoderBase decoder = Engine.akwx(limits[0]);
		spr3942 patterns = (spr3942)decoder;
		int bitCount = 0;
		int index = 1;
		// Finds the smallest bit count whose power of two reaches the pattern count. Example: 5
		// patterns give index 1, 2, 4, 8 and a count of 3.
		while (index < patterns.abcp())
		{
			bitCount++;
			index <<= 1;
		}
		BitmapBuffer region = patterns.abcq()[0];
		int patternWidth = region.ajkv();
		int patternHeight = region.ajkw();
		bool useMmr = this.ajky.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
		int template = this.ajky.GetFlagValue(PdfNamedAction.b("", 5));
		// Without MMR, the decoder setup is run once before any bitplane is decoded.
		if (!useMmr)
		{
			this.kce.zbe(template, (DecodeCallback)null);
			this.kce.zbf();
		}
		int defaultPixel = this.ajky.GetFlagValue(PdfNamedAction.b("", 5));
		region = new BitmapBuffer(this.ozn, this.ozo, this.kce, this.kcd, this.kcf);
		region.ajkw(defaultPixel);
		bool enableSkip = this.ajky.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
		BitmapBuffer skipBitmap = null;
		// Marks with 1 each grid cell whose pattern would lie wholly outside the region. Positions
		// are in 1/256 pixel, so >> 8 turns them into pixels.
		if (enableSkip)
		{
			skipBitmap = new BitmapBuffer(gridWidth, gridHeight, this.kce, this.kcd, this.kcf);
			skipBitmap.ajkw(0);
			for (int x = 0; x < gridHeight; x++)
			{
				for (int y = 0; y < gridWidth; y++)
				{
					int left = gridX + x * vectorY + y * vectorX;
					int top = gridY + x * vectorX - y * vectorY;
					if ((left + patternWidth >> 8) <= 0 || (left >> 8) >= this.ozn || (top + patternHeight >> 8) <= 0 || (top >> 8) >= this.ozo)
					{
						skipBitmap.ajkw(x, y, 1);
					}
				}
			}
		}
		int[] grayValues = new int[gridWidth * gridHeight];
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		// Templates 0 and 1 put the first adaptive pixel at (3, -1), and any other template puts
		// it at (2, -1).
		adaptiveX[0] = (short)((template <= 1) ? 3 : 2);
		adaptiveY[0] = -1;
		adaptiveX[1] = -3;
		adaptiveY[1] = -1;
		adaptiveX[2] = 2;
		adaptiveY[2] = -2;
		adaptiveX[3] = -2;
		adaptiveY[3] = -2;
		// Planes are read from the most significant bit down. Each new bit is XORed with the
		// value's current low bit before being appended, which converts the Gray code to binary.
		// Example: plane bits 1 then 1 give 1, then 1 ^ 1 = 0, so the value is 2.
		for (int plane = bitCount - 1; plane >= 0; plane--)
		{
			BitmapBuffer planeBitmap = new BitmapBuffer(gridWidth, gridHeight, this.kce, this.kcd, this.kcf);
			planeBitmap.ajkw(useMmr, template, false, enableSkip, skipBitmap, adaptiveX, adaptiveY, -1);
			index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int bit = planeBitmap.ajkx(column, row) ^ (grayValues[index] & 1);
					grayValues[index] = (grayValues[index] << 1) | bit;
					index++;
				}
			}
		}
		int combinationOperator = this.ajky.GetFlagValue(PdfNamedAction.b("", 5));
		index = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Each row starts offset by the vector, and each column step adds vectorX to X and
			// subtracts vectorY from Y. This matches the positions used for the skip test.
			int positionX = gridX + row * vectorY;
			int positionY = gridY + row * vectorX;
			for (int column = 0; column < gridWidth; column++)
			{
				if (!enableSkip || skipBitmap.ajkx(row, column) != 1)
				{
					// Each gray value must be below the pattern count, or the index is out of
					// range.
					BitmapBuffer pattern = patterns.abcq()[grayValues[index]];
					region.ajkw(pattern, positionX >> 8, positionY >> 8, (long)combinationOperator);
				}
				positionX += vectorX;
				positionY -= vectorY;
				index++;
			}
		}
		// Composes the region into the table's bitmap at ozp, ozq with the operator read here.
		// Otherwise the region is given ajku and passed to Engine.akwt.
		if (this.ajla)
		{
			ContextTable table = Engine.akws(Limits.mls());
			BitmapBuffer target = table.rvv();
			int externalOperator = this.ozr.GetFlagValue(PdfNamedAction.b("", 5));
			target.ajkw(region, this.ozp, this.ozq, (long)externalOperator);
			return;
		}
		region.ajku = Limits.mlm();
		Engine.akwt(region);
	}

	private void ReadFlags()
	{
		short flags = Engine.akxb();
		this.ajky.setFlags((int)flags);
	}
}
