namespace MellaRio
{
    /// <summary>
    /// 布局模式
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// Edge is 0 and is the default.
        /// </summary>
        Edge,
        Factor
    }
}
