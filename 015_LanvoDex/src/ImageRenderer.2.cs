/*
 * Computes a packed ARGB value for every pixel of the given image. The RGB part is one fixed
 * colour, scaled so that its strongest channel becomes 255. The alpha comes from a lighting term:
 * the dot product of a per-pixel normal with a direction vector, raised to exponent and scaled by
 * intensity. The colour model chooses the path: a disabled model blends each row, a GridSampler
 * blends each row and adds a weight, and any other model uses one fixed light direction. The
 * constructor only stores its settings, and Render then reads them.
 */
using System;
using System.Drawing;

internal class ImageRenderer
{
    private const float RoundingOffset = 0.5f;
    private Bitmap bitmap;
    private double stepXValue;
    private double stepYValue;
    private double intensity;
    private double exponent;
    private ColorBase colorModel;
    private Rectangle bounds;
    private bool useAlternate;

    public ImageRenderer(Bitmap bitmap, Rectangle bounds, double intensity, double exponent, ColorBase colorModel, double stepX, double stepY, bool useAlternate)
    {
        this.bitmap = bitmap;
        this.bounds = bounds;
        stepXValue = stepX;
        this.intensity = intensity;
        this.exponent = exponent;
        this.colorModel = colorModel;
        stepYValue = stepY;
        this.useAlternate = useAlternate;
    }

