namespace LanvoDex.General.Paper.Css.Model
{
    enum MarqueeStyle
    {
        /// <summary>
        /// The content moves in the specified direction and loops continuously
        /// </summary>
        Scroll,

        /// <summary>
        /// The content moves in the specified direction and rests when it reaches
        /// the other side.
        /// </summary>
        Slide,

        /// <summary>
        /// The content moves back and forth within its container.
        /// </summary>
        Alternate
    }
}
