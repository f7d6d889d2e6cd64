namespace Spire
{
    /// <summary>
    /// 填充的渐变式样
    /// </summary>
    public enum GradientStyle
    {
        /// <summary>
        /// 为一个形状提供纯色填充
        /// </summary>
        Solid,
        /// <summary>
        /// 为一个形状提供水平的线性渐变填充
        /// </summary>
        Horizontal,
        /// <summary>
        /// 在水平渐变中要求在3个标记点之间插值，而不是2个
        /// </summary>
        Horizontal2,
        /// <summary>
        /// 为一个形状提供垂直的线性渐变填充
        /// </summary>
        Vertical,
        /// <summary>
        /// 在垂直渐变中要求在3个标记点之间插值，而不是2个
        /// </summary>
        Vertical2,
        /// <summary>
        /// 为一个形状提供放射状渐变填充
        /// </summary>
        Radial
    }
}
