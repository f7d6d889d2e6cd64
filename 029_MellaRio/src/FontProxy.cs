/*
 * Copies a format's settings and colors but holds its own font created from the source's font,
 * which Value returns.
 */
using MellaRio.Core;

internal partial class FontProxy : CellFormat11
{
public FontProxy(CellFormat11 format):
base((ApplicationImplementation)format.AppImplementation, format.Parent)
{
CopyFrom(format);
font = AppImplementation.CreateFont(format.Value);
SetFontIndex(-1);
InitColors();
CopyOColors(format);
}
public override IFont Value
{ get { return(font);
}
}
}
