/*
 * Warps a bitmap through a displacement map. For each target pixel, a byte of the map sample
 * shifts the source position by roughly half the scale factor either way. Slice tables turn that
 * position into a tile number and an offset inside the tile. ComputeTile clones the requested
 * region and the map, then fills the clone either by copying the nearest sample or by a
 * fixed-point bilinear blend that premultiplies colour by alpha, and returns it as a flat int
 * array. Source tiles come from ComputeTile on tileSource and are reused while consecutive samples
 * stay in one tile.
 */
using System;
using System.Drawing;

internal class TileWarper
{
	/// <summary>
	/// Maps count sample positions to a tile number (Indices) and an in-tile offset (Offsets =
	/// baseOffset + position * stride). position wraps to 0 at limit and moves on to the next tile,
	/// and limit drops by shrink on lastTile. For count 3, baseOffset 0, stride 4, position 1,
	/// limit 2 and tile 0, the result is Indices 0,1,1 and Offsets 4,0,4. count must be at least 1.
	/// </summary>
	internal class SampleSlice
	{
		internal int[] Indices;

		internal int[] Offsets;

		public SampleSlice(int count, int baseOffset, int stride, int position, int limit, int shrink, int tile, int lastTile)
		{
			Indices = new int[count + 1];
			Offsets = new int[count + 1];
			// Applies the shrink when the starting tile is already the last one, and the loop
			// applies it to a tile it reaches later.
			if (tile == lastTile)
			{
				limit -= shrink;
			}
			for (int i = 0; i < count; i++)
			{
				Indices[i] = tile;
				Offsets[i] = baseOffset + position * stride;
				position++;
				if (position == limit)
				{
					position = 0;
					tile++;
					if (tile == lastTile)
					{
						limit -= shrink;
					}
				}
			}
			// The extra trailing entry repeats the last sample, so a neighbour lookup at the last
			// position plus one stays in range.
			Indices[count] = Indices[count - 1];
			Offsets[count] = Offsets[count - 1];
		}
	}

	/// <summary>
	/// Edge length of the square tiles fetched from tileSource during warping.
	/// </summary>
	private const int TileSize = 10;

	private ChannelShift xChannel;

	private ChannelShift yChannel;

	private Bitmap tileSource;

	private Bitmap displacementMap;

	/// <summary>
	/// Shared by every instance. When set, ComputeTile copies nearest samples instead of blending.
	/// </summary>
	private static bool useNearest;

	private float scaleX;

	private float scaleY;

	/// <summary>
	/// Half the scale, rounded up, and the warp loops start at this coordinate. With scale 10, padX
	/// is 5 and the most negative shift is -5, so sx stays at or above 0.
	/// </summary>
	private int padX;

	private int padY;

	private SampleSlice[] columnSlices;

	private SampleSlice[] rowSlices;

	public TileWarper(Bitmap image, Bitmap map, ChannelShift xShift, ChannelShift yShift, float xScale, float yScale)
	{
		tileSource = image;
		displacementMap = map;
		scaleX = xScale;
		scaleY = yScale;
		xChannel = xShift;
		yChannel = yShift;
		padX = (int)Math.Ceiling((double)(xScale / 2f));
		padY = (int)Math.Ceiling((double)(yScale / 2f));
		// Slice tables start empty.
		columnSlices = new SampleSlice[0];
		rowSlices = new SampleSlice[0];
	}

