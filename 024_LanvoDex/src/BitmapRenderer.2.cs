/*
 * Shades a bitmap into packed ARGB pixels in which every pixel shares one colour derived from the
 * pattern's component range and only the alpha varies. RenderBitmap first copies the source pixels
 * into DestPixels, then overwrites them row by row along one of three paths. The paths are a
 * directional ExtendedColorSource with per-pixel weights, another directional source with one
 * fixed light vector, and a non-directional source evaluated row by row. Each path raises a dot
 * product to argGammaFactor, scales it by intensity and clamps it to 0..255.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 0414

internal class BitmapRenderer
{
    private Bitmap mDest;
    private double argMin;
    private double argbRange;
    private double gamFactor;
    private double argGammaFactor;
    private ColorSource patternFunction;
    private Rectangle mDestRect;
    private bool reCenter_;

    /// <summary>
    /// argbMin and argbMax are kept as the horizontal and vertical sampling steps, expoent scales
    /// the intensity and gammaFactor becomes the shading exponent.
    /// </summary>
    public BitmapRenderer(Bitmap destImage, Rectangle destRect,
          double expoent, double gammaFactor,
          ColorSource function, double argbMin, double argbMax, bool reCenter)
    {
        mDest = destImage;
        mDestRect = destRect;
        argMin = argbMin;
        gamFactor = expoent; argGammaFactor = gammaFactor;
        patternFunction = function;
        argbRange = argbMax;
        reCenter_ = reCenter;
    }

    public void RenderBitmap(Bitmap b)
    {
        float[] colorRange = patternFunction.GetComponentRange(reCenter_);
        int image_width = b.Width;
        int image_height = b.Height;
        double stepX = argMin;
        double stepY = argbRange;
        int start_x = 0;
        int start_y = 0;
        // Filled row-major as y * width + x; the shading loops later overwrite it in the same
        // order through inIndex.
        int[] DestPixels = new int[image_width * image_height];

        // Copy the source pixels.
        for (int y = 0; y < image_height; y++)
        {
            for (int x = 0; x < image_width; x++)
            {
                DestPixels[y * image_width + x] = BitmapPixels.ColorToHex(b.GetPixel(x, y));
            }
        }

        // Always zero because image_width is taken from b.Width, so inIndex advances exactly one
        // row per row.
        int rowadjust = b.Width - image_width;
        int inIndex = 0;
        double startX = stepX * start_x;
        double startY = stepY * start_y;

        // The brightest component decides the scale of the base colour.
        double maxComponent = colorRange[0] > colorRange[1] ? colorRange[0] : colorRange[1];
        maxComponent = maxComponent > colorRange[2] ? maxComponent : colorRange[2];
        // The brightest component is stretched to 255 and the others keep their ratio: range {0.5,
        // 0.25, 0.1} gives scale 510 and packed RGB 0xFF8033 (255, 128, 51).
        double scale = 255d / maxComponent;
        int rgb = (int)(colorRange[0] * scale + 0.5);
        int component = (int)(colorRange[1] * scale + 0.5);
        rgb = rgb << 8 | component;
        component = (int)(colorRange[2] * scale + 0.5);
        rgb = rgb << 8 | component;
        // Peak alpha before clamping; with maxComponent 0.5 and expoent 1 it is 127.5, so a
        // full-strength pixel rounds to 128.
        double intensity = maxComponent * (255d * gamFactor);

        // One zero-filled three-element vector per pixel, handed to Evaluate one row at a time.
        float[][][] normals = new float[image_height][][];
        for (int row = 0; row < image_height; row++)
        {
            normals[row] = new float[image_width][];
            for (int col = 0; col < image_width; col++)
            {
                normals[row][col] = new float[3];
            }
        }

        int alpha;
        if (patternFunction.IsDirectional())
        {
            if (patternFunction is ExtendedColorSource)
            {
                ExtendedColorSource extended = (ExtendedColorSource)patternFunction;
                float[][] directions = new float[image_width][];
                for (int y = 0; y < image_height; y++)
                {
                    float[][] rowNormals = normals[y];
                    extended.Evaluate((float)startX, (float)(startY + y * stepY), (float)stepX, image_width, rowNormals, directions);
                    for (int x = 0; x < image_width; x++)
                    {
                        float[] normal = rowNormals[x];
                        float[] direction = directions[x];
                        // The fourth direction component is a weight; a weight of 0 skips shading
                        // and makes the pixel fully transparent.
                        double weight = direction[3];
                        if (weight != 0d)
                        {
                            // Raising z by 1 before measuring biases the direction toward +z;
                            // length is the magnitude after that shift.
                            direction[2]++;
                            float length = direction[0] * direction[0] + direction[1] * direction[1] + direction[2] * direction[2];
                            length = (float)Math.Sqrt((double)length);
                            double dot = normal[0] * direction[0] + normal[1] * direction[1] + normal[2] * direction[2];
                            weight *= Math.Pow(dot / length, argGammaFactor);
                            // Rounded to nearest and clamped, so a negative or overlarge product
                            // still yields a valid alpha byte.
                            alpha = (int)(intensity * weight + 0.5);
                            if (alpha < 0)
                                alpha = 0;
                            else if (alpha > 255)
                                alpha = 255;
                        }
                        else
                        {
                            alpha = 0;
                        }
                        // Alpha goes in the top byte above the shared RGB, e.g. alpha 128 with
                        // 0xFF8033 gives 0x80FF8033.
                        DestPixels[inIndex++] = alpha << 24 | rgb;
                    }
                    inIndex += rowadjust;
                }
            }
            else
            {
                float[] light = new float[3];
                // One light vector is evaluated at the origin and reused for every pixel; after z
                // is raised by 1 it is normalised, so (0, 0, 0) becomes (0, 0, 1).
                patternFunction.Evaluate(0f, 0f, 0f, light);
                light[2]++;
                float norm = (float)Math.Sqrt((double)(light[0] * light[0] + light[1] * light[1] + light[2] * light[2]));
                if (norm > 0f)
                {
                    light[0] /= norm;
                    light[1] /= norm;
                    light[2] /= norm;
                }
                for (int y = 0; y < image_height; y++)
                {
                    float[][] rowNormals = normals[y];
                    for (int x = 0; x < image_width; x++)
                    {
                        float[] normal = rowNormals[x];
                        alpha = (int)(intensity * Math.Pow((double)(normal[0] * light[0] + normal[1] * light[1] + normal[2] * light[2]), argGammaFactor) + 0.5);
                        if (alpha < 0)
                            alpha = 0;
                        else if (alpha > 255)
                            alpha = 255;
                        DestPixels[inIndex++] = alpha << 24 | rgb;
                    }
                    inIndex += rowadjust;
                }
            }
        }
        else
        {
            float[][] directions = new float[image_width][];
            for (int x = 0; x < image_width; x++)
            {
                directions[x] = new float[4];
            }
            for (int y = 0; y < image_height; y++)
            {
                float[][] rowNormals = normals[y];
                for (int x = 0; x < image_width; x++)
                {
                    // Each row's normal slots are replaced with fresh four-element arrays before
                    // Evaluate is called for that row.
                    rowNormals[x] = new float[4];
                }
                patternFunction.Evaluate((float)startX, (float)(startY + y * stepY), (float)stepX, image_width, rowNormals, directions);
                for (int x = 0; x < image_width; x++)
                {
                    float[] normal = rowNormals[x];
                    float[] direction = directions[x];
                    direction[2]++;
                    float length = direction[0] * direction[0] + direction[1] * direction[1] + direction[2] * direction[2];
                    length = (float)Math.Sqrt((double)length);
                    double dot = normal[0] * direction[0] + normal[1] * direction[1] + normal[2] * direction[2];
                    // Unlike the extended path there is no weight check here, so every pixel is
                    // shaded by the same formula.
                    float shade = (float)Math.Pow(dot / length, argGammaFactor);
                    alpha = (int)(intensity * shade + 0.5);
                    if (alpha < 0)
                        alpha = 0;
                    else if (alpha > 255)
                        alpha = 255;
                    DestPixels[inIndex++] = alpha << 24 | rgb;
                }
                inIndex += rowadjust;
            }
        }
    }
}
