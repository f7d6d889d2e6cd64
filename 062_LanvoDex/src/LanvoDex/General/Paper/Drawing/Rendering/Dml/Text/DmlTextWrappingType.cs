namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    /// <summary>
    /// Specifies the type of text wrapping for a text run
    /// </summary>
    internal enum DmlTextWrappingType
    {        
        /// <summary>
        /// No text wrapping which means that the text flows over the edges of the bounding text rectangle
        /// </summary>
        None,

        /// <summary>
        /// Square text wrapping which means that text wraps around the bounding text rectangle
        /// </summary>
        Square
    }
}
