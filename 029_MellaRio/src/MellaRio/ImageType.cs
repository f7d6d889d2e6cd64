namespace MellaRio
{
    /// <summary>
    /// 图片类型
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// 内存图像
        /// </summary>
        Bitmap = 0,
        /// <summary>
        /// 逻辑图像
        /// </summary>
        Metafile = 1
    }
}
