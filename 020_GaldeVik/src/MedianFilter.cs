/*
 * Replaces each interior pixel of a grayscale image with the median of its 3 by 3 neighbourhood.
 * It writes into a fresh buffer so every window reads unfiltered values, then stores that buffer
 * back into the same image and returns it.
 */
using System;

internal class MedianFilter : IFilter
{
    const int KernelSize = 3;
    public MedianFilter() { }
    public GrayscaleImage Apply(GrayscaleImage image)
    {
        return Filter(image);
    }
    GrayscaleImage IFilter.Apply(GrayscaleImage image)
    {
        return Apply(image);
    }
    GrayscaleImage Filter(GrayscaleImage image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("");
        }
        byte[] result = new byte[image.GetGrayPixels().Length];
        int startX = 0;
        int startY = 0;
        int endX = startX + image.Width();
        int endY = startY + image.Height();
        byte[] window = new byte[9];
        int stride = image.Width();
        int height = image.Height();
        byte[] pixels = image.GetGrayPixels();
        // The bounds are clamped so every window stays inside the image. The outermost rows and
        // columns are never written and come out as 0, and an image under 3 pixels wide or high
        // becomes all 0.
        if (startX < 1)
        {
            startX = 1;
        }
        if (startY < 1)
        {
            startY = 1;
        }
        if (endX >= stride)
        {
            endX = stride - 1;
        }
        if (endY >= height)
        {
            endY = height - 1;
        }
        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                int left = x - 1;
                int top = y - 1;
                int right = x + 1;
                int bottom = y + 1;
                window[0] = pixels[top * stride + left];
                window[1] = pixels[top * stride + x];
                window[2] = pixels[top * stride + right];
                window[3] = pixels[y * stride + left];
                window[4] = pixels[y * stride + x];
                window[5] = pixels[y * stride + right];
                window[6] = pixels[bottom * stride + left];
                window[7] = pixels[bottom * stride + x];
                window[8] = pixels[bottom * stride + right];
                // After the nine values are sorted, index 4 holds the median:
                // 10,200,30,40,50,60,70,80,90 sorts to 10,30,40,50,60,70,80,90,200 and yields 60.
                Array.Sort<byte>(window, 0, window.Length);
                result[y * stride + x] = window[4];
            }
        }
        image.SetGrayPixels(result);
        return image;
    }
}
