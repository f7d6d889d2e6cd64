/// <summary>
/// Blurs an image with an integer kernel whose weights grow quadratically toward the center, as a
/// row pass, a column pass or both. BuildKernel fills the weights and a lookup of each weight times
/// every byte value 0 to 255, so each tap in Apply is a table read rather than a multiply. Changing
/// Radius rebuilds both tables, while EffectType only chooses which passes Apply runs. Apply splits
/// the source into four channel arrays, blurs them and writes the bytes into a new bitmap of the
/// same size.
/// </summary>
internal class GaussianBlurKernel {
    /// <summary>
    /// Sum of all weights; each weighted sum is divided by it, so results stay within 0 to 255.
    /// </summary>
    private int kernelSum;
    /// <summary>
    /// Indexed [kernel position, byte value] and holding kernel[k] * value.
    /// </summary>
    private int[,] multiplyTable;
    private int radius;
    private LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType effectType;
    private int[] kernel;

    public GaussianBlurKernel(int radius, LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType effectType) {
        this.radius = radius;
        this.effectType = effectType;
        BuildKernel();
    }
    
    public GaussianBlurKernel(int radius) : this(radius, LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Both) {}

    public GaussianBlurKernel() : this(1, LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Both) {}

    /// <summary>
    /// The weight at a position is its distance from the outer edge plus one, squared. For radius 2
    /// the weights are 1, 4, 9, 4, 1 and kernelSum is 19. Radius 0 gives the single weight 1, so
    /// Apply copies the channels unchanged. Radius must not be negative, or the array size is
    /// negative.
    /// </summary>
    private void BuildKernel() {
        int size = radius * 2 + 1;
        kernel = new int[size];
        multiplyTable = new int[size, 256];
        kernelSum = 0;
        int offset = 1;
        while (offset <= radius) {
            int left = radius - offset;
            int right = radius + offset;
            kernel[left] = kernel[right] = (left + 1) * (left + 1);
            kernelSum += kernel[right] + kernel[left];
            for (int value = 0; value < 256; value++) {
                multiplyTable[left, value] = multiplyTable[right, value] = kernel[right] * value;
            }

            offset++;
        }

        // The center is set after the loop because the loop covers only offsets 1 through radius.
        kernel[radius] = (radius + 1) * (radius + 1);
        kernelSum += kernel[radius];
        for (int value = 0; value < 256; value++) {
            multiplyTable[radius, value] = kernel[radius] * value;
        }
    }

    public LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType EffectType {
        get {
            return effectType;
        }
        set {
            effectType = value;
        }
    }

    public int Radius {
        get {
            return radius;
        }
        set {
            radius = value;
            // Reallocates kernel and multiplyTable so the next Apply uses the new size.
            BuildKernel();
        }
    }

