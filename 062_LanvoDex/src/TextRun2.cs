/// <summary>
/// Describes a text run by font value, start, length, script, direction rectangle and flags.
/// </summary>
internal struct TextRun2
{
	public NativeValue Font;

	public int Start;

	public int Length;

	public int Script;

	public IntRectangle Direction;

	public int Flags;
}
