/*
 * Displaces a source bitmap by a displacement map. For each destination pixel, one byte of the map
 * pixel sets the horizontal offset and another sets the vertical one. Each byte becomes a signed
 * offset of about half the scale either way, in 15-bit fixed point, and the source is sampled at
 * the shifted position. Source pixels come in small square blocks from RenderRegion, which clones
 * the area, resamples it and returns packed ARGB ints. SampleMap arrays turn a sample position
 * into a block index and a flat offset inside that block. The scales, margins and channels set in
 * the constructor are read by every resampler.
 */
using System;
using System.Drawing;

internal class ImageResampler
{
    /// <summary>
    /// Side length in pixels of each square block the resamplers request from RenderRegion.
    /// </summary>
    private const int TileSize = 10;

    /// <summary>
    /// Channel whose byte drives the horizontal offset in FilterColumns and ResampleNearest;
    /// GetIndex times 8 is its bit shift within the packed ARGB value.
    /// </summary>
    private ColorChannel xChannel;

    private ColorChannel yChannel;

    private Bitmap sourceImage;

    private Bitmap displacementMap;

    /// <summary>
    /// Static, so one setting applies to every instance; when true, RenderRegion runs
    /// ResampleNearest instead of FilterColumns.
    /// </summary>
    private static bool useNearestSampling;

    /// <summary>
    /// Total displacement span in pixels across the byte range 0..255, split about evenly either
    /// side of zero.
    /// </summary>
    private float scaleX;

    private float scaleY;

    /// <summary>
    /// Equals ceil(scale / 2), and every resampler starts its sample-space loop here. With scaleX
    /// 15 the margin is 8 and a map byte of 0 shifts by -8, landing exactly on index 0.
    /// </summary>
    private int marginX;

    private int marginY;

    private SampleMap[] xSampleMaps;

    private SampleMap[] ySampleMaps;

    /// <summary>
    /// Stores the inputs and derives the margins; the sample map arrays start empty.
    /// </summary>
    public ImageResampler(Bitmap image, Bitmap map, ColorChannel xChannel, ColorChannel yChannel, float scaleX, float scaleY)
    {
        sourceImage = image;
        displacementMap = map;
        this.scaleX = scaleX;
        this.scaleY = scaleY;
        this.xChannel = xChannel;
        this.yChannel = yChannel;
        marginX = (int)Math.Ceiling((double)(scaleX / 2f));
        marginY = (int)Math.Ceiling((double)(scaleY / 2f));
        xSampleMaps = new SampleMap[0];
        ySampleMaps = new SampleMap[0];
    }

    /// <summary>
    /// Returns the size by size block at (column, row) of image as packed ARGB ints, after running
    /// a resampler on it against a copy of the whole displacement map. When image is null, a blank
    /// bitmap of that size is created to clone from and disposed afterwards. A caller's bitmap is
    /// not disposed.
    /// </summary>
    public int[] RenderRegion(Bitmap image, int column, int row, int size)
    {
        bool ownsImage = image == null;
        if (image == null)
        {
            image = new Bitmap(size, size);
        }
        // The resampler writes into this clone, so the passed image is left untouched.
        Bitmap region = image.Clone(new Rectangle(column, row, size, size), image.PixelFormat);
        Bitmap map = displacementMap.Clone(new Rectangle(0, 0, displacementMap.Width, displacementMap.Height), displacementMap.PixelFormat);
        SampleMap xMap = GetXSampleMap(column);
        SampleMap yMap = GetYSampleMap(row);
        // The nearest path runs whenever the flag is set. The bilinear path needs both sample maps
        // to be non-null. When neither runs, the cloned pixels are returned as they are.
        if (useNearestSampling)
        {
            ResampleNearest(map, region, xMap.Indices, xMap.Offsets, yMap.Indices, yMap.Offsets);
        }
        else if (xMap != null && yMap != null)
        {
            FilterColumns(map, region, xMap.Indices, xMap.Offsets, yMap.Indices, yMap.Offsets);
        }
        // Pixels must be read before the region bitmap is disposed below.
        int[] pixels = PixelPacker.GetPixels(region);
        region.Dispose();
        map.Dispose();
        if (ownsImage)
        {
            image.Dispose();
        }
        return pixels;
    }

    /// <summary>
    /// Returns null for every column, which leaves RenderRegion's bilinear branch untaken.
    /// </summary>
    public SampleMap GetXSampleMap(int column)
    {
        return null;
    }

    public SampleMap GetYSampleMap(int row)
    {
        return null;
    }

