/*
 * Resolves theme fonts to names and theme colors to axis collections, and maps int style indexes
 * to line, fill and line-format values.
 */
using Word = System.Drawing;

internal interface IThemeResolver
{
	string GetFont(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont themeFont);

	AxisCollection GetColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color);

	AxisDefinition GetLine(int style);

	AxisDefinition ResolveFillFormat(int style);

	LineFormat ResolveLineFormat(int style);
}
