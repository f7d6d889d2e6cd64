namespace WelriTec
{
    /// <summary>
    /// Used to specify the horizontal anchor of an object.
    /// </summary>
    public enum HorizontalRelation
    {
            /// <summary>
            /// The horizontal position is relative to a column.
            /// </summary>
            Column,
            /// <summary>
            /// The horizontal position is relative to the margin.
            /// </summary>
            Margin,
            /// <summary>
            /// The horizontal position is relative to the page.
            /// </summary>
            Page,
    }
}