    public void Render(Bitmap image)
    {
        // Only the first three components are read, and they fix the RGB shared by every pixel.
        float[] color = colorModel.GetComponents(useAlternate);
        int width = image.Width;
        int height = image.Height;
        double stepX = stepXValue;
        double stepY = stepYValue;
        int originX = 0;
        int originY = 0;
        // The array is first filled from the image's pixels through GetPixel. Each branch then
        // overwrites it from index 0 in row order.
        int[] pixels = new int[width * height];
        int row;
        int col;
        for (row = 0; row < height; row++)
        {
            for (col = 0; col < width; col++)
            {
                pixels[row * width + col] = ColorConverter2.ToArgb(image.GetPixel(col, row));
            }
        }

        int stride = image.Width;
        // The stride equals the width here, so skip is 0 and index advances exactly once per
        // pixel.
        int skip = stride - width;
        int index = 0;
        int alpha = 0;
        double offsetX = stepX * originX;
        double offsetY = stepY * originY;
        float length = 0f;
        int rgb;
        int component;
        // This scales the colour so its largest channel maps to 255. For (0.5, 0.25, 0), max is
        // 0.5 and scale is 510, which gives red 255, green 128 (127.5 rounded up by the +0.5) and
        // blue 0, packed as 0xFF8000.
        float largest = color[0] > color[1] ? color[0] : color[1];
        double max = largest > color[2] ? largest : color[2];
        double scale = 255d / max;
        rgb = (int)(color[0] * scale + 0.5);
        component = (int)(color[1] * scale + 0.5);
        rgb = rgb << 8 | component;
        component = (int)(color[2] * scale + 0.5);
        rgb = rgb << 8 | component;
        // max is reused as the alpha ceiling: largest channel × 255 × intensity. For example, 0.5
        // × 255 × 2 = 255.
        max *= 255d * intensity;

        // Holds one zero-filled 3-component vector per pixel, indexed [row][column].
        float[][][] normals = new float[height][][];
        int y = 0;
        int x;
        while (y < height)
        {
            normals[y] = new float[width][];
            x = 0;
            while (x < width)
            {
                normals[y][x] = new float[3];
                x++;
            }

            y++;
        }

        int line;
        float[][] rowNormals;
        float[] normal;
        if (!colorModel.IsEnabled())
        {
            float[][] results = new float[width][];
            int k = 0;
            while (k < width)
            {
                results[k] = new float[4];
                k++;
            }

            line = 0;
            while (line < height)
            {
                rowNormals = normals[line];
                k = 0;
                while (k < width)
                {
                    // In this path each row's vectors are replaced by fresh 4-component arrays
                    // before Blend receives them.
                    rowNormals[k] = new float[4];
                    k++;
                }

                // Row y is offsetY + line × stepY, and stepX is the x increment across the width
                // samples.
                colorModel.Blend((float)offsetX, (float)(offsetY + line * stepY), (float)stepX, width, rowNormals, results);
                col = 0;
                while (col < width)
                {
                    normal = rowNormals[col];
                    float[] result = results[col];
                    // Adding 1 to z turns a zero vector into (0,0,1), so the length is not zero in
                    // that case.
                    result[2]++;
                    length = (result[0] * result[0]) + (result[1] * result[1]) + (result[2] * result[2]);
                    length = (float)Math.Sqrt(length);
                    double dot = (normal[0] * result[0]) + (normal[1] * result[1]) + (normal[2] * result[2]);
                    // The dot product is divided only by the blended vector's length and then
                    // raised to exponent.
                    length = (float)Math.Pow(dot / length, exponent);
                    alpha = (int)((max * length) + 0.5);
                    // Any bit set above the low eight means alpha lies outside 0..255. Negative
                    // values clamp to 0 and larger ones to 255, so 300 becomes 255.
                    if ((alpha & ~0xFF) != 0)
                    {
                        alpha = alpha < 0 ? 0 : 255;
                    }
                    // Alpha goes in the top byte, above the shared 24-bit RGB.
                    pixels[index++] = (alpha << 24) | rgb;
                    col++;
                }

                index += skip;
                line++;
            }

            return;
        }

        object model = colorModel;
        if (model is GridSampler)
        {
            GridSampler sampler = (GridSampler)model;
            float[][] samples = new float[width][];
            line = 0;
            while (line < height)
            {
                rowNormals = normals[line];
                sampler.Blend((float)offsetX, (float)(offsetY + line * stepY), (float)stepX, width, rowNormals, samples);
                col = 0;
                while (col < width)
                {
                    normal = rowNormals[col];
                    float[] sample = samples[col];
                    double weight = sample[3];
                    // A zero weight gives a fully transparent pixel, and the lighting term is not
                    // computed.
                    if (weight != 0d)
                    {
                        sample[2]++;
                        length = (sample[0] * sample[0]) + (sample[1] * sample[1]) + (sample[2] * sample[2]);
                        length = (float)Math.Sqrt(Convert.ToDouble(length));
                        double dot = (normal[0] * sample[0]) + (normal[1] * sample[1]) + (normal[2] * sample[2]);
                        weight *= Math.Pow(dot / length, exponent);
                        alpha = (int)((max * weight) + 0.5);
                        if ((alpha & ~0xFF) != 0)
                        {
                            alpha = alpha < 0 ? 0 : 255;
                        }
                    }
                    else
                    {
                        alpha = 0;
                    }
                    pixels[index++] = (alpha << 24) | rgb;
                    col++;
                }

                index += skip;
                line++;
            }

            return;
        }

        float[] light = new float[3];
        // The light direction is sampled once, at the origin, and then used for every pixel.
        colorModel.Fill(0f, 0f, 0f, light);
        light[2]++;
        length = (float)Math.Sqrt((light[0] * light[0]) + (light[1] * light[1]) + (light[2] * light[2]));
        // The check avoids dividing by zero. The +1 on z already makes a zero sample into (0,0,1).
        if (length > 0f)
        {
            light[0] /= length;
            light[1] /= length;
            light[2] /= length;
        }

        line = 0;
        while (line < height)
        {
            rowNormals = normals[line];
            col = 0;
            while (col < width)
            {
                normal = rowNormals[col];
                alpha = (int)((max * Math.Pow(normal[0] * light[0] + normal[1] * light[1] + normal[2] * light[2], exponent)) + 0.5);
                if ((alpha & ~0xFF) != 0)
                {
                    alpha = alpha < 0 ? 0 : 255;
                }
                pixels[index++] = (alpha << 24) | rgb;
                col++;
            }

            index += skip;
            line++;
        }
    }
}