	public int[] ComputeTile(Bitmap image, int column, int row, int size)
	{
		// A null image means a blank size×size bitmap is made here and disposed before returning.
		// A bitmap passed in by the caller is not disposed.
		bool ownsImage = image == null;
		if (image == null)
		{
			image = new Bitmap(size, size);
		}
		// column and row serve as the pixel origin of the size×size region. The warp writes into
		// this clone, not into the source bitmap.
		Bitmap target = image.Clone(new Rectangle(column, row, size, size), image.PixelFormat);
		// The whole displacement map is cloned on each call and disposed below, so the loops read
		// their own copy.
		Bitmap map = displacementMap.Clone(new Rectangle(0, 0, displacementMap.Width, displacementMap.Height), displacementMap.PixelFormat);
		SampleSlice columnSlice = GetColumnSlice(column);
		SampleSlice rowSlice = GetRowSlice(row);
		// The static switch picks the nearest-sample copy. Otherwise the premultiplied blend runs,
		// and only when both slices are non-null.
		if (useNearest)
		{
			CopyNearestRow(map, target, columnSlice.Indices, columnSlice.Offsets, rowSlice.Indices, rowSlice.Offsets);
		}
		else if (columnSlice != null && rowSlice != null)
		{
			BlendSamples(map, target, columnSlice.Indices, columnSlice.Offsets, rowSlice.Indices, rowSlice.Offsets);
		}
		// The pixel array is read before the clones are disposed.
		int[] pixels = BitmapPixels.ToPixelArray(target);
		target.Dispose();
		map.Dispose();
		if (ownsImage)
		{
			image.Dispose();
		}
		return pixels;
	}

	public SampleSlice GetColumnSlice(int index)
	{
		if (columnSlices.Length < index - 1)
		{
			return null;
		}
		return null;
	}

	public SampleSlice GetRowSlice(int index)
	{
		if (rowSlices.Length < index - 1)
		{
			return null;
		}
		return null;
	}

