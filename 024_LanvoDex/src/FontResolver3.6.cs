/*
 * Converts System.Drawing brushes into the library's PDF brushes and reports each brush's opacity
 * through an out parameter. ConvertBrush checks the brush's runtime type. Solid brushes map
 * directly. Texture brushes become tiling brushes whose cell holds the image plus any mirrored
 * copies. Linear gradients become PDF linear gradients that carry the source transform and blend.
 * Hatch brushes go to ConvertHatchBrush, and path gradients fall back to solid black.
 * CreateImageMask and CreatePaletteMask give bitmap textures a mask when the pixel format or
 * palette carries alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Graphics;

internal partial class FontResolver3 : IDisposable
{
	/// <summary>
	/// Picks the branch from whichever as-cast succeeds. A null brush fails every cast and reaches
	/// the ArgumentException at the end. Opacity is a colour's A divided by 255, so A = 128 gives
	/// about 0.502.
	/// </summary>
	private PdfBrush ConvertBrush(System.Drawing.Brush brush, out float alpha)
	{
		PdfBrush result = null;
		SolidBrush solidBrush = brush as SolidBrush;
		TextureBrush textureBrush = brush as TextureBrush;
		LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
		HatchBrush hatchBrush = brush as HatchBrush;
		PathGradientBrush pathGradientBrush = brush as PathGradientBrush;
		// Texture brushes never reassign alpha, so they always report 1.
		alpha = 1f;
		if (solidBrush != null)
		{
			result = new PdfSolidBrush(solidBrush.Color);
			alpha = (float)solidBrush.Color.A / 255f;
		}
		else if (textureBrush != null)
		{
			Image image = textureBrush.Image;
			PdfImage pdfImage = PdfImage.FromImage(image);
			float width = image.Width;
			float height = image.Height;
			PdfTilingBrush pdfTilingBrush;
			// The cell doubles along each mirrored axis, because the original and its flipped copy
			// sit side by side. For example, a 50x30 image with TileFlipXY gets a 100x60 cell.
			switch (textureBrush.WrapMode)
			{
			case WrapMode.TileFlipX:
				pdfTilingBrush = new PdfTilingBrush(new SizeF(width * 2f, height));
				break;
			case WrapMode.TileFlipXY:
				pdfTilingBrush = new PdfTilingBrush(new SizeF(width * 2f, height * 2f));
				break;
			case WrapMode.TileFlipY:
				pdfTilingBrush = new PdfTilingBrush(new SizeF(width, height * 2f));
				break;
			case WrapMode.Clamp:
				pdfTilingBrush = new PdfTilingBrush(new SizeF(width, height));
				pdfTilingBrush.axel(10000f, 10000f);
				break;
			default:
				pdfTilingBrush = new PdfTilingBrush(new SizeF(width, height));
				break;
			}
			PdfBitmap pdfBitmap = pdfImage as PdfBitmap;
			// Non-bitmap images are drawn once at the origin whatever the wrap mode. In the flip
			// modes this leaves the rest of the doubled cell unpainted.
			if (pdfBitmap == null)
			{
				pdfTilingBrush.Graphics.DrawImage(pdfImage, PointF.Empty, image.Size);
			}
			else
			{
				Bitmap bitmap = image as Bitmap;
				PdfMask value = CreateImageMask(bitmap);
				// A null result, as for formats without alpha, leaves the bitmap's existing mask
				// untouched.
				if (value != null)
				{
					pdfBitmap.Mask = value;
				}
				switch (textureBrush.WrapMode)
				{
				case WrapMode.TileFlipX:
				{
					// Cloning before RotateFlip keeps the caller's bitmap from being flipped in
					// place.
					Bitmap flippedX = (Bitmap)bitmap.Clone();
					flippedX.RotateFlip(RotateFlipType.RotateNoneFlipX);
					PdfImage flippedXImage = PdfImage.FromImage(flippedX);
					pdfTilingBrush.Graphics.DrawImage((PdfImage)pdfBitmap, PointF.Empty, image.Size);
					pdfTilingBrush.Graphics.DrawImage(flippedXImage, new PointF((float)image.Width, 0f), image.Size);
					break;
				}
				case WrapMode.TileFlipXY:
				{
					// Fills four quadrants: the original at top-left and the X-mirror at
					// top-right. Rotate180FlipX, which amounts to a vertical flip, goes at
					// bottom-left. That copy, flipped again in X and so mirrored on both axes,
					// goes at bottom-right.
					Bitmap flipped = (Bitmap)bitmap.Clone();
					flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
					PdfImage flippedImage = PdfImage.FromImage(flipped);
					pdfTilingBrush.Graphics.DrawImage((PdfImage)pdfBitmap, PointF.Empty, image.Size);
					pdfTilingBrush.Graphics.DrawImage(flippedImage, new PointF((float)image.Width, 0f), image.Size);
					flipped = (Bitmap)bitmap.Clone();
					flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
					flippedImage = PdfImage.FromImage(flipped);
					pdfTilingBrush.Graphics.DrawImage(flippedImage, new PointF(0f, (float)image.Height), image.Size);
					flipped = (Bitmap)flipped.Clone();
					flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
					flippedImage = PdfImage.FromImage(flipped);
					pdfTilingBrush.Graphics.DrawImage(flippedImage, new PointF((float)image.Width, (float)image.Height), image.Size);
					break;
				}
				case WrapMode.TileFlipY:
				{
					Bitmap flippedY = (Bitmap)bitmap.Clone();
					// Rotate180FlipX leaves the image flipped vertically only, which gives the
					// lower half of the cell.
					flippedY.RotateFlip(RotateFlipType.Rotate180FlipX);
					PdfImage flippedYImage = PdfImage.FromImage(flippedY);
					pdfTilingBrush.Graphics.DrawImage((PdfImage)pdfBitmap, PointF.Empty, image.Size);
					pdfTilingBrush.Graphics.DrawImage(flippedYImage, new PointF(0f, (float)image.Height), image.Size);
					break;
				}
				default:
					pdfTilingBrush.Graphics.DrawImage((PdfImage)pdfBitmap, PointF.Empty, image.Size);
					break;
				}
			}
			result = pdfTilingBrush;
		}
		else if (linearGradientBrush != null)
		{
			RectangleF rectangle = linearGradientBrush.Rectangle;
			Color color = Color.Empty;
			Color color2 = Color.Empty;
			Color[] linearColors = linearGradientBrush.LinearColors;
			ColorBlend interpolationColors = null;
			if (linearColors != null)
			{
				// Only the first two LinearColors become the gradient's endpoints.
				color = linearColors[0];
				color2 = linearColors[1];
			}
			// A start colour with zero red, green and blue under TileFlipX swaps the two
			// endpoints. Alpha is not part of this test.
			if (color.R == 0 && color.G == 0 && color.B == 0 && linearGradientBrush.WrapMode == WrapMode.TileFlipX)
			{
				color = linearColors[1];
				color2 = linearColors[0];
			}
			// When both endpoints are empty or fully transparent, the colours come from
			// InterpolationColors instead. Both endpoints then take its first colour, and the
			// colour blend set below supplies the actual ramp.
			if ((color.IsEmpty && color2.IsEmpty) || (color.A == 0 && color2.A == 0))
			{
				interpolationColors = linearGradientBrush.InterpolationColors;
				color = interpolationColors.Colors[0];
				color2 = color;
			}
			// The mode is always Horizontal. Any other direction has to come from the source
			// Transform copied into the matrix next.
			PdfLinearGradientBrush pdfLinearGradientBrush = new PdfLinearGradientBrush(rectangle, color, color2, PdfLinearGradientMode.Horizontal);
			TransformMatrix pdfTransformationMatrix = new TransformMatrix();
			pdfTransformationMatrix.abxa(linearGradientBrush.Transform);
			pdfLinearGradientBrush.Matrix = pdfTransformationMatrix;
			// A multi-colour interpolation takes precedence, so the source Blend is copied only
			// when no interpolation was picked up above.
			if (interpolationColors != null)
			{
				Color[] colors = interpolationColors.Colors;
				PdfColorBlend pdfColorBlend = new PdfColorBlend(colors.Length);
				pdfColorBlend.Colors = ToRgbColors(colors);
				pdfColorBlend.Positions = interpolationColors.Positions;
				pdfLinearGradientBrush.InterpolationColors = pdfColorBlend;
			}
			else
			{
				Blend blend = linearGradientBrush.Blend;
				if (blend != null)
				{
					PdfBlend pdfBlend = new PdfBlend();
					pdfBlend.Factors = blend.Factors;
					pdfBlend.Positions = blend.Positions;
					pdfLinearGradientBrush.Blend = pdfBlend;
				}
			}
			// Only Tile and TileFlipX extend the gradient past both ends. Every other wrap mode
			// leaves it unextended.
			if (linearGradientBrush.WrapMode == WrapMode.Tile || linearGradientBrush.WrapMode == WrapMode.TileFlipX)
			{
				pdfLinearGradientBrush.Extend = PdfExtend.Both;
			}
			// Opacity follows the start colour alone. If the end colour has a different alpha,
			// that difference is not reflected here.
			alpha = (float)color.A / 255f;
			result = pdfLinearGradientBrush;
		}
		else if (hatchBrush != null)
		{
			PdfBrush pdfBrush = ConvertHatchBrush(hatchBrush, out alpha);
			result = pdfBrush;
		}
		else if (pathGradientBrush != null)
		{
			// Path gradients come out as flat black. Only the centre colour's alpha is carried
			// over.
			PdfBrush pdfBrush2 = new PdfSolidBrush(Color.Black);
			Color centerColor = pathGradientBrush.CenterColor;
			alpha = (float)centerColor.A / 255f;
			result = pdfBrush2;
		}
		else
		{
			throw new ArgumentException("" + brush, "");
		}
		return result;
	}

	/// <summary>
	/// Indexed formats defer to the palette check. Both 32-bit ARGB formats always get a mask built
	/// from the bitmap. Every other format returns null, so no mask is attached.
	/// </summary>
	private PdfMask CreateImageMask(Bitmap bitmap)
	{
		PdfMask result = null;
		PixelFormat pixelFormat = bitmap.PixelFormat;
		switch (pixelFormat)
		{
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
		{
			Color[] entries = bitmap.Palette.Entries;
			int flags = bitmap.Palette.Flags;
			result = CreatePaletteMask(flags, bitmap, entries);
			break;
		}
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Format32bppPArgb:
			result = new PdfImageMask(new PdfBitmap(PdfBitmap.awyw(bitmap)));
			break;
		}
		return result;
	}

	/// <summary>
	/// Walks every palette entry. An entry with A below 255 sets the flag only when paletteFlags is
	/// 1. With any other flag value it stops the scan and returns null. A mask is built only if the
	/// scan finishes with the flag set, so an empty or fully opaque palette yields null.
	/// </summary>
	private PdfMask CreatePaletteMask(int paletteFlags, System.Drawing.Image image, Color[] entries)
	{
		PdfMask result = null;
		bool flag = false;
		int num = 0;
		int num2 = entries.Length;
		while (true)
		{
			if (num < num2)
			{
				int a = entries[num].A;
				if (a != 255)
				{
					if (paletteFlags != 1)
					{
						break;
					}
					flag = true;
				}
				num++;
				continue;
			}
			if (flag)
			{
				result = new PdfImageMask(new PdfBitmap(PdfBitmap.awyy(image)));
			}
			break;
		}
		return result;
	}

	private PdfBrush ConvertHatchBrush(HatchBrush hatchBrush, out float alpha)
	{
		PdfBrush result = null;
		Color foregroundColor = hatchBrush.ForegroundColor;
		Color backgroundColor = hatchBrush.BackgroundColor;
		// Each hatch is drawn into a fixed 8x8 cell that the tiling brush repeats.
		SizeF size = new SizeF(8f, 8f);
		PdfTilingBrush pdfTilingBrush = new PdfTilingBrush(size);
		PdfCanvas graphics = pdfTilingBrush.Graphics;
		PdfPen pen = new PdfPen(foregroundColor, 1f);
		// Opacity follows the foreground colour alone, even where a background is painted.
		alpha = (float)foregroundColor.A / 255f;
		// The background rectangle is painted before any pattern, so the foreground lines stay on
		// top. Empty or fully transparent backgrounds leave the cell unfilled.
		if (!backgroundColor.IsEmpty && backgroundColor.A != 0)
		{
			graphics.DrawRectangle(new PdfSolidBrush(backgroundColor), new RectangleF(PointF.Empty, size));
		}
		HatchStyle hatchStyle = hatchBrush.HatchStyle;
		switch (hatchStyle)
		{
		case HatchStyle.Horizontal:
			DrawHorizontalLines(graphics, pen, size);
			break;
		case HatchStyle.ForwardDiagonal:
			DrawDiagonalMarker(graphics, pen, size);
			break;
		case HatchStyle.BackwardDiagonal:
			DrawAntiDiagonalMarker(graphics, pen, size);
			break;
		case HatchStyle.Cross:
			DrawCrossMarker(graphics, pen, size);
			break;
		case HatchStyle.DiagonalCross:
			DrawDiagonalMarker(graphics, pen, size);
			DrawAntiDiagonalMarker(graphics, pen, size);
			break;
		case HatchStyle.LightDownwardDiagonal:
			DrawDiagonalMarkerSet(graphics, pen, size);
			break;
		case HatchStyle.LightUpwardDiagonal:
			DrawDiamondMarker(graphics, pen, size);
			break;
		case HatchStyle.DarkDownwardDiagonal:
			// The Dark styles reuse the Light drawing helpers with the pen widened from 1 to 2.
			// The Dashed styles reuse them with a dashed pen instead.
			pen.Width = 2f;
			DrawDiagonalMarkerSet(graphics, pen, size);
			break;
		case HatchStyle.DarkUpwardDiagonal:
			pen.Width = 2f;
			DrawDiamondMarker(graphics, pen, size);
			break;
		case HatchStyle.LightVertical:
			DrawVerticalLines(graphics, pen, size);
			break;
		case HatchStyle.LightHorizontal:
			DrawHorizontalLines(graphics, pen, size);
			break;
		case HatchStyle.DarkVertical:
			pen.Width = 2f;
			DrawVerticalLines(graphics, pen, size);
			break;
		case HatchStyle.DarkHorizontal:
			pen.Width = 2f;
			DrawHorizontalLines(graphics, pen, size);
			break;
		case HatchStyle.DashedDownwardDiagonal:
			pen.DashStyle = PdfDashStyle.Dash;
			DrawDiagonalMarkerSet(graphics, pen, size);
			break;
		case HatchStyle.DashedUpwardDiagonal:
			pen.DashStyle = PdfDashStyle.Dash;
			DrawDiamondMarker(graphics, pen, size);
			break;
		case HatchStyle.DashedHorizontal:
			pen.DashStyle = PdfDashStyle.Dash;
			DrawHorizontalLines(graphics, pen, size);
			break;
		case HatchStyle.DashedVertical:
			pen.DashStyle = PdfDashStyle.Dash;
			DrawVerticalLines(graphics, pen, size);
			break;
		// These two styles draw no pattern, so the tile shows only the background, if any.
		case HatchStyle.LargeConfetti:
		case HatchStyle.Divot:
			break;
		case HatchStyle.DiagonalBrick:
			DrawDiagonalMarker(graphics, pen, size);
			DrawCenterDiagonal(graphics, pen, size);
			break;
		case HatchStyle.HorizontalBrick:
			DrawCellBorders(graphics, pen, size);
			break;
		case HatchStyle.Weave:
			DrawStarburst(graphics, pen, size);
			break;
		case HatchStyle.DottedGrid:
			pen.DashStyle = PdfDashStyle.Dot;
			DrawCrossMarker(graphics, pen, size);
			break;
		case HatchStyle.DottedDiamond:
			pen.DashStyle = PdfDashStyle.Dot;
			DrawDiagonalMarker(graphics, pen, size);
			DrawAntiDiagonalMarker(graphics, pen, size);
			break;
		case HatchStyle.LargeCheckerBoard:
			DrawCheckerboard(graphics, pen, size, 4);
			break;
		// Styles without a case drop the tiling brush. They then become a solid foreground brush
		// reported at half opacity.
		default:
			alpha = 0.5f;
			pdfTilingBrush = null;
			break;
		}
		if (pdfTilingBrush != null)
		{
			result = pdfTilingBrush;
		}
		else
		{
			result = new PdfSolidBrush(foregroundColor);
		}
		return result;
	}
}
