namespace WelriTec
{
    /// <summary>
    /// Horizontal position of an object.
    /// </summary>
    public enum HorizontalPosition
    {
        /// <summary>
        /// No absolute horizontal positioning.
        /// </summary>
        None = 0,
        /// <summary>
        /// Positioned at the left.
        /// </summary>
        Left = 1,
        /// <summary>
        /// Positioned at the center.
        /// </summary>
        Center = 2,
        /// <summary>
        /// Positioned at the right.
        /// </summary>
        Right = 3,
        /// <summary>
        /// Positioned inside.
        /// </summary>
        Inside = 4,
        /// <summary>
        /// Positioned outside.
        /// </summary>
        Outside = 5,
        /// <summary>
        /// Inline position.
        /// </summary>
        Inline = -1,
        /// <summary>
        /// Default value.
        /// </summary>
        Default = 0,
    }
}
