/*
 * Applies a 3×3 median filter to the request's grayscale PixelBuffer within the request region. It
 * then replaces the request image with the filtered buffer and sets a stage value. Invoke only
 * forwards to ApplyFilter. If the image is not a PixelBuffer, nothing changes.
 */
using System;
using System.Drawing;
using GaldeVik.WebUI;

internal class MedianFilter4 : AsyncOperation
{
    /// <summary>
    /// Key passed to BarCodeHtmlHelper.DecodeString when setting the stage.
    /// </summary>
    private const int StageKey = 3;

    internal MedianFilter4()
    {
    }

    internal override void Invoke(ScanRequest request)
    {
        this.ApplyFilter(request);
    }

    internal void ApplyFilter(ScanRequest request)
    {
        PixelBuffer source = request.GetImage() as PixelBuffer;
        if (source == null)
        {
            return;
        }
        // The new buffer starts zeroed, so every pixel outside the filtered area, including the
        // one-pixel image border, becomes 0.
        byte[] result = new byte[source.GetPixels().Length];
        Rectangle rectangle = request.GetRegion();
        int left = rectangle.Left;
        Rectangle rectangle2 = request.GetRegion();
        int top = rectangle2.Top;
        Rectangle rectangle3 = request.GetRegion();
        int right = left + rectangle3.Width;
        Rectangle rectangle4 = request.GetRegion();
        int bottom = top + rectangle4.Height;
        byte[] array = new byte[9];
        int width = request.GetWidth();
        int height = request.GetHeight();
        byte[] pixels = source.GetPixels();
        // Clamping keeps all eight neighbours inside the image; with width 100, i runs from 1 to
        // 98.
        if (left < 1)
        {
            left = 1;
        }
        if (top < 1)
        {
            top = 1;
        }
        if (right >= width)
        {
            right = width - 1;
        }
        if (bottom >= height)
        {
            bottom = height - 1;
        }
        // Loops stop before right and bottom, so those edges are not filtered.
        for (int j = top; j < bottom; j++)
        {
            for (int i = left; i < right; i++)
            {
                int num = i - 1;
                int num2 = j - 1;
                int x = i + 1;
                int y = j + 1;
                array[0] = pixels[num2 * width + num];
                array[1] = pixels[num2 * width + i];
                array[2] = pixels[num2 * width + x];
                array[3] = pixels[j * width + num];
                array[4] = pixels[j * width + i];
                array[5] = pixels[j * width + x];
                array[6] = pixels[y * width + num];
                array[7] = pixels[y * width + i];
                array[8] = pixels[y * width + x];
                // After sorting the nine samples, index 4 holds the median; e.g. eight 0s and one
                // 255 give 0, which removes isolated specks.
                Array.Sort<byte>(array, 0, array.Length);
                result[j * width + i] = array[4];
            }
        }
        request.SetImage(new PixelBuffer(result, width, height));
        request.SetStage(BarCodeHtmlHelper.DecodeString("", StageKey));
    }

    internal override AsyncOperationBase Clone()
    {
        return new MedianFilter4();
    }
}
