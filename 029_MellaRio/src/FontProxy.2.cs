/*
 * Builds a copy of a cell format whose Font returns a font fetched once in the constructor.
 */
using MellaRio.Core;

internal partial class FontProxy : CellFormat
{
	public override IFont Font
	{
		get
		{
			return cachedFont;
		}
	}

	public FontProxy(CellFormat A_0)
		: base(A_0.AppImplementation, A_0.Parent)
	{
		A_0.CopyTo(this);
		cachedFont = AppImplementation.a(A_0.Font);
		SetFontIndex(-1);
		InitializeColors();
		CopyColorObjects(A_0);
	}
}
