/// <summary>
/// Records a piece of text together with its start and end offsets in a source document. The
/// offsets are fixed at construction, while the text and the source document can be replaced
/// afterwards.
/// </summary>
internal class SourceSpan {
	private int start;
	private int end;
	private string text;
	private SourceDocument source;
	public SourceSpan(SourceDocument source, string text, int start, int end) {
		this.source = source;
		this.start = start;
		this.end = end;
		this.text = text;
	}
	public int End { get { return this.end; } }
	public string Text {
		get { return this.text; }
		set { this.text = value; }
	}
	public int Start { get { return this.start; } }
	public SourceDocument Source {
		get { return this.source; }
		set { this.source = value; }
	}
}
