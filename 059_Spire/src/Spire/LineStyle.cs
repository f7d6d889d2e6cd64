namespace Spire
{
    /// <summary>
    /// 线条式样
    /// </summary>
    public enum LineStyle
    {
        /// <summary>
        /// 实线
        /// </summary>
        Solid,
        /// <summary>
        /// 虚线
        /// </summary>
        Dash,
        /// <summary>
        /// 点线
        /// </summary>
        Dot,
        /// <summary>
        /// 交替虚点线
        /// </summary>
        DashDot,
        /// <summary>
        /// 连续虚虚点线
        /// </summary>
        DashDotDot
    }
}
