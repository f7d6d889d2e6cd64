namespace MellaRio
{
    /// <summary>
    /// Top and Bottom pick the largest or smallest entries rather than sorting, yet they share this
    /// enum with the two sort directions.
    /// </summary>
    public enum OrderBy
    {
        /// <summary>
        /// 升序。
        /// </summary>
        Ascending,
        /// <summary>
        /// 降序。
        /// </summary>
        Descending,
        /// <summary>
        /// 最大的前几个。
        /// </summary>
        Top,
        /// <summary>
        /// 最小的前几个。
        /// </summary>
        Bottom
    }
}
