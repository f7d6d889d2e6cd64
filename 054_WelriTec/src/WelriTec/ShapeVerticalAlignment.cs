namespace WelriTec
{
    /// <summary>
    /// Vertical alignment of a shape.
    /// </summary>
    public enum ShapeVerticalAlignment
    {
        /// <summary>
        /// The object's YPosition value shall be ignored.
        /// </summary>
        Inline = -1,
        /// <summary>
        /// No absolute vertical positioning of an object should occur. 
        /// </summary>
        None,
        /// <summary>
        /// The object is positioned with its vertical topmost edge aligned with the
        /// relative parent container’s topmost edge. 
        /// </summary>
        Top,
        /// <summary>
        /// The object is positioned with its vertical center aligned with the relative
        /// parent container’s vertical center. 
        /// </summary>
        Center,
        /// <summary>
        /// The object is positioned with its vertical bottommost edge aligned with the
        /// relative parent container’s bottommost edge. 
        /// </summary>
        Bottom,
        /// <summary>
        /// The object is positioned with its topmost edge aligned with the relative parent
        /// container’s bottommost edge. 
        /// </summary>
        Inside,
        /// <summary>
        /// The object is positioned with its bottommost edge aligned with the relative
        /// parent container’s topmost edge. 
        /// </summary>
        Outside,
        /// <summary>
        /// Default value.
        /// </summary>
        Default = 0,
    }
}
