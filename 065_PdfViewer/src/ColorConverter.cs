/*
 * Converts 8-bit CIE Lab values to XYZ, and XYZ to integer RGB, using ColorConverter's per-channel
 * lookup curves. Configure must run first: it stores the profile and white point and fills the
 * three curves and step sizes. LabToXyz relies on that white point. XyzToRgb multiplies XYZ by the
 * profile's 3x3 matrix, clips each channel, and reads the curve entry at the resulting index.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Resources;

// Converts CIE Lab and CIE XYZ colour values to RGB using the curves of a colour profile
internal class ColorConverter
{
    /// <summary>
    /// The curve arrays hold 1501 entries, indices 0 to 1500, so this value must stay in step with
    /// their size.
    /// </summary>
    public const int DefaultSampleCount = 1500;

    private int sampleCount;
    private float redStep;
    private float greenStep;
    private float blueStep;
    private float whitePointX;
    private float whitePointY;
    private float whitePointZ;
    private ColorProfile profile;

    public void Configure(ColorProfile colorProfile, float[] whitePoint)
    {
        double y;


        this.sampleCount = DefaultSampleCount;
        this.profile = colorProfile;
        // Each curve entry i equals the channel cap times (i/1500) raised to 1/ᜊ; for example, i =
        // 1500 gives exactly the cap.
        y = ((double)(1.0 / this.profile.ᜊ));

        // The step splits the clip range into sampleCount slices so XyzToRgb can turn a clipped
        // value into an index.
        redStep = ((this.profile.ᜁ - this.profile.ᜇ) / this.sampleCount);

        for (int i = 0; i <= this.sampleCount; i += 1)
        {
            redCurve[i] = this.profile.ᜄ * (float)Math.Pow(((double)(i) / ((double)(this.sampleCount))), y);
        }
        y = ((double)(1.0 / this.profile.ᜋ));



        this.greenStep = ((this.profile.ᜂ - this.profile.ᜈ) / this.sampleCount);

        for (int i = 0; i <= this.sampleCount; i += 1)
        {
            greenCurve[i] = this.profile.ᜅ * (float)Math.Pow(((double)(i) / ((double)(this.sampleCount))), y);
        }
        y = ((double)(1.0 / this.profile.ᜌ));
        blueStep = ((this.profile.ᜃ - this.profile.ᜉ) / this.sampleCount);

        for (int i = 0; i <= this.sampleCount; i += 1)
        {
            blueCurve[i] = this.profile.ᜆ * (float)Math.Pow(((double)(i) / ((double)(this.sampleCount))), y);
        }
        // The white point array needs at least three entries, read in X, Y, Z order.
        whitePointX = whitePoint[0];
        whitePointY = whitePoint[1];
        this.whitePointZ = whitePoint[2];
    }

    // Used to convert CIE Lab to CIE XYZ
    public void LabToXyz(int lightness, int aStar, int bStar, out float X, out float Y, out float Z)
    {
        float fy;
        float fx, fz, l;

        // This scales lightness from 0 to 255 into 0 to 100; for example, 255 gives l = 100, so fy
        // = 1 and Y equals the white point Y.
        l = lightness * 100.0f / 255.0f;

        // Below this threshold the linear segment is used instead of the cube; 0.13793103 is
        // 16/116.
        if (l < 8.856f)
        {
            Y = l * whitePointY / 903.292f;
            fy = 7.787f * (Y / whitePointY) + 0.13793103f;
        }
        else
        {
            fy = (l + 16f) / 116f;
            Y = whitePointY * fy * fy * fy;
        }

        // X and Z both derive from fy, so Y must be settled first.
        fx = aStar / 500f + fy;
        if (fx < 0.2069f)
        {
            X = whitePointX * (fx - 0.13793f) / 7.787f;
        }
        else
        {
            X = whitePointX * fx * fx * fx;
        }

        fz = fy - bStar / 200f;
        if (fz < 0.2069f)
        {
            Z = this.whitePointZ * (fz - 0.13793f) / 7.787f;
        }
        else
        {
            Z = this.whitePointZ * fz * fz * fz;
        }
    }

    // Used to convert CIE XYZ to RGB
    public void XyzToRgb(float X, float Y, float Z, out int red, out int green, out int blue)
    {
        int ix, iy, iz;
        float tmp_x, tmp_y, tmp_z;
        tmp_x = profile.ᜀ[0][0] * X + profile.ᜀ[0][1] * Y + profile.ᜀ[0][2] * Z;
        tmp_y = profile.ᜀ[1][0] * X + profile.ᜀ[1][1] * Y + profile.ᜀ[1][2] * Z;
        tmp_z = profile.ᜀ[2][0] * X + profile.ᜀ[2][1] * Y + profile.ᜀ[2][2] * Z;

        // Clipping
        tmp_x = Math.Max(tmp_x, profile.ᜇ);
        tmp_y = Math.Max(tmp_y, profile.ᜈ);
        tmp_z = Math.Max(tmp_z, profile.ᜉ);
        tmp_x = Math.Min(tmp_x, profile.ᜁ);
        tmp_y = Math.Min(tmp_y, profile.ᜂ);
        tmp_z = Math.Min(tmp_z, profile.ᜃ);

        // Calculate the index into the curve lookup table
        ix = (int)((tmp_x - profile.ᜇ) / redStep);
        // Float rounding at the upper clip bound can push the index just past 1500, so it is
        // capped here.
        ix = Math.Min(ix, sampleCount); // Make sure we don't have a overflow
        red = LRound(redCurve[ix]);

        iy = (int)((tmp_y - profile.ᜈ) / greenStep);
        iy = Math.Min(iy, sampleCount);
        green = LRound(greenCurve[iy]);

        iz = (int)((tmp_z - profile.ᜉ) / blueStep);
        iz = Math.Min(iz, sampleCount); 
        blue = LRound(blueCurve[iz]);

        // Final safety clip to make sure we get a value where we want it
        red = Math.Min(red, profile.ᜄ);
        // The result can never exceed the same caps that scale the curves.
        green = Math.Min(green, profile.ᜅ);
        blue = Math.Min(blue, profile.ᜆ);
    }

    #region PRIVATE METHODS

 
    /// <summary>
    /// Rounds half away from zero, for example 2.5 to 3 and -2.5 to -3. Zero takes the negative
    /// branch, and -0.5 truncates back to 0.
    /// </summary>
    private static int LRound(float a)
    {
        int i;
        if (a > 0)
        {
            i = 0;
        }
        else
        {
            i = 1;
        }
        double b;
        if (i == 1)
        {
            b = ((double)(a - 0.5));
        }
        else
        {
            b = ((double)(a + 0.5));
        }

        return ((int)(b));
    }
    private float[] redCurve = new float[1501];
    private float[] greenCurve = new float[1501];
    private float[] blueCurve = new float[1501];
    #endregion
}