	/// <summary>
	/// A bilinear warp without alpha premultiplication, in which both displacements read the low
	/// byte of the map sample.
	/// </summary>
	public void BlendBilinear(Bitmap map, Bitmap target, int[] columnIndices, int[] columnOffsets, int[] rowIndices, int[] rowOffsets)
	{
		int width = target.Width;
		int height = target.Height;
		int startX = padX;
		int startY = padY;
		int endX = startX + width;
		int endY = startY + height;
		// targetRowSkip is 0 because width is the target width. mapRowSkip makes mapIndex advance
		// by a whole map row for each target row.
		int targetRowSkip = target.Width - width;
		int mapRowSkip = map.Width - width;
		int targetIndex = 0;
		int mapIndex = 0;
		// The scale becomes a Q15 step per map byte, and the offset centres byte 127.5 on zero.
		// For scale 10, scaleXFixed is 1285 and offsetXFixed is -163838. Byte 0 then gives shift
		// -5 with fraction 2, and byte 255 gives 163837, which is shift 4 with fraction 32765.
		int scaleXFixed = (int)(scaleX / 255d * 32768d + 0.5);
		int offsetXFixed = (int)(-127.5 * scaleXFixed - 0.5);
		int scaleYFixed = (int)(scaleY / 255d * 32768d + 0.5);
		int offsetYFixed = (int)(-127.5 * scaleYFixed - 0.5);
		int topLeft = 0;
		int bottomLeft = 0;
		int topRight = 0;
		int bottomRight = 0;
		// Starting one below the first index makes the first pixel always fetch a tile.
		int currentColumn = columnIndices[0] - 1;
		int currentRow = rowIndices[0] - 1;
		int[] tile = null;
		for (int y = startY; y < endY; y++)
		{
			for (int x = startX; x < endX; x++)
			{
				int sample = BitmapPixels.ColorToInt(BitmapPixels.GetPixelAt(map, (long)mapIndex));
				int offsetX = scaleXFixed * (sample & 255) + offsetXFixed;
				int offsetY = scaleYFixed * (sample & 255) + offsetYFixed;
				// The high bits of the Q15 offset are the whole-pixel shift, and an arithmetic
				// shift floors negative values. The low 15 bits, taken below, are the blend
				// fraction.
				int sx = x + (offsetX >> 15);
				int sy = y + (offsetY >> 15);
				// A new tile is fetched only when the sample moves to a different tile, and
				// otherwise the last array is reused.
				if (currentColumn != columnIndices[sx] || currentRow != rowIndices[sy])
				{
					currentColumn = columnIndices[sx];
					currentRow = rowIndices[sy];
					tile = ComputeTile(tileSource, currentColumn, currentRow, TileSize);
				}
				// The column and row offsets add up to one index into the flat tile array.
				topLeft = tile[columnOffsets[sx] + rowOffsets[sy]];
				// Neighbours are read only when sx + 1 and sy + 1 exist in the tables. Otherwise
				// topRight, bottomLeft and bottomRight keep the previous pixel's values.
				if (columnIndices.Length > sx + 1 && rowIndices.Length > sy + 1)
				{
					int nextColumn = columnIndices[sx + 1];
					int nextRow = rowIndices[sy + 1];
					// When a neighbour lies in another tile, that tile is fetched and the tracking
					// indexes follow it, so tile and currentColumn/currentRow keep describing the
					// same tile.
					if (currentRow == nextRow)
					{
						if (currentColumn == nextColumn)
						{
							topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
							bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
							bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
						}
						else
						{
							bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
							tile = ComputeTile(tileSource, nextColumn, currentRow, TileSize);
							topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
							bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
							currentColumn = nextColumn;
						}
					}
					else if (currentColumn == nextColumn)
					{
						topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
						tile = ComputeTile(tileSource, currentColumn, nextRow, TileSize);
						bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
						bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
						currentRow = nextRow;
					}
					else
					{
						// A diagonal crossing fetches three tiles and ends on the right-hand tile
						// of the current row, which matches the updated currentColumn.
						tile = ComputeTile(tileSource, currentColumn, nextRow, TileSize);
						bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
						tile = ComputeTile(tileSource, nextColumn, nextRow, TileSize);
						bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
						tile = ComputeTile(tileSource, nextColumn, currentRow, TileSize);
						topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
						currentColumn = nextColumn;
					}
				}
				// Q15 sub-pixel fractions in the range 0 to 32767.
				int fracX = offsetX & 32767;
				int fracY = offsetY & 32767;
				// Each channel is moved into bits 8–15 as 8.8 fixed point. Here >>16 takes the
				// byte that Color.FromArgb reads as alpha, and the later >>8, no shift and <<8
				// take red, green and blue.
				int first = topLeft >> 16 & 65280;
				int second = topRight >> 16 & 65280;
				// Adding 16384 before >>15 rounds the horizontal step. For example, 0x1000 and
				// 0x3000 with fracX 16384 give 0x2000, which is byte 32, midway between 16 and 48.
				int upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = bottomLeft >> 16 & 65280;
				second = bottomRight >> 16 & 65280;
				int lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				// The vertical step keeps the result scaled by 2^15, which puts the byte in bits
				// 23–30. 4194304 (2^22) rounds it, 0x7F800000 masks it, and <<1 moves it to bits
				// 24–31. The later >>7, >>15 and >>23 place red, green and blue.
				int pixel = ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) << 1;
				first = topLeft >> 8 & 65280;
				second = topRight >> 8 & 65280;
				upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = bottomLeft >> 8 & 65280;
				second = bottomRight >> 8 & 65280;
				lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				pixel |= ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) >> 7;
				first = topLeft & 65280;
				second = topRight & 65280;
				upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = bottomLeft & 65280;
				second = bottomRight & 65280;
				lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				pixel |= ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) >> 15;
				first = topLeft << 8 & 65280;
				second = topRight << 8 & 65280;
				upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = bottomLeft << 8 & 65280;
				second = bottomRight << 8 & 65280;
				lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				pixel |= ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) >> 23;
				// The running index goes back through SetPixelAt's index-to-coordinate mapping.
				BitmapPixels.SetPixelAt(ref target, (long)targetIndex, Color.FromArgb(pixel));
				targetIndex++;
				mapIndex++;
			}
			targetIndex += targetRowSkip;
			mapIndex += mapRowSkip;
		}
	}

	/// <summary>
	/// Follows the same tile walk and rounding steps as BlendBilinear. Each axis, however, reads
	/// its own byte of the map sample, and colour channels are multiplied by alpha before
	/// interpolation.
	/// </summary>
	public void BlendSamples(Bitmap map, Bitmap target, int[] columnIndices, int[] columnOffsets, int[] rowIndices, int[] rowOffsets)
	{
		int width = target.Width;
		int height = target.Height;
		int startX = padX;
		int startY = padY;
		int endX = startX + width;
		int endY = startY + height;
		int targetRowSkip = target.Width - width;
		int mapRowSkip = map.Width - width;
		// The value of agyb() times 8 is the bit shift that selects each axis's byte in the map
		// sample.
		int xShift = xChannel.agyb() * 8;
		int yShift = yChannel.agyb() * 8;
		int targetIndex = 0;
		int mapIndex = 0;
		int scaleXFixed = (int)(scaleX / 255d * 32768d + 0.5);
		int offsetXFixed = (int)(-127.5 * scaleXFixed - 0.5);
		int scaleYFixed = (int)(scaleY / 255d * 32768d + 0.5);
		int offsetYFixed = (int)(-127.5 * scaleYFixed - 0.5);
		int topLeft = 0;
		int bottomLeft = 0;
		int topRight = 0;
		int bottomRight = 0;
		// This is 0x10101. (a * 65793 + 128) >> 8 maps alpha 0..255 onto 0..65536, so 255 gives
		// 65536 and 128 gives 32897.
		int alphaScale = 65793;
		int currentColumn = columnIndices[0] - 1;
		int currentRow = rowIndices[0] - 1;
		int[] tile = null;
		for (int y = startY; y < endY; y++)
		{
			for (int x = startX; x < endX; x++)
			{
				int sample = BitmapPixels.ColorToInt(BitmapPixels.GetPixelAt(map, (long)mapIndex));
				int offsetX = scaleXFixed * (sample >> xShift & 255) + offsetXFixed;
				int offsetY = scaleYFixed * (sample >> yShift & 255) + offsetYFixed;
				int sx = x + (offsetX >> 15);
				int sy = y + (offsetY >> 15);
				if (currentColumn != columnIndices[sx] || currentRow != rowIndices[sy])
				{
					currentColumn = columnIndices[sx];
					currentRow = rowIndices[sy];
					tile = ComputeTile(tileSource, currentColumn, currentRow, TileSize);
				}
				topLeft = tile[columnOffsets[sx] + rowOffsets[sy]];
				if (columnIndices.Length > sx + 1 && rowIndices.Length > sy + 1)
				{
					int nextColumn = columnIndices[sx + 1];
					int nextRow = rowIndices[sy + 1];
					if (currentRow == nextRow)
					{
						if (currentColumn == nextColumn)
						{
							topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
							bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
							bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
						}
						else
						{
							bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
							tile = ComputeTile(tileSource, nextColumn, currentRow, TileSize);
							topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
							bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
							currentColumn = nextColumn;
						}
					}
					else if (currentColumn == nextColumn)
					{
						topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
						tile = ComputeTile(tileSource, currentColumn, nextRow, TileSize);
						bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
						bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
						currentRow = nextRow;
					}
					else
					{
						tile = ComputeTile(tileSource, currentColumn, nextRow, TileSize);
						bottomLeft = tile[columnOffsets[sx] + rowOffsets[sy + 1]];
						tile = ComputeTile(tileSource, nextColumn, nextRow, TileSize);
						bottomRight = tile[columnOffsets[sx + 1] + rowOffsets[sy + 1]];
						tile = ComputeTile(tileSource, nextColumn, currentRow, TileSize);
						topRight = tile[columnOffsets[sx + 1] + rowOffsets[sy]];
						currentColumn = nextColumn;
					}
				}
				int fracX = offsetX & 32767;
				int fracY = offsetY & 32767;
				int first = topLeft >> 16 & 65280;
				int second = topRight >> 16 & 65280;
				int upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				// first >> 8 recovers the alpha byte from its 8.8 form.
				int alphaTopLeft = (first >> 8) * alphaScale + 128 >> 8;
				int alphaTopRight = (second >> 8) * alphaScale + 128 >> 8;
				first = bottomLeft >> 16 & 65280;
				second = bottomRight >> 16 & 65280;
				int lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				int alphaBottomLeft = (first >> 8) * alphaScale + 128 >> 8;
				int alphaBottomRight = (second >> 8) * alphaScale + 128 >> 8;
				// Alpha itself is interpolated without premultiplication.
				int pixel = ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) << 1;
				// (c * alphaScaled + 128) >> 8 gives c·a/255 in 8.8 form. For c 200, alpha 255
				// gives 51200 (200.0), alpha 128 gives 25701 (about 100.4) and alpha 0 gives 0.
				first = (topLeft >> 16 & 255) * alphaTopLeft + 128 >> 8;
				second = (topRight >> 16 & 255) * alphaTopRight + 128 >> 8;
				upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = (bottomLeft >> 16 & 255) * alphaBottomLeft + 128 >> 8;
				second = (bottomRight >> 16 & 255) * alphaBottomRight + 128 >> 8;
				lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				pixel |= ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) >> 7;
				first = (topLeft >> 8 & 255) * alphaTopLeft + 128 >> 8;
				second = (topRight >> 8 & 255) * alphaTopRight + 128 >> 8;
				upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = (bottomLeft >> 8 & 255) * alphaBottomLeft + 128 >> 8;
				second = (bottomRight >> 8 & 255) * alphaBottomRight + 128 >> 8;
				lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				pixel |= ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) >> 15;
				first = (topLeft & 255) * alphaTopLeft + 128 >> 8;
				second = (topRight & 255) * alphaTopRight + 128 >> 8;
				upper = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				first = (bottomLeft & 255) * alphaBottomLeft + 128 >> 8;
				second = (bottomRight & 255) * alphaBottomRight + 128 >> 8;
				lower = first + ((second - first) * fracX + 16384 >> 15) & 65535;
				pixel |= ((upper << 15) + (lower - upper) * fracY + 4194304 & 2139095040) >> 23;
				BitmapPixels.SetPixelAt(ref target, (long)targetIndex, Color.FromArgb(pixel));
				targetIndex++;
				mapIndex++;
			}
			targetIndex += targetRowSkip;
			mapIndex += mapRowSkip;
		}
	}

	/// <summary>
	/// The nearest-sample variant writes one tile value per target pixel with no neighbour lookups.
	/// </summary>
	public void CopyNearestRow(Bitmap map, Bitmap target, int[] columnIndices, int[] columnOffsets, int[] rowIndices, int[] rowOffsets)
	{
		int width = target.Width;
		int height = target.Height;
		int startX = padX;
		int startY = padY;
		int endX = startX + width;
		int endY = startY + height;
		int targetRowSkip = target.Width - width;
		// When called from ComputeTile, map is a full clone of displacementMap, so the widths
		// match.
		int mapRowSkip = displacementMap.Width - width;
		int xShift = xChannel.agyb() * 8;
		int yShift = yChannel.agyb() * 8;
		int scaleXFixed = (int)(scaleX / 255d * 32768d + 0.5);
		int scaleYFixed = (int)(scaleY / 255d * 32768d + 0.5);
		// Adding 16384, half a pixel in Q15, makes >>15 round rather than floor. With scale 10,
		// byte 255 gives 180221, a shift of 5, and byte 0 gives -147454, a shift of -5.
		int offsetXFixed = (int)(-127.5 * scaleXFixed - 0.5) + 16384;
		int offsetYFixed = (int)(-127.5 * scaleYFixed - 0.5) + 16384;
		int targetIndex = 0;
		int mapIndex = 0;
		int currentColumn = columnIndices[0] - 1;
		int currentRow = rowIndices[0] - 1;
		int[] tile = null;
		for (int y = startY; y < endY; y++)
		{
			for (int x = startX; x < endX; x++)
			{
				int sample = BitmapPixels.ColorToInt(BitmapPixels.GetPixelAt(map, (long)mapIndex));
				int offsetX = scaleXFixed * (sample >> xShift & 255) + offsetXFixed;
				int offsetY = scaleYFixed * (sample >> yShift & 255) + offsetYFixed;
				int sx = x + (offsetX >> 15);
				int sy = y + (offsetY >> 15);
				// Uses the same per-tile caching as the blend loops.
				if (currentColumn != columnIndices[sx] || currentRow != rowIndices[sy])
				{
					currentColumn = columnIndices[sx];
					currentRow = rowIndices[sy];
					tile = ComputeTile(tileSource, currentColumn, currentRow, TileSize);
				}
				// The tile value passes to Color.FromArgb unchanged.
				BitmapPixels.SetPixelAt(ref target, (long)targetIndex, Color.FromArgb(tile[columnOffsets[sx] + rowOffsets[sy]]));
				targetIndex++;
				mapIndex++;
			}
			targetIndex += targetRowSkip;
			mapIndex += mapRowSkip;
		}
	}
}
