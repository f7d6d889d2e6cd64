/*
 * Straightens images by measuring a skew angle with HoughLineDetector and rotating the bitmap by
 * it about its centre onto a canvas enlarged to fit. Deskew and the explicit IBitmapFilter member
 * work on the whole bitmap. CropAndDeskew deskews only a rectangle and draws it back into a copy
 * of the full image, deskewing the whole image when the rectangle does not fit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary> 翻转操作 </summary>
internal sealed class BitmapRotator : IBitmapFilter
{
    /// <summary>
    /// Passed to the HoughLineDetector constructor on every angle computation; it is 144 unless the
    /// second constructor sets it.
    /// </summary>
    private int detectionParameter = 144;

    public BitmapRotator()
    {
    }

    public BitmapRotator(int detectionParameter)
    {
        this.detectionParameter = detectionParameter;
    }

    /// <summary> 计算图片旋转的角度 </summary>
    /// <param name="image"> 原始图片 </param>
    public double ComputeSkewAngle(Bitmap image)
    {
        HoughLineDetector calc;

        double angle;
        calc = new HoughLineDetector(image, detectionParameter);
        angle = calc.AveragePeakAngle();
        return angle;
    }

    /// <summary> 图片翻转 </summary>
    /// <param name="image">原始图片</param>
    public Bitmap Deskew(Bitmap image)
    {
        float angle;
        angle = (float)this.ComputeSkewAngle(image);  // 取 = 自动角度
        return Rotate(image, angle);
    }

    Bitmap IBitmapFilter.ᜀ(Bitmap image)
    {
        return this.Deskew(image);
    }

    /// <summary> 图片翻转 </summary>
    /// <param name="image"> 原始图片 </param>
    /// <param name="area"> 选取的翻转区域 </param>
    /// <returns></returns>
    public Bitmap CropAndDeskew(Bitmap image, Rectangle area)
    {
        Bitmap subImg;
        float angle;
        Bitmap newImg;
        Point orgin;
        Rectangle nleft;
        Bitmap retValue;
        if (ImageUtil.IsWithin(image, area))
        {
            subImg = image.Clone(area, image.PixelFormat);
            angle = (float)this.ComputeSkewAngle(subImg);       // 角度计算需要使用 Clone 后的图片
            newImg = Rotate(subImg, angle);
            // The rotated canvas is larger than the region, so this centred rectangle of the
            // region's size is drawn back: a 100x50 region rotated to 120x80 gives origin (10,
            // 15).
            orgin = new Point((newImg.Width - subImg.Width) / 2, (newImg.Height - subImg.Height) / 2);  // 画子图象
            nleft = new Rectangle(orgin.X, orgin.Y, subImg.Width, subImg.Height);

            // 源图片
            retValue = image.Clone(new Rectangle(new Point(0, 0), image.Size), image.PixelFormat);
            // Drawing goes into the clone, leaving the caller's bitmap as it was.
            ImageUtil.DrawRegion(ref retValue, newImg, area, nleft);
            return retValue;
        }
        float angle1 = (float)this.ComputeSkewAngle(image);  // 取 = 自动角度
        return Rotate(image, angle1);
    }

    /// <summary> 图片翻转 </summary>
    /// <param name="image">原始图片 </param>
    /// <param name="angle">角度</param>
    /// <returns>Bitmap</returns>
    private static Bitmap Rotate(Bitmap image, float angle)
    {
        // The C# remainder keeps the sign, so -370 becomes -10 and 725 becomes 5.
        angle %= 360;

        // 弧度制
        var radian = angle * Math.PI / 180;

        // 余弦和正弦
        var sinTheta = Math.Sin(radian);
        var cosTheta = Math.Cos(radian);

        // 矩阵变换后, 图片所占矩形大小
        var width = image.Width;
        var height = image.Height;
        // Bounding box of the rotated rectangle, truncated to int: 100x50 at 90 degrees gives
        // 50x100, and at 0 degrees it stays 100x50.
        var maxWidth = (int)Math.Max(Math.Abs(width * cosTheta - height * sinTheta),
            Math.Abs(width * cosTheta + height * sinTheta));

        var maxHeight = (int)Math.Max(Math.Abs(width * sinTheta - height * cosTheta),
            Math.Abs(width * sinTheta + height * cosTheta));

        // 创建新图
        var retValue = new Bitmap(maxWidth, maxHeight);
        retValue.SetResolution(image.HorizontalResolution, image.VerticalResolution);

        // 抗锯齿
        using (var graphic = Graphics.FromImage(retValue))
        {
            graphic.InterpolationMode = InterpolationMode.Bilinear;
            graphic.SmoothingMode = SmoothingMode.HighQuality;

            // 现将画布中心点调整到图片中心点，
            //  [注意：需要在画布中心点作为旋转中心的情况下调用]
            var orgin = new Point((maxWidth - width) / 2, (maxHeight - height) / 2);  // 新图象调整（逆时针旋转需要调整）
            var nleft = new Rectangle(orgin.X, orgin.Y, width, height);
            var nCenterPoint = new Point(nleft.X + nleft.Width / 2, nleft.Y + nleft.Height / 2);
            graphic.TranslateTransform(nCenterPoint.X, nCenterPoint.Y);         // 先平衡到中心点

            // GDI+ takes positive angles as clockwise on screen, so 360 - angle turns the image
            // counterclockwise by angle; the translations around it make nCenterPoint the pivot
            // instead of the canvas origin.
            graphic.RotateTransform(360f - angle);                                // 进行旋转

            graphic.TranslateTransform(-nCenterPoint.X, -nCenterPoint.Y); // 将原始坐标平移到新坐标

            graphic.DrawImage(image, nleft);

            // 重置
            graphic.ResetTransform();
            graphic.Save();
        }
        return retValue;
    }
}
