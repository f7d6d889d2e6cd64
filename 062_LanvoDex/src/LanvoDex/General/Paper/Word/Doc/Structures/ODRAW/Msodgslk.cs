namespace LanvoDex.General.Paper.Word.Doc.Structures.ODRAW
{
    /// <summary>
    /// MSODGSLK Enumeration specifies the types of diagram editing operations that can be performed from within the application user interface when a diagram shape is selected.
    /// </summary>
    internal enum Msodgslk
    {
        /// <summary>
        /// Shape cannot be dragged to a new location or resized.
        /// </summary>
        Normal,
        /// <summary>
        /// Shape can be rotated from within the application.
        /// </summary>
        Rotate,
        /// <summary>
        /// Shape can be reshaped (extruded).
        /// </summary>
        Reshape,
        /// <summary>
        /// Shape can be cropped.
        /// </summary>
        Crop = 7
    }
}
