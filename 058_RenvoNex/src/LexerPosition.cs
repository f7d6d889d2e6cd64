/// <summary>
/// Records a span's start and end, its line and column, and a lexer mode, set in that order by the
/// constructor.
/// </summary>
internal struct LexerPosition
{
    public int Start;
    public int End;
    public int Line;
    public int Column;
    public SourceReader.LexMode Mode;
    public LexerPosition(int A_0, int A_1, int A_2, int A_3, SourceReader.LexMode A_4)
    {
        this.Start = A_0;
        this.End = A_1;
        this.Line = A_2;
        this.Column = A_3;
        this.Mode = A_4;
    }
}
