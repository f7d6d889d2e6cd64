/*
 * Turns worksheet picture blocks into transformed shape groups and lays out cell bounds and link
 * items, all through the shared Bounds canvas. DrawPicture fills the Bounds offset and size fields
 * from the block and exports the image. It then picks BuildCroppedPicture for non-metafile blocks
 * and BuildRotatedPicture for metafiles. Each builder decodes the stream twice, first to learn the
 * natural size and then to build content at that size, and maps it onto the destination rectangle
 * with a translate and a scale. When a block's note is a key in RecordsByCell, the result is
 * stored in RenderedImages and ShapeByItem and a layout item is added to Bounds.avuu; otherwise
 * the picture is labelled with the note's address.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class CellRecordWriter4 : CanvasTarget
{
	/// <summary>
	/// Stretches the whole picture onto destRect without crop, rotation or link handling, so aspect
	/// ratio is not kept: a 200x100 source into a 100x100 rect gives scaleX 0.5 and scaleY 1.
	/// </summary>
	private ShapeGroup BuildScaledPicture(Block block, Stream imageStream, RectangleF destRect)
	{
		// This first decode serves only to read the source's natural width and height; the block's
		// scaled point size given here is discarded.
		ImageContent picture = ImageContent.FromStream(new PointF(0f, 0f), new SizeF((float)block.izf().GetWidthPointsScaled(), (float)block.izf().GetHeightPointsScaled()), imageStream);
		SizeF sizeF = new SizeF((float)picture.GetSource().GetWidth(), (float)picture.GetSource().GetHeight());
		// The first decode consumed the stream, so it is rewound before the second FromStream
		// reads it again.
		imageStream.Position = 0L;
		picture = ImageContent.FromStream(new PointF(0f, 0f), sizeF, imageStream);
		ShapeGroup context = new ShapeGroup();
		((PaintTarget)context).Add((ChartPageData)picture);
		context.SetTransform(new TransformMatrix());
		float scaleX = 1f;
		float scaleY = 1f;
		scaleX = (float)(destRect.Width / picture.GetSource().GetWidth());
		scaleY = (float)(destRect.Height / picture.GetSource().GetHeight());
		context.GetTransform().Translate(destRect.X, destRect.Y);
		context.GetTransform().Scale(scaleX, scaleY);
		return context;
	}

	private ShapeGroup BuildRotatedPicture(Block block, Stream imageStream, RectangleF destRect)
	{
		int stringKey = 17;
		int width = 0;
		int height = 0;
		float offsetX = 0f;
		float offsetY = 0f;
		int rotation = block.izf().get_Rotation();
		// True only for odd multiples of 90, such as 90 or 270.
		bool quarterTurn = rotation % 90 == 0 && rotation / 90 % 2 != 0;
		// Also true for non-multiples of 90 whose integer quotient by 90 is 0, i.e. -89 to 89
		// except 0: 45 qualifies, 135 does not.
		if (quarterTurn || (rotation % 90 != 0 && rotation / 90 == 0))
		{
			GeometryHelper.aied(rotation, (int)destRect.Width, (int)destRect.Height, out width, out height);
			// Centres the widened box horizontally: destination width 100 and new width 140 give
			// offsetX 20; offsetY is never changed from 0 here.
			offsetX = (width - destRect.Width) / 2f;
			if (quarterTurn)
			{
				// For quarter turns only the size swaps; the origin stays where it was.
				offsetX = (offsetY = 0f);
			}
			destRect = new RectangleF(destRect.X + offsetX, destRect.Y + offsetY, (float)width, (float)height);
		}
		ImageContent picture = ImageContent.FromStream(new PointF(0f, 0f), new SizeF((float)block.izf().GetWidthPointsScaled(), (float)block.izf().GetHeightPointsScaled()), imageStream);
		SizeF naturalSize = new SizeF((float)picture.GetSource().GetWidth(), (float)picture.GetSource().GetHeight());
		imageStream.Position = 0L;
		picture = ImageContent.FromStream(new PointF(0f, 0f), naturalSize, imageStream);
		ShapeGroup context = new ShapeGroup();
		// A source with near-zero pixel area yields an empty group and the picture is never added.
		if (picture.GetSource().GetPixelWidth() * picture.GetSource().GetPixelHeight() < 0.0001)
		{
			return context;
		}
		((PaintTarget)context).Add((ChartPageData)picture);
		float left = 0f;
		float top = 0f;
		SizeF sizeF = picture.GetSize();
		float imageWidth = sizeF.Width;
		SizeF sizeF2 = picture.GetSize();
		float imageHeight = sizeF2.Height;
		// Image bounds grown by half a unit per side, e.g. 100x50 becomes (-0.5, -0.5, 101, 51);
		// used only as the label area.
		RectangleF linkRect = new RectangleF(left - 0.5f, top - 0.5f, imageWidth + 1f, imageHeight + 1f);
		context.SetTransform(new TransformMatrix());
		float scaleX = 1f;
		float scaleY = 1f;
		scaleX = destRect.Width / imageWidth;
		scaleY = destRect.Height / imageHeight;
		// With left and top fixed at 0, this reduces to a plain move to destRect.X and destRect.Y.
		context.GetTransform().Translate(-left * scaleX + destRect.X, -top * scaleY + destRect.Y);
		context.GetTransform().Scale(scaleX, scaleY);
		if (block.izf().GetNote() == null)
		{
			return context;
		}
		if (RecordsByCell != null && RecordsByCell.ContainsKey(block.izf().GetNote()))
		{
			Cell3 cell = (Cell3)RecordsByCell[block.izf().GetNote()];
			RenderedImages[block] = cell;
			// The item's text joins a string from RecordTableEnumerator.b using key 17 with the
			// block's hash code, and it covers the whole destination rectangle.
			ChartLayoutItem item = new ChartLayoutItem(new RectangleF(destRect.X, destRect.Y, destRect.Width, destRect.Height), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + block.GetHashCode());
			ShapeByItem[block] = item;
			((PaintTarget)Bounds.avuu).Add((ChartPageData)item);
		}
		else
		{
			picture.SetLabel(new ChartLayoutItem(linkRect, block.izf().GetNote().GetAddress()));
		}
		return context;
	}

	private ShapeGroup BuildCroppedPicture(Block block, Stream imageStream, RectangleF destRect)
	{
		int stringKey = 6;
		// The detected format is reused when a flipped image is saved back to the stream.
		BitmapFormat format = BitmapFactory.rof(imageStream);
		if (block.izf() is Picture2)
		{
			// Flips apply only to Picture2 blocks; alrb gives a horizontal mirror, and alqv gives
			// Rotate180FlipX, which amounts to a vertical mirror.
			if (block.izf().GetView().atzd().alrb() || block.izf().GetView().atzd().alqv())
			{
				Image image = Image.FromStream(imageStream);
				if (block.izf().GetView().atzd().alrb())
				{
					image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				if (block.izf().GetView().atzd().alqv())
				{
					image.RotateFlip(RotateFlipType.Rotate180FlipX);
				}
				image.Save(imageStream, BitmapFactory.rof(format));
			}
			if (block.izf().get_Rotation() != 0)
			{
				Image source = Image.FromStream(imageStream);
				int width = 0;
				int height = 0;
				GeometryHelper.aied(block.izf().get_Rotation(), source.Width, source.Height, out width, out height);
				// The canvas takes the size aied returns for the rotation and is painted opaque
				// white before drawing.
				Bitmap bitmap = new Bitmap(width, height);
				Graphics graphics = Graphics.FromImage(bitmap);
				graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), new Rectangle(0, 0, width, height));
				// Centres the source on the canvas: a 100x50 source on a 120x110 canvas sits at
				// (10, 30).
				int x = (width - source.Width) / 2;
				int y = (height - source.Height) / 2;
				Rectangle rectangle = new Rectangle(x, y, source.Width, source.Height);
				Point point = new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
				// Translating to the image centre, rotating, and translating back makes the
				// rotation pivot on the centre rather than the canvas origin.
				graphics.TranslateTransform(point.X, point.Y);
				graphics.RotateTransform(block.izf().get_Rotation());
				graphics.TranslateTransform(-point.X, -point.Y);
				graphics.DrawImage(source, rectangle);
				// imageStream now refers to a fresh BMP stream holding the rotated image, which
				// the decoding below reads.
				imageStream = new MemoryStream();
				bitmap.Save(imageStream, ImageFormat.Bmp);
			}
		}
		imageStream.Seek(0L, SeekOrigin.Begin);
		ImageContent picture = ImageContent.FromStream(new PointF(0f, 0f), new SizeF((float)block.izf().GetWidthPointsScaled(), (float)block.izf().GetHeightPointsScaled()), imageStream);
		SizeF naturalSize = new SizeF((float)picture.GetSource().GetWidth(), (float)picture.GetSource().GetHeight());
		imageStream.Position = 0L;
		picture = ImageContent.FromStream(new PointF(0f, 0f), naturalSize, imageStream);
		ShapeGroup context = new ShapeGroup();
		if (picture.GetSource().GetPixelWidth() * picture.GetSource().GetPixelHeight() < 0.0001)
		{
			return context;
		}
		((PaintTarget)context).Add((ChartPageData)picture);
		// The four border values are used as crop fractions of the picture size for left, right,
		// top and bottom.
		BorderSet crop = block.izf().get_Border();
		double cropLeft = crop.eed();
		double cropRight = crop.eee();
		double cropTop = crop.eeb();
		double cropBottom = crop.eec();
		SizeF sizeF = picture.GetSize();
		float left = (float)(sizeF.Width * cropLeft);
		SizeF sizeF2 = picture.GetSize();
		float top = (float)(sizeF2.Height * cropTop);
		SizeF sizeF3 = picture.GetSize();
		// For a width of 200 with cropLeft 0.1 and cropRight 0.2, left is 20 and visibleWidth 140.
		float visibleWidth = (float)(sizeF3.Width * (1d - cropLeft - cropRight));
		SizeF sizeF4 = picture.GetSize();
		float visibleHeight = (float)(sizeF4.Height * (1d - cropTop - cropBottom));
		// The clip keeps only the uncropped part, padded half a unit on each side.
		RectangleF clipRect = new RectangleF(left - 0.5f, top - 0.5f, visibleWidth + 1f, visibleHeight + 1f);
		context.SetClip(ClipPath.CreateClip(clipRect));
		context.SetTransform(new TransformMatrix());
		float scaleX = 1f;
		float scaleY = 1f;
		// Only the visible part is fitted: visibleWidth 140 into a 70-wide destination gives
		// scaleX 0.5, and the translate of -20*0.5 + X puts the crop's left edge at destRect.X.
		scaleX = destRect.Width / visibleWidth;
		scaleY = destRect.Height / visibleHeight;
		context.GetTransform().Translate(-left * scaleX + destRect.X, -top * scaleY + destRect.Y);
		context.GetTransform().Scale(scaleX, scaleY);
		if (block.izf().GetNote() == null)
		{
			return context;
		}
		if (RecordsByCell != null && RecordsByCell.ContainsKey(block.izf().GetNote()))
		{
			Cell3 cell = (Cell3)RecordsByCell[block.izf().GetNote()];
			RenderedImages[block] = cell;
			ChartLayoutItem item = new ChartLayoutItem(new RectangleF(destRect.X, destRect.Y, destRect.Width, destRect.Height), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + block.GetHashCode());
			ShapeByItem[block] = item;
			((PaintTarget)Bounds.avuu).Add((ChartPageData)item);
		}
		else
		{
			picture.SetLabel(new ChartLayoutItem(clipRect, block.izf().GetNote().GetAddress()));
		}
		return context;
	}

	private void DrawPicture(Block block, bool ignoreClip)
	{
		// aypi[0] scales the horizontal values avvv and avvb, and aypi[1] scales the vertical
		// values avvw and avva, matching their use as x offset, width, y offset and height below.
		Bounds.avvv = (float)block.izg() * (float)aypi[0];
		Bounds.avvw = (float)block.ize() * (float)aypi[1];
		Bounds.avva = (float)block.izn() * (float)aypi[1];
		Bounds.avvb = (float)block.izl() * (float)aypi[0];
		try
		{
			MemoryStream memoryStream = ExportImage(block);
			memoryStream.Seek(0L, SeekOrigin.Begin);
			// Nothing is drawn when the export is empty or the target area is zero.
			if (memoryStream.Length <= 0L || Bounds.avva * Bounds.avvb == 0f)
			{
				return;
			}
			RectangleF destRect = new RectangleF(Bounds.avvc + Bounds.avvv, Bounds.avvd + Bounds.avvw, Bounds.avvb, Bounds.avva);
			ShapeGroup context = null;
			if (block.izm() != RecordKind.Metafile)
			{
				context = BuildCroppedPicture(block, memoryStream, destRect);
			}
			else
			{
				context = BuildRotatedPicture(block, memoryStream, destRect);
			}
			// The group is clipped to the destination rectangle unless avwp or ignoreClip is set.
			if (Bounds.avwp || ignoreClip)
			{
				context.SetClip((ClipRegion)null);
			}
			else
			{
				context.SetClip(new ClipRegion(new RectangleF(Bounds.avvc + Bounds.avvv, Bounds.avvd + Bounds.avvw, Bounds.avvb, Bounds.avva)));
			}
			Bounds.avwx((ChartPageData)context);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Returns the zero-based position of the first layout whose Id equals the workbook's jtv
	/// option and whose inclusive row and column bounds contain the range's first cell; returns 0
	/// when none match, the same as a match at the first layout.
	/// </summary>
	private static int FindPlotLayoutIndex(ArrayList layouts, CellRange6 range)
	{
		int index = -1;
		IEnumerator enumerator = layouts.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PlotLayout layout = (PlotLayout)enumerator.Current;
				index++;
				if (layout.Id == range.Content().Workbook2().GetOptions().jtv() && range.Row() >= layout.Data.akux && range.Row() <= layout.Data.akuz && range.Column() >= layout.Data.akuy && range.Column() <= layout.Data.akva)
				{
					return index;
				}
			}
		}
		finally
		{
			// The enumerator is disposed in finally, so an early return also releases it.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return 0;
	}

	private void LayoutCellBounds(CellRange6 range)
	{
		int stringKey = 1;
		Color fillColor = default(Color);
		Cell3 cell = null;
		// avva is the row span's total extent in vertical units, scaled by aypi[1] as in
		// DrawPicture.
		Bounds.avva = (float)range.TotalExtent(ayou, range.Row(), ayow.Start, range.RowCount()) * (float)aypi[1];
		Bounds.avvf = range.TotalLength(ayou, range.Row(), ayow.Start, range.RowCount());
		Bounds.avvm = range.StartLine();
		Bounds.avvl = range.Parent().Kind();
		Canvas3 canvas = Bounds;
		bool selected;
		// avvj is true when txg reports true; otherwise it takes ConverterSettings.kk, or false
		// when there are no settings.
		if (ayou.juh().txg())
		{
			selected = true;
		}
		else if (ConverterSettings == null)
		{
			selected = false;
		}
		else
		{
			selected = ConverterSettings.kk;
		}
		canvas.avvj = selected;
		SheetShape shape = range.Parent();
		if (shape == null)
		{
			// Without a parent shape, fill colour and rotation are left as they were.
			return;
		}
		fillColor = LayoutHelper.zoz(shape);
		if (range.Observer() != null)
		{
			if (RecordsByCell != null && RecordsByCell.ContainsKey(range.Observer()))
			{
				cell = (Cell3)RecordsByCell[range.Observer()];
				if (range.Content() == null)
				{
					// Content is fetched from metrics on demand so it can serve as the key in
					// RenderedImages and ShapeByItem.
					range.Content(metrics.GetCellAtWithFlag(range.Row(), range.Column(), false));
				}
				RenderedImages[range.Content()] = cell;
				RectangleF rect = new RectangleF(Bounds.avvc, Bounds.avvd, Bounds.avvb, Bounds.avva);
				// The item's text alternates strings from RecordTableEnumerator.b using key 1 with
				// the juy option, the row and the column.
				object[] parts = new object[6];
				parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				parts[1] = range.Content().Workbook2().GetOptions().juy();
				parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				parts[3] = range.Content().GetRow();
				parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
				parts[5] = range.Content().GetColumn();
				ChartLayoutItem item = new ChartLayoutItem(rect, string.Concat(parts));
				ShapeByItem[range.Content()] = item;
				((PaintTarget)Bounds.avuu).Add((ChartPageData)item);
			}
			else
			{
				// Only kinds 0 and 1 set avwe and store the observer's address; any other kind
				// leaves Bounds unchanged.
				int linkType = range.Observer().GetKind(ayov.acym());
				switch (linkType)
				{
				case 0:
				case 1:
					Bounds.avwe = true;
					Bounds.avwf = range.Observer().GetAddress();
					break;
				}
			}
		}
		Bounds.avvi = fillColor;
		// A rotation value of 255 keeps avvn at its existing value.
		if (shape.Rotation() != 255)
		{
			Bounds.avvn = shape.Rotation();
		}
	}

	public ShapeGroup CreatePicture()
	{
		// ayra is used when tyt is null or empty, ayqz otherwise.
		if (ayou.juh().tyt() == null || ayou.juh().tyt().Length <= 0)
		{
			return ayra();
		}
		return ayqz();
	}

	public ShapeGroup CreateDrawing()
	{
		// A new group is assigned to avuu before the steps run, so every item they add lands in
		// the group returned at the end.
		Bounds.avuu = new ShapeGroup();
		Bounds.avwz();
		Bounds.avww();
		Bounds.avxa();
		Bounds.avxj();
		// The formatter is rebuilt on each call from ayov and the current Bounds before gnj runs.
		layoutEngine = new ValueFormatter(ayov, Bounds);
		layoutEngine.gnj(ayou, ayox, ayoy, ayow);
		Bounds.avxb();
		Bounds.avxd();
		Bounds.avxk();
		return Bounds.avuu;
	}
}
