/*
 * Turns a GDI+ hatch brush into an 8x8 pattern image at one bit per pixel. The constructor copies
 * the brush's eight pattern bytes from a shared table, which is loaded once from an embedded
 * resource. It then builds a two-color palette and, when either color is not fully opaque, a
 * 64-byte mask holding the alpha of each pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class HatchBrushImage : RasterImageSource
{
	private HatchBrushImage()
	{
	}

	internal HatchBrushImage(HatchBrush A_0)
	{
		this.brush = A_0;
		this.InitializePattern();
	}

	private void InitializePattern()
	{
		this.data = new byte[8];
		// Each HatchStyle value selects an 8-byte slice, one byte per row; style 3 reads bytes 24
		// to 31.
		Array.Copy(HatchBrushImage.hatchPatterns, (int)this.brush.HatchStyle * 8, this.data, 0, 8);
		this.palette = new Color[2];
		this.palette[0] = this.brush.BackgroundColor;
		this.palette[1] = this.brush.ForegroundColor;
		if (this.IsAnimated())
		{
			this.mask = new byte[64];
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					// Bit 7 is the leftmost pixel; a set bit picks the foreground color at palette
					// index 1.
					int num = ((this.data[i] & 128 >> j) > 0) ? 1 : 0;
					this.mask[j + i * 8] = this.palette[num].A;
				}
			}
			return;
		}
		// When both colors are fully opaque, the mask is left empty.
		this.mask = new byte[0];
	}

	internal override Image GetImage()
	{
		return null;
	}

	internal override int GetWidth()
	{
		return 8;
	}

	internal override int GetHeight()
	{
		return 8;
	}

	internal override int GetBitsPerPixel()
	{
		return 1;
	}

	internal override PdfPreset GetFormat()
	{
		return PdfPreset.Legacy();
	}

	internal override bool IsAnimated()
	{
		return this.brush.BackgroundColor.A < byte.MaxValue || this.brush.ForegroundColor.A < byte.MaxValue;
	}

	internal override bool IsIndexed()
	{
		return !this.IsAnimated();
	}

	static HatchBrushImage()
	{
		HatchBrushImage.hatchPatterns = HatchBrushImage.ReadPatternBytes();
	}

	internal static byte[] ReadPatternBytes()
	{
		byte[] result;
		using (Stream stream = SystemHelper.GetEmbeddedResource("LanvoDex.Asp.Graphics.HatchStyles.bin"))
		{
			result = sprᾘ.ReadAllStreamBytes(stream);
		}
		return result;
	}

	private readonly HatchBrush brush;

	private static readonly byte[] hatchPatterns;
}
