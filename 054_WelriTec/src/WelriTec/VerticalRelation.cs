namespace WelriTec
{
    /// <summary>
    /// Used to specify the vertical anchor of an object.
    /// </summary>
    public enum VerticalRelation
    {
            /// <summary>
            /// The vertical position is relative to the margin.
            /// </summary>
            Margin,
            /// <summary>
            /// The vertical position is relative to the page.
            /// </summary>
            Page,
            /// <summary>
            /// The vertical position is relative to the paragraph.
            /// </summary>
            Paragraph,
    }
}
