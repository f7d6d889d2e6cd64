using System.Drawing;
using   System.Drawing.Imaging;

internal class BitmapPixelAccess
{
    /// <summary>
    /// 获取指定位置的像素值
    /// </summary>
    /// <param name="image">图像</param>
    /// <param name="index">当前位置</param>
    /// <returns>新颜色</returns>
    internal static Color GetPixelAt(Bitmap image, long index)
    {
        // Row and column both come from index divided by Width, rounded with decimal Math.Round's
        // default to-even rule; for Width 10 and index 25, 2.5 rounds to 2, giving row 8 and col
        // 2, read as GetPixel(8, 2).
        int row = image.Width - System.Convert.ToInt32(System.Math.Round((decimal)index / (decimal)image.Width, 0));
        int col = System.Convert.ToInt32(System.Math.Round((decimal)index / (decimal)image.Width, 0));
        if (row < image.Width && col < image.Height)
        {
            return image.GetPixel(row, col);
        }

        // Gray is returned whenever row reaches Width or col reaches Height.
        return Color.Gray;
    }

    internal static void SetPixelAt(ref Bitmap image, long index, Color color)
    {
        // Uses the same index mapping as GetPixelAt, so both methods address the same pixel for a
        // given index.
        int row = image.Width - System.Convert.ToInt32(System.Math.Round((decimal)index / (decimal)image.Width,0));
        int col = System.Convert.ToInt32(System.Math.Round((decimal)index / (decimal)image.Width, 0));
        // An index outside the bounds leaves the image unchanged.
        if (row < image.Width && col < image.Height)
        {
            image.SetPixel(row, col, color);
        }
    }

    /// <summary>
    /// 将颜色转化为十进制
    /// </summary>
    /// <param name="color">颜色值</param>
    /// <returns>十进制值</returns>
    internal static int ColorToHex(Color color)
    {
        // Alpha is dropped; R=1, G=2, B=3 gives "010203", parsed as 66051.
        string hax = string.Format("{0:x2}", color.R)+ string.Format("{0:x2}", color.G)+ string.Format("{0:x2}", color.B);
        return int.Parse(hax, System.Globalization.NumberStyles.HexNumber); 
    }

    /// <summary>
    /// 将图像转化为数组
    /// </summary>
    /// <param name="image">图像</param>
    /// <returns>数组</returns>
    internal static int[] ToPixelArray(Bitmap image)
    {
        int[] bmpArrat = new int[image.Width * image.Height];
        for (int y = 0; y < image.Height; y++)
        {
            for (int x = 0; x < image.Width; x++)
            {
                // The row-major index goes through GetPixelAt's mapping rather than reading (x, y)
                // directly.
                long index = (y * image.Width + x);
                bmpArrat[index] = ColorToHex(GetPixelAt(image, index));
            }
        }

        return bmpArrat;
    }
}
