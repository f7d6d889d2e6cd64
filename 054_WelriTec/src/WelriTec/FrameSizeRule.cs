namespace WelriTec
{
    /// <summary>
    /// Used to specify the row height rule of frame.
    /// </summary>
    public enum FrameSizeRule
    {
            /// <summary>
            /// The row height is determined automatically.
            /// </summary>
            Auto = 2,
            /// <summary>
            /// The row height is greater or equal than the height setting.
            /// </summary>
            AtLeast = 0,
            /// <summary>
            /// The row height is equal the height setting.
            /// </summary>
            Exact = 1,
    }
}
