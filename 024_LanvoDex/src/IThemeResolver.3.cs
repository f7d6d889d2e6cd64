/*
 * Resolves theme values: a ThemeFont to a string, a ThemeColor to a ColorValue2, and integer
 * indexes to CloneableBase or OutlineFormat entries.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Colors;

internal interface IThemeResolver
{
    string Resolve(ThemeFont font);

    ColorValue2 Resolve(ThemeColor color);

    CloneableBase Resolve(int index);

    CloneableBase GetThemeColor(int index);

    OutlineFormat GetFormatAt(int index);
}
