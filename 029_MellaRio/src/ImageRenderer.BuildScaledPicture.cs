/*
 * Turns a shape's image bytes into a positioned, scaled ShapeGroup and adds it to the renderer's
 * output. ApplyPicture computes the target rectangle from the shape and the page scale, gets the
 * bytes from RenderShapeStream, and passes AutoShape kinds to BuildRotatedPicture and every other
 * kind to CreatePicture; BuildScaledPicture is a plainer variant that only translates and scales.
 * The builders rotate, flip or crop the bitmap with System.Drawing when the shape asks for it.
 * They then load the result through ImageContent.FromStream twice to learn the source's own size,
 * and set a transform that maps that size onto the target rectangle. When the shape has image
 * data, they either record a resource label in the shared Hyperlinks, LabelCells, Labels and
 * Margins.OutputGroup state or attach a label to the image itself.
 */
using System;
using System.IO;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using System.Drawing.Imaging;

internal partial class ImageRenderer : CanvasTarget
{
	/// <summary>
	/// Fits the whole image into rect with no rotation, crop or clip: the group moves to rect's
	/// corner and scales each axis separately, so a 200x100 source drawn into a 50x50 rect gets
	/// scales 0.25 and 0.5.
	/// </summary>
	private ShapeGroup BuildScaledPicture(CellLayout shape, System.IO.Stream imageStream, System.Drawing.RectangleF rect)
	{
		// The first load, sized by the sheet's points, only serves to read the source's own width
		// and height; rewinding lets the second load read the same bytes again at that natural
		// size.
		ImageContent mainImg = ImageContent.FromStream(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF((float)shape.Sheet().GetWidthPoints(), (float)shape.Sheet().GetHeightPoints()), imageStream);
		System.Drawing.SizeF size = new System.Drawing.SizeF((float)mainImg.GetSource().GetWidth(), (float)mainImg.GetSource().GetHeight());
		imageStream.Position = 0;
		mainImg = ImageContent.FromStream(new System.Drawing.PointF(0, 0), size, imageStream);
		ShapeGroup group = new ShapeGroup();
		group.Add(mainImg);
		group.SetTransform(new TransformMatrix());
		float scaleX = 1, scaleY = 1;
		scaleX = (float)(rect.Width / mainImg.GetSource().GetWidth());
		scaleY = (float)(rect.Height / mainImg.GetSource().GetHeight());
		group.GetTransform().Translate(rect.X, rect.Y);
		group.GetTransform().Scale(scaleX, scaleY);
		return group;
	}

	/// <summary>
	/// Sheet().Height is used here as an angle in degrees. When it is nonzero, Picture kinds are
	/// redrawn rotated onto a larger bitmap, and every kind except Line and StraightConnector1 gets
	/// rect replaced by a box derived from the rotated corners.
	/// </summary>
	private ShapeGroup BuildRotatedPicture(CellLayout shape, System.IO.Stream imageStream, System.Drawing.RectangleF rect)
	{
		if (shape.Sheet().Height != 0)
		{
			if (shape.Kind() == ShapeKind.Picture)
			{
				Image newImage = Image.FromStream(imageStream);
				int width = 0;
				int height = 0;
				ImageRecordFactory.GetRotatedSize(shape.Sheet().Height, newImage.Width, newImage.Height, out width, out height);
				// GetRotatedSize gives the canvas size, and the canvas is filled opaque white, so
				// the corners the rotated image leaves uncovered come out white rather than
				// transparent.
				Bitmap bgImage = new Bitmap(width, height);
				Graphics graphics = Graphics.FromImage(bgImage);
				graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), new Rectangle(0, 0, width, height));
				// Centres the original on the canvas; a 100x50 image on a 150x150 canvas lands at
				// (25, 50).
				int x = (width - newImage.Width) / 2;
				int y = (height - newImage.Height) / 2;
				Rectangle rectangle = new Rectangle(x, y, newImage.Width, newImage.Height);

				// Translating to the image centre, rotating, then translating back makes the
				// rotation pivot on the image centre instead of the canvas origin.
				System.Drawing.Point point = new System.Drawing.Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
				graphics.TranslateTransform(point.X, point.Y);
				graphics.RotateTransform(shape.Sheet().Height);
				graphics.TranslateTransform(-point.X, -point.Y);
				graphics.DrawImage(newImage, rectangle);

				// Only the local variable is replaced, with a BMP copy; the caller's stream object
				// is not written to.
				imageStream = new System.IO.MemoryStream();
				bgImage.Save(imageStream, ImageFormat.Bmp);
			}

