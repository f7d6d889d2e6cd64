namespace MellaRio
{
    /// <summary>
    /// Line (0) is the default.
    /// </summary>
    public enum LineShapeType
    {
        /// <summary>
        /// 直线
        /// </summary>
        Line = 0,
        /// <summary>
        /// 折线
        /// </summary>
        ElbowLine = 1,
        /// <summary>
        /// 曲线
        /// </summary>
        CurveLine = 2
    }
}
