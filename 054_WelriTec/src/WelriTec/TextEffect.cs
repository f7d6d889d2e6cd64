namespace WelriTec
{
    /// <summary>
    /// Animated text effect.
    /// </summary>
    public enum TextEffect
    {
        /// <summary>
        /// No text effect.
        /// </summary>
        None = 0,
        /// <summary>
        /// Alternating stream of asterisks and cents signs bordering the text.
        /// </summary>
        LasVegasLights = 1,
        /// <summary>
        /// Flashing twinkles around the border of the text.
        /// </summary>
        BlinkingBackground = 2,
        /// <summary>
        /// Glittery cursor-sized twinkles around the text.
        /// </summary>
        SparkleText = 3,
        /// <summary>
        /// Black dashes around the border continuously moving around the border in a clockwise direction.
        /// </summary>
        MarchingBlackAnts = 4,
        /// <summary>
        /// Red dashes around the border continuously moving around the border in a clockwise direction. 
        /// </summary>
        MarchingRedAnts = 5,
        /// <summary>
        /// Shimmering that hides and reveals the first character.
        /// </summary>
        Shimmer = 6
    }
}