    /// <summary>
    /// Interpolates between two 8.8 fixed-point channel values by a 15-bit fraction, adding 16384
    /// (half) before the shift to round, and keeps the low 16 bits. Example: start 4096
    /// (16&lt;&lt;8), end 8192 (32&lt;&lt;8) and fraction 16384 give 4096 + 2048 = 6144, which is
    /// 24&lt;&lt;8.
    /// </summary>
    private static int Lerp(int start, int end, int fraction)
    {
        return start + ((end - start) * fraction + 16384 >> 15) & 65535;
    }

    /// <summary>
    /// Interpolates between two Lerp results by a 15-bit fraction and leaves the 8-bit channel in
    /// bits 23..30. Shifting top left by 15 moves its integer byte to bit 23, adding 1&lt;&lt;22
    /// rounds at half of that bit, and the mask 0x7F800000 drops the fraction and bit 31. The
    /// result is therefore never negative and can be shifted into any byte of an ARGB int.
    /// </summary>
    private static int Blend(int top, int bottom, int fraction)
    {
        return (top << 15) + (bottom - top) * fraction + 4194304 & 2139095040;
    }

    /// <summary>
    /// Bilinear displacement like FilterColumns, but without alpha premultiplication. Both offsets
    /// are taken from the low byte of each map pixel (blue in ARGB), so xChannel and yChannel are
    /// not consulted.
    /// </summary>
    public void FilterRows(Bitmap map, Bitmap destination, int[] xIndices, int[] xOffsets, int[] yIndices, int[] yOffsets)
    {
        int width = destination.Width;
        int height = destination.Height;
        int startX = marginX;
        int startY = marginY;
        int endX = startX + width;
        int endY = startY + height;
        // These skips realign the linear map and destination indices at each row end. Because
        // width equals destination.Width, the destination skip is zero and the map skip is the
        // map's extra width.
        int mapSkip = map.Width - width;
        int destinationSkip = destination.Width - width;
        int destinationIndex = 0;
        int mapIndex = 0;
        // The factor converts a byte to 15-bit fixed-point pixels (scale / 255 * 32768, rounded),
        // and the bias centres byte 127.5 on zero. With scaleX 10: xFactor is 1285 and xBias is
        // -163838. Byte 0 gives -163838 (shift -5, fraction 2), byte 128 gives 642 (shift 0), and
        // byte 255 gives 163837 (shift 4, fraction 32765).
        int xFactor = (int)((double)scaleX / 255.0 * 32768.0 + 0.5);
        int xBias = (int)(-127.5 * (double)xFactor - 0.5);
        int yFactor = (int)((double)scaleY / 255.0 * 32768.0 + 0.5);
        int yBias = (int)(-127.5 * (double)yFactor - 0.5);
        int topLeft = 0;
        int bottomLeft = 0;
        int topRight = 0;
        int bottomRight = 0;
        // One below the first index. SampleMap entries never fall below their first entry, so this
        // never matches and the first pixel always fetches a block.
        int regionX = xIndices[0] - 1;
        int regionY = yIndices[0] - 1;
        int[] region = null;
        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                int displacement = PixelPacker.ToArgb(PixelPacker.GetPixel(map, (long)mapIndex));
                int offsetX = xFactor * (displacement & 255) + xBias;
                int offsetY = yFactor * (displacement & 255) + yBias;
                // The arithmetic shift floors the offset, so negative offsets move down a whole
                // pixel and the fraction taken below stays in 0..32767.
                int sourceX = x + (offsetX >> 15);
                int sourceY = y + (offsetY >> 15);
                // A block is rendered only when the sample falls in a different block from the one
                // held, so neighbouring samples reuse one array.
                if (regionX != xIndices[sourceX] || regionY != yIndices[sourceY])
                {
                    regionX = xIndices[sourceX];
                    regionY = yIndices[sourceY];
                    region = RenderRegion(sourceImage, regionX, regionY, TileSize);
                }
                // The x and y offsets add to a flat index into the held block's pixel array.
                topLeft = region[xOffsets[sourceX] + yOffsets[sourceY]];
                // Neighbours are read only while sourceX+1 and sourceY+1 exist; otherwise the
                // other three corners keep their values from the previous pixel, which start at
                // zero.
                if (xIndices.Length > sourceX + 1 && yIndices.Length > sourceY + 1)
                {
                    int nextRegionX = xIndices[sourceX + 1];
                    int nextRegionY = yIndices[sourceY + 1];
                    // Each neighbour lies in the held block or in the block to the right, below or
                    // diagonal. Values from the held block are read before it is replaced. regionX
                    // and regionY are then set to whichever block is held last, so the next
                    // pixel's comparison stays accurate.
                    if (regionY == nextRegionY)
                    {
                        if (regionX == nextRegionX)
                        {
                            topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                            bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                            bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                        }
                        else
                        {
                            bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                            region = RenderRegion(sourceImage, nextRegionX, regionY, TileSize);
                            topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                            bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                            regionX = nextRegionX;
                        }
                    }
                    else if (regionX == nextRegionX)
                    {
                        topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                        region = RenderRegion(sourceImage, regionX, nextRegionY, TileSize);
                        bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                        bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                        regionY = nextRegionY;
                    }
                    else
                    {
                        // All three neighbours lie in other blocks. The fetches end at the
                        // right-hand block on the current row, which is why only regionX changes.
                        region = RenderRegion(sourceImage, regionX, nextRegionY, TileSize);
                        bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                        region = RenderRegion(sourceImage, nextRegionX, nextRegionY, TileSize);
                        bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                        region = RenderRegion(sourceImage, nextRegionX, regionY, TileSize);
                        topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                        regionX = nextRegionX;
                    }
                }
                int fractionX = offsetX & 32767;
                int fractionY = offsetY & 32767;
                // Each channel is moved into bits 8..15 as an 8.8 value: >>16 takes alpha, >>8
                // red, no shift green, <<8 blue. The Blend results are then shifted from bits
                // 23..30 into bits 24..31, 16..23, 8..15 and 0..7 in that order.
                int top = Lerp(topLeft >> 16 & 65280, topRight >> 16 & 65280, fractionX);
                int bottom = Lerp(bottomLeft >> 16 & 65280, bottomRight >> 16 & 65280, fractionX);
                int color = Blend(top, bottom, fractionY) << 1;
                top = Lerp(topLeft >> 8 & 65280, topRight >> 8 & 65280, fractionX);
                bottom = Lerp(bottomLeft >> 8 & 65280, bottomRight >> 8 & 65280, fractionX);
                color |= Blend(top, bottom, fractionY) >> 7;
                top = Lerp(topLeft & 65280, topRight & 65280, fractionX);
                bottom = Lerp(bottomLeft & 65280, bottomRight & 65280, fractionX);
                color |= Blend(top, bottom, fractionY) >> 15;
                top = Lerp(topLeft << 8 & 65280, topRight << 8 & 65280, fractionX);
                bottom = Lerp(bottomLeft << 8 & 65280, bottomRight << 8 & 65280, fractionX);
                color |= Blend(top, bottom, fractionY) >> 23;
                PixelPacker.SetPixel(ref destination, (long)destinationIndex, Color.FromArgb(color));
                destinationIndex++;
                mapIndex++;
            }
            destinationIndex += destinationSkip;
            mapIndex += mapSkip;
        }
    }

    /// <summary>
    /// Bilinear displacement using the configured channels for the offsets. Red, green and blue of
    /// the four neighbours are premultiplied by each neighbour's own alpha before they are
    /// interpolated, so the written pixel holds premultiplied colour alongside the interpolated
    /// alpha.
    /// </summary>
    public void FilterColumns(Bitmap map, Bitmap destination, int[] xIndices, int[] xOffsets, int[] yIndices, int[] yOffsets)
    {
        int width = destination.Width;
        int height = destination.Height;
        int startX = marginX;
        int startY = marginY;
        int endX = startX + width;
        int endY = startY + height;
        int destinationSkip = destination.Width - width;
        int mapSkip = map.Width - width;
        int xShift = xChannel.GetIndex() * 8;
        int yShift = yChannel.GetIndex() * 8;
        int destinationIndex = 0;
        int mapIndex = 0;
        int xFactor = (int)((double)scaleX / 255.0 * 32768.0 + 0.5);
        int xBias = (int)(-127.5 * (double)xFactor - 0.5);
        int yFactor = (int)((double)scaleY / 255.0 * 32768.0 + 0.5);
        int yBias = (int)(-127.5 * (double)yFactor - 0.5);
        int topLeft = 0;
        int bottomLeft = 0;
        int topRight = 0;
        int bottomRight = 0;
        // Equal to 0x10101. (alpha * 65793 + 128) >> 8 maps alpha to about alpha / 255 * 65536:
        // 255 gives 65536, 128 gives 32897 and 0 gives 0.
        int alphaScale = 65793;
        int regionX = xIndices[0] - 1;
        int regionY = yIndices[0] - 1;
        int[] region = null;
        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                int displacement = PixelPacker.ToArgb(PixelPacker.GetPixel(map, (long)mapIndex));
                int offsetX = xFactor * (displacement >> xShift & 255) + xBias;
                int offsetY = yFactor * (displacement >> yShift & 255) + yBias;
                int sourceX = x + (offsetX >> 15);
                int sourceY = y + (offsetY >> 15);
                if (regionX != xIndices[sourceX] || regionY != yIndices[sourceY])
                {
                    regionX = xIndices[sourceX];
                    regionY = yIndices[sourceY];
                    region = RenderRegion(sourceImage, regionX, regionY, TileSize);
                }
                topLeft = region[xOffsets[sourceX] + yOffsets[sourceY]];
                if (xIndices.Length > sourceX + 1 && yIndices.Length > sourceY + 1)
                {
                    int nextRegionX = xIndices[sourceX + 1];
                    int nextRegionY = yIndices[sourceY + 1];
                    if (regionY == nextRegionY)
                    {
                        if (regionX == nextRegionX)
                        {
                            topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                            bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                            bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                        }
                        else
                        {
                            bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                            region = RenderRegion(sourceImage, nextRegionX, regionY, TileSize);
                            topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                            bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                            regionX = nextRegionX;
                        }
                    }
                    else if (regionX == nextRegionX)
                    {
                        topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                        region = RenderRegion(sourceImage, regionX, nextRegionY, TileSize);
                        bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                        bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                        regionY = nextRegionY;
                    }
                    else
                    {
                        region = RenderRegion(sourceImage, regionX, nextRegionY, TileSize);
                        bottomLeft = region[xOffsets[sourceX] + yOffsets[sourceY + 1]];
                        region = RenderRegion(sourceImage, nextRegionX, nextRegionY, TileSize);
                        bottomRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY + 1]];
                        region = RenderRegion(sourceImage, nextRegionX, regionY, TileSize);
                        topRight = region[xOffsets[sourceX + 1] + yOffsets[sourceY]];
                        regionX = nextRegionX;
                    }
                }
                int fractionX = offsetX & 32767;
                int fractionY = offsetY & 32767;
                int leftAlpha = topLeft >> 16 & 65280;
                int rightAlpha = topRight >> 16 & 65280;
                int top = Lerp(leftAlpha, rightAlpha, fractionX);
                int topLeftFactor = (leftAlpha >> 8) * alphaScale + 128 >> 8;
                int topRightFactor = (rightAlpha >> 8) * alphaScale + 128 >> 8;
                leftAlpha = bottomLeft >> 16 & 65280;
                rightAlpha = bottomRight >> 16 & 65280;
                int bottom = Lerp(leftAlpha, rightAlpha, fractionX);
                int bottomLeftFactor = (leftAlpha >> 8) * alphaScale + 128 >> 8;
                int bottomRightFactor = (rightAlpha >> 8) * alphaScale + 128 >> 8;
                int color = Blend(top, bottom, fractionY) << 1;
                // (channel * factor + 128) >> 8 gives the premultiplied channel in 8.8 form.
                // Channel 255 at alpha 255 gives 65280 (255<<8); channel 200 at alpha 128 gives
                // 25701, about 100.4<<8.
                top = Lerp((topLeft >> 16 & 255) * topLeftFactor + 128 >> 8, (topRight >> 16 & 255) * topRightFactor + 128 >> 8, fractionX);
                bottom = Lerp((bottomLeft >> 16 & 255) * bottomLeftFactor + 128 >> 8, (bottomRight >> 16 & 255) * bottomRightFactor + 128 >> 8, fractionX);
                color |= Blend(top, bottom, fractionY) >> 7;
                top = Lerp((topLeft >> 8 & 255) * topLeftFactor + 128 >> 8, (topRight >> 8 & 255) * topRightFactor + 128 >> 8, fractionX);
                bottom = Lerp((bottomLeft >> 8 & 255) * bottomLeftFactor + 128 >> 8, (bottomRight >> 8 & 255) * bottomRightFactor + 128 >> 8, fractionX);
                color |= Blend(top, bottom, fractionY) >> 15;
                top = Lerp((topLeft & 255) * topLeftFactor + 128 >> 8, (topRight & 255) * topRightFactor + 128 >> 8, fractionX);
                bottom = Lerp((bottomLeft & 255) * bottomLeftFactor + 128 >> 8, (bottomRight & 255) * bottomRightFactor + 128 >> 8, fractionX);
                color |= Blend(top, bottom, fractionY) >> 23;
                PixelPacker.SetPixel(ref destination, (long)destinationIndex, Color.FromArgb(color));
                destinationIndex++;
                mapIndex++;
            }
            destinationIndex += destinationSkip;
            mapIndex += mapSkip;
        }
    }

    /// <summary>
    /// Nearest-neighbour displacement: the offsets are computed as in FilterColumns, and the single
    /// source pixel found there is copied.
    /// </summary>
    public void ResampleNearest(Bitmap map, Bitmap destination, int[] xIndices, int[] xOffsets, int[] yIndices, int[] yOffsets)
    {
        int width = destination.Width;
        int height = destination.Height;
        int startX = marginX;
        int startY = marginY;
        int endX = startX + width;
        int endY = startY + height;
        int destinationSkip = destination.Width - width;
        // Uses the field's width; RenderRegion passes a clone of that same bitmap, so the widths
        // agree there.
        int mapSkip = displacementMap.Width - width;
        int xShift = xChannel.GetIndex() * 8;
        int yShift = yChannel.GetIndex() * 8;
        int xFactor = (int)((double)scaleX / 255.0 * 32768.0 + 0.5);
        int yFactor = (int)((double)scaleY / 255.0 * 32768.0 + 0.5);
        // Adding 16384 (half a pixel) makes the shift round to the nearest sample instead of
        // flooring. With scaleX 10, byte 128 gives 17026 (shift 0) and byte 255 gives 180221
        // (shift 5 rather than 4).
        int xBias = (int)(-127.5 * (double)xFactor - 0.5) + 16384;
        int yBias = (int)(-127.5 * (double)yFactor - 0.5) + 16384;
        int destinationIndex = 0;
        int mapIndex = 0;
        int regionX = xIndices[0] - 1;
        int regionY = yIndices[0] - 1;
        int[] region = null;
        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                int displacement = PixelPacker.ToArgb(PixelPacker.GetPixel(map, (long)mapIndex));
                int offsetX = xFactor * (displacement >> xShift & 255) + xBias;
                int offsetY = yFactor * (displacement >> yShift & 255) + yBias;
                int sourceX = x + (offsetX >> 15);
                int sourceY = y + (offsetY >> 15);
                if (regionX != xIndices[sourceX] || regionY != yIndices[sourceY])
                {
                    regionX = xIndices[sourceX];
                    regionY = yIndices[sourceY];
                    region = RenderRegion(sourceImage, regionX, regionY, TileSize);
                }
                PixelPacker.SetPixel(ref destination, (long)destinationIndex, Color.FromArgb(region[xOffsets[sourceX] + yOffsets[sourceY]]));
                destinationIndex++;
                mapIndex++;
            }
            destinationIndex += destinationSkip;
            mapIndex += mapSkip;
        }
    }

    /// <summary>
    /// Lookup for one axis: for sample position i, Indices[i] names the block holding it and
    /// Offsets[i] gives its offset within that block's pixel array.
    /// </summary>
    internal class SampleMap
    {
        internal int[] Indices;

        internal int[] Offsets;

        /// <summary>
        /// Walks count positions from in-block position `position` of block `tile`, moving to the
        /// next block whenever position reaches tileLength. The last block is shorter by remainder.
        /// Example: count 5, baseOffset 0, stride 1, position 8, tileLength 10, remainder 4, tile 0
        /// and lastTile 1 give Indices 0,0,1,1,1 and Offsets 8,9,0,1,2, and the length drops to 6
        /// on reaching block 1.
        /// </summary>
        public SampleMap(int count, int baseOffset, int stride, int position, int tileLength, int remainder, int tile, int lastTile)
        {
            Indices = new int[count + 1];
            Offsets = new int[count + 1];
            // Applies the shortening up front when the walk already starts in the last block.
            if (tile == lastTile)
            {
                tileLength -= remainder;
            }
            for (int i = 0; i < count; i++)
            {
                Indices[i] = tile;
                Offsets[i] = baseOffset + position * stride;
                position++;
                if (position == tileLength)
                {
                    position = 0;
                    tile++;
                    if (tile == lastTile)
                    {
                        tileLength -= remainder;
                    }
                }
            }
            // Repeats the final entry so an i+1 lookup for the last sample stays in range and
            // interpolates with itself. A count of zero makes this read index -1 and throw.
            Indices[count] = Indices[count - 1];
            Offsets[count] = Offsets[count - 1];
        }
    }
}
