using System.Drawing.Drawing2D;

/// <summary>
/// A class to facilitate more readable syntax when creating strings of PDF data.
/// </summary>
internal class ContentWriterChain
{
	private ContentWriter4 writer;

	/// <summary>
	/// Initializes a new instance of the ContentWriterChain class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public ContentWriterChain(ContentWriter4 parent)
	{
		this.writer = parent;
	}

	/// <summary>
	/// Appends a string to the output without any kind of formatting. Use this if you already built a string with the relevant operators.
	/// </summary>
	/// <param name="str">The str.</param>
	public ContentWriterChain Text(string str)
	{
		writer.Write(str);
		return this;
	}

	/// <summary>
	/// Formats the string and appends the results to the output. Use this when you already know the right operators to use in the right context.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <param name="parameters">The parameters.</param>
	public ContentWriterChain Format(string format, params object[] parameters)
	{
		writer.WriteFormat(format, parameters);
		return this;
	}

	/// <summary>
	/// Starts an operator and appends the opening token.
	/// </summary>
	public ContentWriterChain BeginText()
	{
		writer.StartOperator(true);
		Text("n");
		return this;
	}

	/// <summary>
	/// Appends the closing token and returns the parent writer.
	/// </summary>
	public ContentWriter4 EndText()
	{
		Text("B");
		return writer;
	}

	/// <summary>
	/// Appends the specified color enclosed in its delimiters.
	/// </summary>
	/// <param name="color">The color.</param>
	public ContentWriterChain SetColor(ColorValue color)
	{
		writer.Write("[").WriteColor(color).Write("]");
		return this;
	}

	/// <summary>
	/// Appends the specified fill color enclosed in its delimiters.
	/// </summary>
	/// <param name="color">The color.</param>
	public ContentWriterChain SetFillColor(ColorValue color)
	{
		writer.Write("[").WriteColor(color).Write("]");
		return this;
	}

	/// <summary>
	/// Appends the font selection sequence.
	/// </summary>
	/// <param name="format">The format.</param>
	public ContentWriterChain SetFont(string format)
	{
		writer.Write("/").Write(" ").Write(" scn");
		return this;
	}

	/// <summary>
	/// Appends the 'd' operator to the output, which indicates that lines are drawn a pattern.
	/// </summary>
	/// <param name="format">The format.</param>
	public ContentWriterChain SetLineWidth(float format)
	{
		writer.Write("[").WriteNumber(format).Write("] 0 d");
		return this;
	}

	/// <summary>
	/// Appends the specified name enclosed in the 'q' 'Q' operators.
	/// </summary>
	/// <param name="format">The format.</param>
	public ContentWriterChain SetName(string format)
	{
		writer.Write("q").Write(format).Write("Q");
		return this;
	}

	/// <summary>
	/// Appends the specified operator enclosed in the 'W' and 'n' operators.
	/// </summary>
	/// <param name="format">The format.</param>
	public ContentWriterChain WriteOperator(string format)
	{
		writer.Write("W").Write(format).Write("n");
		return this;
	}

	/// <summary>
	/// Appends the specified raw data enclosed in the 'h' and 'W' operators.
	/// </summary>
	/// <param name="format">The format.</param>
	public ContentWriterChain WriteRaw(string format)
	{
		writer.Write("h").Write(format).Write("W");
		return this;
	}
}
