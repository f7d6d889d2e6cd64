/// <summary>
/// Read-only record of a source range, given by start and end line and column, together with the
/// node it belongs to and its text; every value is set by the constructor and is only read
/// afterwards.
/// </summary>
internal class SourceSpan
{
	private long startLine;

	private long startColumn;

	private long endLine;

	private long endColumn;

	private Node3 node;

	private string text;

	internal SourceSpan(long startLine, long startColumn, long endLine, long endColumn, Node3 node, string text)
	{
		this.startLine = startLine;
		this.startColumn = startColumn;
		this.endLine = endLine;
		this.endColumn = endColumn;
		this.node = node;
		this.text = text;
	}

	public long StartLine()
	{
		return this.startLine;
	}

	public long StartColumn()
	{
		return this.startColumn;
	}

	public long EndLine()
	{
		return this.endLine;
	}

	public long EndColumn()
	{
		return this.endColumn;
	}

	public Node3 Node()
	{
		return this.node;
	}

	public string Text()
	{
		return this.text;
	}
}
