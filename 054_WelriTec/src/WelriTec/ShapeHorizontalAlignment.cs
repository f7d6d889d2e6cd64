namespace WelriTec
{
    /// <summary>
    /// Horizontal alignment of a shape.
    /// </summary>
    public enum ShapeHorizontalAlignment
    {
        /// <summary>
        /// No absolute horizontal positioning of an object should occur.
        /// </summary>
        None,
        /// <summary>
        /// The object is positioned with its “leftmost” edge aligned with the relative
        /// parent container’s leftmost edge. 
        /// </summary>
        Left,
        /// <summary>
        /// The object is positioned with its horizontal center aligned with the relative
        /// parent container’s horizontal center. 
        /// </summary>
        Center,
        /// <summary>
        /// The object is positioned with its “rightmost” edge aligned with the relative
        /// parent container’s rightmost edge. 
        /// </summary>
        Right,
        /// <summary>
        /// The object is positioned with its “leftmost” edge aligned with the relative
        /// parent container’s “rightmost” edge. 
        /// </summary>
        Inside,
        /// <summary>
        /// The object is positioned with its “rightmost” edge aligned with the relative
        /// parent container’s “leftmost” edge. 
        /// </summary>
        Outside,
        /// <summary>
        /// Default value.
        /// </summary>
        Default = 0,
    }
}
