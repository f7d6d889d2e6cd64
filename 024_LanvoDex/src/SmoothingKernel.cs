/// <summary>
/// Blurs a BitmapImage in place with a separable kernel whose weights grow quadratically toward the
/// centre. The constructor builds a weight array and a weight-times-value lookup table, or takes
/// them from a static cache keyed by radius. Compute splits the pixels into four channel arrays,
/// runs a horizontal pass into new arrays, and then runs a vertical pass that writes the result
/// back into the image. Cached tables are shared by every instance that has the same radius.
/// </summary>
internal class SmoothingKernel {
    private int radius;
    private int[] weights;
    private int[,] products;
    private static readonly AttributeList cache;
    private static readonly object cacheLock;
    internal SmoothingKernel(int radius) {
        this.Initialize(radius);
    }
    private void Initialize(int radius) {
        // The radius is clamped to 1..248, so zero or a negative value becomes 1, and the clamped
        // value is used as the cache key.
        radius = System.Math.Min(System.Math.Max(1, radius), 248);
        this.radius = radius;
        SmoothingKernel.KernelData cached = GetCachedKernel(radius);
        if (cached == null) {
            int size = 1 + radius * 2;
            weights = new int[size];
            // products[k, v] holds weights[k]*v for every 8-bit value, so the blur passes only add
            // table entries and never multiply.
            products = new int[size, 256];
            // Offsets run from 1 to radius-1, so weights[0] and weights[2*radius] stay zero. With
            // radius 2 the weights are [0,1,4,1,0], and with radius 1 they are [0,1,0].
            for (int offset = 1; offset < radius; offset++) {
                int lower = radius - offset;
                int upper = radius + offset;
                weights[upper] = lower * lower;
                weights[lower] = weights[upper];
                for (int value = 0; value < 256; value++) {
                    products[upper, value] = products[lower, value] = weights[lower] * value;
                }
            }
            weights[radius] = radius * radius;
            for (int value = 0; value < 256; value++) {
                products[radius, value] = weights[radius] * value;
            }
            // If another thread cached this radius first, CacheKernel keeps that entry and this
            // instance goes on using its own arrays.
            CacheKernel(radius, new SmoothingKernel.KernelData(weights, products));
        } else {
            weights = cached.Weights;
            products = cached.Products;
        }
    }
    public void Compute(BitmapImage image) {
        int pixelCount = image.GetWidth() * image.GetHeight();
        int[] blues = new int[pixelCount];
        int[] greens = new int[pixelCount];
        int[] reds = new int[pixelCount];
        int[] alphas = new int[pixelCount];
        SplitChannels(image, blues, greens, reds, alphas);
        int[] blurredBlues = new int[pixelCount];
        int[] blurredGreens = new int[pixelCount];
        int[] blurredReds = new int[pixelCount];
        int[] blurredAlphas = new int[pixelCount];
        // The vertical pass reads only the arrays the horizontal pass filled, so writing pixels
        // straight into the image never affects values still to be read.
        this.BlurHorizontal(image, blues, greens, reds, alphas, blurredBlues, blurredGreens, blurredReds, blurredAlphas);
        this.BlurVertical(image, blurredBlues, blurredGreens, blurredReds, blurredAlphas);
    }
    private static void SplitChannels(BitmapImage image, int[] blues, int[] greens, int[] reds, int[] alphas) {
        // Channel arrays are row-major, with pixel (x, y) at index y*width + x, and both passes
        // rely on that layout.
        int index = 0;
        for (int y = 0; y < image.GetHeight(); y++) {
            for (int x = 0; x < image.GetWidth(); x++) {
                ArgbColor color = new ArgbColor(image.GetPixelArgb(x, y));
                blues[index] = color.Blue;
                greens[index] = color.Green;
                reds[index] = color.Red;
                alphas[index] = color.Alpha;
                index++;
            }
        }
    }
    private void BlurHorizontal(BitmapImage image, int[] blues, int[] greens, int[] reds, int[] alphas, int[] outBlues, int[] outGreens, int[] outReds, int[] outAlphas) {
        int index = 0;
        int rowStart = 0;
        for (int y = 0; y < image.GetHeight(); y++) {
            for (int x = 0; x < image.GetWidth(); x++) {
                long blue = 0;
                long green = 0;
                long red = 0;
                long alpha = 0;
                int weightSum = 0;
                int source = index - radius;
                for (int k = 0; k < weights.Length; k++) {
                    // Taps outside the current row are skipped and their weights are left out of
                    // weightSum, so edge pixels are renormalised. For example, radius 2 at x=0
                    // with blues 10,20,30 gives (4*10+1*20+0*30)/5 = 12.
                    if (source >= rowStart && source < rowStart + image.GetWidth()) {
                        blue += products[k, blues[source]];
                        green += products[k, greens[source]];
                        red += products[k, reds[source]];
                        alpha += products[k, alphas[source]];
                        weightSum += weights[k];
                    }
                    source++;
                }
                // weightSum is never zero, because the centre tap always lies in the row and
                // weights[radius] is at least 1. The division truncates toward zero.
                outBlues[index] = (int)(blue / weightSum);
                outGreens[index] = (int)(green / weightSum);
                outReds[index] = (int)(red / weightSum);
                outAlphas[index] = (int)(alpha / weightSum);
                index++;
            }
            rowStart += image.GetWidth();
        }
    }
    private void BlurVertical(BitmapImage image, int[] blues, int[] greens, int[] reds, int[] alphas) {
        for (int y = 0; y < image.GetHeight(); y++) {
            int firstRow = y - radius;
            int firstIndex = firstRow * image.GetWidth();
            for (int x = 0; x < image.GetWidth(); x++) {
                long blue = 0;
                long green = 0;
                long red = 0;
                long alpha = 0;
                int weightSum = 0;
                // source can start negative for rows above the image, but it is only read once row
                // is within 0..height-1, and it moves down one row per tap.
                int source = firstIndex + x;
                int row = firstRow;
                for (int k = 0; k < weights.Length; k++) {
                    if (row >= 0 && row < image.GetHeight()) {
                        blue += products[k, blues[source]];
                        green += products[k, greens[source]];
                        red += products[k, reds[source]];
                        alpha += products[k, alphas[source]];
                        weightSum += weights[k];
                    }
                    source += image.GetWidth();
                    row++;
                }
                image.SetPixelColor(x, y, ArgbColor.FromArgb((int)(alpha / weightSum), (int)(red / weightSum), (int)(green / weightSum), (int)(blue / weightSum)));
            }
        }
    }
    private static SmoothingKernel.KernelData GetCachedKernel(int radius) {
        SmoothingKernel.KernelData result;
        // Lookups and inserts both take cacheLock, so constructors running at the same time see a
        // consistent cache.
        lock (cacheLock) {
            result = ((!cache.ContainsKey(radius)) ? null : ((SmoothingKernel.KernelData)cache[radius]));
        }
        return result;
    }
    private static void CacheKernel(int radius, SmoothingKernel.KernelData data) {
        lock (cacheLock) {
            if (!cache.ContainsKey(radius)) {
                cache[radius] = data;
            }
        }
    }
    static SmoothingKernel() {
        SmoothingKernel.cache = new AttributeList();
        SmoothingKernel.cacheLock = new object();
    }

    /// <summary>
    /// Holds one radius's tables. The arrays are shared by every instance that uses them, so they
    /// must not be changed after caching.
    /// </summary>
    private class KernelData {
        internal readonly int[] Weights;
        internal readonly int[,] Products;
        public KernelData(int[] weights, int[,] products) {
            Weights = weights;
            Products = products;
        }
    }
}
