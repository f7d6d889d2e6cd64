/// <summary>
/// Produces a binary image from a grayscale one by building a per-pixel threshold map and marking
/// source pixels that exceed it. RunPipeline first gets a full-resolution threshold map from
/// ApplyErrorDiffusion. It then repeatedly halves the image (or shrinks it by another factor) with
/// Downsample and thresholds each level with ApplyThresholdDithering. FillComponents discards dark
/// components whose area falls outside a band that grows with each level, and CopyMaskedPixels
/// writes the surviving level thresholds back over the full-resolution map in scale-sized blocks.
/// Later levels overwrite earlier ones where both apply, and MarkDarkerPixels does the final
/// comparison.
/// </summary>
internal class ImageProcessor {
    protected static ByteImage InvertSaturation(ByteImage source, int radius) {
        int width = source.ᜉ();
        int height = source.ᜈ();
        ByteImage result = new ByteImage(width, height);
        ChannelBuffer channels = new ChannelBuffer(source, radius * 2 + 1);
        ushort[] channelData = channels.ᜀ();
        byte[] pixels = result.ᜅ();
        // Each packed entry is split into its low and high bytes; the ratio (high-low)/(high+low)
        // is scaled to 0..255. For example, high 200 and low 100 give 100/300.001 ≈ 0.333, which
        // becomes 85.
        for (int i = 0; i < channelData.Length; i++) {
            ushort packed = channelData[i];
            float low = packed & 255;
            float high = (packed & 65280) >> 8;
            // The 0.001 keeps the division defined when both bytes are 0, giving 0 instead of NaN.
            float value = (high - low) / (high + low + 0.001f);
            value = value * 255f + 0.5f;
            // Only the upper bound is clamped; when high is not below low the ratio stays under 1,
            // so this only guards the +0.5 rounding.
            if (255f < value) value = 255f;
            pixels[i] = (byte)value;
        }
        result = ImageUtil.ᜃ(result);
        // The array is read again because result was reassigned and may now refer to a different
        // image.
        pixels = result.ᜅ();
        for (int i = 0; i < pixels.Length; i++) pixels[i] = (byte)(255 - pixels[i]);
        return result;
    }
    protected static ByteImage ApplyErrorDiffusion(ByteImage source, int saturationRadius, float countFactor, int windowRadius, out ByteImage result) {
        int width = source.ᜉ();
        int height = source.ᜈ();
        // The inverted image selects the pixels that take part; only positions where it is 0
        // contribute to the sums below.
        ByteImage inverted = InvertSaturation(source, saturationRadius);
        byte[] sourcePixels = source.ᜅ();
        byte[] invertedPixels = inverted.ᜅ();
        ShortImage counts = new ShortImage(width, height);
        RegionScanner scanner = new RegionScanner(inverted);
        int index = 0;
        short[] countData = counts.ᜀ();
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                ScanSample sample = scanner.ᜀ(col, row, windowRadius);
                float count = sample.ᜁ - sample.ᜀ / 255f;
                // The count is rounded and raised to at least 1, so the divisions by countData in
                // the later passes never divide by zero.
                short value = (short)(count + 0.5f);
                if (value <= 0) value = 1;
                countData[row * width + col] = value;
            }
        }
        scanner = null;
        ScoreMap values = new ScoreMap(width, height);
        float[] valueData = values.ᜀ();
        for (int i = 0; i < valueData.Length; i++) {
            // Pixels excluded by the inverted image stay 0, so the window sums below cover only
            // the included pixels.
            if (invertedPixels[i] == 0) valueData[i] = sourcePixels[i] / 255f;
        }
        scanner = new RegionScanner(values);
        values = null;
        valueData = null;
        ScoreMap meanMap = new ScoreMap(width, height);
        float[] means = meanMap.ᜀ();
        index = 0;
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                ScanSample sample = scanner.ᜀ(col, row, windowRadius);
                // This is a local mean over the included pixels; the following passes add half the
                // local standard deviation to it.
                means[index] = sample.ᜀ / countData[index];
                index++;
            }
        }
        scanner = null;
        values = new ScoreMap(width, height);
        valueData = values.ᜀ();
        for (int i = 0; i < valueData.Length; i++) {
            // The squared deviation from the local mean is stored only for included pixels, so the
            // next window sum yields a variance.
            if (invertedPixels[i] != 0) continue;
            float difference = sourcePixels[i] / 255f;
            float mean = means[i];
            difference -= mean;
            difference *= difference;
            valueData[i] = difference;
        }
        inverted = null;
        invertedPixels = null;
        scanner = new RegionScanner(values);
        values = null;
        valueData = null;
        index = 0;
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                ScanSample sample = scanner.ᜀ(col, row, windowRadius);
                float variance = sample.ᜀ / countData[index];
                // The threshold becomes mean plus half the standard deviation; for example, mean
                // 0.4 and variance 0.04 give 0.4 + 0.2/2 = 0.5.
                means[index] += (float)System.Math.Sqrt((double)variance) / 2f;
                index++;
            }
        }
        scanner = null;
        // The minimum support scales with the window; countFactor 0.1 and radius 30 give 90, and
        // the floor of 3 applies only to small windows.
        float minCount = countFactor * (windowRadius * windowRadius);
        minCount = System.Math.Max(minCount, 3f);
        ByteImage mask = new ByteImage(width, height);
        byte[] maskPixels = mask.ᜅ();
        for (int i = 0; i < maskPixels.Length; i++) {
            float count = countData[i];
            float threshold = means[i];
            float level = sourcePixels[i] / 255f;
            maskPixels[i] = 255;
            means[i] = 0f;
            // A pixel keeps its threshold, scaled to 0..255, only if enough pixels supported it
            // and the pixel is no brighter than it; otherwise the mask is 255 and the threshold is
            // 0.
            if (minCount <= count && level <= threshold) {
                maskPixels[i] = 0;
                means[i] = threshold * 255f;
            }
        }
        countData = null;
        counts = null;
        scanner = null;
        result = new ByteImage(width, height);
        byte[] resultPixels = result.ᜅ();
        for (int i = 0; i < resultPixels.Length; i++) {
            float value = means[i] + 0.5f;
            if (255f < value) value = 255f;
            resultPixels[i] = (byte)value;
        }
        // The mask is returned and the threshold map goes out through result; RunPipeline uses
        // only the latter.
        return mask;
    }
    protected static ByteImage Downsample(ByteImage source, int factor) {
        // Integer division drops trailing rows and columns that do not fill a whole block; for
        // example, 101×101 with factor 2 becomes 50×50.
        int height = source.ᜈ() / factor;
        int width = source.ᜉ() / factor;
        ByteImage result = new ByteImage(width, height, (byte) 255);
        var pixels = source.ᜅ();
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                int count = 0;
                int sum = 0;
                for (int dy = 0; dy < factor; dy++) {
                    // The stride is the source width, since the block is read from the full-size
                    // array.
                    int start = (row * factor + dy) * source.ᜉ() + col * factor;
                    for (int dx = 0; dx < factor; dx++) {
                        sum += pixels[start + dx];
                        count++;
                    }
                }
                // The count is always factor², so this guard matters only if factor is not
                // positive.
                if (count == 0) count = 1;
                result.ᜀ(col, row, (byte) (sum / count));
            }
        }
        return result;
    }
    protected static ByteImage ApplyContrastAdjustment(ByteImage source, float factor, int radius, out ByteImage adjusted) {
        int width = source.ᜉ();
        int height = source.ᜈ();
        ByteImage mask = new ByteImage(width, height);
        adjusted = new ByteImage(width, height);
        RegionScanner scanner = new RegionScanner(source);
        var maskPixels = mask.ᜅ();
        var sourcePixels = source.ᜅ();
        var adjustedPixels = adjusted.ᜅ();
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                int index = row * width + col;
                float mean = scanner.ᜁ(col, row, radius);
                float pixel = sourcePixels[index];
                float difference = pixel - mean;
                // When the difference reaches 255 the float division gives infinity, and the clamp
                // turns it into 255. For example, mean 100, pixel 150 and factor 0.5 give 100·|1 +
                // 0.5·(50/205 - 1)| ≈ 62.
                float value = mean * System.Math.Abs(1f + factor * (difference / (255f - difference) - 1f));
                value += 0.5f;
                if (255f < value) value = 255f;
                adjustedPixels[index] = (byte) value;
                // Mask pixels stay 0 unless the adjusted value falls below the original.
                if (value < pixel) maskPixels[index] = 255;
            }
        }
        return mask;
    }
    protected static ByteImage ApplyThresholdDithering(ByteImage source, float factor, int radius, out ByteImage thresholds) {
        int width = source.ᜉ();
        int height = source.ᜈ();
        ByteImage mask = new ByteImage(width, height);
        thresholds = new ByteImage(width, height);
        RegionScanner scanner = new RegionScanner(source);
        ChannelBuffer channels = new ChannelBuffer(source, radius * 2 + 1);
        var channelData = channels.ᜀ();
        var sourcePixels = source.ᜅ();
        var maskPixels = mask.ᜅ();
        var thresholdPixels = thresholds.ᜅ();
        for (int row = 0; row < source.ᜈ(); row++) {
            for (int col = 0; col < source.ᜉ(); col++) {
                int index = row * width + col;
                float mean = scanner.ᜁ(col, row, radius);
                float pixel = sourcePixels[index];
                ushort packed = channelData[index];
                float low = packed & 255;
                float high = (packed & 65280) >> 8;
                // The spread between the high and low bytes is weighted by how dark the pixel is.
                // For example, factor 0.52, mean 120, spread 60 and pixel 100 give 0.52·(120 +
                // 60·155/255) ≈ 81.4, which is stored as 81 and marks the pixel 255.
                float threshold = factor * (mean + (high - low) * (255f - pixel) / 255f);
                threshold += 0.5f;
                if (255f < threshold) threshold = 255f;
                thresholdPixels[index] = (byte) threshold;
                if (threshold < pixel) maskPixels[index] = 255;
            }
        }
        return mask;
    }
    /// <summary>
    /// The fill is a breadth-first 8-connected fill of 0-valued pixels that writes 255 into image
    /// as it goes. Each pixel is therefore queued once, and callers must pass a copy they can
    /// overwrite.
    /// </summary>
    protected static int FloodFillRegion(ByteImage image, System.Drawing.Point start, System.Collections.Generic.List<System.Drawing.Point> region) {
        var frontier = new System.Collections.Generic.List<System.Drawing.Point>();
        // The start pixel is marked and added without checking its value; callers only start on 0
        // pixels.
        image.ᜀ(start.X, start.Y, (byte) 255);
        frontier.Add(start);
        int count = 0;
        int width = image.ᜉ();
        int height = image.ᜈ();
        var pixels = image.ᜅ();
        while (0 < frontier.Count) {
            // The returned count equals the number of points appended to region.
            count += frontier.Count;
            region.AddRange(frontier);
            var next = new System.Collections.Generic.List<System.Drawing.Point>();
            foreach (System.Drawing.Point point in frontier) {
                int px = point.X;
                int py = point.Y;
                int minDx = -1;
                int maxDx = 1;
                int minDy = -1;
                int maxDy = 1;
                // The neighbour offsets are clipped at the image borders so that index stays
                // inside the array.
                if (px == 0) minDx = 0;
                if (px == width - 1) maxDx = 0;
                if (py == 0) minDy = 0;
                if (py == height - 1) maxDy = 0;
                for (int dy = minDy; dy <= maxDy; dy++) {
                    int rowStart = (py + dy) * width + px;
                    for (int dx = minDx; dx <= maxDx; dx++) {
                        int index = rowStart + dx;
                        // The centre point was already set to 255, so only unvisited neighbours
                        // are added.
                        if (pixels[index] == 0) {
                            pixels[index] = 255;
                            next.Add(new System.Drawing.Point(px + dx, py + dy));
                        }
                    }
                }
            }
            frontier = next;
        }
        return count;
    }
    protected static void FillRegion(ByteImage mask, int minSize, int maxSize, ByteImage target, byte value) {
        int width = mask.ᜉ();
        int height = mask.ᜈ();
        // The flood fill runs on a copy so that mask keeps its original values while components
        // are visited.
        ByteImage work = new ByteImage(mask);
        var maskPixels = mask.ᜅ();
        var targetPixels = target.ᜅ();
        var workPixels = work.ᜅ();
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                if (workPixels[row * width + col] != 0) continue;
                var region = new System.Collections.Generic.List<System.Drawing.Point>();
                int size = FloodFillRegion(work, new System.Drawing.Point(col, row), region);
                // Components whose size lies within [minSize, maxSize], inclusive, are kept;
                // others become 255 in mask and take value in target.
                if (size < minSize || maxSize < size)
                    for (int i = 0; i < region.Count; i++) {
                        var point = region[i];
                        int index = point.Y * width + point.X;
                        maskPixels[index] = 255;
                        targetPixels[index] = value;
                    }
            }
        }
    }
    protected static void FillComponents(ByteImage mask, int minSize, int maxSize) {
        var width = mask.ᜉ();
        var height = mask.ᜈ();
        // Same component filtering as FillRegion, but without writing a target image.
        var work = new ByteImage(mask);
        var workPixels = work.ᜅ();
        var maskPixels = mask.ᜅ();
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                if (workPixels[row * width + col] != 0) continue;
                var region = new System.Collections.Generic.List<System.Drawing.Point>();
                var size = FloodFillRegion(work, new System.Drawing.Point(col, row), region);
                if (size < minSize || maxSize < size)
                    for (int i = 0; i < region.Count; i++) {
                        System.Drawing.Point point = region[i];
                        maskPixels[point.Y * width + point.X] = 255;
                    }
            }
        }
    }
    protected static void CopyMaskedPixels(ByteImage target, ByteImage mask, ByteImage values, int scale) {
        int width = mask.ᜉ();
        int height = mask.ᜈ();
        var targetPixels = target.ᜅ();
        var maskPixels = mask.ᜅ();
        var valuePixels = values.ᜅ();
        for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {
                // Only pixels where the mask is 0 are copied, and each one fills a scale×scale
                // block in target. With scale 4, pixel (2, 1) fills rows 4–7 and columns 8–11.
                if (maskPixels[row * width + col] != 0) continue;
                byte value = valuePixels[row * width + col];
                for (int dy = 0; dy < scale; dy++) {
                    // The row stride is target's width, because target is larger than mask by the
                    // factor scale.
                    int start = (row * scale + dy) * target.ᜉ() + col * scale;
                    for (int dx = 0; dx < scale; dx++) targetPixels[start + dx] = value;
                }
            }
        }
    }
    protected static ByteImage MarkDarkerPixels(ByteImage source, ByteImage reference) {
        int width = source.ᜉ();
        int height = source.ᜈ();
        ByteImage result = new ByteImage(width, height);
        var sourcePixels = source.ᜅ();
        var referencePixels = reference.ᜅ();
        var resultPixels = result.ᜅ();
        for (int i = 0; i < sourcePixels.Length; i++)
            if (referencePixels[i] < sourcePixels[i]) {
                resultPixels[i] = 255;
            }
        return result;
    }
    protected static ByteImage ApplyThreshold(ByteImage source, float factor, int radius, out ByteImage thresholds) {
        return ApplyThresholdDithering(source, factor, radius, out thresholds);
    }
    public static ByteImage ApplyDefaultPipeline(ByteImage source) {
        // Threshold factor 0.52, radius 30, count factor 0.1, shrink factor 2 and three levels,
        // which gives two downsampled passes.
        return RunPipeline(source, 0.52f, 30, 1, 0.1f, 2, 3);
    }
    public static ByteImage RunPipeline(ByteImage source, float thresholdFactor, int radius, int unused, float countFactor, int scaleFactor, int levels) {
        float windowSize = 2 * radius + 1;
        float minArea = 0f;
        // With radius 30 the window is 61 wide, so the first area bound is 0.7·3721 ≈ 2604.7.
        float maxArea = 0.7f * windowSize * windowSize;
        ByteImage thresholds;
        ApplyErrorDiffusion(source, 1, countFactor, radius, out thresholds);
        int lastLevel = levels - 1;
        ByteImage current = source;
        int scale = 1;
        // The loop runs levels-1 times; with one level or fewer, only the full-resolution
        // threshold map is used.
        for (int level = 0; level < lastLevel; level++) {
            current = Downsample(current, scaleFactor);
            float area = maxArea;
            // The bounds are rescaled for the smaller grid. With the defaults, the first pass
            // keeps components of 586 to 10418 pixels, and the second keeps components from 2344
            // up to the source pixel count.
            minArea = 0.9f * area / (scaleFactor * scaleFactor);
            maxArea = area * scaleFactor * scaleFactor;
            if (level == lastLevel - 1) maxArea = source.ᜉ() * source.ᜈ();
            ByteImage levelThresholds;
            ByteImage mask = ApplyThreshold(current, thresholdFactor, radius, out levelThresholds);
            // scale tracks the total shrink of current relative to source, so the write-back
            // blocks line up with source pixels.
            scale *= scaleFactor;
            FillComponents(mask, (int) minArea, (int) maxArea);
            // Kept components overwrite thresholds, so coarser levels take precedence over finer
            // ones wherever both keep a component.
            CopyMaskedPixels(thresholds, mask, levelThresholds, scale);
        }
        return MarkDarkerPixels(source, thresholds);
    }
}
