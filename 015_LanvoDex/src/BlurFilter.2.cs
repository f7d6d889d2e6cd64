internal class BlurFilter
{
    private int kernelSum;
    private int[,] multiplyTable;
    private int radius;
    private LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType effectType;
    private int[] kernel;
    public BlurFilter(int radius, LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType effectType)
    {
        this.radius = radius;
        this.effectType = effectType;
        this.BuildKernel();
    }

    public BlurFilter(int radius) : this(radius, LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Both)
    {
    }

    public BlurFilter() : this(1, LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Both)
    {
    }

    private void BuildKernel()
    {
        int kern = default, offset, right, shade;
        this.kernelSum = 0;
        this.kernel = new int[this.radius * 2 + 1];
        this.multiplyTable = new int[this.radius * 2 + 1, 256];
        offset = 1;
        while (offset <= this.radius)
        {
            kern = this.radius - offset;
            right = this.radius + offset;
            this.kernel[kern] = (kern + 1) * (kern + 1);
            this.kernel[right] = (kern + 1) * (kern + 1);
            this.kernelSum += this.kernel[right] + this.kernel[kern];
            shade = 0;
            while (shade < 256)
            {
                this.multiplyTable[kern, shade] = this.kernel[right] * shade;
                this.multiplyTable[right, shade] = this.kernel[right] * shade;
                shade++;
            }

            offset++;
        }

        this.kernel[this.radius] = (this.radius + 1) * (this.radius + 1);
        this.kernelSum += this.kernel[this.radius];
        for (var level = 0; level < 256; level++)
        {
            this.multiplyTable[this.radius, level] = this.kernel[this.radius] * level;
        }
    }

    public LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType EffectType
    {
        get
        {
            return this.effectType;
        }
        set
        {
            this.effectType = value;
        }
    }

    public int Radius
    {
        get
        {
            return this.radius;
        }
        set
        {
            this.radius = value;
            this.BuildKernel();
        }
    }

    public System.Drawing.Bitmap ApplyBlur(System.Drawing.Image image)
    {
        using (PixelBuffer source = new PixelBuffer(new System.Drawing.Bitmap(image)))
        using (PixelBuffer output = new PixelBuffer(new System.Drawing.Bitmap(image.Width, image.Height)))
        {
            int pixelCount = source.ᜀ() * source.ᜃ();
            int[] channel0 = new int[pixelCount];
            int[] blurred0 = new int[pixelCount];
            int[] channel1 = new int[pixelCount];
            int[] blurred1 = new int[pixelCount];
            int[] channel2 = new int[pixelCount];
            int[] blurred2 = new int[pixelCount];
            int[] channel3 = new int[pixelCount];
            int[] blurred3 = new int[pixelCount];
            int read = 0;
            for (var index = 0; index < pixelCount; index++)
            {
                channel0[index] = source.ᜅ()[read];
                channel1[index] = source.ᜅ()[read = read + 1];
                channel2[index] = source.ᜅ()[read = read + 1];
                channel3[index] = source.ᜅ()[read = read + 1];
                read++;
            }

            int sum0, sum1, sum2, sum3, position;
            int rowStart = 0;
            int write = 0;
            if (this.effectType != LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Vertical)
            {
                for (var pixel = 0; pixel < pixelCount; pixel++)
                {
                    if (pixel > 0 && pixel % source.ᜀ() == 0)
                    {
                        rowStart += source.ᜀ();
                    }

                    sum0 = 0;
                    sum1 = 0;
                    sum2 = 0;
                    sum3 = 0;
                    position = pixel - this.radius;
                    for (var k = 0; k < this.kernel.Length; k++)
                    {
                        if (position < rowStart)
                        {
                            read = rowStart;
                        }
                        else if (position > rowStart + source.ᜀ() - 1)
                        {
                            read = rowStart + source.ᜀ() - 1;
                        }
                        else
                        {
                            read = position;
                        }

                        sum0 += this.multiplyTable[k, channel0[read]];
                        sum1 += this.multiplyTable[k, channel1[read]];
                        sum2 += this.multiplyTable[k, channel2[read]];
                        sum3 += this.multiplyTable[k, channel3[read]];
                        position++;
                    }

                    blurred0[pixel] = sum0 / this.kernelSum;
                    blurred1[pixel] = sum1 / this.kernelSum;
                    blurred2[pixel] = sum2 / this.kernelSum;
                    blurred3[pixel] = sum3 / this.kernelSum;
                    if (this.effectType == LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Horizontal)
                    {
                        output.ᜅ()[write] = (byte)(sum0 / this.kernelSum);
                        output.ᜅ()[write = write + 1] = (byte)(sum1 / this.kernelSum);
                        output.ᜅ()[write = write + 1] = (byte)(sum2 / this.kernelSum);
                        output.ᜅ()[write = write + 1] = (byte)(sum3 / this.kernelSum);
                        write++;
                    }
                }
            }

            if (this.effectType == LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Horizontal)
            {
                return output.ᜂ();
            }

            write = 0;
            for (var row = 0; row < source.ᜃ(); row++)
            {
                int firstRow = row - this.radius;
                rowStart = firstRow * source.ᜀ();
                for (var column = 0; column < source.ᜀ(); column++)
                {
                    sum0 = 0;
                    sum1 = 0;
                    sum2 = 0;
                    sum3 = 0;
                    position = rowStart + column;
                    int sampleRow = firstRow;
                    for (var k = 0; k < this.kernel.Length; k++)
                    {
                        if (sampleRow < 0)
                        {
                            read = column;
                        }
                        else if (sampleRow > source.ᜃ() - 1)
                        {
                            read = pixelCount - (source.ᜀ() - column);
                        }
                        else
                        {
                            read = position;
                        }

                        if (this.effectType == LanvoDex.General.Paper.Svg.FilterEffects.FilterEffectsType.Vertical)
                        {
                            sum0 += this.multiplyTable[k, channel0[read]];
                            sum1 += this.multiplyTable[k, channel1[read]];
                            sum2 += this.multiplyTable[k, channel2[read]];
                            sum3 += this.multiplyTable[k, channel3[read]];
                        }
                        else
                        {
                            sum0 += this.multiplyTable[k, blurred0[read]];
                            sum1 += this.multiplyTable[k, blurred1[read]];
                            sum2 += this.multiplyTable[k, blurred2[read]];
                            sum3 += this.multiplyTable[k, blurred3[read]];
                        }

                        position += source.ᜀ();
                        sampleRow++;
                    }

                    output.ᜅ()[write] = (byte)(sum0 / this.kernelSum);
                    output.ᜅ()[write = write + 1] = (byte)(sum1 / this.kernelSum);
                    output.ᜅ()[write = write + 1] = (byte)(sum2 / this.kernelSum);
                    output.ᜅ()[write = write + 1] = (byte)(sum3 / this.kernelSum);
                    write++;
                }
            }

            return output.ᜂ();
        }
    }
}
