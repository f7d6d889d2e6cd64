namespace MellaRio
{
    /// <summary>
    /// 指定的图例的位置类型
    /// </summary>
    public enum LegendPositionType
    {
        /// <summary>
        /// Values 0 to 4 follow the order of LegendPosition2007. NotDocked is 7, which leaves 5 and
        /// 6 unused.
        /// </summary>
        Bottom = 0,
        Corner = 1,
        Top = 2,
        Right = 3,
        Left = 4,
        /// <summary>
        /// 不停靠
        /// </summary>
        NotDocked = 7
    }
}
