#nullable disable

internal interface ITextShape : ITextSource, ITextMeasurer
{
    /// <summary>
    /// <para>
    /// Gets or sets the formatted text for the font.
    /// </para>
    /// </summary>
    string Text {get;set;}

    /// <summary>
    /// <para>
    /// Draws the string using the specified font on
    /// device context.
    /// </para>
    /// </summary>
    /// <param name="measurer"><para>
    /// Device context.
    /// </para></param>
    /// <param name="location"><para>
    /// Location.
    /// </para></param>
    /// <param name="text"><para>
    /// String to measure.
    /// </para></param>
    void DrawString(TextMeasurer2 measurer, LayoutBox3 location, string text);

    /// <summary>
    /// <para>
    /// Draws and measures the wrapped string using the specified font on
    /// device context.
    /// </para>
    /// </summary>
    /// <param name="measurer"><para>
    /// Device context.
    /// </para></param>
    /// <param name="width"><para>
    /// Canvas width.
    /// </para></param>
    /// <param name="text"><para>
    /// Text.
    /// </para></param>
    /// <param name="outputText"><para>
    /// Output text.
    /// </para></param>
    /// <param name="maxHeight"><para>
    /// Max height.
    /// </para></param>
    /// <param name="restHeight"><para>
    /// The rest text height.
    /// </para></param>
    /// <param name="draw"><para>
    /// Draw the text or just measure.
    /// </para></param>
    /// <returns><para>
    /// Printed lines.
    /// </para></returns>
    int DrawWrappedString(TextMeasurer2 measurer, double width, string text, string outputText, float maxHeight, float restHeight, bool draw);

		/// <summary>
		/// <para>Get the pixel width of space character.</para>
		/// </summary>
		/// <param name="measurer"><para>0</para></param>
		double GetSpaceWidth(TextMeasurer2 measurer);

		/// <summary>
		/// <para>Gets the font format.</para>
		/// </summary>
		/// <param name="measurer"><para>0</para></param>
		Spacing GetFormat(TextMeasurer2 measurer);

		Spacing GetSpacing(TextMeasurer2 measurer, bool flag);
}
