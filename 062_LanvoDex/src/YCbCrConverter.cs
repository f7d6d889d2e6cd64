/// <summary>
/// Converts YCbCr samples to RGB with lookup tables built from the luma coefficients and the
/// reference black and white values. BuildTables must run before ConvertYCbCr. It fills one
/// fixed-point entry per chroma or luma code, using 16 fractional bits, and a 1024-entry clamp
/// table. ConvertYCbCr adds the luma and chroma terms and indexes the clamp table at offset 256, so
/// sums below 0 read 0 and sums above 255 read 255.
/// </summary>
internal class YCbCrConverter
{
    private const int TableSize = 256;

    /// <summary>
    /// Number of fractional bits in the fixed-point values; OneHalf is 0.5 at that scale and is
    /// added before shifting so the result is rounded.
    /// </summary>
    private const int Shift = 16;

    private const int OneHalf = 32768;

    private byte[] clampTable;

    private int[] crToRed;

    private int[] cbToBlue;

    private int[] crToGreen;

    private int[] cbToGreen;

    private int[] lumaTable;

    public YCbCrConverter()
    {
        clampTable = new byte[1024];
        crToRed = new int[256];
        cbToBlue = new int[256];
        crToGreen = new int[256];
        cbToGreen = new int[256];
        lumaTable = new int[256];
    }

    public void BuildTables(float[] coefficients, float[] referenceBlackWhite)
    {
        System.Array.Clear(clampTable, 0, 256);
        int index = 0;
        while (index < 256)
        {
            clampTable[256 + index] = (byte)index;
            index++;
        }
        float lumaRed = coefficients[0];
        float lumaGreen = coefficients[1];
        float lumaBlue = coefficients[2];
        // With luma coefficients 0.299, 0.587 and 0.114, redFactor is 1.402 and its fixed form is
        // 91881.
        float redFactor = 2f - 2f * lumaRed;
        int redFixed = ToFixed(redFactor);
        float greenFromRed = lumaRed * redFactor / lumaGreen;
        // The green contributions of Cr and Cb are negated here so that the tables can simply be
        // added later.
        int greenRedFixed = -ToFixed(greenFromRed);
        float blueFactor = 2f - 2f * lumaBlue;
        int blueFixed = ToFixed(blueFactor);
        float greenFromBlue = lumaBlue * blueFactor / lumaGreen;
        int greenBlueFixed = -ToFixed(greenFromBlue);
        int entry = 0;
        // Table entry 0..255 corresponds to a chroma code of -128..127.
        int code = -128;
        while (entry < 256)
        {
            // With the usual chroma references 128 and 255, low is 0 and high is 127, so
            // Scale(code, 0, 127, 127) returns the code unchanged.
            int cr = Scale(code, referenceBlackWhite[4] - 128f, referenceBlackWhite[5] - 128f, 127f);
            int cb = Scale(code, referenceBlackWhite[2] - 128f, referenceBlackWhite[3] - 128f, 127f);
            crToRed[entry] = redFixed * cr + 32768 >> 16;
            cbToBlue[entry] = blueFixed * cb + 32768 >> 16;
            // The Cr green term is kept unshifted, and the Cb green term carries the rounding
            // half, so ConvertYCbCr adds both before a single 16-bit shift.
            crToGreen[entry] = greenRedFixed * cr;
            cbToGreen[entry] = greenBlueFixed * cb + 32768;
            // With references 0 and 255, Scale(code + 128, 0, 255, 255) maps luma 0..255 to
            // itself.
            lumaTable[entry] = Scale(code + 128, referenceBlackWhite[0], referenceBlackWhite[1], 255f);
            entry++;
            code++;
        }
        // Entries 512..1023 saturate to 255, which covers sums above 255.
        int start = 512;
        int end = start + 512;
        for (int i = start; i < end; i++)
        {
            clampTable[i] = byte.MaxValue;
        }
    }

    public void ConvertYCbCr(int y, int cb, int cr, out int red, out int green, out int blue)
    {
        // Keeps each input inside the 256-entry tables: chroma is clamped to 0..255 and luma above
        // 255 is capped.
        y = Min(y, 255);
        cb = Clamp(cb, 0, 255);
        cr = Clamp(cr, 0, 255);
        // With y 100 and cr 128, crToRed[128] comes from code 0 and is 0, so red reads
        // clampTable[356], which is 100.
        red = clampTable[256 + lumaTable[y] + crToRed[cr]];
        green = clampTable[256 + lumaTable[y] + (cbToGreen[cb] + crToGreen[cr] >> 16)];
        blue = clampTable[256 + lumaTable[y] + cbToBlue[cb]];
    }

    private static int ToFixed(float value)
    {
        // Adding 0.5 before truncation rounds non-negative values to the nearest integer, so 1.402
        // becomes 91881.
        return (int)(value * 65536f + 0.5);
    }

    private static int Scale(int value, float low, float high, float range)
    {
        // low is truncated to int before it is subtracted, while the divisor keeps the float
        // difference.
        float scaled = (float)(value - (int)low) * range;
        float divisor;
        // If the reference range truncates to zero width, the divisor 1 is used so there is no
        // division by zero.
        if ((int)(high - low) == 0)
        {
            divisor = 1f;
        }
        else
        {
            divisor = high - low;
        }
        return (int)(scaled / divisor);
    }

    private static int Clamp(int value, int min, int max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }

    private static int Min(int value, int max)
    {
        if (value > max)
        {
            return max;
        }
        return value;
    }
}
