namespace MellaRio
{
    /// <summary>
    /// 指定移动的行或列的方向类型
    /// </summary>
    public enum MoveDirectionType
    {
        /// <summary>
        /// 左移动
        /// </summary>
        Left = 0,
        /// <summary>
        /// 上移动
        /// </summary>
        Up = 1,
        /// <summary>
        /// None is 2. The default, 0, is Left, not None.
        /// </summary>
        None = 2
    }
}
