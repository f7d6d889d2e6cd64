namespace WelriTec
{
    /// <summary>
    /// Layout type;
    /// </summary>
    public enum LayoutType
    {
            /// <summary>
            /// Fixed width;
            /// </summary>
            Fixed,
            /// <summary>
            /// AutoFit with contents;
            /// </summary>
            AutoFit,
    }
}
