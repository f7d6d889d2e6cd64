/*
 * Adds six public fields to FontTables for a Type 1 font; it has no behavior of its own.
 */
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;

internal class Type1FontTables : FontTables
{
	public FD_Glyph_Format Format;

	public SampleCallback Metrics2;

	public sprᴌ Points;

	public TextReadHandler Encoding;

	public CharMapTable Hints;

	public sprᷟ Cache;
}