    /// <summary>
    /// Bytes are read and written four per pixel, in blue, green, red, alpha order. The row pass
    /// keeps its results in the blurred arrays so the column pass can reuse them.
    /// </summary>
    public System.Drawing.Bitmap Apply(System.Drawing.Image image) {
        using (ImageRaster source = new ImageRaster(new System.Drawing.Bitmap(image))) {
            using (ImageRaster target = new ImageRaster(new System.Drawing.Bitmap(image.Width, image.Height))) {
                int pixelCount = source.wyk() * source.wym();
                int[] blue = new int[pixelCount];
                int[] blurredBlue = new int[pixelCount];
                int[] green = new int[pixelCount];
                int[] blurredGreen = new int[pixelCount];
                int[] red = new int[pixelCount];
                int[] blurredRed = new int[pixelCount];
                int[] alpha = new int[pixelCount];
                int[] blurredAlpha = new int[pixelCount];
                int index = 0;
                int pixel = 0;
                while (pixel < pixelCount) {
                    blue[pixel] = source.wyj()[index];
                    green[pixel] = source.wyj()[index = index + 1];
                    red[pixel] = source.wyj()[index = index + 1];
                    alpha[pixel] = source.wyj()[index = index + 1];
                    index++;
                    pixel++;
                }

                int sumBlue;
                int sumGreen;
                int sumRed;
                int sumAlpha;
                int rowStart = 0;
                int output = 0;

                // The row pass runs for Horizontal and Both. For Vertical it is skipped, and the
                // column pass reads the unblurred channels.
                if (effectType != LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Vertical) {
                    for (int position = 0; position < pixelCount; position++) {
                        // rowStart holds the first index of the current row, with wyk() as the row
                        // length, and moves each time position reaches a multiple of it.
                        if (position > 0 && position % source.wyk() == 0) {
                            rowStart += source.wyk();
                        }

                        sumBlue = 0;
                        sumGreen = 0;
                        sumRed = 0;
                        sumAlpha = 0;
                        int sample = position - radius;
                        for (int k = 0; k < kernel.Length; k++) {
                            // Taps past either end of the row repeat the edge pixel. With radius 1
                            // at the start of a row holding 60, 120, the left tap reads 60 again,
                            // so the weights 1, 4, 1 give (60 + 240 + 120) / 6 = 70.
                            if (sample < rowStart) {
                                index = rowStart;
                            } else if (sample <= rowStart + source.wyk() - 1) {
                                index = sample;
                            } else {
                                index = rowStart + source.wyk() - 1;
                            }

                            sumBlue += multiplyTable[k, blue[index]];
                            sumGreen += multiplyTable[k, green[index]];
                            sumRed += multiplyTable[k, red[index]];
                            sumAlpha += multiplyTable[k, alpha[index]];
                            sample++;
                        }

                        // Integer division truncates. These values feed the column pass in Both
                        // mode.
                        blurredBlue[position] = sumBlue / kernelSum;
                        blurredGreen[position] = sumGreen / kernelSum;
                        blurredRed[position] = sumRed / kernelSum;
                        blurredAlpha[position] = sumAlpha / kernelSum;

                        // Horizontal mode writes to the target here and returns right after the
                        // loop, so the column pass never runs.
                        if (effectType == LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Horizontal) {
                            target.wyj()[output] = (byte)(sumBlue / kernelSum);
                            target.wyj()[output = output + 1] = (byte)(sumGreen / kernelSum);
                            target.wyj()[output = output + 1] = (byte)(sumRed / kernelSum);
                            target.wyj()[output = output + 1] = (byte)(sumAlpha / kernelSum);
                            output++;
                        }
                    }
                }

                if (effectType == LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Horizontal) {
                    return target.wyl();
                }

                output = 0;
                for (int row = 0; row < source.wym(); row++) {
                    // firstRow can be negative. rowStart then lies before the array, but it is
                    // read only once sampleRow is inside the image.
                    int firstRow = row - radius;
                    rowStart = firstRow * source.wyk();
                    for (int column = 0; column < source.wyk(); column++) {
                        sumBlue = 0;
                        sumGreen = 0;
                        sumRed = 0;
                        sumAlpha = 0;
                        int sample = rowStart + column;
                        int sampleRow = firstRow;
                        for (int k = 0; k < kernel.Length; k++) {
                            // Rows above the top reuse row 0 of this column. Rows below the bottom
                            // reuse the last row, at pixelCount minus the distance from the column
                            // to the row end: with 10 pixels per row and 50 in all, column 3 maps
                            // to 50 - 7 = 43.
                            if (sampleRow < 0) {
                                index = column;
                            } else if (sampleRow <= source.wym() - 1) {
                                index = sample;
                            } else {
                                index = pixelCount - (source.wyk() - column);
                            }

                            // Vertical mode blurs the original channels. Both blurs the row-pass
                            // results, which gives a two-dimensional blur.
                            if (effectType == LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Vertical) {
                                sumBlue += multiplyTable[k, blue[index]];
                                sumGreen += multiplyTable[k, green[index]];
                                sumRed += multiplyTable[k, red[index]];
                                sumAlpha += multiplyTable[k, alpha[index]];
                            } else {
                                sumBlue += multiplyTable[k, blurredBlue[index]];
                                sumGreen += multiplyTable[k, blurredGreen[index]];
                                sumRed += multiplyTable[k, blurredRed[index]];
                                sumAlpha += multiplyTable[k, blurredAlpha[index]];
                            }

                            sample += source.wyk();
                            sampleRow++;
                        }

                        target.wyj()[output] = (byte)(sumBlue / kernelSum);
                        target.wyj()[output = output + 1] = (byte)(sumGreen / kernelSum);
                        target.wyj()[output = output + 1] = (byte)(sumRed / kernelSum);
                        target.wyj()[output = output + 1] = (byte)(sumAlpha / kernelSum);
                        output++;
                    }
                }

                return target.wyl();
            }
        }
    }
}
