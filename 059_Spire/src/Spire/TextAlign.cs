namespace Spire
{
    /// <summary>
    /// 字串的对齐方式
    /// </summary>
    public enum TextAlign
    {
        /// <summary>
        /// 靠左对齐
        /// </summary>
        Left,
        /// <summary>
        /// 靠右对齐
        /// </summary>
        Right,
        /// <summary>
        /// 居中
        /// </summary>
        Center,
        /// <summary>
        /// 段落对齐
        /// </summary>
        Justify
    }
}
