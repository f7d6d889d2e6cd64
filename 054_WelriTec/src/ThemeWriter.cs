/*
 * Writes nothing: both the constructor and WriteTheme have empty bodies.
 */
using WelriTec;

internal class ThemeWriter : WriterBase 
{
	public ThemeWriter(DocumentFormatWriter context, ref Document document, byte kind = 9) : base(ref context, ref document, kind)
	{
	}

	internal void WriteTheme()
	{
	}
}
