namespace WelriTec
{
    /// <summary>
    /// Wrap mode of a shape.
    /// </summary>
    public enum WrapMode
    {
        /// <summary>
        /// Wraps around the object's bounding box.
        /// </summary>
        Square,
        /// <summary>
        /// Wraps around a polygon as defined by the wrap polygon data.
        /// </summary>
        ByPoints,
        /// <summary>
        /// No wrapping should occur in this case.
        /// </summary>
        None,
        /// <summary>
        /// Top and bottom wrap
        /// </summary>
        TopBottom,
        /// <summary>
        /// Wraps through the object.
        /// </summary>
        Through,
        /// <summary>
        /// Behave as a picture. 
        /// </summary>
        Inline,
    }
}