			if (shape.Sheet().Options() != CellErrorValue.Line && shape.Sheet().Options() != CellErrorValue.StraightConnector1)
			{
				float v4 = 0;
				float v5 = 0;
				float centerX = rect.X + rect.Width / 2;
				float centerY = rect.Y + rect.Height / 2;
				// The four corners of rect are rotated about rect's centre, and their extremes
				// form the axis-aligned box LT to RB that encloses the rotated shape.
				PointF[] points = new PointF[4];
				points[0] = PointGeometry.RotatePoint(shape.Sheet().Height, new PointF(rect.X, rect.Y), new PointF(centerX, centerY));
				points[1] = PointGeometry.RotatePoint(shape.Sheet().Height, new PointF(rect.X + rect.Width, rect.Y), new PointF(centerX, centerY));
				points[2] = PointGeometry.RotatePoint(shape.Sheet().Height, new PointF(rect.X, rect.Y + rect.Height), new PointF(centerX, centerY));
				points[3] = PointGeometry.RotatePoint(shape.Sheet().Height, new PointF(rect.X + rect.Width, rect.Y + rect.Height), new PointF(centerX, centerY));

				PointF LT = PointGeometry.GetTopLeftCorner(points);
				PointF RB = PointGeometry.GetBottomRightCorner(points);
				System.Drawing.RectangleF pointF = new System.Drawing.RectangleF(LT.X, LT.Y, RB.X - LT.X, RB.Y - LT.Y);
				PointF offsetP = PointGeometry.RotatePoint(shape.Sheet().Height, new PointF(centerX, centerY), new PointF(rect.X, rect.Y));
				double rad = shape.Sheet().Height * Math.PI / 180;
				// An odd multiple of 90 degrees (90, 270, -90) keeps rect's top-left and takes the
				// box size, so a 100x40 rect at 90 degrees becomes 40x100 at the same origin.
				if (shape.Sheet().Height % 90 == 0 && shape.Sheet().Height / 90 % 2 != 0)
				{
					rect = new System.Drawing.RectangleF(rect.X, rect.Y, RB.X - LT.X, RB.Y - LT.Y);
				}
				else if (Math.Abs(Math.Sin(rad)) > Math.Sin(Math.PI / 3))
				{
					// Reached when the angle lies within 30 degrees of vertical, because sin(60°)
					// is about 0.866. The shift is the distance from rect's centre to the half-box
					// point measured from rect's corner.
					offsetP = new PointF(rect.X + pointF.Width / 2, rect.Y + pointF.Height / 2);

					v4 = offsetP.X - centerX;
					v5 = offsetP.Y - centerY;
					if (shape.Sheet().Height > 70 && shape.Sheet().Height < 90)
					{
						// Only for angles strictly between 70 and 90, an extra shift built from
						// the aspect ratios divided by sin and cos is applied.
						v4 += rect.Width / rect.Height / (float)Math.Abs(Math.Sin(rad));
						v5 -= rect.Height / rect.Width / (float)Math.Abs(Math.Cos(rad));
					}
					rect = new System.Drawing.RectangleF(rect.X + v4, pointF.Y + v5, RB.X - LT.X, RB.Y - LT.Y);
				}
				else
				{
					// For the remaining angles, rect becomes the enclosing box itself.
					rect = new System.Drawing.RectangleF(pointF.X, pointF.Y, RB.X - LT.X, RB.Y - LT.Y);
				}
			}
		}

		ImageContent mainImg = ImageContent.FromStream(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF((float)shape.Sheet().GetWidthPoints(), (float)shape.Sheet().GetHeightPoints()), imageStream);
		System.Drawing.SizeF size = new System.Drawing.SizeF((float)mainImg.GetSource().GetWidth(), (float)mainImg.GetSource().GetHeight());
		imageStream.Position = 0;
		mainImg = ImageContent.FromStream(new System.Drawing.PointF(0, 0), size, imageStream);
		mainImg.SetInterpolate(true);

		ShapeGroup group = new ShapeGroup();
		// A source with no pixels returns an empty group, with no image and no label.
		if (mainImg.GetSource().GetPixelWidth() * mainImg.GetSource().GetPixelHeight() < 0.0001)
		{
			return group;
		}

		group.Add(mainImg);
		float clipX = 0;
		float clipY = 0;
		float clipWidth = mainImg.GetSize().Width;
		float clipHeight = mainImg.GetSize().Height;
		// Pads the image bounds by half a unit on each side, so a 200x100 image gives (-0.5, -0.5,
		// 201, 101); here it is used only as the label area.
		System.Drawing.RectangleF clipRect = new System.Drawing.RectangleF(clipX - 0.5f, clipY - 0.5f, clipWidth + 1, clipHeight + 1);
		group.SetTransform(new TransformMatrix());
		float scaleX = 1, scaleY = 1;
		scaleX = rect.Width / clipWidth;
		scaleY = rect.Height / clipHeight;
		// clipX and clipY are zero, so the translation is just rect's corner.
		group.GetTransform().Translate(-clipX * scaleX + rect.X, -clipY * scaleY + rect.Y);
		group.GetTransform().Scale(scaleX, scaleY);

		if (shape.Sheet().GetImageData() != null)
		{
			// The label is keyed by shape, so rendering the same shape again overwrites its
			// entries in LabelCells and Labels. Its name joins "ResourceImage" with the shape's
			// hash code.
			if (this.Hyperlinks != null && this.Hyperlinks.ContainsKey(shape.Sheet().GetImageData()))
			{
				Cell nativeResourceImage = (Cell)Hyperlinks[shape.Sheet().GetImageData()];
				LabelCells[shape] = nativeResourceImage;
				ChartLayoutItem resourceLabel = new ChartLayoutItem(new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.Height), "ResourceImage" + shape.GetHashCode());
				Labels[shape] = resourceLabel;
				Margins.OutputGroup.Add(resourceLabel);
			}
			else
			{
				// With no matching hyperlink, the label rides on the image, covering the padded
				// bounds and carrying the image data's Address().
				mainImg.SetLabel(new ChartLayoutItem(clipRect, shape.Sheet().GetImageData().Address()));
			}
		}

		return group;
	}

	/// <summary>
	/// Handles every non-AutoShape kind. An untouched copy of the original bytes is kept in
	/// memoryStream, so the crop path can start from the original even after imageStream has been
	/// replaced by a flipped or rotated version.
	/// </summary>
	private ShapeGroup CreatePicture(CellLayout shape, System.IO.Stream imageStream, System.Drawing.RectangleF rect)
	{
		System.Drawing.RectangleF cropRect = default(System.Drawing.RectangleF);
		ImageContent mainImg = null;
		ShapeGroup group = null;

		ImageEncoding format = ImageHelper.DetectFormatFromStream(imageStream);

		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Seek(0, SeekOrigin.Begin);
		byte[] buffer = new byte[imageStream.Length];
		imageStream.Read(buffer, 0, buffer.Length);
		memoryStream.Write(buffer, 0, buffer.Length);
		memoryStream.Flush();
		imageStream.Seek(0, SeekOrigin.Begin);

		if (shape.Sheet() is PictureShape)
		{
			// FlipX mirrors horizontally, and Rotate180FlipX amounts to a vertical mirror, so both
			// flags together give a 180-degree turn. JPEG sources are saved as PNG; other formats
			// are saved in their own format.
			if (shape.Sheet().get_Context().GetFlip().IsFlippedHorizontally() || shape.Sheet().get_Context().GetFlip().IsFlippedVertically())
			{
				memoryStream.Seek(0, SeekOrigin.Begin);
				Image image = Image.FromStream(memoryStream);

				if (shape.Sheet().get_Context().GetFlip().IsFlippedHorizontally())
					image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				if (shape.Sheet().get_Context().GetFlip().IsFlippedVertically())
					image.RotateFlip(RotateFlipType.Rotate180FlipX);

				if (ImageHelper.GetImageFormat(format) == ImageFormat.Jpeg)
					image.Save(imageStream, ImageFormat.Png);
				else
					image.Save(imageStream, ImageHelper.GetImageFormat(format));
			}

			// Same centred rotation as BuildRotatedPicture, but on a transparent background (alpha
			// 0) and saved as PNG.
			if (shape.Sheet().Height != 0)
			{
				imageStream.Seek(0, SeekOrigin.Begin);
				Image newImage = Image.FromStream(imageStream);
				int width = 0;
				int height = 0;
				ImageRecordFactory.GetRotatedSize(shape.Sheet().Height, newImage.Width, newImage.Height, out width, out height);
				Bitmap bgImage = new Bitmap(width, height);
				Graphics graphics = Graphics.FromImage(bgImage);
				graphics.FillRectangle(new SolidBrush(Color.FromArgb(0, 255, 255, 255)), new Rectangle(0, 0, width, height));
				int x = (width - newImage.Width) / 2;
				int y = (height - newImage.Height) / 2;
				Rectangle rectangle = new Rectangle(x, y, newImage.Width, newImage.Height);

				System.Drawing.Point point = new System.Drawing.Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
				graphics.TranslateTransform(point.X, point.Y);
				graphics.RotateTransform(shape.Sheet().Height);
				graphics.TranslateTransform(-point.X, -point.Y);
				graphics.DrawImage(newImage, rectangle);

				imageStream = new System.IO.MemoryStream();
				bgImage.Save(imageStream, ImageFormat.Png);
			}
		}

		// Rotation or flip combined with any nonzero crop takes the bitmap path. It crops from the
		// original copy, rotates, then flips, and ignores the imageStream prepared above.
		if ((shape.Sheet().Height != 0 || shape.Sheet().get_Context().GetFlip().IsFlippedHorizontally() || shape.Sheet().get_Context().GetFlip().IsFlippedVertically())
			&& (shape.Sheet().Handle().Bottom() != 0 || shape.Sheet().Handle().Hanging() != 0 || shape.Sheet().Handle().Leading() != 0 || shape.Sheet().Handle().Trailing() != 0))
		{
			memoryStream.Seek(0, SeekOrigin.Begin);
			Image image = Image.FromStream(memoryStream);
			CellStyle7 ds = shape.Sheet().Handle();
			// The crop values are fractions of the image size. For a 400x200 image with left 0.1,
			// right 0.2, top 0 and bottom 0.5, this gives x=40, y=0, width 280 and height 100.
			double cropLeft = ds.Bottom();
			double cropRight = ds.Hanging();
			double cropTop = ds.Leading();
			double cropBottom = ds.Trailing();
			float x = (float)(image.Size.Width * cropLeft), y = (float)(image.Size.Height * cropTop);
			float width = (float)(image.Size.Width * (1 - cropLeft - cropRight)), height = (float)(image.Size.Height * (1 - cropTop - cropBottom));

			// With that example, the padded rect is (39.5, -0.5, 281, 101) and the bitmap is
			// 282x102.
			cropRect = new RectangleF(x - 0.5f, y - 0.5f, width + 1, height + 1);
			Bitmap bmp = new Bitmap((int)cropRect.Width + 1, (int)cropRect.Height + 1);
			Graphics g = Graphics.FromImage(bmp);
			g.TranslateTransform(-x, -y);
			g.DrawImage(image, cropRect, new System.Drawing.Rectangle((int)x, (int)y, (int)width, (int)height), GraphicsUnit.Pixel);
			g.Dispose();

			// The bounds of the bitmap's rectangle under the rotation matrix size the second
			// bitmap. Shifting by -X and -Y keeps the rotated pixels at non-negative coordinates;
			// at 90 degrees a 282x102 bitmap needs about 102x282.
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddRectangle(new Rectangle(0, 0, bmp.Width, bmp.Height));
			System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
			mtx.Rotate(shape.Sheet().Height);
			RectangleF boundsAfterRotate = path.GetBounds(mtx);

			Bitmap bmpNew = new Bitmap((int)boundsAfterRotate.Width, (int)boundsAfterRotate.Height);
			Graphics g2 = Graphics.FromImage(bmpNew);
			g2.TranslateTransform(-boundsAfterRotate.X, -boundsAfterRotate.Y);
			g2.RotateTransform(shape.Sheet().Height);
			g2.DrawImageUnscaled(bmp, 0, 0);

			System.IO.MemoryStream croppedStream = new System.IO.MemoryStream();
			bmpNew.Save(croppedStream, ImageFormat.Png);
			croppedStream.Seek(0, SeekOrigin.Begin);
			croppedStream.Position = 0;

			if (shape.Sheet().get_Context().GetFlip().IsFlippedHorizontally() || shape.Sheet().get_Context().GetFlip().IsFlippedVertically())
			{
				// Here the flip is applied after rotation, and the result is saved back into
				// croppedStream.
				Image flippedImage = Image.FromStream(croppedStream);

				if (shape.Sheet().get_Context().GetFlip().IsFlippedHorizontally())
					flippedImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
				if (shape.Sheet().get_Context().GetFlip().IsFlippedVertically())
					flippedImage.RotateFlip(RotateFlipType.Rotate180FlipX);

				if (ImageHelper.GetImageFormat(format) == ImageFormat.Jpeg)
					flippedImage.Save(croppedStream, ImageFormat.Png);
				else
					flippedImage.Save(croppedStream, ImageHelper.GetImageFormat(format));
			}

			// The image is sized to the padded crop rect, not to the rotated bitmap's pixels, and
			// the scale below maps that size onto rect.
			mainImg = ImageContent.FromStream(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF(cropRect.Width, cropRect.Height), croppedStream);
			group = new ShapeGroup();

			if (mainImg.GetSource().GetPixelWidth() * mainImg.GetSource().GetPixelHeight() < 0.0001)
			{
				return group;
			}

			group.Add(mainImg);
			float scaleX = 1, scaleY = 1;
			scaleX = rect.Width / mainImg.GetSize().Width;
			scaleY = rect.Height / mainImg.GetSize().Height;
			group.SetTransform(new TransformMatrix());
			group.GetTransform().Translate(rect.X, rect.Y);
			group.GetTransform().Scale(scaleX, scaleY);
		}
		else
		{
			// Without a combined crop, imageStream may hold the flipped or rotated version built
			// above, and cropping is done by clipping in image units rather than by cutting
			// pixels.
			imageStream.Seek(0, SeekOrigin.Begin);
			mainImg = ImageContent.FromStream(new PointF(0, 0), new SizeF((float)shape.Sheet().GetWidthPoints(), (float)shape.Sheet().GetHeightPoints()), imageStream);
			SizeF imageSize = new SizeF((float)mainImg.GetSource().GetWidth(), (float)mainImg.GetSource().GetHeight());
			imageStream.Position = 0;
			mainImg = ImageContent.FromStream(new PointF(0, 0), imageSize, imageStream);
			group = new ShapeGroup();

			if (mainImg.GetSource().GetPixelWidth() * mainImg.GetSource().GetPixelHeight() < 0.0001)
			{
				return group;
			}

			group.Add(mainImg);

			CellStyle7 ds = shape.Sheet().Handle();
			double cropLeft = ds.Bottom();
			double cropRight = ds.Hanging();
			double cropTop = ds.Leading();
			double cropBottom = ds.Trailing();
			float x = (float)(mainImg.GetSize().Width * cropLeft), y = (float)(mainImg.GetSize().Height * cropTop);
			float width = (float)(mainImg.GetSize().Width * (1 - cropLeft - cropRight)), height = (float)(mainImg.GetSize().Height * (1 - cropTop - cropBottom));

			// The clip uses the padded rect, but the scale uses the unpadded crop size. With the
			// earlier example, the crop corner (40, 0) lands on rect's corner and 280 units span
			// rect.Width. If the two crops on one axis sum to 1, that size is zero and the float
			// division gives an infinite scale.
			cropRect = new RectangleF(x - 0.5f, y - 0.5f, width + 1, height + 1);

			group.SetClip(ClipPath.CreateClip(cropRect));
			group.SetTransform(new TransformMatrix());

			float v5 = 1, v6 = 1;

			v5 = rect.Width / width;
			v6 = rect.Height / height;
			group.GetTransform().Translate(-x * v5 + rect.X, -y * v6 + rect.Y);
			group.GetTransform().Scale(v5, v6);
		}

		if (shape.Sheet().GetImageData() != null)
		{
			if (this.Hyperlinks != null && this.Hyperlinks.ContainsKey(shape.Sheet().GetImageData()))
			{
				Cell nativeResourceImage = (Cell)Hyperlinks[shape.Sheet().GetImageData()];
				LabelCells[shape] = nativeResourceImage;
				ChartLayoutItem object2 = new ChartLayoutItem(new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.Height), "ResourceImage" + shape.GetHashCode());
				Labels[shape] = object2;
				Margins.OutputGroup.Add(object2);
			}
			else
			{
				// Both branches above set cropRect, so the label always covers the padded crop
				// area in image units.
				mainImg.SetLabel(new ChartLayoutItem(cropRect, shape.Sheet().GetImageData().Address()));
			}
		}

		return group;
	}

	/// <summary>
	/// Sets the shared Margins offsets and size from the shape's values times pageScale.
	/// Margins.Height uses Top() and Margins.Width uses Left(), and the clip below reads these same
	/// fields back.
	/// </summary>
	private void ApplyPicture(CellLayout shape, bool parseBackgroud)
	{
		Margins.OffsetX = (float)shape.Height() * (float)pageScale[0];
		Margins.OffsetY = (float)shape.Width() * (float)pageScale[1];
		Margins.Height = (float)shape.Top() * (float)pageScale[1];
		Margins.Width = (float)shape.Left() * (float)pageScale[0];
		try
		{
			System.IO.MemoryStream imageStream = this.RenderShapeStream(shape);
			imageStream.Seek(0, System.IO.SeekOrigin.Begin);

			// An empty stream, or a zero width or height, adds nothing.
			if (imageStream.Length > 0)
			{
				if (Margins.Height * Margins.Width != 0)
				{
					System.Drawing.RectangleF rect = new System.Drawing.RectangleF(Margins.X + Margins.OffsetX, Margins.Y + Margins.OffsetY, Margins.Width, Margins.Height);

					ShapeGroup group = null;

					if (shape.Kind() == ShapeKind.AutoShape)
					{
						group = this.BuildRotatedPicture(shape, imageStream, rect);
					}
					else
					{
						group = this.CreatePicture(shape, imageStream, rect);
					}

					// Printing and background passes draw unclipped. Otherwise the group is
					// clipped to the unrotated target rect, which cuts off any part of an enlarged
					// rotated box that extends past it.
					if (Margins.IsPrinting || parseBackgroud)
					{
						group.SetClip((ClipRegion)null);
					}
					else
					{
						group.SetClip(new ClipRegion(new System.Drawing.RectangleF(Margins.X + Margins.OffsetX, Margins.Y + Margins.OffsetY, Margins.Width, Margins.Height)));
					}

					this.Margins.AddElement(group);
				}
			}
		}
		catch (System.Exception)
		{ }
	}
}
